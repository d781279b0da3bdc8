/*
 * Wraps a string fixed at construction and exposes it read-only as an IRuntimeProperty; because
 * the value cannot change, AddListener keeps no reference to the listener.
 */
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using System.Runtime.InteropServices;

namespace com.solvaria.openBELNONOR
{
    [ComVisible(true)]
    public class OpenBELNONORRuntimeProperty : IRuntimeProperty
    {
        private string _value;

        public OpenBELNONORRuntimeProperty(string value)
        {
            _value = value;
        }

         public void AddListener(IRuntimePropertyChangedListener listener)
         {
             // not implemented
         }

        public string Value
        {
            get { return _value; }
        }
    }
}
