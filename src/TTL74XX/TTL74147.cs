/*
 * Simulates a ten-line to four-line priority encoder with active-low inputs and outputs. wirePins
 * fetches nine input pins and four output pins and resets previousEncode to -1. On each sweep,
 * decodeInputs picks the highest-numbered input held low, and that number is inverted into four
 * output bits. The outputs are written only when this code differs from the last one.
 */
using com.solvaria.interfaces;
using System.Windows.Forms;

namespace TTL74XX
{
	public class TTL74147 : TTL74XX
	{
		public TTL74147() : base()
		{
		}
		
		#region "Private Variables"
		private const int I1_PIN = 11;
		private const int I2_PIN = 12;
		private const int I3_PIN = 13;
		private const int I4_PIN = 1;
		private const int I5_PIN = 2;
		private const int I6_PIN = 3;
		private const int I7_PIN = 4;
		private const int I8_PIN = 5;
		private const int I9_PIN = 10;
		private const int OA_PIN = 9;
		private const int OB_PIN = 7;
		private const int OC_PIN = 6;
		private const int OD_PIN = 14;
		internal IOpenBELNONORVoltage I1;
		internal IOpenBELNONORVoltage I2;
		internal IOpenBELNONORVoltage I3;
		internal IOpenBELNONORVoltage I4;
		internal IOpenBELNONORVoltage I5;
		internal IOpenBELNONORVoltage I6;
		internal IOpenBELNONORVoltage I7;
		internal IOpenBELNONORVoltage I8;
		internal IOpenBELNONORVoltage I9;
		internal IOpenBELNONORVoltage OA;
		internal IOpenBELNONORVoltage OB;
		internal IOpenBELNONORVoltage OC;
		internal IOpenBELNONORVoltage OD;
		/// <summary>
		/// The last code written to the outputs. The code is always between 6 and 15, so the -1 set
		/// by wirePins forces the first sweep to drive all four outputs.
		/// </summary>
		private int previousEncode;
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
			I1 = portInterface.getPin(I1_PIN);
			I2 = portInterface.getPin(I2_PIN);
			I3 = portInterface.getPin(I3_PIN);
			I4 = portInterface.getPin(I4_PIN);
			I5 = portInterface.getPin(I5_PIN);
			I6 = portInterface.getPin(I6_PIN);
			I7 = portInterface.getPin(I7_PIN);
			I8 = portInterface.getPin(I8_PIN);
			I9 = portInterface.getPin(I9_PIN);
			OA = portInterface.getPin(OA_PIN);
			OB = portInterface.getPin(OB_PIN);
			OC = portInterface.getPin(OC_PIN);
			OD = portInterface.getPin(OD_PIN);
			
			registerInputs(new IOpenBELNONORVoltage[] {I1, I2, I3, I4, I5, I6, I7, I8, I9});
			registerOutputs(new IOpenBELNONORVoltage[] {OA, OB, OC, OD}, 0d);
			previousEncode = - 1;
		}
		
		/// <summary>
		/// Returns the highest-numbered input that is low, checking from 9 down to 1, or 0 when
		/// none is low. Null inputs are skipped, so a missing pin acts like one held high.
		/// </summary>
		private int decodeInputs()
		{
			// Demonstrating short-circuit evaluation
			if ((I9 != null) && (I9.isLow())) {
				return 9;
			}
			if ((I8 != null) && (I8.isLow())) {
				return 8;
			}
			if ((I7 != null) && (I7.isLow())) {
				return 7;
			}
			if ((I6 != null) && (I6.isLow())) {
				return 6;
			}
			if ((I5 != null) && (I5.isLow())) {
				return 5;
			}
			if ((I4 != null) && (I4.isLow())) {
				return 4;
			}
			if ((I3 != null) && (I3.isLow())) {
				return 3;
			}
			if ((I2 != null) && (I2.isLow())) {
				return 2;
			}
			if ((I1 != null) && (I1.isLow())) {
				return 1;
			}
			return 0;
		}
		
		public override void sweepPins(double elapsedTime)
		{
			// XOR with 15 inverts the low four bits. If input 7 is low, 7 becomes 8, so OD gets 1
			// and OA to OC get 0. If no input is low, 0 becomes 15 and all four outputs get 1.
			int lEncode = 15 ^ decodeInputs();
			if (lEncode != previousEncode) {
				// Active low..
				setBit(OA, lEncode & 1);
				setBit(OB, (lEncode & 2) >> 1);
				setBit(OC, (lEncode & 4) >> 2);
				setBit(OD, (lEncode & 8) >> 3);
			}
			
			previousEncode = lEncode;
		}
	}
}
