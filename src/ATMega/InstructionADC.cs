/*
 * Emulates add-with-carry: Decode pulls two register numbers and the next address from the opcode,
 * and Do adds both registers plus the carry flag into the first register and sets the status
 * flags.
 */
namespace ATMega
{
    class InstructionADC : Instruction
    {
        ushort r;
        ushort d;
        ushort pc;
        public override ushort DecodeMask
        {
            get { return 0xfc00; }
        }

        public override ushort InstructionValue
        {
            get { return 0x1c00; }
        }
        public override void Decode(ushort instruction, ushort PC)
        {
            r = garvalin.OpCode.Extract(instruction, 0x020f);
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            pc = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Snapshot both operands before R[d] is overwritten, since the flag formulas compare
            // operand bits with the result bits read back through Rb[d].
            Ri.content = R[d];
            Rk.content = R[r];


            R[d] = (byte)(R[d] + R[r] + (C == true ? 1 : 0));
            byte rd = R[d];


            H = Ri[3] && Rk[3] || Rk[3] && !Rb[d][3] || !Rb[d][3] && Ri[3];
            N = rd > 127;
            V = Ri[7] && Rk[7] && !Rb[d][7] || !Ri[7] && !Rk[7] && Rb[d][7];
            Z = rd == 0;
            // The old C was already added into the sum above; e.g. 0xFF + 0x00 with C set wraps to
            // 0x00, giving C and Z both true.
            C = Ri[7] && Rk[7] || Rk[7] && !Rb[d][7] || !Rb[d][7] && Ri[7];
            S = N ^ V;


            PC = pc;
        }
        public override Instruction CreateNew()
        {
            return new InstructionADC();
        }
        public override string GetRepresentation()
        {
            return "ADC R" + d + ", R" + r;
        }
    }
}
