using com.solvaria;
using com.solvaria.interfaces;

namespace CMOS4000 {
	/// <summary>  
	///	<para>This is the CMOS implmentation of the 4555 IC. This is a dual 
	///  1 of 4 decoder. The CMOS4555 is a monolithic complementary MOS (CMOS)
	///  integrated circuit, constructed with N- and P-channel enhancement 
	///  mode transistors. These decoders are constructed with two address inputs
	///  (A0 and A1), an activating enable input for each decoder (EA, EB), and
	///  four mutually exclusive outputs (Oo thru O3). When the enable input is taken low
	///  the output selected by the addressed code will go high.
	///  </para><para>
	///  The CMOS4555 A truth table is as follows:
	///  </para>
	/// 	<table border="1">
	///			<tr>
	///				<th colspan="3">INPUTS</th>
	///				<th colspan="4">OUTPUTS</th>
	///			</tr>
	///			<tr>
	///				<th>EA</th>
	///				<th>A1A</th>
	///				<th>A0A</th>
	///				<th>O0A</th>
	///				<th>O1A</th>
	///				<th>O2A</th>
	///				<th>O3A</th>
	///			</tr>
	///			<tr>
	///				<td>1</td>
	///				<td>X</td>
	///				<td>X</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>0</td>
	///			</tr>
	///			<tr>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>1</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>0</td>
	///			</tr>
	///			<tr>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>1</td>
	///				<td>0</td>
	///				<td>1</td>
	///				<td>0</td>
	///				<td>0</td>
	///			</tr>
	///			<tr>
	///				<td>0</td>
	///				<td>1</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>1</td>
	///				<td>0</td>
	///			</tr>
	///			<tr>
	///				<td>0</td>
	///				<td>1</td>
	///				<td>1</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>1</td>
	///			</tr>
	///		</table>
	///	<para>
	///   You may wire each 4555 separately, but A0,A1 and E must all be wired
	///  for each decoder to function.
	///	</para>
	///	<para>
	///	The CMOS4555 B truth table is as follows:
	///	</para>
	/// 	<table border="1">
	///			<tr>
	///				<th colspan="3">INPUTS</th>
	///				<th colspan="4">OUTPUTS</th>
	///			</tr>
	///			<tr>
	///				<th>EB</th>
	///				<th>A1B</th>
	///				<th>A0B</th>
	///				<th>O0B</th>
	///				<th>O1B</th>
	///				<th>O2B</th>
	///				<th>O3B</th>
	///			</tr>
	///			<tr>
	///				<td>1</td>
	///				<td>X</td>
	///				<td>X</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>0</td>
	///			</tr>
	///			<tr>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>1</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>0</td>
	///			</tr>
	///			<tr>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>1</td>
	///				<td>0</td>
	///				<td>1</td>
	///				<td>0</td>
	///				<td>0</td>
	///			</tr>
	///			<tr>
	///				<td>0</td>
	///				<td>1</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>1</td>
	///				<td>0</td>
	///			</tr>
	///			<tr>
	///				<td>0</td>
	///				<td>1</td>
	///				<td>1</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>0</td>
	///				<td>1</td>
	///			</tr>
	///		</table>
	///	<para>
	///   You may wire each 4555 separately, but A0,A1 and E must all be wired
	///  for each decoder to function.
	/// </para>
	///	<para>
	/// The implementation of the CMOS4555 has a 16 Pin DIP Package:	
	///  <list type="table">
	///  <listheader>
	///     <term>Pin #</term>
	///     <description>Description</description>
	///     </listheader>
	///  <item>
	///  <term>1</term>
	///  <description>EA</description>
	///  </item>		
	///  <item>
	///  <term>2</term>
	///  <description>A0A</description>
	///  </item>	
	///  <item>
	///  <term>3</term>
	///  <description>A1A</description>
	///  </item>	
	///  <item>
	///  <term>4</term>
	///  <description>O0A</description>
	///  </item>	
	///  <item>
	///  <term>5</term>
	///  <description>O1A</description>
	///  </item>	
	///  <item>
	///  <term>6</term>
	///  <description>O2A</description>
	///  </item>	
	///  <item>
	///  <term>7</term>
	///  <description>O3A</description>
	///  </item>
	///  <item>	
	///  <term>8</term>
	///  <description>Vss</description>
	///  </item>	
	///  <item>	
	///  <term>9</term>
	///  <description>O3B</description>
	///  </item>	
	///  <item>	
	///  <term>10</term>
	///  <description>O2B</description>
	///  </item>	
	///  <item>	
	///  <term>11</term>
	///  <description>O1B</description>
	///  </item>	
	///  <item>	
	///  <term>12</term>
	///  <description>O0B</description>
	///  </item>	
	///  <item>	
	///  <term>13</term>
	///  <description>A1B</description>
	///  </item>	
	///  <item>	
	///  <term>14</term>
	///  <description>A0B</description>
	///  </item>	
	///  <item>	
	///  <term>15</term>
	///  <description>EB</description>
	///  </item>	
	///  <item>	
	///  <term>16</term>
	///  <description>VDD</description>
	///  </item>	
	///  </list>
	///  </para>
	///  <para>
	/// The simulation functions as expected.
	/// </para></summary>
	public class CMOS4555 : CMOS4K
	{
		/// <summary>
		/// Package pin numbers on the 16-pin DIP. Decoder A is on pins 1-7 and decoder B is on pins
		/// 9-15, with B's outputs in reverse pin order.
		/// </summary>
		private const int CMOS4555_A0A = 2;
		private const int CMOS4555_A1A = 3;
		private const int CMOS4555_EA = 1;
		private const int CMOS4555_A0B = 14;
		private const int CMOS4555_A1B = 13;
		private const int CMOS4555_EB = 15;
		private const int CMOS4555_O0A = 4;
		private const int CMOS4555_O1A = 5;
		private const int CMOS4555_O2A = 6;
		private const int CMOS4555_O3A = 7;
		private const int CMOS4555_O0B = 12;
		private const int CMOS4555_O1B = 11;
		private const int CMOS4555_O2B = 10;
		private const int CMOS4555_O3B = 9;
		
		internal IOpenBELNONORVoltage A0A;
		internal IOpenBELNONORVoltage A1A;
		internal IOpenBELNONORVoltage EA;
		internal IOpenBELNONORVoltage A0B;
		internal IOpenBELNONORVoltage A1B;
		internal IOpenBELNONORVoltage EB;
		internal IOpenBELNONORVoltage O0A;
		internal IOpenBELNONORVoltage O1A;
		internal IOpenBELNONORVoltage O2A;
		internal IOpenBELNONORVoltage O3A;
		internal IOpenBELNONORVoltage O0B;
		internal IOpenBELNONORVoltage O1B;
		internal IOpenBELNONORVoltage O2B;
		internal IOpenBELNONORVoltage O3B;
		
		/// <summary>
		/// A decoder is evaluated only when its two address pins and its enable pin are all wired.
		/// Outputs may be left unwired individually.
		/// </summary>
		internal bool isAWired=false;
		internal bool isBWired=false;
		internal bool isWired=false;
		
		public CMOS4555(IVBBApp solutionInfo):base(solutionInfo,"CMOS4555")
		{
		}

		public override int PinCount => 16;

		public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			A0A	= portInterface.getPin(CMOS4555_A0A);
			A1A	= portInterface.getPin(CMOS4555_A1A);
			EA	= portInterface.getPin(CMOS4555_EA);
			A0B	= portInterface.getPin(CMOS4555_A0B);
			A1B	= portInterface.getPin(CMOS4555_A1B);
			EB	= portInterface.getPin(CMOS4555_EB);
			O0A	= portInterface.getPin(CMOS4555_O0A);
			O1A	= portInterface.getPin(CMOS4555_O1A);
			O2A	= portInterface.getPin(CMOS4555_O2A);
			O3A	= portInterface.getPin(CMOS4555_O3A);
			O0B	= portInterface.getPin(CMOS4555_O0B);
			O1B	= portInterface.getPin(CMOS4555_O1B);
			O2B	= portInterface.getPin(CMOS4555_O2B);
			O3B	= portInterface.getPin(CMOS4555_O3B);
			registerInputs(new IOpenBELNONORVoltage[] {A0A,A1A,EA,A0B,A1B,EB});
			registerOutputs(new IOpenBELNONORVoltage[]{O0A,O1A,O2A,O3A,O0B,O1B,O2B,O3B},0);
			// Each half is checked on its own, so one decoder works even if the other is left
			// unwired.
			isAWired = !AnyNull(new IOpenBELNONORVoltage[]{A0A,A1A,EA});
			isBWired = !AnyNull(new IOpenBELNONORVoltage[]{A0B,A1B,EB});
		}
		
		/// <summary>
		/// The outputs are active high. A decoder held off by a high enable drives all four outputs
		/// low.
		/// </summary>
		public override void sweepPins(double elapsedTime)
		{
			if(isAWired) {
				// This is a one-hot mask of the selected output. It stays 0 while enable is high.
				int selectedOutput=0;
				
				// Enable is active low.
				if(EA.isLow()){
					selectedOutput=1;
					// A0 moves the bit to position 1, then A1 moves it two more places. For
					// example, A1=1 and A0=0 gives 1<<2 = 4, which selects O2. A1=1 and A0=1 gives
					// 1<<1<<2 = 8, which selects O3.
					if(A0A.isHigh()) selectedOutput<<=1;
					if(A1A.isHigh()) selectedOutput<<=2;
				}
				// Each output is written only if its pin is wired, because the wiring check did
				// not require output pins.
				if(O0A!=null) O0A.BooleanVoltage =((selectedOutput&1)!=0);
				if(O1A!=null) O1A.BooleanVoltage =((selectedOutput&2)!=0);
				if(O2A!=null) O2A.BooleanVoltage =((selectedOutput&4)!=0);
				if(O3A!=null) O3A.BooleanVoltage =((selectedOutput&8)!=0);
			}
			// Decoder B repeats decoder A's decode using its own pins.
			if(isBWired) {
				int selectedOutput=0;
				
				if(EB.isLow()){
					selectedOutput=1;
					if(A0B.isHigh()) selectedOutput<<=1;
					if(A1B.isHigh()) selectedOutput<<=2;
				}
				if(O0B!=null) O0B.BooleanVoltage =((selectedOutput&1)!=0);
				if(O1B!=null) O1B.BooleanVoltage =((selectedOutput&2)!=0);
				if(O2B!=null) O2B.BooleanVoltage =((selectedOutput&4)!=0);
				if(O3B!=null) O3B.BooleanVoltage =((selectedOutput&8)!=0);
			}
		}
	}
}
