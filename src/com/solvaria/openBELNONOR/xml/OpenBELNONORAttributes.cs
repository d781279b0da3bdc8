/*
 * Wraps an XmlAttributeCollection for COM callers. Enumeration goes over wrappers built once in
 * the constructor, while GetNamedItem queries the live collection every time. An attribute added
 * after construction can therefore be found by name but does not appear in enumeration.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.xml
{
    [ComVisible(true)]
    public class OpenBELNONORAttributes : IopenBELNONORXmlAttributes
    {
        private List<IopenBELNONORXmlNode> list;
        private XmlAttributeCollection attributes;

        public OpenBELNONORAttributes(XmlAttributeCollection attributes)
        {
            this.attributes = attributes;
            // With null attributes the list stays empty, so enumerating yields nothing while
            // GetNamedItem returns null.
            list = new List<IopenBELNONORXmlNode>();
            if (attributes != null)
            {
                foreach (XmlNode n in attributes)
                    list.Add(new OpenBELNONORXmlNode(n));
            }
        }
        #region IopenBELNONORXmlAttributes Members

        /// <summary>
        /// Each call returns a new wrapper, and null when the name is missing.
        /// </summary>
        IopenBELNONORXmlNode IopenBELNONORXmlAttributes.GetNamedItem(string name)
        {
            if(attributes == null)
                return null;
            XmlNode n = attributes.GetNamedItem(name);
            if (n == null)
                return null;
            return new OpenBELNONORXmlNode(n);
        }
        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator<IopenBELNONORXmlNode> IEnumerable<IopenBELNONORXmlNode>.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion
    }
}
