namespace ATMega
{
    /// <summary>
    /// Unsigned 8x8 multiply of any two registers.
    /// </summary>
    class InstructionMUL : Instruction
    {
        ushort r;
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfc00; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9c00; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            r = garvalin.OpCode.Extract(instruction, 0x020f);
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Unsigned product, always in R1:R0.
            ushort temp = (ushort)(R[d] * R[r]);
            R[1] = (byte)(temp >> 8);
            R[0] = (byte)(temp & 0xff);
            // C is bit 15 of the product, which is set for 0xFE01.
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
            return new InstructionMUL();
        }

        public override string GetRepresentation()
        {
            return "MUL R" + d + ", R" + r;
        }
    }
}
