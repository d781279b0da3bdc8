/*
 * Emulates a signed fractional multiply: both R16-R23 operands are read as signed bytes, and the
 * product, shifted left by one, goes to R1:R0 with C and Z updated.
 */
namespace ATMega
{
    class InstructionFMULS : Instruction
    {
        ushort d;
        ushort r;
        ushort PC;

        public override ushort DecodeMask
        {
            get { return 0xff88;}
        }

        public override ushort InstructionValue
        {
            get { return 0x0380;}
        }

        public override void Decode(ushort instruction, ushort PC)
        {
             d = (ushort)(16 + garvalin.OpCode.Extract(instruction, 0x70));
            r = (ushort)(16 + garvalin.OpCode.Extract(instruction, 0x7));
            this.PC = (ushort)(PC + 1);
        }

        public override void Do(out ushort PC)
        {
            sbyte temp_r = (sbyte)R[r];
            sbyte temp_d = (sbyte)R[d];
          
            // Casting the int product to ushort keeps its 16-bit two's complement form; e.g. 0xC0
            // (-64) * 0x40 (64) = -4096 becomes 0xF000, so C = 1 and R1:R0 ends as 0xE000.
            ushort val = (ushort)(temp_r * temp_d);
            C = garvalin.BitField.Get(val, 15);
            val <<= 1;
            
            R[1] = (byte)(val >> 8);
            R[0] = (byte)(val & 0xff);
            Z = val == 0;

            PC = this.PC;

        }

        public override Instruction CreateNew()
        {
            return new InstructionFMULS();
        }
        public override string GetRepresentation()
        {
            return "FMULS R" + d + ", R" + r;
        }
    }
}
