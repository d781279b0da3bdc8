namespace ATMega
{
    /// <summary>
    /// SBI A, b sets one bit of an I/O register, which sits in memory 32 to 63.
    /// </summary>
    class InstructionSBI : Instruction
    {
        ushort A;
        ushort b;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xff00; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9a00; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // A is an I/O address from 0 to 31. The memory offset of 32 maps it past the register
            // file.
            A = garvalin.OpCode.Extract(instruction, 0x00f8);
            // b picks the bit, 0 to 7.
            b = garvalin.OpCode.Extract(instruction, 0x0007);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Read-modify-write, as CBI does.
            byte temp = memory[A + 32];
            garvalin.BitField.Set(ref temp, b);
            // Only bit b changes, and the other seven bits are written back as they were read.
            // E.g. 0x05 with b 1 becomes 0x07.
            memory[A + 32] = temp;
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionSBI();
        }

        public override string GetRepresentation()
        {
            return "SBI " + A + ", " + b;
        }
    }
}
