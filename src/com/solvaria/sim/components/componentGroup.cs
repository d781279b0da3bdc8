using System;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components
{
    /// <summary>
    /// handles the auto-increment for each schematic component. 
    /// </summary>
    [ComVisible(true)]
    public class componentGroup
    {
        private string myGroup;
        private int myCounter;
        private string myLastValue;

        public componentGroup(string group, string defaultValue)
        {
            // Numbering starts at 1, so the first id in group "RES" is "RES1".
            myCounter = 1;
            myLastValue = defaultValue;
            myGroup = group;
        }

        /// <summary>
        /// gets the next component id available in this group
        ///  for instance  C1, ..., C2, etc.
        /// </summary>
        public virtual string NextComponentId
        {
            get
            {
                // Reading this property, even just to look at it, increases the counter. Reads are
                // not synchronised.
                return myGroup + Convert.ToString(myCounter++);
            }
        }

        /// <summary>
        /// gets and sets the last value used by this group.
        /// </summary>
        public virtual string LastValue
        {
            get
            {
                return myLastValue;
            }
            set
            {
                myLastValue = value;
            }
        }
    }
}
