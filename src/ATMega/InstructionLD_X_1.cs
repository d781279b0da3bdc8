namespace ATMega
{
    /// <summary>
    /// Loads through X (R27:R26) and leaves X unchanged. It sets no flags.
    /// </summary>
    class InstructionLD_X_1 : Instruction
    {
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x900c; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // The high byte comes from R27 and the low byte from R26.
            ushort address = (ushort)((R[27] << 8) + R[26]);
            R[d] = memory[address];
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionLD_X_1();
        }

        public override string GetRepresentation()
        {
            return "LD R" + d + ", X";
        }
    }
}
