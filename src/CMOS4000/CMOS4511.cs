/*
 * Simulates a BCD to seven-segment decoder with lamp test, blanking and a latch enable. DoWirePins
 * requires all seven control and data inputs, registers them as sinks, and registers whichever
 * segment outputs are wired as sources; if any input is missing it raises a critical error and the
 * part stays idle. On each sweep the controls are checked in the priority order LT, BI, EL, and
 * the chosen value goes to decode7Segment. That method sets one fixed segment pattern for each
 * digit from 0 to 9 and blanks every segment for any other value.
 */
namespace CMOS4000 {
	using com.solvaria.interfaces;

	public class CMOS4511 : CMOS4K {
		
		private const int CMOS4511_LT = 3;
		private const int CMOS4511_BI = 4;
		private const int CMOS4511_EL = 5;
		private const int CMOS4511_DA = 7;
		private const int CMOS4511_DB = 1;
		private const int CMOS4511_DC = 2;
		private const int CMOS4511_DD = 6;
		private const int CMOS4511_OA = 13;
		private const int CMOS4511_OB = 12;
		private const int CMOS4511_OC = 11;
		private const int CMOS4511_OD = 10;
		private const int CMOS4511_OE = 9;
		private const int CMOS4511_OF = 15;
		private const int CMOS4511_OG = 14;
		
		// Inputs
		internal IOpenBELNONORVoltage LT = null;
		internal IOpenBELNONORVoltage BI = null;
		internal IOpenBELNONORVoltage EL = null;
		internal IOpenBELNONORVoltage DA = null;
		internal IOpenBELNONORVoltage DB = null;
		internal IOpenBELNONORVoltage DC = null;
		internal IOpenBELNONORVoltage DD = null;
		
		// Outputs
		internal IOpenBELNONORVoltage OA = null;
		internal IOpenBELNONORVoltage OB = null;
		internal IOpenBELNONORVoltage OC = null;
		internal IOpenBELNONORVoltage OD = null;
		internal IOpenBELNONORVoltage OE = null;
		internal IOpenBELNONORVoltage OF = null;
		internal IOpenBELNONORVoltage OG = null;
		
		internal bool myisWired = false;
		
		public CMOS4511(IVBBApp solutionInfo) : base(solutionInfo, "4511") {
			
		}
		
		public override int PinCount {
			get {
				return 16;
			}
		}
		
		
		public override void  DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			// All seven inputs must be wired. Outputs are optional, and decode7Segment sets
			// only the wired ones.
			if (portInterface.isAWiredPin(CMOS4511_LT) && portInterface.isAWiredPin(CMOS4511_BI) && portInterface.isAWiredPin(CMOS4511_EL) && portInterface.isAWiredPin(CMOS4511_DA) && portInterface.isAWiredPin(CMOS4511_DB) && portInterface.isAWiredPin(CMOS4511_DC) && portInterface.isAWiredPin(CMOS4511_DD))
			{
				
				// let's see what pins we have and register our inputs
				LT = portInterface.getPin(CMOS4511_LT);
				BI = portInterface.getPin(CMOS4511_BI);
				EL = portInterface.getPin(CMOS4511_EL);
				DA = portInterface.getPin(CMOS4511_DA);
				DB = portInterface.getPin(CMOS4511_DB);
				DC = portInterface.getPin(CMOS4511_DC);
				DD = portInterface.getPin(CMOS4511_DD);
				
				OA = portInterface.getPin(CMOS4511_OA);
				OB = portInterface.getPin(CMOS4511_OB);
				OC = portInterface.getPin(CMOS4511_OC);
				OD = portInterface.getPin(CMOS4511_OD);
				OE = portInterface.getPin(CMOS4511_OE);
				OF = portInterface.getPin(CMOS4511_OF);
				OG = portInterface.getPin(CMOS4511_OG);
				
				// The inputs are registered without null checks, after the isAWiredPin test above.
				// The outputs below are registered only when they are present.
				LT.RegisterAsVoltageSink(this);
				BI.RegisterAsVoltageSink(this);
				EL.RegisterAsVoltageSink(this);
				DA.RegisterAsVoltageSink(this);
				DB.RegisterAsVoltageSink(this);
				DC.RegisterAsVoltageSink(this);
				DD.RegisterAsVoltageSink(this);
				if (OA != null) {
					OA.RegisterAsVoltageSource(this, 0.0);
				}
				if (OB != null) {
					OB.RegisterAsVoltageSource(this, 0.0);
				}
				if (OC != null) {
					OC.RegisterAsVoltageSource(this, 0.0);
				}
				
				if (OD != null) {
					OD.RegisterAsVoltageSource(this, 0.0);
				}
				
				
				if (OE != null) {
					OE.RegisterAsVoltageSource(this, 0.0);
				}
				
				
				if (OF != null) {
					OF.RegisterAsVoltageSource(this, 0.0);
				}
				
				if (OG != null) {
					OG.RegisterAsVoltageSource(this, 0.0);
				}
				myisWired = true;
				
			} else {
				errors.addCriticalError("CMOS4511 Inputs not wired");
				this.myisWired = false;
			}
		}
		
		
		public override void  sweepPins(double elapsedTime) {
			// Each sweep rewrites the segments only when LT, BI or EL is low. With all three high
			// nothing is written, so the last decoded pattern stays on the outputs.
			if (myisWired) {
				// LT outranks BI and EL, so a low LT lights every segment through the pattern for
				// 8 even while BI is low. A low BI passes 10, which has no case of its own and
				// falls to the blanking default.
				if (LT.isLow()) {
					// all outputs are high
					decode7Segment(8);
				}
				else if (BI.isLow()) {
					// all outputs are low
					decode7Segment(10);
				}
				else if (EL.isLow()) {
					// assume that the low order bit is the "low" values.
					decode7Segment(readBCD());
				}
				else {
					
					// the outputs are latched.
				}
			}
		}
		
		/// <summary>
		/// Builds the digit from the data pins with the weights DA 1, DB 2, DC 4 and DD 8. For
		/// example, DA and DC high give 5. Results from 10 to 15 are possible, and decode7Segment
		/// blanks them.
		/// </summary>
		private int readBCD() {
			int val = 0;
			
			if (DA.isHigh())
				val++;
			if (DB.isHigh())
				val += 2;
			if (DC.isHigh())
				val += 4;
			if (DD.isHigh())
				val += 8;
			
			return val;
		}
		
		
		/// <summary>
		/// Sets each wired segment high or low for the given value and skips null outputs. Each of
		/// the values 0 to 9 has its own case, and any other value, such as the 10 used for
		/// blanking, turns every segment off.
		/// </summary>
		private void  decode7Segment(int value_Renamed) {
			// lamps are on if the bit is high
			switch (value_Renamed) {
				
				// Zero lights A to F and leaves G off.
				case 0:  if (OA != null) OA.setHigh();
					if (OB != null) OB.setHigh();
					if (OC != null) OC.setHigh();
					if (OD != null) OD.setHigh();
					if (OE != null) OE.setHigh();
					if (OF != null) OF.setHigh();
					if (OG != null) OG.setLow();
					break;
				case 1:  if (OA != null) OA.setLow();
					if (OB != null) OB.setHigh();
					if (OC != null) OC.setHigh();
					if (OD != null) OD.setLow();
					if (OE != null) OE.setLow();
					if (OF != null) OF.setLow();
					if (OG != null) OG.setLow();
					break;
				case 2:  if (OA != null) OA.setHigh();
					if (OB != null) OB.setHigh();
					if (OC != null) OC.setLow();
					if (OD != null) OD.setHigh();
					if (OE != null) OE.setHigh();
					if (OF != null) OF.setLow();
					if (OG != null) OG.setHigh();
					break;
				case 3:  if (OA != null) OA.setHigh();
					if (OB != null) OB.setHigh();
					if (OC != null) OC.setHigh();
					if (OD != null) OD.setHigh();
					if (OE != null) OE.setLow();
					if (OF != null) OF.setLow();
					if (OG != null) OG.setHigh();
					break;
				case 4:  if (OA != null) OA.setLow();
					if (OB != null) OB.setHigh();
					if (OC != null) OC.setHigh();
					if (OD != null) OD.setLow();
					if (OE != null) OE.setLow();
					if (OF != null) OF.setHigh();
					if (OG != null) OG.setHigh();
					break;
				// Five lights A, C, D, F and G and leaves B and E off.
				case 5:  if (OA != null) OA.setHigh();
					if (OB != null) OB.setLow();
					if (OC != null) OC.setHigh();
					if (OD != null) OD.setHigh();
					if (OE != null) OE.setLow();
					if (OF != null) OF.setHigh();
					if (OG != null) OG.setHigh();
					break;
				// Six and nine differ from eight only in the segments they set low: six drops A
				// and B, and nine drops D and E.
				case 6:  if (OA != null) OA.setLow();
					if (OB != null) OB.setLow();
					if (OC != null) OC.setHigh();
					if (OD != null) OD.setHigh();
					if (OE != null) OE.setHigh();
					if (OF != null) OF.setHigh();
					if (OG != null) OG.setHigh();
					break;
				case 7:  if (OA != null) OA.setHigh();
					if (OB != null) OB.setHigh();
					if (OC != null) OC.setHigh();
					if (OD != null) OD.setLow();
					if (OE != null) OE.setLow();
					if (OF != null) OF.setLow();
					if (OG != null) OG.setLow();
					break;
				// Eight lights all seven segments, which is why the lamp test passes 8.
				case 8:  if (OA != null) OA.setHigh();
					if (OB != null) OB.setHigh();
					if (OC != null) OC.setHigh();
					if (OD != null) OD.setHigh();
					if (OE != null) OE.setHigh();
					if (OF != null) OF.setHigh();
					if (OG != null) OG.setHigh();
					break;
				case 9:  if (OA != null) OA.setHigh();
					if (OB != null) OB.setHigh();
					if (OC != null) OC.setHigh();
					if (OD != null) OD.setLow();
					if (OE != null) OE.setLow();
					if (OF != null) OF.setHigh();
					if (OG != null) OG.setHigh();
					break;
				// blanking
				default:  if (OA != null) OA.setLow();
					if (OB != null) OB.setLow();
					if (OC != null) OC.setLow();
					if (OD != null) OD.setLow();
					if (OE != null) OE.setLow();
					if (OF != null) OF.setLow();
					if (OG != null) OG.setLow();
					break;
				
			}
		}
	}
}
