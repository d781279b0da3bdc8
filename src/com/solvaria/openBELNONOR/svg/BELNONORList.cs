/*
 * Keeps an ordered list of name/data string pairs behind the COM list interface, and each
 * interface member forwards to a public method with a matching name. NewIndex reports where the
 * most recent add or insert went. The XML helpers write the list as list/elt/name/value elements
 * and read such elements back by appending them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.svg
{
	[ComVisible(true)]
	public class BELNONORList : IopenBELNONORList
	{
		private List<ListContents> myList;
		private int myLastIndex;

		public BELNONORList()
		{
			myList = new List<ListContents>();
		}

		public void IopenBELNONORList_AddItem(string element)
		{
			// The index is recorded before adding, and it equals the new item's position at the
			// end.
			myLastIndex = myList.Count;
			myList.Add(new ListContents(element));
		}

		void IopenBELNONORList.AddItem(string element)
		{
			this.IopenBELNONORList_AddItem(element);
		}

		public void IopenBELNONORList_AddItemIndex(String element, int index)
		{
			// An index equal to Count appends. Indexes out of range are ignored, and NewIndex
			// keeps its old value.
			if (index >= 0 & index <= myList.Count)
			{
				myLastIndex = index;
				myList.Insert(index, new ListContents(element));
			}
		}

		void IopenBELNONORList.AddItemIndex(string element, int index)
		{
			this.IopenBELNONORList_AddItemIndex(element, index);
		}

		public void IopenBELNONORList_clear()
		{
			// myLastIndex is left as it is, so NewIndex can point past the end after a clear.
			myList.Clear();
		}

		void IopenBELNONORList.clear()
		{
			this.IopenBELNONORList_clear();
		}

		/// <summary>
		/// Reads out of range return "" instead of throwing, and writes out of range do nothing.
		/// Items added with only a name have null data until it is set.
		/// </summary>
		public string getItemData(int index)
		{
			if (index >= 0 & index < myList.Count) {
				return myList[index].ItemData;
			}
			return "";
		}

		public void setItemData(int index, string listItem)
		{
			if (index >= 0 & index < myList.Count) {
				myList[index].ItemData = listItem;
			}
		}

		public string getList(int index)
		{
			if (index >= 0 & index < myList.Count) {
				return myList[index].name;
			}
			return "";
		}

		public void setList(int index, string listItem)
		{
			if (index >= 0 & index < myList.Count) {
				myList[index].name = listItem;
			}
		}

		public void IopenBELNONORList_RemoveItem(int index)
		{
			if (index >= 0 & index < myList.Count)
			{
				// Removal does not adjust myLastIndex, so NewIndex may then refer to a different
				// item.
				myList.RemoveAt(index);
			}
		}

		void IopenBELNONORList.RemoveItem(int index)
		{
			this.IopenBELNONORList_RemoveItem(index);
		}

		public int ListCount
		{
			get { return myList.Count; }
		}

		public int NewIndex
		{
			get { return myLastIndex; }
		}

		/// <summary>
		/// Appends to the existing items without clearing them. Each elt's name and value are taken
		/// from their first child's Value, or "" when that child is absent. Any elt that throws
		/// while being read is skipped.
		/// </summary>
		internal void parseXML(IopenBELNONORXmlNode xml)
		{
			foreach (IopenBELNONORXmlNode node in xml.SelectNodes("elt"))
			{
				try
				{
					ListContents lc = new ListContents(noNullValue(node.SelectSingleNode("name").FirstChild), noNullValue(node.SelectSingleNode("value").FirstChild));
					myList.Add(lc);
					myLastIndex = myList.Count - 1;
				}
				catch (Exception)
				{
					// ignore
				}
			}
		}

		/// <summary>
		/// Name and data are escaped with SecurityElement.Escape, so "a&lt;b" is written as
		/// "a&amp;lt;b". tabDepth sets the indent of the list tags, with elt one tab deeper and
		/// name and value two tabs deeper.
		/// </summary>
		internal string xml(int tabDepth)
		{
			string xml = "";
			xml += new string('\t', tabDepth) + "<list>\r\n";
			foreach (ListContents l in myList)
			{
				xml += new string('\t', tabDepth+1) + "<elt>\r\n";
				xml += new string('\t', tabDepth + 2) + "<name>" + System.Security.SecurityElement.Escape(l.name) + "</name>\r\n";
				xml += new string('\t', tabDepth + 2) + "<value>" + System.Security.SecurityElement.Escape(l.ItemData) + "</value>\r\n";
				xml += new string('\t', tabDepth + 1) + "</elt>\r\n";
			}
			xml += new string('\t', tabDepth) + "</list>\r\n";
			return xml;
		}

		public IopenBELNONORList getIList()
		{
			return this;
		}

		private string noNullValue(IopenBELNONORXmlNode v)
		{
			return (v == null ? "" : v.Value);
		}

		private class ListContents
		{
			public string name;
			public string ItemData;

			public ListContents(string name)
			{
				this.name = name;
			}

			public ListContents(string name, string data)
			{
				this.name = name;
				ItemData = data;
			}

			public ListContents()
			{
			}
		}
	}
}
