namespace ATMega
{
    class InstructionOUT : Instruction
    {
        ushort A;
        ushort r;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xf800; }
        }

        public override ushort InstructionValue
        {
            get { return 0xb800; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // A is six bits split across the word, so it ranges from 0 to 63.
            A = garvalin.OpCode.Extract(instruction, 0x060f);
            r = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // The offset of 32 skips the register file, so I/O address 0 lands at memory 32 and 63
            // at memory 95.
            memory[A + 32] = R[r];
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionOUT();
        }

        public override string GetRepresentation()
        {
            return "OUT " + A + ", R" + r;
        }
    }
}
