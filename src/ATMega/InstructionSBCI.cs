namespace ATMega
{
    class InstructionSBCI : Instruction
    {
        ushort K;
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xf000; }
        }

        public override ushort InstructionValue
        {
            get { return 0x4000; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // K is eight bits taken from two nibbles, 0 to 255, so the byte cast below loses
            // nothing.
            K = garvalin.OpCode.Extract(instruction, 0x0f0f);
            // The 4-bit field only reaches registers 16 to 31.
            d = (ushort)(garvalin.OpCode.Extract(instruction, 0x00f0) + 16);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // The operands are kept before R[d] is overwritten, because the flags compare them
            // with the result.
            Ri.content = R[d];
            Rk.content = (byte)K;
            // E.g. R16 at 0x00 with C set from the low byte: SBCI R16, 0 gives 0xFF and sets C
            // again.
            byte result = (byte)(R[d] - K - (C ? 1 : 0));
            R[d] = result;
            H = (!Ri[3] && Rk[3]) || (Rk[3] && Rb[d][3]) || (Rb[d][3] && !Ri[3]);
            V = (Ri[7] && !Rk[7] && !Rb[d][7]) || (!Ri[7] && Rk[7] && Rb[d][7]);
            N = result > 127;
            // Z can only stay set, so a multi-byte compare or subtract ends with Z for the whole
            // value.
            Z = result == 0 && Z;
            C = (!Ri[7] && Rk[7]) || (Rk[7] && Rb[d][7]) || (Rb[d][7] && !Ri[7]);
            S = N ^ V;
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionSBCI();
        }

        public override string GetRepresentation()
        {
            return "SBCI R" + d + ", " + K;
        }
    }
}
