/*
 * Models an external-pin interrupt source that latches its flag on a selected edge of a voltage
 * pin and reports itself to an InterruptController. The Enable and InterruptFlag setters compare
 * whether the source was enabled and flagged before and after the change and call
 * registerInterrupt or unregisterInterrupt only on that transition, which keeps duplicates out of
 * the controller's pending lists. sweep does the edge detection during simulation while the source
 * is enabled.
 */
using com.solvaria.openBELNONOR;
using com.solvaria.interfaces;
using com.solvaria;

namespace belnonor.componentImpl.PICMICROS.interruptControl
{
    /// <summary>
    /// This is the class to implement PinInterrupt which is functionally similar to pin change interrupts
    /// INT0, INT1, INT2 are used as PinInterrupt
    /// </summary>
    class PinInterrupt : Peripheral, IInterruptBit
    {
        IOpenBELNONORVoltage INTPin;
        /// <summary>
        /// False by default, so a new source triggers on falling edges.
        /// </summary>
        protected bool ptyRisingEdge;
        protected InterruptController controller;

        protected bool enabled_;
        protected bool highPriority_;
        protected bool interruptFlag_;

        /// <summary>
        /// Builds an instance with no device, controller or pin; the controller is only reached
        /// when an enable/flag transition happens.
        /// </summary>
        public PinInterrupt():base()
        {
            highPriority_ = true;
        }
        public PinInterrupt(DeviceSim device, InterruptController controller )
            : base(device)
        {
            highPriority_ = true;
            this.controller = controller;
        }

        public PinInterrupt(DeviceSim device, IOpenBELNONORVoltage Pin, InterruptController controller)
            : base(device)
        {
            highPriority_ = true;
            this.controller = controller;
            INTPin = Pin;
        }

        public bool RisingEdge
        {
            get
            {
                return ptyRisingEdge;
            }
            set
            {
                ptyRisingEdge = value;
            }
        }

        /// <summary>
        /// Only sets the flag, never clears it; once set, further edges are ignored until the flag
        /// is written false. Example: with RisingEdge false and the pin falling, an enabled source
        /// with a clear flag sets InterruptFlag, which registers it with the controller.
        /// </summary>
        public override void sweep(double elapsedTime)
        {
            if (enabled_)
            {
                if (!interruptFlag_)
                {
                    if (ptyRisingEdge)
                    {
                        if (INTPin.RisingEdge)
                        {
                            InterruptFlag = true;
                        }
                    }
                    else//falling edge
                    {
                        if (INTPin.FallingEdge)
                        {
                            InterruptFlag = true;
                        }
                    }
                }
            }
        }


        public virtual bool Enable
        {
            get { return enabled_; }
            // Example: with the flag already set, Enable going from false to true gives eInFlag
            // false and eOutFlag true, so the source registers; setting it back to false
            // unregisters. The peripheral registration call is repeated on every set, even when
            // the value is unchanged.
            set
            {
                bool eInFlag = enabled_ && interruptFlag_;
                bool eOutFlag = value && interruptFlag_;
                enabled_ = value;

                if( !eInFlag && eOutFlag)
                    controller.registerInterrupt(this);
                if( eInFlag && !eOutFlag)
                    controller.unregisterInterrupt(this);

                if (value)
                {
                    registerPeripheral();
                }
                else
                {
                    unRegisterPeripheral();
                }

            }
        }
 
        public virtual bool InterruptFlag
        {
            get { return interruptFlag_; }
            // Same transition rule driven by the flag: raising it while disabled only records the
            // flag, and a later enable registers it.
            set
            {
                bool eInFlag = enabled_ && interruptFlag_;
                bool eOutFlag = enabled_ && value;
                interruptFlag_ = value;

                if( !eInFlag && eOutFlag)
                    controller.registerInterrupt(this);
                if( eInFlag && !eOutFlag)
                    controller.unregisterInterrupt(this);
            }
        }

        public bool HighPriority
        {
            get
            {
                return highPriority_;
            }
            // A pending source is unregistered under the old priority before the field changes,
            // then registered under the new one, so a priority-aware controller removes it from
            // one list and adds it to the other.
            set
            {
                if (value != highPriority_)
                {
                    if (enabled_ && interruptFlag_)
                    {
                        controller.unregisterInterrupt(this);
                        highPriority_ = value;
                        controller.registerInterrupt(this);
                    }
                }
                highPriority_ = value;
            }

        }

        /// <summary>
        /// Ignores its arguments and returns the same fixed step as getNextChange.
        /// </summary>
        public override double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo)
        {
            return 0.1;
        }

        public override double getNextChange(double elapsedTime)
        {
            return 0.1;
        }
    }
}
