/*
 * Simulates a 555 timer as a timed square-wave or single-pulse source on pin 3, triggered on pin 2
 * in one-shot mode. The C, R and R1/R2 property texts are looked up as runtime properties.
 * wirePins listens to them and computes the high and low periods through RuntimePropertyChanged.
 * step counts down the time left in the current output state and toggles the output when it runs
 * out, while sweepPins starts a pulse on a falling trigger edge. propertyChanged only fills in the
 * Calculator text.
 */
namespace com.solvaria.sim.components.timers
{
	using System;
	using System.Windows.Forms;
	using com.solvaria.interfaces;
	using com.solvaria.openBELNONOR.common;
	
	
	[System.Runtime.InteropServices.ComVisible(true)]
	public class NE555 : OpenBELNONORComponent, IRuntimePropertyChangedListener
	{
		public override int PinCount
		{
			get
			{
				return 8;
			}
			
		}
		
		internal bool myIsWired = false;
		internal bool myOutputState = false;
		
		internal IOpenBELNONORVoltage myOutputPin;
		internal IOpenBELNONORVoltage myTriggerPin;
		
		/// <summary>
		/// Durations of the high and low states; myElapsedTime holds the time left in the current
		/// state.
		/// </summary>
		internal double myHighPeriod;
		internal double myLowPeriod;
		internal double myElapsedTime = 0;

		private IopenBELNONORProperty ptyC;
		private IopenBELNONORProperty ptyR1;
		private IopenBELNONORProperty ptyR2;
		private IopenBELNONORProperty ptyR;
		private IopenBELNONORProperty ptyFunction;
		
		private IRuntimeProperty cval;
		private IRuntimeProperty rval;
		
		private IRuntimeProperty r1val;
        private IRuntimeProperty r2val;

		private bool isMonoMode = false;

		
		
		public void  RuntimePropertyChanged(IRuntimeProperty sender, double value)
		{
			// An R value selects one-shot mode and takes precedence over R1 and R2, in the same
			// order as propertyChanged.
			if (cval.Value != "")
			{
				if (rval.Value != "")
				{
					// Mono stable mode of operation:
					double c = Passives.ConvertCapacitance(cval.Value);
					double r = Passives.ConvertResistance(rval.Value);
					
					// For example, with R times C equal to 1 the high period is about 1.0986.
					myHighPeriod = System.Math.Log(3) * r * c;
                    // The low period is effectively endless, so after a pulse the output stays low
                    // until the next trigger.
                    myLowPeriod = Double.MaxValue;

                    // Without a trigger pin or an output pin the monostable is never armed and
                    // myIsWired is left unchanged.
                    if (myTriggerPin != null && myOutputPin != null)
                    { 
					    myTriggerPin.RegisterAsVoltageSink(this);
						isMonoMode = true;
						myIsWired = true;
						// A low output waits for a trigger rather than starting a pulse at once.
						if (!myOutputState)
						{
							myElapsedTime = myLowPeriod;
						}
					}
				}
				else
					if (r1val.Value != "" && r2val.Value != "")
					{
						// Astable (oscillator) mode of operation:
						double c = Passives.ConvertCapacitance(cval.Value);
						double r1 = Passives.ConvertResistance(r1val.Value);
						double r2 = Passives.ConvertResistance(r2val.Value);
						
						// For example, with C times R1 and C times R2 each 0.001, the high period
						// is about 1.386e-3 and the low period about 0.693e-3, a two-to-one ratio.
						myHighPeriod = System.Math.Log(2) * c * (r1 + r2);
						myLowPeriod = System.Math.Log(2) * c * r2;
						
						// Astable mode needs only the output pin, not the trigger.
						myIsWired = myOutputPin != null;
					}
			}
		}
		
		
		public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
            // Every wiring pass restarts from a low, disarmed output, so a rewire begins a fresh
            // cycle.
            isMonoMode = false;
            myIsWired = false;
            myOutputState = false;
            myElapsedTime = 0;
			myOutputPin = portInterface.getPin(3);
			myTriggerPin = portInterface.getPin(2);
			
			if (myOutputPin != null)
			{
				myOutputPin.RegisterAsVoltageSource(this, 0);
			}

            // Static analysis stops after pin registration, before any runtime property is looked
            // up or listened to.
            if (errors.IsStaticAnalysis)
            {
                return;
            }

			// The property texts are passed as keys to RuntimeProperty to obtain the live values.
			cval = portInterface.RuntimeProperty(ptyC.Value);
			rval = portInterface.RuntimeProperty(ptyR.Value);
			r1val = portInterface.RuntimeProperty(ptyR1.Value);
			r2val = portInterface.RuntimeProperty(ptyR2.Value);
			
			// Every value gets a listener, so a later change to any of them is recomputed.
			cval.AddListener(this);
			rval.AddListener(this);
			r1val.AddListener(this);
			r2val.AddListener(this);

			// An initial call computes the periods from the current values without waiting for a
			// change.
			RuntimePropertyChanged(null, 0);
		}


        private bool IsEmptyProperty(IopenBELNONORProperty prop)
        {
            if (prop == null)
            {
                return true;
            }
            if (prop.Value == null)
            {
                return true;
            }
            if (prop.Value.Length == 0)
            {
                return true;
            }
            return false;
        }

        public override void propertyChanged()
        {
            if (ptyC != null)
            {
                if (!IsEmptyProperty(ptyC))
                {
                    if (!IsEmptyProperty(ptyR))
                    {
                        ptyFunction.Value = "MONO(" + ptyC.Value + "," + ptyR.Value + ")";
                    }
                    else if (!IsEmptyProperty(ptyR1) && !IsEmptyProperty(ptyR2))
                    {
                        ptyFunction.Value = "ASTABLE(" + ptyC.Value + "," + ptyR1.Value + "," + ptyR2.Value + ")";
                    }
                }
            }
        }

        public override void initialise()
        {
            ptyC = Properties.createProperty("C");
            ptyC.Description = "Charge Capacitor (CAP)";
            Properties.add(ptyC);

            ptyR1 = Properties.createProperty("R1-ASTABLE");
            Properties.add(ptyR1);

            ptyR2 = Properties.createProperty("R2-ASTABLE");
            Properties.add(ptyR2);

            ptyR = Properties.createProperty("R-MONOSTABLE");
            Properties.add(ptyR);

            ptyFunction = Properties.createProperty("Calculator");
            ptyFunction.setCustomEditor("555", "");
            Properties.add(ptyFunction);
        }


        public override void initSVGRenderer()
        {
            SVG.createDIP(8, 3, "555", "", "GND,TRIG,OUT,RST,CON,THR,DIS,VDD", null, IsSchematic);
        }


        public override void sweepPins(double elapsedTime)
        {
            if (isMonoMode)
            {
                // A falling trigger edge starts a high pulse of myHighPeriod, restarting it if a
                // pulse is already running.
                if (myTriggerPin.FallingEdge)
                {
                    myOutputPin.BooleanVoltage = true;
                    myOutputState = true;
                    myElapsedTime = myHighPeriod;
                }
            }
		}
		
		
        public override double step(double stepTime, IopenBELNONORStepInfo info)
        {
            if (myIsWired)
            {
                // The output toggles once the step comes within 1E-8 of the time left, so rounding
                // leaves no tiny remainder step.
                if ((myElapsedTime - stepTime) < 1E-8)
                {
                    myOutputState = !myOutputState;
                    if (myOutputState)
                    {
                        myElapsedTime = myHighPeriod;
                    }
                    else
                    {
                        myElapsedTime = myLowPeriod;
                    }
                    myOutputPin.BooleanVoltage = myOutputState;
                }
                else
                {
                    myElapsedTime -= stepTime;
                }

                // Returns the time left before the next toggle; in one-shot mode while the output
                // is low this stays close to Double.MaxValue.
                return myElapsedTime;
            }

            return info.notifyNeverChanges();
        }
	}
}
