/*
 * Simulates a PIC serial port on top of a UART object. Writes to RCSTA and TXSTA unpack each
 * control bit into a bool field, attach or release the wired RX and TX pins, and register or
 * unregister the peripheral. TXREG sends a byte at once when the shift register is free, or holds
 * it in a one-byte buffer that dataSent sends later. Received bytes come in through dataArrived
 * and are read through the RCREG indexer. setPins creates the UART, so it must run before any
 * SPBRG or TXREG write, since both use it unconditionally.
 */
using System;
using System.Collections;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using System.Windows.Forms;
using com.solvaria.sim.components.peripherals;

namespace belnonor.componentImpl.PICMICROS {
	// USART - Universal Synchronous Asynchronous Port Class

	internal class USART : Peripheral, IDataListener {

		// USART port bits - AND (&) against port to unset, OR (|) against port to set
		private const short RCIF = 5;
		private const short RCIE = 5;
		private const short TXIE = 4;
		/// <summary>
		/// Bit positions inside TXSTA and, from SPEN down, RCSTA; the setters read them with
		/// testBit and buildRegister packs them back in the same order.
		/// </summary>
		private const short CSRC = 7;
		private const short TX9 = 6;
		private const short TXEN = 5;
		private const short SYNC = 4;
		private const short BRGH = 2;
		private const short TRMT = 1;
		private const short TX9D = 0;
		private const short SPEN = 7;
		private const short RX9 = 6;
		private const short SREN = 5;
		private const short CREN = 4;
		private const short ADDEN = 3;
		private const short FERR = 2;
		private const short OERR = 1;
		private const short RX9D = 0;

		// configuration
		public int SPBRG {
			get { return mySPBRG; }
			// Every write restarts the baud generator, which also raises TXIF and marks the shift
			// register free, even if the value is unchanged.
			set {
				mySPBRG = value;
				resetBaudGenerator(value);
			}
		}

		public int RCSTA {
			get { 
				// SPEN lands in bit 7 and RX9D in bit 0, so SPEN plus CREN reads back as
				// 128+16=144.
				return buildRegister(mySPEN_SerialPortEnabled, myRX9_9BitReceiveEnable, mySREN_SingleReceiveEnable, myCREN_ContinuousReceiveEnable,
					myADDEN_AddressDetectEnable, myFERR_FramingError, myOERR_OverrunError, myRX9_9thBitofReceivedData);
			}
			set {
				this.myWaitingForStartBitFallingEdge = true;
				this.mySPEN_SerialPortEnabled = picNumeric.testBit(value, SPEN);
				this.myRX9_9BitReceiveEnable = picNumeric.testBit(value, RX9);
				this.mySREN_SingleReceiveEnable = picNumeric.testBit(value, SREN);
				this.myCREN_ContinuousReceiveEnable = picNumeric.testBit(value, CREN);
				this.myADDEN_AddressDetectEnable = picNumeric.testBit(value, ADDEN);
				this.myFERR_FramingError = picNumeric.testBit(value, FERR);
				this.myOERR_OverrunError = picNumeric.testBit(value, OERR);
				this.myRX9_9thBitofReceivedData = picNumeric.testBit(value, RX9D);
				// Until setPins supplies an RC pin, only the flag fields change.
				if (myWiredRCPin != null) {
					// Receiving needs the port enabled plus continuous or single receive; this
					// device then becomes a voltage sink on the RC pin, registered only once, and
					// the UART takes that pin as its input.
					if (mySPEN_SerialPortEnabled && (myCREN_ContinuousReceiveEnable || mySREN_SingleReceiveEnable)) {
						if (!myWiredRCPin.isARegisteredVoltageSink(myParent)) {
							myWiredRCPin.RegisterAsVoltageSink(myParent);
						}
						myUART.RXPin = myWiredRCPin;
						registerPeripheral();				
					} else {
						// The peripheral is unregistered only if the transmitter is also off, so
						// turning off receive does not stop a running transmit.
						if (myWiredRCPin.isARegisteredVoltageSink(myParent)) {
							myWiredRCPin.UnRegisterAsVoltageSink(myParent);
						}
						myUART.RXPin = null;
						if (!myTXEN_TransmitterEnabled) {
							unRegisterPeripheral();
						}
					}
				}
			}
		}

		public bool isTXPinOverridden {
			get { 
				return myTXEN_TransmitterEnabled;
			}
		}

		public int TXSTA {
			get { 
				return buildRegister(myCSRC, myTX9, myTXEN_TransmitterEnabled, mySYNC_SynchronousMode, false, myBRGH_HighBaudRateMode, myTRMT_TSRAvailable, myTXD);
			}
			set {
				this.myCSRC = picNumeric.testBit(value, CSRC);
				this.myTX9 = picNumeric.testBit(value, TX9);
				bool lastTXEN_TransmitterEnabled = myTXEN_TransmitterEnabled;
				this.myTXEN_TransmitterEnabled = picNumeric.testBit(value, TXEN);
				// TXIF rises only when TXEN goes from off to on, so rewriting TXSTA with TXEN
				// already set leaves a cleared TXIF cleared.
				if (myTXEN_TransmitterEnabled) {
					if (!lastTXEN_TransmitterEnabled) {
						setTXIF(true);
					}
				}
				this.mySYNC_SynchronousMode = picNumeric.testBit(value, SYNC);
				this.myBRGH_HighBaudRateMode = picNumeric.testBit(value, BRGH);
				this.myTXD = picNumeric.testBit(value, TX9D);
				// modify the baud rate generator - this might lead to problems where the code sets TXSTA = x and then SPBRG = y Because we have updated the baud at the time we set TXSTA
				if (baudGeneratorSteps != this.computeBaudSteps(ref myBaudX)) { resetBaudGenerator(myBaudX);}

				if (myWiredTXPin != null) {
					if (myTXEN_TransmitterEnabled) {
						if (!myWiredTXPin.isARegisteredVoltageSource(myParent)) {
							myWiredTXPin.RegisterAsVoltageSource(myParent, 1d);
						}
						myUART.TXPin = myWiredTXPin;
						registerPeripheral();
					} else {
						if (myWiredTXPin.isARegisteredVoltageSource(myParent)) {
							myWiredTXPin.UnRegisterAsVoltageSource(myParent);
						}
						myUART.TXPin = null;
						if (!(mySPEN_SerialPortEnabled && (myCREN_ContinuousReceiveEnable || mySREN_SingleReceiveEnable))) {
							unRegisterPeripheral();
						}
					}
				}
			}
		}

		/// <summary>
		/// UART listener callback, hooked up in setPins, fired when a byte finishes; a buffered
		/// byte is sent next and TXIF rises to show the slot is free again, otherwise the shift
		/// register is marked free.
		/// </summary>
		public void dataSent(int bufferSize) {
			
			if (TXBufferFull) {
				TXBufferFull = false;
				myUART.WriteByte(myTXREG);
				myTRMT_TSRAvailable = false;
				setTXIF(true);
			} else {
				myTRMT_TSRAvailable = true;
			}
		}
	
		public int TXREG {
			get { 
				return myTXREG;
			}
			set {
				// With the shift register free the byte goes out now; if it is busy but TXIF is
				// set, the byte waits in the slot and TXIF drops until dataSent sends it; if the
				// slot is already full, the value is not stored and a debug assertion fires.
				if (myTRMT_TSRAvailable) {
					myTXREG = value;
					myTRMT_TSRAvailable = false;
					myUART.WriteByte(value);
					// TXIF rises at once because the holding slot is still empty, so a second byte
					// can be queued while the first shifts out.
					setTXIF(true);
					changelistener.notifyVoltageChanged((IOpenBELNONORVoltage) this);
				} else {
					if (getTXIF()) {
						TXBufferFull = true;
						myTXREG = value;
						setTXIF(false);
						changelistener.notifyVoltageChanged((IOpenBELNONORVoltage) this);
					} else {
						bool assertCondition = false;
						object assertMessage = "Transmitting on a non empty buffer";
						picMod.Debug_Assert(ref assertCondition, ref assertMessage);
					}
				}
			}
		}

		/// <summary>
		/// Reads as RCREG; true consumes the byte, false only peeks, and an empty queue (pointer
		/// -1) gives 0.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("RCREG")]
		public int this[bool destructive] {
			get { 
				// Always reads slot 0; a destructive read moves the next byte forward, lowers the
				// count and clears RCIF once the queue is empty.
				if (myRCPointer >= 0) {
					int result = myRCREG[0];
					if (destructive) {
						// With 0x41 then 0x42 queued, the first read returns 0x41 and moves 0x42
						// to slot 0 (pointer 1 to 0); the next returns 0x42 and, with the pointer
						// at -1, clears RCIF.
						myRCREG[0] = myRCREG[1];
						myRCPointer -= 1;
						if (myRCPointer == -1) {
							setRCIF(false);
						}
					}
					return result;
				} else {
					return 0;
				}
			}
		}

		// private variable
		// interrupt control
		belnonor.componentImpl.PICMICROS.interruptControl.InterruptLogic myInterruptLogic;

		/// <summary>
		/// Channel 1 uses the TXIF and RCIF flags; any other channel value uses TX2IF and RC2IF.
		/// </summary>
		private void setTXIF(bool flag) {
			if (myCHannel == 1) {
				myInterruptLogic.TXIF = flag;
			} else {
				myInterruptLogic.TX2IF = flag;
			}
		}

		private bool getTXIF() {
			if (myCHannel == 1) {
				return myInterruptLogic.TXIF;
			} else {
				return myInterruptLogic.TX2IF;
			}
		}

		private void setRCIF(bool flag) {
			if (myCHannel == 1) {
				myInterruptLogic.RCIF = flag;
			} else {
				myInterruptLogic.RC2IF = flag;
			}
		}

		private bool getRXIF() {
			if (myCHannel == 1) {
				return myInterruptLogic.RCIF;
			} else {
				return myInterruptLogic.RC2IF;
			}
		}

		// can disabled for performance
		public bool isEnabled() { 
			return true;
		}

		private bool isHighSpeedMode(ref picRAM ram) {
			return picNumeric.testBit(ram.readRAM(TXSTA), BRGH);
		}

		// baud generator
		public void resetBaudGenerator(int x) {
			// Stores SPBRG so a later TXSTA write can recompute steps. SPBRG 25 at low speed gives
			// 416 steps and a mid-bit sample step of 208. The UART bit period is steps times the
			// clock period.
			myBaudX = x;
			this.baudGeneratorSteps = this.computeBaudSteps(ref x);
			this.currentBaudStep = this.baudGeneratorSteps;
			this.baudSampleStep = (int) Math.Round(((double) this.baudGeneratorSteps / 2d));
			setTXIF(true);
			myTRMT_TSRAvailable = true;
			myUART.BitPeriod = baudGeneratorSteps * clockPeriod;
		}

		/// <summary>
		/// Async high speed takes 4 clock periods per count and low speed 16, over SPBRG+1 counts,
		/// so SPBRG 0 gives 4 or 16.
		/// </summary>
		private int computeBaudSteps(ref int x) {
			if (mySYNC_SynchronousMode) {
				// Synchronous Mode
				bool assertCondition = true;
				object assertMessage = null;
				if (this.myBRGH_HighBaudRateMode) {
					picMod.Debug_Assert(ref assertCondition, ref assertMessage);
				} else {
					picMod.Debug_Assert(ref assertCondition, ref assertMessage);
				}
				return 0;
			} else if (myBRGH_HighBaudRateMode) {
				// Asynchronous High-Speed Mode
				return 4 * (x + 1);
			} else {
				// Asynchronous Low-Speed Mode
				return 16 * (x + 1);
			}
		}

		/// <summary>
		/// Pointer moves -1 to 0 to 1; with both slots full the new byte is dropped and OERR set,
		/// seen as RCSTA bit 1.
		/// </summary>
		private void setRCREG(int regValue, bool Bit9, bool FrameError) {
			if (myRCPointer == 1) {
				myOERR_OverrunError = true;
			} else {
				myRCPointer += 1;
				myRCREG[myRCPointer] = regValue;
				setRCIF(true);
			}
		}

		private int buildRegister(bool b7, bool b6, bool b5, bool b4, bool b3, bool b2, bool b1, bool b0) {
			int result = 0;
			if (b7) { result += 128; }
			if (b6) { result += 64; }
			if (b5) { result += 32; }
			if (b4) { result += 16; }
			if (b3) { result += 8; }
			if (b2) { result += 4; }
			if (b1) { result += 2; }
			if (b0) { result += 1; }
			return result;
		}

		public int CCPPortCOverrideTris(int trisValue) {
			// While transmitting, bit 6 of the TRIS value is cleared, so 0xFF becomes 0xBF.
			if (myTXEN_TransmitterEnabled) {
				return trisValue & 0xbf; // (trisValue & 191)
			} else {
				return trisValue;
			}
		}

		public int CCPPortCOverride(int cport, int overrideBit) {
			if (myTXEN_TransmitterEnabled) {
				return cport;
			} else {
				return cport;
			}
		}

	// new code
		public override void sweep(double elapsedTime) {
			myUART.sweepPins(elapsedTime);
		}

		public override double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo) {
			return myUART.Step(stepTime);
		}

		public override double getNextChange(double elapsedTime) {
			return myUART.getNextChange(elapsedTime);
		}

		// new methods
		public byte dataArrived(byte arrived, object source) {
			// Each received byte is queued with no ninth bit and no framing error, and the method
			// returns 0.
			setRCREG(arrived,false, false);
			return 0;
		}

		// private variables
		private int baudGeneratorSteps;
		private int baudSampleStep;
		private bool baudSample;
		private bool myWaitingForStartBitFallingEdge;
		private int currentBaudStep;

		private int myBaudX;

		private double myTimeStep;
		private bool myIsAsynchronous;
		private bool myIsHighSpeed;

		private int myTXREG;
		private int mySPBRG;
		/// <summary>
		/// Receive queue; myRCPointer indexes the newest byte and is -1 when empty.
		/// </summary>
		private int[] myRCREG = new int[2];
		private int myRCPointer;

		private bool myCSRC;
		private bool myTX9;
		private bool myTXEN_TransmitterEnabled;
		private bool mySYNC_SynchronousMode;
		private bool myBRGH_HighBaudRateMode;
		private bool myTRMT_TSRAvailable = true;
		private bool myTXD;
		private bool mySPEN_SerialPortEnabled;
		private bool myRX9_9BitReceiveEnable;
		private bool mySREN_SingleReceiveEnable;
		private bool myCREN_ContinuousReceiveEnable;
		private bool myADDEN_AddressDetectEnable;
		private bool myFERR_FramingError;
		private bool myOERR_OverrunError;
		private bool myRX9_9thBitofReceivedData;


		// belnonor com
		private IopenBELNONORInterface myParent;
		private int myCHannel;

		private OpenBELNONORStepInfoImpl myStepInfo = new OpenBELNONORStepInfoImpl();
		private UART myUART;
		bool TXBufferFull;

		private IOpenBELNONORVoltage myWiredRCPin;
		private IOpenBELNONORVoltage myWiredTXPin;

		public USART(DeviceSim device, System.Collections.ArrayList peripherals, IOpenBELNONORVoltageChangeListener listener, 
			belnonor.componentImpl.PICMICROS.interruptControl.InterruptLogic interrupt, double clockPeriod) : base(device) {
			// component configuration
			this.changelistener = listener;			
			myRCPointer = -1;
			myTRMT_TSRAvailable = true;
			myInterruptLogic = interrupt;
		}

		// new functions

		public void setPins(ref IOpenBELNONORVoltage RCPin, ref IOpenBELNONORVoltage TXPin, ref IopenBELNONORInterface parent, ref int channel, ref belnonor.componentImpl.PICMICROS.interruptControl.InterruptLogic logic) {
			// A new UART is created on each call, so pins handed to an earlier UART by the
			// register setters are not carried over.
			this.myWiredRCPin = RCPin;
			this.myWiredTXPin = TXPin;
			this.myParent = parent;
			this.myCHannel = channel;
			
			myUART = new UART(true, false);
			myUART.setListener(this);
		}

	}
}
