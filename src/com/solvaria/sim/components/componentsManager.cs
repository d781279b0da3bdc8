using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components
{
    /// <summary>
    /// create everything that will be used for the components
    /// A group is a set of componenents associated with a singoe library part or footprint.
    /// These are components : R1,R2..., C1, C2..., D1, D2..., etc.
    /// including the default values.
    /// </summary>
    [ComVisible(true)]
    public class componentsManager
    {
        public static string DefaultFontName { get { return "courier new";  } }
        public static int DefaultFontSize { get { return 8;  } }


        /// <summary>
        /// Static state shared by every component in the process.
        /// </summary>
        internal static Dictionary<string, componentGroup> myGroups = new Dictionary<string, componentGroup>();

        public componentsManager() { }

        /// <summary>
        /// reset all auto incremnted values in the event a simulation is reset.
        /// </summary>
        public static void resetAutoInc()
        {
            // Replaces every group, so counters and remembered values are lost. Existing
            // components must call createGroup again before they ask for ids.
            myGroups = new Dictionary<string, componentGroup>();
        }


        /// <summary>
        /// returns true if this group currently exists.  
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static bool groupExists(string name)
        {
            return myGroups.ContainsKey(name);
        }


        public static void createGroup(string name, string defaultValue)
        {
            // If the group already exists, defaultValue is ignored.
            if (!groupExists(name)) {
                myGroups[name] = new componentGroup(name, defaultValue);
            }
        }

        public static string getNextComponentID(string groupName)
        {
            // Throws KeyNotFoundException if createGroup has not been called for this name,
            // including after resetAutoInc.
            return myGroups[groupName].NextComponentId;
        }

        public static string getLastValue(string groupName)
        {
            return myGroups[groupName].LastValue;
        }

        public static void setLastValue(string groupName, string value)
        {
            myGroups[groupName].LastValue = value;

        }

    }
}
