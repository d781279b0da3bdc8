/*
 * Models the analog comparator. It keeps the voltages of the comparator and ADC pins from
 * pin-change events, and exposes the ACSR bits and the ADCSRB ACME bit through bit handlers on
 * register addresses 0x50 and 0x7b. It runs the comparison on ticks of the asynchronous timer
 * clock. Pin changes and writes to control bits call EnableTick, which subscribes Tick unless ACD
 * is set. Tick chooses both inputs, updates ACO, and raises ACI and the ANALOG_COMP interrupt
 * according to ACIS1:ACIS0. Tick unsubscribes itself when ACME is clear, so it keeps running on
 * every tick only while ACME is set.
 */
using System;
using garvalin;
using ATMega;

namespace ATMega
{
    /// <summary>
    /// Emulates the Analog Comparator device
    /// </summary>
    public class AnalogComparator : ClockedAVRDevice
	{
        /// <summary>
        /// ACME is bit 6 of ADCSRB (0x7b), mask 64, the same mask the ADCSRB property uses.
        /// </summary>
        private const int ACME = 6;
        private bool ADCSRB_ACME;

        /// <summary>
        /// Bit positions within ACSR (0x50), from ACD at bit 7 (mask 128) down to ACIS0 at bit 0
        /// (mask 1); the ACSR property packs the flags with these masks.
        /// </summary>
        private const int ACD = 7;
        private const int ACBG = 6;
        public const int ACO = 5;
        private const int ACI = 4;
        private const int ACIE = 3;
        private const int ACIC = 2;
        private const int ACIS1 = 1;
        private const int ACIS0 = 0;
        /// <summary>
        /// Each ACSR bit is held in its own flag. The ACSR property and the register bit handlers
        /// read and write these flags rather than a stored byte.
        /// </summary>
        private bool ACSR_ACD;
        private bool ACSR_ACBG;
        private bool ACSR_ACO;
        private bool ACSR_ACI;
        private bool ACSR_ACIE;
        private bool ACSR_ACIC;
        private bool ACSR_ACIS1;
        private bool ACSR_ACIS0;

        /// <summary>
        /// ADSC bit position within the byte at data memory 0x7a; Tick tests it to decide whether
        /// the multiplexer is used.
        /// </summary>
        private const int ADSC = 6;

        /// <summary>
        /// Last voltages seen on pins 23 to 28, set by PinChangeHandler. When ACME is set, Tick
        /// picks one of them through the low three bits of memory 0x7c.
        /// </summary>
        private double ADC0;
        private double ADC1;
        private double ADC2;
        private double ADC3;
        private double ADC4;
        private double ADC5;

        private DataMemory memory;
        private InterruptController controller;
        private ClockSource clockSource;

        /// <summary>
        /// ACME bit property of the ADCSRB register.
        /// 
        /// Constructed for internal use only.
        /// External programs should use register.
        /// </summary>
        private byte ADCSRB
        {
            // Packs ACME into bit 6 only; every other ADCSRB bit reads as zero here.
            get
            {
                if (ADCSRB_ACME)
                    return (byte)64;
                else
                    return (byte)0;
            }
            set
            {
                // Only bit 6 of the written value is kept.
                ADCSRB_ACME = (value & 64) == 64;
            }
        }

        /// <summary>
        /// ACSR register
        /// </summary>
        public byte ACSR
        {
            get
            {
                // Builds the byte from the eight flags; for example, ACO, ACIS1 and ACIS0 set give
                // 32+2+1 = 0x23.
                byte retVal = (byte)0;
                if (ACSR_ACD)
                    retVal |= (byte)128;
                if (ACSR_ACBG)
                    retVal |= (byte)64;
                if (ACSR_ACO)
                    retVal |= (byte)32;
                if (ACSR_ACI)
                    retVal |= (byte)16;
                if (ACSR_ACIE)
                    retVal |= (byte)8;
                if (ACSR_ACIC)
                    retVal |= (byte)4;
                if (ACSR_ACIS1)
                    retVal |= (byte)2;
                if (ACSR_ACIS0)
                    retVal |= (byte)1;
                return retVal;
            }
            set
            {
                // Unlike the register write handlers, this setter stores every bit as written, ACO
                // and ACI included, so Reset can clear them all with one assignment.
                ACSR_ACD = (value & 128) == 128;
                ACSR_ACBG = (value & 64) == 64;
                ACSR_ACO = (value & 32) == 32;
                ACSR_ACI = (value & 16) == 16;
                ACSR_ACIE = (value & 8) == 8;
                ACSR_ACIC = (value & 4) == 4;
                ACSR_ACIS1 = (value & 2) == 2;
                ACSR_ACIS0 = (value & 1) == 1;
            }
        }

        /// <summary>
        /// Positive input
        /// </summary>
        public double AIN0
        {
            get;
            set;
        }

        /// <summary>
        /// Negative (or multiplexed) input
        /// </summary>
        public double AIN1
        {
            get;
            set;
        }

        /// <summary>
        /// Bandgap voltage
        /// </summary>
        public double bandgap
        {
            get;
            set;
        }

        public AnalogComparator(DeviceManager deviceManager, RegisterFile f, ClockSource clockSource,ATMegaPins pins)
        {
            this.deviceManager = deviceManager;
            this.clockSource = clockSource;
            // Data memory is read for the ADC registers at 0x7a and 0x7c in Tick and is told of
            // changes to 0x50; the interrupt controller receives ANALOG_COMP requests.
            memory = (DataMemory)deviceManager[DeviceManager.Devices.DATA_MEMORY];
            controller = (InterruptController)deviceManager[DeviceManager.Devices.INTERRUPTCONTROLLER];

            //ADCSRB
            f.getRegister(0x7b).registerBitReadHandler(ACME, delegate(int bit) { return ADCSRB_ACME; });
            // Each control-bit write calls EnableTick, so the new setting is evaluated on the next
            // asynchronous clock tick.
            f.getRegister(0x7b).registerBitWriteHandler(ACME, delegate(int bit, bool value) { ADCSRB_ACME = value; EnableTick(); });
            //ACSR
            f.getRegister(0x50).registerBitReadHandler(ACD, delegate() { return ACSR_ACD; });
            f.getRegister(0x50).registerBitWriteHandler(ACD, delegate(bool value) { ACSR_ACD = value; EnableTick(); });
            f.getRegister(0x50).registerBitReadHandler(ACBG, delegate() { return ACSR_ACBG; });
            f.getRegister(0x50).registerBitWriteHandler(ACBG, delegate(bool value) { ACSR_ACBG = value; EnableTick(); });
            // ACO has only a read handler, so register writes cannot change it; Tick sets it.
            f.getRegister(0x50).registerBitReadHandler(ACO, delegate() { return ACSR_ACO; });
            f.getRegister(0x50).registerBitReadHandler(ACI, delegate() { return ACSR_ACI; });
            // ACI is cleared by writing one to it; writing zero leaves it unchanged, and this
            // handler does not call EnableTick.
            f.getRegister(0x50).registerBitWriteHandler(ACI, delegate(bool value) { if (value) ACSR_ACI = false; });
            f.getRegister(0x50).registerBitReadHandler(ACIE, delegate() { return garvalin.BitField.Get(ACSR, ACIE); });
            f.getRegister(0x50).registerBitWriteHandler(ACIE, delegate(bool value) { ACSR_ACIE = value; EnableTick(); });
            f.getRegister(0x50).registerBitReadHandler(ACIC, delegate() { return ACSR_ACIC; });
            f.getRegister(0x50).registerBitWriteHandler(ACIC, delegate(bool value) { ACSR_ACIC = value; EnableTick(); });
            f.getRegister(0x50).registerBitReadHandler(ACIS1, delegate() { return ACSR_ACIS1; });
            f.getRegister(0x50).registerBitWriteHandler(ACIS1, delegate(bool value) { ACSR_ACIS1 = value; EnableTick(); });
            f.getRegister(0x50).registerBitReadHandler(ACIS0, delegate() { return ACSR_ACIS0; });
            f.getRegister(0x50).registerBitWriteHandler(ACIS0, delegate(bool value) { ACSR_ACIS0 = value; EnableTick(); });
            
            // Voltage changes on the package pins reach the stored inputs through
            // PinChangeHandler.
            pins.PinChanged += new EventHandler<PinChangedEventArgs>(PinChangeHandler);
        }

        private void PinChangeHandler(object sender, PinChangedEventArgs e)
        {
            // Pin indexes are package pin numbers: 12 and 13 are AIN0 and AIN1, and 23 to 28 are
            // ADC0 to ADC5.
            if (e.PinIndex == 12)
                AIN0 = e.Voltage;
            else if (e.PinIndex == 13)
                AIN1 = e.Voltage;
            else if (e.PinIndex == 23)
                ADC0 = e.Voltage;
            else if (e.PinIndex == 24)
                ADC1 = e.Voltage;
            else if (e.PinIndex == 25)
                ADC2 = e.Voltage;
            else if (e.PinIndex == 26)
                ADC3 = e.Voltage;
            else if (e.PinIndex == 27)
                ADC4 = e.Voltage;
            else if (e.PinIndex == 28)
                ADC5 = e.Voltage;

            // Only the eight comparator-related pins schedule an evaluation; changes on other pins
            // are ignored.
            if (e.PinIndex == 12 || e.PinIndex == 13 || e.PinIndex == 23 || e.PinIndex == 24 || e.PinIndex == 25 || e.PinIndex == 26 || e.PinIndex == 27 || e.PinIndex == 28)
                EnableTick();
        }

        private void EnableTick()
        {
            // While ACD is set nothing is subscribed. Removing the handler before adding it keeps
            // Tick subscribed at most once, however often this is called, because delegate removal
            // matches the same target and method.
            if (!BitField.Get(ACSR, ACD))
            {
                ((AsyncTimerClock)clockSource.getClock(ClockSource.Clocks.clkASY)).tickEvent -= new AbstractClock.Tick(Tick);
                ((AsyncTimerClock)clockSource.getClock(ClockSource.Clocks.clkASY)).tickEvent += new AbstractClock.Tick(Tick);
            }
        }

        public override void Tick()
        {
            // The byte is captured before ACO changes, so the edge modes can compare the new ACO
            // with the previous one.
            byte oldACSR = ACSR;
            // While ACD is set, ACO and ACI are left as they are, but the unsubscribe at the end
            // still runs.
            if (!ACSR_ACD)
            {
                double neg;
                // With ACME set, the negative input comes from the ADC multiplexer, except while
                // ADSC in memory 0x7a is set, when AIN1 is used.
                if (ADCSRB_ACME)
                {
                    if (BitField.Get(memory[0x7a], ADSC) == true)
                        neg = AIN1;
                    else
                    {
                        // The low three bits of memory 0x7c select ADC0 to ADC5. Values 6 and 7
                        // fall back to AIN1; for example, 0x46 & 0x07 = 6 gives AIN1.
                        switch (memory[0x7c]&0x07)
                        {
                            case 0: neg = ADC0; break;
                            case 1: neg = ADC1; break;
                            case 2: neg = ADC2; break;
                            case 3: neg = ADC3; break;
                            case 4: neg = ADC4; break;
                            case 5: neg = ADC5; break;
                            default: neg = AIN1; break;
                        }
                    }
                }
                else
                    neg = AIN1;

                double pos;

                // With ACBG set, the bandgap property replaces AIN0 as the positive input.
                if (ACSR_ACBG)
                    pos = bandgap;
                else
                    pos = AIN0;

                // ACO is set only when the positive input is strictly greater, so equal voltages
                // give zero.
                ACSR_ACO = (pos > neg);

                // ACIS1:ACIS0 selects when ACI is raised: 0 on any change of ACO, 1 never, 2 when
                // ACO falls from one to zero, 3 when it rises from zero to one.
                switch(ACSR&3)
                {
                    case 0:
                        if (ACSR_ACO != BitField.Get(oldACSR, ACO))
                        {
                            // ACI is set even when ACIE is clear; only the interrupt request
                            // depends on ACIE.
                            ACSR_ACI = true;
                            if(ACSR_ACIE)
                            {
                                controller.SetPending(InterruptController.InterruptVectors.ANALOG_COMP);
                                // The registered delegate clears ACI when the controller invokes
                                // the clearer for the ANALOG_COMP vector.
                                controller.setIntVecClearer(InterruptController.InterruptVectors.ANALOG_COMP,
                                    delegate()
                                    {
                                        ACSR_ACI = false;
                                    }
                                );
                            }
                            else
                            { }
                        }
                        break;
                    case 1:
                        break;
                    case 2:
                        // A falling edge: ACO is now zero but was one in the byte captured before
                        // the comparison.
                        if (!ACSR_ACO && BitField.Get(oldACSR, ACO))
                        {
                            ACSR_ACI = true;
                            if (ACSR_ACIE)
                            {
                                controller.SetPending(InterruptController.InterruptVectors.ANALOG_COMP);
                                controller.setIntVecClearer(InterruptController.InterruptVectors.ANALOG_COMP,
                                    delegate()
                                    {
                                        ACSR_ACI = false;
                                    }
                                );
                            }
                            else
                            { }
                        }
                        break;
                    case 3:
                        // A rising edge: ACO is now one but was zero before; ACSR here already
                        // reflects the new ACO.
                        if (BitField.Get(ACSR, ACO) && !BitField.Get(oldACSR, ACO))
                        {
                            ACSR_ACI = true;
                            if (ACSR_ACIE)
                            {
                                controller.SetPending(InterruptController.InterruptVectors.ANALOG_COMP);
                                controller.setIntVecClearer(InterruptController.InterruptVectors.ANALOG_COMP,
                                    delegate()
                                    {
                                        ACSR_ACI = false;
                                    }
                                );
                            }
                        }
                        break;
                }

                // Memory is notified only when ACO or ACI actually changed the ACSR byte.
                if (oldACSR != this.ACSR)
                    memory.IndicateRegisterChange(0x50);
            }

            //always check ADCSRB - whether this was reached by enajbling ACME
            if (!ADCSRB_ACME)
                ((AsyncTimerClock)clockSource.getClock(ClockSource.Clocks.clkASY)).tickEvent -= new AbstractClock.Tick(Tick);
        }

        public override void Reset()
        {
            // Clears ACME and every ACSR bit. A Tick that is already subscribed removes itself on
            // its next run, because ACME is then clear.
            ADCSRB = 0;
            ACSR = 0;
        }

    }
}
