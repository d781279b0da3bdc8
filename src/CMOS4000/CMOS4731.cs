using com.solvaria;
using com.solvaria.interfaces;

namespace CMOS4000
{
	/// <summary>  
	///	<para>The CMOS 4K series 'class' of components functions as
	/// 	described in the Texas Instruments CD40XXX databook:
	///  </para>
	/// 	<para>The
	///  RCA-CD4000B Series CMOS devices ("B Series" in its entirety
	///  and CD4019B, and CD4030B through CD4049B in part) are 
	///  monolithic complementary MOS (CMOS) integrated circuits 
	///  constructed with N- and 
	///  P-channel enhancement mode transistors. These products are
	///  available in 14-lead hermetic dual-in-line ceramic packages (D and
	///  F suffixes), 14-lead dual-in-line plastic packages (E
	///  suffix),16-lead dual-in-line ceramic packages (K
	///  suffix), 16-lead dual-in-line plastic packages (H
	///  suffix), in chip form (H suffix), and 20-lead ceramic flatpacks (K, suffix).
	///	</para>
	///	<para>You may wire up the CMOS components as you would the physical 
	///  component, with the caveat: this has to be done on a 1
	///  'class' at a time basis. Once instantiated, the interface
	///  for pin wiring will be returned. Do not wire 2 instances
	///  of the same 'class' together.
	///	</para>
	///	<para>The implementation of the CMOS4731 has a 14 Pin DIP Package:	
	///  </para>
	///		<table border="1">
	///		<th colspan=2>
	///			<upper>CMOS4731A</upper>
	///			</th>
	///			<tr>
	///				<th>CD40731 / CD4731 
	///				</th>
	///				<th>OpenBELNONOR 
	///				</th>
	///				</tr>
	///			<tr>
	///				<td>
	///					<upper>
	///						D0
	///					</upper>
	///				</td>
	///				<td>
	///					<upper>
	///						Pin9
	///					</upper>
	///				</td>
	///			</tr>
	///			<tr>
	///				<td>
	///					<upper> 
	///						D63
	///					</upper>
	///				</td>
	///				<td>
	///					<upper>
	///						Pin11
	///			</tr>
	///			<tr>
	///				<td>
	///					<upper>
	///						WE
	///					</upper>
	///				</td>
	///				<td>
	///					<upper>
	///						Pin10
	///			</tr>
	///		</table>
	///		<table border="1">
	///		<th colspan=2>
	///			<upper>CMOS4731B</upper>
	///			</th>
	///			<tr>
	///				<th>CD40731 / CD4731 
	///				</th>
	///				<th>OpenBELNONOR 
	///				</th>
	///				</tr>
	///			<tr>
	///				<td>
	///					<upper>
	///						D0
	///					</upper>
	///				</td>
	///				<td>
	///					<upper>
	///						Pin12
	///					</upper>
	///				</td>
	///			</tr>
	///			<tr>
	///				<td>
	///					<upper> 
	///						D63
	///					</upper>
	///				</td>
	///				<td>
	///					<upper>
	///						Pin8
	///			</tr>
	///			<tr>
	///				<td>
	///					<upper>
	///						WE
	///					</upper>
	///				</td>
	///				<td>
	///					<upper>
	///						Pin13
	///			</tr>
	///		</table>
	///		<table border="1">
	///		<th colspan=2>
	///			<upper>CMOS4731C</upper>
	///			</th>
	///			<tr>
	///				<th>CD40731 / CD4731 
	///				</th>
	///				<th>OpenBELNONOR 
	///				</th>
	///				</tr>
	///			<tr>
	///				<td>
	///					<upper>
	///						D0
	///					</upper>
	///				</td>
	///				<td>
	///					<upper>
	///						Pin6
	///					</upper>
	///				</td>
	///			</tr>
	///			<tr>
	///				<td>
	///					<upper> 
	///						D63
	///					</upper>
	///				</td>
	///				<td>
	///					<upper>
	///						Pin1
	///			</tr>
	///			<tr>
	///				<td>
	///					<upper>
	///						WE
	///					</upper>
	///				</td>
	///				<td>
	///					<upper>
	///						Pin5
	///			</tr>
	///		</table>
	///		<table border="1">
	///		<th colspan=2>
	///			<upper>CMOS4731D</upper>
	///			</th>
	///			<tr>
	///				<th>CD40731 / CD4731 
	///				</th>
	///				<th>OpenBELNONOR 
	///				</th>
	///				</tr>
	///			<tr>
	///				<td>
	///					<upper>
	///						D0
	///					</upper>
	///				</td>
	///				<td>
	///					<upper>
	///						Pin4
	///					</upper>
	///				</td>
	///			</tr>
	///			<tr>
	///				<td>
	///					<upper> 
	///						D63
	///					</upper>
	///				</td>
	///				<td>
	///					<upper>
	///						Pin2
	///			</tr>
	///			<tr>
	///				<td>
	///					<upper>
	///						WE
	///					</upper>
	///				</td>
	///				<td>
	///					<upper>
	///						Pin3
	///			</tr>
	///		</table>
	///		<list type="table">
	///		<listheader>
	///	           <term>OpenBELNONOR</term>
	///		   <description>Description</description>
	///		</listheader>
	///  	<item>
	///		<term>8</term>
	///		<description>Vss</description>
	///		</item>	
	///  	<item>
	///		<term>14</term>
	///		<description>VDD</description>
	///		</item>	
	///		</list>
	///	<para>
	/// 
	/// You may change Pin4/6/9/12 Input value (chose D0 pins), and the
	/// the shift register will change the value of the Q output with each
	/// Falling edge of the 'WE' pin (chose CP pin), and the output will be
	/// that of the previous Q.</para>
	///	<para>Fan Out is assumed to be standard, and is not modeled.
	/// </para>
	///	<para>The simulation functions as expected.
	/// 	</para>	</summary>
	public class CMOS4731 : CMOS4K
	{
		/// <summary>
		/// Each of the four registers has a data pin, a clock pin and a last-stage output pin on
		/// the 14-pin package.
		/// </summary>
		private const int CMOS4731_DA = 9;
		private const int CMOS4731_CPA = 10;
		private const int CMOS4731_DB = 12;
		private const int CMOS4731_CPB = 13;
		private const int CMOS4731_DC = 6;
		private const int CMOS4731_CPC = 5;
		private const int CMOS4731_DD = 4;
		private const int CMOS4731_CPD = 3;
		private const int CMOS4731_O63A = 11;
		private const int CMOS4731_O63B = 8;
		private const int CMOS4731_O63C = 1;
		private const int CMOS4731_O63D = 2;
		
		internal IOpenBELNONORVoltage DA;
		internal IOpenBELNONORVoltage CPA;
		internal IOpenBELNONORVoltage DB;
		internal IOpenBELNONORVoltage CPB;
		internal IOpenBELNONORVoltage DC;
		internal IOpenBELNONORVoltage CPC;
		internal IOpenBELNONORVoltage DD;
		internal IOpenBELNONORVoltage CPD;
		internal IOpenBELNONORVoltage O63A;
		internal IOpenBELNONORVoltage O63B;
		internal IOpenBELNONORVoltage O63C;
		internal IOpenBELNONORVoltage O63D;
		
		/// <summary>
		/// A register is clocked only when its data, clock and output pins are all wired.
		/// </summary>
		internal bool isAWired=false;
		internal bool isBWired=false;
		internal bool isCWired=false;
		internal bool isDWired=false;
		
		/// <summary>
		/// Each long holds the 64 stages. Bit 0 is the newest input and bit 63 is the last stage.
		/// </summary>
		internal long shiftRegisterA=0;
		internal long shiftRegisterB=0;
		internal long shiftRegisterC=0;
		internal long shiftRegisterD=0;
		
		public CMOS4731(IVBBApp solutionInfo):base(solutionInfo,"CMOS4731")
		{
		}

		public override int PinCount => 14;

		public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			DA   = portInterface.getPin(CMOS4731_DA);
			CPA  = portInterface.getPin(CMOS4731_CPA);
			DB   = portInterface.getPin(CMOS4731_DB);
			CPB  = portInterface.getPin(CMOS4731_CPB);
			DC   = portInterface.getPin(CMOS4731_DC);
			CPC  = portInterface.getPin(CMOS4731_CPC);
			DD   = portInterface.getPin(CMOS4731_DD);
			CPD  = portInterface.getPin(CMOS4731_CPD);
			O63A = portInterface.getPin(CMOS4731_O63A);
			O63B = portInterface.getPin(CMOS4731_O63B);
			O63C = portInterface.getPin(CMOS4731_O63C);
			O63D = portInterface.getPin(CMOS4731_O63D);
			registerInputs(new IOpenBELNONORVoltage[] {DA,CPA,DB,CPB,DC,CPC,DD,CPD});
			registerOutputs(new IOpenBELNONORVoltage[]{O63A,O63B,O63C,O63D},0);
			isAWired = (DA!=null && CPA!=null && O63A!=null);
			isBWired = (DB!=null && CPB!=null && O63B!=null);
			isCWired = (DC!=null && CPC!=null && O63C!=null);
			isDWired = (DD!=null && CPD!=null && O63D!=null);
		}
		
		/// <summary>
		/// The registers are independent. Each shifts only on a falling edge of its own clock, and
		/// between edges its output holds its last value.
		/// </summary>
		public override void sweepPins(double elapsedTime)
		{

			if(isAWired) {
				if(CPA.FallingEdge) {
					// This shift discards the old bit 63. The new input enters at bit 0 below.
					shiftRegisterA <<= 1;
					if(DA.isHigh()) shiftRegisterA |= 1;
					// long.MinValue has only bit 63 set, so this reads the 64th stage. A bit
					// clocked in reaches the output on the 64th falling edge, counting its own.
					O63A.BooleanVoltage =((shiftRegisterA & long.MinValue) != 0);
				}
			}
			if(isBWired) {
				if(CPB.FallingEdge) {
					shiftRegisterB <<= 1;
					if(DB.isHigh()) shiftRegisterB |= 1;
					O63B.BooleanVoltage =((shiftRegisterB & long.MinValue) != 0);
				}
			}
			if(isCWired) {
				if(CPC.FallingEdge) {
					shiftRegisterC <<= 1;
					if(DC.isHigh()) shiftRegisterC |= 1;
					O63C.BooleanVoltage =((shiftRegisterC & long.MinValue) != 0);
				}
			}
			if(isDWired) {
				if(CPD.FallingEdge) {
					shiftRegisterD <<= 1;
					if(DD.isHigh()) shiftRegisterD |= 1;
					O63D.BooleanVoltage =((shiftRegisterD & long.MinValue) != 0);
				}
			}
		}
	}
}
