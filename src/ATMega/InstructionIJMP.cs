namespace ATMega
{
    /// <summary>
    /// Indirect jump with no operands. The mask 0xffff accepts only the exact opcode.
    /// </summary>
    class InstructionIJMP : Instruction
    {

        public override ushort DecodeMask
        {
            get { return 0xffff; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9409; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
        }

        public override void Do(out ushort PC)
        {
            // Jumps to the word address in Z (R31:R30).
            PC = (ushort)((R[31] << 8) + R[30]);
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionIJMP();
        }

        public override string GetRepresentation()
        {
            return "IJMP";
        }
    }
}
