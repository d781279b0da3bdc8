namespace ATMega
{
    class InstructionLPM_1 : Instruction
    {
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xffff; }
        }

        public override ushort InstructionValue
        {
            get { return 0x95c8; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            // This form always loads R0.
            d = 0;
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            ProgramMemory flash = (ProgramMemory)deviceManager[DeviceManager.Devices.PROGRAMMEMORY];
            // Z holds a byte address: even gives the low byte of the word, odd the high byte.
            ushort address = (ushort)((R[31] << 8) + R[30]);
            R[d] = flash.read(address);
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 3;
        }

        public override Instruction CreateNew()
        {
            return new InstructionLPM_1();
        }

        public override string GetRepresentation()
        {
            return "LPM";
        }
    }
}
