/*
 * Emulates AND with an 8-bit immediate on one of the upper registers, keeping the result in that
 * register and updating Z, N, V and S.
 */
namespace ATMega
{
    class InstructionANDI : Instruction
    {
        ushort K;
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xf000; }
        }

        public override ushort InstructionValue
        {
            get { return 0x7000; }
        }
        public override void Decode(ushort instruction, ushort PC)
        {
            K = garvalin.OpCode.Extract(instruction, 0x0f0f);
            // The destination field has four bits, so adding 16 limits it to R16-R31; e.g. field
            // value 3 selects R19.
            d = (ushort)(garvalin.OpCode.Extract(instruction, 0x00f0) + 16);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            R[d] = (byte)(R[d] & K);
            byte rd = R[d];

            Z = R[d] == 0;
            N = rd > 127;
            // An AND never overflows, so V is cleared.
            V = false;
            S = N ^ V;

            PC = this.PC;
        }


        public override Instruction CreateNew()
        {
            return new InstructionANDI();
        }
        public override string GetRepresentation()
        {
            return "ANDI R" + d + ", " + K;
        }
    }
}
