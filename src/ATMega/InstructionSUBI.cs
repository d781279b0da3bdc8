/*
 * Implements subtraction of an immediate constant from a register, with the same flag expressions
 * as the register form but K in place of the second register.
 */
using garvalin;


namespace ATMega
{
	internal class InstructionSUBI : Instruction
	{
		private ushort K;

		private ushort d;

		private ushort PC;

		public override ushort DecodeMask
		{
			get
			{
				return 61440;
			}
		}

		public override ushort InstructionValue
		{
			get
			{
				return 20480;
			}
		}

		public override void Decode(ushort instruction, ushort PC)
		{
			K = OpCode.Extract(instruction, 3855);
			// The extracted register number is offset by 16, so a field value of 0 names R16.
			d = (ushort)(OpCode.Extract(instruction, 240) + 16);
			this.PC = (ushort)(PC + 1);
		}

		public override void Do(out ushort PC)
		{
			Ri.content = R[d];
			Rk.content = (byte)K;
			// Example: R[d] = 0x10 and K = 0x10 give 0, so Z is set and N is clear.
			byte result = (byte)(R[d] - K);
			R[d] = result;
			H = ((!Ri[3] && Rk[3]) || (Rk[3] && Rb[d][3]) || (Rb[d][3] && !Ri[3]));
			V = (((Ri[7] && !Rk[7] && !Rb[d][7]) || (!Ri[7] && Rk[7] && Rb[d][7])) ? true : false);
			C = ((!Ri[7] && Rk[7]) || (Rk[7] && Rb[d][7]) || (Rb[d][7] && !Ri[7]));
			N = result > 127;
			Z = result == 0;
			S = N ^ V;
			PC = this.PC;
		}

		public override Instruction CreateNew()
		{
			return new InstructionSUBI();
		}

		public override string GetRepresentation()
		{
			// K is printed in decimal.
			return "SUBI R" + d.ToString() + ", " + K.ToString();
		}
	}
}
