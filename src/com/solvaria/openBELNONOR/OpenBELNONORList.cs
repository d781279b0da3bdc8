using System;
using System.Collections.Generic;
using com.solvaria.interfaces;
using System.Windows.Forms;

namespace com.solvaria.openBELNONOR
{
	/// <summary>
	/// Used as a List in an OpenBELNONORProperty
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class OpenBELNONORList : IopenBELNONORList
	{
		/// <summary>
		/// An element of the List
		/// </summary>
		private class ListContents
		{
			/// <summary>
			/// name of ListContents element - used as the menu
			/// </summary>
			public string name;
			/// <summary>
			/// data for of list - used as the action
			/// </summary>
			public string ItemData;

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="itemName"></param>
			/// <param name="itemData"></param>
			public ListContents(string itemName, string itemData)
			{
				name = itemName;
				ItemData = itemData;
			}

		}
		/// <summary>
		/// Items are kept in insertion order; the list index is the position used by every get and
		/// set method.
		/// </summary>
		List<ListContents> myList;
		int myLastIndex;

		/// <summary>
		/// Constructor
		/// </summary>
		public OpenBELNONORList()
		{
			myList = new List<ListContents>();

		}


		/// <summary>
		/// Uses a long so any int index passes through unchanged; valid range is 0 to Count-1.
		/// </summary>
		private bool isAValidElement(long index)
		{
			return ((index >= 0) & (index < (myList.Count)));
		}


		/// <summary>
		/// Add a name only to the end of the list
		/// Use this function if no data is required for the item
		/// </summary>
		/// <param name="element"></param>
		public void AddItem(string element)
		{
			// Items added without data get an empty data string, so getItemData never returns null
			// for them.
			ListContents le = new ListContents(element, "");

			myList.Add(le);

		}

		/// <summary>
		/// Add item at the position index
		/// </summary>
		/// <param name="element">text to go in the list</param>
		/// <param name="index">index to place element at in the list</param>
		public void AddItemIndex(String element, int index)
		{
			// Insertion is only allowed before an existing item, so an index equal to Count is
			// ignored and cannot append; use AddItem for that.
			if ((index >= 0) & (index < myList.Count))
			{
				ListContents le = new ListContents(element,"");
				myList.Insert(index, le);

			}

		}

		public void IopenBELNONORList_clear()
		{
			myList.Clear();

		}
		void IopenBELNONORList.clear()
		{
			IopenBELNONORList_clear();
		}

		/// <summary>
		/// Out-of-range indexes return an empty string rather than throwing.
		/// </summary>
		public string getItemData(int index)
		{
			if (isAValidElement(index))
				return myList[index].ItemData;
			return "";
		}

		public void setItemData(int index, string Value)
		{
			if (isAValidElement(index))
				myList[index].ItemData = Value;
				
		}

		public string getList(int index)
		{
			if (isAValidElement(index))
				return myList[index].name;
			return "";

		}

		public void setlist(int index, string Value)
		{
			if (isAValidElement(index))
				myList[index].name = Value;
		}

		void IopenBELNONORList.setList(int index, string Value)
		{
			setlist(index, Value);
		}

		public void RemoveItem(int index)
		{
			if ((index >= 0) & (index < myList.Count))
			{
				myList.RemoveAt(index);

			}

		}
		public void parseXML(IopenBELNONORXmlNode root)
		{

			// Appends to any existing items; call clear first to replace the list.
			foreach (IopenBELNONORXmlNode listElement in root.SelectNodes("elt"))
			{

				// An elt without a name or value child would make SelectSingleNode return null and
				// FirstChild fail, while an empty element gives a null FirstChild that becomes "".
				myList.Add(new ListContents(
					noNullValue(listElement.SelectSingleNode("name").FirstChild),
					noNullValue(listElement.SelectSingleNode("value").FirstChild)));
			}
		}

		private String noNullValue(IopenBELNONORXmlNode v)
		{
			String theVal=null;

			if(v==null)
				theVal="";
			else
				theVal=  v.Value;

			return theVal;
		}
		/// <summary>
		/// Names and data are escaped, so text containing markup characters is written as
		/// character entities.
		/// </summary>
		public String xml(int tabDepth)
		{
			// Example: tabDepth 1 indents list with one tab, elt with two and name/value with
			// three.
			string myXML = (new String('\t', tabDepth)) + "<list>\r\n";

			foreach (ListContents setting in myList)
			{
				myXML += (new String('\t', tabDepth + 1)) + "<elt>\r\n";
				myXML += (new String('\t', tabDepth + 2)) + "<name>" + System.Security.SecurityElement.Escape(setting.name) + "</name>\r\n";
				myXML += (new String('\t', tabDepth + 2)) + "<value>" + System.Security.SecurityElement.Escape(setting.ItemData) + "</value>\r\n";
				myXML += (new String('\t', tabDepth + 1)) + "</elt>\r\n";
			}

			myXML += (new String('\t', tabDepth)) + "</list>\r\n";
			return myXML;
		}

		public int ListCount
		{
			get { return myList.Count; }
		}

		/// <summary>
		/// Nothing in this class assigns myLastIndex, so this stays 0.
		/// </summary>
		public int NewIndex
		{
			get { return myLastIndex; }
		}

	}
}
