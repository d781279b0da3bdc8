/*
 * Simulates four two-input NAND gates on a 14-pin package. wirePins looks up each pin once,
 * registers the eight inputs and four outputs, and records which gates are fully connected;
 * sweepPins then recomputes every connected gate's output from its two inputs. wirePins must run
 * before sweepPins: until then the flags are false and the pin fields are null, so a sweep writes
 * nothing.
 */
using com.solvaria.interfaces;
using System.Windows.Forms;

namespace TTL74XX
{
	public class TTL7400 : TTL74XX
	{
		public TTL7400() : base()
		{
		}
		
		
		#region "Declarations"
		/// <summary>
		/// Package pin numbers passed to getPin. The third and fourth gates use their pins in
		/// descending order: inputs 10 and 9 drive pin 8, and inputs 12 and 13 drive pin 11. Pins 7
		/// and 14 are never looked up.
		/// </summary>
		private const int CMOS4011_I1 = 1;
		private const int CMOS4011_I2 = 2;
		private const int CMOS4011_O1 = 3;
		private const int CMOS4011_I3 = 4;
		private const int CMOS4011_I4 = 5;
		private const int CMOS4011_O2 = 6;
		private const int CMOS4011_I5 = 10;
		private const int CMOS4011_I6 = 9;
		private const int CMOS4011_O3 = 8;
		private const int CMOS4011_I7 = 12;
		private const int CMOS4011_I8 = 13;
		private const int CMOS4011_O4 = 11;
		internal IOpenBELNONORVoltage I1;
		internal IOpenBELNONORVoltage I2;
		internal IOpenBELNONORVoltage I3;
		internal IOpenBELNONORVoltage I4;
		internal IOpenBELNONORVoltage I5;
		internal IOpenBELNONORVoltage I6;
		internal IOpenBELNONORVoltage I7;
		internal IOpenBELNONORVoltage I8;
		internal IOpenBELNONORVoltage O1;
		internal IOpenBELNONORVoltage O2;
		internal IOpenBELNONORVoltage O3;
		internal IOpenBELNONORVoltage O4;
		/// <summary>
		/// One flag per gate. It is true only when getPin returned non-null for that gate's output
		/// and both inputs, so sweepPins never dereferences a missing pin.
		/// </summary>
		internal bool my1isWired;
		internal bool my2isWired;
		internal bool my3isWired;
		internal bool my4isWired;
		#endregion
		
		#region "Properties"
		public override int PinCount {
			get {
				return 14;
			}
		}
		#endregion
		
		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			I1 = portInterface.getPin(CMOS4011_I1);
			I2 = portInterface.getPin(CMOS4011_I2);
			I3 = portInterface.getPin(CMOS4011_I3);
			I4 = portInterface.getPin(CMOS4011_I4);
			I5 = portInterface.getPin(CMOS4011_I5);
			I6 = portInterface.getPin(CMOS4011_I6);
			I7 = portInterface.getPin(CMOS4011_I7);
			I8 = portInterface.getPin(CMOS4011_I8);
			O1 = portInterface.getPin(CMOS4011_O1);
			O2 = portInterface.getPin(CMOS4011_O2);
			O3 = portInterface.getPin(CMOS4011_O3);
			O4 = portInterface.getPin(CMOS4011_O4);
			
			registerInputs(new IOpenBELNONORVoltage[] {I1, I2, I3, I4, I5, I6, I7, I8});
			registerOutputs(new IOpenBELNONORVoltage[] {O1, O2, O3, O4}, 0d);
			
			my1isWired = ((O1 != null) && (I1 != null) && (I2 != null));
			my2isWired = ((O2 != null) && (I3 != null) && (I4 != null));
			my3isWired = ((O3 != null) && (I5 != null) && (I6 != null));
			my4isWired = ((O4 != null) && (I7 != null) && (I8 != null));
		}
		
		public override void sweepPins(double elapsedTime)
		{
			if (my1isWired) {
				// NAND: the output is false only when both inputs are true; any false input gives
				// true.
				O1.BooleanVoltage = !((I1.BooleanVoltage) && (I2.BooleanVoltage));
			}
			if (my2isWired) {
				O2.BooleanVoltage = !((I3.BooleanVoltage) && (I4.BooleanVoltage));
			}
			if (my3isWired) {
				O3.BooleanVoltage = !((I5.BooleanVoltage) && (I6.BooleanVoltage));
			}
			if (my4isWired) {
				O4.BooleanVoltage = !((I7.BooleanVoltage) && (I8.BooleanVoltage));
			}
		}
	}
}
