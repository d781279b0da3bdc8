/*
 * Board definition for the VZ-BB board type, implementing RoutableBoard: it writes the BOARD
 * header line and shifts pin ids down by two.
 */
using System.Collections.Generic;
using System.Xml;
using BELNONOR.Core;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
	public class BELNONOR30X1 : RoutableBoard
	{
		private int netId;
		
		public BELNONOR30X1()
		{
			netId = 1;
		}

		public string AllocateNet(XmlNode net, int bbid, Dictionary<string, string> reservedNets, List<int> freePins)
		{
			return "";
		}

		public  string CreateHeader(Component c)
		{
			// Property values go into the attribute text as they are, without XML escaping.
			return "<BOARD boardType=\"VZ-BB\" servoRail=\"" + c.PropertyValue("ServoRail") + "\" cols=\"" + c.PropertyValue("Columns") + "\" copyright=\"" + c.PropertyValue("Copyright") + "\" revision=\"" + c.PropertyValue("Revision") + "\" />\r\n";
		}

		public int MapPinId(int pinId)
		{
			// E.g. pin 12 maps to 10.
			pinId = pinId - 2;
			return pinId;
		}

	}
}
