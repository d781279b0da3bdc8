namespace ATMega
{
    class InstructionSBIW : Instruction
    {
        ushort K;
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xff00; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9700; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // K is six bits, 0 to 63.
            K = garvalin.OpCode.Extract(instruction, 0x00cf);
            // R24, R26, R28 or R30 is the low byte of the pair.
            d = garvalin.OpCode.Extract(instruction, 0x0030);
            d = (ushort)(24 + d * 2);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // The pair is read as one 16-bit value with the high byte in R[d + 1], and the ushort
            // cast wraps it. E.g. 0x0100 - 1 gives 0x00FF.
            ushort temp = (ushort)((R[d + 1] << 8) + R[d] - K);
            // The old high byte is kept before it is overwritten, because V and C compare its bit
            // 7 with the new one.
            Ri.content = R[d + 1];
            R[d + 1] = (byte)(temp >> 8);
            R[d] = (byte)(temp & 0xff);
            V = Ri[7] && !Rb[d + 1][7];
            N = Rb[d + 1][7];
            // Z covers all 16 bits, not only the high byte.
            Z = temp == 0;
            // C is the borrow, e.g. 0x0000 - 1 gives 0xFFFF with C set.
            C = Rb[d + 1][7] && !Ri[7];
            S = N ^ V;
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionSBIW();
        }

        public override string GetRepresentation()
        {
            return "SBIW R" + (d + 1) + ":" + d + ", " + K;
        }
    }
}
