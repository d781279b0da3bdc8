namespace ATMega
{
    /// <summary>
    /// Bitwise OR of two registers. C and H are left unchanged.
    /// </summary>
    class InstructionOR : Instruction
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
            get { return 0x2800; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            r = garvalin.OpCode.Extract(instruction, 0x020f);
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            R[d] = (byte)(R[d] | R[r]);
            byte rd = R[d];
            // With V always false, S always equals N. For example, 0x80 | 0x01 gives 0x81 with N
            // and S set.
            V = false;
            N = rd > 127;
            Z = rd == 0;
            S = N ^ V;
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionOR();
        }

        public override string GetRepresentation()
        {
            return "OR R" + d + ", R" + r;
        }
    }
}
