namespace ATMega
{
    class InstructionST_X_2 : Instruction
    {
        ushort r;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x920d; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            r = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            ushort address = (ushort)((R[27] << 8) + R[26]);
            // The store uses X before the increment. R[r] is read before X is written back, so ST
            // X+, R26 stores the old low byte.
            memory[address] = R[r];
            // Post-increment: the pointer moves on after the access.
            address++;
            // The pointer is written back as one 16-bit value. E.g. 0x00FF becomes R27 0x01 and
            // R26 0x00, and 0xFFFF wraps to 0.
            R[27] = (byte)(address >> 8);
            R[26] = (byte)(address & 0xff);
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionST_X_2();
        }

        public override string GetRepresentation()
        {
            return "ST X+, R" + r;
        }
    }
}
