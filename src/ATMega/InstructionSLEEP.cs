namespace ATMega
{
    /// <summary>
    /// SLEEP has no operands; the SLEEPMODE device does the work.
    /// </summary>
    class InstructionSLEEP : Instruction
    {
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xffff; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9588; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // SleepMode checks the SE bit itself and halts the clocks of the selected mode.
            ((SleepMode)deviceManager[DeviceManager.Devices.SLEEPMODE]).sleep();
            // PC advances to the next word either way, because sleep() does not move it.
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionSLEEP();
        }

        public override string GetRepresentation()
        {
            return "SLEEP";
        }
    }
}
