/*
 * Emulates a pointing device for the simulated machine by turning relative movement and a button
 * mask into a clamped screen position and a classified pointer event. Every Step adds to the time
 * since the last left press. Once start has run, Step samples at most every 0.05 seconds. A sample
 * is taken when the interrupt pin is high, or, without a pin, when notifyPointingDeviceEvent has
 * set the motion flag. Movement and buttons are read from the "PointingDevice" model only when an
 * interrupt pin exists; start and stop register and unregister that pin as a voltage sink with the
 * parent.
 */
using System;
using System.Collections;

namespace com.solvaria.sim.components.uVM.aptImpls
{
[System.Runtime.InteropServices.ComVisible(true)]
public class PointingDeviceEmulatedImpl : com.lornedex.apt.PointingDevice, IPeripheral
{
	/// <summary>
	/// Interrupt pin; when it is null, the motionEventSignalled flag decides whether a sample is
	/// due.
	/// </summary>
	private com.solvaria.interfaces.IOpenBELNONORVoltage myInterrupt;
	private EventListener myScheduler;
	/// <summary>
	/// Picked in the constructor as the first device whose DeviceName is "PointingDevice"; it stays
	/// null if none matches.
	/// </summary>
	private com.solvaria.interfaces.IopenVBBRMI myBELNONOREm;
	/// <summary>
	/// Upper bounds chosen by ScreenSize; the position is clamped to 0..max inclusive on each axis.
	/// </summary>
	private int myMaxX;
	private int myMaxY;
	private bool myActivated;
	private com.solvaria.interfaces.IopenBELNONORInterface parent;
	private int myEventPriority;
	private bool currentLeftButton;
	private bool currentRightButton;
	private int currentX;
	private int currentY;
	/// <summary>
	/// Button mask from the previous sample, with bit 0 for left and bit 1 for right, compared with
	/// each new mask to detect presses and releases.
	/// </summary>
	private int currentButtons;
	/// <summary>
	/// Seconds since the last left press, reset on press and checked on release to recognise a
	/// click.
	/// </summary>
	private double buttonDownTime;
	/// <summary>
	/// Seconds left until the next sample; Step counts it down and resets it to 0.05 after each
	/// sample.
	/// </summary>
	private double mySamplePeriod;
	
	virtual public void  notifyPointingDeviceEvent()
	{
		motionEventSignalled = true;
	}
	virtual public bool requiresStep()
	{
		return myInterrupt != null?myInterrupt.isHigh():motionEventSignalled;
	}
	/// <summary>
	/// For example, clip(130, 128) gives 128 and clip(-3, 128) gives 0.
	/// </summary>
	private int clip(int value, int max)
	{
		return value > max?max:value < 0?0:value;
	}
	/// <summary>
	/// Returns how many seconds until the next call is wanted: 1 while inactive, otherwise the
	/// remaining sample time, e.g. 0.05 - 0.02 = 0.03.
	/// </summary>
	virtual public double Step(double elapsedTime)
	{
		buttonDownTime += elapsedTime;
		
		if (!myActivated)
			return 1;
		
		mySamplePeriod -= elapsedTime;
		
		if (mySamplePeriod > 0)
			return mySamplePeriod;
		
		mySamplePeriod = 0.05;
		
		try
		{
			if (motionEventSignalled || (myInterrupt != null && myInterrupt.isHigh()))
			{
				
				int dx = 0;
				int dy = 0;
				int buttons = 0;
				
				// Without an interrupt pin the flag is cleared and nothing is read, so dx, dy and
				// buttons stay 0 and only a move is classified.
				if (myInterrupt == null)
				{
					motionEventSignalled = false;
				}
				else
				{
					dx = myBELNONOREm.invoke_V_I("getDX");
					dy = myBELNONOREm.invoke_V_I("getDY");
					buttons = myBELNONOREm.invoke_V_I("getButtonState");
				}
				
				// E.g. currentX 120, dx 15, myMaxX 128 gives 128.
				currentX = clip(currentX + dx, myMaxX);
				currentY = clip(currentY + dy, myMaxY);
				
				bool leftButton = (buttons & 1) != 0;
				bool rightButton = (buttons & 2) != 0;
				
				System.Text.StringBuilder eventtype = new System.Text.StringBuilder();
				System.Text.StringBuilder event_Renamed = new System.Text.StringBuilder();
				
				// A change in the left button takes precedence; the right button is examined only
				// when the left is unchanged.
				if (buttons != currentButtons)
				{
					if (leftButton != currentLeftButton)
					{
						if (leftButton && !currentLeftButton)
						{
							eventtype.Append("PointerButtonDown");
							buttonDownTime = 0.0;
						}
						else
						{
							eventtype.Append("PointerButtonUp");
							// A release within half a second of the press is also marked as a
							// click.
							if (buttonDownTime < 0.5)
							{
								event_Renamed.Append("PointerClicked");
							}
						}
					}
					else
					{
						if (rightButton && !currentRightButton)
						{
							eventtype.Append("PointerButtonDown");
						}
						else
						{
							eventtype.Append("PointerButtonUp");
						}
					}
				}
				else
				{
					eventtype.Append("PointerMoved");
				}
				
				for (System.Collections.IEnumerator listenerIterator = listeners.GetEnumerator(); listenerIterator.MoveNext(); )
				{
					com.lornedex.apt.PointingDeviceListener listener = (com.lornedex.apt.PointingDeviceListener) listenerIterator.Current;
				}
				
				// Stored after classification so the next sample is compared against this one.
				currentLeftButton = leftButton;
				currentRightButton = rightButton;
				currentButtons = buttons;
			}
		}
		catch (System.Exception e)
		{
			System.Console.Out.WriteLine("error - " + e);
		}
		
		return mySamplePeriod;
	}
	/// <summary>
	/// Format codes other than the six listed leave the bounds as they were.
	/// </summary>
	private int ScreenSize
	{
		set
		{
			switch (value)
			{
				
				case 1:  myMaxX = 64; myMaxY = 64; break;
				
				case 2:  myMaxX = 128; myMaxY = 64; break;
				
				case 4:  myMaxX = 128; myMaxY = 128; break;
				
				case 8:  myMaxX = 160; myMaxY = 160; break;
				
				case 16:  myMaxX = 256; myMaxY = 128; break;
				
				case 32:  myMaxX = 256; myMaxY = 256; break;
				
			}
		}
		
	}
	private System.Collections.ArrayList listeners = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
	private bool motionEventSignalled = false;
	
	public PointingDeviceEmulatedImpl(EventListener scheduler, com.solvaria.interfaces.IOpenBELNONORVoltage ip, System.Object[] belnonorDevices, int ScreenFormat, com.solvaria.interfaces.IopenBELNONORInterface uVMParent, int priority, com.lornedex.apt.PointingDeviceListener listener)
	{
		myEventPriority = priority;
		parent = uVMParent;
		
		for (int i = 0; i < belnonorDevices.Length; i++)
		{
			System.Object o = belnonorDevices[i];
			if (o is com.solvaria.interfaces.IopenVBBRMI)
			{
				com.solvaria.interfaces.IopenVBBRMI rmimodel = (com.solvaria.interfaces.IopenVBBRMI) o;
				System.String name = rmimodel.DeviceName;
				if (name.Equals("PointingDevice"))
				{
					myBELNONOREm = rmimodel;
					break;
				}
			}
		}
		
		myScheduler = scheduler;
		
		myInterrupt = ip;
		ScreenSize = ScreenFormat;
		addListener(listener);
	}
	
	public override void addListener(com.lornedex.apt.PointingDeviceListener listener)
	{
		// Null listeners are ignored.
		if (listener != null)
		{
			listeners.Add(listener);
		}
	}
	
	public override void removeListener(com.lornedex.apt.PointingDeviceListener listener)
	{
		listeners.Remove(listener);
	}
	
	public override void start()
	{
		myActivated = true;
		
		if (myInterrupt != null)
		{
			myInterrupt.RegisterAsVoltageSink(parent);
		}
	}
	
	public override void stop()
	{
		myActivated = false;
		
		if (myInterrupt != null)
		{
			myInterrupt.UnRegisterAsVoltageSink(parent);
		}
	}
	
	virtual public void sweepPins(double elapsedTime)
	{
	}
}
}
