/*
 * Parses an XML fragment into a document under a synthetic API root and looks up direct children
 * of that root by element name. CallAPI replaces the document on every call, so lookups by
 * getNodeValue see only the most recent fragment.
 */
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using System;
using System.Xml;
using BELNONOR;
namespace BELNONOR
{
	public class belnonorAPI
	{
		XmlDocument xmldoc;
		public belnonorAPI()
		{
			xmldoc = new XmlDocument();
		}
		private void setSlotValueInPropertiesToFilename(int SLOT, string filename)
		{
		}
		private object getNodeValue(ref string Name)
		{
			// Compares names case-sensitively and returns the first match's text; with no match
			// the result is null.
			var n = xmldoc.DocumentElement.FirstChild;
			object output = default(object);
			while (n != null) {
				if (Operators.CompareString(Name, n.Name, false) == 0) {
					output = n.FirstChild.Value;
					break;
				}
				n = n.NextSibling;
			}
			return output;
		}
		private void createFromFile(ref int SLOT, ref string filename)
		{
		}
		public void CallAPI(ref string xml)
		{
			xmldoc = new XmlDocument();

			try {
				// Wrapping in an API element lets a fragment with several top-level elements parse
				// as one document; on failure the raw text is shown and the document stays empty.
				xmldoc.LoadXml("<API>" + xml + "</API>");
			} catch (Exception e) {
				Interaction.MsgBox(xml, MsgBoxStyle.OkOnly, "INCORRECT XML FORMAT");
			}

		}
	}
}
