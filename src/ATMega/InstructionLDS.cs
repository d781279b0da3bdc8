namespace ATMega
{
    /// <summary>
    /// Two-word load from a direct 16-bit data address.
    /// </summary>
    class InstructionLDS : Instruction
    {
        ushort d;
        ushort k;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9000; }
        }

        public override bool is32Bit
        {
            get { return true; }
        }

        public override void Decode(uint instruction, ushort PC)
        {
            // The register is in the first word, the data address is the whole second word.
            d = (ushort)garvalin.OpCode.Extract(instruction, 0x01f00000);
            k = (ushort)(instruction & 0xffff);
            // Skips both words, so the next fetch lands after the address word.
            this.PC = (ushort)(PC + 2);
        }

        public override void Do(out ushort PC)
        {
            R[d] = memory[k];
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionLDS();
        }

        public override string GetRepresentation()
        {
            return "LDS R" + d + ", $" + k.ToString("x");
        }
    }
}
