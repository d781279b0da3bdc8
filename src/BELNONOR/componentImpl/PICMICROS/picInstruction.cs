/*
 * Holds one program-memory instruction: its raw word, set through constructor or instruction;
 * decoded opcode, name, operands and flags in public fields; a source-line reference; and an
 * assertion hook. An equals_Renamed indexer compares raw words.
 */
using System.Runtime.CompilerServices;
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS
{
    internal class picInstruction
    {

        private int myInstruction;
        private object mySourceLine;
        private int mySpecialInstruction;

        public int opcode;
        public string name;
        public int operand1;
        public int operand2;
        public bool accessRam;
        public bool fast;
        public bool pc;
        public IDebugAssert assert;

        public void constructor(int intialValue)
        {
            myInstruction = intialValue;
        }

        public int SpecialInstruction
        {
            get
            {
                return mySpecialInstruction;
            }
            set
            {
                mySpecialInstruction = value;
            }
        }

        [IndexerName("equals_Renamed")]
        public object this[picInstruction equalsMe]
        {
            get
            {
                // Compares only the raw instruction words, ignoring decoded fields and source
                // lines, and returns the result boxed as object; the argument must not be null.
                return myInstruction == equalsMe.instruction;
            }
        }

        public int instruction
        {
            get
            {
                return myInstruction;
            }
            set
            {
                myInstruction = value;
            }
        }

        public object SourceLine
        {
            get
            {
                return mySourceLine;
            }
            set
            {
                mySourceLine = value;
            }
        }


    }
}
