/*
 * Emulates the one's complement of a register, storing the inverted value back and setting flags
 * with C always 1 and V always 0.
 */
namespace ATMega
{
    class InstructionCOM: Instruction
    {
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9400; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            d = garvalin.OpCode.Extract(instruction,0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Subtracting from 0xff flips all eight bits and can never go below zero; e.g. 0x3C
            // becomes 0xC3, so N is set.
            R[d] = (byte)(0xff - R[d]);
            byte rd = R[d];

            C = true;
            Z = rd == 0;
            N = rd > 127;
            V = false;
            S = N ^ V;

            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionCOM();
        }
        public override string GetRepresentation()
        {
            return "COM R" + d;
        }

    }
}
