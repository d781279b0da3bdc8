/*
 * Emulates an unsigned fractional multiply of two registers from R16-R23, leaving the product
 * shifted left by one in R1:R0 and updating C and Z.
 */
namespace ATMega
{
    class InstructionFMUL : Instruction
    {
        ushort d;
        ushort r;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xff88; }
        }

        public override ushort InstructionValue
        {
            get { return 0x0308; }
        }

        public override void Decode(ushort instruction, ushort PC)
        {
           d = (ushort)(16 + garvalin.OpCode.Extract(instruction, 0x70));
           r = (ushort)(16 + garvalin.OpCode.Extract(instruction, 0x7));
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {

            ushort temp = (ushort)(R[r] * R[d]);
            // C takes bit 15 before the shift, because temp <<= 1 truncates back to 16 bits and
            // drops that bit.
            C = garvalin.BitField.Get(temp, 15);
            // E.g. 0x80 * 0x80 = 0x4000 gives C = 0 and, after the shift, R1 = 0x80 and R0 = 0x00.
            temp <<= 1;
            
            R[1] = (byte)(temp >> 8);
            R[0] = (byte)(temp & 0xff);
            Z = temp == 0;

            PC = this.PC;

        }

        public override Instruction CreateNew()
        {
            return new InstructionFMUL();
        }
        public override string GetRepresentation()
        {
            return "FMUL R" + d + ", R" + r;
        }
    }
}
