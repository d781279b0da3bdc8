namespace ATMega
{
    /// <summary>
    /// Signed 8x8 multiply of two registers from the upper half.
    /// </summary>
    class InstructionMULS : Instruction
    {
        ushort r;
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xff00; }
        }

        public override ushort InstructionValue
        {
            get { return 0x0200; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // Both operands are limited to R16 to R31.
            d = (ushort)(16 + garvalin.OpCode.Extract(instruction, 0x00f0));
            r = (ushort)(16 + garvalin.OpCode.Extract(instruction, 0x000f));
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Signed product, e.g. -1 * 2 gives 0xFFFE in R1:R0.
            ushort temp = (ushort)((sbyte)R[d] * (sbyte)R[r]);
            R[1] = (byte)(temp >> 8);
            R[0] = (byte)(temp & 0xff);
            // The largest product is -128 * -128 = 16384 (0x4000), so C stays clear there.
            C = garvalin.BitField.Get(temp, 15);
            Z = temp == 0;
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionMULS();
        }

        public override string GetRepresentation()
        {
            return "MULS R" + d + ", R" + r;
        }
    }
}
