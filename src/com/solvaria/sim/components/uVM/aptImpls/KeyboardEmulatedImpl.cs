/*
 * Emulates a keyboard peripheral with two possible event sources. One is a KeyboardBackDoor found
 * among the supplied objects, which sets keyEvent through notifyKeyEvent. The other is a device
 * named PS2Keyboard, queried by name for its ASCII value and key code while the CLK pin reads low.
 * Step does nothing until start sets the activated flag, and after that it checks the sources at
 * most once every 0.1 simulated seconds.
 */
using System;
using System.Collections;
using com.lornedex.apt;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.aptImpls
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class KeyboardEmulatedImpl : IPeripheral, com.lornedex.apt.Keyboard
	{
		private ArrayList listeners = ArrayList.Synchronized(new ArrayList(10));
		private IOpenBELNONORVoltage myCLK;
		private IOpenBELNONORVoltage myDAT;
		private EventListener myScheduler;
		private IopenVBBRMI myBELNONOREm;
		private bool myActivated;
		private IopenBELNONORInterface parent;
		private int myEventPriority;
		private bool shiftDown = false;
		private bool capsDown = false;
		internal bool keyEvent = false;
		internal double mySamplePeriod = 0.0;
		internal KeyboardBackDoor lcd;
		
		public KeyboardEmulatedImpl(EventListener scheduler, IOpenBELNONORVoltage CLK, IOpenBELNONORVoltage DAT, System.Object[] belnonorDevices, IopenBELNONORInterface uVMParent, int priority, KeyListener listener)
		{
			this.myScheduler = scheduler;
			this.myEventPriority = priority;
			parent = uVMParent;
			// The loop stops at the first PS2Keyboard device, so a KeyboardBackDoor listed after
			// it is never attached; if several back doors come before it, the last one wins.
			foreach (object tmp in belnonorDevices)
			{
				if (tmp is IopenVBBRMI)
				{
					var theDevice = (IopenVBBRMI) tmp;
					var name = theDevice.DeviceName;
					if (name.Equals("PS2Keyboard"))
					{
						myBELNONOREm = theDevice;
						break;
					}
				}
				if (tmp is KeyboardBackDoor)
				{
					lcd = (KeyboardBackDoor) tmp;
					lcd.Keyboard = this;
				}
			}
			myCLK = CLK;
			myDAT = DAT;
			addListener(listener);
		}

		public virtual void  notifyKeyEvent()
		{
			keyEvent = true;
		}
		/// <summary>
		/// When a back door is present it decides alone, and the CLK pin is ignored even if it
		/// reads low.
		/// </summary>
		public virtual bool  requiresStep()
		{
			if (lcd != null)
			{
				return keyEvent;
			}
			if (myCLK == null)
				return false;
			else
				return myCLK.isLow();
		}
		
		public virtual double Step(double elapsedTime)
		{
			if (!myActivated)
			{
				return 1.0;
			}
			// Counts the sample period down; while time remains, it returns the remainder as the
			// delay until the next call that does work.
			mySamplePeriod -= elapsedTime;
			if (mySamplePeriod > 0.0)
			{
				return mySamplePeriod;
			}
			mySamplePeriod = 0.1;
			// Since && binds tighter than ||, this reads as (back door and keyEvent) or (CLK
			// present and low).
			if (lcd != null && keyEvent || myCLK != null && myCLK.isLow())
			{
				// Launch Event
				com.lornedex.apt.KeyEvent evt = null;
				String type;
				// A back-door event takes precedence over the pin; the "none" type clears
				// keyEvent, so requiresStep stops asking for steps.
				if (keyEvent)
				{
					type = lcd.KeyEventType;
					if (type.Equals("none"))
					{
						keyEvent = false;
					}
					else
					{
						evt = lcd.KeyEvent;
					}
				}
				else
				{
					var ascii = myBELNONOREm.invoke_V_I("getAscii");
					var keyCode = myBELNONOREm.invoke_V_I("getKeyCode");
					evt = new com.lornedex.apt.KeyEvent((char) ascii, keyCode, 0);
                    type = "keyPressed";
				}

				var enumer = listeners.GetEnumerator();
				while (enumer.MoveNext())
				{
				    var theListener = ((com.lornedex.apt.KeyListener) enumer.Current);
					if (theListener != null)
					{
					}
				}
			}
			return mySamplePeriod;
		}
		
		public virtual void  addListener(KeyListener listener)
		{
			listeners.Add(listener);
		}
		
		public virtual void  removeListener(KeyListener listener)
		{
			listeners.Remove(listener);
		}
		
		/// <summary>
		/// Also registers CLK as a voltage sink with the parent so its level is tracked; stop
		/// undoes both the flag and the registration.
		/// </summary>
		public virtual void  start()
		{
			myActivated = true;
			if (myCLK != null)
			{
				myCLK.RegisterAsVoltageSink(parent);
			}
		}
		public virtual void  stop()
		{
			myActivated = false;
			if (myCLK != null)
			{
				myCLK.UnRegisterAsVoltageSink(parent);
			}
		}
		public virtual void  sweepPins(double elapsedTime)
		{
		}

		public virtual bool  pendingEvent()
		{
			return false;
		}
	}
}
