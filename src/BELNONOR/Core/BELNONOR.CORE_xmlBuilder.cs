/*
 * Builds XML text by string concatenation. The constructor writes the root open tag and stacks its
 * close tag. push opens nested elements, pop closes the latest, and GetXml closes everything still
 * open. Text is inserted as given, without escaping, and each piece ends with CRLF.
 */
using System.Collections.Generic;

namespace BELNONOR.Core
{
	public class XMLBuilder
	{
		string doc;
		Stack<string> stack;
		public XMLBuilder(string docTag) : this(docTag, "")
		{

		}

		public XMLBuilder(string docTag, string attributes)
		{
			// An empty attributes string still leaves a space, as in "<root >".
			doc = "<" + docTag + " " + attributes + ">" + "\r\n";
			stack = new Stack<string>();
			stack.Push("</" + docTag + ">" + "\r\n");
		}

		public void addXml(string xml)
		{
			doc = doc + xml;
		}

		public void addAttribute(string attributeName, string attributeValue)
		{
			// Writes a child element holding the value, not an XML attribute.
			doc = doc + "<" + attributeName + ">" + attributeValue + "</" + attributeName + ">" + "\r\n";
		}
		public void push(string AttributeTag)
		{
			doc = doc + "<" + AttributeTag + ">" + "\r\n";
			stack.Push("</" + AttributeTag + ">" + "\r\n");
		}
		public void pop()
		{
			doc = doc + stack.Pop();
		}
		public string GetXml()
		{
			// Empties the stack, so text added after GetXml lands outside the closed root.
			while (stack.Count > 0)
				pop();
			return (doc);
		}
	}
}
