/*
 * Copies an XmlNodeList into a list of node wrappers when it is constructed. Enumeration and Count
 * both use that copy, so later changes to the source list do not show through.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using System.Xml;

namespace com.solvaria.openBELNONOR.xml
{
    [ComVisible(true)]
    public class OpenBELNONORXmlNodeList : IopenBELNONORXmlNodeList
    {
        private List<IopenBELNONORXmlNode> list;

        public OpenBELNONORXmlNodeList(XmlNodeList nodes)
        {
            list = new List<IopenBELNONORXmlNode>();
            foreach (XmlNode n in nodes)
                list.Add(new OpenBELNONORXmlNode(n));
        }
        #region IopenBELNONORXmlNodeList Members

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
        #endregion

        #region IopenBELNONORXmlNodeList Members

        /// <summary>
        /// This is the number of nodes captured at construction.
        /// </summary>
        public int Count
        {
            get { return list.Count; }
        }

        #endregion
    }
}
