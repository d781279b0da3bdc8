namespace ATMega
{
    class InstructionSBC : Instruction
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
            get { return 0x0800; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            r = garvalin.OpCode.Extract(instruction, 0x020f);
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // The operands are kept before R[d] is overwritten, because the flags compare them
            // with the result in Rb[d]. This also holds when r equals d.
            Ri.content = R[d];
            Rk.content = R[r];
            // E.g. 0x10 - 0x20 with C set gives 0xEF and sets C again as the borrow.
            byte result = (byte)(R[d] - R[r] - (C ? 1 : 0));
            R[d] = result;
            H = (!Ri[3] && Rk[3]) || (Rk[3] && Rb[d][3]) || (Rb[d][3] && !Ri[3]);
            V = (Ri[7] && !Rk[7] && !Rb[d][7]) || (!Ri[7] && Rk[7] && Rb[d][7]);
            N = result > 127;
            // Z can only stay set, so a multi-byte compare or subtract ends with Z for the whole
            // value.
            Z = result == 0 && Z;
            // C is the borrow out of bit 7, so it carries into the next SBC of a multi-byte value.
            C = (!Ri[7] && Rk[7]) || (Rk[7] && Rb[d][7]) || (Rb[d][7] && !Ri[7]);
            S = N ^ V;
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionSBC();
        }

        public override string GetRepresentation()
        {
            return "SBC R" + d + ", R" + r;
        }
    }
}
