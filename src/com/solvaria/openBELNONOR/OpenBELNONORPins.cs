using System;
using System.Collections.Generic;
using use = com.solvaria.interfaces;
using com.solvaria.exceptions;

namespace com.solvaria.openBELNONOR
{
	/// <summary>
	/// Class that maintains a collection of instances of <code>OpenBELNONORPin</code>s.
	/// </summary>
	internal class OpenBELNONORPins
	{
        private use.IDebugger myDebugger;
        private Dictionary<string, use.IRuntimeProperty> _properties;
		/// <summary>
		/// Also think about adding is voltage complete flag maybe isstaticallyAnalysed
		/// </summary>
		private Dictionary<string, OpenBELNONORPin> myPins = new Dictionary<string, OpenBELNONORPin>();


        /// <summary>
        /// Create a new instance of OpenBELNONORPins
        /// </summary>
        /// <param name="debugger"></param>
        /// <param name="properties"></param>
        public OpenBELNONORPins(use.IDebugger debugger, Dictionary<string, use.IRuntimeProperty> properties)
        {
            myDebugger = debugger;
            _properties = properties;
        }

        #region Find a pin
		/// <summary>
		/// If a given pin exists in the collection.
		/// </summary>
		/// <param name="key">unique identifier for pin</param>
		/// <returns></returns>
		private bool pinExists(string key)
		{
			return myPins.ContainsKey(key);
		}

		/// <summary>
		/// Lookup a pin given its key.
		/// </summary>
		/// <param name="key">pin identifier</param>
		/// <returns>The OpenBELNONORPin associated with the key, or null if its not in the
		/// collection.</returns>
		public OpenBELNONORPin getPin(String key)
		{
			if (myPins.ContainsKey(key))
				return myPins[key] as OpenBELNONORPin;

			return null;
		}

		/// <summary>
		/// Lookup a pin given its component and logical pin id.
		/// </summary>
		/// <param name="componentId">componentId for lookup</param>
		/// <param name="pinId">pin id for lookup</param>
		/// <returns>The OpenBELNONORPin associated with the key, or null if it's not in the
		/// collection.</returns>
		public OpenBELNONORPin getPin(int componentId, int pinId)
		{
			return getPin(OpenBELNONORPin.CreateKey(componentId, pinId));
		}

		#endregion get a pin
		#region add a pin
		/// <summary>
		/// Add a pin to the collection or if it already exists return a 
		/// pointer to it.
		/// </summary>
		/// <param name="componentid">componentID</param>
		/// <param name="componentPinId">lpin on component</param>
		/// <param name="net"></param>
		/// <returns></returns>
		public OpenBELNONORPin addPin(int componentid, int componentPinId, string net)
		{
			OpenBELNONORPin thePin = null;
			OpenBELNONORPin newPin = null;

			// A pin object is built only to form its key; if the key already exists the passed net
			// name is dropped.
			newPin = new OpenBELNONORPin(componentid, componentPinId, net);

			if (pinExists(newPin.Key))
				thePin = getPin(newPin.Key);
			else
			{
				thePin = newPin;
				myPins.Add(newPin.Key, newPin);
			}

			return thePin;
		}

		public String getNets(int componentid, int pinCount)
		{
			int i = 0;
			OpenBELNONORPin p = null;

			String result = "";

			// Pins are numbered from 1; each pin adds one comma, so pinCount 3 with only pin 2
			// named "A" gives ",A,,".
			for (i = 1; i <= pinCount; i++)
			{
				p = new OpenBELNONORPin(componentid, i, "");

				p = getPin(p.Key);

				if (p != null)
					result = result + p.NetName;

				result = result + ",";
			}

			return result;



		}
		#endregion add a pin

        /// <summary>
        /// Return the net assigned to a pin.
        /// </summary>
        /// <param name="componentId"></param>
        /// <param name="pinId"></param>
        /// <returns></returns>
        public use.IOpenBELNONORVoltage GetNet(int componentId, int pinId)
        {
            OpenBELNONORPin pin = this.getPin(OpenBELNONORPin.CreateKey(componentId, pinId));

            if (pin == null)
                return null;

            return pin.VoltageNode;
        }


		/// <summary>
		/// Return the collections of voltage nodes assocated with the
		/// pins from 1 to pinCount.
		/// </summary>
		/// <param name="componentid">the component to return the pins for</param>
		/// <param name="pinCount">the number of pins</param>
		/// <returns>collection of voltages</returns>
		public use.IopenBELNONORPortInterface getPins(int componentid, int pinCount)
		{
			int i = 0;
			// Sized pinCount+1 so index equals pin number; slot 0 and unwired pins stay null.
			use.IOpenBELNONORVoltage[] result = new use.IOpenBELNONORVoltage[pinCount + 1];
			OpenBELNONORPin pin = null;

			for (i = 1; i <= pinCount; i++)
			{
				pin = getPin(OpenBELNONORPin.CreateKey(componentid, i));

				if (pin != null)
				{

					result[i] = pin.VoltageNode;
				}
			}

            return new OpenBELNONORPortInterface(result, myDebugger, _properties);
		}


		/// <summary>
		/// Return all the pins for one component. Only used by certain experimental 
		/// components.
		/// </summary>
		/// <param name="componentid">the component to return the pins for</param>
		/// <returns>All the pins for the given component. Note that no pin order
		/// is guaranteed.</returns>
		public List<OpenBELNONORPin> getComponentPins(int componentid)
		{

			List<OpenBELNONORPin> pins = new List<OpenBELNONORPin>();

			foreach (OpenBELNONORPin thePin in myPins.Values)
			{

				if (thePin.isComponent(componentid))
				{
					pins.Add(thePin);
				}
			}

			return pins;
		}

		/// <summary>
		/// Given a list of voltages returns the list of pins that assocated with them.
		/// Note that no pin order is guaranteed.
		/// </summary>
		/// <param name="voltageCollection">the dictionary of voltages</param>
		/// <param name="parent">the pin that we are currently interested in - we
		/// want its siblings.</param>
		/// <returns>the list of associated pins</returns>
		public List<OpenBELNONORPin> getPinsAssociatedWithVoltages(Dictionary<string, OpenBELNONORVoltage> voltageCollection, OpenBELNONORPin parent)
		{
			List<OpenBELNONORPin> result = new List<OpenBELNONORPin>();
			// The parent comes first and is skipped in the scan so it appears only once.
			result.Add(parent);

			foreach (OpenBELNONORPin thePin in myPins.Values)
			{
				//if the pin was on one of the voltages add it (not itself)
				if (thePin != parent & voltageCollection.ContainsKey(thePin.VoltageNode.Key))
				{

					result.Add(thePin);

				}

			}

			return result;

		}

	}
}
