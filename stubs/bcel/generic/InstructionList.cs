// Outside code: stands in for Apache BCEL's generic.InstructionList and InstructionHandle (no
// C# port is served). Written from the JVM specification and the callers in src/v: it decodes a
// method's bytecode (read through u.ByteSequence) into handles in code order.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using u;

namespace g
{
    /// <summary>One instruction of a list and its byte offset in the code.</summary>
    [ComVisible(true)]
    public class InstructionHandle
    {
        private readonly Instruction instruction;
        private readonly int position;

        /// <summary>The handle's index in its list, filled in by the interpreter on first use; -1 until then.</summary>
        public int cache_index = -1;

        internal InstructionHandle(Instruction instruction, int position)
        {
            this.instruction = instruction;
            this.position = position;
        }

        public Instruction getInstruction()
        {
            return instruction;
        }

        /// <summary>The byte offset of the instruction in the method's code.</summary>
        public int getPosition()
        {
            return position;
        }

        public override string ToString()
        {
            return position + ": " + instruction;
        }
    }

    [ComVisible(true)]
    public class InstructionList
    {
        private readonly InstructionHandle[] handles;

        /// <summary>Decodes code, resolving every jump to the handle it lands on.</summary>
        public InstructionList(byte[] code)
        {
            List<InstructionHandle> list = new List<InstructionHandle>();
            ByteSequence bytes = new ByteSequence(SupportClass.ToSByteArray(code));
            while (bytes.Index < code.Length)
            {
                int position = bytes.Index;
                list.Add(new InstructionHandle(Instruction.readInstruction(bytes), position));
            }
            handles = list.ToArray();
            foreach (InstructionHandle handle in handles)
            {
                if (handle.getInstruction() is BranchInstruction)
                {
                    ((BranchInstruction)handle.getInstruction()).resolve(this);
                }
            }
        }

        public InstructionHandle[] InstructionHandles
        {
            get { return handles; }
        }

        public int Length
        {
            get { return handles.Length; }
        }

        /// <summary>The handle of the instruction that starts at byte offset position.</summary>
        internal InstructionHandle findHandle(int position)
        {
            int low = 0;
            int high = handles.Length - 1;
            while (low <= high)
            {
                int mid = (low + high) / 2;
                int at = handles[mid].getPosition();
                if (at == position)
                {
                    return handles[mid];
                }
                if (at < position)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid - 1;
                }
            }
            throw new c.ClassFormatException("No instruction at offset " + position);
        }
    }
}
