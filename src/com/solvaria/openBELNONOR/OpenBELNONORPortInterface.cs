using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.exceptions;
using System.Collections.Generic;

namespace com.solvaria.openBELNONOR
{
	/// <summary>
	/// Used by simulation components to retrieve voltages from the 
	/// runtime engine
	/// </summary>
	[ComVisible(true)]
	public class OpenBELNONORPortInterface : IopenBELNONORPortInterface
	{
		private IOpenBELNONORVoltage[] myPins;
        private IDebugger debugger_;
        private bool staticAnalysis_;

        private Dictionary<string, IRuntimeProperty> _properties;

        #region Construction

        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pins">the pins to make accesible</param>
        public OpenBELNONORPortInterface(IOpenBELNONORVoltage[] pins)
		{
			myPins = pins;
		}

        public OpenBELNONORPortInterface(IOpenBELNONORVoltage[] pins, IDebugger debugger, Dictionary<string, IRuntimeProperty> properties)
        {
            myPins = pins;
            debugger_ = debugger;
            _properties = properties;
        }
        #endregion
        #region Get a port pin
		/// <summary>
		/// return the number of pins available to the component
		/// </summary>
		/// <returns>the number of pins as an int</returns>
		private int IopenBELNONORPortInterface_count()
		{
			// Includes unused slot 0, so this is one more than the component's pin count when
			// built by getPins.
			return myPins.Length;
		}
		int IopenBELNONORPortInterface.count()
		{
			return IopenBELNONORPortInterface_count();
		}

		/// <summary>
		/// Retreive the voltages for a given pin
		/// </summary>
		/// <param name="pinIndex">the index of the pin whose voltages we are interested
		/// in - should be within range</param>
		/// <returns>the voltages on the pin</returns>
        private IOpenBELNONORVoltage IopenBELNONORPortInterface_getPin(int pinIndex)
		{
			// Out-of-range indexes return null, the same as an unwired pin.
			if (pinIndex >= 0 && pinIndex < myPins.Length)
			{
				return myPins[pinIndex];
			}

			return null;
		}

        IOpenBELNONORVoltage IopenBELNONORPortInterface.getPin(int pinIndex)
        {
            return IopenBELNONORPortInterface_getPin(pinIndex);
        }
        #endregion
        #region Ensure all pins are wired
		/// <summary>
		/// Checks that given collection of pins are wired.
		/// </summary>
		/// <param name="pinIndexs">list of pin indexes to check</param>
		/// <returns>True if wired</returns>
		public bool isAllWiredPins(int[] pinIndexs)
		{
			foreach (int index in pinIndexs)
				if (!isAWiredPin(index))
					return false;

			return true;

		}

		/// <summary>
		/// Checks if any of the supplied pin indexes are wired. 
		/// </summary>
		/// <param name="pinIndexs">list of pin indexes to check</param>
		/// <returns>True if any wired</returns>
		public bool isAnyWiredPins(int[] pinIndexs)
		{
			foreach (int index in pinIndexs)
				if (isAWiredPin(index))
					return true;

			return false;

		}

		/// <summary>
		/// Checks if the given pin index is wired.
		/// </summary>
		/// <param name="pinIndexs">the pin index to check</param>
		/// <returns>True if wired</returns>
		public bool isAWiredPin(int pinIndexs)
		{
			// Unlike getPin this does no range check, so an index outside the array throws.
			return (myPins[pinIndexs] != null);
		}
        #endregion

        #region Debugger Bindings

        /// <summary>
        /// Retrieves the debugger object - used by an experimental debug 
        /// component that was being used for trace signal capture.
        /// </summary>
        public IDebugger Debugger
        {
            get { return debugger_; }
        }

        /// <summary>
        /// Get the underlying pin set. Intended to be used by the experimental micropedestal component.
        /// </summary>
        public IOpenBELNONORVoltage[] Pins
        {
            get
            {
                return myPins;
            }
        }

        #endregion
        #region Static Analysis

        /// <summary>
        /// FOr fast smart ponents
        /// </summary>
        public bool IsStaticAnalysis
        {
            get
            {
                return this.staticAnalysis_;
            }
            set
            {
                this.staticAnalysis_ = value;
            }
        }
        #endregion

        #region Property Setting
        public IRuntimeProperty RuntimeProperty(string property)
        {
            // A missing map, name or entry gives a fresh property built from an empty string
            // instead of null.
            if (_properties == null || property == null) return new OpenBELNONORRuntimeProperty("");
            
            if (_properties.ContainsKey(property)) return _properties[property];

            return new OpenBELNONORRuntimeProperty("");
        }
        #endregion
    }
}
