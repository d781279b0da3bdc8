/*
 * Drives a pin as a square wave by alternating a high phase of Duty and a low phase of Period
 * minus Duty. Step returns the time left in the current phase so the caller can schedule the next
 * call then.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.peripherals
{
    [ComVisible(true)]
    public class SmartPinPWM : SmartPin
    {
        public SmartPinPWM(IOpenBELNONORVoltage v) : base(v)
        {
        }
        public double Period { get; set; }
        public double Duty { get; set; }
        protected bool _isLow;

        /// <summary>
        /// Starting state is high with zero time left, so the first Step sets the pin low and
        /// returns 1. For example, with Period 10 and Duty 3, the following cycles are high for 3
        /// and low for 7.
        /// </summary>
        protected double _dutyPeriod = 1;
        protected double _periodHigh = 0;
        protected double _periodLow = 1;

        //======================================
        public override double Step(double elapsed)
        {
            if (_isLow)
            {
                _periodLow -= elapsed;
                if (_periodLow <= 0)
                {
                    _periodHigh = Duty;
                    _periodLow = Period - Duty;
                    // A zero Duty skips setHigh so the pin stays low for the whole cycle; a zero
                    // low phase likewise skips setLow below.
                    if (_periodHigh != 0)
                        Pin.setHigh();
                    _isLow = false;
                    return _periodHigh;
                }
                return _periodLow;
            }
            else
            {
                _periodHigh -= elapsed;
                if (_periodHigh <= 0)
                {
                    if (_periodLow != 0)
                        Pin.setLow();
                    _isLow = true;
                    return _periodLow;
                }
                return _periodHigh;
            }
        }
    }
}
