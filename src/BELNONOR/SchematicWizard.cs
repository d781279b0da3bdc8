/*
 * Builds a schematic file from a component list. For each component it loads an XML subcircuit
 * template chosen by the end of the component's name. It replaces the template's local net numbers
 * with node names from the netlist, then renumbers its part IDs from counters shared across all
 * subcircuits so that IDs stay unique. The finished subcircuits, together with the supply voltage,
 * go to LayoutManager, and its result is saved to filename.
 */
using Microsoft.VisualBasic;
using System.Data; using System.Diagnostics; using System;
using Microsoft.VisualBasic.CompilerServices;
using com.solvaria.openBELNONOR;
using System.Xml;
using System.Linq;
using System.Text.RegularExpressions;
using com.solvaria;

namespace BELNONOR
{
	public class SchematicWizard {
		
		
		/// <summary>
		/// Maps a part-ID prefix such as R to its RefCount. Because it is shared by every
		/// subcircuit, numbering continues across the whole schematic.
		/// </summary>
		private Collection componentIds;
		
		/// <summary>
		/// Per-prefix counter starting at zero; the first getNext returns 1.
		/// </summary>
		private class RefCount {
			
			private int counter;
			
			public RefCount()
			{
			}
			
			public  int getNext()
			{
				counter = counter + 1;
				return counter;
			}
		}
		
		/// <summary>
		/// Old and new part ID of one renumbered component within a subcircuit.
		/// </summary>
		private class MappedReference {
			
			public string RefOld;
			
			public string RefNew;
			
			public MappedReference(string old, string newRef)
			{
				RefOld = old;
				RefNew = newRef;
			}
		}
		
		public SchematicWizard(string filename, Core.Components components, com.solvaria.openBELNONOR.OpenBELNONORModel netlist)
		{
			componentIds = new Collection();
			Collection templates = new Collection();
			string voltage = "5V";
			foreach (Core.Component component  in components.ComponentList) {
				if (component != null) {
					// Binary, case-sensitive match on the Net property. The last VDD component
					// found sets the supply voltage; if there is none it stays 5V.
					if (Operators.CompareString(component.getPropertyValue("Net"), "VDD", false) == 0) voltage = component.getPropertyValue("Value");
					XmlDocument subcircuit = getSchematic(component);
					// Components with no known template get an empty document and are left out.
					if (subcircuit.DocumentElement == null) continue;
					processNetList(component, subcircuit, netlist);
					updateReferences(subcircuit);
					templates.Add(subcircuit, null, null, null);
				}
			}
			
			LayoutManager schematic = new LayoutManager(templates, voltage);
			if (schematic.Schematic != null) {
				schematic.Schematic.Save(filename);
			}
			
		}
		
		/// <summary>
		/// Renumbers every Part ID in the subcircuit from the shared counters; after two earlier
		/// resistors, R1 and R2 here become R3 and R4. It then rewrites Value texts starting with @
		/// so they name the new IDs. The ID text is read from the property's second child node.
		/// </summary>
		private  void updateReferences(XmlDocument subcircuit)
		{
			Collection refMap = new Collection();
			foreach (XmlNode xmlComponent  in subcircuit.DocumentElement.SelectNodes("//components/component")) {
				XmlNode xmlRef = xmlComponent.SelectSingleNode("properties/property[name=\"Part ID\"]");
				if (xmlRef != null) {
					// Get the part ID
					string id = xmlRef.ChildNodes[1].FirstChild.Value;
					string branch = stripNumeric(id);
					int index = getNewIndex(branch);
					string newId = branch + Conversions.ToString(index);
					refMap.Add(new MappedReference(id, newId), null, null, null);
					xmlRef.ChildNodes[1].FirstChild.Value = newId;
				}
			}
			foreach (XmlNode xmlValue  in subcircuit.DocumentElement.SelectNodes("//properties/property[name=\"Value\"]")) {
				XmlNode xmlNode = xmlValue.ChildNodes[1].FirstChild;
				string refName = xmlNode.Value;
				if (refName.StartsWith("@")) {
					refName = replaceRefs(refName, refMap);
					xmlNode.Value = refName;
				}
			}
		}
		
		private static string replaceRefs(string text, Collection refMap)
		{
			// Longest old IDs are tried first, and empty ones are dropped because an empty
			// alternative would match everywhere.
			var refs = refMap.Cast<MappedReference>().Where(r => r.RefOld.Length > 0).OrderByDescending(r => r.RefOld.Length).ToList();
			if (refs.Count == 0) return text;
			// The lookahead stops R1 from matching inside R10. The text is scanned once, so a new
			// ID is never replaced again: with R1→R2 and R2→R3, @R1+R2 gives @R2+R3.
			string pattern = "(?:" + string.Join("|", refs.Select(r => Regex.Escape(r.RefOld))) + ")(?!\\d)";
			return Regex.Replace(text, pattern, m => refs.First(r => r.RefOld == m.Value).RefNew);
		}
		
		/// <summary>
		/// Returns the next number for a prefix and creates its counter on first use, so the
		/// prefixes R, R, C get 1, 2, 1.
		/// </summary>
		private  int getNewIndex(string raw)
		{
			int idx;
			if (componentIds.Contains(raw)) {
				idx = ((RefCount) (componentIds[raw])).getNext();
			}
			else {
				RefCount counter = new RefCount();
				componentIds.Add(counter, raw, null, null);
				idx = counter.getNext();
			}
			return idx;
		}
		
		/// <summary>
		/// Returns the text before the first digit: R12 gives R and U1A gives U. A name with no
		/// digits comes back whole, and a leading digit gives an empty string.
		/// </summary>
		private  String stripNumeric(string id)
		{
			int max = id.Length - 1;
			var _with1 = id;
			int i = 0;
			while (i <= max) {
				char ch = _with1[i];
				if (Operators.CompareString(Conversions.ToString(ch), "0", false) >= 0 && Operators.CompareString(Conversions.ToString(ch), "9", false) <= 0) {
					return _with1.Substring(0, i);
				}
				i = i + 1;
			}
			return _with1;
		}
		
		
		/// <summary>
		/// Each Net value in the template is a number local to the component. It is replaced by the
		/// node name the netlist returns for this component's id and that number. A non-numeric
		/// value makes ToInteger throw.
		/// </summary>
		private  void processNetList(Core.Component c, XmlDocument subcircuit, com.solvaria.openBELNONOR.OpenBELNONORModel netlist)
		{
			XmlNodeList nodelist = subcircuit.SelectNodes("//property[name=\"Net\"]");
			foreach (XmlNode node  in nodelist) {
				XmlNode valueNode = node.SelectSingleNode("value");
				string vnode = netlist.getVoltageNode(c.componentid, Conversions.ToInteger(valueNode.FirstChild.Value));
				valueNode.FirstChild.Value = vnode;
			}
		}
		
		/// <summary>
		/// Picks the template file from fixed paths by a case-insensitive name suffix; with no
		/// match the returned document stays empty. Setting XmlResolver to null stops Load from
		/// fetching external DTDs or entities.
		/// </summary>
		private  XmlDocument getSchematic(Core.Component c)
		{
			XmlDocument fileXml = new XmlDocument();
			fileXml.XmlResolver = null;
			
			if (c.Name.ToUpper().EndsWith("DIP1")) fileXml.Load("C:\\BELNONOR.NET\\BELNONOR3\\circuits\\DIP1.xml");
			if (c.Name.ToUpper().EndsWith("LED1")) fileXml.Load("C:\\BELNONOR.NET\\BELNONOR3\\circuits\\LED1.xml");
			if (c.Name.ToUpper().EndsWith("BATTERY2AA")) fileXml.Load("C:\\BELNONOR.NET\\BELNONOR3\\circuits\\BatteryPower.xml");
			return fileXml;
		}
		

	}
}
