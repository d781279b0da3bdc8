namespace CMOS4000 {
	using com.solvaria.interfaces;

	/// <summary>
	/// Presettable up/down counter that counts in binary (0 to 15) when B/D is high and in decade
	/// (0 to 9) when it is low. A high preset enable loads P1..P4 at once; otherwise a rising
	/// clock edge counts while carry in is low. Carry out is active low: it goes low at the end of
	/// the count (the top value counting up, 0 counting down) while carry in is low.
	/// </summary>
	public class CMOS4029 : CMOS4K {

		private const int CMOS4029_PE = 1;
		private const int CMOS4029_Q4 = 2;
		private const int CMOS4029_P4 = 3;
		private const int CMOS4029_P1 = 4;
		private const int CMOS4029_CI = 5;
		private const int CMOS4029_Q1 = 6;
		private const int CMOS4029_CO = 7;
		private const int CMOS4029_BD = 9;
		private const int CMOS4029_UPDOWN = 10;
		private const int CMOS4029_Q2 = 11;
		private const int CMOS4029_P2 = 12;
		private const int CMOS4029_P3 = 13;
		private const int CMOS4029_Q3 = 14;
		private const int CMOS4029_CP = 15;

		// Inputs
		internal IOpenBELNONORVoltage PE = null;
		internal IOpenBELNONORVoltage CP = null;
		internal IOpenBELNONORVoltage CI = null;
		internal IOpenBELNONORVoltage BD = null;
		internal IOpenBELNONORVoltage UPDOWN = null;
		internal IOpenBELNONORVoltage P1 = null;
		internal IOpenBELNONORVoltage P2 = null;
		internal IOpenBELNONORVoltage P3 = null;
		internal IOpenBELNONORVoltage P4 = null;

		// outputs
		internal IOpenBELNONORVoltage Q1 = null;
		internal IOpenBELNONORVoltage Q2 = null;
		internal IOpenBELNONORVoltage Q3 = null;
		internal IOpenBELNONORVoltage Q4 = null;
		internal IOpenBELNONORVoltage CO = null;

		internal bool isWired = false;

		internal int counterValue = 0;

		public CMOS4029(IVBBApp solutionInfo) : base(solutionInfo, "4029") {
		}

		public override int PinCount {
			get {
				return 16;
			}
		}

		public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			PE = portInterface.getPin(CMOS4029_PE);
			CP = portInterface.getPin(CMOS4029_CP);
			CI = portInterface.getPin(CMOS4029_CI);
			BD = portInterface.getPin(CMOS4029_BD);
			UPDOWN = portInterface.getPin(CMOS4029_UPDOWN);
			P1 = portInterface.getPin(CMOS4029_P1);
			P2 = portInterface.getPin(CMOS4029_P2);
			P3 = portInterface.getPin(CMOS4029_P3);
			P4 = portInterface.getPin(CMOS4029_P4);
			Q1 = portInterface.getPin(CMOS4029_Q1);
			Q2 = portInterface.getPin(CMOS4029_Q2);
			Q3 = portInterface.getPin(CMOS4029_Q3);
			Q4 = portInterface.getPin(CMOS4029_Q4);
			CO = portInterface.getPin(CMOS4029_CO);

			registerInputs(new IOpenBELNONORVoltage[]{PE, CP, CI, BD, UPDOWN, P1, P2, P3, P4});
			// Carry out idles high (inactive).
			registerOutputs(new IOpenBELNONORVoltage[]{Q1, Q2, Q3, Q4}, 0.0);
			registerOutputs(new IOpenBELNONORVoltage[]{CO}, 1.0);

			// Every input must be wired; the outputs are optional and null-checked on each write.
			isWired = !AnyNull(new IOpenBELNONORVoltage[]{PE, CP, CI, BD, UPDOWN, P1, P2, P3, P4});
		}

		public override void sweepPins(double elapsedTime) {
			if (isWired) {
				int modulus = BD.isHigh() ? 16 : 10;
				// The preset is asynchronous and overrides the clock.
				if (PE.isHigh()) {
					counterValue = readRegisterBigEndian(new IOpenBELNONORVoltage[]{P4, P3, P2, P1});
				}
				else if (CP.RisingEdge && CI.isLow()) {
					if (UPDOWN.isHigh()) {
						counterValue++;
						if (counterValue >= modulus)
							counterValue = 0;
					}
					else {
						counterValue--;
						if (counterValue < 0)
							counterValue = modulus - 1;
					}
				}

				if (Q1 != null)
					Q1.BooleanVoltage = (counterValue & BitMasks.MASK_BIT_0) != 0;
				if (Q2 != null)
					Q2.BooleanVoltage = (counterValue & BitMasks.MASK_BIT_1) != 0;
				if (Q3 != null)
					Q3.BooleanVoltage = (counterValue & BitMasks.MASK_BIT_2) != 0;
				if (Q4 != null)
					Q4.BooleanVoltage = (counterValue & BitMasks.MASK_BIT_3) != 0;

				if (CO != null) {
					bool terminal = UPDOWN.isHigh() ? (counterValue == modulus - 1) : (counterValue == 0);
					CO.BooleanVoltage = !(terminal && CI.isLow());
				}
			}
		}
	}
}
