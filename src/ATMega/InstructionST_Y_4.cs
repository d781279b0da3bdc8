namespace ATMega
{
    class InstructionST_Y_4 : Instruction
    {
        ushort r;
        ushort q;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xd208; }
        }

        public override ushort InstructionValue
        {
            get { return 0x8208; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            r = garvalin.OpCode.Extract(instruction, 0x01f0);
            // q is six bits spread over the word, 0 to 63.
            q = garvalin.OpCode.Extract(instruction, 0x2c07);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Y is R29:R28 with R29 as the high byte.
            ushort address = (ushort)((R[29] << 8) + R[28]);
            // Y itself is not changed. E.g. Y 0x0100 and q 5 store to 0x0105, and the next STD
            // reuses the same base.
            memory[address + q] = R[r];
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionST_Y_4();
        }

        public override string GetRepresentation()
        {
            return "STD Y+" + q + ", R" + r;
        }
    }
}
