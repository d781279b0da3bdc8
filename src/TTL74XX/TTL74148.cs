/*
 * Simulates an eight-line to three-line priority encoder with an enable input, an enable output
 * and a group-select output. decodeInputs folds all five output levels into one five-bit code:
 * bits 0 to 2 are A0 to A2, bit 3 is EO and bit 4 is GS. sweepPins splits that code onto the pins,
 * writing only when it differs from previousEncode. wirePins resets previousEncode to -1, so the
 * first sweep always writes.
 */
using com.solvaria.interfaces;
using System.Windows.Forms;

namespace TTL74XX
{
	public class TTL74148 : TTL74XX
	{
		public TTL74148() : base()
		{
		}
		
		
		#region "Private Variables"
		private const int I4_PIN = 1;
		private const int I5_PIN = 2;
		private const int I6_PIN = 3;
		private const int I7_PIN = 4;
		private const int EI_PIN = 5;
		private const int A2_PIN = 6;
		private const int A1_PIN = 7;
		private const int A0_PIN = 9;
		private const int I0_PIN = 10;
		private const int I1_PIN = 11;
		private const int I2_PIN = 12;
		private const int I3_PIN = 13;
		private const int GS_PIN = 14;
		private const int EO_PIN = 15;
		
		private const int E0_MASK = 0x8;
		private const int GS_MASK = 0x10;
		internal IOpenBELNONORVoltage I4;
		internal IOpenBELNONORVoltage I5;
		internal IOpenBELNONORVoltage I6;
		internal IOpenBELNONORVoltage I7;
		internal IOpenBELNONORVoltage EI;
		
		internal IOpenBELNONORVoltage A2;
		internal IOpenBELNONORVoltage A1;
		internal IOpenBELNONORVoltage A0;
		
		internal IOpenBELNONORVoltage I0;
		internal IOpenBELNONORVoltage I1;
		internal IOpenBELNONORVoltage I2;
		internal IOpenBELNONORVoltage I3;
		
		internal IOpenBELNONORVoltage GS;
		internal IOpenBELNONORVoltage EO;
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

			I4 = portInterface.getPin(I4_PIN);
			I5 = portInterface.getPin(I5_PIN);
			I6 = portInterface.getPin(I6_PIN);
			I7 = portInterface.getPin(I7_PIN);
			EI = portInterface.getPin(EI_PIN);

			A2 = portInterface.getPin(A2_PIN);
			A1 = portInterface.getPin(A1_PIN);
			A0 = portInterface.getPin(A0_PIN);
			
			I0 = portInterface.getPin(I0_PIN);
			I1 = portInterface.getPin(I1_PIN);
			I2 = portInterface.getPin(I2_PIN);
			I3 = portInterface.getPin(I3_PIN);

			GS = portInterface.getPin(GS_PIN);
			EO = portInterface.getPin(EO_PIN);
			
			registerInputs(new IOpenBELNONORVoltage[] {I0, I1, I2, I3, I4, I5, I6, I7, EI});
			registerOutputs(new IOpenBELNONORVoltage[] {A0, A1, A2, GS, EO}, 0d);
			previousEncode = -1;
		}
		
		private int decodeInputs()
		{
			// EI high disables the part: 0x1F sets all five bits, so A0 to A2, EO and GS all get
			// 1. A null EI counts as enabled.
			if ((EI != null) && (EI.isHigh())) {
				return 0x1F;
			}
			// Demonstrating short-circuit evaluation
			if ((I7 != null) && (I7.isLow())) {
				// Codes 8 to 15 keep EO at 1 and GS at 0. Their low three bits are the inverted
				// input number: I7 gives 000, I6 gives 001, and so on down to I0, which gives 111.
				return 8;
			}
			if ((I6 != null) && (I6.isLow())) {
				return 9;
			}
			if ((I5 != null) && (I5.isLow())) {
				return 10;
			}
			if ((I4 != null) && (I4.isLow())) {
				return 11;
			}
			if ((I3 != null) && (I3.isLow())) {
				return 12;
			}
			if ((I2 != null) && (I2.isLow())) {
				return 13;
			}
			if ((I1 != null) && (I1.isLow())) {
				return 14;
			}
			if ((I0 != null) && (I0.isLow())) {
				return 15;
			}
			// Enabled with no input low: 0x17 is binary 10111, so A0 to A2 get 1, EO gets 0 and GS
			// gets 1.
			return 0x17;
		}
		
		public override void sweepPins(double elapsedTime)
		{

			int lEncode = decodeInputs();
			if (lEncode != previousEncode) {
				// Active low..
				setBit(A0, (lEncode & 1));
				setBit(A1, ((lEncode & 2) >> 1));
				setBit(A2, ((lEncode & 4) >> 2));
				setBit(EO, ((lEncode & E0_MASK) >> 3));
				setBit(GS, ((lEncode & GS_MASK) >> 4));
			}
			previousEncode = lEncode;
		}
	}
}
