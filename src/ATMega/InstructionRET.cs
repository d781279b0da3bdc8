namespace ATMega
{
    class InstructionRET : Instruction
    {

        public override ushort DecodeMask
        {
            get { return 0xffff; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9508; }
        }

        /// <summary>
        /// No operands; the return address comes only from the stack.
        /// </summary>
        public override void Decode(ushort instruction, ushort PC)
        {
        }

        public override void Do(out ushort PC)
        {
            // CALL left the high byte at SP+1 and the low byte at SP+2.
            SP = (ushort)(SP + 2);
            // SP now points at the low byte. E.g. 0x01 at SP-1 and 0x24 at SP give PC 0x0124.
            PC = (ushort)((memory[SP - 1] << 8) + memory[SP]);
        }

        public override int Ticks(ushort instruction)
        {
            return 4;
        }

        public override Instruction CreateNew()
        {
            return new InstructionRET();
        }

        public override string GetRepresentation()
        {
            return "RET";
        }
    }
}
