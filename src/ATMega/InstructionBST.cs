/*
 * Emulates storing one register bit into the T flag, with the register and bit number both taken
 * from the opcode.
 */
namespace ATMega
{
    class InstructionBST : Instruction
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
            get { return 0xFA00; }
        }
        public override void Decode(ushort instruction, ushort PC)
        {
           d = garvalin.OpCode.Extract(instruction, 0x01f0);
            b = garvalin.OpCode.Extract(instruction, 0x0007);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Only T changes; the register and the other flags are left as they were, so a later
            // BLD can copy the bit into another register.
            T = Rb[d][b];
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionBST();
        }
        public override string GetRepresentation()
        {
            return "BST R" + d + ", " + b;
        }
    }
}
