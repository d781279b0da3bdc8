/*
 * Emulates compare: subtracts the second register from the first only to set the flags, leaving
 * both registers unchanged.
 */
namespace ATMega
{
    class InstructionCP : Instruction
    {
        ushort r;
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfc00; }
        }

        public override ushort InstructionValue
        {
            get { return 0x1400; }
        }
        public override void Decode(ushort instruction, ushort PC)
        {
            r = garvalin.OpCode.Extract(instruction, 0x020f);
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // The difference is held in Ri rather than R[d], so the flag formulas can read its
            // bits while Rb[d] still holds the minuend.
            Ri.content = (byte)(R[d] - R[r]);
            byte rd = Ri.content;

            N = rd > 127;
            H = !Rb[d][3] && Rb[r][3] || Rb[r][3] && Ri[3] || Ri[3] && !Rb[d][3];
            V = Rb[d][7] && !Rb[r][7] && !Ri[7] || !Rb[d][7] && Rb[r][7] && Ri[7];
            Z = rd == 0;
            // C marks a borrow; e.g. 0x10 - 0x20 gives 0xF0, whose bit 7 is set while bit 7 of
            // R[d] is clear, so C is true.
            C = !Rb[d][7] && Rb[r][7] || Rb[r][7] && Ri[7] || Ri[7] && !Rb[d][7];
            S = N ^ V;
            PC = this.PC;

        }

        public override Instruction CreateNew()
        {
            return new InstructionCP();
        }
        public override string GetRepresentation()
        {
            return "CP R" + d + ", R" + r;
        }
    }
}
