/*
 * Produces a square wave on a voltage output by toggling it in Step. The simulation calls Step
 * with the elapsed time and gets back the time until the next edge. Frequency sets the period,
 * Duty sets the high time as a fraction of that period, and the tone player receives the frequency
 * as well. start reserves a CCP channel when the parent is a uVM, applies the stored frequency and
 * registers the output as a voltage source; stop reverses these steps.
 */
using System;
using IopenBELNONORInterface = com.solvaria.interfaces.IopenBELNONORInterface;
using IOpenBELNONORVoltage = com.solvaria.interfaces.IOpenBELNONORVoltage;
using PWM = com.lornedex.apt.PWM;
using TonePlayer = com.solvaria.sim.components.uVM.belnonorHelpers.TonePlayer;
using PeripheralUnavailableException = com.lornedex.apt.PeripheralUnavailableException;

namespace com.solvaria.sim.components.uVM.aptImpls
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class PWMImpl:IPeripheral, PWM
	{
		public virtual long Frequency
		{
			set
			{
				// For example, 1000 Hz gives a 0.001 s period, and clearing the remaining time
				// makes the next Step toggle at once.
				myPeriod = (1.0 / (float) value);
				myRemainingTime = 0.0;

                if (myTonePlayer != null)
                {
                    myTonePlayer.Frequency = value;
                }
			}
		}
		
		public virtual int DutyRange
		{
			get
			{
				return MAX_RANGE;
			}
			
		}
		
		private const int MAX_RANGE = 1024;
		
		private int myDutyValue = 0;
		public virtual int Duty
		{
			set
			{
				// The value is clamped to 1..1022 out of 1023. For example, 512 at 1000 Hz gives a
				// high time of about 0.5005 ms. The current period is used, so a later Frequency
				// change leaves myDuty unchanged.
				myDutyValue = System.Math.Min(System.Math.Max(1, value), 1022);
                myDuty = (myPeriod * myDutyValue) / 1023.0;
			}
		    get { return myDutyValue; }
		}

		internal IopenBELNONORInterface myParent;
		internal IOpenBELNONORVoltage myOutput;
        internal TonePlayer myTonePlayer;
		
		private bool isHigh;
		
		private double myRemainingTime;
		private double myPeriod;
        private double myDuty;
        /// <summary>
        /// Holds the high time that started the current cycle, so the low phase completes that same
        /// period even if Duty changes in between.
        /// </summary>
        private double myDutyBuffer;
		private bool myIsRunning;
		private int myFrequency;
		private int myChannel;
		
		public PWMImpl(IopenBELNONORInterface parent, int channel, int frequency, TonePlayer toneOut, IOpenBELNONORVoltage out_Renamed)
		{
			myPeriod = 1.0 / (float) frequency;
			myDuty = 0;
			myIsRunning = false;
			myOutput = out_Renamed;
			myParent = parent;
			myRemainingTime = 0;
            myTonePlayer = toneOut;
			myFrequency = frequency;
            myChannel = channel;
		}
		
		public virtual bool requiresStep()
		{
			return myIsRunning;
		}
		
		public virtual double Step(double elapsedTime)
		{
			lock (this)
			{
				// Counts down the current phase, and an edge occurs once it reaches zero or less.
				myRemainingTime = myRemainingTime - elapsedTime;
				if (myRemainingTime <= 0)
				{
					isHigh = !isHigh;
					if (myDuty == 0)
					{
						isHigh = false;
					}
					if (myDuty == 1)
					{
						isHigh = true;
					}
					if (isHigh)
					{
						myRemainingTime = myDuty;
                        myDutyBuffer = myDuty;
						myOutput.setHigh();
					}
					else
					{
                        // For example, a 1 ms period with 0.25 ms high leaves 0.75 ms low.
                        myRemainingTime = myPeriod - myDutyBuffer;
						myOutput.setLow();
					}
				}
				return myRemainingTime;
			}
		}
		
		public virtual void  start()
		{
			// Only a uVM parent has CCP channels to reserve; other parents skip the check.
			if (myParent is uVM)
			{
				uVM parnt = (uVM) myParent;
				if (!(parnt.reserveCCP(this, myChannel)))
				{
					throw new PeripheralUnavailableException();
				}
			}
			Frequency = myFrequency;
			if (myOutput != null)
			{
				myOutput.RegisterAsVoltageSource(myParent, 0.0);
				// A zero remaining time makes the first Step toggle straight away, starting high
				// because isHigh begins false.
				myRemainingTime = 0;
				myIsRunning = true;
			}
		}
		
		public virtual void  stop()
		{
			if (myParent is uVM)
			{
				uVM parnt = (uVM) myParent;
				if (parnt != null)
				{
					parnt.releaseCCP(this, myChannel);
				}
			}
			if (myOutput != null)
				myOutput.UnRegisterAsVoltageSource(myParent);
			myIsRunning = false;
		}
		
		public virtual void  sweepPins(double elapsedTime)
		{
		}
	}
}
