using System.Xml;
using Microsoft.VisualBasic;

namespace BELNONOR
{
	/// <summary>
	/// Joins the schematic wizard's part templates into one schematic: every template's components
	/// go under one components list, and the supply voltage is recorded on the root.
	/// </summary>
	public class LayoutManager
	{
		private XmlDocument schematic;

		public LayoutManager(Collection templates, string voltage)
		{
			if (templates.Count == 0)
				return;
			schematic = new XmlDocument();
			XmlElement root = schematic.CreateElement("schematic");
			root.SetAttribute("voltage", voltage);
			XmlElement components = schematic.CreateElement("components");
			root.AppendChild(components);
			schematic.AppendChild(root);
			foreach (XmlDocument template in templates)
			{
				if (template.DocumentElement == null)
					continue;
				foreach (XmlNode component in template.DocumentElement.SelectNodes("//components/component"))
					components.AppendChild(schematic.ImportNode(component, true));
			}
		}

		/// <summary>
		/// Null when there was nothing to lay out.
		/// </summary>
		public XmlDocument Schematic
		{
			get { return schematic; }
		}
	}
}
