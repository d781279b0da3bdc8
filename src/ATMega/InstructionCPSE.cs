/*
 * Emulates compare-and-skip: Decode precomputes where execution goes if the two registers are
 * equal, skipping the next instruction whether it is one word or two, and Do chooses by comparing
 * them.
 */
namespace ATMega
{
    class InstructionCPSE : Instruction
    {
        ushort r;
        ushort d;
        ushort PC_T;
        ushort PC_F;



        public override ushort DecodeMask
        {
            get { return 0xfc00; }
        }

        public override ushort InstructionValue
        {
            get { return 0x1000; }
        }
        public override void Decode(ushort instruction, ushort PC)
        {
            DeviceManager DM = deviceManager;
            CPU cpu = (CPU)(DM[DeviceManager.Devices.CPU]);
            ProgramMemory flash = (ProgramMemory)(DM[DeviceManager.Devices.PROGRAMMEMORY]);
            // The following word is fetched from flash at the CPU's current PC plus one, not from
            // the PC argument, and looked up in the builder to learn its size.
            ushort nextInstruction = flash[cpu.getPC() + 1];

            Instruction next = builder[nextInstruction];

            // An unrecognised word (null) counts as one word; e.g. at PC = 10 a two-word successor
            // makes the skip target 13.
            if (next != null && next.is32Bit)
                PC_T = (ushort)(PC + 3);
            else
                PC_T = (ushort)(PC + 2);
            PC_F = (ushort)(PC + 1);
            r = garvalin.OpCode.Extract(instruction, 0x020f);
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
        }

        public override void Do(out ushort PC)
        {
            if (R[r] == R[d])
                PC = PC_T;
            else
                 PC = PC_F;
        }

        public override Instruction CreateNew()
        {
            return new InstructionCPSE();
        }
        public override string GetRepresentation()
        {
            return "CPSE R" + d + ", R" + r;
        }
    }
}
