/*
 * Measures how long a simulated input pin stays low and reports it as a frequency to a caller that
 * blocks until a sample exists. Step adds each elapsed interval to a running total. sweepPins
 * zeroes that total on a falling edge, and on the next rising edge stores it as the period and
 * pulses the monitor. The FrequencySample getter clears both flags and waits on that same monitor.
 */
using System;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.aptImpls
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FrequencyReaderImpl : IPeripheral
	{
		private bool mySampled;
		private bool myFalling;
		public virtual System.Int64 FrequencySample
		{
			get
			{
				lock (this)
				{
					mySampled = false;
					myFalling = false;
					while (!mySampled)
					{
						try
						{
							System.Threading.Monitor.Wait(this);
						}
						catch (System.Exception)
						{
						}
					}
					// Truncates to a whole number: a recorded span of 0.004 s gives 250, and any
					// span longer than 1 s gives 0.
					return (System.Int64) (1 / myCurrentPeriod);
				}
			}
			
		}
		private IOpenBELNONORVoltage myFrequencyPin;
		private double myCurrentPeriod;
		private double myRecording;
		private IopenBELNONORInterface myParent;
		
		public FrequencyReaderImpl(IopenBELNONORInterface parent, IOpenBELNONORVoltage frequencyPin)
		{
			this.myParent = parent;
			this.myFrequencyPin = frequencyPin;
			myFrequencyPin.RegisterAsVoltageSink(myParent);
		}
		public virtual double Step(double elapsedTime)
		{
			myRecording += elapsedTime;
			return 1.0;
		}
		public virtual bool  requiresStep()
		{
			return true;
		}
		public virtual void  sweepPins(double elapsedTime)
		{
			lock (this)
			{
				if (myFalling && myFrequencyPin.RisingEdge)
				{
					myCurrentPeriod = myRecording;
					myRecording = 0.0;
					mySampled = true;
					System.Threading.Monitor.Pulse(this);
				}
				if (myFrequencyPin.FallingEdge)
				{
					myRecording = 0.0;
					myFalling = true;
				}
			}
		}
	}
}
