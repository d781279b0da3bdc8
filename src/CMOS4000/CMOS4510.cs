/*
 * Simulates a presettable up/down decade counter with four binary outputs and a terminal-count
 * output. DoWirePins fetches and registers the pins. sweepPins, called each simulation step,
 * updates the count held in shiftValue and then drives the outputs from it. The count changes by
 * priority: a high PL loads the preset inputs, otherwise a high MR clears it, otherwise a rising
 * CP edge with CE low steps it up or down by one, wrapping between 0 and 9.
 */
namespace CMOS4000 {
	using com.solvaria.interfaces;

	public class CMOS4510 : CMOS4K {
		
		private const int CMOS4510_PL = 1;
		private const int CMOS4510_CP = 15;
		private const int CMOS4510_CE = 5;
		private const int CMOS4510_UPDOWN = 10;
		private const int CMOS4510_MR = 9;
		private const int CMOS4510_P0 = 4;
		private const int CMOS4510_P1 = 12;
		private const int CMOS4510_P2 = 13;
		private const int CMOS4510_P3 = 3;
		private const int CMOS4510_O0 = 6;
		private const int CMOS4510_O1 = 11;
		private const int CMOS4510_O2 = 14;
		private const int CMOS4510_O3 = 2;
		private const int CMOS4510_TC = 7;
		
		// Inputs
		internal IOpenBELNONORVoltage PL = null;
		internal IOpenBELNONORVoltage CP = null;
		internal IOpenBELNONORVoltage CE = null;
		internal IOpenBELNONORVoltage MR = null;
		internal IOpenBELNONORVoltage UPDOWN = null;
		internal IOpenBELNONORVoltage P0 = null;
		
		internal IOpenBELNONORVoltage P1 = null;
		internal IOpenBELNONORVoltage P2 = null;
		internal IOpenBELNONORVoltage P3 = null;
		
		// outputs
		internal IOpenBELNONORVoltage O0 = null;
		internal IOpenBELNONORVoltage O1 = null;
		internal IOpenBELNONORVoltage O2 = null;
		internal IOpenBELNONORVoltage O3 = null;
		internal IOpenBELNONORVoltage TC = null;

		internal bool isWired = false;

		// storage for the shiftRegister
		internal int shiftValue = 0;
		
		public CMOS4510(IVBBApp solutionInfo) : base(solutionInfo, "4510") {

		}

		public override int PinCount {
			get {
				return 16;
			}
		}
		
		
		public override void  DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			// let's see what pins we have
			PL = portInterface.getPin(CMOS4510_PL);
			CP = portInterface.getPin(CMOS4510_CP);
			CE = portInterface.getPin(CMOS4510_CE);
			MR = portInterface.getPin(CMOS4510_MR);
			UPDOWN = portInterface.getPin(CMOS4510_UPDOWN);
			P0 = portInterface.getPin(CMOS4510_P0);
			P1 = portInterface.getPin(CMOS4510_P1);
			P2 = portInterface.getPin(CMOS4510_P2);
			P3 = portInterface.getPin(CMOS4510_P3);
			O0 = portInterface.getPin(CMOS4510_O0);
			O1 = portInterface.getPin(CMOS4510_O1);
			O2 = portInterface.getPin(CMOS4510_O2);
			O3 = portInterface.getPin(CMOS4510_O3);
			TC = portInterface.getPin(CMOS4510_TC);

			registerInputs(new IOpenBELNONORVoltage[]{PL, CP, CE, MR, UPDOWN, P0, P1, P2, P3});
			registerOutputs(new IOpenBELNONORVoltage[]{O0, O1, O2, O3, TC}, 0.0);
						

			// The outputs may be missing, because sweepPins null-checks each one, but every input
			// must be present or the part stays idle.
			if (AnyNull(new IOpenBELNONORVoltage[]{PL, CP, CE, MR, UPDOWN, P0, P1, P2, P3})) {
				isWired = false;
			} else {
				isWired = true;
			}

		}
		
		
		public override void  sweepPins(double elapsedTime) {
			if (isWired) {
				// PL is tested before MR, so when both are high the preset value wins over the
				// clear.
				if (PL.isHigh()) {
					// The preset pins are passed in the order P3, P2, P1, P0. With four pins the
					// loaded value can be anywhere from 0 to 15.
					shiftValue = readRegisterBigEndian(new IOpenBELNONORVoltage[]{P3, P2, P1, P0});
				}
				else if (MR.isHigh()) {
					shiftValue = 0;
				}
				else if (CP.RisingEdge && CE.isLow()) {
					if (UPDOWN.isHigh()) {
						shiftValue++;
						// Counting up wraps 9 to 0, since 10 % 10 = 0. A preset above 9, such as
						// 12, steps to 13 % 10 = 3.
						shiftValue %= 10;
					}
					else {
						shiftValue--;
						// Counting down wraps 0 to 9, since -1 is replaced by 9. From a preset
						// such as 12 it simply steps to 11.
						if (shiftValue < 0)
							shiftValue = 9;
					}
				}
				
				// in the event the PL, MR and CP/CE don't result in a shift, we'll just output what's 
				// sitting in the shiftvalue register.
								
				// output the BCD value
				if (O0 != null){
					// O0 to O3 carry bits 0 to 3 of the count. For example, a count of 6 sets O1
					// and O2 and clears O0 and O3.
					O0.BooleanVoltage = (shiftValue & BitMasks.MASK_BIT_0) != 0;
				}
				if (O1 != null) {
					O1.BooleanVoltage = (shiftValue & BitMasks.MASK_BIT_1) != 0;
				}
				if (O2 != null) {
					O2.BooleanVoltage = (shiftValue & BitMasks.MASK_BIT_2) != 0;
				}
				if (O3 != null) {
					O3.BooleanVoltage = (shiftValue & BitMasks.MASK_BIT_3) != 0;
				}
				
				// Output on TC (Terminal Count)
				if (CE.isLow() && TC != null) {
					// TC is written only while CE is low and otherwise keeps its last level. When
					// counting up it goes high at 9, and when counting down it goes high at 0.
					if (UPDOWN.isHigh())
						TC.BooleanVoltage = (shiftValue == 9);
					else
						TC.BooleanVoltage = (shiftValue == 0);
				}				
			}
		}
	}
}
