/*
 * Simulates a 93LCx6 Microwire serial EEPROM. The constructor picks capacity and address width
 * from the device number, and wirePins binds CS, CLK, DI, DO and, for the C variant only, ORG.
 * sweepPins runs a state machine on pin edges: a CS rise calls setMode to fix word width and frame
 * sizes, a high DI on a clock rise is taken as the start bit, getInstruction shifts in opcode and
 * address bits, and ReadWriteData then moves data one bit per clock. Writes and erases set
 * myBusyFor, which step counts down; when it expires, step sets DO high if CS is high. Memory is
 * an int array with one 8- or 16-bit word per entry.
 */
using System.Runtime.InteropServices;

using com.solvaria;
using com.solvaria.interfaces;
using com.solvaria.svg.utils;

namespace com.solvaria.sim.components.eeproms.microchip.spi
{
	/// <summary>
	/// A Microchip 93LCX6 EEPROM family simulation component
	/// 93LC46 128*8bits / 64*16bits
	/// 93LC56 256*8bits / 128*16bits
	/// 93LC66 512*8bits / 256*16bits
	/// 93LC76 1024*8bits / 512*16bits
	/// 93LC86 2048*8bits / 1024*16bits
	/// 
	///  Further Information:
	///  http://www.microchip.com/1000/pline/memory/microwire/93LCXX/I/MF
	/// </summary>
    [ComVisible(true)]
	public class EE93LCX6 : OpenBELNONORComponent
	{
		/// <summary>
		/// Values of myState; sweepPins switches on them at each CLK rising edge, and CS going low
		/// returns every state except STATE_BUSY to STATE_START_BIT.
		/// </summary>
		private const int STATE_BUSY = 0x01;
		private const int STATE_READINGINSTRUCTION = 0x02;
		private const int STATE_WAITING_TRIGGER = 0x03;
		private const int STATE_WRITING_DATA_TO_EEPROM = 0x04;
		private const int STATE_START_BIT = 0x05;
		private const int STATE_READY = 0x06;
		private const int STATE_READING_DATA_FROM_EEPROM = 0x07;

		private const int LC46 = 0;
		private const int LC56 = 1;
		private const int LC66 = 2;
		private const int LC76 = 3;
		private const int LC86 = 4;

		/// <summary>
		/// Pin numbers passed to getPin in wirePins; initSVGRenderer also draws the supply pins as
		/// 5 and 8.
		/// </summary>
		public const int EEPROM93LCX6_CS = 1;
		public const int EEPROM93LCX6_CLK = 2;
		public const int EEPROM93LCX6_DI = 3;
		public const int EEPROM93LCX6_DO = 4;
		public const int EEPROM93LCX6_ORG = 6;
		
		/// <summary>
		/// Each code is the five bits above EEPROM_OPCODESHIFT: the start bit, two opcode bits and
		/// two more bits. For the commands with opcode 00, those two bits are the top address bits
		/// and tell the commands apart; start 1, opcode 00 and bits 11 give binary 10011, which is
		/// EWEN. READ, WRITE and ERASE carry real address bits there, so getInstruction masks with
		/// 0x1C before matching them.
		/// </summary>
		private const int EEPROM93LCX6_ERASE = 0x1C;	// 28
		private const int EEPROM93LCX6_READ = 0x18;	// 24
		private const int EEPROM93LCX6_WRITE = 0x14;	// 20
		private const int EEPROM93LCX6_EWEN = 0x13;	// 19
		private const int EEPROM93LCX6_ERAL = 0x12;	// 18
		private const int EEPROM93LCX6_WRAL = 0x11;	// 17
		private const int EEPROM93LCX6_EWDS = 0x10;	// 16

		/// <summary>
		/// Set by EWEN and cleared by EWDS; WRITE, WRAL, ERASE and ERAL change memory only while it
		/// is true.
		/// </summary>
		private bool myWriteEnable = false;

		/// <summary>
		/// opBits counts the frame bits still to shift in after the start bit, and myOPAddress
		/// collects start bit, opcode and address MSB first.
		/// </summary>
		private int opBits;
		private int myOPAddress;
		private int myAddress;
		/// <summary>
		/// During a write, myData collects incoming bits; during a read, it holds the word being
		/// shifted out, while mydataBits counts the bits left in the current word.
		/// </summary>
		private int myData;
		private int myInstruction;
		private int mydataBits;
		private int myState;
		/// <summary>
		/// Time left in a program or erase cycle, reduced by the time step passed to step.
		/// </summary>
		private double myBusyFor;
		private IOpenBELNONORVoltage myCS;
		private IOpenBELNONORVoltage myDI;
		private IOpenBELNONORVoltage myDO;
		private IOpenBELNONORVoltage myCLK;
		private IOpenBELNONORVoltage myORG;
		private bool isWired;
		private int ptyAddressSize;

		private int myFamilyMember;
		private string myDeviceName;
		private int MODE_MSB;
		private bool isAFamily;
		private bool isBFamily;

		/// <summary>
		/// Any number other than 56, 66, 76 or 86 takes the 93LC46 settings. ptyAddressSize is the
		/// address width that setMode uses for 8-bit words; 16-bit words get a frame one bit
		/// shorter. The name suffix is A if isAFamily is set, even when isBFamily is also set.
		/// </summary>
		private int Device
		{
			set
			{
				int newValue = value;
				{
					switch (newValue)
					{
						case 56:
							myFamilyMember = LC56;
							EEPROM_SIZE_BYTES = MASK_BIT_8;
							ptyAddressSize = 9;
							myDeviceName = "93LC56";
							break;
						case 66:
							myFamilyMember = LC66;
							EEPROM_SIZE_BYTES = MASK_BIT_9;
							myDeviceName = "93LC66";
							ptyAddressSize = 9;
							break;
						case 76:
							myFamilyMember = LC76;
							EEPROM_SIZE_BYTES = MASK_BIT_10;
							myDeviceName = "93LC76";
							ptyAddressSize = 11;
							break;
						case 86:
							myFamilyMember = LC86;
							EEPROM_SIZE_BYTES = MASK_BIT_11;
							myDeviceName = "93LC86";
							ptyAddressSize = 11;
							break;
						default:
							myFamilyMember = LC46;
							EEPROM_SIZE_BYTES = 128;
							ptyAddressSize = 7;
							myDeviceName = "93LC46";
							break;
					}
					if (isAFamily)
					{
						myDeviceName = myDeviceName + "A";
					}
					else if (isBFamily)
					{
						myDeviceName = myDeviceName + "B";
					}
					else
					{
						myDeviceName = myDeviceName + "C";
					}
				}
			}
		}

		/// <summary>
		/// Frame values used until setMode runs at the first CS rise, which overwrites all of them;
		/// EEPROM_SIZE_BYTES is replaced by the constructor's Device assignment.
		/// </summary>
		private int EEPROM_SIZE = 64;
		private int EEPROM_ADDRESSMASK = 63;
		private int EEPROM_OPADDRESSSize = 9;
		private int EEPROM_OPCODESHIFT = 5;
		private int EEPROM_DATASIZE  = 8;
		private int EEPROM_SIZE_BYTES = 64;

		public override int PinCount
		{

			get
			{
				return 8;
			}

		}

		// default is 93LC46C
		public EE93LCX6() : this(46, false, false) { }
		// EEPROM space
		int[] myEEPROM = new int[2048];

		public EE93LCX6(int device, bool a, bool b):base()
		{

			// Set the default state to start bit.

			myState = STATE_START_BIT;
			myOPAddress = 0;
			myWriteEnable = false;
			isAFamily = a;
			isBFamily = b;
			// Must come after isAFamily and isBFamily are set, because the setter reads them to
			// choose the name suffix.
			Device = device;

		}

		public override void initSVGRenderer()
		{
			PassiveChip myChip = new PassiveChip();
			// The label is myDeviceName, so the suffix shows on the chip; the last argument of
			// each addPin matches the pin number used in wirePins.
			myChip.beginSVG(myDeviceName, 1, 8, 6, 10);
			myChip.addPin("CS", 2, 2, 1);
			myChip.addPin("CK", 2, 1, 2);
			myChip.addPin("DI", 2, 3, 3);
			myChip.addPin("DO", 2, 4, 4);
			if (!isAFamily && !isBFamily)
			{
				myChip.addPin("ORG", 3, 1, 6);
			}
			myChip.addPin("VDD", 0, 0, 5);
			myChip.addPin("VCC", 0, 0, 8);
			myChip.SubmitSVG(this.SVG);
		}

		/// <summary>
		/// Checks that all required pins are wired
		/// </summary>
		/// <param name="errors"></param>
		/// <returns>True if wiring check ok, false if not ok</returns>

		private bool doWiringCheck(IopenBELNONORWiringErrors errors)
		{
			bool returnValue;
			// A and B variants have a fixed organisation, so ORG is only required for C. Each
			// missing pin is reported separately, so one call can add up to five errors.
			bool orgPresent = isAFamily || isBFamily || myORG != null;

			if (myCS == null)
			{
				errors.addCriticalError("CS Pin not wired");
			}
			if (myCLK == null)
			{
				errors.addCriticalError("CLK Pin not wired");
			}
			if (myDI == null)
			{
				errors.addCriticalError("DI Pin not wired");
			}
			if (myDO == null)
			{
				errors.addCriticalError("DO Pin not wired");
			}
			if (!orgPresent)
			{
				errors.addCriticalError("ORG Pin not wired");
			}

			if (myCS != null && myCLK != null && myDI != null && myDO != null && orgPresent)
			{
				returnValue = true;
			}
			else
			{
				returnValue = false;
			}
			return returnValue;
		}

		/// <summary>
		/// Wires the pins of the chip
		/// </summary>
		/// <param name="portInterface">interface</param>
		/// <param name="errors">errors</param>
		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{


			myCS = portInterface.getPin(EEPROM93LCX6_CS);
			myDI = portInterface.getPin(EEPROM93LCX6_DI);
			myDO = portInterface.getPin(EEPROM93LCX6_DO);
			myCLK = portInterface.getPin(EEPROM93LCX6_CLK);
			if (!isAFamily && !isBFamily)
			{
				// For A and B, myORG stays null, and setMode never reads it for those variants.
				myORG = portInterface.getPin(EEPROM93LCX6_ORG);
			}


			// On a failed check no pin is registered and isWired stays false, so sweepPins does
			// nothing and step reports that nothing changes.
			if (doWiringCheck(errors))
			{
				// This is an input pin (this device reads data from it)

				myCS.RegisterAsVoltageSink(this);
				myDI.RegisterAsVoltageSink(this);
				myCLK.RegisterAsVoltageSink(this);
				if (myORG != null)
				{
					myORG.RegisterAsVoltageSink(this);
				}

				// A bi-directional pin. This device also writes data to it

				myDO.RegisterAsVoltageSink(this);

				isWired = true;
			}
			else
			{
				isWired = false;
			}
		}

		private bool testPin(float pinVal)
		{
			// Any positive value counts as high; zero or negative counts as low.
			return pinVal > 0;
		}

		/// <summary>
		/// Reads the pins and advances the serial protocol on each clock rising edge
		/// </summary>
		/// <param name="elapsedTime"></param>
		public override void sweepPins(double elapsedTime)
		{

			if (isWired)
			{
				// CS low ends any transfer and releases DO as a source. STATE_BUSY is kept so a
				// running cycle is not lost.
				if (myCS.isLow())
				{
					if (myDO.isARegisteredVoltageSource(this))
						myDO.UnRegisterAsVoltageSource( this);
					if (myState != STATE_BUSY)
						myState = STATE_START_BIT;
				}
				else
				{
					if (myCS.RisingEdge)
					{
						// On a CS rise during a running cycle, DO is driven low and the state
						// becomes STATE_BUSY. Otherwise setMode recomputes the frame, reading ORG
						// at this moment for the C variant.
						if (myState != STATE_BUSY || myBusyFor > 0)
						{
							if (myBusyFor > 0)
							{
								myDO.RegisterAsVoltageSource(this, 0.0);
								myState = STATE_BUSY;
							}
							else
							{
								setMode();
							}
						}
					}
					// A CS rise is handled before a CLK rise in the same sweep, so the frame sizes
					// are current before the clock bit is used.
					if (myCLK.RisingEdge)
					{
						switch (myState)
						{
							// ignore anything
							case STATE_BUSY:
								break;
							// read instruction
							case STATE_READINGINSTRUCTION:
								getInstruction();
								break;
							// Wait for trigger (EWEN, EWDS)
							case STATE_WAITING_TRIGGER:
								break;
							case STATE_WRITING_DATA_TO_EEPROM: // Both Write to eeprom & Read from eeprom are
							case STATE_READING_DATA_FROM_EEPROM:// handled by ReadWriteData.
								ReadWriteData();
								break;
						        // <start bit>:
							case STATE_START_BIT:
                                // A clock with DI low is ignored here. For 93LC46 with 8-bit
                                // words, EEPROM_OPADDRESSSize is 10, so opBits becomes 9.
                                if (myDI.isHigh())
                                {
                                    opBits = EEPROM_OPADDRESSSize - 1;
                                    myOPAddress = 1;
                                    myState = STATE_READINGINSTRUCTION;
                                }
								break;
                            default:
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Counts down the busy time after a write or erase
		/// </summary>
		/// <param name="timeStep">time</param>
		/// <param name="info">info</param>
		public override double step(double timeStep, IopenBELNONORStepInfo info)
		{
			double nextchange;
			if (!isWired)
			{
				nextchange = info.notifyNeverChanges();
			}
			else
			{
				// While busy, step returns the remaining busy time so the next call lands when it
				// ends; at zero it falls through to the 0.1 idle interval.
				if (myBusyFor > 0)
				{
					myBusyFor = myBusyFor - timeStep;
					if (myBusyFor <= 0)
					{
                        if (myCS.isHigh())
                        {
                            myDO.setHigh();
                        }
						myState = STATE_START_BIT;
					}
					else
					{
						return myBusyFor;
					}
				}

				nextchange = 0.1;
			}

			return nextchange;
		}

		private void doRead()
		{
			myInstruction = EEPROM93LCX6_READ;
			mydataBits = EEPROM_DATASIZE;
			// The mask strips the start bit and opcode; for 93LC46 with 8-bit words it is 127.
			myAddress = (myOPAddress & EEPROM_ADDRESSMASK);
			myData = myEEPROM[myAddress];
			myState = STATE_READING_DATA_FROM_EEPROM;
			// DO is driven low right after the address, before ReadWriteData sets it to the first
			// data bit.
			myDO.RegisterAsVoltageSource( this, 0.0);
		}

		private void doWrite()
		{
			myInstruction = EEPROM93LCX6_WRITE;
			mydataBits = EEPROM_DATASIZE;
			myAddress = (myOPAddress & EEPROM_ADDRESSMASK);
			myData = 0;
			myState = STATE_WRITING_DATA_TO_EEPROM;
		}

		private void doWriteAll()
		{
			myInstruction = EEPROM93LCX6_WRAL;
			mydataBits = EEPROM_DATASIZE;
			// WRAL's address is never used, because ReadWriteData fills every word.
			myAddress = (myOPAddress & EEPROM_ADDRESSMASK);
			myData = 0;
			myState = STATE_WRITING_DATA_TO_EEPROM;
		}

		private void doErase()
		{
			myInstruction = EEPROM93LCX6_ERASE;
			if (myWriteEnable)
			{
				// Setting 0xFFFF gives all ones in either word width. The next CS rise then drives
				// DO low until step ends the cycle.
				myEEPROM[myOPAddress & EEPROM_ADDRESSMASK] = 0xFFFF;
				myBusyFor = 0.004f;
				myState = STATE_WAITING_TRIGGER;
			}
			else
			{
				// Without EWEN, ERASE and ERAL only return to waiting for a start bit.
				myState = STATE_START_BIT;
			}
		}

		private void doEraseAll()
		{
			if (myWriteEnable)
			{
				for(int x=0; x< EEPROM_SIZE; x++)
				{
					myEEPROM[x] = 0xFFFF;
				}
				myBusyFor = 0.008f;
				myState = STATE_WAITING_TRIGGER;
			}
			else
			{
				myState = STATE_START_BIT;
			}
		}

		private void getInstruction()
		{
			// Runs once per CLK rise in STATE_READINGINSTRUCTION; the call that shifts in the last
			// bit also decodes it.
			if (opBits > 0)
			{
				opBits = opBits - 1;
				myOPAddress = myOPAddress << 1;
				if (myDI.isHigh())
				{
					myOPAddress = myOPAddress + 1;
				}
			}
			if (opBits == 0)
			{
				// Check for WEN

				int op = (myOPAddress >> EEPROM_OPCODESHIFT);
			    // The first switch matches the four opcode-00 commands on all five bits.
			    switch (op)
			    {
			        case EEPROM93LCX6_EWDS:
			            myWriteEnable = false;
			            myState = STATE_START_BIT;
			            break;
			        case EEPROM93LCX6_WRAL:
			            doWriteAll();
			            break;
			        case EEPROM93LCX6_ERAL:
			            doEraseAll();
			            break;
			        case EEPROM93LCX6_EWEN:
			            myWriteEnable = true;
			            myState = STATE_START_BIT;
			            break;
			        default:
			            // Masking clears the two address bits, so 11001 becomes 11000, which is
			            // READ.
			            op = (myOPAddress >> EEPROM_OPCODESHIFT) & 0x1C;
			            switch (op)
			            {
			                case EEPROM93LCX6_WRITE:
			                    doWrite();
			                    break;
			                case EEPROM93LCX6_READ:
			                    doRead();
			                    break;
			                case EEPROM93LCX6_ERASE:
			                    doErase();
			                    break;
			                default:
			                    break;
			            }
			            break;
			    }
			}
		}

		private void ReadWriteData()
		{
			// The count drops before the bit is handled, so an 8-bit word completes on its eighth
			// clock.
			mydataBits = mydataBits - 1;
			switch (myInstruction)
			{
				// WRAL
				case EEPROM93LCX6_WRAL:
				{
					myData = myData << 1;
					if (myDI.isHigh())
					{
						myData = myData + 1;
					}
					if (mydataBits == 0)
					{
						if (myWriteEnable)
						{
							for(int addr = 0; addr < EEPROM_SIZE; addr ++)
							{
								myEEPROM[addr] = myData;
							}
							// WRAL's cycle is 2 × 0.008 = 0.016, twice that of ERAL.
							myBusyFor = 2*0.008f;
							myState = STATE_WAITING_TRIGGER;
						}
						else
						{
							myState = STATE_START_BIT;
						}
					}
					break;
				}
				// WRITE
				case EEPROM93LCX6_WRITE:
				{
					myData = myData << 1;
					if (myDI.isHigh())
					{
						myData = myData + 1;
					}
					if (mydataBits == 0)
					{
						if (myWriteEnable)
						{
							myEEPROM[myAddress] = myData;
							myBusyFor = 0.004f;
							myState = STATE_WAITING_TRIGGER;
						}
						else
						{
							myState = STATE_START_BIT;
						}
					}
					break;
				}
				// READ
				case EEPROM93LCX6_READ:
				{
					// Sends bit MODE_MSB (7 or 15) and shifts left, so words go out MSB first.
					// After each word the address advances and the next word is loaded, so reading
					// continues while CS stays high; past the last word no new word is loaded.
					myDO.BooleanVoltage = this.testBit(myData, MODE_MSB);
					myData = myData << 1;
					if (mydataBits == 0)
					{
						myAddress = myAddress + 1;
						if (myAddress < EEPROM_SIZE)
						{
							myData = myEEPROM[myAddress];
						}
						mydataBits = EEPROM_DATASIZE;
					}
					break;
				}
			}
		}

		private int getAddressSize(int size)
		{
			// Counts trailing zero bits: 128 halves seven times to reach 1, giving 7. size must be
			// non-zero.
			int ptyAddressSize = 0;
			// Figure out the how many bit are needed for the EEPROM address.
			while ((size & 1) == 0)
			{
				size = size >> 1;
				ptyAddressSize = ptyAddressSize + 1;
			}
			return ptyAddressSize;
		}

		private void setMode()
		{
			if (isAFamily)
			{
                // Mode B/N or BX
                MODE_MSB = 7;
				EEPROM_DATASIZE = 8;
				EEPROM_SIZE = EEPROM_SIZE_BYTES;
				EEPROM_ADDRESSMASK = EEPROM_SIZE - 1;
				// With 8-bit words the frame is start bit, two opcode bits and the address. For
				// 93LC46A: frame 10, shift 5, 128 words, mask 127.
				EEPROM_OPADDRESSSize = ptyAddressSize + 3;
				EEPROM_OPCODESHIFT = (EEPROM_OPADDRESSSize - 5);
			}
			else if (isBFamily)
			{
				//Mode A/NX
				MODE_MSB = 15;
				EEPROM_DATASIZE = 16;
				// With 16-bit words there are half as many words and one address bit fewer. For
				// 93LC46B: 64 words, mask 63, frame 9, shift 4.
				EEPROM_SIZE = (EEPROM_SIZE_BYTES >> 1);
				EEPROM_ADDRESSMASK = EEPROM_SIZE - 1;
				EEPROM_OPADDRESSSize = ptyAddressSize + 2;
				EEPROM_OPCODESHIFT = (EEPROM_OPADDRESSSize - 5);
			}
			else 
			{
				// ORG is sampled at each CS rise, so a change takes effect at the next selection.
				if (myORG.isHigh())
				{
					// Bx16
					MODE_MSB = 15;
					EEPROM_DATASIZE = 16;
					EEPROM_SIZE = (EEPROM_SIZE_BYTES >> 1);
					EEPROM_ADDRESSMASK = EEPROM_SIZE - 1;
					EEPROM_OPADDRESSSize = ptyAddressSize + 2;
					EEPROM_OPCODESHIFT = (EEPROM_OPADDRESSSize - 5);
				}
				else
				{
					// Mix8 (OR Org is floating) (data only out on falling edge)
					MODE_MSB = 7;
					EEPROM_DATASIZE = 8;
					EEPROM_SIZE = EEPROM_SIZE_BYTES;
					EEPROM_ADDRESSMASK = EEPROM_SIZE - 1;
					EEPROM_OPADDRESSSize = ptyAddressSize + 3;
					EEPROM_OPCODESHIFT = (EEPROM_OPADDRESSSize - 5);
				}
			}
		}
	}
}
