namespace ATMega
{
    /// <summary>
    /// Skips the next instruction when bit b of I/O register A (0 to 31) is set.
    /// </summary>
    class InstructionSBIS : Instruction
    {
        ushort A;
        ushort b;
        ushort PC_T;
        ushort PC_F;

        public override ushort DecodeMask
        {
            get { return 0xff00; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9b00; }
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
            A = garvalin.OpCode.Extract(instruction, 0x00f8);
            b = garvalin.OpCode.Extract(instruction, 0x0007);
        }

        public override void Do(out ushort PC)
        {
            if (garvalin.BitField.Get(memory[A + 32], b))
                PC = PC_T;
            else
                PC = PC_F;
        }

        public override int Ticks(ushort instruction)
        {
            // Like the branches, the count follows the condition when decoded: 1 without a skip,
            // 2 or 3 with one.
            if (garvalin.BitField.Get(memory[A + 32], b))
                return PC_T - PC_F + 1;
            return 1;
        }

        public override Instruction CreateNew()
        {
            return new InstructionSBIS();
        }

        public override string GetRepresentation()
        {
            return "SBIS " + A + ", " + b;
        }
    }
}
