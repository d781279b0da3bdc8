namespace ATMega
{
    /// <summary>
    /// Loads an 8-bit immediate and sets no flags.
    /// </summary>
    class InstructionLDI : Instruction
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
            get { return 0xe000; }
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
            R[d] = (byte)K;
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionLDI();
        }

        public override string GetRepresentation()
        {
            return "LDI R" + d + ", " + K;
        }
    }
}
