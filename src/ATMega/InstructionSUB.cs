/*
 * Implements subtraction of one register from another. Decode takes the register numbers from the
 * word and records the following address. Do subtracts, stores the 8-bit result in R[d], sets the
 * status flags and returns the stored next PC.
 */
using garvalin;


namespace ATMega
{
	internal class InstructionSUB : Instruction
	{
		private ushort PC;

		private ushort r;

		private ushort d;

		public override ushort DecodeMask
		{
			get
			{
				return 64512;
			}
		}

		public override ushort InstructionValue
		{
			get
			{
				return 6144;
			}
		}

		public override void Decode(ushort instruction, ushort PC)
		{
			r = OpCode.Extract(instruction, 527);
			d = OpCode.Extract(instruction, 496);
			this.PC = (ushort)(PC + 1);
		}

		public override void Do(out ushort PC)
		{
			// Ri.content must be loaded before the store below, because the old value of R[d] is
			// gone once the result is written.
			Ri.content = R[d];
			// The difference wraps to a byte: 0x05 - 0x07 gives 0xFE, so N is set (254 > 127) and
			// Z is clear.
			byte result = (byte)(R[d] - R[r]);
			R[d] = result;
			H = ((!Ri[3] && Rb[r][3]) || (Rb[r][3] && Rb[d][3]) || (Rb[d][3] && !Ri[3]));
			N = result > 127;
			Z = result == 0;
			V = (((Ri[7] && !Rb[r][7] && !Rb[d][7]) || (!Ri[7] && Rb[r][7] && Rb[d][7])) ? true : false);
			C = ((!Ri[7] && Rb[r][7]) || (Rb[r][7] && Rb[d][7]) || (Rb[d][7] && !Ri[7]));
			S = N ^ V;
			PC = this.PC;
		}

		public override Instruction CreateNew()
		{
			return new InstructionSUB();
		}

		public override string GetRepresentation()
		{
			return "SUB R" + d.ToString() + ", R" + r.ToString();
		}
	}
}
