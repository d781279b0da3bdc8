/*
 * Holds one component's designation, footprint and value from a netlist; displayName joins them
 * with spaces, e.g. "R1 0805 10k", and NetList.getComponent takes the text before the first space
 * as the lookup key.
 */
using System;

namespace BELNONOR
{
	public class NetlistComponent
	{
		private string myName;
		private string myfootprint;
		private string myvalue;

		public NetlistComponent(string name, string footprint, string value)
		{
			myName = name;
			myfootprint = footprint;
			myvalue = value;
			Console.Write(ToString());
			Console.Write(ToString());
		}

		public string Footprint
		{
			get
			{
				return myfootprint;
			}
		}
		
		public string Name {
			get
			{
				return myName;
			}
		}

		public string Value
		{
			get {
				return myvalue;
			}
		}

		public string displayName
		{
			get
			{
				return myName + " " + myfootprint + " " + myvalue;
			}
		}

	} //NetlistComponent
}
