namespace ATMega
{
    class InstructionICALL : Instruction
    {
        byte b1;
        byte b2;

        public override ushort DecodeMask
        {
            get { return 0xffff; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9509; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            b1 = (byte)((PC + 1) & 0x00ff);
            b2 = (byte)((PC + 1) >> 8);
        }

        public override void Do(out ushort PC)
        {
            // The low byte goes to SP and the high byte to SP-1, after which SP is decremented by
            // two, as CALL does.
            memory[SP] = b1;
            memory[SP - 1] = b2;
            SP = (ushort)(SP - 2);
            // The target is the word address in Z (R31:R30), read when the call runs.
            PC = (ushort)((R[31] << 8) + R[30]);
        }

        public override int Ticks(ushort instruction)
        {
            return 3;
        }

        public override Instruction CreateNew()
        {
            return new InstructionICALL();
        }

        public override string GetRepresentation()
        {
            return "ICALL";
        }
    }
}
