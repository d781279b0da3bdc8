/*
 * Models four two-input NOR gates on a 14-pin package. wirePins looks up each gate's pins once and
 * records which gates have an output and both inputs connected. Each sweepPins call then
 * recomputes only those gates, so wirePins must run before any sweep.
 */
using com.solvaria;
using com.solvaria.interfaces;

namespace TTL74XX {
	///<summary>The ttl7402.cs component is the Quad NOR implementation 
	///			of the TTL7402.</summary>
	public class TTL7402 : TTL74XX {
		
		/// <summary>
		/// Each gate reads two adjacent input pins and drives one output pin; for example, gate 1
		/// reads pins 2 and 3 and drives pin 1, and gate 3 reads pins 8 and 9 and drives pin 10.
		/// </summary>
		private const int CMOS4011_I1=2;
		private const int CMOS4011_I2=3;
		private const int CMOS4011_O1=1;
		private const int CMOS4011_I3=5;
		private const int CMOS4011_I4=6;
		private const int CMOS4011_O2=4;
		private const int CMOS4011_I5=8;
		private const int CMOS4011_I6=9;
		private const int CMOS4011_O3=10;
		private const int CMOS4011_I7=11;
		private const int CMOS4011_I8=12;
		private const int CMOS4011_O4=13;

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
		/// One flag per gate; while a flag is false, sweepPins never writes that gate's output.
		/// </summary>
		internal bool my1isWired=false;
		internal bool my2isWired=false;
		internal bool my3isWired=false;
		internal bool my4isWired=false;
		
		public override int PinCount=>14;
		
		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			I1	= portInterface.getPin(CMOS4011_I1);
			I2	= portInterface.getPin(CMOS4011_I2);
			I3	= portInterface.getPin(CMOS4011_I3);
			I4	= portInterface.getPin(CMOS4011_I4);
			I5	= portInterface.getPin(CMOS4011_I5);
			I6	= portInterface.getPin(CMOS4011_I6);
			I7	= portInterface.getPin(CMOS4011_I7);
			I8	= portInterface.getPin(CMOS4011_I8);
			O1	= portInterface.getPin(CMOS4011_O1);
			O2	= portInterface.getPin(CMOS4011_O2);
			O3	= portInterface.getPin(CMOS4011_O3);
			O4	= portInterface.getPin(CMOS4011_O4);
			registerInputs(new IOpenBELNONORVoltage[] {I1,I2,I3,I4,I5,I6,I7,I8});
			registerOutputs(new IOpenBELNONORVoltage[]{O1,O2,O3,O4},0);
			// A gate with any of its three pins unconnected stays false, which also keeps the
			// sweep from reading a null pin.
			my1isWired=(O1!=null && I1 !=null && I2 !=null);
			my2isWired=(O2!=null && I3 !=null && I4 !=null);
			my3isWired=(O3!=null && I5 !=null && I6 !=null);
			my4isWired=(O4!=null && I7 !=null && I8 !=null);
		}
		
		public override void sweepPins(double elapsedTime) {
			// The output is high only when both inputs are low: I1 low and I2 low give O1 high,
			// while either input high gives O1 low.
			if(my1isWired) O1.BooleanVoltage =!I1.BooleanVoltage && !I2.BooleanVoltage;
			if(my2isWired) O2.BooleanVoltage =!I3.BooleanVoltage && !I4.BooleanVoltage;
			if(my3isWired) O3.BooleanVoltage =!I5.BooleanVoltage && !I6.BooleanVoltage;
			if(my4isWired) O4.BooleanVoltage =!I7.BooleanVoltage && !I8.BooleanVoltage;

		}
	}
}
