/*
 * Simulates an ADC input channel that samples one of several voltage pins and returns the result
 * through read(). setChannel picks the pin: it detaches the parent from the old pin and registers
 * the parent as a PWM voltage sink on the new one. PWM duty notifications are cached per pin, and
 * getSample returns a cached duty before it falls back to scaling the pin's PWM voltage to the
 * hardware resolution. In mode 16, read splits each sample across two calls, high part first and
 * low byte second. Step, requiresStep, requestSample, dispose and sweepPins have empty or constant
 * bodies.
 */
namespace com.solvaria.sim.components.uVM.aptImpls
{
    using System.Runtime.InteropServices;
    using com.lornedex.apt;
    using com.solvaria.interfaces;

    [ComVisible(true)]
    public class ADCInputStreamImpl : ADCReader, IPeripheral, IOpenBELNONORVoltageChangeListener
    {

        /// <summary>
        /// -1 means no channel is selected; setChannel checks for it so it does not unregister from
        /// a pin that was never registered.
        /// </summary>
        private int myChannel = -1;
        /// <summary>
        /// -1 means no low byte is pending; any other value is returned by the next read() call.
        /// </summary>
        private int mySampleLSB = -1;

        private IOpenBELNONORVoltage[] myADCPinChannels;
        private IOpenBELNONORVoltage myADCPin;
        private IopenBELNONORInterface myParent;
        private int mySamplingMode;
        private int myValue;
        private bool myLsb;
        private EventListener myScheduler;
        private int samplingResolutionBits;
        /// <summary>
        /// Created on the first PWM notification; a later duty for the same pin replaces the
        /// earlier one.
        /// </summary>
        private System.Collections.Generic.Dictionary<IOpenBELNONORVoltage, int> channels;

        public virtual void notifyPWMChanged(IOpenBELNONORVoltage v, int duty)
        {
            if (channels == null)
            {
                channels = new System.Collections.Generic.Dictionary<IOpenBELNONORVoltage, int>();
            }
            channels[v] = duty;
        }

        public virtual void notifyVoltageChanged(IOpenBELNONORVoltage v)
        {
        }

        public override void setChannel(int value)
        {
            if (myChannel != value)
            {
                // The old pin is released before the new one is taken, so the parent stays
                // registered on at most the current pin.
                if (myChannel != -1) myADCPinChannels[myChannel].UnRegisterAsVoltageSink(myParent);
                // value is used directly as an index, so an out-of-range channel throws here; a
                // null slot marks the stream as having no channel.
                if (myADCPinChannels[value] != null)
                {

                    myADCPin = myADCPinChannels[value];
                    myChannel = value;
                    myADCPin.RegisterAsPWMVoltageSink(myParent);
                }
                else myChannel = -1;
            }
        }

        public override int getSample()
        {
            if (myADCPin == null) return 0;
            else if (channels != null && channels.ContainsKey(myADCPin))
            {
                // A cached duty is returned unscaled; the resolution below does not apply to it.
                return channels[myADCPin];
            }
            else
            {
                // Full-scale code: for example, 10 bits gives (1 << 10) - 1 = 1023.
                double value = (1 << samplingResolutionBits) - 1;
                // Clamped to 0..1, so with 10 bits a 0.5 reading gives 511.5, which the int cast
                // truncates to 511; anything at or above 1 gives 1023.
                double volts = System.Math.Max(0d, System.Math.Min(1d, myADCPin.VoltagePWM));
                value = value * volts;
                return (int)value;
            }
        }

        public ADCInputStreamImpl(IOpenBELNONORVoltage[] adcPins, IopenBELNONORInterface parent, int mode, int adcHWResolutionBits, int channel, EventListener scheduler)
        {
            myADCPinChannels = adcPins;
            myParent = parent;
            mySamplingMode = mode;
            this.samplingResolutionBits = adcHWResolutionBits;
            myScheduler = scheduler;

            // myChannel is still -1 here, so this first selection unregisters nothing.
            setChannel(channel);
        }

        public virtual double Step(double elapsedTime)
        {
            return 1.0;
        }

        public virtual bool requiresStep()
        {
            return false;
        }

        public virtual void requestSample()
        {
        }


        public virtual void dispose()
        {
        }

        public override int read()
        {
            // This is the second call of a 16-bit read, which hands back the stored low byte and
            // clears it.
            if (mySampleLSB != -1)
            {
                int temp = mySampleLSB;
                mySampleLSB = -1;
                return temp;
            }
            else
            {
                int sample = getSample();
                // For example, sample 0x3FF returns 0x03 now and stores 0xFF for the following
                // call.
                if (mySamplingMode == 16) // 16 bit left aligned
                {
                    mySampleLSB = sample & 0xFF;
                    sample = sample >> 8;
                }
                else
                {
                    // Other modes return the whole sample in one call.
                    mySampleLSB = -1;
                }
                return sample;
            }
        }

        public virtual void sweepPins(double elapsedTime)
        {
        }
    }
}
