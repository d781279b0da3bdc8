namespace ATMega
{
    /// <summary>
    /// Adds one and wraps 0xFF to 0x00, which sets Z and clears V.
    /// </summary>
    class InstructionINC : Instruction
    {
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9403; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // The byte cast keeps the wrap-around inside 8 bits.
            R[d] = (byte)(R[d] + 1);
            byte rd = R[d];
            // Only 0x7F + 1 overflows; C is left as it was.
            V = rd == 0x80;
            N = rd > 127;
            Z = rd == 0;
            S = N ^ V;
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionINC();
        }

        public override string GetRepresentation()
        {
            return "INC R" + d;
        }
    }
}
