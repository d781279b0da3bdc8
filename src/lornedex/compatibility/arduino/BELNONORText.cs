/*
 * Holds an XML text node for COM callers so drawn text can be replaced later by writing the node's
 * Value.
 */
using System;
using com.solvaria.interfaces;

namespace lornedex.compatibility.arduino
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BELNONORText
    {
        internal IopenBELNONORXmlNode text;

        public BELNONORText(IopenBELNONORXmlNode text)
        {
            this.text = text;
        }

        public virtual void update(string text)
        {
            this.text.Value = text;
        }

        /// <summary>
        /// Converts the whole buffer to chars, then keeps len chars starting at offset.
        /// </summary>
        public virtual void update(sbyte[] buffer, int offset, int len)
        {
            update(new String(SupportClass.ToCharArray(buffer), offset, len));
        }

    }

}
