namespace ATMega
{
    /// <summary>
    /// Fractional signed-by-unsigned multiply. It differs from MULSU only in the opcode bits set by
    /// 0x0388.
    /// </summary>
    class InstructionFMULSU : Instruction
    {
        ushort d;
        ushort r;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xff88; }
        }

        public override ushort InstructionValue
        {
            get { return 0x0388; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // Both operands are limited to R16 to R23 by the three-bit fields.
            d = (ushort)(16 + garvalin.OpCode.Extract(instruction, 0x70));
            r = (ushort)(16 + garvalin.OpCode.Extract(instruction, 0x7));
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Rd is signed and Rr unsigned; the product is shifted left once (1.7 format).
            ushort temp = (ushort)((sbyte)R[d] * R[r]);
            // C must be taken before the shift, since the shift drops bit 15. For example, -1 * 2
            // gives 0xFFFE, so C is set and R1:R0 becomes 0xFFFC.
            C = garvalin.BitField.Get(temp, 15);
            temp <<= 1;
            R[1] = (byte)(temp >> 8);
            R[0] = (byte)(temp & 0xff);
            Z = temp == 0;
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionFMULSU();
        }

        public override string GetRepresentation()
        {
            return "FMULSU R" + d + ", R" + r;
        }
    }
}
