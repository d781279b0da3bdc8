/*
 * Emulates a bitwise AND of two registers, storing the result in the first and updating Z, N, V
 * and S while leaving C and H untouched.
 */
namespace ATMega
{
    class InstructionAND : Instruction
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
            get { return 0x2000; }
        }
        public override void Decode(ushort instruction, ushort PC)
        {
            // Each mask has five bits set, so r and d can each name one of 32 registers.
            r = garvalin.OpCode.Extract(instruction, 0x020f);
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            R[d] = (byte)(R[d] & R[r]);
            byte rd = R[d];

            Z = R[d] == 0;
            N = rd > 127;
            // A logical result cannot overflow, so V is cleared and S reduces to N.
            V = false;
            S = N ^ V;

            PC = this.PC; 
        }

        public override Instruction CreateNew()
        {
            return new InstructionAND();
        }
        public override string GetRepresentation()
        {
            return "AND R" + d + ", R" + r;
        }
    }
}
