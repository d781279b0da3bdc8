/*
 * Emulates adding a small constant to a register pair: Decode maps a two-bit field to the low
 * register 24, 26, 28 or 30, and Do adds K to the 16-bit value that register and the next one
 * form.
 */
namespace ATMega
{
    class InstructionADIW : Instruction
    {
        ushort K;
        ushort d;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xff00; }
        }

        public override ushort InstructionValue
        {
            get { return 0x9600; }
        }



        public override void Decode(ushort instruction, ushort PC)
        {
            K = garvalin.OpCode.Extract(instruction, 0x00cf);
            d = garvalin.OpCode.Extract(instruction, 0x0030);
            d = (ushort)(24 + d * 2);
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            // The ushort cast wraps at 16 bits; e.g. R25:R24 = 0x00FF plus K = 1 gives 0x0100, so
            // R25 = 0x01 and R24 = 0x00.
            ushort temp = (ushort)((R[d + 1] << 8) + R[d] + K);
            Ri.content = R[d + 1];
            Rk.content = R[d];
            R[d + 1] = (byte)(temp >> 8);
            byte rdh = R[d + 1];

            R[d] = (byte)(temp & 0xff);
            // V is set when the high byte's sign bit goes from 0 to 1, and C below when it goes
            // from 1 to 0, i.e. on a wrap past 0xFFFF.
            V = !Ri[7] && Rb[d + 1][7];

            N = (rdh & 0x80) > 0;
            Z = temp == 0;
            C = !Rb[d + 1][7] && Ri[7];
            S = N ^ V;

            PC = this.PC; 

        }

        public override int Ticks(ushort instruction)
        {
            return 2;
        }
        public override Instruction CreateNew()
        {
            return new InstructionADIW();
        }
        public override string GetRepresentation()
        {
            return "ADIW R" + (d+1)+":"+ d +", " + K;
        }
    }
}
