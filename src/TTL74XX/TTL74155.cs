/*
 * Simulates a dual two-line to four-line decoder. Both sections share select inputs A and B, each
 * has its own G and C inputs, and each drives four outputs. sweepPins reads A and B into a number
 * from 0 to 3 and builds a four-bit pattern for each section. A section's outputs are written only
 * when its pattern differs from the one stored at the last sweep. wirePins sets both stored
 * patterns to -1, which no pattern can equal, so the first sweep writes all eight outputs.
 */
using com.solvaria.interfaces;
using System.Windows.Forms;

namespace TTL74XX
{
	public class TTL74155 : TTL74XX
	{
		public TTL74155() : base()
		{
		}
		
		
		#region "Private Variables"
		private const int C1_PIN = 1;
		private const int G1_PIN = 2;
		private const int B_PIN = 3;
		private const int Y3_1_PIN = 4;
		private const int Y2_1_PIN = 5;
		private const int Y1_1_PIN = 6;
		private const int Y0_1_PIN = 7;
		private const int C2_PIN = 15;
		private const int G2_PIN = 14;
		private const int A_PIN = 13;
		private const int Y3_2_PIN = 12;
		private const int Y2_2_PIN = 11;
		private const int Y1_2_PIN = 10;
		private const int Y0_2_PIN = 9;
		internal IOpenBELNONORVoltage C1;
		internal IOpenBELNONORVoltage G1;
		internal IOpenBELNONORVoltage B;
		internal IOpenBELNONORVoltage Y0_1;
		internal IOpenBELNONORVoltage Y1_1;
		internal IOpenBELNONORVoltage Y2_1;
		internal IOpenBELNONORVoltage Y3_1;
		internal IOpenBELNONORVoltage C2;
		internal IOpenBELNONORVoltage G2;
		internal IOpenBELNONORVoltage A;
		internal IOpenBELNONORVoltage Y0_2;
		internal IOpenBELNONORVoltage Y1_2;
		internal IOpenBELNONORVoltage Y2_2;
		internal IOpenBELNONORVoltage Y3_2;
		private IOpenBELNONORVoltage[] outputPins1;
		private IOpenBELNONORVoltage[] outputPins2;
		private int Y1_Previous;
		private int Y2_Previous;
		
		#endregion
		
		#region "Properties"
		public override int PinCount {
			get {
				return 16;
			}
		}
		#endregion
		
		
		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			C1 = portInterface.getPin(C1_PIN);
			G1 = portInterface.getPin(G1_PIN);
			B = portInterface.getPin(B_PIN);
			Y0_1 = portInterface.getPin(Y0_1_PIN);
			Y1_1 = portInterface.getPin(Y1_1_PIN);
			Y2_1 = portInterface.getPin(Y2_1_PIN);
			Y3_1 = portInterface.getPin(Y3_1_PIN);
			C2 = portInterface.getPin(C2_PIN);
			G2 = portInterface.getPin(G2_PIN);
			A = portInterface.getPin(A_PIN);
			Y0_2 = portInterface.getPin(Y0_2_PIN);
			Y1_2 = portInterface.getPin(Y1_2_PIN);
			Y2_2 = portInterface.getPin(Y2_2_PIN);
			Y3_2 = portInterface.getPin(Y3_2_PIN);
			
			Y1_Previous = -1;
			registerInputs(new IOpenBELNONORVoltage[] {C1, G1, B});
			registerOutputs(new IOpenBELNONORVoltage[] {Y0_1, Y1_1, Y2_1, Y3_1}, 1d);
			
			Y2_Previous = -1;
			registerInputs(new IOpenBELNONORVoltage[] {C2, G2, A});
			registerOutputs(new IOpenBELNONORVoltage[] {Y0_2, Y1_2, Y2_2, Y3_2}, 1d);
		}
		
		/// <summary>
		/// Packs two pins into a value from 0 to 3, with a0 as bit 0 and a1 as bit 1. A null or low
		/// pin adds nothing; for example, a0 high and a1 low gives 1.
		/// </summary>
		private int readPins(IOpenBELNONORVoltage a0, IOpenBELNONORVoltage a1)
		{
			int r = 0;
			if ((a0 != null) && (a0.isHigh())) {
				r += 1;
			}
			if ((a1 != null) && (a1.isHigh())) {
				r += 2;
			}
			return r;
		}
		
		public override void sweepPins(double elapsedTime)
		{
			int lAd = readPins(A, B);
			
			int Y1 = 0;
			int Y2 = 0;
			
			// Section 1 selects only while G1 is low and C1 is high. Section 2, below, selects
			// only while G2 and C2 are both low.
			if ((G1 != null) && (G1.isLow())) {
				if ((C1 != null) && (C1.isHigh())) {
					// Normal mode select (Demultiplexer)
					Y1 = (1 << lAd) ^ C2_PIN;
				} else {
					// Invert mode (2-to-4 line decoder)
					Y1 = C2_PIN;
				}
			} else {
				// The value 15 sets all four bits, so an unselected section holds every output bit
				// at 1. In the selecting branch, XOR of the one-hot 1 << lAd with 15 clears only
				// the chosen bit; for example, lAd 2 gives 4 ^ 15 = 11, binary 1011.
				Y1 = C2_PIN;
			}
			
			if ((G2 != null) && (G2.isLow())) {
				if ((C2 != null) && (C2.isLow())) {
					// Normal mode select (Demultiplexer)
					Y2 = (1 << lAd) ^ C2_PIN;
				} else {
					// Invert mode (2-to-4 line decoder)
					Y2 = C2_PIN;
				}
			} else {
				Y2 = C2_PIN;
			}

			
			if (Y1 != Y1_Previous) {
				setBit(Y0_1, Y1 & 0x1);
				setBit(Y1_1, Y1 & 0x2);
				setBit(Y2_1, Y1 & 0x4);
				setBit(Y3_1, Y1 & 0x8);
			}
			if (Y2 != Y2_Previous) {
				setBit(Y0_2, Y2 & 0x1);
				setBit(Y1_2, Y2 & 0x2);
				setBit(Y2_2, Y2 & 0x4);
				setBit(Y3_2, Y2 & 0x8);
			}

			Y1_Previous = Y1;
			Y2_Previous = Y2;
		}
	}
}
