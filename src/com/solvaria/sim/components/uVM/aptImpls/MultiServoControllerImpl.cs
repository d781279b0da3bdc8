/*
 * Generates periodic pulses on a set of servo output pins in simulated time. Every 0.02 s, Step
 * raises each powered pin and computes how long it stays high from the servo's position, minimum
 * pulse width and pulse range. Later steps count that duty down and lower the pin when it runs
 * out. Before a position is stored, it passes through optional zero offsets and an optional lookup
 * profile.
 */
using System;
using System.Collections.Generic;
using com.lornedex.apt;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.aptImpls
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MultiServoControllerImpl : MultiServoController, IPeripheral
	{
	    private int profileMask;
		public override int CenterPosition
		{
			get { return this.MaxPosition / 2; }
	
		}
		public override int MaxPosition
		{
			get { return myMaxPosition; }
			
		}
		public override int ServoCount
		{
			get { return myServoCount; }		
		}
		public override int CalibrationOffset
		{
			set { this.calibrateOffset = value; }
			
		}
        /// <summary>
        /// Marks the servo powered, registers its pin at 0 V if needed, and starts the controller
        /// on first use; a null pin throws after both flags are already set.
        /// </summary>
        public override int PowerOn
		{
			set
			{
				this.anyPowered = true;
				powerOn[value] = true;
				if (myServoDriver[value] != null)
				{
					if (!myServoDriver[value].isARegisteredVoltageSource(myParent))
					{
						myServoDriver[value].RegisterAsVoltageSource(myParent, 0.0);
					}
				}
				else
				{
				    throw new Exception();
				}

				if (!this.myActivated)
				{
				    this.start();
				}
			}
			
		}
		/// <summary>
		/// Releases the pin only if the servo was marked powered; the flag is cleared either way.
		/// </summary>
		public override int PowerOff
		{
			set
			{
				if (powerOn[value])
				{
					if (myServoDriver[value] != null)
					{
						if (myServoDriver[value].isARegisteredVoltageSource(myParent))
						{
							myServoDriver[value].UnRegisterAsVoltageSource(myParent);
						}
					}
				}
				powerOn[value] = false;
			}
			
		}
		private const double PERIOD = 0.02;
		private int myServoCount;
		private int myMaxPosition;
		private int[] myServoPosition;
		private ServoPulseListener[] myServoPulseListeners;
		private double[] myServoDuty;
		private double[] myServoRange;
		private double[] myServoMin;
		private IOpenBELNONORVoltage[] myServoDriver;
		private double myPeriod;
		private bool myActivated;
		private IopenBELNONORInterface myParent;
		internal List<IPeripheral> parentPeripherals;
		private int[] zeroOffsets;
		private String profile;
		private bool[] powerOn;
		private int calibrateOffset;
		private bool anyPowered;
		
		public MultiServoControllerImpl(IopenBELNONORInterface parent, IOpenBELNONORVoltage[] servoPins, int maxPosition, List<IPeripheral> peripherals)
		{
			this.myServoDriver = servoPins;
			this.myServoCount = servoPins.Length;
			this.myServoPosition = new int[myServoCount];
			this.myServoDuty = new double[myServoCount];
			this.powerOn = new bool[myServoCount];
			this.myServoRange = new double[myServoCount];
			this.myServoMin = new double[myServoCount];
			this.myParent = parent;
			myActivated = false;
			this.myMaxPosition = maxPosition;
			this.parentPeripherals = peripherals;
			// Each servo starts with a 1 ms minimum pulse, a 1 ms range, no pending duty (-1) and
			// the center position.
			for (int i = 0; i < myServoCount; i++)
			{
				powerOn[i] = false;
				myServoDuty[i] = - 1.0;
				myServoRange[i] = 0.001;
				myServoMin[i] = 0.001;
				myServoPosition[i] = (maxPosition / 2);
			}
		}
		
		/// <summary>
		/// Maps -100..100 percent around the center: with a maximum of 1000 the center is 500, and
		/// 40% gives 500 + 40*500/100 = 700.
		/// </summary>
		public override void  setPercentage(int servo, int percentage)
		{
			int center = this.CenterPosition;
			this.setPosition(center + percentage * center / 100, servo);
		}

		/// <summary>
		/// Returns the text after key up to the next comma; with no following comma, IndexOf gives
		/// -1 and Substring throws.
		/// </summary>
		private String find(String search, String key)
		{
			int p = search.IndexOf(key) + key.Length;
			int end = search.IndexOf(',', p);
			return search.Substring(p, (end) - (p));
		}

		public override void setPowerProfile(String profile, int appliesTo)
		{
			// A "range" profile sets one servo's pulse bounds in microseconds:
			// "range,min=1000,max=2000," gives a 0.001 s minimum and a 0.001 s range. Parse
			// failures are swallowed. Any other string is kept as a lookup profile, with appliesTo
			// used as a bitmask of servos.
			if (profile.StartsWith("range"))
			{
				try
				{
					String mins = find(profile, "min=");
					String maxs = find(profile, "max=");
					double min = double.Parse(mins, System.Globalization.CultureInfo.InvariantCulture);
					double max = double.Parse(maxs, System.Globalization.CultureInfo.InvariantCulture);
					myServoMin[appliesTo] = (min / 1000000);
					myServoRange[appliesTo] = (max - min) / 1000000;
				}
				catch (Exception)
				{
				}
				return ;
			}
			this.profile = profile;
			this.profileMask = appliesTo;
		}
		public override void  setZeroOffset(int servo, int positionUnits)
		{
			if (zeroOffsets == null)
			{
				zeroOffsets = new int[this.ServoCount];
			}
			zeroOffsets[servo] = positionUnits;
		}
		
		public virtual void  addListener(ServoPulseListener listener)
		{
			System.Console.Out.WriteLine("Add ServoPulseListener");
		}
		
		public override int getPosition(int servo)
		{
			if (servo >= 0 && servo < myServoCount)
			{
				return this.myServoPosition[servo];
			}
			return - 1;
		}
		
		public override void  setPosition(int position, int servo)
		{
			// Offsets are added before the range check, so an offset can push a valid position out
			// of range, and the call is then ignored.
			if (zeroOffsets != null)
			{
				position += zeroOffsets[servo];
			}

			if (position >= 0 && position <= myMaxPosition && servo >= 0 && servo < myServoCount)
			{
				if (profile != null)
				{
				    // For servos whose bit is set, each profile character packs two 8-bit entries:
				    // position 5 reads character 2 and takes its high byte, position 4 its low
				    // byte; the result is stored without a second range check.
				    if ((((profileMask)>>servo) & 1) == 1)
				    {
				        int piece = profile[(position) >> 1];
				        if ((position & 0x01) == 1)
				            piece = (piece) >> 8; // MSB
				        else
				            piece = (piece) & 255; // LSB
				        position = piece;
				    }
				}
				myServoPosition[servo] = position;
			}
		}
		
		public override void  start()
		{
			myActivated = true;
			this.myPeriod = PERIOD;
			parentPeripherals.Add(this);
		}
		
		public override void  stop()
		{
			this.myActivated = false;
			for (int i = 0; i < myServoCount; i++)
			{
				if (myServoDriver[i] != null)
				{
					myServoDriver[i].UnRegisterAsVoltageSource(myParent);
				}
			}
		    this.parentPeripherals.Remove(this);
		}
		public virtual bool  requiresStep()
		{
			return this.anyPowered;
		}
		/// <summary>
		/// Returns the smallest pending duty no larger than minValue, skipping -1 entries, so Step
		/// is called again when the next pulse should end or the next period starts.
		/// </summary>
		private double minTimeToChange(double minValue)
		{
			for (int i = 0; i < myServoCount; i++)
			{
				double dur = myServoDuty[i];
				if (!(dur == - 1))
				{
					if (dur < minValue)
					{
						minValue = dur;
					}
				}
			}
			return minValue;
		}
		
		public virtual double Step(double elapsedTime)
		{
			if (!anyPowered)
				return 0.01;
			bool anyPower = true;
			myPeriod -= elapsedTime;
			if (myPeriod <= 0)
			{
				// Adding the period rather than resetting it carries any overshoot into the next
				// period.
				myPeriod += PERIOD;
				for (int i = 0; i < myServoDriver.Length; i++)
				{
                    if (powerOn[i] && myServoDriver[i] != null)
					{
						anyPower = true;
						myServoDriver[i].setHigh();
						// Duty = min + range × position / max; with the defaults and position 500
						// of 1000 this is 0.001 + 0.001 × 0.5 = 0.0015 s.
						myServoDuty[i] = myServoMin[i] + myServoRange[i] * ((double) myServoPosition[i] / (double) myMaxPosition);
					}
				}
			}
			else
			{
				for (int i = 0; i < myServoDriver.Length; i++)
				{
					// send ourselves end of Duty events... until completed
					if (powerOn[i] && myServoDuty[i] != - 1)
					{
						myServoDuty[i] -= elapsedTime;
						if (myServoDuty[i] <= 0)
						{
							anyPower = true;
							myServoDriver[i].setLow();
							myServoDuty[i] = - 1;
						}
					}
				}
			}
			anyPowered = anyPower;
			return minTimeToChange(myPeriod);
		}
		
		
		public virtual void  sweepPins(double elapsedTime)
		{
		}
	}
}
