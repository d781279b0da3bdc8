using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using USB.LornedexIO;

namespace SolvaRia
{
    /// <summary>
    /// The serial line to a Parallax Propeller on a board (the Infinity shield), through the
    /// board's HID serial stream; its reset line is the board's Propeller reset.
    /// </summary>
    public class PropellerConnection
    {
        private BelnonorIODevice _device;

        public PropellerConnection(BelnonorIODevice device)
        {
            _device = device;
        }

        public void Reset()
        {
            _device.BelnonorHID.PropellerResetHOLD();
            Thread.Sleep(10);
            _device.BelnonorHID.PropellerResetRELEASE();
        }

        public void Write(byte[] data)
        {
            _device.BelnonorHID.Write(data, 0, data.Length);
        }

        public void Flush()
        {
            _device.BelnonorHID.Flush();
        }

        /// <summary>
        /// The next byte from the Propeller, or -1 after timeout milliseconds.
        /// </summary>
        public int ReadByte(int timeout)
        {
            Stopwatch timer = Stopwatch.StartNew();
            BelnonorHID hid = _device.BelnonorHID;
            while (hid.DataAvailable() == 0)
            {
                hid.Poll();
                if (timer.ElapsedMilliseconds > timeout)
                    return -1;
            }
            return hid.ReadByte();
        }
    }

    /// <summary>
    /// Loads a Propeller binary image into the chip's RAM and runs it, by the chip's serial boot
    /// protocol: reset, the LFSR handshake (250 bits sent, 250 bits and the version echoed back),
    /// the command, the image length in longs, the longs (3 bits per byte), then the checksum ack.
    /// </summary>
    public class PropellerBootloader
    {
        const int COMMAND_LOAD_RAM_RUN = 1;
        const int TIMEOUT = 200;

        private PropellerConnection _connection;

        public PropellerBootloader(PropellerConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Returns the chip version, or -1 when the chip does not answer or refuses the image.
        /// </summary>
        public int Boot(string binaryFile)
        {
            if (!File.Exists(binaryFile))
                return -1;
            byte[] image = File.ReadAllBytes(binaryFile);

            _connection.Reset();
            Thread.Sleep(90);
            _connection.Flush();

            List<byte> handshake = new List<byte>();
            handshake.Add(0xF9);
            int lfsr = 'P';
            for (int i = 0; i < 250; i++)
                handshake.Add((byte)(0xFE | IterateLfsr(ref lfsr)));
            for (int i = 0; i < 250 + 8; i++)
                handshake.Add(0xF9);
            _connection.Write(handshake.ToArray());

            for (int i = 0; i < 250; i++)
            {
                if (_connection.ReadByte(TIMEOUT) != (0xFE | IterateLfsr(ref lfsr)))
                    return -1;
            }
            int version = 0;
            for (int i = 0; i < 8; i++)
            {
                int rx = _connection.ReadByte(TIMEOUT);
                if (rx < 0)
                    return -1;
                version = (version >> 1) | ((rx & 1) << 7);
            }

            int longs = (image.Length + 3) / 4;
            List<byte> load = new List<byte>();
            EncodeLong(load, COMMAND_LOAD_RAM_RUN);
            EncodeLong(load, longs);
            for (int i = 0; i < longs; i++)
            {
                int value = 0;
                for (int b = 0; b < 4; b++)
                    if (4 * i + b < image.Length)
                        value |= image[4 * i + b] << (8 * b);
                EncodeLong(load, value);
            }
            _connection.Write(load.ToArray());

            // The chip answers each 0xF9 clock with 0xFE once the checksum is right, 0xFF if not.
            for (int i = 0; i < 100; i++)
            {
                _connection.Write(new byte[] { 0xF9 });
                int ack = _connection.ReadByte(TIMEOUT);
                if (ack == 0xFE)
                    return version;
                if (ack == 0xFF)
                    return -1;
            }
            return -1;
        }

        static int IterateLfsr(ref int lfsr)
        {
            int bit = lfsr & 1;
            lfsr = ((lfsr << 1) & 0xFE) | (((lfsr >> 7) ^ (lfsr >> 5) ^ (lfsr >> 4) ^ (lfsr >> 1)) & 1);
            return bit;
        }

        // 32 bits, low first, 3 bits a byte in 11 bytes.
        static void EncodeLong(List<byte> output, int value)
        {
            uint v = (uint)value;
            for (int i = 0; i < 10; i++)
            {
                output.Add((byte)(0x92 | (v & 1) | ((v & 2) << 2) | ((v & 4) << 4)));
                v >>= 3;
            }
            output.Add((byte)(0xF2 | (v & 1) | ((v & 2) << 2)));
        }
    }
}
