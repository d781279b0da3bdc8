/*
 * Holds program memory as a fixed array of picInstruction objects, one per address, created up
 * front and each given the same bit mask. set_instruction masks and stores opcodes while tracking
 * the highest address written, and get_instruction and the SourceLine indexer read them back.
 * getSourceLine maps a source line back to an address. GetROM hands out the underlying array
 * itself, so callers see and change the same instructions.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;

namespace belnonor.componentImpl.PICMICROS
{
    internal class picROM
    {

        private picInstruction[] myMem;
        private int myF;
        private int myMaxAddress;
        private int myBitmask;

        public picROM(int ROMsize, int wordSize)
            : base()
        {
            myBitmask = wordSize;
            // ROMsize entries, covering addresses 0..ROMsize-1.
            myMem = new picInstruction[ROMsize - 1 + 1];
            for (int i = 0; i <= Microsoft.VisualBasic.Information.UBound(myMem, 1); i++)
            {
                myMem[i] = new picInstruction();
                myMem[i].constructor(myBitmask);
            }
        }

        public picInstruction[] GetROM() //this is fugly but efficient
        {
            return myMem;
        }

        /// <summary>
        /// An instruction with a nonzero SpecialInstruction matches only when the low two bits
        /// equal page, e.g. 6 matches page 2. Zero always matches.
        /// </summary>
        public bool matchPage(ref int pc, ref int page)
        {
            bool functionReturnValue = default(bool);
            if (myMem[pc].SpecialInstruction != 0)
            {
                functionReturnValue = (myMem[pc].SpecialInstruction & 3) == page;
            }
            else
            {
                functionReturnValue = true;
            }
            return functionReturnValue;
        }

        public int Size
        {
            get
            {
                return Microsoft.VisualBasic.Information.UBound(myMem, 1) + 1;
            }
        }

        /// <summary>
        /// Highest in-range address ever passed to set_instruction. It starts at 0 and is never
        /// lowered.
        /// </summary>
        public int MaxProgramSize
        {
            get
            {
                return myMaxAddress;
            }
        }

        [IndexerName("SourceLine")]
        public int this[int address]
        {
            // Clamps out-of-range addresses to the nearest end, e.g. -5 reads address 0. The
            // setter below does not clamp.
            get
            {
                int functionReturnValue = default(int);
                if (address < 0)
                    address = 0;
                if (address >= Size)
                    address = Size - 1;
                functionReturnValue = Conversions.ToInteger(myMem[address].SourceLine);
                return functionReturnValue;
            }
            set
            {
                myMem[address].SourceLine = value;
            }
        }

        /// <summary>
        /// Addresses outside the array read as 0.
        /// </summary>
        public int get_instruction(int address)
        {
            int functionReturnValue = default(int);
            if ((address < 0 | address > Microsoft.VisualBasic.Information.UBound(myMem, 1)))
                functionReturnValue = 0;
            else
                functionReturnValue = myMem[address].instruction;
            return functionReturnValue;
        }

        /// <summary>
        /// Addresses past the end are ignored. -1 stores the full mask and leaves assert unchanged.
        /// Any other value is masked and clears assert, e.g. mask 0xFF turns 0x1234 into 0x34.
        /// </summary>
        public void set_instruction(int address, int Value)
        {
            if (address <= Microsoft.VisualBasic.Information.UBound(myMem, 1))
            {
                if (address > myMaxAddress)
                    myMaxAddress = address;
                if ((Value == -1))
                {
                    myMem[address].instruction = myBitmask;
                }
                else
                {
                    myMem[address].instruction = Value & myBitmask;
                    myMem[address].assert = null;
                }
            }
        }

        public picInstruction get_getPicInstruction(int address)
        {
            return myMem[address];
        }

        /// <summary>
        /// Linear search that returns the first address whose SourceLine equals the argument, boxed
        /// as an object, or -1 if none does.
        /// </summary>
        public object getSourceLine(ref int SourceLine)
        {
            object functionReturnValue = default(object);
            int i = default(int);
            for (i = 0; i <= Microsoft.VisualBasic.Information.UBound(myMem, 1); i++)
            {
                if (Operators.ConditionalCompareObjectEqual(myMem[i].SourceLine, SourceLine, false))
                {
                    functionReturnValue = i;
                    return functionReturnValue;
                }
            }
            functionReturnValue = -1;
            return functionReturnValue;
        }

        public void endLoad()
        {
        }
    }
}
