/*
 * Parses and holds one pin connection as a designator and an integer pin, and ConnectionKey
 * rebuilds it as "designator.pin".
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
	public class NetlistNodeConnection
	{
		public string designator;
		public int pinId;

		public NetlistNodeConnection(string designator_pin)
		{
			// Splits at the first hyphen, so "U1-14" gives designator "U1" and pin 14; with no
			// hyphen Substring throws, and a non-numeric pin part makes ToInteger throw.
			int index = designator_pin.IndexOf("-");
			designator = designator_pin.Substring(0, index);
			pinId = Conversions.ToInteger(designator_pin.Substring(index + 1));
		}

		public NetlistNodeConnection(string designator_, string pin_)
		{
			designator = designator_;
			pinId = Conversions.ToInteger(pin_);
		}

		public string Designation {
			get
			{
				return designator;
			}
		}

		public int Pin
		{
			get
			{
				return pinId;
			}
		}

		public string ConnectionKey
		{
			get
			{
				return designator + "." + Conversions.ToString(pinId);
			}
		}

		public NetlistNodeConnection clone() {
			return new NetlistNodeConnection(designator, Conversions.ToString(pinId));        
		}
	} //NetlistNodeConnection
}
