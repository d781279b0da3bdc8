/*
 * Binds one board pin to a simulated circuit voltage. The constructor looks at what is wired to
 * the voltage. When something else drives it, registerSources makes the pin a sink and, on the
 * non-host side, attaches a process on the parent whose type (1, 2 or 4) and start bytes depend on
 * whether the source looks analog and the pin supports PWM. When only sinks exist, registerSinks
 * makes the pin a source that the parent samples. The PinMode setter undoes the old mode before
 * applying the new one, ProcessChange reports input changes, Sweep pushes sink voltage changes to
 * the attached process, and notifyRegistrationChanged redoes the choice when wiring changes.
 */
using System;

namespace BELNONOR.Core.CDK
{
    public class RemotePinImpl : RemotePin
    {
        /// <summary>
        /// Values kept in pinmode_, which holds -1 until a mode is first set.
        /// </summary>
        public const int MODE_INPUT = 0;
        public const int MODE_OUTPUT = 1;
        public const int MODE_ANALOG = 2;
        public const int MODE_PWM = 3;

        /// <summary>
        /// When true, registration, ProcessChange and PinMode use the parent's report calls and
        /// skip process attachment; when false they drive the parent's pin directly and attach
        /// processes.
        /// </summary>
        private bool host;
        /// <summary>
        /// Last voltage seen by registerSources or Sweep, used to detect changes and to build start
        /// bytes.
        /// </summary>
        private double currentVoltage;
        private byte processId;
        private byte processType_;
        private bool isAnalogOutput;
        private bool isAnalogInput;
        private int pinmode_;
        private bool isAnalogPin_;
        private bool isPWMPin_;
        private PWMPin pwm_;
        private BoardDef board_;
        private int analogValue_;
        /// <summary>
        /// v is dereferenced right away by the listener registration. Analog and PWM capability are
        /// read from the board once, for the pin number given here.
        /// </summary>
        public RemotePinImpl(com.solvaria.interfaces.IWireRemote parent, int pin, int pinMask, com.solvaria.interfaces.IOpenBELNONORVoltage v, BoardDef board, bool host)
            : base(parent, pin, pinMask, v)
        {
            this.host = host;
            v.RegisterAsVoltageListener(this);
            // -1 matches no mode, so the first PinMode assignment skips the teardown switch and
            // only applies the new mode.
            pinmode_ = -1;
            pwm_ = new PWMPin(v);
            board_ = board;
            isAnalogPin_ = board_.IS_PIN_ANALOG(pin);
            isPWMPin_ = board_.IS_PIN_PWM(pin);

            // A driving source takes priority, so a voltage with both a source and sinks makes
            // this pin a sink. With neither, nothing registers and the mode stays -1.
            if (v.hasAVoltageSource())
                registerSources();
            else if (v.SinkCount > 0)
                registerSinks();

        }

        /// <summary>
        /// Scales the voltage by 1023, stores it and returns true only when it differs from the
        /// stored value. For example, 0.5 gives 511.5, which Convert.ToInt32 rounds to even, 512.
        /// analogValue_ starts at 0, so a voltage that stays at 0 is never reported. Each call
        /// consumes the change.
        /// </summary>
        public bool VoltageChanged()
        {
            int value = Convert.ToInt32(Voltage.Voltage * 1023);            
            if(value != analogValue_) {     
                analogValue_ = value;
                return true; ;
            }
            return false;
        }
        /// <summary>
        /// Last value stored by VoltageChanged, not a fresh reading.
        /// </summary>
        public int VoltageValue
        {
            get
            {
                return analogValue_;
            }
        }
        public bool IsAnalogPin
        {
            get
            {
                return isAnalogPin_;
            }
        }
        public bool IsPWMPin
        {
            get
            {
                return isPWMPin_;
            }
        }
        public PWMPin PWM
        {
            get
            {
                return pwm_;
            }
        }
        public override int PinState
        {
            get
            {
                // While unset (-1) and in input or analog mode the state is 0; output returns the
                // last DigitalWrite value, PWM the duty of pwm_.
                switch (pinmode_)
                {
                    case MODE_INPUT: return 0;
                    case MODE_OUTPUT: return _digitalOut;
                    case MODE_ANALOG: return 0;
                    case MODE_PWM: return pwm_ != null ? pwm_.Duty : 0;

                }

                return 0;
            }
        }

        public override void ProcessChange()
        {
            
            // this is the normal change detection
            switch (pinmode_)
            {
                case MODE_OUTPUT: break;
                case MODE_INPUT:
                    {
                        // On the host side VoltageChanged is only called while digital reporting
                        // is on, so the stored value can be stale when reporting turns on. Any
                        // nonzero scaled value reports 1: 0.001 gives 1.023, rounded to 1.
                        if (host)
                        {
                            if (DigitalReportEnabled)
                                if (VoltageChanged())
                                    Parent.DigitalWriteReport(board_.PIN_TO_DIGITAL(Pin), VoltageValue == 0 ? 0 : 1);
                        }
                        else
                        {
                            // The non-host side writes the pin through the parent on each detected
                            // change, with the same zero/nonzero split.
                            if (VoltageChanged())
                            {
                                if (VoltageValue == 0)
                                    Parent.DigitalWrite(board_.PIN_TO_DIGITAL(Pin), 0);
                                else
                                    Parent.DigitalWrite(board_.PIN_TO_DIGITAL(Pin), 1);
                            }
                        }

                    }
                    break;
                case MODE_ANALOG:
                    {
                        // The host side reports the 0..1023 value, gated like the digital case.
                        // The non-host side writes the PWM voltage scaled by 255 on every call,
                        // changed or not; 0.5 gives 127.5, rounded to 128.
                        if (host)
                        {
                            if (AnalogReportEnabled)
                                if (VoltageChanged())
                                    Parent.AnalogWriteReport(board_.PIN_TO_ANALOG(Pin), VoltageValue);
                        }
                        else Parent.AnalogWrite(Pin, Convert.ToInt32(Voltage.VoltagePWM * 255));
                    }
                    break;
                case MODE_PWM: break;

            }
        }
        /// <summary>
        /// Not marked override, so it hides RemotePin.PinMode; code holding a RemotePin reference
        /// reaches the base version, which returns 0 and ignores assignments.
        /// </summary>
        public int PinMode
        {
            get
            {
                return pinmode_;
            }
            // The old mode is undone first, then the new value is stored and applied; assigning
            // the current mode again still runs the teardown.
            set
            {
                // for the PWM pin detection
                switch (pinmode_)
                {
                    case MODE_INPUT:
                    case MODE_OUTPUT:
                        break;
                    case MODE_ANALOG:
                        // handle restoring the pin to normal digital mode
                        if (!host)
                            Parent.PinMode(Pin, BELNONOR.Core.CDK.PeripheralProxy.INPUT); // brings pin back to normal
                        break;
                    // Unregistering first keeps a PWM pin registered once when PWM is set again,
                    // since the apply step below registers it anew.
                    case MODE_PWM:
                        // if the current pin mode is already a PWM, 
                        //  unregister it
                        Parent.unregisterPWMPin(this);
                        if (!host)
                        {
                            Parent.PinMode(Pin, BELNONOR.Core.CDK.PeripheralProxy.INPUT); // resets the pin
                            Parent.AnalogWriteReport(board_.PIN_TO_ANALOG(Pin), 0); // turn off PWM device
                        }
                        else
                        {
                            // do nothing for SIM. No PeripheralProxy
                        }                        
                        break;
                }
                pinmode_ = value;
                switch (pinmode_)
                {
                    case MODE_INPUT:
                        {
                            // An analog-capable pin asked for input becomes analog with reporting
                            // on, so reading PinMode afterwards returns MODE_ANALOG.
                            if (IsAnalogPin)
                            {
                                // if its an analog pin, use C/CPP convention for enabling reads
                                AnalogReportEnabled = true;                                                                
                                pinmode_ = MODE_ANALOG; 
                            }
                            if (!host)
                                Parent.PinMode(Pin, BELNONOR.Core.CDK.PeripheralProxy.OUTPUT); //input high impedance
                        }
                        break;
                    case MODE_OUTPUT:
                        {
                            if(!host)
                                Parent.PinMode(Pin, BELNONOR.Core.CDK.PeripheralProxy.INPUT); //bidirectional
                        }
                        break;
                    case MODE_ANALOG:
                        {
                            // For a pin that is not analog, the host side still leaves pinmode_ at
                            // MODE_ANALOG but does not enable reporting, so ProcessChange reports
                            // nothing for it.
                            if (host)
                            {
                                if (IsAnalogPin)
                                {                                    
                                    AnalogReportEnabled = true; // enable analog reporting for read only
                                    pinmode_ = MODE_ANALOG;
                                }
                            }
                            else
                            {
                                Parent.PinMode(Pin, 3); 
                            }
                        } break;
                    case MODE_PWM:
                        {
                            // Runs on both sides; the PWM teardown above is its counterpart.
                            Parent.registerPWMPin(this);
                            if (!host)
                            {
                                Parent.PinMode(Pin, 2);
                                Parent.AnalogWriteReport(board_.PIN_TO_ANALOG(Pin), 1);
                            }
                            // PWM not supported for host yet.
                        }
                        break;
                }
            }
        }
        public byte ProcessType
        {
            get
            {
                return processType_;
            }
            set
            {
                processType_ = value;
            }
        }

        /// <summary>
        /// Only sink pins forward changes, and only when the voltage differs exactly from the last
        /// one seen. The payload follows the process chosen at attach time: two bytes for an analog
        /// output, one byte scaled to 0..255 for an analog input, otherwise the voltage rounded to
        /// a byte (0.4 gives 0, 0.6 gives 1). Convert.ToByte throws OverflowException outside
        /// 0..255.
        /// </summary>
        public override void Sweep(double elapsedTime)
        {

            // if this pin is a source for an analog output device, then we need to send
            // the data over
            if (RegisteredAsSink)
            {
                // No active period currently used as in bangbus.
                double vnow = Voltage.Voltage;
                if (vnow != currentVoltage)
                {
                    currentVoltage = vnow;
                    if (isAnalogOutput)
                    {
                        Parent.processChange(processId, new byte[] { POTMSB(currentVoltage), POTLSB(currentVoltage) });
                    }
                    else if (isAnalogInput)
                    {
                        Parent.processChange(processId, new byte[] { Convert.ToByte(currentVoltage * 255) });
                    }
                    else
                        Parent.processChange(processId, new byte[] { Convert.ToByte(currentVoltage) });
                }
            }
        }
        // Linear conversion 
        private byte POTMSB(double v)
        {
            return 0;
        }
        // Linear conversion
        private byte POTLSB(double v)
        {
            // Inverts before scaling: 0.25 gives 0.75 * 255 = 191.25, rounded to 191; 0 gives 255
            // and 1 gives 0. The 0xFF mask keeps the value within byte range.
            return Convert.ToByte((Convert.ToInt32((1 - v) * 255) & 0xFF));
        }

        /// <summary>
        /// True when the source is a breadboard component with the Trimmer or POT definition, or
        /// another object whose type name contains POT or JoyStick; else when any sink's type name
        /// contains PinAnalogInTag. A breadboard source with another definition goes straight to
        /// the sink scan.
        /// </summary>
        private bool isAnalogSource()
        {
            if (Voltage.getVoltageSource() != null)
            {
                object o = Voltage.getVoltageSource();
                string tname = o.GetType().Name;
                if (o is com.solvaria.openBELNONOR.cdk.BreadboardComponent)
                {
                    string def = ((com.solvaria.openBELNONOR.cdk.BreadboardComponent)o).DefinitionName;
                    if (def == "Trimmer.BELNONORComponent" || def == "POT.BELNONORComponent")
                        return true;
                }
                else if (tname.Contains("POT") || tname.Contains("JoyStick"))
                {
                    return true;
                }
            }


            for (int i = 0; i <= Voltage.SinkCount - 1; i++)
            {
                if (Voltage.getVoltageSink(i).GetType().Name.Contains("PinAnalogInTag"))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when any sink is a Trimmer breadboard component, or another object whose type name
        /// contains PanelMeter or PinAnalogOutTag.
        /// </summary>
        private bool isAnalogSink()
        {
            for (int i = 0; i < Voltage.SinkCount; i++)
            {
                object o = Voltage.getVoltageSink(i);
                string tname = o.GetType().Name;
                if (o is com.solvaria.openBELNONOR.cdk.BreadboardComponent)
                {
                    if (((com.solvaria.openBELNONOR.cdk.BreadboardComponent)o).DefinitionName == "Trimmer.BELNONORComponent")
                        return true;
                }
                else if (tname.Contains("PanelMeter") ||
                    tname.Contains("PinAnalogOutTag"))
                    return true;
            }
            return false;
        }


        private void registerSources()
        {
            // When the parent drives the voltage, only pinmode_ is set, bypassing the setter;
            // otherwise the RegisteredAsSink guard makes repeat calls do nothing.
            if (Voltage.getVoltageSource() != Parent)
            {
                // clear pin mode so the first sink will set it
                if (!RegisteredAsSink)
                {
                    RegisteredAsSink = true;
                    Voltage.RegisterAsVoltageSink(Parent.GetComponent());
                    // Read before PinMode and attachProcess so the start bytes carry the present
                    // voltage.
                    currentVoltage = Voltage.Voltage;
                    if (host)
                    {
                        if (isAnalogSource() && IsAnalogPin)
                            PinMode = MODE_ANALOG;
                        else PinMode = MODE_INPUT;
                    }
                    else
                    {
                        // Analog source on a PWM pin attaches type 2 with the pin and
                        // POTMSB/POTLSB; on other pins type 4 with the pin and voltage scaled to
                        // 0..255; a digital source type 1 with the pin and rounded voltage.
                        // Convert.ToByte(Pin) needs a pin number of at most 255.
                        if (isAnalogSource())
                        {
                            if (IsPWMPin)
                            {
                                PinMode = MODE_ANALOG;
                                processId = Parent.attachProcess(this, 2, new byte[] { Convert.ToByte(Pin), POTMSB(currentVoltage), POTLSB(currentVoltage) });
                                isAnalogOutput = true;
                            }
                            // then this is an analog input pin
                            else
                            {
                                processId = Parent.attachProcess(this, 4, new byte[] { Convert.ToByte(Pin), Convert.ToByte(currentVoltage * 255) });
                                isAnalogInput = true;
                                PinMode = MODE_INPUT;
                            }
                        }
                        else
                        {
                            processId = Parent.attachProcess(this, 1, new byte[] { Convert.ToByte(Pin), Convert.ToByte(currentVoltage) });
                            PinMode = MODE_INPUT;
                        }
                    }
                }
            }
            else
            {
                // the board drives this pin itself
                pinmode_ = MODE_INPUT;
            }
        }

        private void registerSinks()
        {
            // The guard makes repeat calls do nothing. The host side picks PWM for a PWM-capable
            // pin feeding an analog sink, while the non-host side tests analog capability instead
            // and registers the pin for analog or digital sampling before setting the mode.
            if (!RegisteredAsSource)
            {
                RegisteredAsSource = true;
                Voltage.RegisterAsVoltageSource(Parent.GetComponent(), 0);
                if (host)
                {
                     if (IsPWMPin && isAnalogSink())
                        PinMode = MODE_PWM; 
                     else
                        PinMode = MODE_OUTPUT;
                }
                else
                {
                    if (isAnalogSink() && IsAnalogPin) {                    
                        Parent.registerPinAsSampledAnalogPin(Pin, Voltage);
                        PinMode = MODE_PWM; 
                    }
                    else
                    {
                        Parent.registerPinAsSampledDigitalPin(Pin, Voltage);
                        PinMode = MODE_OUTPUT;
                    }
                }
            }
        }

        private void unregisterSources()
        {
        }

        private void unregisterSinks()
        {
        }

        /// <summary>
        /// This method is called indicating that the registration as changed from 
        /// a voltage source and/or a voltage sink.
        /// <remarks> 
        /// This method is used to handle short circuits and complex circuit conditions. 
        /// Short circuit events may happen when a host wire is short circuited or a 
        /// board digital pin is shorted.
        /// </remarks>
        /// 
        /// </summary>
        public override void notifyRegistrationChanged()
        {
            // Three cases in order: no source while the parent is still a sink swaps the sink
            // registration for a source and samples the pin digitally as output; the parent as
            // source with PWM voltage switches to analog sampling in PWM mode; otherwise the
            // parent, if not yet a sink, becomes one and attaches a process, so it never registers
            // as a sink twice.
            if (Voltage.getVoltageSource() == null && Voltage.isARegisteredVoltageSink(Parent.GetComponent()))
            {
                //short(shortcircuit); change from sink to source
                // switch sink to source if pin is used for output then input
                Voltage.UnRegisterAsVoltageSink(Parent.GetComponent());
                Voltage.RegisterAsVoltageSource(Parent.GetComponent(), 0);
                RegisteredAsSource = true;
                Parent.registerPinAsSampledDigitalPin(Pin, Voltage);
                PinMode = MODE_OUTPUT;
            }
            else if (Voltage.getVoltageSource() == Parent)
            {
                if (Voltage.IsPWM)
                {
                    Parent.registerPinAsSampledAnalogPin(Pin, Voltage);
                    PinMode = MODE_PWM; 
                }
            }
            else if (!Voltage.isARegisteredVoltageSink(Parent.GetComponent()))
            {
                // another source drives the pin; register it as a sink.
                if (Voltage.IsPWM)
                {
                    // In this PWM branch RegisteredAsSink is set, as in the digital branch below,
                    // so Sweep forwards voltage changes to the attached process.
                    RegisteredAsSink = true;
                    Voltage.RegisterAsVoltageSink(Parent.GetComponent());
                    PinMode = MODE_ANALOG;
                    // currentVoltage holds the value last stored by registerSources or Sweep, or 0
                    // if neither ran.
                    processId = Parent.attachProcess(this, 2, new byte[] { Convert.ToByte(Pin), POTMSB(currentVoltage), POTLSB(currentVoltage) });
                    isAnalogOutput = true;
                }
                else
                {
                    RegisteredAsSink = true;
                    Voltage.RegisterAsVoltageSink(Parent.GetComponent());
                    processId = Parent.attachProcess(this, 1, new byte[] { Convert.ToByte(Pin), Convert.ToByte(currentVoltage) });
                    PinMode = MODE_INPUT;
                    
                }
            }
        }
        /* End of class specific member functions */

    }
}
