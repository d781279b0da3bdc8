/*
 * Abstract base for simulated pin drivers. It keeps the voltage pin given to the constructor,
 * exposes it through Pin, and leaves Step for subclasses to advance time.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.peripherals
{
    [ComVisible(true)]
    public abstract class SmartPin
    {
        protected IOpenBELNONORVoltage _pin;
        public abstract double Step(double elapsed);

        public SmartPin(IOpenBELNONORVoltage v)
        {
            _pin = v;
        }
        public IOpenBELNONORVoltage Pin
        {
            get
            {
                return _pin;
            }
        }
    }
}
