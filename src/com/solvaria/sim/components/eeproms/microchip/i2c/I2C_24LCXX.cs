/*
 * Simulates a serial EEPROM on an I2C bus, with the byte array myEEPROM as its memory. The Device
 * setter sizes and names that memory once, from the constructor's device number. wirePins fetches
 * the pins and, when the required ones are present, registers the component as a sink and sets
 * isWired; sweepPins does nothing until that flag is set. On each sweep the bus address comes from
 * the A0–A2 pins. A matching master write moves the shared mAddress pointer and stores bytes, and
 * a matching master read replies from that pointer.
 */
namespace com.solvaria.sim.components.eeproms.microchip.i2c
{
using System;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using com.solvaria.svg;
using com.solvaria.svg.events;
using com.solvaria;
using com.solvaria.svg.utils;
using com.solvaria.interfaces;



[ComVisible(true)]

public class I2C_24LCXX : OpenBELNONORComponent
{

	public const int EEPROM24LCXX_A0 = 1;
	public const int EEPROM24LCXX_A1 = 2;
	public const int EEPROM24LCXX_A2 = 3;
	public const int EEPROM24LCXX_SDA = 5;
	public const int EEPROM24LCXX_SCL = 6;
	public const int EEPROM24LCXX_WP = 7;

	private const int LC46 = 0;
	private const int LC56 = 1;
	private const int LC66 = 2;
	private const int LC76 = 3;
	private const int LC86 = 4;
	private const int LC256 = 5;


	private IOpenBELNONORVoltage mA0;
	private IOpenBELNONORVoltage mA1;
	private IOpenBELNONORVoltage mA2;
	private IOpenBELNONORVoltage mWP;
	private IOpenBELNONORVoltage mSDA;
	private IOpenBELNONORVoltage mSCL;

	private bool isWired = false;

	/// <summary>
	/// The constructor always runs the Device setter, which replaces this initial size and the
	/// 512-byte array below, so sweepPins never sees these values.
	/// </summary>
	private int EEPROM_SIZE_BYTES = 64;
	private byte[] myEEPROM = new byte[512];
	private string myDeviceName;

	private int MODE_MSB = 0;
	/// <summary>
	/// Memory pointer shared by writes and reads. It persists between sweeps, so a read continues
	/// from the address set by the last write.
	/// </summary>
	private int mAddress = 0;
	private int deviceId;

	public override int PinCount {
		get {
			return 8;
		}
	}





	/// <summary>
	/// Device number 46 falls to the default branch of the Device setter, giving a 128-byte part.
	/// </summary>
	public I2C_24LCXX() : this(46)
	{
	}

	public I2C_24LCXX(int device)
	{
		deviceId = device;
		this.Device = device;
	}

	/// <summary>
	/// Any number other than 56, 66, 76, 86 or 256 selects the default 128-byte layout; the sizes
	/// for the listed numbers come from the inherited MASK_BIT_ constants.
	/// </summary>
	private int Device {
		set {
			switch (value) {
				case 76:
					EEPROM_SIZE_BYTES = MASK_BIT_10;
					myDeviceName = "93LC76";
					break;
				case 56:
					EEPROM_SIZE_BYTES = MASK_BIT_8;
					myDeviceName = "93LC56";
					break;
				case 66:
					EEPROM_SIZE_BYTES = MASK_BIT_9;
					myDeviceName = "93LC66";
					break;
				case 86:
					EEPROM_SIZE_BYTES = MASK_BIT_11;
					myDeviceName = "93LC86";
					break;
				case 256:
					EEPROM_SIZE_BYTES = MASK_BIT_15;
					myDeviceName = "24LC256";
					break;
				default:
					EEPROM_SIZE_BYTES = 128;
					myDeviceName = "93LC46";
					break;
			}
			// Allocating a fresh array discards anything already stored, so the device must be
			// chosen before data is written.
			myEEPROM = new byte[EEPROM_SIZE_BYTES];
		}
	}

	public override void initSVGRenderer()
	{
        SVG.createDIP(8, 3, myDeviceName, "", "A0,A1,A2,Vss,SDA,SCL,WP,Vcc", null, IsSchematic);
    }

    private bool doWiringCheck(IopenBELNONORWiringErrors errors)
    {
        if (mSCL == null) {
            errors.addCriticalError("SCL Pin not wired");
        }
        if (mSDA == null) {
            errors.addCriticalError("SDA Pin not wired");
        }
        if (mA0 == null) {
            errors.addCriticalError("A0 Pin not wired");
        }
        if (mA1 == null) {
            errors.addCriticalError("A1 Pin not wired");
        }
        if (mA2 == null) {
            errors.addCriticalError("A2 Pin not wired");
        }
        // Every missing pin is reported above before the check fails. WP is not checked and stays
        // optional.
        if ((mSCL == null) || (mSDA == null) || (mA0 == null) || (mA1 == null) || (mA2 == null)) {
            return false;
        }
        return true;
    }

    public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
    {
        mA0 = portInterface.getPin(EEPROM24LCXX_A0);        
        mA1 = portInterface.getPin(EEPROM24LCXX_A1);
        mA2 = portInterface.getPin(EEPROM24LCXX_A2);
        mWP = portInterface.getPin(EEPROM24LCXX_WP);
        mSDA = portInterface.getPin(EEPROM24LCXX_SDA);
        mSCL = portInterface.getPin(EEPROM24LCXX_SCL);

        if (doWiringCheck(errors)) {
            mA0.RegisterAsVoltageSink(this);
            mA1.RegisterAsVoltageSink(this);
            mA2.RegisterAsVoltageSink(this);
            if (mWP != null) {
                mWP.RegisterAsVoltageSink(this);
            }
            mSDA.RegisterAsVoltageSink(this);
            isWired = true;
        } else {
            isWired = false;
        }
    }

    private bool testPin(float pinVal)
    {
        return (pinVal > 0.0);
    }

    /// <summary>
    /// Base 0x50 plus one bit per high address pin (A2 = 4, A1 = 2, A0 = 1); for example, A2 and A0
    /// high give 0x55.
    /// </summary>
    private int DeviceAddress()
    {
        int deviceAddress = 0x050;
        if (mA2.isHigh()) {
            deviceAddress += 0x04;
        }
        if (mA1.isHigh()) {
            deviceAddress += 0x02;
        }
        if (mA0.isHigh()) {
            deviceAddress += 0x01;
        }
        return deviceAddress;
    }

    public override void sweepPins(double elapsedTime)
    {
        if (!isWired) {
            return;
        }

        int deviceAddress = DeviceAddress();

        if (mSDA.dataAvailable()) {
            // Only messages whose address matches the strapped address are handled.
            if (mSDA.getAddress() == deviceAddress) {

                int address = mSDA.getAddress();
                string protocol = mSDA.getProtocol();

                if (string.Equals(protocol, "I2C_MASTER_WRITE")) {
                    byte[] data = mSDA.getData();
                    if (data != null) {
                        if (data.Length >= 2) {
                            // The first two bytes are a big-endian memory address. For example,
                            // {0x01, 0x02, 0xAA, 0xBB} sets mAddress to 258, stores 0xAA and 0xBB
                            // at 258 and 259, and leaves mAddress at 260.
                            this.mAddress = (data[0] << 8) + data[1];
                            int dataLength = (data.Length - 2);
                            // A two-byte write stores nothing and only moves the pointer, which
                            // sets up a following read.
                            if (dataLength > 0) {
                                // If the payload would run past the end of memory, nothing is
                                // stored, but mAddress keeps the address just received.
                                if (mAddress + dataLength <= myEEPROM.Length) {
                                    System.Array.Copy(data, 2, myEEPROM, mAddress, dataLength);
                                    mAddress += dataLength;
                                }
                            }
                        }
                    }
                } else if (string.Equals(protocol, "I2C_MASTER_READ")) {
                    byte[] data = mSDA.getData();
                    if ((data != null) && (data.Length == 2)) {
                        // The two bytes are a big-endian byte count, read starting at mAddress.
                        // The pointer is not advanced, so repeating the read returns the same
                        // bytes, and a count that would run past the end gets no reply.
                        int dataLength = (data[0] << 8) + data[1];
                        if (mAddress + dataLength <= myEEPROM.Length) {
                            mSDA.write("I2C_SLAVE_WRITE", 0, myEEPROM, mAddress, dataLength);
                        }
                    }
                }
            }
        }
    }

    public override double step(double timeStep, IopenBELNONORStepInfo info)
    {
        return info.notifyNeverChanges();        
    }

}

}
