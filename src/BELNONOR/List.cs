/*
 * Keeps an ordered, growable list of entries addressed from 1, each holding a name, three data
 * fields stored as text and an object reference. AddItem and related methods add entries at the
 * end or insert them, and record the new position in newIndex. The copy, append and parsing
 * methods rely on that order: they add a name first and then set its data at newIndex. The count
 * myNumElements bounds the indexer, the searches and the SetItemdata methods, while the array
 * grows by doubling and keeps one extra slot 0. The contents can be moved to and from
 * separator-delimited memo strings, comma strings, VB file numbers, late-bound list controls and
 * other List instances.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BELNONOR
{

    /// <summary>
    /// Positions run from 1 to ListCount. Slot 0 exists, but adds and lookups start at 1, so the
    /// array is always one longer than the capacity mySize.
    /// </summary>
    public class List
    {
        /// <summary>
        /// One entry: a name, three data fields kept as text, and an object reference. The data
        /// setters turn values into strings, and some getters turn numeric text back into a Double.
        /// </summary>
        private struct ListContents
        {
            public string name;

            public string ItemData;

            public string Itemdata2;

            public string Itemdata3;

            public object ItemObject;
        }

        /// <summary>
        /// Backing store of length mySize + 1. Slots above myNumElements may still hold copies of
        /// removed or shifted entries.
        /// </summary>
        private List.ListContents[] myList;

        /// <summary>
        /// Position of the entry placed by the latest AddItem or AddDistinctItem, exposed as
        /// newIndex so callers can set data on that entry right after adding it. clear resets it to
        /// 0.
        /// </summary>
        private int myLastIndex;

        /// <summary>
        /// Capacity, which doubles each time an add finds the list full (10, 20, 40, ...).
        /// </summary>
        private int mySize;

        /// <summary>
        /// Number of live entries. It is the upper bound for the indexer, the searches and the
        /// bounds checks in the SetItemdata methods.
        /// </summary>
        private int myNumElements;

        /// <summary>
        /// Separator used by MemoTo, ToMemo, ToMemoList and MemoListTo. The constructor sets a
        /// carriage return, and clear leaves it unchanged.
        /// </summary>
        private string mySep;

        /// <summary>
        /// Write-only. Set it before building or parsing memo strings, since both sides must use
        /// the same separator.
        /// </summary>
        public string Seperator
        {
            set
            {
                this.mySep = value;
            }
        }

        /// <summary>
        /// IndexerName gives the indexer the name listItem in languages that see it as a named
        /// property.
        /// </summary>
        [IndexerName("listItem")]
        public string this[int index]
        {
            // Return the item at the specified position
            get
            {
                string result;
                // Positions outside 1..ListCount read as an empty string, so both index 0 and a
                // too-large index give "".
                if (index > 0 & index <= this.myNumElements)
                {
                    result = this.myList[index].name;
                }
                else
                {
                    result = "";
                }
                return result;
            }
            // Sets the name of the item at the specified position
            set
            {
                // Out-of-range writes are ignored silently and never grow the list.
                if (index > 0 & index <= this.myNumElements)
                {
                    this.myList[index].name = value;
                }
            }
        }

        /// <summary>
        /// The count comes back boxed as object, so callers convert it with Conversions.ToInteger.
        /// </summary>
        public object ListCount
        {
            // Implements the ListCount property
            get
            {
                return this.myNumElements;
            }
        }

        public object newIndex
        {
            // Implements the NewIndex property
            get
            {
                return this.myLastIndex;
            }
        }

        /// <summary>
        /// Reads without a bounds check, so index must lie within the array. Numeric text comes
        /// back as a Double via Val, other non-empty text as the string itself, and empty or null
        /// text as null. For example, "007" returns 7.0 and "abc" returns "abc".
        /// </summary>
        public object get_ItemData(object index)
        {
            // Implements the get_ItemData function
            if (Versioned.IsNumeric(this.myList[Conversions.ToInteger(index)].ItemData))
            {
                if (Operators.CompareString(this.myList[Conversions.ToInteger(index)].ItemData, "", false) != 0)
                {
                    return Conversion.Val(this.myList[Conversions.ToInteger(index)].ItemData);
                }
            }
            else
            {
                if (Operators.CompareString(this.myList[Conversions.ToInteger(index)].ItemData, "", false) != 0)
                {
                    return this.myList[Conversions.ToInteger(index)].ItemData;
                }
            }
            return null;
        }

        /// <summary>
        /// Stores the value as text via Conversions.ToString, so a Double 7.0 is stored as "7".
        /// Unlike SetItemdata, there is no bounds check.
        /// </summary>
        public void set_ItemData(object index, object Value)
        {
            // Implements the set_ItemData function
            this.myList[Conversions.ToInteger(index)].ItemData = Conversions.ToString(Value);
        }

        /// <summary>
        /// Works like get_ItemData but has no empty-string test. Empty or null text is not numeric
        /// and is returned as it is, so the caller may get "" or null.
        /// </summary>
        public object get_Itemdata2(object index)
        {
            // Implements the get_Itemdata2 function
            if (Versioned.IsNumeric(this.myList[Conversions.ToInteger(index)].Itemdata2))
            {
                return Conversion.Val(this.myList[Conversions.ToInteger(index)].Itemdata2);
            }
            else
            {
                return this.myList[Conversions.ToInteger(index)].Itemdata2;
            }
        }

        public void set_Itemdata2(object index, object Value)
        {
            // Implements the set_Itemdata2 function
            this.myList[Conversions.ToInteger(index)].Itemdata2 = Conversions.ToString(Value);
        }

        /// <summary>
        /// Unlike the other getters, checks the index against 0..ListCount first and returns null
        /// outside that range. Slot 0 counts as inside the range.
        /// </summary>
        public object get_Itemdata3(object index)
        {
            // Implements the get_Itemdata3 function
            object result;
            if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(index, 0, false), Operators.CompareObjectLessEqual(index, this.myNumElements, false))))
            {
                if (Versioned.IsNumeric(this.myList[Conversions.ToInteger(index)].Itemdata3))
                {
                    result = Conversion.Val(this.myList[Conversions.ToInteger(index)].Itemdata3);
                }
                else
                {
                    result = this.myList[Conversions.ToInteger(index)].Itemdata3;
                }
            }
            else
            {
                result = null;
            }
            return result;
        }

        public void set_Itemdata3(object index, object Value)
        {
            // Implements the set_Itemdata3 function
            this.myList[Conversions.ToInteger(index)].Itemdata3 = Conversions.ToString(Value);
        }

        public object get_ItemObject(object index)
        {
            // Implements the get_ItemObject function
            return this.myList[Conversions.ToInteger(index)].ItemObject;
        }

        /// <summary>
        /// GetObjectValue turns a boxed value type into a separate copy before it is stored.
        /// </summary>
        public void set_ItemObject(object index, object Value)
        {
            // Implements the set_ItemObject function
            this.myList[Conversions.ToInteger(index)].ItemObject = RuntimeHelpers.GetObjectValue(Value);
        }

        /// <summary>
        /// Scans from 1 and returns the first position whose ItemData equals id, or 0 when none
        /// does. The test uses VB object equality, so an id of 5 matches the text "5" numerically.
        /// </summary>
        public int get_IsInData(object id)
        {
            // Called to determine if an item with the specified data is already in the List
            int count = Conversions.ToInteger(this.ListCount);
            int i = 1;
            int result;
            while (i <= count)
            {
                if (Operators.ConditionalCompareObjectEqual(this.myList[i].ItemData, id, false))
                {
                    result = i;
                    return result;
                }
                i++;
            }
            result = 0;
            return result;
        }

        /// <summary>
        /// Exact, case-sensitive match on the name using binary comparison. The first match wins,
        /// and 0 means not found, which works because positions start at 1.
        /// </summary>
        public int get_IsInList(string id)
        {
            // Called to determine if an item is already in the List
            int num = this.myNumElements;
            int i = 1;
            int result;
            while (i <= num)
            {
                if (Operators.CompareString(this.myList[i].name, id, false) == 0)
                {
                    result = i;
                    return result;
                }
                i++;
            }
            result = 0;
            return result;
        }

        /// <summary>
        /// Marks every two-character name prefix as used, then returns the lowest number from 0 to
        /// 99 that is not marked, or -1 when all 100 are taken. Example: names "00a", "01b" and
        /// "03c" mark slots 0, 1 and 3, so the result is 2.
        /// </summary>
        public int UniqueCode
        {
            // Return an unused number for the first 2 positions of the item names
            get
            {
                // Slots start as null, and VB comparison treats null as equal to 0, so an unmarked
                // slot ends the search loop below.
                object[] array = new object[100];
                int count = Conversions.ToInteger(this.ListCount);
                int i = 1;
                while (i <= count)
                {
                    // Val reads the leading number of the first two characters. "07abc" marks slot
                    // 7, and "x1" marks slot 0.
                    array[(int)Math.Round(Conversion.Val(Strings.Left(this[i], 2)))] = 1;
                    i++;
                }
                i = 0;
                int result;
                while (!Operators.ConditionalCompareObjectEqual(array[i], 0, false))
                {
                    // Stops after checking slot 99, so the loop never reads past the 100 slots.
                    if (i == 99)
                    {
                        result = -1;
                        return result;
                    }
                    i++;
                }
                result = i;
                return result;
            }
        }

        /// <summary>
        /// Both the name and the ItemData must be equal (VB object equality) at the same position.
        /// Returns the first such position, or 0.
        /// </summary>
        public int get_IsInListAndData(object id, object data)
        {
            // Called to determine if an item with the specified name is already in the List
            int count = Conversions.ToInteger(this.ListCount);
            int i = 1;
            int result;
            while (i <= count)
            {
                if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectEqual(this.myList[i].name, id, false), Operators.CompareObjectEqual(this.myList[i].ItemData, data, false))))
                {
                    result = i;
                    return result;
                }
                i++;
            }
            result = 0;
            return result;
        }

        /// <summary>
        /// Returns false and adds nothing when an entry with an equal name already exists.
        /// Otherwise it adds the entry like AddItem does and returns true. Unlike AddItem, it does
        /// not reject empty names.
        /// </summary>
        public bool AddDistinctItem(ref object name, [Optional] [DefaultParameterValue(null)] ref object InsertIndex)
        {
            int count = this.myNumElements;
            int i = 1;
            while (i <= count)
            {
                if (Operators.ConditionalCompareObjectEqual(name, this.myList[i].name, false))
                {
                    return false;
                }
                i++;
            }
            // Make sure that we have room for another item
            if (this.mySize == this.myNumElements)
            {
                this.mySize *= 2;
                // CopyArray keeps the existing entries. The new array is mySize + 1 long so that
                // slot 0 is kept.
                this.myList = (List.ListContents[])Utils.CopyArray(this.myList, new List.ListContents[this.mySize + 1]);
            }
            if (!Information.IsNothing(RuntimeHelpers.GetObjectValue(InsertIndex)))
            {
                // Increment myNumElements because we are inserting an item
                this.myNumElements++;
                // The shift runs from the new last slot down to InsertIndex + 1. Example: with 3
                // items and InsertIndex 2, the count becomes 4, slot 4 takes slot 3, slot 3 takes
                // slot 2, and slot 2 gets the new name.
                int start = Conversions.ToInteger(Operators.AddObject(InsertIndex, 1));
                int j = this.myNumElements;
                while (j >= start)
                {
                    this.myList[j] = this.myList[j - 1];
                    j += -1;
                }
                // Only the name is written. The data fields at InsertIndex still hold those of the
                // entry that moved up, until the caller sets them through newIndex.
                this.myList[Conversions.ToInteger(InsertIndex)].name = Conversions.ToString(name);
                this.myLastIndex = Conversions.ToInteger(InsertIndex);
            }
            else
            {
                this.myNumElements++;
                this.myList[this.myNumElements].name = Conversions.ToString(name);
                this.myLastIndex = this.myNumElements;
            }
            return true;
        }

        /// <summary>
        /// Null, DBNull and empty names are ignored without any signal, and newIndex stays
        /// unchanged. CopyList compares myNumElements before and after the call to detect this.
        /// </summary>
        public void AddItem(ref object name, [Optional] [DefaultParameterValue(null)] ref object InsertIndex)
        {
            // Adds an item to the existing List
            if (!Conversions.ToBoolean(Operators.OrObject(Information.IsDBNull(RuntimeHelpers.GetObjectValue(name)) | Information.IsNothing(RuntimeHelpers.GetObjectValue(name)), Operators.CompareObjectEqual(name, "", false))))
            {
                // Make sure that we have room for another item
                if (this.mySize == this.myNumElements)
                {
                    this.mySize *= 2;
                    this.myList = (List.ListContents[])Utils.CopyArray(this.myList, new List.ListContents[this.mySize + 1]);
                }
                if (!Information.IsNothing(RuntimeHelpers.GetObjectValue(InsertIndex)))
                {
                    // Increment myNumElements because we are inserting an item
                    this.myNumElements++;
                    // Same shifting as in AddDistinctItem. An InsertIndex from 1 to the old count
                    // + 1 places the name where the indexer can see it; count + 1 needs no shift.
                    int start = Conversions.ToInteger(Operators.AddObject(InsertIndex, 1));
                    int i = this.myNumElements;
                    while (i >= start)
                    {
                        this.myList[i] = this.myList[i - 1];
                        i += -1;
                    }
                    this.myList[Conversions.ToInteger(InsertIndex)].name = Conversions.ToString(name);
                    this.myLastIndex = Conversions.ToInteger(InsertIndex);
                }
                else
                {
                    // Not inserting an item so just increment myNumElements
                    this.myNumElements++;
                    this.myList[this.myNumElements].name = Conversions.ToString(name);
                    this.myLastIndex = this.myNumElements;
                }
            }
        }

        /// <summary>
        /// Fills a late-bound list control whose members clear, AddItem, newIndex and ItemData are
        /// resolved by name at run time. Passing any NoClear value keeps the control's existing
        /// entries.
        /// </summary>
        public void ListIn(ref object lst, [Optional] [DefaultParameterValue(null)] ref object NoClear)
        {
            // Implements the .ListIn function (load list into a VB6.0 list box)
            if (Information.IsNothing(RuntimeHelpers.GetObjectValue(NoClear)))
            {
                NewLateBinding.LateCall(lst, null, "clear", new object[0], null, null, null, true);
            }
            int count = Conversions.ToInteger(this.ListCount);
            for (int i = 1; i <= count; i++)
            {
                object[] arguments = new object[] { this.myList[i].name };
                bool[] copyBack = new bool[] { true };
                // copyBack lets a ByRef AddItem on the control change its argument. Any changed
                // name is then stored back into this list.
                NewLateBinding.LateCall(lst, null, "AddItem", arguments, null, null, copyBack, true);
                if (copyBack[0])
                {
                    this.myList[i].name = Conversions.ToString(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arguments[0]), typeof(string)));
                }
                // Sets the control's ItemData at its newIndex, which is where the control's
                // AddItem placed the entry. The value is Val of this entry's ItemData, so
                // non-numeric or empty data becomes 0.
                NewLateBinding.LateSet(lst, null, "ItemData", new object[]
                {
                    NewLateBinding.LateGet(lst, null, "newIndex", new object[0], null, null, null),
                    Conversion.Val(this.myList[i].ItemData)
                }, null, null);
            }
        }

        /// <summary>
        /// Accepts 0..ListCount. Each later entry moves down one slot and the count drops by one.
        /// Example: with 4 items, removing 2 copies slot 3 to 2 and slot 4 to 3, leaving 3 items.
        /// With index 0 the shift starts at slot 0, so item 1 is the one that disappears.
        /// </summary>
        public void RemoveItem(ref object index)
        {
            // Removes the item from the existing List
            if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(index, 0, false), Operators.CompareObjectLessEqual(index, this.ListCount, false))))
            {
                int start = Conversions.ToInteger(index);
                int last = Conversions.ToInteger(Operators.SubtractObject(this.ListCount, 1));
                int i = start;
                while (i <= last)
                {
                    this.myList[i] = this.myList[i + 1];
                    i++;
                }
                this.myNumElements--;
            }
        }

        /// <summary>
        /// Drops the first startIndex entries and moves the rest to the front. Example: with 5
        /// items and startIndex 2, slots 3, 4 and 5 move to 1, 2 and 3, and the count becomes 3. A
        /// startIndex of 0 changes nothing, and one equal to ListCount empties the list.
        /// </summary>
        public void RemoveChunk(ref object startIndex)
        {
            // Removes the item from the existing List
            if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(startIndex, 0, false), Operators.CompareObjectLessEqual(startIndex, this.ListCount, false))))
            {
                int start = Conversions.ToInteger(Operators.AddObject(startIndex, 1));
                int count = Conversions.ToInteger(this.ListCount);
                int i = start;
                while (i <= count)
                {
                    this.myList[Conversions.ToInteger(Operators.SubtractObject(i, startIndex))] = this.myList[i];
                    i++;
                }
                this.myNumElements = Conversions.ToInteger(Operators.SubtractObject(this.myNumElements, startIndex));
            }
        }

        /// <summary>
        /// Writes through an already open VB file number. The count goes on its own line first,
        /// then one line per entry holds name, ItemData and Itemdata2. Itemdata3 and ItemObject are
        /// not written, so loadf cannot restore them.
        /// </summary>
        public void savef(ref int f)
        {
            // Implements the Save function (save and restore lists to files)
            int count = this.myNumElements;
            FileSystem.WriteLine(f, new object[]
            {
                count
            });
            int i = 1;
            while (i <= count)
            {
                FileSystem.WriteLine(f, new object[]
                {
                    this.myList[i].name,
                    this.myList[i].ItemData,
                    this.myList[i].Itemdata2
                });
                i++;
            }
        }

        /// <summary>
        /// Reads the layout that savef writes, in the same order. clear runs first, so existing
        /// entries are lost even when the file holds none.
        /// </summary>
        public void loadf(ref int f)
        {
            // Implements the Load function (save and restore lists to files)
            int count = default(int);
            FileSystem.Input(f, ref count);
            this.clear();
            // After clear the capacity is 10. A larger count gets an array of exactly count + 1,
            // and the next add doubles from there.
            if (count > this.mySize)
            {
                this.mySize = count;
                this.myList = new List.ListContents[this.mySize + 1];
            }
            int i = 1;
            while (i <= count)
            {
                FileSystem.Input(f, ref this.myList[i].name);
                FileSystem.Input(f, ref this.myList[i].ItemData);
                FileSystem.Input(f, ref this.myList[i].Itemdata2);
                i++;
            }
            // For a count of 0 or less nothing is read, and the list stays empty.
            if (count > 0)
            {
                this.myNumElements = count;
            }
        }

        /// <summary>
        /// Clears this list, then appends each name of l and copies its ItemData to the same
        /// position i. Itemdata2, Itemdata3 and ItemObject are not copied. Positions stay aligned
        /// only while every name in l is non-empty, because AddItem skips empty names.
        /// </summary>
        public void Copy(ref List l)
        {
            // Implements the Copy function (copy one list to this one)
            this.clear();
            int count = Conversions.ToInteger(l.ListCount);
            int i = 1;
            while (i <= count)
            {
                object name = l[i];
                object insertIndex = null;
                this.AddItem(ref name, ref insertIndex);
                // The name and data are written back to l because they were passed by reference.
                // Only the data can change there: get_ItemData returns numeric text as a Double,
                // so "007" comes back into l as "7".
                l[i] = Conversions.ToString(name);
                object index = i;
                object value = RuntimeHelpers.GetObjectValue(l.get_ItemData(i));
                this.SetItemdata(ref index, ref value);
                l.set_ItemData(i, RuntimeHelpers.GetObjectValue(value));
                i++;
            }
        }

        /// <summary>
        /// Adds only names not already in this list. A name repeated within l is added once,
        /// because later checks find the first copy. Data goes to newIndex, the slot of the entry
        /// just added.
        /// </summary>
        public void AppendUnique(ref List l)
        {
            // Implements the Append Unique function (will not allow duplicates)
            int count = Conversions.ToInteger(l.ListCount);
            int i = 1;
            while (i <= count)
            {
                if (this.get_IsInList(l[i]) == 0)
                {
                    object name = l[i];
                    object insertIndex = null;
                    this.AddItem(ref name, ref insertIndex);
                    l[i] = Conversions.ToString(name);
                    object index = RuntimeHelpers.GetObjectValue(this.newIndex);
                    object value = RuntimeHelpers.GetObjectValue(l.get_ItemData(i));
                    this.SetItemdata(ref index, ref value);
                    l.set_ItemData(i, RuntimeHelpers.GetObjectValue(value));
                }
                i++;
            }
        }

        /// <summary>
        /// Adds every entry of l, duplicates included, and carries over ItemData, Itemdata2 and
        /// Itemdata3 through newIndex; ItemObject is not copied. Each value is also written back to
        /// l, which normalises numeric text there, so "1.50" becomes "1.5".
        /// </summary>
        public void Append(ref List l)
        {
            // Implements the Append function (append one list to this one)
            int count = Conversions.ToInteger(l.ListCount);
            int i = 1;
            while (i <= count)
            {
                object name = l[i];
                object insertIndex = null;
                this.AddItem(ref name, ref insertIndex);
                l[i] = Conversions.ToString(name);
                object index = RuntimeHelpers.GetObjectValue(this.newIndex);
                object value = RuntimeHelpers.GetObjectValue(l.get_ItemData(i));
                this.SetItemdata(ref index, ref value);
                l.set_ItemData(i, RuntimeHelpers.GetObjectValue(value));
                index = RuntimeHelpers.GetObjectValue(this.newIndex);
                value = RuntimeHelpers.GetObjectValue(l.get_Itemdata2(i));
                this.SetItemdata2(ref index, ref value);
                l.set_Itemdata2(i, RuntimeHelpers.GetObjectValue(value));
                index = RuntimeHelpers.GetObjectValue(this.newIndex);
                value = RuntimeHelpers.GetObjectValue(l.get_Itemdata3(i));
                this.SetItemdata3(ref index, ref value);
                l.set_Itemdata3(i, RuntimeHelpers.GetObjectValue(value));
                i++;
            }
        }

        /// <summary>
        /// Copies from a late-bound list control whose list and ItemData are indexed from 0 to
        /// ListCount - 1 into positions starting at 1. This list is cleared first.
        /// </summary>
        public void CopyList(ref object l)
        {
            // Implements the CopyList function (copy one UDT to this one)
            this.clear();
            int last = Conversions.ToInteger(Operators.SubtractObject(NewLateBinding.LateGet(l, null, "ListCount", new object[0], null, null, null), 1));
            int i = 0;
            while (i <= last)
            {
                object name = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(l, null, "list", new object[] { i }, null, null, null));
                object insertIndex = null;
                int before = this.myNumElements;
                this.AddItem(ref name, ref insertIndex);
                NewLateBinding.LateSetComplex(l, null, "list", new object[]
                {
                    i,
                    name
                }, null, null, true, false);
                object index = RuntimeHelpers.GetObjectValue(this.newIndex);
                object value = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(l, null, "ItemData", new object[] { i }, null, null, null));
                // AddItem skips empty names. Comparing the count before and after keeps such an
                // entry's data from landing on the previous entry.
                if (this.myNumElements > before)
                {
                    this.SetItemdata(ref index, ref value);
                }
                // The value goes back to the control as read, since SetItemdata does not assign to
                // it.
                NewLateBinding.LateSetComplex(l, null, "ItemData", new object[]
                {
                    i,
                    value
                }, null, null, true, false);
                i++;
            }
        }

        /// <summary>
        /// Does nothing outside 0..ListCount. The value is stored as text, so a Double 12 becomes
        /// "12".
        /// </summary>
        public void SetItemdata(ref object index, ref object Value)
        {
            // Implements the set_ItemData function
            if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(index, 0, false), Operators.CompareObjectLessEqual(index, this.myNumElements, false))))
            {
                this.myList[Conversions.ToInteger(index)].ItemData = Conversions.ToString(Value);
            }
        }

        public void SetItemdata2(ref object index, ref object Value)
        {
            // Implements the set_Itemdata2 function
            if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(index, 0, false), Operators.CompareObjectLessEqual(index, this.myNumElements, false))))
            {
                this.myList[Conversions.ToInteger(index)].Itemdata2 = Conversions.ToString(Value);
            }
        }

        public void SetItemdata3(ref object index, ref object Value)
        {
            // Implements the set_Itemdata3 function
            if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(index, 0, false), Operators.CompareObjectLessEqual(index, this.myNumElements, false))))
            {
                this.myList[Conversions.ToInteger(index)].Itemdata3 = Conversions.ToString(Value);
            }
        }

        /// <summary>
        /// Drops all entries by replacing the array with a fresh one of capacity 10. The separator
        /// is kept.
        /// </summary>
        public void clear()
        {
            // Clears the contents of the list
            this.myList = new List.ListContents[11];
            this.mySize = 10;
            this.myLastIndex = 0;
            this.myNumElements = 0;
        }

        /// <summary>
        /// Parses a memo string in the ToMemo layout and appends its entries without clearing the
        /// current ones. A null or empty string is ignored.
        /// </summary>
        public void MemoTo(ref object memostr)
        {
            try
            {
                // Transfers the contents of a string to the list
                if (!Operators.ConditionalCompareObjectEqual(memostr, "", false))
                {
                    string text = Conversions.ToString(RuntimeHelpers.GetObjectValue(memostr));
                    int pos;
                    // A trailing separator is added when missing, so the last field also ends with
                    // one and every field can be cut between two InStr positions.
                    if (Operators.CompareString(Strings.Right(text, 1), this.mySep, false) != 0)
                    {
                        text += this.mySep;
                    }
                    pos = Strings.InStr(text, this.mySep, CompareMethod.Binary);
                    int start = pos + 1;
                    // Val stops at the first character it cannot read, so the separator that Left
                    // includes does not matter. Example with separator "|": "2|a|1|x|b|2|y" gives
                    // count 2, then entry a with ItemData "1" and Itemdata2 "x", and entry b with
                    // "2" and "y".
                    int count = (int)Math.Round(Conversion.Val(Strings.Left(text, pos)));
                    int i = 1;
                    while (i <= count)
                    {
                        pos = Strings.InStr(start, text, this.mySep, CompareMethod.Binary);
                        // When the text holds fewer entries than the count, InStr returns 0 and
                        // Mid gets a negative length and throws. The handler below then ends
                        // parsing and keeps the entries added so far.
                        object name = Strings.Mid(text, start, pos - start);
                        object insertIndex = null;
                        this.AddItem(ref name, ref insertIndex);
                        start = pos + 1;
                        pos = Strings.InStr(start, text, this.mySep, CompareMethod.Binary);
                        // Data is set at the position of the entry just added.
                        object index = RuntimeHelpers.GetObjectValue(this.newIndex);
                        object value = Strings.Mid(text, start, pos - start);
                        this.SetItemdata(ref index, ref value);
                        start = pos + 1;
                        pos = Strings.InStr(start, text, this.mySep, CompareMethod.Binary);
                        value = Strings.Mid(text, start, pos - start);
                        this.SetItemdata2(ref index, ref value);
                        start = pos + 1;
                        pos = Strings.InStr(start, text, this.mySep, CompareMethod.Binary);
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Clearing the error right after setting it discards it, so the caller sees no
                // failure.
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// The inverse of MemoTo: the count, then name, ItemData and Itemdata2 of each entry, each
        /// followed by the separator.
        /// </summary>
        public string ToMemo()
        {
            // Fields are written as stored, with no escaping. A field that contains the separator
            // would split into extra fields when MemoTo reads it back.
            string text = Conversions.ToString(this.myNumElements) + this.mySep;
            for (int j = 1; j <= this.myNumElements; j++)
            {
                text = text + this.myList[j].name + this.mySep;
                text = text + this.myList[j].ItemData + this.mySep;
                text = text + this.myList[j].Itemdata2 + this.mySep;
            }
            return text;
        }

        /// <summary>
        /// Uses the same layout as ToMemo but turns both data fields into numbers. Str(Val(...))
        /// puts a leading space before non-negative numbers and gives 0 for non-numeric text, so
        /// "12" becomes " 12" and "abc" becomes " 0".
        /// </summary>
        public string ToMemoList()
        {
            // Transfers the contents of the list to a special list format in a string
            int count = this.myNumElements;
            string text = Conversions.ToString(count) + this.mySep;
            int j = 1;
            while (j <= count)
            {
                text = text + this.myList[j].name + this.mySep;
                text = text + Conversion.Str(Conversion.Val(this.myList[j].ItemData)) + this.mySep;
                text = text + Conversion.Str(Conversion.Val(this.myList[j].Itemdata2)) + this.mySep;
                j++;
            }
            return text;
        }

        /// <summary>
        /// Reads count entries in the ToMemoList layout, starting at the 1-based character position
        /// start; the caller reads the count first. Returns the position just past the last
        /// separator consumed, so the caller can keep parsing the same string.
        /// </summary>
        public int MemoListTo(ref string memostr, ref object start, ref object count)
        {
            // Gets a list sent with the ToMemoList function
            int position = Conversions.ToInteger(start);
            int itemCount = Conversions.ToInteger(count);
            int i = 1;
            while (i <= itemCount)
            {
                int next = Strings.InStr(position, memostr, this.mySep, CompareMethod.Binary);
                object name = Strings.Mid(memostr, position, next - position);
                object insertIndex = null;
                this.AddItem(ref name, ref insertIndex);
                position = next + 1;
                next = Strings.InStr(position, memostr, this.mySep, CompareMethod.Binary);
                // Data is set at the position of the entry just added.
                object index = RuntimeHelpers.GetObjectValue(this.newIndex);
                // Val drops the leading space that Str added, and SetItemdata stores the Double as
                // text, so " 12" ends up as "12". Unlike MemoTo, there is no trailing-separator
                // step or error handler here, so every field must end with the separator.
                object value = Conversion.Val(Strings.Mid(memostr, position, next - position));
                this.SetItemdata(ref index, ref value);
                position = next + 1;
                next = Strings.InStr(position, memostr, this.mySep, CompareMethod.Binary);
                value = Conversion.Val(Strings.Mid(memostr, position, next - position));
                this.SetItemdata2(ref index, ref value);
                position = next + 1;
                next = Strings.InStr(position, memostr, this.mySep, CompareMethod.Binary);
                i++;
            }
            return position;
        }

        /// <summary>
        /// Starts empty, with capacity 10 and a carriage return as separator.
        /// </summary>
        public List()
        {
            this.myList = new List.ListContents[11];
            this.mySize = 10;
            this.myLastIndex = 0;
            this.myNumElements = 0;
            this.mySep = "\r";
        }

        /// <summary>
        /// Joins names with commas and no spaces, and an empty list gives "". Names are not
        /// escaped, so a name containing a comma splits in two when CommaStringToList reads it
        /// back.
        /// </summary>
        public string listToCommaString()
        {
            string result = "";
            int commaFlagFirst = 1;
            int count = Conversions.ToInteger(this.ListCount);
            int i = 1;
            while (i <= count)
            {
                // The flag keeps a comma from appearing before the first name.
                if (commaFlagFirst != 0)
                {
                    result += this[i];
                    commaFlagFirst = 0;
                }
                else
                {
                    result = result + "," + this[i];
                }
                i++;
            }
            return result;
        }

        /// <summary>
        /// Appends to this list without clearing it and returns the same instance. Example: "a,,b"
        /// becomes "a,,b,", the fields a, "" and b are cut between commas, and AddItem drops the
        /// empty one, so a and b are added.
        /// </summary>
        public List CommaStringToList(string parseString)
        {
            if (Operators.CompareString(Strings.Right(parseString, 1), ",", false) != 0)
            {
                parseString = parseString + ",";
            }
            int index = 0;
            int i = Strings.InStr(parseString, ",", CompareMethod.Binary);
            while (i != 0)
            {
                // index holds the position of the previous comma (0 at the start), so each field
                // runs from index + 1 for i - index - 1 characters.
                object name = Strings.Mid(parseString, index + 1, i - index - 1);
                object insertIndex = null;
                this.AddItem(ref name, ref insertIndex);
                index = i;
                i = Strings.InStr(index + 1, parseString, ",", CompareMethod.Binary);
            }
            return this;
        }

        /// <summary>
        /// Removes and returns the last name. An empty list returns "" and is left as it is.
        /// </summary>
        public string pop()
        {
            string result = "";
            if (Operators.ConditionalCompareObjectGreater(this.ListCount, 0, false))
            {
                result = this[Conversions.ToInteger(this.ListCount)];
                object o = RuntimeHelpers.GetObjectValue(this.ListCount);
                this.RemoveItem(ref o);
            }
            return result;
        }

        /// <summary>
        /// Adds pushMe at the end, so push and pop together act as a stack. Empty or null values
        /// are ignored, as with AddItem.
        /// </summary>
        public void push(ref object pushMe)
        {
            // also the same as add item
            object insertIndex = null;
            this.AddItem(ref pushMe, ref insertIndex);
        }
    }
}
