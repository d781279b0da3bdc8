// Outside code: stands in for Apache BCEL's generic.LocalVariableInstruction, the typed loads
// and stores and IINC (no C# port is served). Written from the JVM specification (iload, istore,
// iinc, wide) and the callers in src/v. ALOAD is one of the BCEL pieces in src/g.
using System;
using System.Runtime.InteropServices;
using u;

namespace g
{
    /// <summary>
    /// A load or store of a local variable. canonTag is the long form (ILOAD 21), cTag the first
    /// short form (ILOAD_0 26); the short forms carry the index in the opcode.
    /// </summary>
    [ComVisible(true)]
    public abstract class LocalVariableInstruction : Instruction
    {
        private readonly short canonTag;
        private readonly short cTag;
        protected int n = -1;

        internal LocalVariableInstruction(short canonTag, short cTag)
        {
            this.canonTag = canonTag;
            this.cTag = cTag;
            opcode = canonTag;
        }

        protected LocalVariableInstruction(short canonTag, short cTag, int n) : this(canonTag, cTag)
        {
            this.n = n;
            if (n >= 0 && n <= 3)
            {
                opcode = (short)(cTag + n);
                length = 1;
            }
            else if (n <= 255)
            {
                length = 2;
            }
            else
            {
                length = 4;
            }
        }

        /// <summary>The local variable slot.</summary>
        public int Index
        {
            get { return n; }
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            if (opcode >= cTag && opcode <= cTag + 3)
            {
                n = opcode - cTag;
                length = 1;
            }
            else if (wide)
            {
                n = bytes.ReadUInt16();
                length = 4;
            }
            else
            {
                n = bytes.ReadByte();
                length = 2;
            }
        }
    }

    [ComVisible(true)]
    public class ILOAD : LocalVariableInstruction, PushInstruction
    {
        internal ILOAD() : base((short)21, (short)26) { }
    }

    [ComVisible(true)]
    public class LLOAD : LocalVariableInstruction, PushInstruction
    {
        internal LLOAD() : base((short)22, (short)30) { }
    }

    [ComVisible(true)]
    public class FLOAD : LocalVariableInstruction, PushInstruction
    {
        internal FLOAD() : base((short)23, (short)34) { }
    }

    [ComVisible(true)]
    public class DLOAD : LocalVariableInstruction, PushInstruction
    {
        internal DLOAD() : base((short)24, (short)38) { }
    }

    [ComVisible(true)]
    public class ISTORE : LocalVariableInstruction
    {
        internal ISTORE() : base((short)54, (short)59) { }
    }

    [ComVisible(true)]
    public class LSTORE : LocalVariableInstruction
    {
        internal LSTORE() : base((short)55, (short)63) { }
    }

    [ComVisible(true)]
    public class FSTORE : LocalVariableInstruction
    {
        internal FSTORE() : base((short)56, (short)67) { }
    }

    [ComVisible(true)]
    public class DSTORE : LocalVariableInstruction
    {
        internal DSTORE() : base((short)57, (short)71) { }
    }

    [ComVisible(true)]
    public class ASTORE : LocalVariableInstruction
    {
        internal ASTORE() : base((short)58, (short)75) { }
    }

    /// <summary>IINC: adds a signed constant to an int local; it has no short forms.</summary>
    [ComVisible(true)]
    public class IINC : LocalVariableInstruction
    {
        private int c;

        internal IINC() : base((short)132, (short)-10)
        {
        }

        public int Increment
        {
            get { return c; }
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            if (wide)
            {
                n = bytes.ReadUInt16();
                c = bytes.ReadInt16();
                length = 6;
            }
            else
            {
                n = bytes.ReadByte();
                c = bytes.ReadSByte();
                length = 3;
            }
        }
    }
}
