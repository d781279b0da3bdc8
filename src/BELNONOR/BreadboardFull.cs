/*
 * Board definition for the VZ-SHIELD board type, implementing RoutableBoard: it writes the BOARD
 * header line, turns one net's breadboard pins into a NET line, and maps pin ids onto the shield's
 * numbering.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using BELNONOR.Core;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
	public class BreadboardFull : RoutableBoard
	{
		/// <summary>
		/// Counter for numbered nets; the constructor does not set it, so it starts at 0 and goes
		/// up by one after each numbered net.
		/// </summary>
		private int netId;
		
		public BreadboardFull()
		{
		}

		public string AllocateNet(XmlNode net, int bbid, Dictionary<string, string> reservedNets, List<int> freePins)
		{
			int numTerminals = 0;
			string pins = "";
			bool vdd = false;
			bool gnd = false;

			IEnumerator enumerator = null;
			try
			{
				enumerator = net.ChildNodes.GetEnumerator();
				while (enumerator.MoveNext())
				{
					XmlNode node = (XmlNode)enumerator.Current;
					// Only child nodes whose componentId equals bbid count; pins 1 and 5 mark the
					// net as ground, pins 2 and 6 as supply, and pins outside the mapped ranges
					// are ignored.
					if (Conversions.ToInteger(node.Attributes.GetNamedItem("componentId").Value) == bbid)
					{
						int pinId = Conversions.ToInteger(node.Attributes.GetNamedItem("pin").Value);
						switch (pinId)
						{
						case 1:
							gnd = true;
							break;
						case 2:
							vdd = true;
							break;
						case 5:
							gnd = true;
							break;
						case 6:
							vdd = true;
							break;
						default:
							// Pins 10 to 40 become 1 to 31 and 77 to 107 become 32 to 62.
							if (pinId >= 10 && pinId <= 40)
							{
								pins = pins + Conversions.ToString(pinId - 9) + ",";
								numTerminals = numTerminals + 1;
							}
							else
							{
								if (pinId >= 77 && pinId <= 107)
								{
									pins = pins + Conversions.ToString(pinId - 45) + ",";
									numTerminals = numTerminals + 1;
								}
							}
							break;
						}
					}
				}
			}
			finally
			{
				if (enumerator is System.IDisposable) {
					(enumerator as System.IDisposable).Dispose();
				}
			}

			// Ground takes priority over supply; any other net needs at least two mapped pins to
			// get a number. E.g. pins 12 and 80 give pinIds "3,35," with a trailing comma.
			string netName = "";
			if (gnd) {
				netName = "gnd";
			} else if (vdd) {
				netName = "vdd";
			} else if (numTerminals > 1) {
				netName = Conversions.ToString(netId);
				netId = netId + 1;
			} else {
				return "";
			}

			return "<NET netId=\"" + netName + "\" pinIds=\"" + pins + "\"/>\r\n";
		}

		public  string CreateHeader(Component c)
		{
			return "<BOARD boardType=\"VZ-SHIELD\" cols=\"" + c.PropertyValue("Columns") + "\" copyright=\"" + c.PropertyValue("Copyright") + "\" revision=\"" + c.PropertyValue("Revision") + "\" />\r\n";
		}

		public int MapPinId(int pinId)
		{
			// Subtract 2, then reverse each half: 18 becomes 16 and then 1, while 19 becomes 17
			// and then 32.
			pinId = pinId - 2;
			if (pinId <= 16)
			{
				pinId = 17 - pinId;
			}
			else
			{
				pinId = 49 - pinId;
			}
			return pinId;
		}

	}

}
