namespace belnonor.componentImpl.PICMICROS.interruptControl
{
    /// <summary>
    /// One enable/flag pair of an interrupt source. Like PinInterrupt, the bit is registered with
    /// its controller while it is both enabled and flagged, and unregistered when either clears.
    /// </summary>
    class InterruptBit : IInterruptBit
    {
        protected InterruptController controller;

        protected bool enabled_;
        protected bool highPriority_;
        protected bool interruptFlag_;

        public InterruptBit(InterruptController controller)
        {
            highPriority_ = true;
            this.controller = controller;
        }

        public virtual bool Enable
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

        public virtual bool InterruptFlag
        {
            get { return interruptFlag_; }
            set
            {
                bool eInFlag = enabled_ && interruptFlag_;
                bool eOutFlag = enabled_ && value;
                interruptFlag_ = value;

                if (!eInFlag && eOutFlag)
                    controller.registerInterrupt(this);
                if (eInFlag && !eOutFlag)
                    controller.unregisterInterrupt(this);
            }
        }

        public bool HighPriority
        {
            get { return highPriority_; }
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
    }
}
