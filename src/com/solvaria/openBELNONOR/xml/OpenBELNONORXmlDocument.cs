/*
 * Wraps an XmlDocument for COM callers. Every node it returns is a fresh OpenBELNONORXmlNode
 * around the underlying XmlNode. Queries run against the document element, so a document must be
 * loaded before SelectNodes or SelectSingleNode is used.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using System.Xml;

namespace com.solvaria.openBELNONOR.xml
{
    [ComVisible(true)]
    public class OpenBELNONORXmlDocument: IopenBELNONORXmlDocument
    {
        private XmlDocument doc;

        public OpenBELNONORXmlDocument(XmlDocument doc)
        {
            this.doc = doc;
        }

        public String GetXml()
        {
            return doc.OuterXml;
        }

        #region IopenBELNONORXmlDocument Members

        public OpenBELNONORXmlDocument()
            : base()
        {
            doc = new XmlDocument();
        }
        void IopenBELNONORXmlDocument.Load(string filename)
        {
            doc.Load(filename);
        }

        void IopenBELNONORXmlDocument.LoadXml(string xml)
        {
            doc.LoadXml(xml);
        }

        IopenBELNONORXmlNodeList IopenBELNONORXmlDocument.SelectNodes(string xmlQuery)
        {
            // DocumentElement is null before anything is loaded, which makes this call throw
            // NullReferenceException.
            return new OpenBELNONORXmlNodeList(doc.DocumentElement.SelectNodes(xmlQuery));
        }

        IopenBELNONORXmlNode IopenBELNONORXmlDocument.SelectSingleNode(string xmlQuery)
        {
            return CheckNull(doc.DocumentElement.SelectSingleNode(xmlQuery));
        }

        private IopenBELNONORXmlNode CheckNull(XmlNode node)
        {
            if (node == null)
                return null;
            return new OpenBELNONORXmlNode(node);
        }

        IopenBELNONORXmlNode IopenBELNONORXmlDocument.CreateNode(string name)
        {
            // The element is created with an empty namespace and is not attached; it has to be
            // appended with AppendChild.
            return new OpenBELNONORXmlNode(doc.CreateNode(XmlNodeType.Element, name, ""));
        }

        IopenBELNONORXmlNode IopenBELNONORXmlDocument.CreateAttribute(string name)
        {
            // Attributes are added through a node's AppendAttribute instead.
            throw new NotSupportedException();
        }

        IopenBELNONORXmlNode IopenBELNONORXmlDocument.CreateTextNode(string name, string value)
        {
            XmlNode node = doc.CreateNode(XmlNodeType.Text, name, "");
            node.Value = value;
            return new OpenBELNONORXmlNode(node);
        }


        IopenBELNONORXmlNode IopenBELNONORXmlDocument.DocumentElement
        {
            get { return new OpenBELNONORXmlNode(doc.DocumentElement); }
        }

        #endregion
    }
}
