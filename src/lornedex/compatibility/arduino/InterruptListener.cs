/*
 * Turns voltage changes on one pin into sketch interrupt events. It subscribes to the pin when
 * constructed and compares each new level with the last one it saw. When the change matches the
 * mode, it registers an "interruptPinChanged" event carrying the handler name with the parent
 * Arduino. releaseInterrupt ends the subscription.
 */
using System;
using System.Net.Sockets;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
    [ComVisible(true)]
    public class InterruptListener : IOpenBELNONORVoltageChangeListener
    {
        internal Arduino parent;
        internal string function;
        internal int mode;
        internal IOpenBELNONORVoltage pin;
        internal bool prevValue = false;

        public InterruptListener(Arduino parent, IOpenBELNONORVoltage pin, string function, int mode)
        {
            this.parent = parent;
            this.function = function;
            this.mode = mode;
            // The level is read before subscribing, so the first notification has a baseline to
            // compare against.
            prevValue = pin.BooleanVoltage;
            this.pin = pin;
	          pin.RegisterAsVoltageListener(this);
        }

        public virtual void releaseInterrupt()
        {
            pin.UnRegisterAsVoltageListener(this);
        }

        public virtual void notifyPWMChanged(IOpenBELNONORVoltage v, int duty)
        {
        }

        public virtual void notifyVoltageChanged(IOpenBELNONORVoltage v)
        {
            // The level comes from the stored pin, not from the argument.
            bool val = pin.BooleanVoltage;
            bool notify = false;

            switch (mode)
            {
            case 2: // change
                {
                    notify  = val  !=  prevValue;
                    break;
                }
            // E.g. in mode 3 a change from low to high notifies, while high to low does not.
            case 3: // rising
                {
                    notify = val && !prevValue;
                    break;
                }
            case 4: // falling
                {
                    notify = !val && prevValue;
                    break;
                }
             // Other modes never notify, but prevValue still tracks the level.
             default:
	              break;
            }

            // Updated on every notification, so the next comparison sees this level.
            prevValue = val;

            if (notify)
            {
              try
              {
                  parent.EventRegister.registerEvent("interruptPinChanged", new object[] { function });
              }
              catch (System.Exception)
              {
              }
           }
        }
    }
}
