namespace ATMega
{
    class InstructionSPM_3 : Instruction
    {
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xffff; }
        }

        public override ushort InstructionValue
        {
            get { return 0x95f8; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // not implemented (significantly): no device emulates SPMCSR, so there is no
            // operation to carry out on the flash.
            ushort address = (ushort)((R[31] << 8) + R[30] + 1);
            // Z is written back with the high byte in R31 and the low byte in R30.
            R[31] = (byte)(address >> 8);
            R[30] = (byte)(address & 0xff);
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionSPM_3();
        }

        public override string GetRepresentation()
        {
            return "SPM Z+ (not implemented)";
        }
    }
}
