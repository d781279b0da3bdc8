// Stands in for ArduinoUploader (the ArduinoSketchUploader library, not served), which
// SourceProjectSheet uses to put a built sketch (Intel HEX lines) on a board through its
// bootloader. This stand-in speaks the STK500 v1 protocol of the Uno and Nano bootloaders over
// the serial port; the Mega 2560's STK500 v2 bootloader is not spoken and is reported as such.
// Progress goes to the messenger as the ProgrammerFlyout reads it ("status", "progress", "done").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Threading;
using com.solvaria.interfaces;

namespace ArduinoUploader.Hardware
{
    public enum ArduinoModel
    {
        UnoR3,
        NanoR3,
        Mega2560
    }
}

namespace ArduinoUploader
{
    public class ArduinoSketchUploaderOptions
    {
        public string PortName { get; set; }
        public Hardware.ArduinoModel ArduinoModel { get; set; }
    }

    public class ArduinoSketchUploader
    {
        private const byte STK_OK = 0x10, STK_INSYNC = 0x14, CRC_EOP = 0x20;
        private const byte STK_GET_SYNC = 0x30, STK_ENTER_PROGMODE = 0x50, STK_LEAVE_PROGMODE = 0x51;
        private const byte STK_LOAD_ADDRESS = 0x55, STK_PROG_PAGE = 0x64;
        private const int PAGE_SIZE = 128;

        private readonly ArduinoSketchUploaderOptions options;
        private readonly IMessenger messenger;
        private readonly int baud;

        public ArduinoSketchUploader(ArduinoSketchUploaderOptions options, IMessenger messenger, int baud)
        {
            this.options = options;
            this.messenger = messenger;
            this.baud = baud;
        }

        private void Notify(string type, string msg)
        {
            if (messenger != null)
                messenger.notifyMessage(type, msg);
        }

        public void UploadSketch(IEnumerable<string> hexLines)
        {
            try
            {
                if (options.ArduinoModel == Hardware.ArduinoModel.Mega2560)
                    throw new NotSupportedException("the Mega 2560 bootloader (STK500 v2) is not supported");
                byte[] image = ReadHex(hexLines);
                using (SerialPort port = new SerialPort(options.PortName, baud))
                {
                    port.ReadTimeout = 1000;
                    port.Open();
                    // A DTR pulse resets the board into its bootloader.
                    port.DtrEnable = false;
                    Thread.Sleep(50);
                    port.DtrEnable = true;
                    Thread.Sleep(250);
                    port.DiscardInBuffer();
                    Command(port, new byte[] { STK_GET_SYNC });
                    Command(port, new byte[] { STK_ENTER_PROGMODE });
                    for (int address = 0; address < image.Length; address += PAGE_SIZE)
                    {
                        int words = address / 2;
                        Command(port, new byte[] { STK_LOAD_ADDRESS, (byte)(words & 0xFF), (byte)(words >> 8) });
                        int size = Math.Min(PAGE_SIZE, image.Length - address);
                        byte[] page = new byte[4 + size];
                        page[0] = STK_PROG_PAGE;
                        page[1] = (byte)(size >> 8);
                        page[2] = (byte)(size & 0xFF);
                        page[3] = (byte)'F';
                        Array.Copy(image, address, page, 4, size);
                        Command(port, page);
                        Notify("progress", ((address + size) * 100 / image.Length).ToString(CultureInfo.InvariantCulture));
                    }
                    Command(port, new byte[] { STK_LEAVE_PROGMODE });
                }
                Notify("status", "Upload complete");
            }
            catch (Exception ex)
            {
                // In this stub a failure is only reported as a status message and UploadSketch
                // returns normally. The ArduinoSketchUploader library throws instead.
                Notify("status", "Upload failed: " + ex.Message);
            }
            Notify("done", "");
        }

        private static void Command(SerialPort port, byte[] body)
        {
            port.Write(body, 0, body.Length);
            port.Write(new byte[] { CRC_EOP }, 0, 1);
            if (port.ReadByte() != STK_INSYNC || port.ReadByte() != STK_OK)
                throw new InvalidOperationException("the bootloader did not answer");
        }

        /// <summary>
        /// The flash image of Intel HEX data records (types 00, 01, 02, 04).
        /// </summary>
        private static byte[] ReadHex(IEnumerable<string> lines)
        {
            byte[] memory = new byte[256 * 1024];
            int top = 0, baseAddress = 0;
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (!line.StartsWith(":"))
                    continue;
                int count = Convert.ToInt32(line.Substring(1, 2), 16);
                int offset = Convert.ToInt32(line.Substring(3, 4), 16);
                int type = Convert.ToInt32(line.Substring(7, 2), 16);
                if (type == 1)
                    break;
                if (type == 2)
                    baseAddress = Convert.ToInt32(line.Substring(9, 4), 16) << 4;
                else if (type == 4)
                    baseAddress = Convert.ToInt32(line.Substring(9, 4), 16) << 16;
                else if (type == 0)
                    for (int i = 0; i < count; i++)
                    {
                        int a = baseAddress + offset + i;
                        memory[a] = Convert.ToByte(line.Substring(9 + i * 2, 2), 16);
                        top = Math.Max(top, a + 1);
                    }
            }
            byte[] image = new byte[top];
            Array.Copy(memory, image, top);
            return image;
        }
    }
}
