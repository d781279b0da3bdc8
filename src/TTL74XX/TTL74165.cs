using com.solvaria.interfaces;
using com.solvaria;
namespace TTL74XX
{
	/// <summary>  
	///	<para>This is the 74165 TTL implmentation. This IC is a 8 bit
	///		parallel load, serial shift register. You must wire all of
	///		the P inputs or the FF's will not clock. You must WireUp either
	///		CE ( Clock Enable) or CP/Q7 (to invert the output GND 
	///		must be wired also) for the shift to occur. 
	///  </para>  
	///	<para>You may wire up the 74165 as you would the physical 
	///  component. See below for the Pin Out.
	///	</para>
	///	<para>    	<table border="1">
	///		<tr>
	///			<th colspan=3>INPUTS</th>
	///			<th>OUTPUTS</th>
	///		</tr>
	///		<tr>
	///			<th>PL</th>
	///			<th>CLOCK</th>
	///			<th>SER</th>
	///			<th>Qn</th>
	///		</tr>
	///		<tr>
	///			<td>0</td>
	///			<td>X</td>
	///			<td>X</td>
	///			<td>Pn</td>
	///		</tr>
	///		<tr>
	///			<td>1</td>
	///			<td>^</td>
	///			<td>0</td>
	///			<td>Qn-1</td>
	///		<tr>
	///			<td>1</td>
	///			<td>^</td>
	///			<td>1</td>
	///			<td>Qn-1</td>
	///		</tr>
	///	</table></para>
	///  <para>
	/// The implementation of the 74165 has a 16 Pin DIP Package:	
	///  <list type="table">
	///  <listheader>
	///     <term>Pin #</term>
	///     <description>Description</description>
	///     </listheader>
	///  <item>
	///  <term>1</term>
	///  <description>PL (Parallel Load)</description>
	///  </item>		
	///  <item>
	///  <term>2</term>
	///  <description>CP (Clock Pulse Input)</description>
	///  </item>	
	///  <item>
	///  <term>3</term>
	///  <description>P4 (Data Load Input - Most Significant Bit (MSB)</description>
	///  </item>	
	///  <item>
	///  <term>4</term>
	///  <description>P5 (Data Load Input)</description>
	///  </item>	
	///  <item>
	///  <term>5</term>
	///  <description>P6 (Data Load Input)</description>
	///  </item>	
	///  <item>
	///  <term>6</term>
	///  <description>P7 (Data Load Input - Least Significant Bit (LSB)</description>
	///  </item>
	///  <item>	
	///  <term>7</term>
	///  <description>Qn (Complementary Output)</description>
	///  </item>	
	///  <item>	
	///  <term>8</term>
	///  <description>Vss</description>
	///  </item>	
	///  <item>	
	///  <term>9</term>
	///  <description>Qn (Output)</description>
	///  </item>	
	///  <item>	
	///  <term>10</term>
	///  <description>DS (Serial Data Input)</description>
	///  </item>	
	///  <item>	
	///  <term>11</term>
	///  <description>P0 (Data Load Input - Least Significant Bit (LSB)</description>
	///  </item>	
	///  <item>	
	///  <term>12</term>
	///  <description>P1 (Data Load Input)</description>
	///  </item>	
	///  <item>	
	///  <term>13</term>
	///  <description>P2 (Data Load Input)</description>
	///  </item>	
	///  <item>	
	///  <term>14</term>
	///  <description>P3 (Data Load Input - Most Significant Bit (MSB)</description>
	///  </item>	
	///  <item>	
	///  <term>15</term>
	///  <description>CE (Clock Enable Input (Active Low)</description>
	///  </item>	
	///  <item>	
	///  <term>16</term>
	///  <description>VDD</description>
	///  </item>
	///  </list>
	///  </para>
	///  <para>
	/// The external pins Q, QN are the inverts of each other, and 
	/// will change state on the rising edge of Clock.
	///  When /PL is 0 (low), parrallel input occurs.
	/// </para>
	///	<para>Fan Out is assumed to be standard, and is not modeled.
	/// </para>
	///	<para>The simulation functions as expected.
	/// 	</para></summary>
	public class TTL74165 : TTL74XX
	{
		/// <summary>
		/// Package pin numbers on the 16-pin DIP. The data inputs are split: P0-P3 are on pins
		/// 11-14 and P4-P7 are on pins 3-6.
		/// </summary>
		private const int TTL74165_PL=1;
		private const int TTL74165_DS=10;
		private const int TTL74165_CP=2;
		private const int TTL74165_CE=15;
		private const int TTL74165_P0=11;
		private const int TTL74165_P1=12;
		private const int TTL74165_P2=13;
		private const int TTL74165_P3=14;
		private const int TTL74165_P4=3;
		private const int TTL74165_P5=4;
		private const int TTL74165_P6=5;
		private const int TTL74165_P7=6;
		private const int TTL74165_QN=7;
		private const int TTL74165_Q=9;

		internal IOpenBELNONORVoltage CP;
		internal IOpenBELNONORVoltage DS;
		internal IOpenBELNONORVoltage PL;
		internal IOpenBELNONORVoltage CE;
		internal IOpenBELNONORVoltage P0;
		internal IOpenBELNONORVoltage P1;
		internal IOpenBELNONORVoltage P2;
		internal IOpenBELNONORVoltage P3;
		internal IOpenBELNONORVoltage P4;
		internal IOpenBELNONORVoltage P5;
		internal IOpenBELNONORVoltage P6;
		internal IOpenBELNONORVoltage P7;
		internal IOpenBELNONORVoltage Q;
		internal IOpenBELNONORVoltage QN;
		
		internal bool isWired=false;
		internal int shiftValue=0;
		
		/// <summary>
		/// <para>This TTL component is a 16 Pin DIP Package. </para>
		/// </summary>
		public override int PinCount => 16;
		/// <summary>
		/// 	wirePins maps the virtual addresses of the IC
		///  to the physical ones: <para>
		/// The implementation of the 74165 has a 16 Pin DIP Package:	
		///  <list type="table">
		///  <listheader>
		///     <term>Pin #</term>
		///     <description>Description</description>
		///     </listheader>
		///  <item>
		///  <term>1</term>
		///  <description>PL (Parallel Load)</description>
		///  </item>		
		///  <item>
		///  <term>2</term>
		///  <description>CP (Clock Pulse Input)</description>
		///  </item>	
		///  <item>
		///  <term>3</term>
		///  <description>P4 (Data Load Input - Most Significant Bit (MSB)</description>
		///  </item>	
		///  <item>
		///  <term>4</term>
		///  <description>P5 (Data Load Input)</description>
		///  </item>	
		///  <item>
		///  <term>5</term>
		///  <description>P6 (Data Load Input)</description>
		///  </item>	
		///  <item>
		///  <term>6</term>
		///  <description>P7 (Data Load Input - Least Significant Bit (LSB)</description>
		///  </item>
		///  <item>	
		///  <term>7</term>
		///  <description>Qn (Complementary Output)</description>
		///  </item>	
		///  <item>	
		///  <term>8</term>
		///  <description>Vss</description>
		///  </item>	
		///  <item>	
		///  <term>9</term>
		///  <description>Qn (Output)</description>
		///  </item>	
		///  <item>	
		///  <term>10</term>
		///  <description>DS (Serial Data Input)</description>
		///  </item>	
		///  <item>	
		///  <term>11</term>
		///  <description>P0 (Data Load Input - Least Significant Bit (LSB)</description>
		///  </item>	
		///  <item>	
		///  <term>12</term>
		///  <description>P1 (Data Load Input)</description>
		///  </item>	
		///  <item>	
		///  <term>13</term>
		///  <description>P2 (Data Load Input)</description>
		///  </item>	
		///  <item>	
		///  <term>14</term>
		///  <description>P3 (Data Load Input - Most Significant Bit (MSB)</description>
		///  </item>	
		///  <item>	
		///  <term>15</term>
		///  <description>CE (Clock Enable Input (Active Low)</description>
		///  </item>	
		///  <item>	
		///  <term>16</term>
		///  <description>VDD</description>
		///  </item>	
		///  </list>
		///  </para>
		/// </summary>
		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			CP	= portInterface.getPin(TTL74165_CP);
			DS	= portInterface.getPin(TTL74165_DS);
			PL  = portInterface.getPin(TTL74165_PL);
			CE	= portInterface.getPin(TTL74165_CE);
			P0	= portInterface.getPin(TTL74165_P0);
			P1	= portInterface.getPin(TTL74165_P1);
			P2	= portInterface.getPin(TTL74165_P2);
			P3	= portInterface.getPin(TTL74165_P3);
			P4	= portInterface.getPin(TTL74165_P4);
			P5	= portInterface.getPin(TTL74165_P5);
			P6	= portInterface.getPin(TTL74165_P6);
			P7	= portInterface.getPin(TTL74165_P7);
			Q	= portInterface.getPin(TTL74165_Q);
			QN	= portInterface.getPin(TTL74165_QN);
			registerInputs(new IOpenBELNONORVoltage[] {CP,DS,PL,P0,P1,P2,P3,P4,P5,P6,P7});
			registerOutputs(new IOpenBELNONORVoltage[]{Q,QN},0);
			// CE is included in this check, so shifting never runs without it. Q and QN may be
			// left unwired individually.
			isWired= !AnyNull(new IOpenBELNONORVoltage[] {CE,CP,DS,PL,P0,P1,P2,P3,P4,P5,P6,P7});
		}
		
		/// <summary>
		/// 	sweepPins does the actual function of the IC:	<para/>
		/// The external pins Q, QN are the inverts of each other, and 
		/// will change state on the rising edge of Clock.
		///  When /PL is 0 (low), parrallel input occurs.
		/// </summary>
		public override void sweepPins(double elapsedTime) {
			if(isWired) {
				// A low PL loads in parallel and takes priority over clocking. The value is
				// reloaded on every sweep while PL stays low.
				if(PL.isLow()) {
					// The array order puts P7 first, so the P7 input ends up in bit 7 of
					// shiftValue.
					shiftValue=readRegisterBigEndian(new IOpenBELNONORVoltage[]{P7,P6,P5,P4,P3,P2,P1,P0});
				} else if(((CP.RisingEdge && CE.isLow()))||((CP.isLow() && CE.RisingEdge))) {
					// shiftValue is not masked after the shift, so bits above 7 build up. Only bit
					// 7 is ever read.
					shiftValue<<=1;
					if(DS.isHigh()) shiftValue+=1;
				}
				// The serial output is bit 7 (0x80). Q and QN are always written as complements of
				// each other.
				if(Q!=null) Q.BooleanVoltage =((shiftValue&0x80)!=0);
				if(QN!=null) QN.BooleanVoltage =((shiftValue&0x80)==0);
			}
		}
		

	}
}
