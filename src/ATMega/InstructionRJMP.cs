namespace ATMega
{
    class InstructionRJMP : Instruction
    {
        short k;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xf000; }
        }

        public override ushort InstructionValue
        {
            get { return 0xc000; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // E.g. the word 0xCFFF gives the field 0xFFF, which becomes -1; the field 0x800
            // becomes -2048.
            k = (short)garvalin.OpCode.Extract(instruction, 0x0fff);
            // Twelve-bit two's complement offset, -2048 to 2047 words.
            if (garvalin.BitField.Get(k, 11))
                k = (short)(k - 0x1000);
            // The offset is relative to the next instruction, so RJMP -1 loops on itself.
            this.PC = (ushort)(PC + k + 1);
        }

        public override void Do(out ushort PC)
        {
            // The target is fixed at decode time, so Do only hands it back.
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionRJMP();
        }

        public override string GetRepresentation()
        {
            // Shows the signed offset, not the absolute target.
            return "RJMP " + k;
        }
    }
}
