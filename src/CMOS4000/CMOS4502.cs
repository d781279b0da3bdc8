/*
 * Simulates six inverters that share two control pins. A high EO withdraws the outputs as voltage
 * sources so they float; otherwise a high E forces every wired output low, and a low E makes each
 * output drive the inverse of its data input. DoWirePins fetches the pins and registers the
 * inputs. sweepPins, called each simulation step, registers or withdraws the outputs as EO changes
 * and then sets their levels. The isRegistered flag carries the output registration state from one
 * sweep to the next, so registration and withdrawal each happen once per EO change.
 */
namespace CMOS4000 {
	using com.solvaria.interfaces;

	// The 4502 is an 6x Strobed Invertter
	// The inverters are divided into 2 banks of 3
	public class CMOS4502 : CMOS4K {
		
		private const int CMOS4502_E = 12;
		private const int CMOS4502_EO = 4;
		private const int CMOS4502_D1 = 3;
		private const int CMOS4502_D2 = 6;
		private const int CMOS4502_D3 = 1;
		private const int CMOS4502_D4 = 10;
		private const int CMOS4502_D5 = 13;
		private const int CMOS4502_D6 = 15;
		private const int CMOS4502_O1 = 5;
		private const int CMOS4502_O2 = 7;
		private const int CMOS4502_O3 = 2;
		private const int CMOS4502_O4 = 9;
		private const int CMOS4502_O5 = 11;
		private const int CMOS4502_O6 = 14;				
		
		internal IOpenBELNONORVoltage E = null;
		internal IOpenBELNONORVoltage EO = null;
		internal IOpenBELNONORVoltage D1 = null;
		internal IOpenBELNONORVoltage D2 = null;
		internal IOpenBELNONORVoltage D3 = null;
		internal IOpenBELNONORVoltage D4 = null;
		internal IOpenBELNONORVoltage D5 = null;
		internal IOpenBELNONORVoltage D6 = null;
		internal IOpenBELNONORVoltage O1 = null;
		internal IOpenBELNONORVoltage O2 = null;
		internal IOpenBELNONORVoltage O3 = null;
		internal IOpenBELNONORVoltage O4 = null;
		internal IOpenBELNONORVoltage O5 = null;
		internal IOpenBELNONORVoltage O6 = null;
		
		internal bool isWired = false;
		internal bool isRegistered = false;
		
		public CMOS4502(IVBBApp solutionInfo) : base(solutionInfo, "4502") {
			
		}
		
		public override int PinCount {
			get {
				return 16;
			}
		}
		
		
		public override void  DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			// let's see what pins we have
			E = portInterface.getPin(CMOS4502_E);
			EO = portInterface.getPin(CMOS4502_EO);
			D1 = portInterface.getPin(CMOS4502_D1);
			D2 = portInterface.getPin(CMOS4502_D2);
			D3 = portInterface.getPin(CMOS4502_D3);
			D4 = portInterface.getPin(CMOS4502_D4);
			D5 = portInterface.getPin(CMOS4502_D5);
			D6 = portInterface.getPin(CMOS4502_D6);
			O1 = portInterface.getPin(CMOS4502_O1);
			O2 = portInterface.getPin(CMOS4502_O2);
			O3 = portInterface.getPin(CMOS4502_O3);
			O4 = portInterface.getPin(CMOS4502_O4);
			O5 = portInterface.getPin(CMOS4502_O5);
			O6 = portInterface.getPin(CMOS4502_O6);
			// Outputs are not registered here; sweepPins registers them, and only while EO is low.
			registerInputs(new IOpenBELNONORVoltage[]{E,EO,D1,D2,D3,D4,D5,D6});

			// Only E and EO are required. A missing data or output pin just leaves that inverter
			// idle in sweepPins.
			isWired = (this.E != null && EO != null);
			// Cleared so that the first sweep with EO low registers the newly fetched outputs.
			isRegistered = false;
		}
		
		public override void  sweepPins(double elapsedTime) {
			if (isWired) {
				if (EO.isHigh()) {
					// the part is inhbited,
					if (isRegistered) { // if we've already removed the registrations then we don't have to do anything
						unRegisterOutputs(new IOpenBELNONORVoltage[]{O1, O2, O3, O4, O5, O6});
						isRegistered = false;
					}
					// all other inputs are ignored.
					return ;
				}
				if (!isRegistered) {
					// Registering here rather than in DoWirePins lets the outputs come back as
					// sources after a period with EO high has withdrawn them.
					registerOutputs(new IOpenBELNONORVoltage[]{O1, O2, O3, O4, O5, O6}, 0.0);
					isRegistered = true;
				}

				if (E.isHigh()) {
					// all the outputs should be Low.
					if (O1 != null) {
						O1.setLow() ;
					}
					if (O2 != null) {
						O2.setLow() ;
					}
					if (O3 != null) {
						O3.setLow();
					}
					if (O4 != null) {
						O4.setLow();
					}
					if (O5 != null) {
						O5.setLow();
					}
					if (O6 != null) {
						O6.setLow();
					}
				} else {
					// A pair with a null data or output pin is skipped, and that output keeps its
					// previous level. For example, D1 high drives O1 low.
					if (O1 != null && D1 != null) {
						O1.BooleanVoltage = !D1.BooleanVoltage;
					}
					if (O2 != null && D2 != null) {
						O2.BooleanVoltage = !D2.BooleanVoltage;
					}
					if (O3 != null && D3 != null) {
						O3.BooleanVoltage = !D3.BooleanVoltage;
					}
					if (O4 != null && D4 != null) {
						O4.BooleanVoltage = !D4.BooleanVoltage;
					}
					if (O5 != null && D5 != null) {
						O5.BooleanVoltage = !D5.BooleanVoltage;
					}
					if (O6 != null && D6 != null) {
						O6.BooleanVoltage = !D6.BooleanVoltage;
					}
				}
			}
		}
	}
}
