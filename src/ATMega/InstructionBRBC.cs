/*
 * Emulates branch-if-status-bit-clear: Decode turns the seven-bit signed offset into both possible
 * next addresses, and Do and Ticks pick one by testing the current status bit.
 */
namespace ATMega
{
    class InstructionBRBC : Instruction
    {
        ushort k;
        ushort s;
        short k1;
        
        ushort PC_T;
        ushort PC_F;

        public override ushort DecodeMask
        {
            get { return 0xfc00; }
        }

        public override ushort InstructionValue
        {
            get { return 0xf400; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            k = garvalin.OpCode.Extract(instruction, 0x03f8);
            s = garvalin.OpCode.Extract(instruction, 0x0007);

            // Bit 6 is the sign of the seven-bit offset. A negative value is negated via two's
            // complement on seven bits, e.g. k=0x7F gives -1.
            if (garvalin.BitField.Get(k, 6))
                k1 = (short)(-( ((~k + 1) & 0x7f) ));
            else
                k1 = (short)k;

            // The target is relative to the next word; e.g. PC = 100 and k1 = -3 give 98.
            PC_T = (ushort)(PC + k1 + 1);
            PC_F = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // A set bit means no branch, so execution falls through to PC + 1.
            if (garvalin.BitField.Get(statusreg.flag, s))
                PC = PC_F;
            else
                PC = PC_T;
        }
        public override int Ticks(ushort instruction)
        {
            // The cycle count repeats the same test, so it must be read with the flags as Do will
            // see them: 1 when falling through, 2 when taking the branch.
            if (garvalin.BitField.Get(statusreg.flag, s))
                return 1;
            else
                return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionBRBC();
        }
        public override string GetRepresentation()
        {
            return "BRBC R" + s + ", " + k1.ToString("x");
        }
    }
}
