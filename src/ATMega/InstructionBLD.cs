/*
 * Emulates loading the T flag into one chosen bit of a register, with the register and bit numbers
 * taken from the opcode.
 */
namespace ATMega
{
    class InstructionBLD : Instruction
    {
        ushort d;
        ushort b;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe08; }
        }

        public override ushort InstructionValue
        {
            get { return 0xf800; }
        }
        public override void Decode(ushort instruction, ushort PC)
        {
             d = garvalin.OpCode.Extract(instruction, 0x01f0);
            // Three mask bits, so b selects bit 0-7; the other bits of R[d] and all flags stay
            // unchanged.
            b = garvalin.OpCode.Extract(instruction, 0x0007);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            Rb[d][b] = T;
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionBLD();
        }
        public override string GetRepresentation()
        {
            return "BLD R" + d + ", " + b;
        }
    }
}
