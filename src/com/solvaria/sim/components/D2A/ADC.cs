/*
 * Simulates an analog-to-digital converter whose width, 4 to 12 bits from the "ADC Bits" property,
 * sets the pin count: pins 1..n are digital outputs and pin n+1 is the analog input.
 * propertyChanged copies the width into bits and redraws. wirePins binds pins only when all of
 * them are wired, and sweepPins then quantises the input voltage into output bits on each sweep.
 */
namespace com.solvaria.sim.components.D2A
{
	using System;
	using System.Windows.Forms;
	using com.solvaria.interfaces;
	using com.solvaria.openBELNONOR.common;
	using com.solvaria.svg.utils;
	
	
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ADC : OpenBELNONORComponent
	{
		public override int PinCount
		{
			get
			{
				
				return (BELNONORConverter.ToInt32(ptyResolution.Value) + 1);
			}
			
		}
		protected IOpenBELNONORVoltage[] myOutputs;
		protected IOpenBELNONORVoltage myInput;
		
		private IopenBELNONORProperty ptyResolution;
		private int bits;
		
		public override void  initSVGRenderer()
		{
			if (ptyResolution == null)
			{
				return ;
			}
			
			int bitCount = Convert.ToInt32(ptyResolution.Value);
			
			PassiveChip pc = new PassiveChip();
			
			pc.beginSVG("ADC " + Convert.ToString(PinCount - 1) + "-Bit", 2, bitCount + 1, 6, 10, bitCount + 1, 4);
			
			for (int n = 1; n <= bitCount; n++)
				pc.addPin("D" + Convert.ToString(n), 1, n, n);
			
			pc.addPin("A", 2, 1, bitCount + 1);

            pc.SubmitSVG(SVG);
		}
		
		
		public override void  sweepPins(double elapsedTime)
		{
			double input = myInput.Voltage;
			// Input is taken as a 0..1 fraction of full scale; e.g. 0.5 at 8 bits gives 128. The
			// cast truncates toward zero, and inputs at or above full scale give the maximum code.
			int stepcount = (int) (input * (1 << bits));
			if (input >= 1.0 || stepcount > (1 << bits) - 1)
				stepcount = (1 << bits) - 1;
			
			// Bits go out least significant first, with D1 taking bit 0; e.g. 0.3 at 8 bits gives
			// code 76 (binary 01001100), so D3, D4 and D7 are high.
			for (int n = 1; n <= bits; n++)
			{
				myOutputs[n].BooleanVoltage = ((stepcount & 1) == 1);
				stepcount = stepcount >> 1;
			}
		}
		
		public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			// Any unwired pin stops wiring entirely, leaving myInput and myOutputs unset.
			for (int n = 1; n <= PinCount; n++)
			{
				if (!portInterface.isAWiredPin(n))
				{
					return ;
				}
			}
			
			myInput = portInterface.getPin(PinCount);
			myInput.RegisterAsVoltageSink(this);
			
			// The array is sized PinCount so outputs can be indexed 1..n directly; element 0 stays
			// empty.
			myOutputs = new IOpenBELNONORVoltage[PinCount];
			for (int p = 1; p <= PinCount - 1; p++)
			{
				myOutputs[p] = portInterface.getPin(p);
				myOutputs[p].RegisterAsVoltageSource(this, 0);
			}
		}


        public override void propertyChanged()
        {
            int resolution = BELNONORConverter.ToInt32(ptyResolution.Value);
            // Only a real change rebuilds the graphic, since the width decides how many pins are
            // drawn.
            if (!(bits == resolution))
            {
                bits = resolution;
                initSVGRenderer();
            }

        }

		public override void  initialise()
		{
			ptyResolution = Properties.createProperty("ADC Bits");
			ptyResolution.Description = "Sets the number of bits for the ADC ";
			ptyResolution.Options.AddItem("4");
			ptyResolution.Options.AddItem("8");
			ptyResolution.Options.AddItem("10");
			ptyResolution.Options.AddItem("12");
			ptyResolution.Value = "8";
			Properties.add(ptyResolution);
		}
	}
}
