/*
 * Drives a set of DC motors by making each motor pin a voltage source owned by the parent
 * interface. Each pin's voltage is the requested power scaled into -1..1 by PowerRange. start
 * registers every present pin at zero volts and adds the controller to the shared peripheral list.
 * stop brakes and then releases each motor before removing the controller from that list. The
 * simulation hooks do no timed work.
 */
using System.Collections.Generic;
using com.lornedex.apt;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.aptImpls
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MultiDCMotorControllerImpl : MultiDCMotorController, IPeripheral
	{
		private int myRange;
		private int myServoCount;
		private IOpenBELNONORVoltage[] myServoDriver;
		private IopenBELNONORInterface myParent;
		private List<IPeripheral> parentPeripherals;
		
		public override bool AutoUpdate
		{
			set
			{
			}
		}

	    public override int PowerRange
		{
			get { return myRange; }
			
		}
		public override int Count
		{
			get { return myServoDriver.Length; }
			
		}
		
		public MultiDCMotorControllerImpl(List<IPeripheral> peripherals, IopenBELNONORInterface parent, IOpenBELNONORVoltage[] servoPins, int range)
		{
			parentPeripherals = peripherals;
			this.myServoDriver = servoPins;
			this.myServoCount = servoPins.Length;
			this.myParent = parent;
			this.myRange = range;
		}
		
		public override void  start()
		{
			for (int i = 0; i < myServoCount; i++)
			{
				if (myServoDriver[i] != null)
				{
					myServoDriver[i].RegisterAsVoltageSource(myParent, 0.0);
				}
			}
            
			parentPeripherals.Add(this);
		}
		
		public override void  stop()
		{
			for (int i = 0; i < myServoCount; i++)
			{
				applyBreak((sbyte) i);
				applyNeutral((sbyte) i);
			}

		    parentPeripherals.Remove(this);
		}
		public virtual bool  requiresStep()
		{
			return false;
		}
		
		public virtual double Step(double elapsedTime)
		{
			return 1.0;
		}
		
		public virtual void  sweepPins(double elapsedTime)
		{
		}
		private bool isAValidMotor(int id)
		{
			// Rejects negative ids, ids at or beyond the pin count, and motors whose pin slot is
			// null.
			return id >= 0 && id < myServoCount && myServoDriver != null && myServoDriver[id] != null;
		}
		
		/// <summary>
		/// Clamps to ±PowerRange and then divides: with a range of 100, a setting of 150 becomes
		/// 1.0 and -40 becomes -0.4.
		/// </summary>
		private double getPowerSetting(int setting)
		{
			if (setting > myRange)
			{
				setting = myRange;
			}
			
			if (setting < - myRange)
			{
				setting = - myRange;
			}
			
			return (double) setting / (double) myRange;
		}
		
		public override void  setPower(int powerA, int powerB, int powerC)
		{
			setPower((sbyte) 0, powerA);
			setPower((sbyte) 1, powerB);
			setPower((sbyte) 2, powerC);
		}
		
		public override void  setPower(int powerA, int powerB)
		{
			setPower((sbyte) 0, powerA);
			setPower((sbyte) 1, powerB);
		}
		/// <summary>
		/// The two duration arguments are ignored; only id and power are applied.
		/// </summary>
		public override void  setPower(sbyte id, int power, int durationA, int durationB)
		{
			setPower(id, power);
		}
		public override void  setPower(sbyte id, int power)
		{
			if (isAValidMotor(id))
			{
				double powerRatio = getPowerSetting(power);
				// A pin released by applyNeutral is no longer a source, so it is registered again
				// with the new ratio rather than just having its voltage set.
				if (!myServoDriver[id].isARegisteredVoltageSource(myParent))
				{
					myServoDriver[id].RegisterAsVoltageSource(myParent, powerRatio);
				}
				else
				{
					myServoDriver[id].Voltage = (getPowerSetting(power));
				}
			}
		}
		public override void  applyBreak(sbyte id)
		{
			// Shorts the motor terminals...
			// Stall Motor in its current position.
			setPower(id, 0);
		}
		
		public override void  applyNeutral(sbyte id)
		{
			// Stop driving the motor and let it coast...
			if (myServoDriver[id] != null && myServoDriver[id].isARegisteredVoltageSource(myParent))
			{
				myServoDriver[id].UnRegisterAsVoltageSource(myParent);
			}
		}
	}
}
