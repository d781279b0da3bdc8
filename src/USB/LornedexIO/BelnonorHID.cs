using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using HidSharp;

namespace USB.LornedexIO
{
    /// <summary>
    /// A BelnonorIO / ICE shield board on USB HID (HidSharp), used as a serial byte stream plus
    /// board controls (power, reset, relay, baud, encode, counter, EEPROM).
    /// Every report is [report id 0][command][length][payload, up to report size - 3].
    /// Command DATA carries serial bytes both ways; the other commands go to the board, and the
    /// ones that answer (COUNTER, EEPROM_READ, EEPROM_WRITE) reply with a report of the same
    /// command. Boards are found by the family name in their manufacturer or product string.
    /// </summary>
    public class BelnonorHID : USBSerialDevice, IDisposable
    {
        public enum Functions
        {
            HIDBOOT = 1,
            SCRIPT_INDY = 2,
            SCRIPT_ROBOTC = 3
        }

        const byte CMD_DATA = 0x81;
        const byte CMD_POWER = 0x82;
        const byte CMD_RESET = 0x83;
        const byte CMD_RELAY = 0x84;
        const byte CMD_BAUD = 0x85;
        const byte CMD_ENCODE = 0x86;
        const byte CMD_COUNTER = 0x87;
        const byte CMD_EEPROM_READ = 0x88;
        const byte CMD_EEPROM_WRITE = 0x89;
        const byte CMD_DEVICE_RESET = 0x8A;
        const byte CMD_PROPELLER_RESET = 0x8B;

        const int HEADER = 3;
        const int POLL_TIMEOUT = 5;
        const int REPLY_TIMEOUT = 500;

        static List<BelnonorHID> _devices;

        HidDevice _hid;
        HidStream _stream;
        string _family;
        List<byte> _received = new List<byte>();
        byte[] _reply;
        CommLog _log;

        public BelnonorHID(HidDevice hid, string family)
        {
            _hid = hid;
            _family = family;
        }

        /// <summary>
        /// The boards of the family now attached; without rescan the list found before.
        /// A machine without a HID layer, like one without boards, gives an empty list.
        /// </summary>
        public static List<BelnonorHID> EnumerateVBBHIDDevices(bool rescan, string deviceFamily)
        {
            if (!rescan && _devices != null)
                return _devices;
            List<BelnonorHID> devices = new List<BelnonorHID>();
            try
            {
                foreach (HidDevice hid in DeviceList.Local.GetHidDevices())
                {
                    if (Describe(hid).IndexOf(deviceFamily, StringComparison.OrdinalIgnoreCase) >= 0)
                        devices.Add(new BelnonorHID(hid, deviceFamily));
                }
            }
            catch (Exception)
            {
            }
            _devices = devices;
            return devices;
        }

        static string Describe(HidDevice hid)
        {
            string text = "";
            try { text += hid.GetManufacturer(); } catch (Exception) { }
            try { text += " " + hid.GetProductName(); } catch (Exception) { }
            return text;
        }

        public string Name
        {
            get
            {
                try { return _hid.GetProductName(); }
                catch (Exception) { return ""; }
            }
        }

        public string DeviceType
        {
            get { return _family; }
        }

        public CommLog Log
        {
            set { _log = value; }
        }

        public override bool IsConnected
        {
            get { return _stream != null; }
        }

        public bool Open()
        {
            if (_stream != null)
                return true;
            HidStream stream;
            if (!_hid.TryOpen(out stream))
                return false;
            stream.ReadTimeout = POLL_TIMEOUT;
            _stream = stream;
            _received.Clear();
            return true;
        }

        public bool Close()
        {
            if (_stream == null)
                return false;
            _stream.Close();
            _stream = null;
            return true;
        }

        public void Dispose()
        {
            Close();
        }

        void Send(byte command, byte[] data, int offset, int len)
        {
            if (_stream == null)
                throw new DeviceRemovedException();
            int size = Math.Max(_hid.GetMaxOutputReportLength(), HEADER + 1);
            do
            {
                int chunk = Math.Min(len, size - HEADER);
                byte[] report = new byte[size];
                report[1] = command;
                report[2] = (byte)chunk;
                if (chunk > 0)
                    Array.Copy(data, offset, report, HEADER, chunk);
                try
                {
                    _stream.Write(report);
                }
                catch (IOException)
                {
                    Close();
                    throw new DeviceRemovedException();
                }
                if (_log != null)
                    _log.SendData(data, offset, chunk);
                offset += chunk;
                len -= chunk;
            } while (len > 0);
        }

        void Send(byte command, params byte[] data)
        {
            Send(command, data, 0, data.Length);
        }

        /// <summary>
        /// Reads the reports waiting from the board: serial data goes to the receive buffer, a
        /// reply to a command is kept for that command.
        /// </summary>
        public void Poll()
        {
            if (_stream == null)
                return;
            int size = Math.Max(_hid.GetMaxInputReportLength(), HEADER + 1);
            byte[] report = new byte[size];
            while (true)
            {
                int read;
                try
                {
                    read = _stream.Read(report, 0, report.Length);
                }
                catch (TimeoutException)
                {
                    return;
                }
                catch (IOException)
                {
                    Close();
                    throw new DeviceRemovedException();
                }
                if (read < HEADER)
                    return;
                int len = Math.Min(report[2], read - HEADER);
                if (report[1] == CMD_DATA)
                {
                    for (int i = 0; i < len; i++)
                        _received.Add(report[HEADER + i]);
                    if (_log != null)
                        _log.Received(report, HEADER, len);
                }
                else
                {
                    _reply = new byte[len + 1];
                    _reply[0] = report[1];
                    Array.Copy(report, HEADER, _reply, 1, len);
                }
            }
        }

        // The payload of the board's reply to command, or null when none comes in time.
        byte[] Reply(byte command)
        {
            DateTime end = DateTime.Now.AddMilliseconds(REPLY_TIMEOUT);
            while (DateTime.Now < end)
            {
                Poll();
                if (_reply != null && _reply[0] == command)
                {
                    byte[] payload = new byte[_reply.Length - 1];
                    Array.Copy(_reply, 1, payload, 0, payload.Length);
                    _reply = null;
                    return payload;
                }
                if (_stream == null)
                    return null;
            }
            return null;
        }

        public void Write(byte[] data, int offset, int len)
        {
            Send(CMD_DATA, data, offset, len);
        }

        public void SendAndReceive(int command, byte[] data, int offset, int len)
        {
            Send((byte)command, data, offset, len);
            Poll();
        }

        public override int DataAvailable()
        {
            return _received.Count;
        }

        public int ReadByte()
        {
            if (_received.Count == 0)
                return -1;
            int b = _received[0];
            _received.RemoveAt(0);
            return b;
        }

        public int ReadBytes(byte[] buffer, int offset, int len)
        {
            int count = Math.Min(len, _received.Count);
            _received.CopyTo(0, buffer, offset, count);
            _received.RemoveRange(0, count);
            return count;
        }

        public byte[] ReadAvailableBytes()
        {
            byte[] bytes = _received.ToArray();
            _received.Clear();
            return bytes;
        }

        public string ReadAvailable()
        {
            return Encoding.UTF8.GetString(ReadAvailableBytes());
        }

        public string ReadRemaining()
        {
            return ReadAvailable();
        }

        public void Flush()
        {
            Poll();
            _received.Clear();
        }

        public void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        public void PowerOn() { Send(CMD_POWER, 1); }
        public void PowerOff() { Send(CMD_POWER, 0); }
        public void ResetHoldLow() { Send(CMD_RESET, 1); }
        public void ResetRelease() { Send(CMD_RESET, 0); }
        public void SetRelayPower(bool on) { Send(CMD_RELAY, (byte)(on ? 1 : 0)); }
        public void EncodeOn() { Send(CMD_ENCODE, 1); }
        public void EncodeOff() { Send(CMD_ENCODE, 0); }
        public void DeviceReset() { Send(CMD_DEVICE_RESET); }
        public void PropellerResetHOLD() { Send(CMD_PROPELLER_RESET, 1); }
        public void PropellerResetRELEASE() { Send(CMD_PROPELLER_RESET, 0); }

        public void SetBaud(int baud)
        {
            Send(CMD_BAUD, (byte)baud, (byte)(baud >> 8), (byte)(baud >> 16), (byte)(baud >> 24));
        }

        /// <summary>
        /// Steps the board's session counter and returns its new value (-1 without a reply).
        /// </summary>
        public int IncrementCounter()
        {
            Send(CMD_COUNTER);
            byte[] reply = Reply(CMD_COUNTER);
            if (reply == null || reply.Length < 4)
                return -1;
            return reply[0] | (reply[1] << 8) | (reply[2] << 16) | (reply[3] << 24);
        }

        public bool ReadEEPROM(int address, byte[] buffer, int offset, int len)
        {
            int chunkMax = Math.Max(_hid.GetMaxInputReportLength(), HEADER + 1) - HEADER;
            while (len > 0)
            {
                int chunk = Math.Min(len, chunkMax);
                Send(CMD_EEPROM_READ, (byte)address, (byte)(address >> 8), (byte)chunk);
                byte[] reply = Reply(CMD_EEPROM_READ);
                if (reply == null || reply.Length < chunk)
                    return false;
                Array.Copy(reply, 0, buffer, offset, chunk);
                address += chunk;
                offset += chunk;
                len -= chunk;
            }
            return true;
        }

        public bool WriteEEPROM(int address, byte[] buffer, int offset, int len)
        {
            int chunkMax = Math.Max(_hid.GetMaxOutputReportLength(), HEADER + 1) - HEADER - 3;
            while (len > 0)
            {
                int chunk = Math.Min(len, chunkMax);
                byte[] request = new byte[3 + chunk];
                request[0] = (byte)address;
                request[1] = (byte)(address >> 8);
                request[2] = (byte)chunk;
                Array.Copy(buffer, offset, request, 3, chunk);
                Send(CMD_EEPROM_WRITE, request);
                byte[] reply = Reply(CMD_EEPROM_WRITE);
                if (reply == null || reply.Length < 1 || reply[0] == 0)
                    return false;
                address += chunk;
                offset += chunk;
                len -= chunk;
            }
            return true;
        }
    }
}
