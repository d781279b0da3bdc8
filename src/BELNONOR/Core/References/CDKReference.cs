/*
 * Wraps a BELNONOR XML document and returns the markup of the first child node of the first
 * BELNONORComponent/DiagramXml element found anywhere in it.
 */
using System;
using com.solvaria.interfaces;

namespace BELNONOR.Core.References
{
	public class CDKReference
	{
        public IopenBELNONORXmlDocument xml_;

        public CDKReference(IopenBELNONORXmlDocument doc)
        {
            xml_ = doc;
        }

        public String Xml()
        {
			return xml_.SelectSingleNode("//BELNONORComponent/DiagramXml").FirstChild.OuterXml;
        }
	}
}
