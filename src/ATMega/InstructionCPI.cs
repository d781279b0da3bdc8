/*
 * Emulates compare-with-immediate on R16-R31: subtracts an 8-bit constant from the register to set
 * the flags, leaving the register unchanged.
 */
namespace ATMega
{
    class InstructionCPI : Instruction
    {
        ushort K;
        ushort d;
        ushort PC;
        ushort instruction;

        public override ushort DecodeMask
        {
            get { return 0xf000; }
        }

        public override ushort InstructionValue
        {
            get { return 0x3000; }
        }
        public override void Decode(ushort instruction, ushort PC)
        {
            // K is eight bits split around the register field, and d adds 16 to a four-bit field.
            K = garvalin.OpCode.Extract(instruction, 0x0f0f);
            d = (ushort)(garvalin.OpCode.Extract(instruction, 0x00f0) + 16);
            this.PC = (ushort)(PC + 1);
            this.instruction = instruction;
        }

        public override void Do(out ushort PC)
        {
            Ri.content = (byte)(R[d] - K);
            byte rd = Ri.content;

            // K is copied into Rk so its bits can be read by index in the same formulas used for
            // register operands.
            Rk.content = (byte)K;

            H = !Rb[d][3] && Rk[3] || Rk[3] && Ri[3] || Ri[3] && !Rb[d][3];
            V = Rb[d][7] && !Rk[7] && !Ri[7] || !Rb[d][7] && Rk[7] && Ri[7];
            N = rd > 127;
            Z = Ri.content == 0;
            // C marks a borrow; e.g. R[d] = 0x05 and K = 0x06 give 0xFF, with result bit 7 set and
            // R[d] bit 7 clear, so C is true.
            C = !Rb[d][7] && Rk[7] || Rk[7] && Ri[7] || Ri[7] && !Rb[d][7];
            S = N ^ V;
            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionCPI();
        }
        public override string GetRepresentation()
        {
            return "CPI R" + d + ", " + K;
        }
    }
}
