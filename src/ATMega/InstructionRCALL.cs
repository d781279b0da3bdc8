namespace ATMega
{
    class InstructionRCALL : Instruction
    {
        short k;
        ushort PC;
        byte b1;
        byte b2;

        public override ushort DecodeMask
        {
            get { return 0xf000; }
        }

        public override ushort InstructionValue
        {
            get { return 0xd000; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // Twelve-bit signed offset, as in RJMP; e.g. the field 0xFFF becomes -1.
            k = (short)garvalin.OpCode.Extract(instruction, 0x0fff);
            if (garvalin.BitField.Get(k, 11))
                k = (short)(k - 0x1000);
            // Relative to the word after RCALL, so an offset of 0 calls the next instruction.
            this.PC = (ushort)(PC + k + 1);
            // The return address is the word after RCALL, split into bytes. E.g. PC 0x0123 gives
            // b1 0x24 and b2 0x01.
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
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 3;
        }

        public override Instruction CreateNew()
        {
            return new InstructionRCALL();
        }

        public override string GetRepresentation()
        {
            return "RCALL " + k;
        }
    }
}
