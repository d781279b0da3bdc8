namespace ATMega
{
    /// <summary>
    /// ST Z, Rr stores Rr at the address in Z and leaves Z unchanged.
    /// </summary>
    class InstructionST_Z_1 : Instruction
    {
        ushort r;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x8200; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            r = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Z is R31:R30 with R31 as the high byte, e.g. 0x01 and 0x00 give 0x0100.
            ushort address = (ushort)((R[31] << 8) + R[30]);
            memory[address] = R[r];
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionST_Z_1();
        }

        public override string GetRepresentation()
        {
            return "ST Z, R" + r;
        }
    }
}
