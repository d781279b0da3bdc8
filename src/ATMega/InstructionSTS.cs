namespace ATMega
{
    class InstructionSTS : Instruction
    {
        ushort r;
        ushort k;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9200; }
        }

        public override bool is32Bit
        {
            get { return true; }
        }

        public override void Decode(uint instruction, ushort PC)
        {
            // The opcode word is in the upper half, so r comes from bits 20 to 24.
            r = (ushort)garvalin.OpCode.Extract(instruction, 0x01f00000);
            // The second word is the full 16-bit data address.
            k = (ushort)(instruction & 0xffff);
            // Two words long, so the next instruction is two past this one.
            this.PC = (ushort)(PC + 2);
        }

        public override void Do(out ushort PC)
        {
            // k is a data memory address, so unlike OUT no offset of 32 is added.
            memory[k] = R[r];
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionSTS();
        }

        public override string GetRepresentation()
        {
            return "STS $" + k.ToString("x") + ", R" + r;
        }
    }
}
