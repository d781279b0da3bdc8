/*
 * Detects a change on any of pins 4 to 7 of a watched pin array and latches the interrupt flag,
 * reusing PinInterrupt's register/unregister logic. Unlike its base, it registers as a peripheral
 * once in the constructor, and its Enable setter leaves that registration alone.
 */
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS.interruptControl
{
    /// <summary>
    /// This is the class to implement port change interrupt
    /// </summary>
    class PortInterrupt : PinInterrupt
    {
        private IOpenBELNONORVoltage[] _watchPins;

        public PortInterrupt(DeviceSim device, InterruptController controller, IOpenBELNONORVoltage[] watchPins)
            : base(device, controller)
        {
            _watchPins = watchPins;
            registerPeripheral();
        }

        /// <summary>
        /// Does not check enabled_, so the flag can latch while disabled; the InterruptFlag setter
        /// then records it without registering, and a later enable registers it. watchPins needs at
        /// least eight entries; null entries are skipped and the first edge found ends the scan.
        /// </summary>
        public override void sweep(double elapsedTime)
        {
            if (!interruptFlag_)
            {
                for (int i = 4; i < 8; i++)
                {

                    IOpenBELNONORVoltage pin = _watchPins[i];
                    if (pin != null)
                        if ((pin.RisingEdge) || (pin.FallingEdge))
                        {
                            InterruptFlag = true;
                            break;
                        }
                }
     
            }
        }

        public override bool Enable
        {
            get { return enabled_; }
            set
            {
                bool eInFlag = enabled_ && interruptFlag_;
                bool eOutFlag = value && interruptFlag_;
                enabled_ = value;

                if (!eInFlag && eOutFlag)
                    controller.registerInterrupt(this);
                if (eInFlag && !eOutFlag)
                    controller.unregisterInterrupt(this);
            }
        }
    }
}
