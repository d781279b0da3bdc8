/*
 * Uploads firmware to a USB HID device on a background thread and reports each step through
 * NotifyProgrammingStatusEvent. Program starts ProgrammerThread, which opens the device and may
 * switch on relay power. It then enters boot mode, erases, and streams the firmware packet by
 * packet, waiting for an "OK" or "NO" after each one. Setting Device picks the bootloader version
 * from the HID name. BootVersion3 then swaps the static instruction bytes, which every instance
 * shares. After a successful upload, HIDBOOT devices are closed. Other devices can enter a
 * terminal loop that passes text both ways through one event-args object until a listener sets
 * Cancel.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using USB.LornedexIO;
using System.Reflection;
using System.Runtime.InteropServices;
using SolvaRia;

namespace USB.LornedexIO
{
    /// <summary>
    /// _requestCancel and _programming are shared between the calling thread and the programming
    /// thread.
    /// </summary>
    public class LornedexProgrammer
    {

        /// <summary>
        /// Version 2 codes are indices shifted left by 2. For example, erase is 4 &lt;&lt; 2 = 16.
        /// </summary>
        public const byte INSTRUCTION_VERSION_V2 = (1 << 2);
        public const byte INSTRUCTION_DEVICE_V2 = (2 << 2);
        public const byte INSTRUCTION_RUN_V2 = (3 << 2);
        public const byte INSTRUCTION_ERASE_DEVICE_V2 = (4 << 2);
        public const byte INSTRUCTION_WRITE_ADDRESS_V2 = (0 << 2);

        /// <summary>
        /// Version 3 codes are single bits.
        /// </summary>
        public const byte INSTRUCTION_VERSION_V3 = 0x01;
        public const byte INSTRUCTION_DEVICE_V3 = 0x02;
        public const byte INSTRUCTION_RUN_V3 = 0x04;
        public const byte INSTRUCTION_ERASE_DEVICE_V3 = 0x08;
        public const byte INSTRUCTION_WRITE_ADDRESS_V3 = 0x10;

        /// <summary>
        /// These are static, so switching the version on any instance changes the bytes every
        /// instance sends.
        /// </summary>
        public static byte INSTRUCTION_VERSION = INSTRUCTION_VERSION_V3;
        public static byte INSTRUCTION_DEVICE = INSTRUCTION_DEVICE_V3;
        public static byte INSTRUCTION_RUN = INSTRUCTION_RUN_V3;
        public static byte INSTRUCTION_ERASE_DEVICE = INSTRUCTION_ERASE_DEVICE_V3;
        public static byte INSTRUCTION_WRITE_ADDRESS = INSTRUCTION_WRITE_ADDRESS_V3;


        private bool _poweredDevice = false;
        private bool _programming = false;
        private bool _requestCancel = false;
        private byte[] _binaryToUpload = null;

        Stopwatch swTimer = Stopwatch.StartNew();

        private BelnonorHID _hid;
        private BelnonorIODevice _device;
        private bool bootVersion3 = true;

        public event EventHandler NotifyDataArrivedEvent;
        public event EventHandler NotifyProgrammingStatusEvent;


        /// <summary>
        /// Copying the delegate to a local stops a subscriber that leaves between the null check
        /// and the call from causing a null call.
        /// </summary>
        protected virtual void OnNotifyProgrammingStatusEvent(ProgrammingNotificationEventArgs e)
        {
            EventHandler handler = NotifyProgrammingStatusEvent;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnNotifyDataArrivedEvent(DataArrivedEventArgs e)
        {
            EventHandler handler = NotifyDataArrivedEvent;
            if (handler != null)
                handler(this, e);
        }

        public LornedexProgrammer(BelnonorIODevice device)
        {
            Device = device;
        }

        public LornedexProgrammer()
        {
        }

        /// <summary>
        /// When set, devices other than HIDBOOT stay open after programming, in the terminal loop.
        /// </summary>
        public bool Terminal
        {
            get;
            set;
        }

        public bool PoweredDevice
        {
            set { _poweredDevice = value; }
        }

		/// <summary>
		/// Names containing either string select the version 2 bootloader. Every other name selects
		/// version 3. Setting null leaves _hid and the version as they were.
		/// </summary>
		public BelnonorIODevice Device  {
			
			get { return _device; }	
			
            set
            {
                _device = value;
                if (_device != null)
                {
                    _hid = (BelnonorHID)_device.BelnonorUSB;
                    if (_hid.Name.Contains("RoboPAL4NXT") || _hid.Name.Contains("ICE-Shield HID 1.0"))
                        BootVersion3 = false;
                    else
                        BootVersion3 = true;
                }
            }
        }

        public byte[] Binary
        {
            get
            {
                return _binaryToUpload;
            }
            set
            {
                _binaryToUpload = value;
            }

        }

        private void ProgrammerThread()
        {
            try
            {
                // The cancel flag is cleared at the start, so a cancel requested before Program()
                // is dropped.
                _requestCancel = false;

                _programming = true;

                NotifyListeners("Connecting to Device..");
                // Each failed step throws IOException so control jumps to the shared close-up code
                // after the catch.
                if (!_device.Open())
                {
                    NotifyListeners("Failed. Rescan to reload devices\r\n");
                    throw new IOException();
                }
                NotifyListeners("OK\r\n");


                // Power on device if nessassary WARNING POWERED DEVICES greater than 500ma may trip the USB fuse
                // WARNING: Script devices may have their powered bit set to one. This stops the device
                // from Bootloading correctly since bootloading requires SWITCH and FUNCTION lines to have different states.
                // Script Devices have their function bits switched off.
                // PHYSICAL devices, RoboPal.. issueing HIDRELAY to script device would cause them to Halt.. Do for nct, rcx, nanodemon
                if (_device.DeviceFunction != (int)BelnonorHID.Functions.SCRIPT_INDY && _device.DeviceFunction != (int)BelnonorHID.Functions.SCRIPT_ROBOTC)
                {
                    // Relay power is switched on only for device functions other than the two
                    // script types.
                    _hid.SetRelayPower(true);
                }

                NotifyListeners("Entering Bootmode..");
                
                // BootMode cycles power itself and leaves the relay on.
                if (!BootMode())
                {
                    NotifyListeners("Failed\r\n");
                    throw new IOException();
                }
                NotifyListeners("OK\r\n");

                NotifyListeners("Erasing Device..");
                if (!EraseDevice())
                {
                    NotifyListeners("Failed\r\n");
                    throw new IOException();
                }
                NotifyListeners("OK\r\n");

                bool programSuccess;

                NotifyListeners("Programming...");
                // Uses Binary when it is set and otherwise the embedded image for the current
                // bootloader version.
                programSuccess = ProgramDevice(Firmware);

                if (!programSuccess)
                {
                    _programming = false;
                    try
                    {
                        NotifyListeners("\r\nProgramming...Failed\r\nClosing Device..");

                    }
                    catch (Exception)
                    {
                    }
                    throw new IOException();
                }

                // End of the road for HIDBOOTONLY Stuff 
                if (_device.DeviceFunction == (int)BelnonorHID.Functions.HIDBOOT)
                {

                    // HIDBOOT devices close here and return, so the shared close below is skipped
                    // for them.
                    if (programSuccess)
                    {
                        try
                        {
                            NotifyListeners("\r\nProgramming...OK\r\nClosing Device..");
                            if (_device.Close())
                                NotifyListeners("OK\r\n");
                            else
                                NotifyListeners("Failed\r\n");
                        }
                        catch (Exception)
                        {
                        }
                    }
                    _programming = false;
                    return;
                }

                if (Terminal)
                {
                    // Resets the device so the newly written firmware starts before terminal I/O
                    // begins.
                    _hid.DeviceReset();
                    NotifyListeners("Starting Terminal\r\n");
                    // One args object is reused. A listener ends the loop by setting Cancel and
                    // sends text by setting OutgoingMessage.
                    ProgrammingNotificationEventArgs args = new ProgrammingNotificationEventArgs();

                    while (!args.Cancel)
                    {
                        if (_requestCancel)
                        {
                            throw new CancelledException();
                        }
                        // A pass sends pending text or polls for input, never both.
                        if (args.OutgoingMessage != null)
                        {
                            SendString(args.OutgoingMessage);
                            args.NotificationType = 1;
                            args.StatusUpdate = "Sending : " + args.OutgoingMessage;
                            args.OutgoingMessage = null;
                        }
                        else
                        {
                            _hid.Poll();
                            string input = _hid.ReadRemaining();
                            if (input != null)
                            {
                                // A read that is only a single NUL character is ignored. Otherwise
                                // NULs are removed before the text is passed on.
                                if (input.Length > 0 && (input.Length > 1 || input[0] != '\0'))
                                {
                                    input = input.Replace("\0", "");
                                    args.StatusUpdate =input ;
                                    args.NotificationType = 1;
                                }
                            }
                        }
                        // The event is raised on every pass, including passes with no new text.
                        // NotificationType 1 marks passes that carry an update.
                        OnNotifyProgrammingStatusEvent(args);
                        args.NotificationType = 0;
                    }
                }

            }
            catch (Exception ex)
            {
                // Cancels and failed steps land here without extra text. Only a removed device
                // gets its own message.
                if (ex is DeviceRemovedException)
                {
                    NotifyListeners("Device was unexpectedly removed\r\n");
                }
            }
            // Closes the device if it is still connected, whichever way the steps above ended.
            if (_hid.IsConnected)
            {
                NotifyListeners("\r\nClosing Device..");
                try
                {
                    if (_hid.Close())
                        NotifyListeners("OK\r\n");
                    else
                        NotifyListeners("Failed\r\n");

                }
                catch (Exception)
                {
                }
            }
            _programming = false;
        }

        /// <summary>
        /// Only checked between firmware packets and between terminal passes. A wait in progress is
        /// not cut short.
        /// </summary>
        public void RequestCancel()
        {
            _requestCancel = true;
        }

        public bool IsProgramming
        {
            get
            {
                return _programming;
            }
        }

        /// <summary>
        /// Returns at once. Results arrive only through the status events and IsProgramming.
        /// </summary>
        public void Program()
        {
            Thread progThread = new Thread(ProgrammerThread);
            progThread.Start();
        }

        private Stream Firmware
        {
            get
            {
                if (_binaryToUpload != null)
                {
                    return new MemoryStream(_binaryToUpload);
                }

                Stream st = null;
                // The resource chosen follows the current bootloader version.
                if (bootVersion3)
                    st = Assembly.GetExecutingAssembly().GetManifestResourceStream("USB.LornedexIO.ICEShield_2.0.uvm");
                else
                    st = Assembly.GetExecutingAssembly().GetManifestResourceStream("USB.LornedexIO.ICEShield_1.0.muv");
                return st;
            }
        }

        /// <summary>
        /// Holds reset and cuts both power sources for 100 ms, then restores power and releases
        /// reset. After that it sends the 3-byte command until "OK" appears in the collected
        /// replies. With 100 tries and 50 ms sleeps, it waits at least 5 s before failing.
        /// </summary>
        public bool BootMode()
        {
            byte[] command = new byte[3] { (byte)0x0f, (byte)0x0f, (byte)0x42 };

            _hid.ResetHoldLow();

            _hid.SetRelayPower(false);
            _hid.PowerOff();
            _hid.Sleep(100);
            _hid.Poll();
            _hid.Poll();
            _hid.SetRelayPower(true);
            _hid.PowerOn();
            _hid.ResetRelease();

            string str = "";

            for (int i = 0; i < 100; i++)
            {
                _hid.SendAndReceive(0x81, command, 0, 3);
                _hid.Poll();
                _hid.Poll();

                str += _hid.ReadRemaining();
                if (str.Contains("OK"))
                {
                    return true;
                }
                _hid.Sleep(50);
            }
            return false;
        }

        /// <summary>
        /// Either "OK" or "NO" counts as an answer. Only silence for all 100 tries returns false.
        /// </summary>
        public bool Version()
        {
            byte[] command = new byte[3] { (byte)0x0f, (byte)0x0f, (byte)0x04 };

            string str = "";

            for (int i = 0; i < 100; i++)
            {
                _hid.SendAndReceive(0x81, command, 0, 3);
                _hid.Poll();
                _hid.Poll();

                str += _hid.ReadRemaining();
                if (str.Contains("OK") || str.Contains("NO"))
                {
                    return true;
                }
                _hid.Sleep(50);
            }
            return false;
        }

        /// <summary>
        /// A null msg builds args without status text. Every overload returns the Cancel flag set
        /// by listeners.
        /// </summary>
        private bool NotifyListeners(string msg)
        {
            ProgrammingNotificationEventArgs args;
            if (msg == null)
            {
                args = new ProgrammingNotificationEventArgs();
            }
            else
            {
                args = new ProgrammingNotificationEventArgs(msg);
            }
            OnNotifyProgrammingStatusEvent(args);
            return args.Cancel;
        }

        private bool NotifyListeners()
        {
            ProgrammingNotificationEventArgs args = new ProgrammingNotificationEventArgs();
            OnNotifyProgrammingStatusEvent(args);
            return args.Cancel;
        }

        private bool NotifyListeners(int progress)
        {
            ProgrammingNotificationEventArgs args = new ProgrammingNotificationEventArgs(progress);
            OnNotifyProgrammingStatusEvent(args);
            return args.Cancel;
        }

        /// <summary>
        /// Sends the UTF-8 bytes as they are, with no terminator added.
        /// </summary>
        public void SendString(string msg)
        {
            byte[] toSend = Encoding.UTF8.GetBytes(msg);
            _hid.Write(toSend, 0, toSend.Length);
        }

        /// <summary>
        /// Tries each packet up to 5 times, with 50 ms between tries. A retry follows "NO", any
        /// other reply, or a timeout. An exception gives up at once.
        /// </summary>
        private bool sendWriteCommand(byte[] commands, int commandLen)
        {
            int i = 0;
            for (i = 0; i < 5; ++i)
            {
                try
                {
                    if (bootVersion3)
                    {
                        // Write packets go out as the first 17 bytes and then four 16-byte pieces
                        // at offsets 17, 33, 49 and 65, which is 81 bytes in all: one instruction
                        // byte and 80 data bytes. Other version 3 commands go out as commandLen
                        // bytes.
                        if (commands[0] == 0)
                        {
                            _hid.Write(commands, 0, 1 + 16);
                            for (int t = 1; t < 5; ++t)
                            {
                                _hid.Write(commands, (16 * t) + 1, 16);
                            }
                        }
                        else
                        {
                            _hid.Write(commands, 0, commandLen);
                        }
                    }
                    else
                    {
                        // Version 2 always uses the 81-byte split and polls after each piece.
                        _hid.Write(commands, 0, 1 + 16);
                        _hid.Poll();
                        for (int t = 1; t < 5; ++t)
                        {
                            _hid.Write(commands, (16 * t) + 1, 16);
                            _hid.Poll();
                        }
                    }

                    if (OKNO(200))
                    {
                        return true;

                    }
                    else
                    {
                        NotifyListeners("Retry Packet..");
                        _hid.Sleep(50);
                    }

                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Waits 1 s after the command, then checks up to 10 times at 500 ms intervals, so failure
        /// is reported after about 6 s.
        /// </summary>
        public bool EraseDevice()
        {
            byte[] command = new byte[1] { INSTRUCTION_ERASE_DEVICE };

            _hid.SendAndReceive(0x81, command, 0, 1);

            _hid.Sleep(1000);
            string str = "";

            for (int i = 0; i < 10; i++)
            {
                _hid.Poll();
                str += _hid.ReadRemaining();
                if (str.Contains("OK"))
                {
                    return true;
                }
                _hid.Sleep(500);
            }
            return false;
        } 

        /// <summary>
        /// Switching the version rewrites all five static instruction bytes. Erase, for example,
        /// becomes 0x08 under version 3 and 16 under version 2.
        /// </summary>
        public bool BootVersion3
        {
            get
            {
                return bootVersion3;
            }
            set
            {
                this.bootVersion3 = value;
                if (bootVersion3)
                {
                    INSTRUCTION_VERSION = INSTRUCTION_VERSION_V3;
                    INSTRUCTION_DEVICE = INSTRUCTION_DEVICE_V3;
                    INSTRUCTION_RUN = INSTRUCTION_RUN_V3;
                    INSTRUCTION_ERASE_DEVICE = INSTRUCTION_ERASE_DEVICE_V3;
                    INSTRUCTION_WRITE_ADDRESS = INSTRUCTION_WRITE_ADDRESS_V3;
                }
                else
                {
                    INSTRUCTION_VERSION = INSTRUCTION_VERSION_V2;
                    INSTRUCTION_DEVICE = INSTRUCTION_DEVICE_V2;
                    INSTRUCTION_RUN = INSTRUCTION_RUN_V2;
                    INSTRUCTION_ERASE_DEVICE = INSTRUCTION_ERASE_DEVICE_V2;
                    INSTRUCTION_WRITE_ADDRESS = INSTRUCTION_WRITE_ADDRESS_V2;
                }
            }
        }

        private bool OKNO(long timeout)
        {

            // Timeouts under 100 ms skip the wait and report success after a 5 ms sleep.
            if (timeout < 100)
            {
                _hid.Sleep(5);
                return true;
            }

            long now = swTimer.ElapsedMilliseconds;

            while (swTimer.ElapsedMilliseconds - now < timeout)
            {
                _hid.Poll(); // give the USB API some time to work and receive data.                
                int count = _hid.DataAvailable();
                // The first poll that shows at least 2 bytes decides the result. All pending text
                // is read, and it must equal "OK" or "NO" exactly, so extra bytes count as an
                // unknown reply and return false.
                if (count >= 2)
                {
                    string s = _hid.ReadRemaining();
                    if (s.Equals("OK"))
                    {
                        return true;
                    }
                    else if (s.Equals("NO"))
                    {
                        NotifyListeners("Retry..");
                    }
                    else
                    {
                        NotifyListeners("Unknown Reponse = " + s);
                    }
                    return false;
                }
            }
            NotifyListeners("Timed Out\r\n");
            return false;
        }

        /// <summary>
        /// Any exception, including the one a cancel raises, returns false, and the caller then
        /// reports the upload as failed.
        /// </summary>
        private bool ProgramDevice(Stream progIn)
        {
            int size = (int)progIn.Length;
            long startTime = swTimer.ElapsedMilliseconds;
            int oldPercentage = 0;
            // Only version 3 uses pkg as the send length. Version 2 always sends the fixed 81-byte
            // layout.
            int pkg = 80;
            byte[] commands = new byte[100];
            try
            {
                while (progIn.Position < size)
                {
                    if (_requestCancel)
                    {
                        throw new CancelledException();
                    }
                    if (bootVersion3)
                    {
                        // A version 3 image is a series of records, each a length byte followed by
                        // that many command bytes. The length must fit in the 100-byte commands
                        // array.
                        pkg = progIn.ReadByte();
                        progIn.Read(commands, 0, pkg);
                    }
                    else
                    {
                        // A version 2 image is raw data sent in 80-byte blocks, each after a zero
                        // instruction byte.
                        commands[0] = 0;
                        progIn.Read(commands, 1, 80);
                    }

                    if (!sendWriteCommand(commands, pkg))
                    {
                        return false;
                    }

                    // Example: at position 800 of 8000 bytes this gives 10. A progress event is
                    // raised only when the whole-number percentage changes.
                    int percentDone = (int)((100 * progIn.Position) / size);
                    if (percentDone != oldPercentage)
                    {
                        oldPercentage = percentDone;
                        NotifyListeners(percentDone);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            NotifyListeners("OK in " + (swTimer.ElapsedMilliseconds - startTime) + "ms\r\n");
            return true;
        }
    }
}
