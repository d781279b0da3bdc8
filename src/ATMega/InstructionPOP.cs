namespace ATMega
{
    class InstructionPOP : Instruction
    {
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x900f; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            // One-word instruction, so execution continues at the next word.
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Pre-increment, the reverse of PUSH.
            SP = (ushort)(SP + 1);
            // SP now addresses the byte PUSH stored last. E.g. PUSH at SP 0x08FF leaves SP 0x08FE,
            // and POP reads 0x08FF again.
            R[d] = memory[SP];
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionPOP();
        }

        public override string GetRepresentation()
        {
            return "POP R" + d;
        }
    }
}
