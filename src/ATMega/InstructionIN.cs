namespace ATMega
{
    /// <summary>
    /// Copies an I/O register into any of R0 to R31. It sets no flags.
    /// </summary>
    class InstructionIN : Instruction
    {
        ushort A;
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xf800; }
        }

        public override ushort InstructionValue
        {
            get { return 0xb000; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // A is an I/O address from 0 to 63; the data address is 32 higher.
            A = garvalin.OpCode.Extract(instruction, 0x060f);
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // For example, A = 0x3F reads memory[0x5F].
            R[d] = memory[A + 32];
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionIN();
        }

        public override string GetRepresentation()
        {
            return "IN R" + d + ", " + A;
        }
    }
}
