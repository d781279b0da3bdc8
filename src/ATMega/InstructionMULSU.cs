namespace ATMega
{
    /// <summary>
    /// Signed-by-unsigned multiply. It shares mask 0xff88 with FMULSU and differs only in bits 3
    /// and 7 of the opcode.
    /// </summary>
    class InstructionMULSU : Instruction
    {
        ushort r;
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xff88; }
        }

        public override ushort InstructionValue
        {
            get { return 0x0300; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // Both operands are limited to R16 to R23.
            d = (ushort)(16 + garvalin.OpCode.Extract(instruction, 0x70));
            r = (ushort)(16 + garvalin.OpCode.Extract(instruction, 0x7));
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Rd is signed, Rr unsigned.
            ushort temp = (ushort)((sbyte)R[d] * R[r]);
            R[1] = (byte)(temp >> 8);
            R[0] = (byte)(temp & 0xff);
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
            return new InstructionMULSU();
        }

        public override string GetRepresentation()
        {
            return "MULSU R" + d + ", R" + r;
        }
    }
}
