/*
 * Emulates branch-if-status-bit-set: Decode precomputes the taken and fall-through addresses from
 * a seven-bit signed offset, and Do and Ticks choose between them by the current status bit.
 */
namespace ATMega
{
    class InstructionBRBS : Instruction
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
            get { return 0xf000; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            k = garvalin.OpCode.Extract(instruction, 0x03f8);
            s = garvalin.OpCode.Extract(instruction, 0x0007);

            // Bit 6 marks a negative offset; e.g. k = 0x40 gives ((~0x40 + 1) & 0x7f) = 0x40, so
            // k1 = -64, the largest backward step.
            if (garvalin.BitField.Get(k, 6))
                k1 = (short)(-((~k + 1) & 0x7f));
            else
                k1 = (short)k;

            PC_T = (ushort)(PC + k1 + 1);
            PC_F = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Taken when the bit is set: PC + k1 + 1, costing 2 cycles in Ticks; otherwise PC + 1
            // and 1 cycle.
            if (garvalin.BitField.Get(statusreg.flag, s))
                PC = PC_T;
            else
                PC =  PC_F;
        }
        public override int Ticks(ushort instruction)
        {
            if (garvalin.BitField.Get(statusreg.flag, s))
                return 2;
            else
                return 1;
        }

        public override Instruction CreateNew()
        {
            return new InstructionBRBS();
        }
        public override string GetRepresentation()
        {
            return "BRBS R" + s + ", " + k1.ToString("x");
        }
    }
}
