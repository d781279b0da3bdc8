/*
 * Simulates a four-line to ten-line decoder with active-low outputs. decodeInputs turns the four
 * address pins into a one-hot word, and sweepPins inverts it so only the selected output's bit is
 * 0. The ten outputs are rewritten only when the word differs from previousEncode. wirePins sets
 * previousEncode to -1, so the first sweep always writes.
 */
using com.solvaria.interfaces;
using System.Windows.Forms;

namespace TTL74XX
{
	public class TTL7442 : TTL74XX
	{
		public TTL7442() : base()
		{
		}
		
		
		#region "Private Variables"
		private const int O0_PIN = 1;
		private const int O1_PIN = 2;
		private const int O2_PIN = 3;
		private const int O3_PIN = 4;
		private const int O4_PIN = 5;
		private const int O5_PIN = 6;
		private const int O6_PIN = 7;
		private const int O7_PIN = 9;
		private const int O8_PIN = 10;
		private const int O9_PIN = 11;
		private const int A0_PIN = 15;
		private const int A1_PIN = 14;
		private const int A2_PIN = 13;
		private const int A3_PIN = 12;
		internal IOpenBELNONORVoltage A0;
		internal IOpenBELNONORVoltage A1;
		internal IOpenBELNONORVoltage A2;
		internal IOpenBELNONORVoltage A3;
		internal IOpenBELNONORVoltage O0;
		internal IOpenBELNONORVoltage O1;
		internal IOpenBELNONORVoltage O2;
		internal IOpenBELNONORVoltage O3;
		internal IOpenBELNONORVoltage O4;
		internal IOpenBELNONORVoltage O5;
		internal IOpenBELNONORVoltage O6;
		internal IOpenBELNONORVoltage O7;
		internal IOpenBELNONORVoltage O8;
		internal IOpenBELNONORVoltage O9;
		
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
			A0 = portInterface.getPin(A0_PIN);
			A1 = portInterface.getPin(A1_PIN);
			A2 = portInterface.getPin(A2_PIN);
			A3 = portInterface.getPin(A3_PIN);
			
			O0 = portInterface.getPin(O0_PIN);
			O1 = portInterface.getPin(O1_PIN);
			O2 = portInterface.getPin(O2_PIN);
			O3 = portInterface.getPin(O3_PIN);
			O4 = portInterface.getPin(O4_PIN);
			O5 = portInterface.getPin(O5_PIN);
			O6 = portInterface.getPin(O6_PIN);
			O7 = portInterface.getPin(O7_PIN);
			O8 = portInterface.getPin(O8_PIN);
			O9 = portInterface.getPin(O9_PIN);
			
			registerInputs(new IOpenBELNONORVoltage[] {A0, A1, A2, A3});
			registerOutputs(new IOpenBELNONORVoltage[] {O0, O1, O2, O3, O4, O5, O6, O7, O8, O9}, 0d);
			previousEncode = -1;
		}
		
		/// <summary>
		/// Address bits come from a0 to a3 with weights 1, 2, 4 and 8; a null or low pin counts as
		/// 0. The result is 1 shifted left by that address, and the mask keeps the shift within 0
		/// to 15.
		/// </summary>
		private int decodeInputs(IOpenBELNONORVoltage a0, IOpenBELNONORVoltage a1, IOpenBELNONORVoltage a2, IOpenBELNONORVoltage a3)
		{
			int lAd = 0;
			
			if ((a0 != null) && (a0.isHigh())) {
				lAd += 1;
			}
			if ((a1 != null) && (a1.isHigh())) {
				lAd += 2;
			}
			if ((a2 != null) && (a2.isHigh())) {
				lAd += 4;
			}
			if ((a3 != null) && (a3.isHigh())) {
				lAd += 8;
			}
			return 1 << (lAd & 0x000F);
		}
		
		public override void sweepPins(double elapsedTime)
		{
			// XOR with 0xFFFF inverts the low sixteen bits. Address 5 gives 0x20, which becomes
			// 0xFFDF, so only O5 gets 0. Addresses 10 to 15 clear a bit above bit 9, so all ten
			// outputs get 1.
			int lEncode = decodeInputs(A0, A1, A2, A3) ^ 0xFFFF;
			if (lEncode != previousEncode) {
				// Each shift moves that output's bit down to position 0, so setBit always receives
				// 0 or 1.
				setBit(O0, lEncode & 1);
				setBit(O1, (lEncode & 2) >> 1);
				setBit(O2, (lEncode & 4) >> 2);
				setBit(O3, (lEncode & 8) >> 3);
				setBit(O4, (lEncode & 0x10) >> 4);
				setBit(O5, (lEncode & 0x20) >> 5);
				setBit(O6, (lEncode & 0x40) >> 6);
				setBit(O7, (lEncode & 0x80) >> 7);
				setBit(O8, (lEncode & 0x100) >> 8);
				setBit(O9, (lEncode & 0x200) >> 9);
			}
			previousEncode = lEncode;
		}
	}
}
