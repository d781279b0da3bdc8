// Outside code: stands in for Apache BCEL's classfile.ConstantPool (no C# port is served).
// Written from the JVM class-file specification (4.4); only what the callers in src/v use.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace c
{
    [ComVisible(true)]
    public sealed class ConstantPool
    {
        private readonly Constant[] pool;

        internal ConstantPool(BinaryReaderBE input)
        {
            int count = input.ReadU2();
            pool = new Constant[count];
            for (int i = 1; i < count; i++)
            {
                byte tag = input.ReadU1();
                switch (tag)
                {
                    case 1: pool[i] = new ConstantUtf8(input.ReadModifiedUtf8()); break;
                    case 3: pool[i] = new ConstantInteger(input.ReadS4()); break;
                    case 4: pool[i] = new ConstantFloat(BitConverter.ToSingle(BitConverter.GetBytes(input.ReadS4()), 0)); break;
                    case 5: pool[i] = new ConstantLong(input.ReadS8()); break;
                    case 6: pool[i] = new ConstantDouble(BitConverter.Int64BitsToDouble(input.ReadS8())); break;
                    case 7: pool[i] = new ConstantClass(input.ReadU2()); break;
                    case 8: pool[i] = new ConstantString(input.ReadU2()); break;
                    case 9:
                    case 10:
                    case 11: pool[i] = new ConstantCP(tag, input.ReadU2(), input.ReadU2()); break;
                    case 12: pool[i] = new ConstantNameAndType(input.ReadU2(), input.ReadU2()); break;
                    // Tags 15 to 20 keep only their tag in this stub, whereas BCEL builds a
                    // constant of the matching type that holds its indices.
                    case 15: input.ReadU1(); input.ReadU2(); pool[i] = new ConstantOther(tag); break;
                    case 16:
                    case 19:
                    case 20: input.ReadU2(); pool[i] = new ConstantOther(tag); break;
                    case 17:
                    case 18: input.ReadU2(); input.ReadU2(); pool[i] = new ConstantOther(tag); break;
                    default: throw new ClassFormatException("Invalid constant pool tag " + tag + " at entry " + i);
                }
                // Long and double take two entries; the second is unusable.
                if (tag == 5 || tag == 6)
                {
                    i++;
                }
            }
        }

        public int Length
        {
            get { return pool.Length; }
        }

        public Constant getConstant(int index)
        {
            // Index 0 throws in this stub; BCEL checks only the array bounds, so there index 0
            // gives the empty slot, null.
            if (index <= 0 || index >= pool.Length)
            {
                throw new ClassFormatException("Invalid constant pool index " + index);
            }
            return pool[index];
        }

        /// <summary>The entry at index, which must carry the given tag.</summary>
        public Constant getConstant(int index, byte tag)
        {
            Constant constant = getConstant(index);
            if (constant == null || constant.Tag != tag)
            {
                throw new ClassFormatException("Expected constant of tag " + tag + " at index " + index);
            }
            return constant;
        }

        /// <summary>
        /// The text a Class (7) or String (8) entry names: for a class its internal name, with
        /// slashes. Index 0 (a catch-all handler's catch type) names nothing and gives null.
        /// </summary>
        public string getConstantString(int index, byte tag)
        {
            // Index 0 gives null in this stub; BCEL has no such case and throws, since entry 0 is
            // empty.
            if (index == 0)
            {
                return null;
            }
            Constant constant = getConstant(index, tag);
            int utf8;
            if (constant is ConstantClass)
            {
                utf8 = ((ConstantClass)constant).NameIndex;
            }
            else if (constant is ConstantString)
            {
                utf8 = ((ConstantString)constant).StringIndex;
            }
            else
            {
                throw new ClassFormatException("Constant of tag " + tag + " holds no string");
            }
            return ((ConstantUtf8)getConstant(utf8, 1)).Bytes;
        }

        internal string getUtf8(int index)
        {
            return ((ConstantUtf8)getConstant(index, 1)).Bytes;
        }
    }

    [ComVisible(true)]
    public class ClassFormatException : Exception
    {
        public ClassFormatException(string message) : base(message)
        {
        }
    }

    /// <summary>Big-endian reads of the class-file's u1/u2/u4 items.</summary>
    internal sealed class BinaryReaderBE
    {
        private readonly Stream stream;

        internal BinaryReaderBE(Stream stream)
        {
            this.stream = stream;
        }

        internal byte ReadU1()
        {
            int b = stream.ReadByte();
            if (b < 0)
            {
                throw new ClassFormatException("Unexpected end of class file");
            }
            return (byte)b;
        }

        internal int ReadU2()
        {
            return (ReadU1() << 8) | ReadU1();
        }

        internal int ReadS4()
        {
            return (ReadU2() << 16) | ReadU2();
        }

        internal long ReadS8()
        {
            long high = (uint)ReadS4();
            long low = (uint)ReadS4();
            return (high << 32) | low;
        }

        internal byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                bytes[i] = ReadU1();
            }
            return bytes;
        }

        /// <summary>CONSTANT_Utf8: a u2 length and the "modified UTF-8" bytes of 4.4.7.</summary>
        internal string ReadModifiedUtf8()
        {
            byte[] bytes = ReadBytes(ReadU2());
            System.Text.StringBuilder text = new System.Text.StringBuilder(bytes.Length);
            int i = 0;
            while (i < bytes.Length)
            {
                int b = bytes[i++];
                if (b < 0x80)
                {
                    text.Append((char)b);
                }
                else if ((b & 0xE0) == 0xC0)
                {
                    text.Append((char)(((b & 0x1F) << 6) | (bytes[i++] & 0x3F)));
                }
                else
                {
                    int b2 = bytes[i++];
                    int b3 = bytes[i++];
                    text.Append((char)(((b & 0x0F) << 12) | ((b2 & 0x3F) << 6) | (b3 & 0x3F)));
                }
            }
            return text.ToString();
        }
    }
}
