namespace ATMega
{
    /// <summary>
    /// Skips the next instruction when bit b of register r is clear.
    /// </summary>
    class InstructionSBRC : Instruction
    {
        ushort r;
        ushort b;
        ushort PC_T;
        ushort PC_F;

        public override ushort DecodeMask
        {
            get { return 0xfe08; }
        }

        public override ushort InstructionValue
        {
            get { return 0xfc00; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            DeviceManager DM = deviceManager;
            CPU cpu = (CPU)(DM[DeviceManager.Devices.CPU]);
            ProgramMemory flash = (ProgramMemory)(DM[DeviceManager.Devices.PROGRAMMEMORY]);
            // As in CPSE, the following word is looked up to learn whether the skip must jump
            // over a two-word instruction.
            ushort nextInstruction = flash[cpu.getPC() + 1];

            Instruction next = builder[nextInstruction];

            if (next != null && next.is32Bit)
                PC_T = (ushort)(PC + 3);
            else
                PC_T = (ushort)(PC + 2);
            PC_F = (ushort)(PC + 1);
            r = garvalin.OpCode.Extract(instruction, 0x01f0);
            b = garvalin.OpCode.Extract(instruction, 0x0007);
        }

        public override void Do(out ushort PC)
        {
            if (!Rb[r][b])
                PC = PC_T;
            else
                PC = PC_F;
        }

        public override int Ticks(ushort instruction)
        {
            // Like the branches, the count follows the condition when decoded: 1 without a skip,
            // 2 or 3 with one.
            if (!Rb[r][b])
                return PC_T - PC_F + 1;
            return 1;
        }

        public override Instruction CreateNew()
        {
            return new InstructionSBRC();
        }

        public override string GetRepresentation()
        {
            return "SBRC R" + r + ", " + b;
        }
    }
}
