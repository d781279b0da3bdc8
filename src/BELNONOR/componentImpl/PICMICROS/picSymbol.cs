using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace belnonor.componentImpl.PICMICROS
{
    /// <summary>
    /// A name and an address kept as untyped objects; it serves both labels and special registers.
    /// </summary>
    internal class picSymbol
    {

        private object myAddress;
        private object mySymbol;
        private object myValue;


        public object Value
        {
            get
            {
                object functionReturnValue = default(object);
                functionReturnValue = myValue;
                return functionReturnValue;
            }
            set
            {
                myValue = value;
            }
        }


        public object Address
        {
            get
            {
                object functionReturnValue = default(object);
                functionReturnValue = myAddress;
                return functionReturnValue;
            }
            set
            {
                myAddress = value;
            }
        }


        public object symbol
        {
            get
            {
                object functionReturnValue = default(object);
                functionReturnValue = mySymbol;
                return functionReturnValue;
            }
            set
            {
                mySymbol = value;
            }
        }
    }
}
