/*
 * Wraps one XML document of schematic libraries and answers lookups on it, such as library names,
 * the cell names in a library, a cell's svg node, whether a cell exists, and a copy of a library
 * reduced to one cell. constructor must succeed before any other method is called, because the
 * document is created only there. Libraries and cells are found by XPath on the stringtoken under
 * nameinformation/primaryname, whose text includes surrounding double quotes, so a name is matched
 * with quotes added.
 */
using System;
using System.Xml;
using System.Web;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
    public class schLibrary
    {
        private System.Xml.XmlDocument myDOM;

        public schLibrary()
        {
        }

        /// <summary>
        /// Returns false on malformed XML. The document is then empty, so later lookups have no
        /// root element to search.
        /// </summary>
        public bool constructor(ref string xml)
        {
            bool result;
            this.myDOM = new System.Xml.XmlDocument();
            try
            {
                this.myDOM.LoadXml(xml);
                result = true;
            }
            catch (Exception e)
            {
                ProjectData.SetProjectError(e);
                result = false;
                ProjectData.ClearProjectError();
            }
            return result;
        }

        public List getLibraryList()
        {
            List functionReturnValue = new List();
            // Names come from each library's identifier child, not from the quoted primaryname
            // used by the other lookups.
            XmlNodeList library = this.myDOM.DocumentElement.SelectNodes("library");
            if (library != null)
            {
                foreach (XmlNode lib in library)
                {
                    XmlNode libNode = lib;
                    object item = getLibraryName(ref libNode);
                    object key = null;
                    functionReturnValue.AddItem(ref item, ref key);
                }
            }
            return functionReturnValue;
        }

        private string getLibraryName(ref XmlNode Lib)
        {
            return Lib.SelectSingleNode("identifier").FirstChild.Value;
        }

        private string getCellName(ref XmlNode cell)
        {
            // Whatever removequotes leaves in nodeValue is written back to the text node, so the
            // loaded document is changed in place.
            XmlNode textNode = cell.SelectSingleNode("cellheader/nameinformation/primaryname/stringtoken").FirstChild;
            string nodeValue = textNode.Value;
            string name = Utilities.removequotes(ref nodeValue);
            textNode.Value = nodeValue;
            return name;
        }

        public List getSchematicList(string libName)
        {
            List functionReturnValue = new List();

            XmlNodeList cells = this.getLibrary(libName).SelectNodes("cell");

            foreach (XmlNode cell in cells)
            {
                XmlNode cellNode = cell;
                object item = this.getCellName(ref cellNode);
                object key = null;
                functionReturnValue.AddItem(ref item, ref key);
            }
            return functionReturnValue;
        }

        public XmlNode getSchematicSVG(string libraryName, string schematicName)
        {
            return getCell(libraryName, schematicName).SelectSingleNode("svg");
        }

        private XmlNode getLibrary(string libName)
        {
            // The name is placed between literal double quotes, so "Logic" gives the predicate
            // stringtoken = '"Logic"'. Null is returned when no library matches.
            return this.myDOM.DocumentElement.SelectSingleNode("library[libraryheader/nameinformation/primaryname/stringtoken = '\"" + libName + "\"']");
        }

        public XmlNode getCell(string libName, string cellName)
        {
            return this.getLibrary(libName).SelectSingleNode("cell[cellheader/nameinformation/primaryname/stringtoken = '\"" + cellName + "\"']");
        }

        public XmlNode getIdentityCell(string libName, string cellName)
        {
            // Works on a deep copy, so the loaded document is untouched. Every cell whose name
            // differs is removed, leaving the non-cell children and only the matching cell.
            XmlNode clone = this.getLibrary(libName).CloneNode(true);
            XmlNodeList deleteNodes =  clone.SelectNodes("cell[not(cellheader/nameinformation/primaryname/stringtoken = '\"" + cellName + "\"')]");
            foreach (XmlNode node in deleteNodes)
            {
                node.ParentNode.RemoveChild(node);
            }
            return clone;
        }

        public bool CellExists(string libraryName, string ComponentName)
        {
            // The library itself must exist, because getCell searches inside it.
            return !((this.getCell(libraryName, ComponentName)) == null);
        }
    }

}
