/*
 * Wraps an XmlNode for COM callers, and each navigation member returns a new wrapper or null.
 * Listeners are stored on the wrapper instance, not on the XmlNode. A value set through one
 * wrapper is therefore reported only to listeners registered on that same wrapper. ClearListeners
 * also sets the IGraphicUpdate that the Value setter passes to every listener.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using System.Xml;

namespace com.solvaria.openBELNONOR.xml
{
    [ComVisible(true)]
    public class OpenBELNONORXmlNode : IopenBELNONORXmlNode
    {
        private List<IopenBELNONORXmlNodeListener> listeners;
        private IGraphicUpdate g;
        private XmlNode node;
        public OpenBELNONORXmlNode(XmlNode node)
        {
            this.node = node;
        }

        private XmlNode Node
        {
            get { return node; }
        }

        #region IopenBELNONORXmlNode Members

        string IopenBELNONORXmlNode.OuterXml
        {
            get { return node.OuterXml; }
        }

        string IopenBELNONORXmlNode.Name
        {
            get { return node.Name; }
        }

        string IopenBELNONORXmlNode.Value
        {
            get
            {
                // An element's value is its first child's value, which is usually its text. An
                // element with no children throws NullReferenceException here and in the setter.
                if (node.NodeType == XmlNodeType.Element)
                    return node.FirstChild.Value;
                return node.Value;
            }
            set
            {
                if (node.NodeType == XmlNodeType.Element)
                    node.FirstChild.Value = value;
                else
                    node.Value = value;

                // listeners stays null until AddListener or ClearListeners runs, so a plain
                // wrapper notifies no one.
                if (listeners != null)
                    foreach (IopenBELNONORXmlNodeListener listener in listeners)
                        listener.ValueChanged(g, this);
            }
        }

        bool IopenBELNONORXmlNode.HasChildNodes
        {
            get { return node.HasChildNodes; }
        }

        IopenBELNONORXmlNodeList IopenBELNONORXmlNode.ChildNodes
        {
            get { return new OpenBELNONORXmlNodeList(node.ChildNodes); }
        }

        void IopenBELNONORXmlNode.AppendChild(IopenBELNONORXmlNode child)
        {
            // child must be an OpenBELNONORXmlNode; any other implementation makes the cast throw
            // InvalidCastException.
            node.AppendChild(((OpenBELNONORXmlNode)child).Node);
        }

        void IopenBELNONORXmlNode.AppendAttribute(string name, string value)
        {
            // Attributes is null for nodes that are not elements, so this works only on element
            // nodes.
            XmlAttribute attribute  = node.OwnerDocument.CreateAttribute(name);
                attribute.Value = value;
                node.Attributes.Append(attribute);
        }
        IopenBELNONORXmlAttributes IopenBELNONORXmlNode.Attributes
        {
            get { return new OpenBELNONORAttributes(node.Attributes); }
        }

        IopenBELNONORXmlNodeList IopenBELNONORXmlNode.SelectNodes(string xmlQuery)
        {
            return new OpenBELNONORXmlNodeList(node.SelectNodes(xmlQuery));
        }

        IopenBELNONORXmlNode IopenBELNONORXmlNode.SelectSingleNode(string xmlQuery)
        {
            return CheckNull(node.SelectSingleNode(xmlQuery));
        }

        IopenBELNONORXmlDocument IopenBELNONORXmlNode.OwnerDocument
        {
            get { return new OpenBELNONORXmlDocument(node.OwnerDocument); }
        }

        IopenBELNONORXmlNode IopenBELNONORXmlNode.FirstChild
        {
            get { return CheckNull(node.FirstChild); }
        }

        IopenBELNONORXmlNode IopenBELNONORXmlNode.NextSibling
        {
            get { return CheckNull(node.NextSibling); }
        }

        IopenBELNONORXmlNode IopenBELNONORXmlNode.PreviousSibling
        {
            get { return CheckNull(node.PreviousSibling); }
        }

        private IopenBELNONORXmlNode CheckNull(XmlNode n)
        {
            if (n == null)
                return null;
            return new OpenBELNONORXmlNode(n);
        }

        #endregion

        public void AddListener(IopenBELNONORXmlNodeListener listener)
        {
            if (listeners == null)
                listeners = new System.Collections.Generic.List<IopenBELNONORXmlNodeListener>();
            // A listener that is already registered is not added a second time.
            if (listeners.Contains(listener) == false)
                listeners.Add(listener);
        }

        public void ClearListeners(IGraphicUpdate g)
        {
            // Drops all existing listeners and sets g for later notifications.
            listeners = new List<IopenBELNONORXmlNodeListener>();
            this.g = g;
        }

    }
}
