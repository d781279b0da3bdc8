/*
 * Emulates an arithmetic right shift of one register, keeping its sign bit and moving the old bit
 * 0 into C.
 */
namespace ATMega
{
    class InstructionASR : Instruction
    {
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xfe0f; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9405; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
            d = garvalin.OpCode.Extract(instruction, 0x01f0);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // Both edge bits are saved before the shift loses them; e.g. 0x81 shifts to 0x40,
            // restoring bit 7 gives 0xC0, and C = 1.
            bool msb = Rb[d][7];
            bool lsb = Rb[d][0];

            R[d] >>= 1;
            // rd is read before bit 7 is restored, but Z is unaffected: a set sign bit leaves bit
            // 6 set after the shift.
            byte rd = R[d];

            Rb[d][7] = msb;

            Z = rd == 0;
            N = msb;
            C = lsb;
            V = msb ^ lsb;
            S = msb ^ V;

            PC = this.PC;
        }

        public override Instruction CreateNew()
        {
            return new InstructionASR();
        }
        public override string GetRepresentation()
        {
            return "ASR R" + d;
        }
    }
}
