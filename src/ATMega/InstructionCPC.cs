/*
 * Emulates compare-with-carry: subtracts the second register and the carry from the first only to
 * set the flags, so a chain of these instructions compares multi-byte values.
 */
namespace ATMega
{
    class InstructionCPC : Instruction
    {
        ushort r;
        ushort d;
        ushort PC;
        ushort instruction;

        public override ushort DecodeMask
        {
            get { return 0xfc00; }
        }

        public override ushort InstructionValue
        {
            get { return 0x0400; }
        }
        public override void Decode(ushort instruction, ushort PC)
        {
            r = garvalin.OpCode.Extract(instruction, 0x020f);
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
            this.instruction = instruction;
        }

        public override void Do(out ushort PC)
        {
            // The old C is subtracted before it is overwritten below; e.g. 0x00 - 0x00 with C set
            // gives 0xFF and a new borrow.
            Ri.content = (byte)(R[d] - R[r] - (C == true ? 1 : 0));
            byte rd = Ri.content;

            H = !Rb[d][3] && Rb[r][3] || Rb[r][3] && Ri[3] || Ri[3] && !Rb[d][3];
            V = Rb[d][7] && !Rb[r][7] && !Ri[7] || !Rb[d][7] && Rb[r][7] && Ri[7];
            N = rd > 127;
            // Z can stay set but never be set afresh: it is true only if this byte is zero and Z
            // was already true from the lower bytes.
            Z= !Ri[7] && !Ri[6] && !Ri[5] && !Ri[4] && !Ri[3] && !Ri[2] && !Ri[1] && !Ri[0] && Z;
            C = !Rb[d][7] && Rb[r][7] || Rb[r][7] && Ri[7] || Ri[7] && !Rb[d][7];
            S = N ^ V;
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionCPC();
        }
        public override string GetRepresentation()
        {
            return "CPC R" + d + ", R" + r;
        }
    }
}
