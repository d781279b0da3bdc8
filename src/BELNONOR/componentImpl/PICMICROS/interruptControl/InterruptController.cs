/*
 * Models the interrupt enable and flag bits of a PIC microcontroller as a register-mapped device,
 * leaving the address map to subclasses through read, write and getRegisterAddresses. Each source
 * is an IInterruptBit that calls registerInterrupt when it becomes both enabled and flagged and
 * unregisterInterrupt when that stops, so the two event lists track the enabled, pending sources.
 * The isStandardInterrupt indexer decides which list a source joins, and onInterrupt combines the
 * two candidate flags with GIE and PEIE to tell the core whether to take an interrupt.
 * buildRegister and the PIR/PIE properties pack and unpack those bits as register bytes.
 */
using System.Collections.Generic;

namespace belnonor.componentImpl.PICMICROS.interruptControl
{
    abstract class InterruptController : ISFR
	{
		/// <summary>
		/// Backing value for GIE; subclasses that assign it directly skip the pc history kept by
		/// setGIE.
		/// </summary>
		public bool GIE_ = false;
        /// <summary>
        /// Peripheral interrupt enable; while false, onInterrupt ignores every source in
        /// peripheralEvents.
        /// </summary>
        protected bool PEIE = false;

        protected IInterruptBit Timer2;
        protected IInterruptBit Timer1;
        protected IInterruptBit Timer0;

        protected IInterruptBit TX1;
        protected IInterruptBit RC1;
        protected IInterruptBit TX2;
        protected IInterruptBit RC2;
      
        /// <summary>
        /// The external pin sources are typed PinInterrupt, which is why the INTx property setters
        /// below cast incoming values.
        /// </summary>
        protected PinInterrupt INT0;
        protected PinInterrupt INT1;
        protected PinInterrupt INT2;

        protected IInterruptBit CCP1;
        protected IInterruptBit CCP2;
        protected IInterruptBit EE;
        protected IInterruptBit ADC;
        protected IInterruptBit RB;

        /// <summary>
        /// true if any of our INTCON interrupt sources (standard) are happening (pending)
        /// </summary>
        private bool standardInterruptCandidate;
        /// <summary>
        /// true if any of our peripheral interrupt sources are happening (pending)
        /// </summary>
        private bool peripheralInterruptCandidate;

        /// <summary>
        /// holds a list of all active standard interrupts
        /// </summary>
        protected System.Collections.ArrayList standardEvents;

        /// <summary>
        /// holds a list of all active peripheral interrupts
        /// </summary>
        protected System.Collections.ArrayList peripheralEvents;

        /// <summary>
        /// our history is what PC gave us the GIE setting
        /// </summary>
        private Queue<int> history;

        /// <summary>
        /// Subclasses map each address from getRegisterAddresses to one of the register properties;
        /// read returns the packed byte and write unpacks it into the sources.
        /// </summary>
        public abstract int read(int address);

        public abstract void write(int address, int value);

        public abstract int[] getRegisterAddresses();

		/// <summary>
		/// Creates every source before any register access; InterruptBit instances get this
		/// controller so they can register themselves, while the three PinInterrupt instances use
		/// the parameterless constructor and so hold no controller, device or pin.
		/// </summary>
		protected InterruptController()
		{
            Timer2 = new InterruptBit(this);
            Timer1 = new InterruptBit(this);
			Timer0 = new InterruptBit( this );
			
			TX1 = new InterruptBit(this);
			RC1 = new InterruptBit(this);

            TX2 = new InterruptBit(this);
            RC2 = new InterruptBit(this);

            INT0 = new PinInterrupt();
            INT1 = new PinInterrupt();
            INT2 = new PinInterrupt();

            CCP1 = new InterruptBit(this);
            CCP2 = new InterruptBit(this);
            EE = new InterruptBit(this);
            ADC = new InterruptBit(this);
            RB = new InterruptBit(this);

            standardEvents = new System.Collections.ArrayList();
            peripheralEvents = new System.Collections.ArrayList();

            history = new Queue<int>();
		}
        /// <summary>
        /// Clears the pending-source bookkeeping first, then disables every source. Because the
        /// lists are replaced before the Enable setters run, any unregisterInterrupt call those
        /// setters make finds nothing to remove and leaves both candidate flags false. Interrupt
        /// flags are not touched, and the reset is logged in the history with pc 0.
        /// </summary>
        public void reset()
        {
            standardInterruptCandidate = false;
            peripheralInterruptCandidate = false;
            standardEvents = new System.Collections.ArrayList();
            peripheralEvents = new System.Collections.ArrayList();
            setGIE(false, 0);
            PEIE = false;
            Timer2.Enable = false;
            Timer1.Enable = false;
            Timer0.Enable = false;

            TX1.Enable = false;
            RC1.Enable = false;

            TX2.Enable = false;
            RC2.Enable = false;

            INT0.Enable = false;
            INT1.Enable = false;
            INT2.Enable = false;

            CCP1.Enable = false;
            CCP2.Enable = false;
            EE.Enable = false;
            ADC.Enable = false;
            RB.Enable = false;
        }

        /// <summary>
        /// Sets the global enable and records the caller's pc, keeping only the 20 most recent
        /// entries: the 21st enqueue drops the oldest.
        /// </summary>
        public void setGIE(bool v, int pc)
        {
            GIE_ = v;
            history.Enqueue(pc);
            if (history.Count > 20)
            {
                history.Dequeue();
            }
        }

        public bool GIE
        {
            get
            {
                return GIE_;
            }
        }

        /// <summary>
        /// Needs GIE; with PEIE set either list can trigger, otherwise only standard sources.
        /// Example: GIE true, PEIE false and only Timer1 pending (peripheral under the base
        /// classification) gives false; setting PEIE makes it true.
        /// </summary>
        public virtual bool onInterrupt()
        {
            return (GIE && (PEIE ? (standardInterruptCandidate || peripheralInterruptCandidate) : standardInterruptCandidate));
        }

        /// <summary>
        /// Called by a source when it becomes enabled and flagged. Sources call it only on that
        /// transition, so each should appear at most once; a second call would add a duplicate that
        /// a single unregister leaves behind.
        /// </summary>
        public virtual void registerInterrupt(IInterruptBit bit)
        {
            if(this[bit])
            {
                standardInterruptCandidate = true;
                standardEvents.Add(bit);
            }
            else
            {
                peripheralInterruptCandidate = true;
                peripheralEvents.Add(bit);
            }
            
        }

        /// <summary>
        /// Removes the source from its list and recomputes the candidate flag from what remains, so
        /// two pending standard sources must both unregister before standardInterruptCandidate
        /// turns false. Removing a source that is not in the list changes nothing.
        /// </summary>
        public virtual void unregisterInterrupt(IInterruptBit bit)
        {
            if(this[bit])
            {
                standardEvents.Remove(bit);
                standardInterruptCandidate = standardEvents.Count != 0;
            }
            else
            {
                peripheralEvents.Remove(bit);
                peripheralInterruptCandidate = peripheralEvents.Count != 0;
            }
        }

        /// <summary>
        /// Decides the list: true puts a source in standardEvents, which needs only GIE. Comparison
        /// is by reference, so replacing a source through a property setter changes what counts as
        /// standard; subclasses override this to match their INTCON layout.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("isStandardInterrupt")]
        protected virtual bool this[IInterruptBit bit]
        {
            get
            {
                return bit == Timer0 || bit == INT0 || bit == RB;
            }
        }

        public IInterruptBit CCP1Interrupt { get { return CCP1; } set{CCP1 = value;} }
 
        public IInterruptBit CCP2Interrupt { get { return CCP2; } set{CCP2 = value;} }

        public IInterruptBit TX1Interrupt { get { return TX1; } set{TX1 = value;} }

        public IInterruptBit RC1Interrupt { get { return RC1; } set{RC1 = value;} }

        public IInterruptBit TX2Interrupt { get { return TX2; } set{TX2 = value;} }

        public IInterruptBit RC2Interrupt { get { return RC2; } set{RC2 = value;} }

        public IInterruptBit Timer0Interrupt { get { return Timer0; } set{Timer0 = value;} }

        public IInterruptBit Timer1Interrupt { get { return Timer1; } set{Timer1 = value;} }

        public IInterruptBit Timer2Interrupt { get { return Timer2; } set { Timer2 = value; } }

        public IInterruptBit EEPROMInterrupt { get { return EE; } set { EE = value; } }

        public IInterruptBit ADCInterrupt { get { return ADC; } set { ADC = value; } }

        /// <summary>
        /// The INT setters cast to PinInterrupt, so assigning another IInterruptBit type throws
        /// InvalidCastException.
        /// </summary>
        public IInterruptBit INT0Interrupt { get { return INT0; } set { INT0 = (PinInterrupt)value; } }

        public IInterruptBit RBInterrupt { get { return RB; } set { RB = value; } }

        public IInterruptBit INT1Interrupt { get { return INT1; } set { INT1 = (PinInterrupt)value; } }

        public IInterruptBit INT2Interrupt { get { return INT2; } set { INT2 = (PinInterrupt)value; } }

        /// <summary>
        /// Always reports that no source wakes the core from sleep.
        /// </summary>
        public bool wakeFromSleep()
        {
            return false;
        }

        /// <summary>
        /// Packs eight flags into a byte with b7 as the most significant bit. Example: (true,
        /// false, true, false, false, true, false, false) gives 0x80 + 0x20 + 0x04 = 0xA4.
        /// </summary>
        protected int buildRegister(bool b7, bool b6, bool b5, bool b4, bool b3, bool b2, bool b1, bool b0)
        {
            int r = 0;
            if (b7) r += 0x80;
            if (b6) r += 0x40;
            if (b5) r += 0x20;
            if (b4) r += 0x10;
            if (b3) r += 0x08;
            if (b2) r += 0x04;
            if (b1) r += 0x02;
            if (b0) r++;
            return r;
        }

        /// <summary>
        /// Bit layout from 7 down: EE, ADC, RC1, TX1, unused (reads 0, ignored on write), CCP1,
        /// Timer2, Timer1; the setter decodes the same masks.
        /// </summary>
        public virtual int PIR1
        {
            get
            {
                return buildRegister(EE.InterruptFlag, ADC.InterruptFlag, 
                    RC1.InterruptFlag, TX1.InterruptFlag, false, CCP1.InterruptFlag, Timer2.InterruptFlag, Timer1.InterruptFlag);
            }
            set
            {
                EE.InterruptFlag = (value & 0x80) != 0;
                CCP1.InterruptFlag = (value & 0x4) != 0;
                TX1.InterruptFlag = (value & 0x10) != 0;
                RC1.InterruptFlag = (value & 0x20) != 0;
                ADC.InterruptFlag = (value & 0x40) != 0;
                Timer1.InterruptFlag = (value & 0x1) != 0;
                Timer2.InterruptFlag = (value & 0x2) != 0;
            }
        }

        /// <summary>
        /// Same bit positions as PIR1, mapped to each source's Enable instead of its flag.
        /// </summary>
        public virtual int PIE1
        {
            get
            {
                return buildRegister(EE.Enable, ADC.Enable, RC1.Enable, TX1.Enable, false, CCP1.Enable, Timer2.Enable, Timer1.Enable);
            }
            set
            {
                CCP1.Enable = (value & 0x4) != 0;
                ADC.Enable = (value & 0x40) != 0;
                TX1.Enable = (value & 0x10) != 0;
                RC1.Enable = (value & 0x20) != 0;
                EE.Enable = (value & 0x80) != 0;
                Timer1.Enable = (value & 0x1) != 0;
                Timer2.Enable = (value & 0x2) != 0;
            }
        }

        /// <summary>
        /// EE appears here at bit 4 and also at bit 7 of PIR1, so a write to either register sets
        /// the same flag; every other bit reads 0 and is ignored on write.
        /// </summary>
        public virtual int PIR2
        {
            get
            {
                return buildRegister(false, false, false, EE.InterruptFlag, false, false, false, false);
            }
            set
            {
                EE.InterruptFlag = (value & 0x10) != 0;
            }
        }

        /// <summary>
        /// Enable counterpart of PIR2, again sharing EE with bit 7 of PIE1.
        /// </summary>
        public virtual int PIE2
        {
            get
            {
                return buildRegister(false, false, false, EE.Enable, false, false, false, false);
            }
            set
            {
                EE.Enable = (value & 0x10) != 0;
            }
        }
	}
}
