namespace ATMega
{
    /// <summary>
    /// Bitwise OR with an 8-bit immediate. C and H are left unchanged.
    /// </summary>
    class InstructionORI : Instruction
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
            get { return 0x6000; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // K is gathered from two nibbles split across the word, giving 0 to 255.
            K = garvalin.OpCode.Extract(instruction, 0x0f0f);
            // The 4-bit field only reaches registers 16 to 31.
            d = (ushort)(garvalin.OpCode.Extract(instruction, 0x00f0) + 16);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            R[d] = (byte)(R[d] | K);
            byte rd = R[d];
            // With V always false, S always equals N. K = 0 leaves R[d] unchanged but still
            // updates the flags.
            V = false;
            N = rd > 127;
            Z = rd == 0;
            S = N ^ V;
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionORI();
        }

        public override string GetRepresentation()
        {
            return "ORI R" + d + ", " + K;
        }
    }
}
