/*
 * Tracks address ranges of RAM that can be marked as write protected. Regions are appended in call
 * order to a fixed array of 21 entries. isWriteProtected reports the flag of the first region that
 * contains an address, and false when none does. constructor must run first, so that the frame
 * stack region sits at index 0 for protectFrame.
 */
namespace belnonor.componentImpl.PICMICROS
{
    class ProtectedRam
    {

        private struct region
        {
            public int start;
            public int finish;
            public bool protected_Renamed;
            public string name;
        }

        private region[] myRegions;
        private int myCount;
        private const short FRAME_STACK = 0;

        public ProtectedRam()
        {
            myRegions = new region[21];
        }
        public void constructor(ref picSymbolTable consts)
        {
            string regionName = "FrameStack";
            // Example: if the symbol resolves to 32, the region spans 160 to 239 inclusive; the
            // end stays at 239 whatever the base is.
            int regionStart = 128 + consts.getAddress("FRAMESTACK_MEMORY_BASE");
            int regionFinish = 239;
            createRegion(ref regionName, ref regionStart, ref regionFinish);
        }

        public bool isWriteProtected(ref int Address)
        {
            int endLoop = myCount - 1;
            for (int i = 0; i <= endLoop; i++)
            {
                // Bounds are inclusive at both ends, and the earliest matching region decides the
                // result.
                if (Address >= myRegions[i].start & Address <= myRegions[i].finish)
                    return myRegions[i].protected_Renamed;
            }
            return false;
        }

        public int createRegion(ref string name, ref int start, ref int finish)
        {
            myRegions[myCount].name = name;
            myRegions[myCount].start = start;
            myRegions[myCount].finish = finish;
            myRegions[myCount].protected_Renamed = true;
            myCount = myCount + 1;
            return 0;
        }

        /// <summary>
        /// Index 0 is the frame stack only when constructor made the first createRegion call.
        /// </summary>
        public bool protectFrame
        {
            set
            {
                myRegions[FRAME_STACK].protected_Renamed = value;
            }
        }

        public void unprotect(ref int id)
        {
            myRegions[id].protected_Renamed = false;
        }
    }
}
