/*
 * Restarts the watchdog: Do calls WDR on the WDT device and then continues at the next word.
 */
using garvalin;


namespace ATMega
{
	internal class InstructionWDR : Instruction
	{
		private ushort PC;

		private WDT dog;

		public override ushort DecodeMask
		{
			get
			{
				return 65535;
			}
		}

		public override ushort InstructionValue
		{
			get
			{
				return 38312;
			}
		}

		public override void Decode(ushort instruction, ushort PC)
		{
			// The WDT is fetched here, so SetDeviceManager must run before Decode, as it does in
			// the CPU fetch path, and Do works only after Decode.
			dog = (WDT)base.deviceManager[DeviceManager.Devices.WDT];
			this.PC = (ushort)(PC + 1);
		}

		public override void Do(out ushort PC)
		{
			dog.WDR();
			PC = this.PC;
		}

		public override Instruction CreateNew()
		{
			return new InstructionWDR();
		}

		public override string GetRepresentation()
		{
			return "WDR";
		}
	}
}
