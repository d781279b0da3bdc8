/*
 * Simulates a digital-to-analog converter, the mirror of the ADC: the "DAC Bits" property picks 4
 * to 12 digital inputs on pins 1..n, and pin n+1 is the analog output. propertyChanged keeps bits
 * in step with the property and redraws. wirePins binds pins only when every pin is wired, and
 * sweepPins turns the inputs into a fraction of full scale.
 */
namespace com.solvaria.sim.components.D2A
{
	using System;
	using com.solvaria.interfaces;
	using com.solvaria.openBELNONOR.common;
	using com.solvaria.svg.utils;
	
	
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DAC : OpenBELNONORComponent
	{
		public override int PinCount
		{
			get
			{
				return (BELNONORConverter.ToInt32(ptyResolution.Value) + 1);
			}
			
		}
		protected IOpenBELNONORVoltage[] myInputs;
		protected IOpenBELNONORVoltage myOutput;
		
		IopenBELNONORProperty ptyResolution;
		private int bits;
		
		public override void  initSVGRenderer()
		{
			if (ptyResolution == null)
			{
				return ;
			}
			
			int bitCount = Convert.ToInt32(ptyResolution.Value);
			
			PassiveChip pc = new PassiveChip();
			
			pc.beginSVG("D2A " + Convert.ToString(PinCount - 1) + "-Bit", 2, bitCount + 1, 6, 10, bitCount + 1, 4);
			
			for (int n = 1; n <= bitCount; n++)
				pc.addPin("D" + Convert.ToString(n), 2, n, n);
			
			pc.addPin("A", 1, 1, bitCount + 1);

            pc.SubmitSVG(SVG);
		}
		
		
		public override void  sweepPins(double elapsedTime)
		{
			int v1Scale = 1;
			int bitTotal = 0;
			
			// D1 is the least significant bit with weight 1, and each later pin doubles the
			// weight.
			for (int n = 1; n <= bits; n++)
			{
				if (myInputs[n].isHigh() == true)
				{
					bitTotal += v1Scale;
				}
				v1Scale *= 2;
			}
			
			// Dividing by 2^bits keeps the output in 0..(2^bits-1)/2^bits; e.g. 4 bits with D1 and
			// D4 high gives 9/16 = 0.5625, and all inputs high gives 15/16.
			double output = ((double) bitTotal / (1 << bits));
			myOutput.Voltage = output;
		}
		
		public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			// Wiring stops at the first unwired pin, so a partly wired part keeps no pin
			// references.
			for (int n = 1; n <= PinCount; n++)
			{
				if (!portInterface.isAWiredPin(n))
				{
					return ;
				}
			}
			
			myOutput = portInterface.getPin(PinCount);
			myOutput.RegisterAsVoltageSource(this, 0);
			
			myInputs = new IOpenBELNONORVoltage[PinCount];
			for (int p = 1; p <= PinCount - 1; p++)
			{
				myInputs[p] = portInterface.getPin(p);
				myInputs[p].RegisterAsVoltageSink(this);
			}
		}


        public override void propertyChanged()
        {
            int resolution = BELNONORConverter.ToInt32(ptyResolution.Value);
            if (!(bits == resolution))
            {
                bits = resolution;
                initSVGRenderer();
            }
        }

		public override void  initialise()
		{
			ptyResolution = Properties.createProperty("DAC Bits");
			ptyResolution.Description = "Sets the number of bits for the DAC ";
			ptyResolution.Options.AddItem("4");
			ptyResolution.Options.AddItem("8");
			ptyResolution.Options.AddItem("10");
			ptyResolution.Options.AddItem("12");
			ptyResolution.Value = "8";
			Properties.add(ptyResolution);
		}
	}
}
