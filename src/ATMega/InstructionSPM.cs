namespace ATMega
{
    class InstructionSPM : Instruction
    {
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xffff; }
        }

        public override ushort InstructionValue
        {
            get { return 0x95e8; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // not implemented (significantly): no device emulates SPMCSR, so there is no
            // operation to carry out on the flash.
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionSPM();
        }

        public override string GetRepresentation()
        {
            return "SPM (not implemented)";
        }
    }
}
