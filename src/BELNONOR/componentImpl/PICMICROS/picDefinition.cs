using Microsoft.VisualBasic.CompilerServices;
using belnonor.componentImpl.PICMICROS.My;

namespace belnonor.componentImpl.PICMICROS
{
    internal class picDefinition
    {

        private int currentLine;
        private string myName;
        private int myOffset;
        private int myMax;

        public void moveFirst()
        {
            // Lines are read from resources named str<n>, starting at myOffset + 1 because getLine
            // increments first.
            currentLine = myOffset;
        }

        public int getLine()
        {
            currentLine = currentLine + 1;
            int _ = Conversions.ToInteger(belnonor.componentImpl.PICMICROS.My.Resources.Resources.ResourceManager.GetString("str" + currentLine.ToString()));
            return _;
        }

        public bool eof_Renamed()
        {
            // True once the last line read reaches myMax.
            bool _ = currentLine >= myMax;
            return _;
        }

        public string name
        {
            get
            {
                string _ = myName;
                return _;
            }
            set
            {
                myName = value;
            }
        }


    }
}
