using System.Windows.Forms;
using com.solvaria.interfaces;

namespace belnonor
{
    public class RAM
    {
        // Ok lets just use the bigest RAM we have so far.
        // This way we don't have to worry about overrunning arrays
        // because the chips don't have enough ram.
        private int[] myRAM;

        public RAM()
        {
            // Valid addresses are 0 to 1000. Any other index throws.
            myRAM = new int[1001];
        }

        // This is the soft ram of the chip.
        public int readRam(int address)
        {
            return myRAM[address];
        }

        /// <summary>
        /// Previously pass by reference using an array. We have greatly simplified by returning the whole array
        /// and only using read and write accessors for ram. 
        /// </summary>
        /// <returns></returns>
        public int[] getRAM()
        {
            // This returns the live array, so writes by callers change the RAM directly.
            return myRAM;
        }
    }
}
