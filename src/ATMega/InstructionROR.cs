namespace ATMega
{
    class InstructionROR : Instruction
    {
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9407; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // The old C comes in at bit 7 and bit 0 goes out to C.
            bool oldC = C;
            // C has to be taken before the shift, which drops bit 0.
            C = Rb[d][0];
            R[d] = (byte)((R[d] >> 1) | (oldC ? 0x80 : 0));
            N = Rb[d][7];
            Z = R[d] == 0;
            // V is N xor C after the rotate. E.g. 0x01 with C set gives 0x80, with C set, N set
            // and V clear.
            V = N ^ C;
            S = N ^ V;
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionROR();
        }

        public override string GetRepresentation()
        {
            return "ROR R" + d;
        }
    }
}
