namespace ATMega
{
    /// <summary>
    /// A two-word absolute jump; the CPU hands Decode both words.
    /// </summary>
    class InstructionJMP : Instruction
    {
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0e; }
        }

        public override ushort InstructionValue
        {
            get { return 0x940c; }
        }

        public override bool is32Bit
        {
            get { return true; }
        }

        public override void Decode(uint instruction, ushort PC)
        {
            // The target word address is spread across both words of the instruction.
            this.PC = (ushort)garvalin.OpCode.Extract(instruction, 0x1f1ffff);
        }

        public override void Do(out ushort PC)
        {
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 3;
        }

        public override Instruction CreateNew()
        {
            return new InstructionJMP();
        }

        public override string GetRepresentation()
        {
            return "JMP $" + this.PC.ToString("x");
        }
    }
}
