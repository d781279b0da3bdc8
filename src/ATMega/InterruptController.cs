/*
 * Emulates the interrupt controller: peripherals queue vectors as pending, the CPU asks for the
 * first one to service, and clearing or returning from a vector runs the callbacks registered for
 * it. Vectors are even word addresses, and both callback tables are indexed by vector / 2. Bits 1
 * and 0 of the register at address 0x35 are hooked. Writing IVCE opens a four-tick window on the
 * CPU clock. During that window IVSEL can change and no pending vector is reported.
 */
using System.Collections.Generic;

namespace ATMega
{
    class InterruptController: ClockedAVRDevice
    {
        #region Constants
        /// <summary>
        /// One slot for each vector from RESET (index 0) to SPM_READY (50 / 2 = 25).
        /// </summary>
        public const int NUMBER_OF_VECTORS = 26;
        public enum InterruptVectors
        {
            RESET = 0,
            INT0 = 2,
            INT1 = 4,
            PCINT0 = 6,
            PCINT1 = 8,
            PCINT2 = 10,
            WDT = 12,
            TIMER2_COMPA = 14,
            TIMER2_COMPB = 16,
            TIMER2_OVF = 18,
            TIMER1_CAPT = 20,
            TIMER1_COMPA = 22,
            TIMER1_COMPB = 24,
            TIMER1_OVF = 26,
            TIMER0_COMPA = 28,
            TIMER0_COMPB = 30,
            TIMER0_OVF = 32,
            SPI_STC = 34,
            USART_RX = 36,
            USART_UDRE = 38,
            USART_TX = 40,
            ADC = 42,
            EE_READY = 44,
            ANALOG_COMP = 46,
            TWI = 48,
            SPM_READY = 50,
            // Pseudo Vectors
            NONE = 0xFFFF,
        }
        public delegate void Clearer();
        public delegate void Ender();
        #endregion

        #region Emulated Registers
        private const int IVSEL = 1;
        private const int IVCE = 0;
        bool MCUCR_IVSEL;
        bool MCUCR_IVCE;
        /// <summary>
        /// Packs IVSEL into bit 1 and IVCE into bit 0; other bits read as zero and are dropped on
        /// write.
        /// </summary>
        private byte MCUCR
        {
            get
            {
                return (byte)((MCUCR_IVSEL ? 0x02 : 00) + (MCUCR_IVCE ? 0x01 : 00));
            }
            set
            {
                MCUCR_IVSEL = (value & 0x02) == 0x02;
                MCUCR_IVCE = (value & 0x01) == 0x01;
            }
        }
        #endregion

        #region Private Member Variables
        /// <summary>
        /// Ticks left in the IVCE window; it starts at 0, so IVSEL writes are ignored until IVCE is
        /// written.
        /// </summary>
        private int tickCount;
        private ushort bootStart;
        /// <summary>
        /// Vectors in the order they were raised, with no duplicates; GetFirstPending takes the
        /// oldest, not the lowest-numbered.
        /// </summary>
        List<InterruptVectors> pending;
        InterruptController.Clearer[] FlagClearers;
        InterruptController.Ender[] enders;
        private ClockSource clockSource;
        #endregion
        #region Public API
        public void setIntVecClearer(InterruptVectors vector, InterruptController.Clearer func)
        {
            // Delegates combine with +=, so every callback registered for a vector runs.
            FlagClearers[(int)vector / 2] += func;
        }
        public void setIntVecEnder(InterruptVectors vector, InterruptController.Ender func)
        {
            enders[(int)vector / 2] += func;
        }
        public void SetPending(InterruptVectors vector)
        {
            if (!pending.Contains(vector)) pending.Add(vector);
        }
        public void ClearPending(InterruptVectors vector)
        {
            // Clearers run even if the vector was not pending; removing an absent vector changes
            // nothing.
            if (FlagClearers[(int)vector / 2] != null) FlagClearers[(int)vector / 2]();
            pending.Remove(vector);
        }
        public void reti(InterruptVectors vector)
        {
            int index = (int)vector / 2;
            // The bounds check lets NONE (0xFFFF / 2 = 32767) pass without invoking anything.
            if ((index < enders.Length) && (enders[index] != null)) enders[index]();
        }
        public InterruptVectors GetFirstPending()
        {
            // While IVCE is set, interrupts are held back and NONE is reported even when vectors
            // are pending.
            if (MCUCR_IVCE) return InterruptVectors.NONE;
            if (pending.Count != 0)
            {
                // With IVSEL set, the vector is offset by the boot section start, so the result
                // may match no named member.
                if (MCUCR_IVSEL) return (InterruptVectors)(bootStart + (int)pending[0]);
                return pending[0];
            }
            return InterruptVectors.NONE;
        }
        public bool HasPending(InterruptVectors vector)
        {
            return pending.Contains(vector);
        }
        public InterruptController(DeviceManager deviceManager, RegisterFile f, ClockSource clockSource)
        {
            // The list must exist before Reset, which clears it.
            this.pending = new List<InterruptVectors>();
            this.FlagClearers = new Clearer[NUMBER_OF_VECTORS];
            this.enders = new Ender[NUMBER_OF_VECTORS];
            Reset();
            this.deviceManager = deviceManager;
            this.clockSource = clockSource;
            // 6.2: Can only be updated if IVCE=1
            f.getRegister(0x35).registerBitReadHandler(IVSEL, delegate() { return MCUCR_IVSEL; } );
            f.getRegister(0x35).registerBitWriteHandler(IVSEL, delegate(bool value)
            {
                // Accepted only while the window opened by an IVCE write is still counting down.
                if (tickCount > 0) MCUCR_IVSEL = value;
            });
            // 6.3: Procedure to modify the IVSEL AND IVCE bits.
            // 6.3.1: Set IVCE, begin timed sequence
            f.getRegister(0x35).registerBitReadHandler(IVCE, delegate() { return MCUCR_IVCE; } );
            f.getRegister(0x35).registerBitWriteHandler(IVCE, delegate(bool value)
            {
                // Writing IVCE, with either value, restarts the window at four ticks. Removing
                // Tick before adding it keeps a single subscription if IVCE is written again
                // mid-window.
                tickCount = 4;
                MCUCR_IVCE = value;
                ((CPUClock)clockSource.getClock(ClockSource.Clocks.clkCPU)).tickEvent -= Tick;
                ((CPUClock)clockSource.getClock(ClockSource.Clocks.clkCPU)).tickEvent += Tick;
            });
        }
        #endregion

        #region Implementations
        public override void Tick()
        {
            // After an IVCE write the count goes 4→3→2→1→0; the fourth tick clears IVCE and
            // unsubscribes, ending the window.
            if (--tickCount == 0)
            {
                MCUCR_IVCE = false;
                ((CPUClock)clockSource.getClock(ClockSource.Clocks.clkCPU)).tickEvent -= Tick;
            }
        }

        public override void Reset()
        {
            pending.Clear();
            // The boot start is reread from program memory on each reset and used for the IVSEL
            // offset.
            bootStart = ProgramMemory.GetBootStart();
        }
        #endregion
    }
}
