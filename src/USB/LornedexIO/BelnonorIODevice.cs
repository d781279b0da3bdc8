/*
 * Wraps one HID board and caches what its EEPROM holds: a 16-bit function code, a name, a token
 * GUID and license GUIDs in 16-byte slots after the token. Initialise opens the HID link, fills
 * the cache either from the board's reported name or from EEPROM, then closes the link again.
 * Append, RemoveAt and SetName write EEPROM and keep the cache in step, with Append and RemoveAt
 * opening the link around their writes. Static methods enumerate boards into one shared list,
 * which GetNamedDevice and the license-provider list read, and a board is kept in that list only
 * if Initialise succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using USB.LornedexIO;
using HidSharp;
using System.Runtime.CompilerServices;

namespace USB.LornedexIO
{
    // Represents a connected V1.8 user board
    public class BelnonorIODevice : com.solvaria.interfaces.ILicenseProvider
    {
        /// <summary>
        /// Fixed function codes set by Initialise when the HID name starts with "V18" or "ICE";
        /// other boards get the 16-bit value read from EEPROM, or 0 when their stored name is
        /// empty.
        /// </summary>
        public const int DEVICE_V180 = 0xFFFF;
        public const int DEVICE_ICESHIELD = 0xFFFE;

        /// <summary>
        /// Append refuses once _LicenseCount, which counts the token in slot 0 as well, reaches
        /// this value; the read loop in Initialise scans slots 1 through this value.
        /// </summary>
        const int LICENSES_MAX = 10;
        const int LICENSE_SIZE = 16;
        const int OFFSET_DEVICE_TYPE_LSB = 0x00;
		const int OFFSET_DEVICE_TYPE_MSB = 0x00;
        const int OFFSET_FUNCTION = 4;      // 16 bit integer
        const int OFFSET_NAME = 6;          // up to 26 chars in following 26 bytes
        /// <summary>
        /// EEPROM layout: function code at bytes 4 and 5, name at 6 to 31, then 16-byte GUID slots
        /// from 32, so slot n starts at 32 + 16 * n and slot 1, the first license, at 48.
        /// </summary>
        const int OFFSET_TOKEN = 32;
        const int OFFSET_LICENCE = 48;      // license keys are stored in 16 byte chunks

        /// <summary>
        /// Every EEPROM and connection call goes through this HID object; BelnonorUSB and
        /// BelnonorHID both return it.
        /// </summary>
        BelnonorHID _device;
        /// <summary>
        /// Shared cache filled by EnumerateBELNONORDevices; it stays null until the first
        /// enumeration.
        /// </summary>
        static List<BelnonorIODevice> _belnonorDevices;

        // These fields are populated on Initialise and should be a direct cache of EEPROM
        private int _deviceFunction;
        private string _token;
        private string _name;
        /// <summary>
        /// Number of filled GUID slots counted from slot 0, token included, so it is also the slot
        /// index Append writes next.
        /// </summary>
        private int _LicenseCount;
        /// <summary>
        /// Token and license GUIDs joined by commas, token first, so index 0 of the list
        /// ReadLicenses returns is the token.
        /// </summary>
        private string _licensesCSV;

        public BelnonorIODevice(BelnonorHID device)
        {
            _device = device;
        }
        public bool Close()
        {
            return _device.Close();
        }
        public bool Open()
        {
            return _device.Open();
        } 
		// Property used to inform other classes of the device state
        public bool IsOpen
        {
            get
            {
                return _device.IsConnected;
            }
        }

        CommLog _log;
		// Property to allow diagnostic logging on the device
        public CommLog Log
        {
            set
            {
                _log = value;
                // The same log goes to the HID object so its traffic is recorded too.
                _device.Log = value;
            }
        }

        /// <summary>
        /// Returns false only when the link cannot be opened; otherwise it always closes the link
        /// and returns true. Boards whose HID name starts with V18 or ICE get a fixed code and name
        /// with no EEPROM read, so _token and _licensesCSV stay null for them.
        /// </summary>
        public bool Initialise()
        {
            if (!_device.IsConnected)
                if (!_device.Open())
                    return false;

            if (_device.Name.StartsWith("V18"))
            {
                _deviceFunction = DEVICE_V180;
                _name = "V18";
            }
            else if (_device.Name.StartsWith("ICE"))
            {
                _deviceFunction = DEVICE_ICESHIELD;
                _name = "ICE";
            }
            else
            {
                // Read EEPROM
                byte[] buffer = new byte[OFFSET_TOKEN];
                // Reads EEPROM bytes 4 to 31 into the same buffer indexes, so buffer index equals
                // EEPROM address; bytes 4 and 5 then give the function code low byte first, e.g.
                // 0x34, 0x12 gives 0x1234.
                _device.ReadEEPROM(OFFSET_FUNCTION, buffer, OFFSET_FUNCTION, buffer.Length - OFFSET_FUNCTION);

                // Decode into components
                _deviceFunction = buffer[OFFSET_FUNCTION] + ((int)buffer[OFFSET_FUNCTION + 1] << 8);
                // The name runs from byte 6 to the first 0x00 or 0xFF, at most 26 bytes; e.g.
                // "Lab" followed by a zero byte gives FirstZero 3 and the name "Lab".
                _name = Encoding.UTF8.GetString(buffer, OFFSET_NAME, FirstZero(buffer, OFFSET_NAME, OFFSET_TOKEN - OFFSET_NAME));
                // An empty name, as when byte 6 is 0x00 or 0xFF, falls back to a default name and
                // function 0.
                if (_name.Length == 0)
                {
                    _name = "BelnonorIO";
                    _deviceFunction = 0;
                }

                // Slot 0 holds the token and starts the CSV; licenses are read from slot 1 onward
                // and the scan stops at the first empty slot, so licenses after a gap are not
                // seen.
                _token = ReadGuiid(0);
                _licensesCSV = _token;
                _LicenseCount = 1;
                for (int ix = 1; ix <= LICENSES_MAX; ix++)
                {
                    string guuid = ReadGuiid(ix);
                    if (guuid == null)
                        break;
                    _licensesCSV = _licensesCSV + ",";
                    _licensesCSV = _licensesCSV + guuid;
                    _LicenseCount++;
                }
            }
            // Reached on both branches, so an initialised board is left closed; later writes open
            // it again.
            _device.Close();

            return true;
        }

        /// <summary>
        /// Both properties return the same HID object, one typed for serial-style callers and one
        /// for HID-specific callers.
        /// </summary>
        public USBSerialDevice BelnonorUSB
        {
            get { return _device; }
        }
        public BelnonorHID BelnonorHID
        {
            get { return _device; }
        }

        /// <summary>
        /// Stores the GUID's ToByteArray form in slot guuidIndex, the byte order that new
        /// Guid(byte[]) in ReadGuiid reads back; a string that is not a GUID makes the Guid
        /// constructor throw.
        /// </summary>
        bool WriteGuiid(int guuidIndex, String guuid)
        {
            Guid guid = new Guid(guuid);
            byte[] bytes = guid.ToByteArray();
            return _device.WriteEEPROM(guuidIndex * LICENSE_SIZE + OFFSET_TOKEN, bytes, 0, LICENSE_SIZE);
        }

        /// <summary>
        /// Returns null for an empty slot, otherwise the GUID in its standard hyphenated string
        /// form.
        /// </summary>
        string ReadGuiid(int guuidIndex)
        {
            byte[] buffer = new byte[LICENSE_SIZE];
            _device.ReadEEPROM(guuidIndex * LICENSE_SIZE + OFFSET_TOKEN, buffer, 0, LICENSE_SIZE);
            if (IsEmptyBuffer(buffer))
                return null;
            Guid guid = new Guid(buffer);
            return guid.ToString();
        }

        /// <summary>
        /// A slot counts as empty when its byte sum is 0 or 0xFF0; for 16 bytes these are all 0x00
        /// and all 0xFF (16 × 0xFF = 0xFF0).
        /// </summary>
        bool IsEmptyBuffer(byte[] b)
        {
            int val = 0;
            for (int ix = 0; ix < b.Length; ix++)
                val += b[ix];
            return (val == 0 || val == 0xff0);
        }

        /// <summary>
        /// Returns how many bytes from pos come before the first 0x00 or 0xFF, or len when neither
        /// occurs in the range.
        /// </summary>
        int FirstZero(byte[] buffer, int pos, int len)
        {
            int ptr = 0;
            while (ptr < len)
            {
                if (buffer[pos] == 0 || buffer[pos] == 0xFF) return ptr;
                ptr++;
                pos++;
            }
            return len;
        }

        public int DeviceFunction { get { return _deviceFunction; } }
        public String DeviceType { get { return _device.DeviceType; } }
        public string DeviceName { get { return _name; } }

        // Extra bytes added to the end of the device numbers in the file so that when
        // an OtP build is undertaken the BelnonorIO driver kicks in
        public string Token
        {
            // Null until the EEPROM branch of Initialise has read a token; otherwise the token
            // followed by ",BelnonorIO".
            get
            {
                if (_token == null)
                    return null;
                return _token + ",BelnonorIO";
            }
        }

        /// <summary>
        /// Builds a new list on each call, so callers can change it without touching the cache; its
        /// first entry is the token.
        /// </summary>
        public List<String> ReadLicenses()
        {
            List<String> licences = new List<String>();
            licences.AddRange(_licensesCSV.Split(','));
            return licences;
        }

        /// <summary>
        /// Writes into slot _LicenseCount: with a token and two licenses the count is 3, so the
        /// GUID goes to slot 3 at byte 80. The link is opened when needed and closed afterwards
        /// either way, and the cache changes only if the write reports success.
        /// </summary>
        public bool Append(String license)
        {
            if (_LicenseCount >= LICENSES_MAX)
                return false;
            if (!IsOpen)
                if (!Open())
                    return false;
            bool result = WriteGuiid(_LicenseCount, license);
            Close();
            if (result)
            {
                // Avoids a leading comma when the CSV is still empty.
                if (_licensesCSV.Length != 0)
                    _licensesCSV = _licensesCSV + ",";
                _licensesCSV = _licensesCSV + license;
                _LicenseCount++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Index 0 is the token and cannot be removed, and index must be below the list count or
        /// List.RemoveAt throws. The last used slot is cleared first so the Initialise scan stops
        /// one slot earlier; the return value reflects only that write.
        /// </summary>
        public bool RemoveAt(int index)
        {
            if (index == 0)
                return false;
            if (!IsOpen)
                if (!Open())
                    return false;

            byte[] buffer = new byte[LICENSE_SIZE];
            if (_device.WriteEEPROM(LICENSE_SIZE * (_LicenseCount - 1) + OFFSET_TOKEN, buffer, 0, LICENSE_SIZE))
            {
                // Read the other licences, remove it from the list then write them all back 
                List<String> list = ReadLicenses();
                list.RemoveAt(index);
                _LicenseCount--;
                for (int ix = index; ix < _LicenseCount; ix++)
                    WriteGuiid(index, list[ix]);
                // Rebuilt from the shortened list rather than edited in place, so the commas stay
                // correct.
                _licensesCSV = "";
                foreach (string s in list)
                {
                    if (_licensesCSV.Length != 0)
                        _licensesCSV = _licensesCSV + ",";
                    _licensesCSV = _licensesCSV + s;
                }

                Close();
                return true;
            }
            Close();

            return false;
        }

	// Static methods for creating BelnonorIO classes
        public static BelnonorIODevice GetNamedDevice(string name)
        {
            // Null both before the first enumeration and when no cached board has that name.
            if (_belnonorDevices == null)
                return null;

            foreach (BelnonorIODevice device in _belnonorDevices)
            {
                if (device.Name == name)
                    return device;
            }
            return null;
        }

        /// <summary>
        /// Copies the Belnonor-family boards into a list of the interface type, using the shared
        /// cache unless rescan is set.
        /// </summary>
        public static List<com.solvaria.interfaces.ILicenseProvider> EnumerateBELNONORLicenseProviders(bool rescan)
        {
            List<com.solvaria.interfaces.ILicenseProvider> licenseProviders = new List<com.solvaria.interfaces.ILicenseProvider>();
            foreach (BelnonorIODevice provider in EnumerateBELNONORDevices(rescan, "Belnonor"))
                licenseProviders.Add(provider);
            return licenseProviders;
        }

        public static List<BelnonorIODevice> BELNONORDevices
        {
            get { return _belnonorDevices; }
        }

        /// <summary>
        /// Wraps each HID found for the family and keeps only those whose Initialise succeeds,
        /// which includes being opened.
        /// </summary>
        static void AppendHIDDevices(List<BelnonorIODevice> devices, bool rescan, string deviceFamily)
        {
            foreach (var hid in BelnonorHID.EnumerateVBBHIDDevices(rescan, deviceFamily))
            {
                BelnonorIODevice device = new BelnonorIODevice(hid);
                if (device.Initialise())
                    devices.Add(device);
            }
        }

        public static List<BelnonorIODevice> EnumerateBELNONORDevices(bool rescan)
        {
            return EnumerateBELNONORDevices(rescan, "Belnonor");
        }

        /// <summary>
        /// Rebuilds the shared cache on rescan or on the first call; otherwise the same list
        /// instance comes back and deviceFamily is not consulted, so asking for another family
        /// without rescan still yields the earlier boards.
        /// </summary>
        public static List<BelnonorIODevice> EnumerateBELNONORDevices(bool rescan, string deviceFamily)
        {
            if (rescan || _belnonorDevices == null)
            {
                _belnonorDevices = new List<BelnonorIODevice>();
                AppendHIDDevices(_belnonorDevices, rescan, deviceFamily);
            }
            return _belnonorDevices;
        }

        public void Connect(HidSharp.HidDevice device)
        {
        }

        public string LicensesCSV
        {
            get { return _licensesCSV; }
        }

        /// <summary>
        /// Names of 1 to 30 characters are accepted and anything else is ignored silently. The
        /// UTF-8 bytes are cut to 26 and zero-padded so FirstZero finds the end on the next read,
        /// while _name keeps the whole string, so for a 28-byte name the cached and stored names
        /// differ.
        /// </summary>
        public void SetName(string name)
        {

            if (name != null && name.Length > 0 && name.Length <= 30)
            {
                byte[] buffer;
                buffer = Encoding.UTF8.GetBytes(name);
                byte[] newName = new byte[26];
                System.Array.Copy(buffer, 0, newName, 0, Math.Min(buffer.Length, newName.Length));
                _device.WriteEEPROM(OFFSET_NAME, newName, 0, newName.Length);
                _name = name;
            }
        }

        public string Name
        {
            get { return _name; }
        }
    }
}
