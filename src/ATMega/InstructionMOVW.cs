namespace ATMega
{
    /// <summary>
    /// Copies a register pair and changes no flags.
    /// </summary>
    class InstructionMOVW : Instruction
    {
        ushort r;
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xff00; }
        }

        public override ushort InstructionValue
        {
            get { return 0x0100; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // Both fields count register pairs, so field 3 means R7:R6.
            d = (ushort)(garvalin.OpCode.Extract(instruction, 0x00f0) * 2);
            r = (ushort)(garvalin.OpCode.Extract(instruction, 0x000f) * 2);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Both indexes are even, so d + 1 and r + 1 never pass R31.
            R[d] = R[r];
            R[d + 1] = R[r + 1];
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionMOVW();
        }

        public override string GetRepresentation()
        {
            // Prints high:low, for example "MOVW R7:R6, R1:R0".
            return "MOVW R" + (d + 1) + ":" + d + ", R" + (r + 1) + ":" + r;
        }
    }
}
