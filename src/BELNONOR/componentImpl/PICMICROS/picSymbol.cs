/*
 * Plain holder for a symbol's name, address and value, all untyped objects. picRAM and
 * picSymbolTable store these as Collection items, with Address sometimes text and sometimes a
 * number.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace belnonor.componentImpl.PICMICROS
{
    internal class picSymbol
    {

        private object myAddress;
        private object mySymbol;
        private object myValue;


        public object Value
        {
            get
            {
                return myValue;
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
                return myAddress;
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
                return mySymbol;
            }
            set
            {
                mySymbol = value;
            }
        }
    }
}
