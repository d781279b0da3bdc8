/*
 * Emulates decrementing a register by one, updating V, N, Z and S while leaving C unchanged.
 */
namespace ATMega
{
    class InstructionDEC : Instruction
    {
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x940a; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            d =garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // V must be read from the old value: only 0x80 overflows, becoming 0x7F, while 0x00
            // wraps to 0xFF without setting V.
            V = R[d] == 0x80;

            R[d] = (byte)(R[d] - 1);
            byte rd = R[d];

            N = rd > 127;
            Z = rd == 0;
            S = N ^ V;

            PC = this.PC;

        }

        public override Instruction CreateNew()
        {
            return new InstructionDEC();
        }
        public override string GetRepresentation()
        {
            return "DEC R" + d ;
        }

    }
}
