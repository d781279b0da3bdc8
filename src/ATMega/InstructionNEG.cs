namespace ATMega
{
    /// <summary>
    /// Two's-complement negate in place.
    /// </summary>
    class InstructionNEG : Instruction
    {
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9401; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // The original value is kept in Ri so H can use its bit 3 after R[d] is overwritten.
            Ri.content = R[d];
            R[d] = (byte)(0 - R[d]);
            byte rd = R[d];
            H = Rb[d][3] || Ri[3];
            // 0x80 has no positive counterpart and stays 0x80 with V set.
            V = rd == 0x80;
            N = rd > 127;
            Z = rd == 0;
            // C is clear only when the result is zero. For example, 0x01 gives 0xFF with C and N
            // set.
            C = rd != 0;
            S = N ^ V;
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionNEG();
        }

        public override string GetRepresentation()
        {
            return "NEG R" + d;
        }
    }
}
