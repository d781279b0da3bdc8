namespace ATMega
{
    class InstructionPUSH : Instruction
    {
        ushort r;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x920f; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            r = garvalin.OpCode.Extract(instruction, 0x01f0);
            // One-word instruction, so execution continues at the next word.
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Post-decrement: the byte goes to SP, then SP moves down.
            memory[SP] = R[r];
            // SP is left on the next free byte. E.g. SP 0x08FF takes the byte and becomes 0x08FE,
            // which POP undoes.
            SP = (ushort)(SP - 1);
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionPUSH();
        }

        public override string GetRepresentation()
        {
            return "PUSH R" + r;
        }
    }
}
