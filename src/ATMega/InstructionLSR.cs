namespace ATMega
{
    class InstructionLSR : Instruction
    {
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9406; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Bit 0 goes to C and a zero comes in at bit 7, so N is always clear.
            C = Rb[d][0];
            R[d] = (byte)(R[d] >> 1);
            N = false;
            Z = R[d] == 0;
            // With N cleared, V ends up equal to C, and so does S. For example, 0x01 gives 0x00
            // with C, Z, V and S all set.
            V = N ^ C;
            S = N ^ V;
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionLSR();
        }

        public override string GetRepresentation()
        {
            return "LSR R" + d;
        }
    }
}
