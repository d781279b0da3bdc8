namespace ATMega
{
    /// <summary>
    /// Does nothing except advance the PC. The mask 0xffff matches only the word 0x0000.
    /// </summary>
    class InstructionNOP : Instruction
    {
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xffff; }
        }

        public override ushort InstructionValue
        {
            get { return 0x0000; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // Advances one word past this instruction.
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionNOP();
        }

        public override string GetRepresentation()
        {
            return "NOP";
        }
    }
}
