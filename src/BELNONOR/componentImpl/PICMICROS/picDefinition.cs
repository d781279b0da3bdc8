/*
 * Walks a numbered series of string resources named "str" plus a counter and returns each one as
 * an integer: moveFirst rewinds the counter to myOffset, and getLine advances it before reading,
 * so the first read after moveFirst uses str(myOffset+1).
 */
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
            currentLine = myOffset;
        }

        public int getLine()
        {
            currentLine = currentLine + 1;
            return Conversions.ToInteger(belnonor.componentImpl.PICMICROS.My.Resources.Resources.ResourceManager.GetString("str" + currentLine.ToString()));
        }

        public bool eof_Renamed()
        {
            // True once the counter reaches myMax, for example after the read of str20 when myMax
            // is 20.
            return currentLine >= myMax;
        }

        public string name
        {
            get
            {
                return myName;
            }
            set
            {
                myName = value;
            }
        }


    }
}
