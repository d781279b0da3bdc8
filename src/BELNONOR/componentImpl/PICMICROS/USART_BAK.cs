using System;
using Microsoft.VisualBasic;
using belnonor.componentImpl.PICMICROS;
using belnonor.componentImpl.PICMICROS.interruptControl;
using com.solvaria.openBELNONOR;
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS
{
	/// <summary>
	/// An EUSART implementation. The EUSART can be configured in the following modes:
	/// 
	///  1) Asynchronous (full duplex) mode
	///  2) Synchronous - Master (half duplex) mode
	///  3) Synchronous - Slave (half duplex) mode
	///  
	/// The EUSART has the opnion of auto starting the baud rate generator in giving operations.
	/// 
	/// http://ww1.microchip.com/downloads/en/DeviceDoc/39637F.pdf
	/// </summary>
	internal class USART_BAK
	{
		/// <summary>
		/// Struct for implementing 3 deep receive register
		/// </summary>
		private struct ReceiveByte
		{
			public int byte_Renamed;
			public bool Bit9;
			public bool FrameError;
		}
		// Bits for the PIR1 register
		private const short RCIF = 5;

		// Bits for the PIE1 register
		private const short RCIE = 5;
		private const short TXIE = 4;

		// Bits for the TXSTA register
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

		// Baud generator locals
		private int baudGeneratorSteps;
		private int baudSampleStep;
		private bool baudSample;
		private bool myWaitingForStartBitFallingEdge;
		private int currentBaudStep;
		private int myBaudX;

		// RSR logic
		// Note: this buRSR includes all 11 bits from the RSR and start stop flags
		private bool[] RSR;
		private int bits;
		private int stopBit;
		private bool RSRFramingError;
		private bool RSR9thBit;

		// TSR logic
		private int TSRREG;

		// RCREG logic
		// this needs to be an array for the FIFO buffer that holds 2 entries. This implementation is not complete at this time
		private int[] RCREG_FIFO;
		private int myTXBitPos;
		private bool myTXBitValue;
		private bool myTransmitting;
		private int myTransmitBaudStep;
		private int myTransmitByte;

		private InterruptLogic myInterruptLogic;
		private double myTimeStep;

		// Implementation
		private bool myIsAsynchronous;
		private bool myIsHighSpeed;
		private int myTXREG;
		private int myTSR;
		private int mySPBRG;
		private ReceiveByte[] myRCREG = new ReceiveByte[2];
		private int myRCPointer;
		private bool myCSRC;
		private bool myTX9;
		private bool myTXEN_TransmitterEnabled;
		private bool mySYNC_SynchronousMode;
		private bool myBRGH_HighBaudRateMode;
		private bool myTRMT_TSRAvailable;
		private bool myTXD;
		private bool mySPEN_SerialPortEnabled;
		private bool myRX9_9BitReceiveEnable;
		private bool mySREN_SingleReceiveEnable;
		private bool myCREN_ContinuousReceiveEnable;
		private bool myADDEN_AddressDetectEnable;
		private bool myFERR_FramingError;
		private bool myOERR_OverrunError;
		private bool myRX9_9thBitofReceivedData;
		private IOpenBELNONORVoltage myRCPin;
		private IOpenBELNONORVoltage myTXPin;
		private IopenBELNONORInterface myParent;
		private int myCHannel;

		public void setInterruptLogic(ref InterruptLogic interrupt)
		{
			myInterruptLogic = interrupt;
		}
		public void setPins(ref IOpenBELNONORVoltage RCPin, ref IOpenBELNONORVoltage TXPin, ref IopenBELNONORInterface parent, ref int channel, ref InterruptLogic logic)
		{
			myRCPin = RCPin;
			myTXPin = TXPin;
			myParent = parent;
			myInterruptLogic = logic;
			myCHannel = channel;
		}

		public double timestep
		{
			set
			{
				myTimeStep = value;
			}
		}

		/// <summary>
		/// Method called by SerialPort implementation to get the serial port value
		/// </summary>
		public int SPBRG
		{
			set
			{
				mySPBRG = value;
				resetBaudGenerator(ref value);
			}
			get
			{
				return mySPBRG;
			}
		}

		/// <summary>
		/// Method called by SerialPort implementer to get the receive register values
		/// </summary>
		public int RCSTA
		{
			set
			{
				myWaitingForStartBitFallingEdge = true;
				mySPEN_SerialPortEnabled = picNumeric.testBit(value, SPEN);
				myRX9_9BitReceiveEnable = picNumeric.testBit(value, RX9);
				// stopBit is the RSR index where incoming bits enter: 9 for 8-bit frames, 10 for
				// 9-bit frames.
				if (myRX9_9BitReceiveEnable)
				{
					stopBit = 10;
				}
				else
				{
					stopBit = 9;
				}
				mySREN_SingleReceiveEnable = picNumeric.testBit(value, SREN);
				myCREN_ContinuousReceiveEnable = picNumeric.testBit(value, CREN);
				myADDEN_AddressDetectEnable = picNumeric.testBit(value, ADDEN);
				myFERR_FramingError = picNumeric.testBit(value, FERR);
				myOERR_OverrunError = picNumeric.testBit(value, OERR);
				myRX9_9thBitofReceivedData = picNumeric.testBit(value, RX9D);
				if (myRCPin != null)
				{
					myRCPin.UnRegisterAsVoltageSink(myParent);
					// The RC pin is unregistered first so it is never registered twice. It is
					// registered again only when the port is enabled and some receive mode is on.
					if (mySPEN_SerialPortEnabled && (myCREN_ContinuousReceiveEnable || mySREN_SingleReceiveEnable))
					{
						myRCPin.RegisterAsVoltageSink(myParent);
					}
				}
			}
			get
			{
				return buildRegister(mySPEN_SerialPortEnabled, myRX9_9BitReceiveEnable, mySREN_SingleReceiveEnable, myCREN_ContinuousReceiveEnable, myADDEN_AddressDetectEnable, myFERR_FramingError, myOERR_OverrunError, myRX9_9thBitofReceivedData);
			}
		}

		/// <summary>
		/// Method called by SerialPort implementer to determin if it can simulate RS232 over the TX pin
		/// </summary>
		public bool isTXPinOverridden
		{
			get
			{
				return myTXEN_TransmitterEnabled;
			}
		}

		/// <summary>
		/// Method called by SerialPort implementation to read and write the TX register (sta)
		/// </summary>
		public int TXSTA
		{
			set
			{
				bool oldTXEN;
				myCSRC = picNumeric.testBit(value, CSRC);
				myTX9 = picNumeric.testBit(value, TX9);
				oldTXEN = myTXEN_TransmitterEnabled;
				myTXEN_TransmitterEnabled = picNumeric.testBit(value, TXEN);
				// TXIF is raised only when transmission goes from disabled to enabled. The pin is
				// driven to the idle high level.
				if (myTXEN_TransmitterEnabled)
				{
					if (!oldTXEN)
					{
						setTXIF(true);
					}
					setTX(true);
					myTXBitValue = true;
				}
				mySYNC_SynchronousMode = picNumeric.testBit(value, SYNC);
				myBRGH_HighBaudRateMode = picNumeric.testBit(value, BRGH);
				myTXD = picNumeric.testBit(value, TX9D);
				// The baud divider depends on the SYNC and BRGH bits, so the generator is rebuilt
				// with the last SPBRG value whenever the step count changes.
				if (baudGeneratorSteps != computeBaudSteps(ref myBaudX))
				{
					resetBaudGenerator(ref myBaudX);
				}
				if (myTXPin != null)
				{
					myTXPin.UnRegisterAsVoltageSource(myParent);
					if (myTXEN_TransmitterEnabled)
					{
						myTXPin.RegisterAsVoltageSource(myParent, 1d);
					}
				}
			}
			get
			{
				return buildRegister(myCSRC, myTX9, myTXEN_TransmitterEnabled, mySYNC_SynchronousMode, false, myBRGH_HighBaudRateMode, myTRMT_TSRAvailable, myTXD);
			}
		}

		/// <summary>
		/// Method called by SerialPort implementer to read/write the TX buffer
		/// </summary>
		public int TXREG
		{
			set
			{
				// If the shift register is idle, the byte starts shifting out at once. Otherwise
				// it is held only while TXIF signals a free buffer slot, and TXIF is then cleared
				// to mark that slot as taken.
				if (myTRMT_TSRAvailable)
				{
					//This is a 2 deep fifo buffer, which will initiate a transmission if the TSR register permits
					transmitByte(ref value);
				}
				else
				{
					if (getTXIF())
					{
						myTXREG = value;
						setTXIF(false);
					}
					else
					{
						Boolean tmp = false;
						object message = "Transmitting on a non empty buffer";
						picMod.Debug_Assert(ref tmp, ref message);
					}
				}
			}
			get
			{
				return myTXREG;
			}
		}

		/// <summary>
		/// Method called by SerialPort imeplementer to read the receive register
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("RCREG")]
		public int this[bool destructive]
		{
			get
			{
				int result;
				// The byte is always taken from slot 0. A destructive read moves slot 1 into slot 0
				// and lowers the pointer, and RCIF is cleared once the pointer falls back to -1. When the buffer
				// is empty the read returns 0 and leaves FERR and RX9D unchanged.
				if (myRCPointer >= 0)
				{
					result = myRCREG[0].byte_Renamed;
					myFERR_FramingError = myRCREG[0].FrameError;
					myRX9_9thBitofReceivedData = myRCREG[0].Bit9;
					if (destructive)
					{
						myRCREG[0] = myRCREG[1];
						myRCPointer--;
						if (myRCPointer == -1)
						{
							setRCIF(false);
						}
					}
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		private void setTXIF(bool flag)
		{
			if (myCHannel == 1)
			{
				myInterruptLogic.TXIF = flag;
			}
			else
			{
				myInterruptLogic.TX2IF = flag;
			}
		}

		private bool getTXIF()
		{
			bool result;
			if (myCHannel == 1)
			{
				result = myInterruptLogic.TXIF;
			}
			else
			{
				result = myInterruptLogic.TX2IF;
			}
			return result;
		}

		private void setRCIF(bool flag)
		{
			if (myCHannel == 1)
			{
				myInterruptLogic.RCIF = flag;
			}
			else
			{
				myInterruptLogic.RC2IF = flag;
			}
		}

		private bool getRXIF()
		{
			bool result;
			if (myCHannel == 1)
			{
				result = myInterruptLogic.RCIF;
			}
			else
			{
				result = myInterruptLogic.RC2IF;
			}
			return result;
		}

		/// <summary>
		/// Private method for transmitting bytes
		/// </summary>
		private void transmitByte(ref int byteval)
		{
			myTXREG = byteval;
			myTSR = byteval;
			myTRMT_TSRAvailable = false;
			myTransmitting = true;
			myTransmitByte = byteval;
			myTransmitBaudStep = 0;
			myTXBitPos = 0;
		}

		public bool isEnabled()
		{
			return true;
		}

		/// <summary>
		/// This private helper routine fills the array with all ones, which flushes the IDLE receiver
		/// </summary>
		private void flushReceiveRegister()
		{
			int i;
			for (i = 0; i <= (Information.UBound(this.RSR, 1)); i++)
			{
				this.RSR[i] = true;
			}
		}

		private bool isHighSpeedMode(ref picRAM ram)
		{
			return picNumeric.testBit(ram.readRAM(this.TXSTA), BRGH);
		}

		/// <summary>
		/// Routine resets the baud Rate genertor.
		/// </summary>
		/// <remarks>
		/// this makes life harder as I could no longer assume that the SPBRG register held a constant
		/// The time step can change as soon as I start using VB.Net. I can read the time step from
		/// BELNONOR which would keep it more relevant
		/// 
		///     no reliance on configurations, if not configured, then it shouldn't run
		/// </remarks>
		public void resetBaudGenerator(ref int x)
		{
			myBaudX = x;
			//Clock Speed/(baud * 16(X+1))
			baudGeneratorSteps = computeBaudSteps(ref x);
			currentBaudStep = baudGeneratorSteps;
			// The sample point is half a bit period. For example, 416 steps gives 208, and 25
			// steps gives Math.Round(12.5) = 12 under banker's rounding.
			baudSampleStep = (int)Math.Round((baudGeneratorSteps / 2.0));
			myTransmitBaudStep = 0;
			flushReceiveRegister();
		}

		/// <summary>
		/// This returns the number of clock calls per bit. In asynchronous mode it is 16*(x+1), or
		/// 4*(x+1) when BRGH is set; for example, x = 25 gives 416, or 104 with BRGH. Synchronous
		/// mode returns 0.
		/// </summary>
		private int computeBaudSteps(ref int x)
		{
			int result;
			if (mySYNC_SynchronousMode)
			{
				if (myBRGH_HighBaudRateMode)
				{
					Boolean tmp = true;
					object message = null;
					picMod.Debug_Assert(ref tmp, ref message);
				}
				else
				{
					Boolean tmp = true;
					object message = null;
					picMod.Debug_Assert(ref tmp, ref message);
				}
				result = 0;
			}
			else
			{
				if (myBRGH_HighBaudRateMode)
				{
					result = (4 * (x + 1));
				}
				else
				{
					result = (16 * (x + 1));
				}
			}
			return result;
		}

		private bool StartBitDetected()
		{
			return !RSR[0];
		}

		/// <summary>
		/// The shift register moves toward index 0. Only slots 0 to 9 are shifted, and the new bit
		/// goes in at stopBit, which is 9 or 10. In 8-bit mode the start bit reaches RSR[0] after
		/// ten shifts, so data bit 0 ends up in RSR[1] and the stop bit in RSR[9].
		/// </summary>
		private void RSRShiftIN(ref bool bit)
		{
			int i = 0;
			do
			{
				RSR[i] = RSR[i + 1];
				i++;
			} while (!(i == 9));
			RSR[this.stopBit] = bit;
		}

		/// <summary>
		/// RSR[1] is the least significant bit. For example, RSR[1] and RSR[3] set gives 1 + 4 = 5.
		/// The slots that were read, and slot 0, are set back to the idle high level so no stale
		/// low looks like a new start bit.
		/// </summary>
		private int getByteFromRSR()
		{
			int result;
			int i;
			result = 0;
			for (i = 1; i <= 8; i++)
			{
				if (RSR[i])
				{
					result = (int)Math.Round(result + Math.Pow(2, i - 1));
				}
				RSR[i] = true;
			}
			RSR[0] = true;
			return result;
		}

		private bool isFramingError()
		{
			return !RSR[stopBit];
		}

		/// <summary>
		/// The receive buffer holds two entries, with myRCPointer ranging from -1 (empty) to 1.
		/// When it is full, the new byte is dropped and only OERR is set. The shift register is
		/// flushed in either case.
		/// </summary>
		private void setRCREG(int regValue, bool Bit9, bool FrameError)
		{
			if (myRCPointer == 1)
			{
				myOERR_OverrunError = true;
			}
			else
			{
				myRCPointer++;
				myRCREG[myRCPointer].byte_Renamed = regValue;
				myRCREG[myRCPointer].Bit9 = Bit9;
				myRCREG[myRCPointer].FrameError = FrameError;
				setRCIF(true);
			}
			//clear the Receive Register
			flushReceiveRegister();
		}

		private int recieveNextBit(bool rcvalue)
		{
			int result;
			if (myWaitingForStartBitFallingEdge)
			{
				// The receiver stays idle until the RC pin reads low. Counting only begins on the
				// call after the pin is seen low.
				myWaitingForStartBitFallingEdge = myRCPin.isHigh();
				// if they are not equal, then the falling edge of the start bit has been received
				// all bits are sampled on the rising edge of the clock in terms of the microcontroller:
			}
			else
			{
				// The sample is refreshed on every step while the count is still at or above the
				// midpoint. After that it is held, so the value shifted in is the last level seen
				// at the middle of the bit. With 64 steps, the last sample is taken at step 32.
				currentBaudStep--;

				if (currentBaudStep >= baudSampleStep)
				{
					if (myCREN_ContinuousReceiveEnable)
					{
						baudSample = rcvalue;
					}
					else
					{
						baudSample = true;
					}
				}
			}
			result = currentBaudStep;
			return result;
		}

		/// <summary>
		/// One sample is taken per baud period. When the countdown reaches zero it is reloaded and
		/// the held sample is shifted in. A frame counts as complete once the start bit's low has
		/// moved down to RSR[0].
		/// </summary>
		private void handleReceive()
		{
			bool rcvalue;
			if (myRCPin == null)
			{
				rcvalue = false;
			}
			else
			{
				rcvalue = myRCPin.isHigh();
				if (recieveNextBit(rcvalue) == 0)
				{
					//force every value that comes in to no delay possible
					currentBaudStep = baudGeneratorSteps;
					RSRShiftIN(ref baudSample);
					if (StartBitDetected())
					{
						if (myRX9_9BitReceiveEnable)
						{
						}
						else
						{
							setRCREG(getByteFromRSR(), RSR9thBit, RSRFramingError);
							myWaitingForStartBitFallingEdge = true;
						}
					}
				}
			}
		}

		private void setTX(bool v)
		{
			if (myTXPin != null)
			{
				if (v)
				{
					myTXPin.setHigh();
				}
				else
				{
					myTXPin.setLow();
				}
			}
		}

		/// <summary>
		/// Each bit is held for baudGeneratorSteps + 1 clock calls: on reaching zero the step count
		/// is reloaded and the bit is driven, then it is decremented on the following calls.
		/// Position 0 is the start bit, 1 to 8 are data bits with the least significant bit first,
		/// and 9 to 11 are driven high, except that position 9 carries TX9D in 9-bit mode.
		/// </summary>
		private void handleTransmit()
		{
			if (myTransmitting)
			{
				if (myTransmitBaudStep == 0)
				{
					myTransmitBaudStep = baudGeneratorSteps;
					int i = myTXBitPos;
					if (i == 0)
					{
						setTX(false);
					}
					else if (i >= 1 && i <= 8)
					{
						setTX(picNumeric.testBit(myTransmitByte, myTXBitPos - 1));
					}
					else if (i >= 9 && i <= 10)
					{
						setTX(i == 9 && myTX9 ? myTXD : true);
					}
					else if (i == 11)
					{
						setTX(true);
						myTransmitting = false;
						if (getTXIF())
						{
							myTRMT_TSRAvailable = true;
						}
						else
						{
							setTXIF(true);
							// This reads myTXREG, the byte the TXREG setter buffered while the
							// shift register was busy, and restarts transmission with it. TXIF
							// stays set so the buffer slot shows as free
							// again.
							int tmp = TXREG;
							transmitByte(ref tmp); //flash out the second byte in the fifo
						}
						return;
					}
					myTXBitPos++;
				}
				else
				{
					myTransmitBaudStep--;
				}
			}
		}

		/// <summary>
		/// Public interface method drive the clock on the EUSART
		/// </summary>
		public void clock()
		{
			if (mySPEN_SerialPortEnabled)
			{
				if (myTXEN_TransmitterEnabled)
				{
					handleTransmit();
				}
				if (myCREN_ContinuousReceiveEnable)
				{
					handleReceive();
				}
			}
		}

		private int buildRegister(bool b7, bool b6, bool b5, bool b4, bool b3, bool b2, bool b1, bool b0)
		{
			int result = 0;
			if (b7)
			{
				result = result + 0x80;
			}
			if (b6)
			{
				result = result + 0x40;
			}
			if (b5)
			{
				result = result + 0x20;
			}
			if (b4)
			{
				result = result + 0x10;
			}
			if (b3)
			{
				result = result + 0x8;
			}
			if (b2)
			{
				result = result + 0x4;
			}
			if (b1)
			{
				result = result + 0x2;
			}
			if (b0)
			{
				result = result + 0x1;
			}
			return result;
		}

		private void Class_Initialize_Renamed()
		{
			this.myRCPointer = -1;
			this.myTRMT_TSRAvailable = true;
			this.myTXBitValue = true;
		}

		/// <summary>
		/// Receive starts empty (pointer -1) and the transmit shift register starts free.
		/// </summary>
		public USART_BAK()
		{
			RSR = new bool[11];
			RCREG_FIFO = new int[2];
			Class_Initialize_Renamed();
		}
		public int CCPPortCOverrideTris(int trisValue)
		{
			int result;
			if (myTXEN_TransmitterEnabled)
			{
				// The minus sign binds first, so this masks the value with 0xBF and clears bit 6.
				result = (int)(trisValue & 0xff - 0x40);
			}
			else
			{
				result = trisValue;
			}
			return result;
		}

		public int CCPPortCOverride(int cport, int overrideBit)
		{
			int result;
			if (myTXEN_TransmitterEnabled)
			{
				result = cport;
			}
			else
			{
				result = cport;
			}
			return result;
		}
	}
}
