/*
 * Represents one pin of one component: its ids, the net name it was given and the voltage node it
 * is bound to. The key made from the two ids lets a pin collection find and reuse an existing pin,
 * and the voltage node is assigned after construction, so it is null until then.
 */
using System;
using use = com.solvaria.interfaces;
using com.solvaria.exceptions;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.openBELNONOR

{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class OpenBELNONORPin : use.IOpenBELNONORPin
	{
		private int myPinId;
		private int myComponentId;
		private int myVisijId;
		private use.IOpenBELNONORVoltage myVoltageNode;
		private string myNetName;
		private string myKey_;


		public OpenBELNONORPin(int componentid, int pinId, String netName)
		{
			myPinId = pinId;
			myComponentId = componentid;
			myNetName = netName;
			myKey_ = CreateKey(componentid, pinId);
		}

		/// <summary>
		/// Component 3, pin 2 gives "Pin.3.2"; equal ids always give equal keys, so the key
		/// identifies the pin.
		/// </summary>
		public static String CreateKey(int componentId, int pinid)
		{
			return "Pin." + componentId.ToString() + "." + pinid.ToString();
		}


		public string NetName
		{
			get { return myNetName; }
		}

		public string NetList
		{
			// Builds one self-closing PIN element per pin, ending in CRLF.
			get
			{
				return "<PIN componentId=\""
					+ BELNONORConverter.ToString(myComponentId)
					+ "\" pin=\""
					+ BELNONORConverter.ToString(myPinId)
					+ "\" />\r\n";
			}
		}

		public int visijId
		{
			get { return myVisijId; }
			set { myVisijId = value; }
		}
		public bool isComponent(int componentid)
		{
			return (componentid == myComponentId);
		}

		public int getComponent()
		{
			return myComponentId;
		}

		public bool matchPin(int pinId)
		{
			return (pinId == myPinId);
		}

		public int getPinId()
		{
			return myPinId;
		}

		public use.IOpenBELNONORVoltage VoltageNode
		{
			get { return myVoltageNode; }
			set { myVoltageNode = value; }
		}

		public String Key
		{
			get { return myKey_; }
		}

		public int PinNumber
		{
			get { return myPinId; }
		}

		public int ComponentId
		{
			get { return myComponentId; }
		}


	}
}
