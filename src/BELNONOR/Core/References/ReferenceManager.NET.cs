/*
 * Indexes component classes and XML libraries for the running app and answers lookups by class
 * name. LoadReferences first groups the app's library documents by sheetType and name, then reads
 * every BUTTON entry in them and registers a ReferenceClass per class name, after a built-in
 * PinNet entry. Later lookups (ClassExists, getClass) pass names through CastReference so saved
 * projects that use old class names still resolve. Names starting with "Belnonor:" bypass the
 * registry and are checked against the user's owned web components instead. Subclasses supply the
 * per-reference data lists, icons and extra library documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;
using com.solvaria.interfaces;
namespace BELNONOR.Core.References
{
	public abstract class ReferenceManagerX : IReferences
	{
		/// <summary>
		/// Positions inside the lists returned by GetReference; GetDefinition reads the XML and
		/// schematic XML entries by these indexes.
		/// </summary>
		protected const int MORPH_INDEX_XML = 0;
		protected const int MORPH_INDEX_DLL = 1;
		protected const int MAKER_INDEX_XML = 0;
		protected const int MAKER_INDEX_DLL = 1;
		protected const int PINDIAG_INDEX_FORMAT = 0;
		protected const int PINDIAG_INDEX_TYPE = 1;
		protected const int PINDIAG_INDEX_NAME = 2;
		protected const int PINDIAG_INDEX_DESCRIPTION = 3;
		protected const int PINDIAG_INDEX_ICON = 4;
		protected const int PINDIAG_INDEX_SVG = 5;
		protected const int PINDIAG_INDEX_XML = 6;
		protected const int PINDIAG_INDEX_SCHEMATIC_XML = 7;

		/// <summary>
		/// Registered component classes keyed by class name; created in LoadReferences, so lookups
		/// before that call find no dictionary.
		/// </summary>
		private Dictionary<string, IReferenceClass> myReferences;
		/// <summary>
		/// Library documents grouped first by their sheetType attribute, then by their name
		/// attribute.
		/// </summary>
		private Dictionary<string, Dictionary<string, IopenBELNONORXmlDocument>> myVisjReferences;
		/// <summary>
		/// Old-to-new class name table, static so all instances share it; filled lazily on the
		/// first CastReference call.
		/// </summary>
		private static Dictionary<string, string> mappedAssemblies_;

		public abstract List<object> GetReference(string reference);
		public abstract IBitmap GetIcon(string reference);
		public abstract void AppendBELNONORLibs(List<IopenBELNONORXmlDocument> xmllib);

		public ReferenceManagerX(IVBBApp BELNONORApp)
		{
			this.BELNONORApp = BELNONORApp;
		}

		protected IVBBApp BELNONORApp;

		/// <summary>
		/// Returns "" when GetReference gives null. A schematic request uses the schematic entry
		/// only when the list has more than seven items, so index 7 exists; with eight items it
		/// returns item 7, with seven it falls back to item 6.
		/// </summary>
		public string GetDefinition(string reference, bool schematic)
		{
			var list = GetReference(reference);
			if ((list == null)) {
				return "";
			}
			else if (schematic) {
				if (list.Count > 7) {
					return (string)list[PINDIAG_INDEX_SCHEMATIC_XML];
				}
				else {
					return (string)list[PINDIAG_INDEX_XML];
				}
			}
			else {
				return (string)list[PINDIAG_INDEX_XML];
			}
		}

		/// <summary>
		/// Maps an old class name to its current one in a single lookup, and the result is not
		/// looked up again. "ATMega.BELNONOR.ATMega328" gives "ATMegaBELNONOR.ATMega328Uno", even
		/// though that name is itself mapped to ArduinoStandard. Unmapped names come back
		/// unchanged.
		/// </summary>
		public string CastReference(string c)
		{
			// map old loaded libs with new-old class names (namespaces)
			if ((mappedAssemblies_ == null)) {
				mappedAssemblies_ = new Dictionary<string, string>();
				mappedAssemblies_.Add("OpenBELNONORLibVB.RobotKit.Standard.Circle", "com.solvaria.robotKit.roboCupJnr.world.fields.Circle");
				mappedAssemblies_.Add("OpenBELNONORLibVB.Breadboard.BELNONOR30X1", "OpenBELNONORLibVB.Breadboard.VZ_BB");
				mappedAssemblies_.Add("OpenBELNONORLibVB.Breadboard.VBBNX1", "OpenBELNONORLibVB.Breadboard.VZ_BB");
				mappedAssemblies_.Add("com.solvaria.robotKit.roboCupJnr.world.fields.Rescue", "RoboPALVBLib.RobotKit.Standard.Rescue");
				mappedAssemblies_.Add("OpenBELNONORLibVB.Display.LED.MAX7219", "com.solvaria.sim.components.display.led.MAX7219");
				mappedAssemblies_.Add("OpenBELNONORLibVB.Display.LED.Seg7Array", "com.solvaria.sim.components.display.led.Seg7Array");
				mappedAssemblies_.Add("OpenBELNONORLibVB.Display.LED.DotMatrixLED8x8", "com.solvaria.sim.components.display.led.DotMatrix8x8");
				mappedAssemblies_.Add("OpenBELNONORLibVB.Breadboard.UShield", "OpenBELNONORLibVB.Breadboard.VZ_Shield");
				mappedAssemblies_.Add("com.solvaria.sim.components.uVM.containers.Uduino", "com.solvaria.sim.components.uVM.containers.VZ_Nano");
				mappedAssemblies_.Add("OpenBELNONORLibVB.Audio.Buzzer", "com.solvaria.sim.components.audio.Buzzer");
				mappedAssemblies_.Add("ATMega.BELNONOR.ATMega328", "ATMegaBELNONOR.ATMega328Uno");
				mappedAssemblies_.Add("OpenBELNONORLibVB.Communications.SerialCOM", "com.solvaria.sim.components.comms.SerialCOM");
				mappedAssemblies_.Add("TTL74595.BELNONORComponent", "TTL74XX.TTL74595");
				mappedAssemblies_.Add("TTL74139.BELNONORComponent", "TTL74XX.TTL74139");
				mappedAssemblies_.Add("TTL7442.BELNONORComponent", "TTL74XX.TTL7442");
				mappedAssemblies_.Add("TTL74147.BELNONORComponent", "TTL74XX.TTL74147");
				mappedAssemblies_.Add("TTL74148.BELNONORComponent", "TTL74XX.TTL74148");
				mappedAssemblies_.Add("TTL74155.BELNONORComponent", "TTL74XX.TTL74155");
				mappedAssemblies_.Add("OpenBELNONORLibVB.Drawing.PinNet", "com.solvaria.sim.components.Drawing.PinNet");
				mappedAssemblies_.Add("com.solvaria.sim.components.uVM.containers.Belnonor4UNO", "com.solvaria.sim.components.uVM.containers.BelnonorDUO");
				mappedAssemblies_.Add("ATMegaBELNONOR.ATMega328Uno", "com.solvaria.sim.components.uVM.containers.ArduinoStandard");
			}
			if (mappedAssemblies_.ContainsKey(c)) {
				return mappedAssemblies_[c];
			}
			else {
				return c;
			}
		}

		/// <summary>
		/// Order matters: the library scan must run first because scanForReferences reads
		/// myVisjReferences, and myReferences must exist before AddSystemReferences calls add.
		/// </summary>
		public void LoadReferences()
		{
			scanForVisijReferences();
			myReferences = new Dictionary<string, IReferenceClass>();
			AddSystemReferences();
			scanForReferences();
		}

		/// <summary>
		/// If LoadReferences never ran, the fields are null and Clear throws; each block catches
		/// that so the second field is still released.
		/// </summary>
		public void Dispose()
		{
			try {
				myReferences.Clear();
				myReferences = null;
			}
			catch (Exception) {
			}

			try {
				myVisjReferences.Clear();
				myVisjReferences = null;
			}
			catch (Exception) {
			}
		}

		/// <summary>
		/// Takes the text after the last ':' and drops the last 14 characters of the name.
		/// </summary>
		private string PartNumber(string className)
		{
			int index = className.LastIndexOf(':');
			className = className.Substring(index + 1, className.Length - index - 14);
			return className;
		}

		/// <summary>
		/// Only names starting with "Belnonor:" take the cloud path, which returns false with a
		/// toast when there is no access token or the part is still not owned after re-registering.
		/// All other names are mapped once by CastReference and looked up in the registry.
		/// </summary>
		public bool ClassExists(IVBBApp app, string className)
		{
			// see if its a cloud component and exists in our downloaded Web App Estate...
			if (className.StartsWith("Belnonor:")) {
				if (app.AccessToken == null) {
					app.SendToast(new com.solvaria.messages.ConsoleMessage("Project requires Web Components but you are not logged on. Component is not loaded", "/Assets/Toasts/Tip.png"));
				}
				else if (!CLOUD.Azure.BelnonorComponentInfoApi.IsComponentOwned(className)) {
					CLOUD.Azure.BelnonorComponentInfoApi.RegisterWebComponents(app.AccessToken);
					if (!CLOUD.Azure.BelnonorComponentInfoApi.IsComponentOwned(className)) {
						app.SendToast(new com.solvaria.messages.ConsoleMessage("You don't own WebComponent PartNo : " + PartNumber(className) + ". Component not loaded. Recommend you aquire it from your online account and reopen the project.", "/Assets/Toasts/Tip.png"));
					}
					else {
						return true;
					}
				}
				else {
					return true;
				}
				return false;
			}
			return myReferences.ContainsKey(CastReference(className));
		}

		/// <summary>
		/// Cloud names get a new ReferenceClass on each call and are not stored. For other names a
		/// missing key throws KeyNotFoundException, which is caught so the method returns null.
		/// </summary>
		public IReferenceClass getClass(string className)
		{
			if (className.StartsWith("Belnonor:")) {
				return new ReferenceClass(BELNONORApp, className);
			}
			try {
				return myReferences[CastReference(className)];
			}
			catch (Exception) {
			}
			return null;
		}

		/// <summary>
		/// Null references, null names and the base component name are rejected. A duplicate name
		/// keeps the first entry, so the PinNet added by AddSystemReferences wins over a library
		/// entry with the same class.
		/// </summary>
		public void @add(ReferenceClass @ref)
		{
			if ((((@ref != null) && (@ref.ReferenceName != "com.solvaria.sim.belnonorBaseComponent"))
						&& (@ref.ReferenceName != null))
						&& !myReferences.ContainsKey(@ref.ReferenceName)) {
				myReferences.Add(@ref.ReferenceName, @ref);
			}
		}

		private void AddSystemReferences()
		{
			ReferenceClass newNet = new ReferenceClass(BELNONORApp, "com.solvaria.sim.components.Drawing.PinNet");
			newNet.Description = "DefaultNet";
			add(newNet);
		}

		private void scanForReferences()
		{
			foreach (var visjComponent in getAllComponents()) {
				if ((visjComponent != null)) {
					// Each entry is "class,description"; only the first two comma parts are used,
					// so "A.B,My part, v2" gives the description "My part".
					var s = visjComponent.Split(new Char[] { ',' })[0];
					var name = visjComponent.Split(new Char[] { ',' })[1];
					ReferenceClass newRef = new ReferenceClass(BELNONORApp, s);
					newRef.Description = name;
					add(newRef);
				}
			}
		}

		private void scanForVisijReferences()
		{
			//scan system Visij Libs
			string name = null;
			string sheetType = null;
			Dictionary<string, IopenBELNONORXmlDocument> myLib = null;

			List<IopenBELNONORXmlDocument> libs = BELNONORApp.LibraryXmlDocs;

			myVisjReferences = new Dictionary<string, Dictionary<string, IopenBELNONORXmlDocument>>();

			// Documents without a BELNONOR-LIB node are skipped. Libraries are grouped by
			// sheetType and then keyed by name.
			foreach (IopenBELNONORXmlDocument fileXML in libs) {
				var libNode = fileXML.DocumentElement.SelectSingleNode("//BELNONOR-LIB");
				if ((libNode != null)) {
					name = libNode.Attributes.GetNamedItem("name").Value;
					sheetType = libNode.Attributes.GetNamedItem("sheetType").Value;

					if (myVisjReferences.ContainsKey(sheetType)) {
						myLib = myVisjReferences[sheetType];
					}
					else {
						// no existing VisjLibs of this type
						myLib = new Dictionary<string, IopenBELNONORXmlDocument>();
						// so creat a new Dictionary for this task type
						myVisjReferences.Add(sheetType, myLib);
					}
					// Add throws if two libraries share both sheetType and name, which ends the
					// scan at that document.
					myLib.Add(name, fileXML);
				}
			}
		}

		/// <summary>
		/// Searches every sheetType group in dictionary order and returns the first match, so a
		/// name used under several sheetTypes yields just one of them; null when none has it.
		/// </summary>
		public IopenBELNONORXmlDocument getVisijLib(string Name)
		{
			//when you have the name
			foreach (Dictionary<string, IopenBELNONORXmlDocument> lib in myVisjReferences.Values) {
				if (lib.ContainsKey(Name)) {
					return lib[Name];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns "" for a document without a BELNONOR-LIB node.
		/// </summary>
		private string getVisijLibName(IopenBELNONORXmlDocument xml)
		{
			//when you have the DOCUMENT
			string Name = null;
			IopenBELNONORXmlNode item = null;
			item = xml.DocumentElement.SelectSingleNode("//BELNONOR-LIB");
			if (item == null)
				Name = "";
			else
				Name = item.Attributes.GetNamedItem("name").Value;
			return Name;
		}

		private void getVisijLibsheetType(IopenBELNONORXmlDocument xml, string Name, string sheetType)
		{
			IopenBELNONORXmlNode item = null;

			item = xml.DocumentElement.SelectSingleNode("//BELNONOR-LIB");
			if (item != null) {
				sheetType = item.Attributes.GetNamedItem("sheetType").Value;
				Name = item.Attributes.GetNamedItem("name").Value;
			}
		}

		/// <summary>
		/// Collects every BUTTON element anywhere in each library document, reading the first child
		/// value of its CLASS and DESCRIPTION elements; a BUTTON missing either element throws
		/// here.
		/// </summary>
		private List<string> getAllComponents()
		{
			List<string> names = new List<string>();

			foreach (Dictionary<string, IopenBELNONORXmlDocument> item in myVisjReferences.Values) //item is our enemurable of our sheettype
			{
				foreach (IopenBELNONORXmlDocument fileXml in item.Values) {
					foreach (IopenBELNONORXmlNode comp in fileXml.DocumentElement.SelectNodes("//BUTTON")) {
						var compClass = comp.SelectSingleNode("CLASS").FirstChild.Value;
						var compDecription = comp.SelectSingleNode("DESCRIPTION").FirstChild.Value;
						names.Add(compClass + "," + compDecription);
					}
				}
			}
			return names;
		}

		/// <summary>
		/// Builds a new list each call and lets the subclass fill it through AppendBELNONORLibs.
		/// </summary>
		public List<IopenBELNONORXmlDocument> GetLibraryXmlDocs()
		{
			List<IopenBELNONORXmlDocument> vbblibs = new List<IopenBELNONORXmlDocument>();
			AppendBELNONORLibs(vbblibs);
			return vbblibs;
		}
	}
}
