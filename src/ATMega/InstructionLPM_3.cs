namespace ATMega
{
    /// <summary>
    /// Reads a program-memory byte through Z, then adds one to Z. Consecutive calls therefore walk
    /// low then high bytes of each word.
    /// </summary>
    class InstructionLPM_3 : Instruction
    {
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9005; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            ProgramMemory flash = (ProgramMemory)deviceManager[DeviceManager.Devices.PROGRAMMEMORY];
            // Z holds a byte address: even gives the low byte of the word, odd the high byte.
            ushort address = (ushort)((R[31] << 8) + R[30]);
            R[d] = flash.read(address);
            // The ushort wraps, so Z = 0xFFFF becomes 0x0000.
            address++;
            // When d is 30 or 31, this pointer write replaces the loaded byte.
            R[31] = (byte)(address >> 8);
            R[30] = (byte)(address & 0xff);
            PC = this.PC;
        }

        public override int Ticks(ushort instruction)
        {
            return 3;
        }

        public override Instruction CreateNew()
        {
            return new InstructionLPM_3();
        }

        public override string GetRepresentation()
        {
            return "LPM R" + d + ", Z+";
        }
    }
}
