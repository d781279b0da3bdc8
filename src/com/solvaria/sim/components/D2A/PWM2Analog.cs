/*
 * Turns a pulse train on pin 1 into an analog level on pin 2 by timing the gaps between edges.
 * wirePins binds both pins only when both are wired. sweepPins records the time of each rising and
 * falling edge, keeps the last interval measured at each kind of edge, and writes their ratio to
 * the output whenever it changes.
 */
namespace com.solvaria.sim.components.D2A
{
	using System.Windows.Forms;
	using com.solvaria.interfaces;
	using com.solvaria.openBELNONOR.common;
	
	
	[System.Runtime.InteropServices.ComVisible(true)]
	public class PWM2Analog : OpenBELNONORComponent
	{
		public override int PinCount
		{
			get
			{
				return 3;
			}
			
		}
		
		private bool myWired;
		
		protected IOpenBELNONORVoltage myInputPin;
		protected IOpenBELNONORVoltage myOutputPin;
		protected IopenBELNONORXmlNode myPinout;
		
		private double lastFallTime;
        private double lastRiseTime;
        private double currentHighPeriod;
        private double currentLowPeriod;
        private double[] averagePeriod = new double[11];
        private int pos;
        private double vPrev;

        public override void initSVGRenderer()
		{
            IopenVBBSVG s = SVG; myPinout = s.createGroup();
            myPinout.AppendChild(s.createImage(PlatformToolkit.GetImage64Resource("BigPWM2AN.bmp"), 4, -24, 48, 48));
            myPinout.AppendChild(s.createPinCircle(0, 0, 3, 1));
            myPinout.AppendChild(s.createPinCircle(56, 0, 3, 2));
			s.SetActiveGraphic(myPinout);
		}
		
		
		public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			if (portInterface.isAWiredPin(1) && portInterface.isAWiredPin(2))
			{
				myInputPin = portInterface.getPin(1);
				myInputPin.RegisterAsVoltageSink(this);
				
				myOutputPin = portInterface.getPin(2);
				if (myOutputPin != null)
				{
					myOutputPin.RegisterAsVoltageSource(this, 0);
				}
				
				myWired = true;
			}
		}
		
		public override void  sweepPins(double elapsedTime)
		{
            // A rising edge stores the time since the last falling edge, and a falling edge stores
            // the time since the last rising edge.
            if (myInputPin.RisingEdge)
            {
                currentHighPeriod = elapsedTime - lastFallTime;
                lastRiseTime = elapsedTime;
            }

            else if (myInputPin.FallingEdge)
            {
                currentLowPeriod = elapsedTime - lastRiseTime;
                lastFallTime = elapsedTime;
            }

            // Output is the stored low share of one cycle, e.g. low 3 and high 1 gives 0.75.
            // Before both edges are seen the sum is zero and the result is NaN, which is not
            // written: the output keeps the 0 it starts at.
            double v = currentLowPeriod / (currentHighPeriod + currentLowPeriod);
            // Writing only on a change avoids driving the output with the same value on every
            // sweep.
            if (v != vPrev && !double.IsNaN(v))
            {
                myOutputPin.Voltage = v;
                vPrev = v;
            }
		}

		private double timeSinceLastReport = 0;

		/// <summary>
		/// The counter is reset once it passes 0.2, and the same 0.1 is returned to the stepping
		/// framework on every call.
		/// </summary>
		public override double step(double elapsed, IopenBELNONORStepInfo info)
		{
			timeSinceLastReport += elapsed;

			if (timeSinceLastReport > 0.2)
			{
				timeSinceLastReport = 0;
			}

			return 0.1;
		}
	}
}
