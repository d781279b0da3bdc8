/*
 * Reads a component's name, pin count, pinout and description from attributes of one XML node,
 * which it holds for its lifetime. Nothing is cached, so every property reads the node again.
 * serialise joins the four values with CRLF in the order name, description, pinCount, pinout, and
 * ToString gives "name - description".
 */
using System;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;

namespace com.solvaria.openBELNONOR.common
{
	[ComVisible(true)]
	public class ComponentDef
	{
		private IopenBELNONORXmlNode _node;

		public ComponentDef(IopenBELNONORXmlNode node)
		{
			_node = node;
		}

		public String Name 
		{
			get { return _node.Attributes.GetNamedItem("name").Value; }
		}

		public int PinCount
		{
			// Int32.Parse throws on non-numeric text instead of returning 0 the way
			// BELNONORConverter.ToInt32 does.
			get { return Int32.Parse(_node.Attributes.GetNamedItem("pinCount").Value); }
		}

		public String PinOut
		{
			get { return _node.Attributes.GetNamedItem("pinout").Value; }
		}

		public String Description
		{
			get { return _node.Attributes.GetNamedItem("description").Value; }
		}

		public String serialise() {
			return _node.Attributes.GetNamedItem("name").Value + "\r\n" +
				   _node.Attributes.GetNamedItem("description").Value + "\r\n" +
				   _node.Attributes.GetNamedItem("pinCount").Value + "\r\n" +
				   _node.Attributes.GetNamedItem("pinout").Value;
		}

		public override string ToString()
		{
			return _node.Attributes.GetNamedItem("name").Value + " - " + _node.Attributes.GetNamedItem("description").Value;
		}
	}
}
