/*
 * Emulates the break instruction by calling Break(true) on the instance returned by
 * BoardCrystal.Instance(), then continuing at the next word.
 */
namespace ATMega
{
    class InstructionBREAK : Instruction
    {
        ushort PC;
        public override ushort DecodeMask
        {
            // An all-ones mask means only the exact word 0x9598 decodes as this instruction.
            get { return 0xffff; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9598; }
        }
        public override void Decode(ushort instruction, ushort PC)
        {
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            garvalin.BoardCrystal.Instance().Break(true);
            PC = this.PC;
            return;
        }

        public override Instruction CreateNew()
        {
            return new InstructionBREAK();
        }
        public override string GetRepresentation()
        {
            return "BREAK";
        }
    }
}
