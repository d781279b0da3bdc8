/*
 * Emulates a two-wire serial interface as a clocked device. Register reads and writes from the
 * register file go through handler methods hooked up in the constructor, and every CPU clock tick
 * calls Tick. While TWINT is clear, Tick runs one step of the mode object for currentMode and
 * stores the mode it returns. The mode objects move bytes between TWDR and four queues that link
 * the emulated bus to the host through the public Initiate, Set and Get methods, and report
 * progress through TWSR. Changed registers are then reported to data memory, and a TWI interrupt
 * is flagged when TWINT and TWIE are both set.
 */
using System.Collections.Generic;
using garvalin;
using System.Windows.Forms;

namespace ATMega
{
    public class TwoWire : ClockedAVRDevice
    {
        #region Registers and const declarations


        internal byte TWBR;

        /// <summary>
        /// TWINT in this register is set by the mode steps and cleared by software writing a one;
        /// mode steps only run while it is clear.
        /// </summary>
        internal byte TWCR;

        //TWCR BIT 7 : 
        internal const int TWINT = 7;
        //TWCR BIT 6 : 
        internal const int TWEA = 6;
        //TWCR BIT 5 : 
        internal const int TWSTA = 5;
        //TWCR BIT 4 : 
        internal const int TWSTO = 4;
        //TWCR BIT 3 : 
        internal const int TWWC = 3;
        //TWCR BIT 2 : 
        internal const int TWEN = 2;
        //TWCR BIT 0 : 
        internal const int TWIE = 0;

        /// <summary>
        /// Bits 7 to 3 hold the status code written by SetStatus. Bits 1 and 0 are the prescaler
        /// bits, which SetStatus preserves.
        /// </summary>
        internal byte TWSR;

        //TWSR BIT 7 : 
        internal const int TWS7 = 7;
        //TWSR BIT 6 : 
        internal const int TWS6 = 6;
        //TWSR BIT 5 : 
        internal const int TWS5 = 5;
        //TWSR BIT 4 : 
        internal const int TWS4 = 4;
        //TWSR BIT 3 : 
        internal const int TWS3 = 3;
        //TWSR BIT 1 : 
        internal const int TWPS1 = 1;
        //TWSR BIT 0 : 
        internal const int TWPS0 = 0;

        internal byte TWDR;

        /// <summary>
        /// Bits 7 to 1 hold the own address, and bit 0 is TWGCE; GetEmulatedSlaveAddress shifts bit
        /// 0 out.
        /// </summary>
        internal byte TWAR;

        //TWAR BIT 7 : 
        internal const int TWA6 = 7;
        //TWAR BIT 6 : 
        internal const int TWA5 = 6;
        //TWAR BIT 5 : 
        internal const int TWA4 = 5;
        //TWAR BIT 4 : 
        internal const int TWA3 = 4;
        //TWAR BIT 3 : 
        internal const int TWA2 = 3;
        //TWAR BIT 2 : 
        internal const int TWA1 = 2;
        //TWAR BIT 1 : 
        internal const int TWA0 = 1;
        //TWAR BIT 0 : 
        internal const int TWGCE = 0;

        internal byte TWAMR;

        /// <summary>
        /// Only the PRTWI bit is used; while it is set, Tick does nothing.
        /// </summary>
        private byte PRR;
        //PRR BIT 7 : 
        private const int PRTWI = 7;

        /// <summary>
        /// One handler per TWIMode, indexed by the enum's integer value.
        /// </summary>
        private TwoWireMode[] _modes;
        /// <summary>
        /// Starts as IDLE, the enum's zero value, until Tick stores the return value of a mode
        /// step.
        /// </summary>
        private TWIMode currentMode;

        /// <summary>
        /// Filled by InitiateTWIQuery and consumed one byte per step by the slave-receive mode.
        /// </summary>
        private Queue<byte> MasterQuery;
        /// <summary>
        /// Filled from TWDR by the slave-transmit mode and drained by GetMasterResponse.
        /// </summary>
        private Queue<byte> MasterResponse;
        /// <summary>
        /// Filled by SetSlaveResponse and handed into TWDR by the master-receive mode.
        /// </summary>
        private Queue<byte> SlaveResponse;
        /// <summary>
        /// Filled from TWDR by the master-transmit mode and drained by GetSlaveSent.
        /// </summary>
        private Queue<byte> SlaveSent;

        internal byte interfaceSlaveAddress;

        /// <summary>
        /// Both references are looked up once in the constructor and used by Tick for interrupts
        /// and change notifications.
        /// </summary>
        private InterruptController controller;
        private DataMemory memory;
        #endregion

        #region Interface methods

        /// <summary>
        /// Set by InitiateTWIQuery; nothing in TwoWire clears it, not even Reset.
        /// </summary>
        internal bool
            MasterQueryInitiated
        { get; set; }

        /// <summary>
        /// Each character is cast to byte, so only its low eight bits survive. Bytes are appended
        /// after whatever is already queued; unlike SetSlaveResponse, nothing is cleared first. An
        /// empty string queues nothing but still sets the flag.
        /// </summary>
        public void InitiateTWIQuery(string query)
        {
            for (int i = 0; i < query.Length; i++)
            {
                this.MasterQuery.Enqueue((byte)query[i]);
            }

            this.MasterQueryInitiated = true;
        }

        internal bool IsEmptyMasterQuery()
        {
            return this.MasterQuery.Count == 0;
        }

        /// <summary>
        /// Dequeues one byte when available. Otherwise waiting is false and result is 0, so callers
        /// must test waiting rather than the byte. The other Get methods follow the same pattern on
        /// their own queues.
        /// </summary>
        public void GetMasterQuery(out byte result, out bool waiting)
        {
            waiting = this.MasterQuery.Count > 0;
            result = 0;

            if (waiting)
                result = this.MasterQuery.Dequeue();
        }

        public void GetMasterResponse(out byte result, out bool waiting)
        {
            waiting = this.MasterResponse.Count > 0;
            result = 0;

            if (waiting)
                result = this.MasterResponse.Dequeue();
        }

        /// <summary>
        /// Drops bit 0 of TWAR, so the reset value 0xFE gives 0x7F.
        /// </summary>
        public byte GetEmulatedSlaveAddress()
        {
            return (byte)(this.TWAR >> 1);
        }

        internal void AddInterfaceMasterResponse(byte b)
        {
            this.MasterResponse.Enqueue(b);
        }

        public void SetInterfaceSlaveAddress(byte address)
        {
            this.interfaceSlaveAddress = address;
        }

        /// <summary>
        /// Replaces rather than extends the pending response: the queue is cleared, then each
        /// character's low byte is enqueued.
        /// </summary>
        public void SetSlaveResponse(string response)
        {
            this.SlaveResponse.Clear();

            for (int i = 0; i < response.Length; i++)
                this.SlaveResponse.Enqueue((byte)response[i]);
        }

        public void GetSlaveResponse(out byte result, out bool waiting)
        {
            waiting = this.SlaveResponse.Count > 0;
            result = 0;

            if (waiting)
                result = this.SlaveResponse.Dequeue();
        }

        public void AddInterfaceSlaveSent(byte b)
        {
            this.SlaveSent.Enqueue(b);
        }

        public void GetSlaveSent(out byte result, out bool waiting)
        {
            waiting = this.SlaveSent.Count > 0;
            result = 0;

            if (waiting)
                result = this.SlaveSent.Dequeue();
        }

        #endregion
        #region Internal helper methods

        /// <summary>
        /// Masks off the two prescaler bits so that prescaler settings never affect the status
        /// comparisons in the mode classes; for TWSR 0xF9 it returns 0xF8.
        /// </summary>
        public byte GetStatus()
        {
            return (byte)(this.TWSR & 0xFC);
        }

        /// <summary>
        /// Keeps bits 1 and 0 and replaces the upper six; the parts never overlap, so the addition
        /// acts as an OR. With TWSR 0xF9, SetStatus(0x28) gives 0x01 + 0x28 = 0x29.
        /// </summary>
        public void SetStatus(byte status)
        {
            this.TWSR = (byte)((this.TWSR & 0x03) + (status & 0xFC));
        }

        #endregion
        #region Constructor and basic methods

        public TwoWire(DeviceManager deviceManager, RegisterFile file, ClockSource clockSource)
        {
            // These are the same start values Reset uses. TWBR, TWCR and TWAMR start at zero as
            // field defaults.
            this.TWSR = 0xF8;
            this.TWDR = 0xFF;
            this.TWAR = 0xFE;

            // Size five matches the five TWIMode values used as indices below.
            _modes = new TwoWireMode[5];

            this.MasterQuery = new Queue<byte>();
            this.MasterResponse = new Queue<byte>();
            this.SlaveResponse = new Queue<byte>();
            this.SlaveSent = new Queue<byte>();

            this.deviceManager = deviceManager;
            this.controller = (InterruptController)deviceManager[DeviceManager.Devices.INTERRUPTCONTROLLER];
            this.memory = (DataMemory)deviceManager[DeviceManager.Devices.DATA_MEMORY];

            this._modes[(int)TWIMode.IDLE] = new TWIIdleMode(this);
            this._modes[(int)TWIMode.MASTER_TRANSMIT] = new TWIMasterTransmitMode(this);
            this._modes[(int)TWIMode.MASTER_RECEIVE] = new TWIMasterReceiveMode(this);
            this._modes[(int)TWIMode.SLAVE_RECEIVE] = new TWISlaveReceiveMode(this);
            this._modes[(int)TWIMode.SLAVE_TRANSMIT] = new TWISlaveTransmitMode(this);

            // TWBR, TWDR, TWAR and TWAMR get whole-register handlers. TWCR and TWSR get per-bit
            // handlers so a bit can have its own write rule, such as write-one-to-clear for TWINT.
            file.getRegister((int)Registers.TWBR).makeReadWriteRegister(
                new RegisterReadHandler(ReadTWBR), new RegisterWriteHandler(WriteTWBR));

            file.getRegister((int)(Registers.TWCR)).registerBitReadHandler(
                TWINT, new RegisterBitReadHandler(ReadTWINT));
            file.getRegister((int)(Registers.TWCR)).registerBitWriteHandler(
               TWINT, new RegisterBitWriteHandler(WriteTWINT));

            file.getRegister((int)(Registers.TWCR)).registerBitReadHandler(
                TWEA, new RegisterBitReadHandler(ReadTWEA));
            file.getRegister((int)(Registers.TWCR)).registerBitWriteHandler(
               TWEA, new RegisterBitWriteHandler(WriteTWEA));

            file.getRegister((int)(Registers.TWCR)).registerBitReadHandler(
                TWSTA, new RegisterBitReadHandler(ReadTWSTA));
            file.getRegister((int)(Registers.TWCR)).registerBitWriteHandler(
               TWSTA, new RegisterBitWriteHandler(WriteTWSTA));

            file.getRegister((int)(Registers.TWCR)).registerBitReadHandler(
                TWSTO, new RegisterBitReadHandler(ReadTWSTO));
            file.getRegister((int)(Registers.TWCR)).registerBitWriteHandler(
               TWSTO, new RegisterBitWriteHandler(WriteTWSTO));

            // TWWC gets a read handler only; WriteTWDR is what changes it.
            file.getRegister((int)(Registers.TWCR)).registerBitReadHandler(
                TWWC, new RegisterBitReadHandler(ReadTWWC));

            file.getRegister((int)(Registers.TWCR)).registerBitReadHandler(
                TWEN, new RegisterBitReadHandler(ReadTWEN));
            file.getRegister((int)(Registers.TWCR)).registerBitWriteHandler(
               TWEN, new RegisterBitWriteHandler(WriteTWEN));

            file.getRegister((int)(Registers.TWCR)).registerBitReadHandler(
                TWIE, new RegisterBitReadHandler(ReadTWIE));
            file.getRegister((int)(Registers.TWCR)).registerBitWriteHandler(
               TWIE, new RegisterBitWriteHandler(WriteTWIE));

            // TWS7 to TWS3 get read handlers only, because the mode steps change the status
            // through SetStatus. Only the two prescaler bits get write handlers.
            file.getRegister((int)Registers.TWSR).registerBitReadHandler(
                TWS7, new RegisterBitReadHandler(ReadTWS7));
            file.getRegister((int)Registers.TWSR).registerBitReadHandler(
                TWS6, new RegisterBitReadHandler(ReadTWS6));
            file.getRegister((int)Registers.TWSR).registerBitReadHandler(
                TWS5, new RegisterBitReadHandler(ReadTWS5));
            file.getRegister((int)Registers.TWSR).registerBitReadHandler(
                TWS4, new RegisterBitReadHandler(ReadTWS4));
            file.getRegister((int)Registers.TWSR).registerBitReadHandler(
                TWS3, new RegisterBitReadHandler(ReadTWS3));
            file.getRegister((int)Registers.TWSR).registerBitReadHandler(
                TWPS1, new RegisterBitReadHandler(ReadTWPS1));
            file.getRegister((int)Registers.TWSR).registerBitWriteHandler(
               TWPS1, new RegisterBitWriteHandler(WriteTWPS1));
            file.getRegister((int)Registers.TWSR).registerBitReadHandler(
                TWPS0, new RegisterBitReadHandler(ReadTWPS0));
            file.getRegister((int)Registers.TWSR).registerBitWriteHandler(
               TWPS0, new RegisterBitWriteHandler(WriteTWPS0));

            file.getRegister((int)Registers.TWDR).makeReadWriteRegister(
                new RegisterReadHandler(ReadTWDR), new RegisterWriteHandler(WriteTWDR));

            file.getRegister((int)Registers.TWAR).makeReadWriteRegister(
                new RegisterReadHandler(ReadTWAR), new RegisterWriteHandler(WriteTWAR));

            file.getRegister((int)Registers.TWAMR).makeReadWriteRegister(
                new RegisterReadHandler(ReadTWAMR), 0xFE, new RegisterWriteHandler(WriteTWAMR), 0xFE);

            // PRR uses the bit-less handler variants, which read and write PRTWI directly.
            file.getRegister((int)Registers.PRR).registerBitReadHandler(PRTWI, new RegisterBitReadHandler1(ReadPRTWI));
            file.getRegister((int)Registers.PRR).registerBitWriteHandler(PRTWI, new RegisterBitWriteHandler1(WritePRTWI));

            ((CPUClock)clockSource.getClock(ClockSource.Clocks.clkCPU)).tickEvent += new AbstractClock.Tick(Tick);
        }

        #endregion
        #region Tick dependency

        public override void Tick()
        {
            // With power reduction active, even the register change notifications below are
            // skipped.
            if (BitField.Get(this.PRR, PRTWI))
                return;


            if (!BitField.Get(this.TWCR, TwoWire.TWEN))
                return;

                // Snapshot taken so that only registers the step actually changes are reported to
                // data memory afterwards.
                byte twbrvalue = this.TWBR;
                byte twcrvalue = this.TWCR;
                byte twsrvalue = this.TWSR;
                byte twdrvalue = this.TWDR;
                byte twarvalue = this.TWAR;
                byte twamrvalue = this.TWAMR;

                // A mode step only runs while TWINT is clear. Every handled step sets TWINT, so
                // the emulation advances one bus event per software write of a one to TWINT.
                if (!BitField.Get(this.TWCR, TwoWire.TWINT))
                    this.currentMode = this._modes[(int)this.currentMode].Tick();

                // Checked after the step, so a step that just set TWINT raises the interrupt in
                // the same tick. While both bits stay set, the interrupt is marked pending again
                // on every tick.
                if (BitField.Get(this.TWCR, TwoWire.TWINT) && BitField.Get(this.TWCR, TwoWire.TWIE))
                    this.controller.SetPending(InterruptController.InterruptVectors.TWI);

                if (twbrvalue != this.TWBR)
                    this.memory.IndicateRegisterChange((int)Registers.TWBR);

                if (twcrvalue != this.TWCR)
                    this.memory.IndicateRegisterChange((int)Registers.TWCR);

                if (twsrvalue != this.TWSR)
                    this.memory.IndicateRegisterChange((int)Registers.TWSR);

                if (twdrvalue != this.TWDR)
                    this.memory.IndicateRegisterChange((int)Registers.TWDR);

                if (twarvalue != this.TWAR)
                    this.memory.IndicateRegisterChange((int)Registers.TWAR);

                if (twamrvalue != this.TWAMR)
                    this.memory.IndicateRegisterChange((int)Registers.TWAMR);
        }

        /// <summary>
        /// Restores register start values and the IDLE mode. The four queues, PRR,
        /// interfaceSlaveAddress and MasterQueryInitiated keep their contents.
        /// </summary>
        public override void Reset()
        {
            this.TWBR = 0x00;
            this.TWCR = 0x00;
            this.TWSR = 0xF8;
            this.TWDR = 0xFF;
            this.TWAR = 0xFE;
            this.TWAMR = 0x00;

            currentMode = TWIMode.IDLE;
        }

        #endregion
        #region Register access methods

        private byte ReadTWBR()
        {
            return this.TWBR;
        }

        private void WriteTWBR(byte content)
        {
            this.TWBR = content;
        }

        private bool ReadTWINT(int bit)
        {
            return BitField.Get(this.TWCR, bit);
        }

        /// <summary>
        /// Write-one-to-clear: writing true clears the flag and lets the next mode step run, while
        /// writing false leaves the flag as it is.
        /// </summary>
        private void WriteTWINT(int bit, bool value)
        {
            if (value)
            {
                BitField.Clear(ref this.TWCR, bit);
            }
        }

        private bool ReadTWEA(int bit)
        {
            return BitField.Get(this.TWCR, bit);
        }

        private void WriteTWEA(int bit, bool value)
        {
            BitField.Set(ref this.TWCR, bit, value);
        }

        private bool ReadTWSTA(int bit)
        {
            return BitField.Get(this.TWCR, bit);
        }

        private void WriteTWSTA(int bit, bool value)
        {
            BitField.Set(ref this.TWCR, bit, value);
        }
        private bool ReadTWSTO(int bit)
        {
            return BitField.Get(this.TWCR, bit);
        }

        private void WriteTWSTO(int bit, bool value)
        {
            BitField.Set(ref this.TWCR, bit, value);
        }

        private bool ReadTWWC(int bit)
        {
            return BitField.Get(this.TWCR, bit);
        }

        private bool ReadTWEN(int bit)
        {
            return BitField.Get(this.TWCR, bit);
        }

        private void WriteTWEN(int bit, bool value)
        {
            BitField.Set(ref this.TWCR, bit, value);
        }

        private bool ReadTWIE(int bit)
        {
            return BitField.Get(this.TWCR, bit);
        }

        private void WriteTWIE(int bit, bool value)
        {
            BitField.Set(ref this.TWCR, bit, value);
        }

        private bool ReadTWS7(int bit)
        {
            return BitField.Get(this.TWSR, bit);
        }

        private bool ReadTWS6(int bit)
        {
            return BitField.Get(this.TWSR, bit);
        }

        private bool ReadTWS5(int bit)
        {
            return BitField.Get(this.TWSR, bit);
        }

        private bool ReadTWS4(int bit)
        {
            return BitField.Get(this.TWSR, bit);
        }

        private bool ReadTWS3(int bit)
        {
            return BitField.Get(this.TWSR, bit);
        }

        private bool ReadTWPS1(int bit)
        {
            return BitField.Get(this.TWSR, bit);
        }

        /// <summary>
        /// The prescaler bits are the only writable part of TWSR, and SetStatus leaves them
        /// untouched.
        /// </summary>
        private void WriteTWPS1(int bit, bool value)
        {
            BitField.Set(ref this.TWSR, bit, value);
        }

        private bool ReadTWPS0(int bit)
        {
            return BitField.Get(this.TWSR, bit);
        }

        private void WriteTWPS0(int bit, bool value)
        {
            BitField.Set(ref this.TWSR, bit, value);
        }

        private byte ReadTWDR()
        {
            return this.TWDR;
        }

        /// <summary>
        /// Writing while TWINT is clear sets TWWC, and writing while it is set clears TWWC; the
        /// byte is stored in both cases.
        /// </summary>
        private void WriteTWDR(byte content)
        {
            if (!BitField.Get(this.TWCR, TWINT))
            {
                BitField.Set(ref this.TWCR, TWWC);
            }
            else
            {
                BitField.Clear(ref this.TWCR, TWWC);
            }
            this.TWDR = content;
        }

        private byte ReadTWAR()
        {
            return this.TWAR;
        }

        private void WriteTWAR(byte content)
        {
            this.TWAR = content;
        }

        private byte ReadTWAMR()
        {
            return this.TWAMR;
        }

        private void WriteTWAMR(byte content)
        {
            this.TWAMR = content;
        }

        private bool ReadPRTWI()
        {
            return BitField.Get(this.PRR, PRTWI);
        }

        private void WritePRTWI(bool content)
        {
            BitField.Set(ref this.PRR, PRTWI, content);
        }

        #endregion

        /// <summary>
        /// The values double as indices into _modes, so they must stay within 0 to 4 unless that
        /// array is resized.
        /// </summary>
        internal enum TWIMode
        {
            IDLE = 0,
            MASTER_TRANSMIT = 1,
            MASTER_RECEIVE = 2,
            SLAVE_TRANSMIT = 3,
            SLAVE_RECEIVE = 4,
        }
    }
}
