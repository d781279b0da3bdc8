/*
 * Static helpers that build and read XML for the BELNONOR code, and that turn integer character
 * codes into escaped text. The node builders create elements through an XmlDocument and nest them
 * with appendChild, which returns the parent, so the calls chain into small trees. The property
 * helpers work in both directions: one writes a property set as a single attributes line, and the
 * other copies matching attributes back into a property set. generateUnicode escapes one code, and
 * the two string versions join its results over an array.
 */
using System.Xml;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using com.solvaria.interfaces;

namespace BELNONOR
{
    static class XMLUtils
    {
        public static bool isValidXMLStructure(ref string xml)
        {
            bool isValid = false;

            return isValid;

        }

        /// <summary>
        /// Builds an element named name that holds one text child set to value. The document
        /// creates the element but does not insert it, so the caller must attach it.
        /// </summary>
        public static XmlNode createTextChildNode(ref XmlDocument xmlDom, ref string name, string value)
        {
            //Append the text node to the element.
            XmlNode xmlElement = xmlDom.CreateNode(System.Xml.XmlNodeType.Element, name, "");

            XmlText textnode = (XmlText)xmlDom.CreateNode(System.Xml.XmlNodeType.Text, "", "");
            textnode.Value = value;
            xmlElement.AppendChild(textnode);
            return xmlElement;
        }

        public static void appendElementNode(ref XmlDocument xmlDom, ref XmlNode appendToMe, ref string nodeName)
        {
        }

        public static XmlNode createElementNode(ref XmlDocument xmlDom, ref string name)
        {

            return xmlDom.CreateNode(System.Xml.XmlNodeType.Element, name, "");
        }

        public static XmlNode appendChild(ref XmlNode parent, ref XmlNode child)
        {
            parent.AppendChild(child);

            return parent;
        }

        /// <summary>
        /// Returns nameinformation &gt; primaryname &gt; stringtoken, with name wrapped in double
        /// quotes as the text. node3 is content and node4 is header, because appendChild returns
        /// its parent argument.
        /// </summary>
        public static XmlNode createNameInformationNode(ref XmlDocument xml, ref string name)
        {
            //<nameinformation><primaryname><stringtoken>Blinker05Example_4001</stringtoken></primaryname></nameinformation>
            string nodeName = "nameinformation";
            XmlNode header = createElementNode(ref xml, ref nodeName);
            nodeName = "primaryname";
            XmlNode content = createElementNode(ref xml, ref nodeName);
            nodeName = "stringtoken";
            XmlNode node2 = createTextChildNode(ref xml, ref nodeName, "\"" + name + "\"");
            XmlNode node3 = appendChild(ref content, ref node2);
            XmlNode node4 = appendChild(ref header, ref node3);

            return node4;
        }

        public static string RemoveStringQuotes(ref string removeFromMe)
        {
            // While both ends are quotes, strips one character from each end and writes the result
            // back through the ref argument. Example: ""abc"" becomes abc after two passes. A lone
            // quote character gives an empty string, because Max keeps the length at 0, and the
            // loop then stops.
            while ((Operators.CompareString(Strings.Left(removeFromMe, 1), "\"", false) == 0 & Operators.CompareString(Strings.Right(removeFromMe, 1), "\"", false) == 0))
            {
                removeFromMe = Strings.Mid(removeFromMe, 2, System.Math.Max(Strings.Len(removeFromMe) - 2, 0));
            }

            return removeFromMe;
        }

        /// <summary>
        /// Builds a single self-closing properties line with one name="value" attribute per
        /// property, indented by tabDepth tabs. Values are XML-escaped before they are inserted.
        /// </summary>
        public static string getPropertyValuesXML(ref int tabDepth, ref IopenNorroTo props)
        {
            // Each attribute is followed by a space. So one property x with value 1 at tabDepth 2
            // gives two tabs, then <properties x="1"  /> and CRLF. With no properties the line is
            // <properties  />.
            string xml = new string('\t', tabDepth) + "<properties ";
            foreach (IopenBELNONORProperty prop in props.getProperties())
            {
                xml = xml + prop.Name + "=\"" + System.Security.SecurityElement.Escape(System.Convert.ToString(prop.Value)) + "\" ";
            }
            return xml + " />\r\n";
        }

        public static void setPropertiesValuesXML(ref IopenNorroTo p, ref XmlNode xml)
        {
            // Attributes that match no named property are skipped; matching ones overwrite that
            // property's value with the attribute text.
            foreach (XmlAttribute attr in xml.Attributes)
            {
                if (p.getNamedProperty(attr.Name) != null)
                {
                    p.getNamedProperty(attr.Name).Value = attr.Value;
                }
            }
        }

        public static string generateUnicode(ref int code)
        {
            string retValue;

            switch (code)
            {
                case 8:
                    retValue = "\\b";
                    break;
                case 9:
                    retValue = "\\t";
                    break;
                case 10:
                    retValue = "\\n";
                    break;
                case 12:
                    retValue = "\\f";
                    break;
                case 13:
                    retValue = "\\r";
                    break;
                case 34:
                    retValue = "\\\"";
                    break;
                case 39:
                    retValue = "\\\'";
                    break;
                case 92:
                    retValue = "\\\\";
                    break;
                default:
                    retValue = "\\u" + Strings.Right("0000" + Conversion.Hex(code), 4);
                    break;
            }

            return retValue;

        }

        public static string generateUnicodeStringZeroTerminated(ref int[] inputBytes)
        {
            string code = "";

            // UBound is the last index, so stopping one short of it leaves out the final element.
            // A two-element array yields the escape of its first code only.
            for (int i = 0; i <= (Information.UBound(inputBytes, 1) - 1); i++)
            {
                code = code + generateUnicode(ref inputBytes[i]);
            }

            return code;
        }

        public static string generateUnicodeString(ref int[] inputBytes)
        {
            string code = "";

            for (int i = 0; i <= (inputBytes.Length - 1); i++)
            {
                code = code + generateUnicode(ref inputBytes[i]);
            }
            return code;
        }

    }
}
