namespace ATMega
{
    class InstructionST_Z_3 : Instruction
    {
        ushort r;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9202; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            r = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            ushort address = (ushort)((R[31] << 8) + R[30]);
            // Pre-decrement: the pointer moves down before the access.
            address--;
            // The store goes to the decremented address, e.g. Z 0x0100 stores to 0x00FF. R[r] is
            // read before Z is written back.
            memory[address] = R[r];
            // Z keeps the decremented value, so repeated stores fill memory downward, and Z 0
            // wraps to 0xFFFF.
            R[31] = (byte)(address >> 8);
            R[30] = (byte)(address & 0xff);
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }

        public override Instruction CreateNew()
        {
            return new InstructionST_Z_3();
        }

        public override string GetRepresentation()
        {
            return "ST -Z, R" + r;
        }
    }
}
