/*
 * Emulates an 8-bit register add: Decode stores the two register numbers and the next address, and
 * Do writes the wrapped sum into the first register and derives H, V, N, Z, C and S.
 */
namespace ATMega
{
    class InstructionADD : Instruction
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
            get { return 0x0C00; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
             r = garvalin.OpCode.Extract(instruction, 0x020f);
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Operands are kept before the write so that carry and overflow can be read from
            // operand bits and result bits.
            Ri.content = R[d];
            Rk.content = R[r];

            R[d] = (byte)(R[d] + R[r]);
            byte rd = R[d];


            H = Ri[3] && Rk[3] || Rk[3] && !Rb[d][3] || !Rb[d][3] && Ri[3];
            // Overflow occurs when both operands share a sign that the result lacks; e.g. 0x7F +
            // 0x01 = 0x80 sets V.
            V = Ri[7] && Rk[7] && !Rb[d][7] || !Ri[7] && !Rk[7] && Rb[d][7];
            N = rd > 127;
            Z = rd == 0;
            C = Ri[7] && Rk[7] || Rk[7] && !Rb[d][7] || !Rb[d][7] && Ri[7];
            S = N ^ V;

            PC = this.PC; 

        }

        public override Instruction CreateNew()
        {
            return new InstructionADD();
        }
        public override string GetRepresentation()
        {
            return "ADD R" + d + ", R" + r;
        }
    }
}
