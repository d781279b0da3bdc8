using com.solvaria;
using com.solvaria.interfaces;

namespace TTL74XX
{
	/// <summary>  
	///	<para>This is the component 7490 TTL implmentation. This IC is a
	/// 	Divide by 5 and Divide by 2 counter with 2 clock inputs,
	///		asynchronous reset, and nand set(reset to 9).
	///  </para>  
	///	<para>You may wire up the 7490 as you would the physical 
	///  component. See below for the Pin Out.
	///	</para>
	///	<para>This implementation of 7490 replicates the truth table for
	///		a positive input value, then resetting to 9 for the counter A, or setting
	///		the counter B to zero. This function is as follows:
	///  	<list type="table">
	///		<listheader>
	///	           <term>Pin</term>
	///		   <description>Description</description>
	///		</listheader>
	///  	<item>
	///		<term>Pin 1</term>
	///		<description>INB</description>
	///		</item>
	///		<item>
	///		<term>Pin 2</term>
	///		<description>R 0(1)</description>
	///		</item>
	///		<item>
	///		<term>Pin 3</term>
	///		<description>R 0(2)</description>
	///		</item>
	///		<item>
	///		<term>Pin 6</term>
	///		<description>R 9(1)</description>
	///		</item>
	///		<item>
	///		<term>Pin 7</term>
	///		<description>R 9(2)</description>
	///		</item>
	///		<item>
	///		<term>Pin 8</term>
	///		<description>QC</description>
	///		</item>
	///		<item>
	///		<term>Pin 9</term>
	///		<description>QB</description>
	///		</item>
	///		<item>
	///		<term>Pin 11</term>
	///		<description>QD</description>
	///		</item>
	///		<item>
	///		<term>Pin 12</term>
	///		<description>QA</description>
	///		</item>
	///		<item>
	///		<term>Pin 14</term>
	///		<description>INA</description>
	///		</item>
	///		</list>
	///	</para>
	///	<para>Fan Out is assumed to be standard, and is not modeled.
	/// 	</para>  
	///	<para>The simulation functions as expected.
	/// 	</para></summary>
	public class TTL7490 : TTL74XX {
		
		/// <summary>
		/// Package pin numbers on the 14-pin DIP. Pins 4, 5, 10 and 13 are not mapped.
		/// </summary>
		private const int TTL7490_INB=1;
		private const int TTL7490_R01=2;
		private const int TTL7490_R02=3;
		private const int TTL7490_R91=6;
		private const int TTL7490_R92=7;
		private const int TTL7490_QC=8;
		private const int TTL7490_QB=9;
		private const int TTL7490_QD=11;
		private const int TTL7490_QA=12;
		private const int TTL7490_INA=14;

		internal IOpenBELNONORVoltage INA;
		internal IOpenBELNONORVoltage INB;
		internal IOpenBELNONORVoltage R01;
		internal IOpenBELNONORVoltage R02;
		internal IOpenBELNONORVoltage R91;
		internal IOpenBELNONORVoltage R92;		
		internal IOpenBELNONORVoltage QA;
		internal IOpenBELNONORVoltage QB;
		internal IOpenBELNONORVoltage QC;
		internal IOpenBELNONORVoltage QD;
		
		internal bool isWired=false;
		/// <summary>
		/// counterA is the divide-by-2 stage, and only bit 0 drives QA. counterB is the divide-by-5
		/// stage and runs 0-4 on QB, QC and QD.
		/// </summary>
		internal int counterA=0;
		internal int counterB=0;
		internal double lastA=0;
		internal double lastB=0;
		public override int PinCount => 14;
		
		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			INA	= portInterface.getPin(TTL7490_INA);
			INB	= portInterface.getPin(TTL7490_INB);
			R01	= portInterface.getPin(TTL7490_R01);
			R02	= portInterface.getPin(TTL7490_R02);
			R91	= portInterface.getPin(TTL7490_R91);
			R92	= portInterface.getPin(TTL7490_R92);
			QA	= portInterface.getPin(TTL7490_QA);
			QB	= portInterface.getPin(TTL7490_QB);
			QC	= portInterface.getPin(TTL7490_QC);
			QD	= portInterface.getPin(TTL7490_QD);
			registerInputs(new IOpenBELNONORVoltage[] {INA,INB,R01,R02,R91,R92});
			registerOutputs(new IOpenBELNONORVoltage[]{QA,QB,QC,QD},0);
			// The outputs are left out of this check, so each Q pin is written only when wired.
			isWired= !AnyNull(new IOpenBELNONORVoltage[] {INA,INB,R01,R02,R91,R92});
			counterA=0;
			counterB=0;
		}
		
		public override void sweepPins(double elapsedTime) {
			if(isWired) {
				// Set-to-9 takes priority over reset to zero. Both pins of a pair must be high to
				// act, and either reset blocks counting for this sweep.
				if(R01.isHigh() && R02.isHigh() && !(R91.isHigh() && R92.isHigh())) {
					counterA=0;
					counterB=0;
				} else if(R91.isHigh() && R92.isHigh()) {
					// This gives QA=1 and counterB=4, which sets QD. Together that reads QD..QA =
					// 1001, which is 9.
					counterA=1;
					counterB=4;
				} else {
					// lastA stops the same elapsedTime from counting twice if this sweep is
					// repeated for one time step.
					if(INA.FallingEdge && lastA!=elapsedTime)  {
						counterA++;
						lastA=elapsedTime;
					}
					if(INB.FallingEdge && lastB!=elapsedTime)  {
						counterB++;
						lastB=elapsedTime;
						// counterB is kept to 3 bits and wraps from 5 back to 0, giving the
						// sequence 0,1,2,3,4,0.
						counterB&=7;
						if(counterB==5)
							counterB=0;
					}
				}
				if(QA!=null) QA.BooleanVoltage =((counterA&1)!=0);
				if(QB!=null) QB.BooleanVoltage =((counterB&1)!=0);
				if(QC!=null) QC.BooleanVoltage =((counterB&2)!=0);
				if(QD!=null) QD.BooleanVoltage =((counterB&4)!=0);

			}
		}
	}
}
