/*
 * Emulates an ATmega USART0 serial port on top of a register file and the CPU clock. The
 * constructor binds handlers for the data, status, control, baud and power-reduction registers,
 * and those handlers read and update private bool fields that hold the individual register bits.
 * Incoming bytes from EnqueueUartBuffer, dataArrived or writeStdIn wait in a locked queue. Each
 * byte is consumed by reading UDR, or by reading RXB80 in 9-bit mode. Writing UDR raises DataSend,
 * and a host that leaves a byte unsent reports it later through DataSent. On every CPU tick, Tick
 * turns each enabled receive, transmit-complete and data-register-empty condition into a pending
 * interrupt.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;

namespace ATMega
{
	public class USART0 : ClockedAVRDevice, IDataListener, IopenBELNONORExec
	{
		/// <summary>
		/// Data collected from STDIN
		/// </summary>
		private Queue<byte> _injectedData = new Queue<byte>();
		
		/// <summary>
		/// Data sent over serial to belnonor waiting send
		/// </summary>
		private readonly Queue<byte> _TXBuf = new Queue<byte>();

		#region registers

		/// <summary>
		/// Last byte taken from the receive queue. UDR writes never land here because they go
		/// straight to SendByte, so reading UDR only ever yields received data.
		/// </summary>
		private byte UDR;
		/// <summary>
		/// Packs the eight UCSR0A bit fields into one byte and unpacks a written byte back into
		/// them. Neither direction raises events or touches the interrupt request flags, so the
		/// constructor and Reset use it to set defaults quietly.
		/// </summary>
		private byte UCSR0A
		{
			get	{
				byte reg = 0;
				if (UCSR0A_RXC0) { reg = (byte)(reg | (1 << RXC0)); }
				if (UCSR0A_TXC0) { reg = (byte)(reg | (1 << TXC0)); }
				if (UCSR0A_UDRE0) { reg = (byte)(reg | (1 << UDRE0)); }
				if (UCSR0A_FE0) { reg = (byte)(reg | (1 << FE0)); }
				if (UCSR0A_DOR0) { reg = (byte)(reg | (1 << DOR0)); }
				if (UCSR0A_UPE0) { reg = (byte)(reg | (1 << UPE0)); }
				if (UCSR0A_U2X0) { reg = (byte)(reg | (1 << U2X0)); }
				if (UCSR0A_MPCM0) { reg = (byte)(reg | (1 << MPCM0)); }
				return reg;
			}
			set {
				UCSR0A_RXC0 = (value & (1 << RXC0)) == (1 << RXC0);
				UCSR0A_TXC0 = (value & (1 << TXC0)) == (1 << TXC0);
				UCSR0A_UDRE0 = (value & (1 << UDRE0)) == (1 << UDRE0);
				UCSR0A_FE0 = (value & (1 << FE0)) == (1 << FE0);
				UCSR0A_DOR0 = (value & (1 << DOR0)) == (1 << DOR0);
				UCSR0A_UPE0 = (value & (1 << UPE0)) == (1 << UPE0);
				UCSR0A_U2X0 = (value & (1 << U2X0)) == (1 << U2X0);
				UCSR0A_MPCM0 = (value & (1 << MPCM0)) == (1 << MPCM0);
			}
		}
		
		/// <summary>
		/// Same packing for UCSR0B; getNumDataBits reads it to pick up UCSZ02 (bit 2). Setting it
		/// does not update the allow flags, so Reset clears those separately.
		/// </summary>
		private byte UCSR0B
		{
			get {
				byte reg = 0;
				if (UCSR0B_RXCIE0) { reg = (byte)(reg | (1 << RXCIE0)); }
				if (UCSR0B_TXCIE0) { reg = (byte)(reg | (1 << TXCIE0)); }
				if (UCSR0B_UDRIE0) { reg = (byte)(reg | (1 << UDRIE0)); }
				if (UCSR0B_RXEN0) { reg = (byte)(reg | (1 << RXEN0)); }
				if (UCSR0B_TXEN0) { reg = (byte)(reg | (1 << TXEN0)); }
				if (UCSR0B_UCSZ02) { reg = (byte)(reg | (1 << UCSZ02)); }
				if (UCSR0B_RXB80) { reg = (byte)(reg | (1 << RXB80)); }
				if (UCSR0B_TXB80) { reg = (byte)(reg | (1 << TXB80)); }
				return reg;
			}
			set {
				UCSR0B_RXCIE0 = (value & (1 << RXCIE0)) == (1 << RXCIE0);
				UCSR0B_TXCIE0 = (value & (1 << TXCIE0)) == (1 << TXCIE0);
				UCSR0B_UDRIE0 = (value & (1 << UDRIE0)) == (1 << UDRIE0);
				UCSR0B_RXEN0 = (value & (1 << RXEN0)) == (1 << RXEN0);
				UCSR0B_TXEN0 = (value & (1 << TXEN0)) == (1 << TXEN0);
				UCSR0B_UCSZ02 = (value & (1 << UCSZ02)) == (1 << UCSZ02);
				UCSR0B_RXB80 = (value & (1 << RXB80)) == (1 << RXB80);
				UCSR0B_TXB80 = (value & (1 << TXB80)) == (1 << TXB80);
			}
		}

		/// <summary>
		/// UCSR0C packing. The register is exposed whole through UCSR0CRead and UCSR0CWrite, and
		/// its UCSZ01 and UCSZ00 bits feed getNumDataBits.
		/// </summary>
		private byte UCSR0C
		{
			get {
				byte reg = 0;
				if (UCSR0C_UMSEL01) { reg = (byte)(reg | (1 << UMSEL01)); }
				if (UCSR0C_UMSEL00) { reg = (byte)(reg | (1 << UMSEL00)); }
				if (UCSR0C_UPM01) { reg = (byte)(reg | (1 << UPM01)); }
				if (UCSR0C_UPM00) { reg = (byte)(reg | (1 << UPM00)); }
				if (UCSR0C_USBS0) { reg = (byte)(reg | (1 << USBS0)); }
				if (UCSR0C_UCSZ01) { reg = (byte)(reg | (1 << UCSZ01)); }
				if (UCSR0C_UCSZ00) { reg = (byte)(reg | (1 << UCSZ00)); }
				if (UCSR0C_UCPOL0) { reg = (byte)(reg | (1 << UCPOL0)); }
				return reg;
			}
			set {
				UCSR0C_UMSEL01 = (value & (1 << UMSEL01)) == (1 << UMSEL01);
				UCSR0C_UMSEL00 = (value & (1 << UMSEL00)) == (1 << UMSEL00);
				UCSR0C_UPM01 = (value & (1 << UPM01)) == (1 << UPM01);
				UCSR0C_UPM00 = (value & (1 << UPM00)) == (1 << UPM00);
				UCSR0C_USBS0 = (value & (1 << USBS0)) == (1 << USBS0);
				UCSR0C_UCSZ01 = (value & (1 << UCSZ01)) == (1 << UCSZ01);
				UCSR0C_UCSZ00 = (value & (1 << UCSZ00)) == (1 << UCSZ00);
				UCSR0C_UCPOL0 = (value & (1 << UCPOL0)) == (1 << UCPOL0);
			}
		}

		private byte UBRR0L;
		private byte UBRR0H;
		
		/// <summary>
		/// Only the PRUSART0 bit of PRR is modelled, so reads give either 0 or 0x02.
		/// </summary>
		private byte PRR
		{
			get {
				if (!PRR_PRUSART0) { return 0; }
				else return (1 << PRUSART0);
			}
			set {
				PRR_PRUSART0 = (value & (1 << PRUSART0)) == (1 << PRUSART0);
			}
		}

		#endregion
		#region constants

		// From documentation
		const int RXC0 = 7;
		const int TXC0 = 6;
		const int UDRE0 = 5;
		const int FE0 = 4;
		const int DOR0 = 3;
		const int UPE0 = 2;
		const int U2X0 = 1;
		const int MPCM0 = 0;

		/// <summary>
		/// Bit positions within UCSR0B.
		/// </summary>
		const int RXCIE0 = 7;
		const int TXCIE0 = 6;
		const int UDRIE0 = 5;
		const int RXEN0 = 4;
		const int TXEN0 = 3;
		const int UCSZ02 = 2;
		const int RXB80 = 1;
		const int TXB80 = 0;

		/// <summary>
		/// Bit positions within UCSR0C.
		/// </summary>
		const int UMSEL01 = 7;
		const int UMSEL00 = 6;
		const int UPM01 = 5;
		const int UPM00 = 4;
		const int USBS0 = 3;
		const int UCSZ01 = 2;
		const int UCSZ00 = 1;
		const int UCPOL0 = 0;

		/// <summary>
		/// Bit position of the USART0 power-reduction flag in PRR.
		/// </summary>
		const int PRUSART0 = 1;

		#endregion
		#region allBits

		// Individual register bits, matching up with the above bits
		private bool UCSR0A_RXC0;
		private bool UCSR0A_TXC0;
		private bool UCSR0A_UDRE0;
		private bool UCSR0A_FE0;
		private bool UCSR0A_DOR0;
		private bool UCSR0A_UPE0;
		private bool UCSR0A_U2X0;
		private bool UCSR0A_MPCM0;

		private bool UCSR0B_RXCIE0;
		private bool UCSR0B_TXCIE0;
		private bool UCSR0B_UDRIE0;
		private bool UCSR0B_RXEN0;
		private bool UCSR0B_TXEN0;
		private bool UCSR0B_UCSZ02;
		private bool UCSR0B_RXB80;
		private bool UCSR0B_TXB80;

		private bool UCSR0C_UMSEL01;
		private bool UCSR0C_UMSEL00;
		private bool UCSR0C_UPM01;
		private bool UCSR0C_UPM00;
		private bool UCSR0C_USBS0;
		private bool UCSR0C_UCSZ01;
		private bool UCSR0C_UCSZ00;
		private bool UCSR0C_UCPOL0;
		
		private bool PRR_PRUSART0;
		
		/// <summary>
		/// Count of bytes handed to DataSend that the host left unsent and has not yet confirmed
		/// through DataSent.
		/// </summary>
		private int UDRBufferSize = 0;

		/// <summary>
		/// The allow flags mirror the interrupt-enable bits RXCIE0, TXCIE0 and UDRIE0, and only
		/// their write handlers and Reset change them.
		/// </summary>
		private bool allowRXCInt = false;
		private bool allowTXCInt = false;
		private bool allowUDRInt = false;
		/// <summary>
		/// The do flags record that a condition currently holds, and Tick raises an interrupt only
		/// when the matching allow and do flags are both true. doUDRInt starts true because no
		/// bytes are buffered yet.
		/// </summary>
		private bool doRXCInt = false;
		private bool doTXCInt = false;
		private bool doUDRInt = true;

		#endregion

		#region properties

		/// <summary>
		/// Raised for every UDR write while TXEN0 is set. A handler sets sent to true when it
		/// transmits the byte at once.
		/// </summary>
		public event EventHandler<USARTSendEventArgs> DataSend;

		/// <summary>
		/// Raised after each write to UBRR0L or UBRR0H, carrying the rate computed from the new
		/// register pair.
		/// </summary>
		public event EventHandler<BaudRateChangedEventArgs> BaudRateChanged;

		/// <summary>
		/// Raised on every write to RXEN0 or TXEN0, even when the bit does not change.
		/// </summary>
		public event EventHandler<USARTEnableEventArgs> EnabledChanged;

		/// <summary>
		/// Computes F_CPU / (16 * (UBRR + 1)) with integer division, then doubles the result when
		/// U2X0 is set. Example: UBRR = 103 gives 16000000 / 1664 = 9615, or 19230 with U2X0.
		/// </summary>
		public uint BaudRate
		{
			get {
				if (UCSR0A_U2X0) {
					return 2 * (uint)(F_CPU/(16*((UBRR0H << 8) + UBRR0L + 1)));
				}
				else {
					return (uint)(F_CPU/(16*((UBRR0H << 8) + UBRR0L + 1)));
				}
			}
		}

		/// <summary>
		/// Returns the first standard rate whose open window of plus or minus five percent contains
		/// BaudRate, or BaudRate itself when none does. Example: 9615 lies between 9120 and 10080,
		/// so 9600 is returned, and 19230 maps to 19200.
		/// </summary>
		public uint CalculateBaudRateClosestMatch()
		{
			uint currentBaud = BaudRate;
			uint[] standardBaud = {300, 600, 1200, 2400, 4800, 9600, 14400, 19200, 28800, 38400, 57600, 76800, 115200, 230400};

			double maxErrorPct = 0.05;
			foreach (uint standard in standardBaud)
			{
				// The casts truncate the window bounds, and the strict comparisons below exclude
				// the bounds themselves.
				var lower = ((uint)(standard*(1 - maxErrorPct)));
				var upper = ((uint)(standard*(1 + maxErrorPct)));

				if (currentBaud > lower && currentBaud < upper)
					return standard;
			}

			return currentBaud;
		}

		#endregion

		// setup the databits based on known chart of values from datasheet
		// look at getNumDataBits method for more information
		private int[] databitValues = {5, 6, 7, 8, 5, 5, 5, 9};

		/// <summary>
		/// Fixed CPU frequency in hertz, which BaudRate divides.
		/// </summary>
		public const uint F_CPU = 16000000;

		private InterruptController controller = null;
		private DataMemory memory = null;
		private ClockSource clockSource = null;

		/// <summary>
		/// The interrupt controller and data memory must already be registered in the device
		/// manager, since both are fetched and cast here.
		/// </summary>
		public USART0(DeviceManager deviceManager, RegisterFile file, ClockSource clockSource)
		{
			this.deviceManager = deviceManager;
			this.clockSource = clockSource;
			this.controller = (InterruptController)deviceManager[DeviceManager.Devices.INTERRUPTCONTROLLER];
			this.memory = (DataMemory)deviceManager[DeviceManager.Devices.DATA_MEMORY];

			UCSR0A = 1 << UDRE0; // Hardware, always has room for more data...
			// Sets the default frame of 8 data bits, with UCSZ01 and UCSZ00 set and UCSZ02 clear.
			UCSR0C = (1 << UCSZ01) | (1 << UCSZ00);

			// UDR at 0xC6 is handled as a whole byte: reads go to UDRRead and writes go to
			// UDRWrite.
			file.getRegister(0xC6).makeReadWriteRegister(UDRRead, UDRWrite);

			// UCSR0A at 0xC0 is wired bit by bit. Only TXC0, U2X0 and MPCM0 get write handlers;
			// the other bits get only read handlers.
			file.getRegister(0xC0).registerBitReadHandler(RXC0, UCSR0A_RXC0Read);
			file.getRegister(0xC0).registerBitReadHandler(TXC0, UCSR0A_TXC0Read);
			file.getRegister(0xC0).registerBitWriteHandler(TXC0, UCSR0A_TXC0Write);
			file.getRegister(0xC0).registerBitReadHandler(UDRE0, UCSR0A_UDRE0Read);
			file.getRegister(0xC0).registerBitReadHandler(FE0, UCSR0A_FE0Read);
			file.getRegister(0xC0).registerBitReadHandler(DOR0, UCSR0A_DOR0Read);
			file.getRegister(0xC0).registerBitReadHandler(UPE0, UCSR0A_UPE0Read);
			file.getRegister(0xC0).registerBitReadHandler(U2X0, UCSR0A_U2X0Read);
			file.getRegister(0xC0).registerBitWriteHandler(U2X0, UCSR0A_U2X0Write);
			file.getRegister(0xC0).registerBitReadHandler(MPCM0, UCSR0A_MPCM0Read);
			file.getRegister(0xC0).registerBitWriteHandler(MPCM0, UCSR0A_MPCM0Write);

			// UCSR0B at 0xC1 is wired bit by bit. RXB80 gets only a read handler, and reading it
			// drives 9-bit reception.
			file.getRegister(0xC1).registerBitReadHandler(RXCIE0, UCSR0B_RXCIE0Read);
			file.getRegister(0xC1).registerBitWriteHandler(RXCIE0, UCSR0B_RXCIE0Write);
			file.getRegister(0xC1).registerBitReadHandler(TXCIE0, UCSR0B_TXCIE0Read);
			file.getRegister(0xC1).registerBitWriteHandler(TXCIE0, UCSR0B_TXCIE0Write);
			file.getRegister(0xC1).registerBitReadHandler(UDRIE0, UCSR0B_UDRIE0Read);
			file.getRegister(0xC1).registerBitWriteHandler(UDRIE0, UCSR0B_UDRIE0Write);
			file.getRegister(0xC1).registerBitReadHandler(RXEN0, UCSR0B_RXEN0Read);
			file.getRegister(0xC1).registerBitWriteHandler(RXEN0, UCSR0B_RXEN0Write);
			file.getRegister(0xC1).registerBitReadHandler(TXEN0, UCSR0B_TXEN0Read);
			file.getRegister(0xC1).registerBitWriteHandler(TXEN0, UCSR0B_TXEN0Write);
			file.getRegister(0xC1).registerBitReadHandler(UCSZ02, UCSR0B_UCSZ02Read);
			file.getRegister(0xC1).registerBitWriteHandler(UCSZ02, UCSR0B_UCSZ02Write);
			file.getRegister(0xC1).registerBitReadHandler(RXB80, UCSR0B_RXB80Read);
			file.getRegister(0xC1).registerBitReadHandler(TXB80, UCSR0B_TXB80Read);
			file.getRegister(0xC1).registerBitWriteHandler(TXB80, UCSR0B_TXB80Write);

			file.getRegister(0xC2).makeReadWriteRegister(UCSR0CRead, UCSR0CWrite);

			file.getRegister(0xC4).makeReadWriteRegister(UBRR0LRead, UBRR0LWrite);

			file.getRegister(0xC5).makeReadWriteRegister(UBRR0HRead, (byte)0x0F,
														 UBRR0HWrite, (byte)0x0F);

			// PRR at 0x64 gets handlers only for the PRUSART0 bit. The Tick subscription that
			// follows removes any existing one before adding, so Tick stays subscribed once.
			file.getRegister(0x64).registerBitReadHandler(PRUSART0, PRUSART0Read);
			file.getRegister(0x64).registerBitWriteHandler(PRUSART0, PRUSART0Write);

			((CPUClock)this.clockSource.getClock(ClockSource.Clocks.clkCPU)).tickEvent -= new AbstractClock.Tick(Tick);
			((CPUClock)this.clockSource.getClock(ClockSource.Clocks.clkCPU)).tickEvent += new AbstractClock.Tick(Tick);
		}

		/// <summary>
		/// In frames under 9 bits, reading UDR first consumes the next queued byte. In 9-bit frames
		/// the consuming read is RXB80, so UDR returns the byte that read already took.
		/// </summary>
		private byte UDRRead()
		{
			if (getNumDataBits() < 9) { ReceiveByte(); }

			return UDR;
		}

		/// <summary>
		/// Writing UDR only transmits; nothing is stored in UDR.
		/// </summary>
		private void UDRWrite(byte content)
		{
			SendByte(content);
		}

		/// <summary>
		/// Takes at most one byte per call and does so only while RXEN0 is set; otherwise UDR keeps
		/// its old value.
		/// </summary>
		private void ReceiveByte()
		{
			if (UCSR0B_RXEN0) {
				lock (this) { // P: 44.9; 7.19-21
					// On data receive, take from the buffer
					if (_injectedData.Count > 0) {
						// With an empty queue, UDR keeps the byte from the previous read.
						UDR = _injectedData.Dequeue(); //read the byte  (45.8.1)
					}

					// The receive flag, its request and any pending RX interrupt are dropped only
					// once the queue is drained. Example: with two bytes queued, the first read
					// leaves RXC0 set and the second read clears it.
					if (_injectedData.Count == 0) {
						UCSR0A_RXC0 = false; //not needed could just return the stored value (45.8.1)
						doRXCInt = false;
						controller.ClearPending(InterruptController.InterruptVectors.USART_RX);
					}
				}
			}
		}

		/// <summary>
		/// While TXEN0 is clear the byte is dropped and no flag changes.
		/// </summary>
		private void SendByte(byte b)
		{
			if (UCSR0B_TXEN0) {
				USARTSendEventArgs sendArgs = null;
				// The byte is passed as a one-character string whose code equals the byte value.
				if (DataSend != null) {
					sendArgs = new USARTSendEventArgs(((char)b).ToString());
					DataSend(this, sendArgs);
				}
				// With no subscribers, or with a handler that set sent, the byte counts as
				// transmitted at once, and TXC0 and its request are set.
				if (sendArgs != null && !sendArgs.sent) {
					UCSR0A_TXC0 = false;
					doTXCInt = false;
					UDRBufferSize++;
					// Once two bytes are waiting, the data-register-empty request stops; UDRE0
					// itself is not changed. Example: the first unsent byte makes the count 1 and
					// the request stays on; the second makes it 2 and turns the request off.
					doUDRInt = UDRBufferSize < 2;
				}
				else {
					UCSR0A_TXC0 = true;
					doTXCInt = true;
				}
			}
		}

		/// <summary>
		/// Host callback for a byte it left unsent in DataSend: sets TXC0 and its request, and
		/// frees one buffer slot.
		/// </summary>
		public void DataSent(int bufferSize)
		{
			UCSR0A_TXC0 = true;
			doTXCInt = true;
			UDRBufferSize--;
			// Reapplies the two-byte limit, so dropping from 2 to 1 pending bytes restores the
			// data-register-empty request.
			doUDRInt = UDRBufferSize < 2;
		}

		/// <summary>
		/// Enqueue received data for the USART
		/// </summary>
		/// <param name="b">one byte of data</param>
		public void EnqueueUartBuffer(byte b)
		{
			// ReceiveByte and UCSR0A_RXC0Read take the same lock, so the queue and RXC0 change
			// together.
			lock(this) {
				_injectedData.Enqueue(b);
				UCSR0A_RXC0 = true;
				doRXCInt = true;
			}
		}
		
		/// <summary>
		/// Enqueue received data for the USART
		/// </summary>
		/// <param name="s">Buffer of data containing one or more bytes</param>
		/// <param name="offset">Position in buffer to start USART inject</param>
		/// <param name="len">Number of bytes to inject starting at offset</param>
		public void EnqueueUartBuffer(byte[] s, int offset, int len)
		{
			lock (this) {
				// offset is advanced once per byte. An out-of-range index throws from the array
				// access, and the bytes enqueued before it stay queued.
				for (var i = 0; i < len; i++) {
					_injectedData.Enqueue(s[offset++]);
				}
				// These flags are set even when len is zero.
				UCSR0A_RXC0 = true;
				doRXCInt = true;
			}
		}

		/// <summary>
		/// The request flags are rechecked on every CPU tick, so a condition that keeps holding
		/// sets its interrupt pending again each tick. In this class only the RX request is ever
		/// cleared, and that happens in ReceiveByte.
		/// </summary>
		public override void Tick()
		{
			if (allowRXCInt && doRXCInt) {
				controller.SetPending(InterruptController.InterruptVectors.USART_RX);
			}

			if (allowTXCInt && doTXCInt) {
				controller.SetPending(InterruptController.InterruptVectors.USART_TX);
			}

			if (allowUDRInt && doUDRInt) {
				controller.SetPending(InterruptController.InterruptVectors.USART_UDRE);
			}
		}

		/// <summary>
		/// Restores power-on defaults without raising EnabledChanged or BaudRateChanged. The
		/// receive queue and PRUSART0 are left as they are.
		/// </summary>
		public override void Reset()
		{
			UCSR0A = 1 << UDRE0; // Hardware, always has room for more data...
			UCSR0B = 0;
			UCSR0C = (1 << UCSZ01) | (1 << UCSZ00);

			UBRR0L = 0;
			UBRR0H = 0;

			// Needed because the UCSR0B setter does not touch these flags.
			allowRXCInt = false;
			allowTXCInt = false;
			allowUDRInt = false;
			doRXCInt = false;
			doTXCInt = false;
			doUDRInt = true;
			// Forgets any bytes still waiting for DataSent.
			UDRBufferSize = 0;

			((CPUClock)this.clockSource.getClock(ClockSource.Clocks.clkCPU)).tickEvent -= new AbstractClock.Tick(Tick);
			((CPUClock)this.clockSource.getClock(ClockSource.Clocks.clkCPU)).tickEvent += new AbstractClock.Tick(Tick);
		}

		/// <summary>
		/// Locked because the queue producers and ReceiveByte change RXC0 under the same lock.
		/// </summary>
		private bool UCSR0A_RXC0Read() { lock(this) { return UCSR0A_RXC0; } }
		private bool UCSR0A_TXC0Read() { return UCSR0A_TXC0; }
		/// <summary>
		/// Writing 0 is ignored. Only a 1 changes TXC0, clearing it and the TX-complete
		/// interrupt request.
		/// </summary>
		private void UCSR0A_TXC0Write(bool content) { if (content) { UCSR0A_TXC0 = false; doTXCInt = false; } }
		private bool UCSR0A_UDRE0Read() { return UCSR0A_UDRE0; }
		private bool UCSR0A_FE0Read() { return UCSR0A_FE0; }
		private bool UCSR0A_DOR0Read() { return UCSR0A_DOR0; }
		private bool UCSR0A_UPE0Read() { return UCSR0A_UPE0; }
		private bool UCSR0A_U2X0Read() { return UCSR0A_U2X0; }
		private void UCSR0A_U2X0Write(bool content) { UCSR0A_U2X0 = content; }
		private bool UCSR0A_MPCM0Read() { return UCSR0A_MPCM0; }
		private void UCSR0A_MPCM0Write(bool content) { UCSR0A_MPCM0 = content; }

		private bool UCSR0B_RXCIE0Read() { return UCSR0B_RXCIE0; }
		/// <summary>
		/// Each enable-bit write also sets the matching allow flag that Tick checks.
		/// </summary>
		private void UCSR0B_RXCIE0Write(bool value) { UCSR0B_RXCIE0 = value; allowRXCInt = value; }
		private bool UCSR0B_TXCIE0Read() { return UCSR0B_TXCIE0; }
		private void UCSR0B_TXCIE0Write(bool value) { UCSR0B_TXCIE0 = value; allowTXCInt = value; }
		private bool UCSR0B_UDRIE0Read() { return UCSR0B_UDRIE0; }
		private void UCSR0B_UDRIE0Write(bool value) { UCSR0B_UDRIE0 = value; allowUDRInt = value; }
		private bool UCSR0B_RXEN0Read() { return UCSR0B_RXEN0; }
		/// <summary>
		/// Disabling always clears RXC0 and its request. Enabling sets them again when bytes are
		/// already queued.
		/// </summary>
		private void UCSR0B_RXEN0Write(bool value)
		{
			UCSR0B_RXEN0 = value; 

			UCSR0A_RXC0 = false; //not needed could just return the stored value (p.176)
			doRXCInt = false;

			lock (this) {
				if (value && _injectedData.Count != 0) {
					UCSR0A_RXC0 = true;
					doRXCInt = true;
				}
			}

			// Raised after the flags are updated, carrying both enable bits.
			USARTEnableEventArgs args = new USARTEnableEventArgs(UCSR0B_TXEN0, UCSR0B_RXEN0);
			if (EnabledChanged != null)
				EnabledChanged(this, args);
		}

		private bool UCSR0B_TXEN0Read() { return UCSR0B_TXEN0; }
		/// <summary>
		/// Stores the bit either way and raises EnabledChanged. Queued receive data and the buffer
		/// count are untouched.
		/// </summary>
		private void UCSR0B_TXEN0Write(bool value) 
		{
			if (value) {
				UCSR0B_TXEN0 = value;
			}
			else {
				UCSR0B_TXEN0 = false;
			}

			USARTEnableEventArgs args = new USARTEnableEventArgs(UCSR0B_TXEN0, UCSR0B_RXEN0);
			if (EnabledChanged != null)
				EnabledChanged(this, args);
		}

		private bool UCSR0B_UCSZ02Read() { return UCSR0B_UCSZ02; }
		private void UCSR0B_UCSZ02Write(bool value) { UCSR0B_UCSZ02 = value; }
		/// <summary>
		/// In 9-bit frames this read is what consumes the next byte into UDR.
		/// </summary>
		private bool UCSR0B_RXB80Read() { if (getNumDataBits() == 9) { ReceiveByte(); } return UCSR0B_RXB80; }
		private bool UCSR0B_TXB80Read() { return UCSR0B_TXB80; }
		private void UCSR0B_TXB80Write(bool value) { UCSR0B_TXB80 = value; }

		private byte UCSR0CRead() { return UCSR0C; }
		/// <summary>
		/// Writing UCSR0C immediately changes the frame size that getNumDataBits reports.
		/// </summary>
		private void UCSR0CWrite(byte content) { UCSR0C = content; }

		private byte UBRR0LRead() { return UBRR0L; }
		/// <summary>
		/// Each half raises BaudRateChanged, so writing both bytes reports an intermediate rate
		/// after the first write.
		/// </summary>
		private void UBRR0LWrite(byte content)
		{
			UBRR0L = content;
			if (BaudRateChanged != null)
				BaudRateChanged(this, new BaudRateChangedEventArgs(BaudRate));
		}

		private byte UBRR0HRead() { return UBRR0H; }
		private void UBRR0HWrite(byte content)
		{
			UBRR0H = content;
			if (BaudRateChanged != null)
				BaudRateChanged(this, new BaudRateChangedEventArgs(BaudRate));
		}

		private bool PRUSART0Read() { return PRR_PRUSART0; }
		private void PRUSART0Write(bool content)
		{
			PRR_PRUSART0 = content;
			// Clearing PRUSART0 keeps Tick subscribed, with a single subscription. Setting it
			// unsubscribes, which stops all USART interrupt requests until the bit is cleared again or
			// Reset runs.
			if (!content) {
				((CPUClock)this.clockSource.getClock(ClockSource.Clocks.clkCPU)).tickEvent -= new AbstractClock.Tick(Tick);
				((CPUClock)this.clockSource.getClock(ClockSource.Clocks.clkCPU)).tickEvent += new AbstractClock.Tick(Tick);
			}
			else {
				((CPUClock)this.clockSource.getClock(ClockSource.Clocks.clkCPU)).tickEvent -= new AbstractClock.Tick(Tick);
			}
		}

		/// <summary>
		/// The index is UCSZ01:UCSZ00 (0 to 3) plus 4 when UCSZ02 is set. Example: the default
		/// UCSR0C of 0x06 gives index 3, which is 8 bits. Adding UCSZ02 gives index 7, which is 9
		/// bits, and indices 4 to 6 give 5 bits.
		/// </summary>
		private int getNumDataBits()
		{ // This method implements this chart on table (pp.177-178)
			return databitValues[((UCSR0C >> 1) & 3) + (UCSR0B & 4)]; //target bit values = (UCSZ0)=sm[((UCSR0C >> 1) & 3), (UCSZ02)=sm[(UCSR0B & 4)]
		}

		// IDataListener functions
		public byte dataArrived(byte arrived, object source)
		{
			// Only a byte arriving at an empty queue sets RXC0 and the receive request; a byte
			// arriving behind others leaves them as they are. The return value is always zero.
			lock(this) {
				if (_injectedData.Count == 0) {
					_injectedData.Enqueue(arrived);
					UCSR0A_RXC0 = true;
					doRXCInt = true;
				}
				else {
					_injectedData.Enqueue(arrived);
				}
			}

			return 0x00;
		}

		public void dataSent(int bufferSize) { throw new NotImplementedException(); }

		// IopenBELNONORExec Functions not used
		public void writeSystemOut(string out_Renamed) { throw new NotImplementedException(); }
		public void writeSystemOut(int b) { throw new NotImplementedException(); }
		public void writeWebResponse(string out_Renamed) { throw new NotImplementedException(); }
		public void playTone(int frequency) { throw new NotImplementedException(); }

		public void clear() { }

		/// <summary>
		/// Each char is truncated to its low byte and fed through dataArrived with a null source. A
		/// null string is ignored.
		/// </summary>
		public void writeStdIn(string dataToRecieve) { if (dataToRecieve != null) { foreach (char c in dataToRecieve) { dataArrived((byte)c, null); } } }
		public void writeStdOut(string dataToSend) { throw new NotImplementedException(); }
		public void addStdInListener(IopenBELNONORExec listener) { throw new NotImplementedException(); }
		public void addStdOutListener(IopenBELNONORExec listener) { throw new NotImplementedException(); }
		public void RemoveStdOutListener(IopenBELNONORExec listener) { throw new NotImplementedException(); }
	}
	
	/// <summary>
	/// sent starts false. A DataSend handler sets it to true to report immediate transmission;
	/// otherwise SendByte treats the byte as buffered.
	/// </summary>
	public class USARTSendEventArgs : EventArgs
	{
		public bool sent { get; set; }
		public string data { get; private set; }

		public USARTSendEventArgs(string data)
		{
			this.data = data;
		}
	}

	public class USARTEnableEventArgs : EventArgs
	{
		public bool RX { get; set; }
		public bool TX { get; set; }
		
		/// <summary>
		/// Parameters come tx first and rx second, matching the calls in the enable-bit handlers.
		/// </summary>
		public USARTEnableEventArgs(bool tx, bool rx)
		{
			RX = rx;
			TX = tx;
		}
	}

	public class BaudRateChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The rate as computed at the moment of the register write.
		/// </summary>
		public uint BaudRate { get; private set; }

		public BaudRateChangedEventArgs(uint rate)
		{
			BaudRate = rate;
		}
	}
}
