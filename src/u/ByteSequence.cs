/*
 * Reads big-endian values from a signed byte array. It converts the array to bytes, wraps them in
 * a memory stream subclass and gives that stream to EndianBinaryReader. It keeps a typed reference
 * to the same stream, so Index can report how far reading has advanced.
 */
using System;
using System.IO;
using Microsoft.VisualBasic;
using System.Windows.Forms;

using MiscUtil.Conversion;
using MiscUtil.IO;
using System.Runtime.InteropServices;

namespace u {
    [ComVisible(true)]
    public sealed class ByteSequence : EndianBinaryReader {

        private ByteArrayStream byte_stream;
        private sealed class ByteArrayStream : System.IO.MemoryStream {

            internal ByteArrayStream(sbyte[] bytes) : 
                base(SupportClass.ToByteArray(bytes)) {
            }

            internal int getPosition() {
                // The stream's long position is cast to int, which holds for arrays shorter than
                // int.MaxValue.
                return (int)Position;
            }

            internal void unreadByte() {
            }
        }

        public int Index {
            get {
                return byte_stream.getPosition();
            }
        }

        public ByteSequence(sbyte[] bytes) : base(EndianBitConverter.Big, new ByteArrayStream(bytes)) {
            // The base reader owns the stream, and the cast recovers it as ByteArrayStream for use
            // by Index and unreadByte.
            byte_stream = (ByteArrayStream)base.BaseStream;
        }

        internal void unreadByte() {
            byte_stream.unreadByte();
        }
    } //class
} //namespace
