/*
 * Exchanges the two halves of one register's byte without setting any flag, then continues at the
 * next word.
 */
using garvalin;


namespace ATMega
{
	internal class InstructionSWAP : Instruction
	{
		private ushort d;

		private ushort PC;

		public override ushort DecodeMask
		{
			get
			{
				return 65039;
			}
		}

		public override ushort InstructionValue
		{
			get
			{
				return 37890;
			}
		}

		public override void Decode(ushort instruction, ushort PC)
		{
			d = OpCode.Extract(instruction, 496);
			this.PC = (ushort)(PC + 1);
		}

		public override void Do(out ushort PC)
		{
			// The low nibble moves up and the high nibble moves down, so 0x3A becomes 0xA3.
			R[d] = (byte)(((uint)(R[d] & 15) << 4) + ((R[d] & 240) >> 4));
			PC = this.PC;
		}

		public override Instruction CreateNew()
		{
			return new InstructionSWAP();
		}

		public override string GetRepresentation()
		{
			return "SWAP R" + d.ToString();
		}
	}
}
