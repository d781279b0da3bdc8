// Outside code: stands in for Apache BCEL's generic.BranchInstruction, Select, TABLESWITCH and
// LOOKUPSWITCH (no C# port is served). Written from the JVM specification (if<cond>, goto,
// jsr, tableswitch, lookupswitch) and the callers in src/v.
using System;
using System.Runtime.InteropServices;
using u;

namespace g
{
    /// <summary>
    /// A jump. The operand is an offset from the instruction's own position; InstructionList
    /// turns it into the target handle once all instructions are read.
    /// </summary>
    [ComVisible(true)]
    public abstract class BranchInstruction : Instruction
    {
        protected int position;
        protected int offset;
        protected InstructionHandle target;

        internal BranchInstruction()
        {
        }

        public virtual InstructionHandle getTarget()
        {
            return target;
        }

        /// <summary>Reads a two-byte offset (four with wide4) after the opcode at position.</summary>
        internal void readOffset(ByteSequence bytes, bool wide4)
        {
            position = bytes.Index - 1;
            if (wide4)
            {
                offset = bytes.ReadInt32();
                length = 5;
            }
            else
            {
                offset = bytes.ReadInt16();
                length = 3;
            }
        }

        internal virtual void resolve(InstructionList list)
        {
            target = list.findHandle(position + offset);
        }
    }

    /// <summary>IFEQ ... IF_ACMPNE, IFNULL, IFNONNULL.</summary>
    [ComVisible(true)]
    public class IfInstruction : BranchInstruction
    {
        internal IfInstruction()
        {
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            readOffset(bytes, false);
        }
    }

    /// <summary>GOTO and GOTO_W.</summary>
    [ComVisible(true)]
    public class GotoInstruction : BranchInstruction
    {
        private readonly bool wideOffset;

        internal GotoInstruction(bool wideOffset)
        {
            this.wideOffset = wideOffset;
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            readOffset(bytes, wideOffset);
        }
    }

    /// <summary>JSR and JSR_W.</summary>
    [ComVisible(true)]
    public class JsrInstruction : BranchInstruction
    {
        private readonly bool wideOffset;

        internal JsrInstruction(bool wideOffset)
        {
            this.wideOffset = wideOffset;
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            readOffset(bytes, wideOffset);
        }
    }

    /// <summary>
    /// A switch: getTarget() is the default target; Matchs[i] jumps to Targets[i]. The operands
    /// start on the next four-byte boundary of the code.
    /// </summary>
    [ComVisible(true)]
    public abstract class Select : BranchInstruction
    {
        protected int[] match;
        protected int[] offsets;
        protected InstructionHandle[] targets;

        internal Select()
        {
        }

        public int[] Matchs
        {
            get { return match; }
        }

        public InstructionHandle[] Targets
        {
            get { return targets; }
        }

        /// <summary>Skips the padding and reads the default offset.</summary>
        protected void readDefault(ByteSequence bytes)
        {
            position = bytes.Index - 1;
            while (bytes.Index % 4 != 0)
            {
                bytes.ReadByte();
            }
            offset = bytes.ReadInt32();
        }

        internal override void resolve(InstructionList list)
        {
            base.resolve(list);
            targets = new InstructionHandle[offsets.Length];
            for (int i = 0; i < offsets.Length; i++)
            {
                targets[i] = list.findHandle(position + offsets[i]);
            }
        }
    }

    [ComVisible(true)]
    public class TABLESWITCH : Select
    {
        internal TABLESWITCH()
        {
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            readDefault(bytes);
            int low = bytes.ReadInt32();
            int high = bytes.ReadInt32();
            int count = high - low + 1;
            match = new int[count];
            offsets = new int[count];
            for (int i = 0; i < count; i++)
            {
                match[i] = low + i;
                offsets[i] = bytes.ReadInt32();
            }
            length = (short)(bytes.Index - position);
        }
    }

    [ComVisible(true)]
    public class LOOKUPSWITCH : Select
    {
        internal LOOKUPSWITCH()
        {
        }

        protected internal override void initFromFile(ByteSequence bytes, bool wide)
        {
            readDefault(bytes);
            int count = bytes.ReadInt32();
            match = new int[count];
            offsets = new int[count];
            for (int i = 0; i < count; i++)
            {
                match[i] = bytes.ReadInt32();
                offsets[i] = bytes.ReadInt32();
            }
            length = (short)(bytes.Index - position);
        }
    }
}
