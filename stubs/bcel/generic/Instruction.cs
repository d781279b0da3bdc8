// Outside code: stands in for Apache BCEL's generic.Instruction (no C# port is served). Written
// from the JVM specification (chapter 6, the instruction set) and the callers in src/v. The
// BCEL pieces in src/g (AALOAD, ALOAD, ANEWARRAY, ...) derive from it.
using System;
using System.Runtime.InteropServices;
using u;

namespace g
{
    /// <summary>
    /// One instruction. The tag is the opcode as it stands in the code, so the short forms keep
    /// their own opcode (ILOAD_1 is an ILOAD with tag 27, index 1). Instructions without operands
    /// that no caller tells apart are plain Instruction objects.
    /// </summary>
    [ComVisible(true)]
    public class Instruction
    {
        /// <summary>Bytes the instruction takes in the code, opcode included.</summary>
        protected internal short length = 1;
        protected internal short opcode = -1;

        internal Instruction()
        {
        }

        public Instruction(short opcode, short length)
        {
            this.opcode = opcode;
            this.length = length;
        }

        public virtual short getTag()
        {
            return opcode;
        }

        public virtual int getLength()
        {
            return length;
        }

        /// <summary>Reads the operands that follow the opcode; wide is set after a WIDE prefix.</summary>
        protected internal virtual void initFromFile(ByteSequence bytes, bool wide)
        {
        }

        public override string ToString()
        {
            return GetType().Name + "[" + opcode + "](" + length + ")";
        }

        /// <summary>Reads the instruction that starts at the current position of bytes.</summary>
        public static Instruction readInstruction(ByteSequence bytes)
        {
            bool wide = false;
            short op = (short)bytes.ReadByte();
            if (op == 196)
            {
                wide = true;
                op = (short)bytes.ReadByte();
            }
            Instruction instruction = create(op);
            instruction.opcode = op;
            instruction.initFromFile(bytes, wide);
            return instruction;
        }

        private static Instruction create(short op)
        {
            switch (op)
            {
                case 1: return new ACONST_NULL();
                case 16: return new BIPUSH();
                case 17: return new SIPUSH();
                case 18: return new LDC();
                case 19: return new LDC_W();
                case 20: return new LDC2_W();
                case 21: case 26: case 27: case 28: case 29: return new ILOAD();
                case 22: case 30: case 31: case 32: case 33: return new LLOAD();
                case 23: case 34: case 35: case 36: case 37: return new FLOAD();
                case 24: case 38: case 39: case 40: case 41: return new DLOAD();
                case 25: case 42: case 43: case 44: case 45: return new ALOAD();
                case 50: return new AALOAD();
                case 54: case 59: case 60: case 61: case 62: return new ISTORE();
                case 55: case 63: case 64: case 65: case 66: return new LSTORE();
                case 56: case 67: case 68: case 69: case 70: return new FSTORE();
                case 57: case 71: case 72: case 73: case 74: return new DSTORE();
                case 58: case 75: case 76: case 77: case 78: return new ASTORE();
                case 83: return new AASTORE();
                case 132: return new IINC();
                case 153: case 154: case 155: case 156: case 157: case 158:
                case 159: case 160: case 161: case 162: case 163: case 164:
                case 165: case 166: case 198: case 199: return new IfInstruction();
                case 167: return new GotoInstruction(false);
                case 200: return new GotoInstruction(true);
                case 168: return new JsrInstruction(false);
                case 201: return new JsrInstruction(true);
                case 169: return new RET();
                case 170: return new TABLESWITCH();
                case 171: return new LOOKUPSWITCH();
                case 172: case 173: case 174: case 175: case 177: return new ReturnInstruction(op);
                case 176: return new ARETURN();
                case 178: case 179: case 180: case 181: return new FieldInstruction();
                case 182: case 183: case 184: return new InvokeInstruction(3);
                case 185: case 186: return new InvokeInstruction(5);
                case 187: return new NEW();
                case 188: return new NEWARRAY();
                case 189: return new ANEWARRAY();
                case 190: return new ARRAYLENGTH();
                case 192: return new CHECKCAST();
                case 193: return new INSTANCEOF();
                case 197: return new MULTIANEWARRAY();
                default:
                    if (op < 0 || op > 201 || op == 196)
                    {
                        throw new c.ClassFormatException("Invalid opcode " + op);
                    }
                    return new Instruction(op, 1);
            }
        }
    }

    /// <summary>Marks instructions that push a value (ACONST_NULL, loads, constants).</summary>
    [ComVisible(true)]
    public interface PushInstruction
    {
    }

    /// <summary>Marks instructions that name a class to load (NEW, ANEWARRAY, CHECKCAST, ...).</summary>
    [ComVisible(true)]
    public interface LoadClass
    {
    }

    /// <summary>Marks instructions that allocate (NEW, NEWARRAY, ANEWARRAY, MULTIANEWARRAY).</summary>
    [ComVisible(true)]
    public interface AllocationInstruction
    {
    }

    /// <summary>IRETURN ... RETURN: no operands.</summary>
    [ComVisible(true)]
    public class ReturnInstruction : Instruction
    {
        internal ReturnInstruction()
        {
        }

        public ReturnInstruction(short opcode) : base(opcode, (short)1)
        {
        }
    }

    /// <summary>BIPUSH: pushes a signed byte operand as int.</summary>
    [ComVisible(true)]
    public class BIPUSH : Instruction, ConstantPushInstruction
    {
        private int b;

        internal BIPUSH()
        {
        }

        public ValueType Value
        {
            get { return b; }
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            length = 2;
            b = bytes.ReadSByte();
        }
    }

    /// <summary>SIPUSH: pushes a signed 16-bit operand as int.</summary>
    [ComVisible(true)]
    public class SIPUSH : Instruction, ConstantPushInstruction
    {
        private int s;

        internal SIPUSH()
        {
        }

        public ValueType Value
        {
            get { return s; }
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            length = 3;
            s = bytes.ReadInt16();
        }
    }

    /// <summary>NEWARRAY: array of a primitive type; Typecode 4 boolean ... 11 long.</summary>
    [ComVisible(true)]
    public class NEWARRAY : Instruction, AllocationInstruction
    {
        private sbyte typecode;

        internal NEWARRAY()
        {
        }

        public sbyte Typecode
        {
            get { return typecode; }
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            length = 2;
            typecode = bytes.ReadSByte();
        }
    }

    /// <summary>RET: returns to the address in a local variable (old jsr/ret finally blocks).</summary>
    [ComVisible(true)]
    public class RET : Instruction
    {
        private int index;

        internal RET()
        {
        }

        public int Index
        {
            get { return index; }
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            if (wide)
            {
                index = bytes.ReadUInt16();
                length = 4;
            }
            else
            {
                index = bytes.ReadByte();
                length = 2;
            }
        }
    }
}
