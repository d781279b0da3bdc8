namespace ATMega
{
    /// <summary>
    /// Loads from Z plus a displacement and leaves Z unchanged. With q = 0 it matches the LD_Z_1
    /// opcode.
    /// </summary>
    class InstructionLD_Z_4 : Instruction
    {
        ushort d;
        ushort q;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xd208; }
        }

        public override ushort InstructionValue
        {
            get { return 0x8000; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            // q is six bits spread over the word, 0 to 63.
            q = garvalin.OpCode.Extract(instruction, 0x2c07);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            ushort address = (ushort)((R[31] << 8) + R[30]);
            // The sum is an int and is not wrapped to 16 bits. For example, Z = 0x0200 with q = 63
            // reads memory[0x023F].
            R[d] = memory[address + q];
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionLD_Z_4();
        }

        public override string GetRepresentation()
        {
            return "LDD R" + d + ", Z+" + q;
        }
    }
}
