// Outside code: stands in for Apache BCEL's generic.CPInstruction and the instructions that
// refer to the constant pool (LDC, field and invoke instructions, NEW, CHECKCAST, INSTANCEOF,
// MULTIANEWARRAY), and for generic.Type and ConstantPoolGen (no C# port is served). Written from
// the JVM specification and the callers in src/v. ANEWARRAY is one of the BCEL pieces in src/g.
using System;
using System.Runtime.InteropServices;
using u;

namespace g
{
    /// <summary>A type by its descriptor, e.g. "I", "Ljava/lang/String;", "[[I". ToString gives the descriptor.</summary>
    [ComVisible(true)]
    public class Type
    {
        private readonly string signature;

        public Type(string signature)
        {
            this.signature = signature;
        }

        public string Signature
        {
            get { return signature; }
        }

        public override string ToString()
        {
            return signature;
        }
    }

    /// <summary>The constant pool as the instructions resolve their operands against it.</summary>
    [ComVisible(true)]
    public class ConstantPoolGen
    {
        private readonly c.ConstantPool constantPool;

        public ConstantPoolGen(c.ConstantPool cp)
        {
            constantPool = cp;
        }

        public c.ConstantPool ConstantPool
        {
            get { return constantPool; }
        }

        public c.Constant getConstant(int index)
        {
            return constantPool.getConstant(index);
        }
    }

    /// <summary>An instruction with a two-byte constant-pool index operand.</summary>
    [ComVisible(true)]
    public abstract class CPInstruction : Instruction
    {
        protected int index;

        internal CPInstruction()
        {
        }

        protected internal CPInstruction(short opcode, int index) : base(opcode, (short)3)
        {
            this.index = index;
        }

        public virtual int getIndex()
        {
            return index;
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            index = bytes.ReadUInt16();
            length = 3;
        }

        /// <summary>The class the operand names: an object type "Lname;" or, for an array class, its descriptor.</summary>
        public virtual Type getType(ConstantPoolGen cpg)
        {
            string name = cpg.ConstantPool.getConstantString(index, 7);
            if (name.StartsWith("["))
            {
                return new Type(name);
            }
            return new Type("L" + name + ";");
        }
    }

    /// <summary>LDC: one-byte index of an int, float, String or Class constant.</summary>
    [ComVisible(true)]
    public class LDC : CPInstruction, PushInstruction
    {
        internal LDC()
        {
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            index = bytes.ReadByte();
            length = 2;
        }

        /// <summary>The type of the constant: I, F, J, D, Ljava/lang/String; or Ljava/lang/Class;.</summary>
        public override Type getType(ConstantPoolGen cpg)
        {
            switch (cpg.getConstant(index).Tag)
            {
                case 3: return new Type("I");
                case 4: return new Type("F");
                case 5: return new Type("J");
                case 6: return new Type("D");
                case 7: return new Type("Ljava/lang/Class;");
                case 8: return new Type("Ljava/lang/String;");
                default: throw new c.ClassFormatException("Unknown constant type at " + index);
            }
        }
    }

    /// <summary>LDC_W: LDC with a two-byte index.</summary>
    [ComVisible(true)]
    public class LDC_W : LDC
    {
        internal LDC_W()
        {
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            index = bytes.ReadUInt16();
            length = 3;
        }
    }

    /// <summary>LDC2_W: two-byte index of a long or double constant.</summary>
    [ComVisible(true)]
    public class LDC2_W : LDC
    {
        internal LDC2_W()
        {
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            index = bytes.ReadUInt16();
            length = 3;
        }
    }

    /// <summary>An instruction whose operand is a Fieldref, Methodref or InterfaceMethodref.</summary>
    [ComVisible(true)]
    public abstract class FieldOrMethod : CPInstruction, LoadClass
    {
        internal FieldOrMethod()
        {
        }

        private c.ConstantNameAndType nameAndType(ConstantPoolGen cpg)
        {
            c.ConstantCP cp = (c.ConstantCP)cpg.getConstant(index);
            return (c.ConstantNameAndType)cpg.getConstant(cp.NameAndTypeIndex);
        }

        /// <summary>The class that holds the member, with dots.</summary>
        public virtual string getClassName(ConstantPoolGen cpg)
        {
            c.ConstantCP cp = (c.ConstantCP)cpg.getConstant(index);
            return cpg.ConstantPool.getConstantString(cp.ClassIndex, 7).Replace('/', '.');
        }

        public virtual string getName(ConstantPoolGen cpg)
        {
            return ((c.ConstantUtf8)cpg.getConstant(nameAndType(cpg).NameIndex)).Bytes;
        }

        /// <summary>The member's descriptor.</summary>
        public virtual string getSignature(ConstantPoolGen cpg)
        {
            return ((c.ConstantUtf8)cpg.getConstant(nameAndType(cpg).SignatureIndex)).Bytes;
        }
    }

    /// <summary>GETSTATIC, PUTSTATIC, GETFIELD, PUTFIELD.</summary>
    [ComVisible(true)]
    public class FieldInstruction : FieldOrMethod
    {
        internal FieldInstruction()
        {
        }

        public virtual string getFieldName(ConstantPoolGen cpg)
        {
            return getName(cpg);
        }
    }

    /// <summary>INVOKEVIRTUAL, INVOKESPECIAL, INVOKESTATIC (3 bytes); INVOKEINTERFACE, INVOKEDYNAMIC (5 bytes).</summary>
    [ComVisible(true)]
    public class InvokeInstruction : FieldOrMethod
    {
        private readonly short size;

        internal InvokeInstruction(short size)
        {
            this.size = size;
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            index = bytes.ReadUInt16();
            // INVOKEINTERFACE: count and a zero byte; INVOKEDYNAMIC: two zero bytes.
            for (int i = 3; i < size; i++)
            {
                bytes.ReadByte();
            }
            length = size;
        }
    }

    [ComVisible(true)]
    public class NEW : CPInstruction, LoadClass, AllocationInstruction
    {
        internal NEW()
        {
        }
    }

    [ComVisible(true)]
    public class CHECKCAST : CPInstruction, LoadClass
    {
        internal CHECKCAST()
        {
        }
    }

    [ComVisible(true)]
    public class INSTANCEOF : CPInstruction, LoadClass
    {
        internal INSTANCEOF()
        {
        }
    }

    /// <summary>MULTIANEWARRAY: array class index and the number of dimensions to create.</summary>
    [ComVisible(true)]
    public class MULTIANEWARRAY : CPInstruction, LoadClass, AllocationInstruction
    {
        private short dimensions;

        internal MULTIANEWARRAY()
        {
        }

        public short Dimensions
        {
            get { return dimensions; }
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            index = bytes.ReadUInt16();
            dimensions = bytes.ReadByte();
            length = 4;
        }
    }
}
