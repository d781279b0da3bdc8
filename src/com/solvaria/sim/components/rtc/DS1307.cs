using System;

using com.solvaria;
using com.solvaria.interfaces;
using com.solvaria.svg.utils;

namespace com.solvaria.sim.components.rtc
{
	/// <summary>
	/// Dallas DS1307 Real Time Clock Chip simulation (I2C)
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DS1307 : OpenBELNONORComponent
    {
        private const int ADDRESS_SECONDS = 0;
        private const int ADDRESS_MINUTES = 1;
        private const int ADDRESS_HOURS = 2;
        private const int ADDRESS_DAYOFWEEK = 3;
        private const int ADDRESS_DATE = 4;
        private const int ADDRESS_MONTH = 5;
        private const int ADDRESS_YEAR = 6;
        private const int ADDRESS_SFR = 7;

        public DS1307() : base()
        {
        }

        /// <summary>
        /// Seven-bit I2C address. sweepPins ignores any traffic for a different address.
        /// </summary>
        private const int DS1307_ADDRESS = 0x68; // 104
        private const int DS1307_SDA = 5;
        private const int DS1307_SCL = 6;
        // the EEPROM
        byte[] myEEPROM = new byte[512];
        private int EEPROM_SIZE_BYTES = 64;
        private IOpenBELNONORVoltage mSDA;
        private IOpenBELNONORVoltage mSCL;
        private bool isWired;
        private int mAddress;
        private int deviceId;
        /// <summary>
        /// Offset between the host clock and the time last written by the bus master. It is added
        /// on every read so the chip keeps ticking from the value that was set.
        /// </summary>
        private TimeSpan diff;

        /// <summary>
        /// Has a 12 or a 24 hour clock been specified?
        /// </summary>
        /// <returns>True if 24 hour mode, False if 12</returns>
        private bool Is24HourMode()
        {
            // Bit 6 of the hours register selects 12-hour mode when set.
            return ((myEEPROM[ADDRESS_HOURS] & 0x40) == 0);
        }

        /// <summary>
        /// Convert a BCD value to binary representation
        /// </summary>
        /// <param name="bcd">value to convert</param>
        /// <returns>A value which should be displayed in normal numbers</returns>
        private byte bcd2bin(int bcd)
        {
            // Packed BCD to binary. For example, 0x59 gives 10*5 + 9 = 59. Nibbles above 9 are not
            // rejected.
            return (byte)(10 * (bcd >> 4) + (bcd & 0xF));
        }

        /// <summary>
        /// Convert a number into a BCD representation
        /// </summary>
        /// <param name="bin">The value to convert</param>
        /// <returns>The value converted to BCD</returns>
        private byte bin2bcd(int bin)
        {
            // Binary to packed BCD. For example, 47 gives (4<<4) + 7 = 0x47. This is valid only
            // for 0..99.
            return (byte)(((bin / 10) << 4) + (bin % 10));
        }

        /// <summary>
        /// Refreshes registers 0..6 from host time plus diff just before a read, so the master sees
        /// a running clock. While the clock-halt bit of the seconds register is set they are left
        /// as they are, so the time stands still.
        /// </summary>
        public void synchRegisters()
        {
            if ((myEEPROM[ADDRESS_SECONDS] & 0x80) != 0)
            {
                return;
            }
            // Get the current time
            DateTime now = DateTime.Now;
            // Adjust for the diff between Core time and the DS1307 clock itself
            DateTime then = now.Add(diff);

            myEEPROM[ADDRESS_SECONDS] = bin2bcd(then.Second);
            myEEPROM[ADDRESS_MINUTES] = bin2bcd(then.Minute);
            // The 12/24 mode bit is read before the hours register is overwritten, so the mode
            // written by the master is kept.
            if (Is24HourMode())
            {
                myEEPROM[ADDRESS_HOURS] = bin2bcd(then.Hour);
            }
            else
            {
                int AMPM = 0;
                int myHour = then.Hour;
                // Maps hour 12..23 to PM and hour 0 to 12. Noon becomes 12 with the PM bit set, and
                // midnight becomes 12 with no PM bit.
                if (myHour >= 12)
                {
                    AMPM = 0x20;
                    myHour -= 12;
                }
                if (myHour == 0)
                {
                    myHour = 12;
                }

                // 0x40 = 12 hour mode bit
                // AMPM flag is bit 5
                // the rest is BCD
                myEEPROM[ADDRESS_HOURS] =
                    (byte)(0x40 + AMPM + ((myHour / 10) << 4) + (myHour % 10));
            }
            // DayOfWeek is stored as binary 0..6 with Sunday as 0.
            myEEPROM[3] = (byte)then.DayOfWeek;
            myEEPROM[4] = bin2bcd(then.Day);
            myEEPROM[5] = bin2bcd(then.Month);
            // Only the last two digits of the year are kept. GetTime assumes the 2000s.
            myEEPROM[6] = bin2bcd(then.Year % 100);
        }

        /// <summary>
        /// For 12 hour modes we need to Unencode the bytes
        /// </summary>
        /// <returns>With sensible hour</returns>
        private DateTime GetTime()
        {
            // Rebuilds a DateTime from the registers so that diff can be recomputed after a write.
            int second = bcd2bin(myEEPROM[ADDRESS_SECONDS] & 0x7F);
            int minute = bcd2bin(myEEPROM[ADDRESS_MINUTES]);
            int hour = bcd2bin(myEEPROM[ADDRESS_HOURS]);

            if (!Is24HourMode())
            {
                // In 12-hour mode the tens digit is only bit 4, because bits 5 and 6 are the PM
                // and mode flags.
                hour = 10 * ((myEEPROM[ADDRESS_HOURS] >> 4) & 0x01) + (myEEPROM[ADDRESS_HOURS] & 0x0F);
                bool PM = (myEEPROM[ADDRESS_HOURS] & 0x20) != 0;
                if (hour == 12)
                {
                    hour = 0;
                }
                if (PM)
                {
                    hour += 12;
                }
            }

            int day = bcd2bin(myEEPROM[ADDRESS_DATE]);
            int month = bcd2bin(myEEPROM[ADDRESS_MONTH]);
            int year = 2000 + bcd2bin(myEEPROM[ADDRESS_YEAR]);

            // This throws if the registers hold an impossible date, for example month 0 or day 31
            // in a 30-day month.
            return new DateTime(year, month, day, hour, minute, second);
        }

        /// <summary>
        /// Converts the component into a renderable component
        /// </summary>
        public override void initSVGRenderer()
        {
            // Eight-pin DIP outline. The pin order here matches DS1307_SDA = 5 and DS1307_SCL = 6.
            SVG.createDIP(8, 3, "DS1307", "", "X1,X2,Vbat,GND,SDA,SCL,OUT,Vcc", null, IsSchematic);
        }

        /// <summary>
        /// This method is used to check that the component is wired correctly.  Any errors are generated
        /// into an errors structure so that they can be displayed in the GUI to inform the student that the
        /// component has been configured incorrectly.
        /// </summary>
        /// <param name="errors">A place where the component can generate wiring errors.  This is passed in
        /// so that the error messages can be aggregated with other errors</param>
        /// <returns>True if wiring check ok, false if not ok</returns>

        private bool doWiringCheck(IopenBELNONORWiringErrors errors)
        {
            bool returnValue;
            if (mSCL == null)
            {
                errors.addCriticalError("SCL Pin not wired");
            }
            if (mSDA == null)
            {
                errors.addCriticalError("SDA Pin not wired");
            }

            // All missing pins are reported before returning, so the student sees every wiring
            // error at once.
            if (mSCL == null || mSDA == null)
            {
                returnValue = false;
            }
            else
            {
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Wires the pins up to the component. In this case pins 5, 6 are SDA, SCL.
        /// These pins are wired up to the port that has been instantiated on the breadboard
        /// </summary>
        /// <param name="portInterface">Used to wire the pins on the component to ports connected to other components. 
        /// This is a class that provides for that inter-connection functionality</param>
        /// <param name="errors">Sometimes a component will not be wired up correctly.  This
        /// argument is used to report wiring problems back to the breadboard/component GUI 
        /// so that the student sees the errors</param>

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            mSDA = portInterface.getPin(DS1307_SDA);
            mSCL = portInterface.getPin(DS1307_SCL);
            // Resets the clock to host time each time the chip is rewired.
            diff = new TimeSpan(0);
            if (doWiringCheck(errors))
            {
                // Both bus lines are sinks only. Replies go out through mSDA.write rather than by
                // driving a voltage.
                mSDA.RegisterAsVoltageSink(this);
                mSCL.RegisterAsVoltageSink(this);

                isWired = true;
            }
            else
            {
                isWired = false;
            }
        }

        /// <summary>
        /// The module reads data from the pins
        /// </summary>
        /// <param name="elapsedTime">This is the current core simulation time</param>

        public override void sweepPins(double elapsedTime)
        {
            if (isWired)
            {
                if (mSDA.dataAvailable())
                {
                    if (mSDA.getAddress() == DS1307_ADDRESS)
                    {
                        String protocol = mSDA.getProtocol();
                        {
                            if (protocol == "I2C_MASTER_WRITE")
                            {
                                byte[] myData = mSDA.getData();
                                if (myData != null)
                                {
                                    if (myData.Length >= 1)
                                    {
                                        // The first byte of a master write always sets the
                                        // register pointer. A write with only that byte just moves
                                        // the pointer for the following read.
                                        mAddress = myData[0];
                                        int writeBytes = myData.Length - 1;
                                        if (writeBytes > 0)
                                        {
                                            // A write that would run past the buffer is dropped
                                            // whole, with no wrap, and the pointer is not
                                            // advanced.
                                            if (mAddress + writeBytes < myEEPROM.Length)
                                            {
                                                bool timeWrite = mAddress < ADDRESS_SFR;
                                                if (timeWrite)
                                                {
                                                    // Unwritten time registers hold the current time
                                                    synchRegisters();
                                                }
                                                Array.Copy(myData, 1, myEEPROM, mAddress, writeBytes);
                                                mAddress += writeBytes;
                                                // Recalculated after a write to the time registers,
                                                // so the clock continues from whatever they now hold.
                                                if (timeWrite)
                                                {
                                                    diff = GetTime().Subtract(DateTime.Now);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (protocol == "I2C_MASTER_READ")
                                {
                                    byte[] mydata = mSDA.getData();
                                    {
                                        bool hasByteCount = mydata != null ? mydata.Length == 2 : false;
                                        if (hasByteCount)
                                        {
                                            // A read request carries a big-endian 16-bit byte
                                            // count. For example, 0x00 0x07 asks for 7 bytes.
                                            int numBytes = (mydata[0] << 8) + mydata[1];

                                            // Registers are refreshed first so the reply shows
                                            // current time, not the time at the last read.
                                            synchRegisters();

                                            // Requests that would run past the buffer get no
                                            // reply. The register pointer is not advanced by a
                                            // read.
                                            bool notWrapped = (mAddress + numBytes < myEEPROM.Length);
                                            if (notWrapped)
                                            {
                                                mSDA.write("I2C_SLAVE_WRITE", 0, myEEPROM, mAddress, numBytes);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Implementation of the step callback
        /// </summary>
        /// <param name="timeStep"></param>
        /// <param name="info"></param>

        public override double step(double timeStep, IopenBELNONORStepInfo info)
        {
            // All work is done in sweepPins in response to bus traffic, so the core never needs to
            // step this chip.
            return info.notifyNeverChanges();
        }



        /// <summary>
        /// Returns the number of pins that belong to this component. 
        /// </summary>
        public override int PinCount
        {

            get
            {
                return 8;
            }

        }
    }
}
