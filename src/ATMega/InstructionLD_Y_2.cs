namespace ATMega
{
    /// <summary>
    /// Loads through Y (R29:R28), then adds one to Y.
    /// </summary>
    class InstructionLD_Y_2 : Instruction
    {
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9009; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            ushort address = (ushort)((R[29] << 8) + R[28]);
            R[d] = memory[address];
            // Post-increment: the pointer moves on after the access.
            address++;
            // When d is 28 or 29, this pointer write replaces the loaded value.
            R[29] = (byte)(address >> 8);
            R[28] = (byte)(address & 0xff);
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionLD_Y_2();
        }

        public override string GetRepresentation()
        {
            return "LD R" + d + ", Y+";
        }
    }
}
