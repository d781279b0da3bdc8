using System;
using System.Diagnostics;

namespace USB.LornedexIO
{
    // This is a bit of a fudge to make the HID interface look a bit like a Serial port
    // Given all the customisations to the Serial routines it was easier to write this
    // then completely revamp the serial routines.
    public class BelnonorIOSerialPort
    {
        /// <summary>
        /// Exposes the members SerialPort-based code calls, mapped onto the HID device.
        /// </summary>
        private BelnonorIODevice _device;
        private int _readTimeOut;

        public BelnonorIOSerialPort()
        {
        }

        public BelnonorIOSerialPort(BelnonorIODevice device)
        {
            _device = device;
        }
        public void Open()
        {
            _device.Open();
        }

        public void Write(byte[] b, int offset, int len)
        {
            _device.BelnonorHID.Write(b, offset, len);
        }

        /// <summary>
        /// Polls until data arrives and returns -1 once ReadTimeout milliseconds pass. With the
        /// default timeout of 0, an empty device gives -1 after one poll.
        /// </summary>
        public int ReadByte()
        {
            Stopwatch timer = Stopwatch.StartNew();
            while (_device.BelnonorHID.DataAvailable() == 0)
            {
                // If connected, poll to update data
                _device.BelnonorHID.Poll();
                if (timer.ElapsedMilliseconds > _readTimeOut)
                {
                    return -1;
                }
            }
            return _device.BelnonorHID.ReadByte();
        }
        public int BytesToRead
        {
            get { return _device.BelnonorUSB.DataAvailable(); }
        }

        /// <summary>
        /// Leaves the device open.
        /// </summary>
        public void Close()
        {
        }
        /// <summary>
        /// Returns this so calls written as port.BaseStream.Write reach this class.
        /// </summary>
        public BelnonorIOSerialPort BaseStream
        {
            get { return this; }
        }

        public int ReadTimeout
        {
            get
            {
                return _readTimeOut;
            }
            set
            {
                _readTimeOut = value;
            }
        }

        public String PortName
        {
            get
            {
                return _device.Name;
            }
            set
            {
            }
        }
        public void Flush()
        {
            // nothing required for this class
        }

        /// <summary>
        /// true holds the board in reset and false releases it, in place of a DTR line.
        /// </summary>
        public Boolean DtrEnable
        {
            set
            {
                if (value)
                    _device.BelnonorHID.PropellerResetHOLD();
                else
                    _device.BelnonorHID.PropellerResetRELEASE();
            }
        }

        public Boolean IsOpen
        {
            get
            {
                return _device.BelnonorUSB.IsConnected;
            }
        }
    }
}
