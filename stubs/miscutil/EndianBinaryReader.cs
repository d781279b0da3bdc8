// Stand-in for the EndianBinaryReader and EndianBitConverter of Jon Skeet's MiscUtil library
// (not served on NuGet here). Only what u.ByteSequence and the bytecode reader call: a reader
// over a stream that reads numbers in the byte order of its converter.
using System;
using System.IO;

namespace MiscUtil.Conversion
{
    /// <summary>Byte order for EndianBinaryReader: Big (network order, as in class files) or Little.</summary>
    public class EndianBitConverter
    {
        public static readonly EndianBitConverter Big = new EndianBitConverter(false);
        public static readonly EndianBitConverter Little = new EndianBitConverter(true);

        private readonly bool littleEndian;

        private EndianBitConverter(bool littleEndian)
        {
            this.littleEndian = littleEndian;
        }

        public bool IsLittleEndian
        {
            get { return littleEndian; }
        }

        /// <summary>Joins the bytes into an unsigned value in this byte order.</summary>
        internal ulong ToValue(byte[] bytes)
        {
            ulong value = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                int at = littleEndian ? bytes.Length - 1 - i : i;
                value = (value << 8) | bytes[at];
            }
            return value;
        }
    }
}

namespace MiscUtil.IO
{
    using MiscUtil.Conversion;

    public class EndianBinaryReader : IDisposable
    {
        private readonly EndianBitConverter bitConverter;
        private readonly Stream stream;

        public EndianBinaryReader(EndianBitConverter bitConverter, Stream stream)
        {
            this.bitConverter = bitConverter;
            this.stream = stream;
        }

        public Stream BaseStream
        {
            get { return stream; }
        }

        public EndianBitConverter BitConverter
        {
            get { return bitConverter; }
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return buffer;
        }

        public byte ReadByte()
        {
            return ReadExactly(1)[0];
        }

        public sbyte ReadSByte()
        {
            return (sbyte)ReadByte();
        }

        public short ReadInt16()
        {
            return (short)bitConverter.ToValue(ReadExactly(2));
        }

        public ushort ReadUInt16()
        {
            return (ushort)bitConverter.ToValue(ReadExactly(2));
        }

        public int ReadInt32()
        {
            return (int)bitConverter.ToValue(ReadExactly(4));
        }

        public void Dispose()
        {
            stream.Dispose();
        }
    }
}
