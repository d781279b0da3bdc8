namespace ATMega
{
    /// <summary>
    /// Copies one register to another and changes no flags.
    /// </summary>
    class InstructionMOV : Instruction
    {
        ushort r;
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfc00; }
        }

        public override ushort InstructionValue
        {
            get { return 0x2c00; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // Both fields are 5 bits wide, so any of R0 to R31 can be used.
            r = garvalin.OpCode.Extract(instruction, 0x020f);
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            R[d] = R[r];
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionMOV();
        }

        public override string GetRepresentation()
        {
            return "MOV R" + d + ", R" + r;
        }
    }
}
