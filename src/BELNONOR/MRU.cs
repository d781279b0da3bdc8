/*
 * Keeps the recently used file names for one perspective. The constructor loads them from the
 * settings store under "MRU." plus the perspective name, and saveMRU writes them back after every
 * Append or remove. The list is stored as one memo string with items joined by "|". modifyMenu
 * copies the first five entries into the captions of a menu's first five items and shows or hides
 * them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
    public class MRU : com.solvaria.interfaces.IRecentlyUsed
    {
        private List myMRUList;
        private string mruKey;

        /// <summary>
        /// Adds one to index before reading, so index 0 reads item 1, the same first item
        /// modifyMenu shows.
        /// </summary>
        public string filename(ref int index)
        {
            return myMRUList[checked(index + 1)];
        }

        public List RecentlyUsed
        {
            get
            {
                return myMRUList;
            }
        }

        public void remove(string filename)
        {
            object index = myMRUList.get_IsInList(filename);
            myMRUList.RemoveItem(ref index);
            saveMRU();
        }
        /// <summary>
        /// A name already in the list (nonzero position) is removed first so that it appears only
        /// once. A new name instead trims the list by removing item 30 until ListCount is 30 or
        /// less. In both cases the name is then added with item data 1 and the list is saved.
        /// </summary>
        public void Append(string mru)
        {
            int i = myMRUList.get_IsInList(mru);
            if (i != 0)
            {
                object index = i;
                myMRUList.RemoveItem(ref index);
            }
            else
            {
                while (Operators.ConditionalCompareObjectGreater(myMRUList.ListCount, 30, false))
                {
                    object last = 30;
                    myMRUList.RemoveItem(ref last);
                }
            }

            object item = mru;
            object data = 1;
            myMRUList.AddItem(ref item, ref data);
            saveMRU();
        }
        /// <summary>
        /// For i from 1 to 5, menu item i-1 gets the caption "&amp;" plus i, a space and the result
        /// of removePath, for example "&amp;2 name". The emptiness test reads currentitem after
        /// removePath, which takes it by ref. The separator is shown only if at least one of the
        /// five entries is non-empty.
        /// </summary>
        public void modifyMenu(ref object mnu, ref object sep)
        {
            string currentitem;
            bool fnd = false;
            short i = 1;
            do
            {
                currentitem = Conversions.ToString(myMRUList[i]);
                Interaction.CallByName(RuntimeHelpers.GetObjectValue(RuntimeHelpers.GetObjectValue(Interaction.CallByName(mnu, "Item", CallType.Get, new object[] { i - 1 }))), "Caption", CallType.Set, new object[] { "&" + Conversions.ToString(i) + Strings.Space(1) + BELNONORCore.removePath(ref currentitem) });
                if (Operators.CompareString(currentitem, "", false) != 0)
                {
                    Interaction.CallByName(RuntimeHelpers.GetObjectValue(RuntimeHelpers.GetObjectValue(Interaction.CallByName(mnu, "Item", CallType.Get, new object[] { i - 1 }))), "Visible", CallType.Set, new object[] { true });
                    fnd = true;
                }
                else
                {
                    Interaction.CallByName(RuntimeHelpers.GetObjectValue(RuntimeHelpers.GetObjectValue(Interaction.CallByName(mnu, "Item", CallType.Get, new object[] { i - 1 }))), "Visible", CallType.Set, new object[] { false });
                }

                i = Conversions.ToShort(i + 1);
            }
            while (i <= 5);
            if (fnd)
            {
                Interaction.CallByName(RuntimeHelpers.GetObjectValue(sep), "Visible", CallType.Set, new object[] { true });
            }
            else
            {
                Interaction.CallByName(RuntimeHelpers.GetObjectValue(sep), "Visible", CallType.Set, new object[] { false });
            }
        }
        /// <summary>
        /// A failure while reading the setting falls back to "NONE", the same default used for a
        /// missing key, and leaves the list empty. The separator is set before MemoTo so the stored
        /// string is split on "|".
        /// </summary>
        public MRU(BELNONORPerspective perspective)
        {
            mruKey = "MRU." + perspective.Name;
            string storedList;
            try
            {
                if (!BELNONORCore.IsRunningOnMono())
                {
                    storedList = Interaction.GetSetting("BELNONOR.NET", "Startup", mruKey, "NONE");
                }
                else
                {
                    storedList = Mono.GetSetting(mruKey, "NONE");
                }
            }
            catch (Exception ex)
            {
                storedList = "NONE";
            }
            myMRUList = new List();
            myMRUList.Seperator = "|";
            if (Operators.CompareString(storedList, "NONE", false) != 0)
            {
                object memo = storedList;
                myMRUList.MemoTo(ref memo);
            }
        }
        private void saveMRU()
        {
            if (!BELNONORCore.IsRunningOnMono())
            {
                Interaction.SaveSetting("BELNONOR.NET", "Startup", mruKey, myMRUList.ToMemo());
            }
            else
            {
                Mono.SaveSetting(mruKey, myMRUList.ToMemo());
            }
        }
    }
}
