/*
 * Treats up to eight voltage pins as one port and notices when any of them changes level. The
 * constructor registers every non-null pin as a voltage sink with the parent. start snapshots each
 * pin's level, enables the monitor and adds it to the shared peripheral list; stop removes it and
 * disables it. While enabled, sweepPins compares each pin with its snapshot, updates the snapshot
 * and calls generateEvent once per sweep if any pin differed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.solvaria.sim.components.uVM.aptImpls
{
[System.Runtime.InteropServices.ComVisible(true)]
public class PortMonitorImpl : com.lornedex.apt.PortMonitor, IPeripheral
{
	private com.solvaria.interfaces.IOpenBELNONORVoltage[] myPins;
	private bool[] myLevels;
	private com.solvaria.interfaces.IopenBELNONORInterface myParent;
	private EventListener myScheduler;
	private System.Collections.Generic.List<IPeripheral> myPeripherals;
	
	/// <summary>
	/// Packs pin i into bit i; e.g. pins 0 and 2 high give 1 + 4 = 5, and pin 7 high makes the
	/// sbyte negative (128 becomes -128). Reads the first eight entries, so the array needs at
	/// least eight.
	/// </summary>
	private sbyte PortValue
	{
		
		get
		{
			int result = 0;
			int bitvalue = 1;
			com.solvaria.interfaces.IOpenBELNONORVoltage[] thePins = myPins;
			
			for (int i = 0; i < 8; i++)
			{
				com.solvaria.interfaces.IOpenBELNONORVoltage pin = thePins[i];
				if ((pin != null) && (pin.isHigh()))
				{
					result += bitvalue;
				}
				
				bitvalue <<= 1;
			}
			
			return (sbyte) result;
		}
	}
	/// <summary>
	/// Fixed 0.1 second interval; requiresStep always asks to be stepped.
	/// </summary>
	virtual public double Step(double elapsedTime)
	{
		return 0.1;
	}
	virtual public bool requiresStep()
	{
		return true;
	}
	private void  generateEvent()
	{
	}
	private System.Collections.ArrayList myListeners = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
	private bool myEnabled = false;
	public PortMonitorImpl(EventListener scheduler, com.solvaria.interfaces.IOpenBELNONORVoltage[] pin, com.solvaria.interfaces.IopenBELNONORInterface parent, int priority, com.lornedex.apt.PortListener listener, System.Collections.Generic.List<IPeripheral> peripherals)
	{
		myPeripherals = peripherals;
		for (int i = 0; i < pin.Length; i++)
		{
			if (pin[i] != null)
				pin[i].RegisterAsVoltageSink(parent);
		}
		myPins = pin;
		myParent = parent;
		myScheduler = scheduler;
		
		// Exceptions from adding the listener are swallowed so construction still completes.
		try
		{
			addListener(listener);
		} catch (System.Exception){
		}
	}
	public override void addListener(com.lornedex.apt.PortListener listener)
	{
		myListeners.Add(listener);
	}
	public override void removeListener(com.lornedex.apt.PortListener listener)
	{
		myListeners.Remove(listener);
	}
	public override void start()
	{
		com.solvaria.interfaces.IOpenBELNONORVoltage[] p = myPins;
		// Snapshot taken at start, so only changes after start count; pins that are null keep
		// false.
		myLevels = new bool[p.Length];
		myEnabled = true;
		for (int i = 0; i < myLevels.Length; i++)
		{
			if (p[i] != null)
				myLevels[i] = p[i].BooleanVoltage;
		}
		myPeripherals.Add(this);
	}
	public override void stop()
	{
		myPeripherals.Remove(this);
		myEnabled = false;
	}
	public virtual void sweepPins(double elapsedTime)
	{
		// myLevels exists only after start, and the enabled flag keeps the sweep from running
		// before then.
		if (myEnabled)
		{
			bool changed = false;
			com.solvaria.interfaces.IOpenBELNONORVoltage[] p = myPins;
			for (int i = 0; i < myLevels.Length; i++)
			{
				if (p[i] != null)
				{
					bool level = myPins[i].BooleanVoltage;
					if (level != myLevels[i])
					{
						myLevels[i] = level;
						changed = true;
					}
				}
			}
			if (changed)
			{
				generateEvent();
			}
		}
	}
}
}
