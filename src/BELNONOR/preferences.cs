/*
 * Holds settings in a List with a single entry, "CLOCK", whose item data starts at 1000000. Clock
 * reads and writes that data by finding the entry by name.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
    public class preferences
    {
        private const string PREF_CLOCK = "CLOCK";
        private List myPreferences;
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void savef(ref short f)
        {
            FileSystem.WriteLine((int) f, new object[] { myPreferences.ToMemo() });
        }
        public object Clock
        {
            get
            {
                return RuntimeHelpers.GetObjectValue(myPreferences.get_ItemData(myPreferences.get_IsInList(PREF_CLOCK)));
            }

            set
            {
                myPreferences.set_ItemData(myPreferences.get_IsInList(PREF_CLOCK), RuntimeHelpers.GetObjectValue(value));
            }
        }

        private void Class_Initialize_Renamed()
        {
            object item = PREF_CLOCK;
            object argData = null;
            this.myPreferences.AddItem(ref item, ref argData);
            this.myPreferences.set_ItemData(RuntimeHelpers.GetObjectValue(myPreferences.newIndex), 1000000);
        }

        public preferences()
        {
            // The list has to exist before Class_Initialize_Renamed adds the CLOCK entry.
            this.myPreferences = new List();
            this.Class_Initialize_Renamed();
        }
    }
}
