/*
 * Measures the width of one pulse on a pin as a count of 200 ns reference periods. After start,
 * sweepPins waits for the leading edge, which is rising for a high pulse and falling for a low
 * one, and then zeroes the recording. Step keeps adding elapsed time until the trailing edge. At
 * that edge the count is handed to the listener on a background thread and the monitor stops
 * itself, so each start yields at most one measurement.
 */
namespace com.solvaria.sim.components.uVM.aptImpls
{
[System.Runtime.InteropServices.ComVisible(true)]
public class PulseMonitorImpl : com.lornedex.apt.PulseMonitor, IPeripheral
{
	/// <summary>
	/// Reference period in nanoseconds.
	/// </summary>
	private const int REFERENCE_CLOCK_PERIOD = 200;
	
	private bool myStarted = false;
	
	public PulseMonitorImpl(EventListener scheduler, com.solvaria.interfaces.IopenBELNONORInterface parent, com.solvaria.interfaces.IOpenBELNONORVoltage pulsePin, com.lornedex.apt.PulseListener listener, bool monitorHighPulse, int eventPriority)
	{
		myParent = parent;
		myPulsePin = pulsePin;
		myListener = listener;
		myMonitoringHighPulse = monitorHighPulse;
		mySceduler = scheduler;
		myEventPriority = eventPriority;
		
		// The pin is registered at construction, not in start.
		myPulsePin.RegisterAsVoltageSink(myParent);
	}
	
	public override void  addListener(com.lornedex.apt.PulseListener listener)
	{
		// Only one listener is held; adding replaces it, and removing clears it whatever is
		// passed.
		myListener = listener;
	}
	
	public override void  removeListener(com.lornedex.apt.PulseListener listener)
	{
		myListener = null;
	}
	
	public override void  start()
	{
		myStarted = true;
	}
	
	public override void  stop()
	{
		myStarted = false;
	}
	
	
	public virtual double Step(double elapsedTime)
	{
		// Time is added on every step while started; the leading edge resets it so only the pulse
		// itself is measured.
		myRecording += elapsedTime;
		return 1;
	}
	
	
	public virtual bool requiresStep()
	{
		return myStarted;
	}
	
	private com.solvaria.interfaces.IOpenBELNONORVoltage myPulsePin;
	private double myCurrentPeriod;
	private double myRecording;
	private com.solvaria.interfaces.IopenBELNONORInterface myParent;
	
	private bool myMonitoringHighPulse;
	private bool mySampling;
	internal com.lornedex.apt.PulseListener myListener;
	internal EventListener mySceduler;
	internal int myEventPriority;
	
	
	public virtual void  sweepPins(double elapsedTime)
	{
		// Serialises the sweep on this instance.
		lock (this)
		{
			if (myStarted)
			{
				if (mySampling)
				{
					// wait until we have finished
					if ((myMonitoringHighPulse && myPulsePin.FallingEdge) || (!myMonitoringHighPulse && myPulsePin.RisingEdge))
					{
						int res = REFERENCE_CLOCK_PERIOD;
						// E.g. 10 microseconds recorded gives 0.00001 / 200e-9 = 50 periods.
						int count = (int) (myRecording / (res * 1.0E-9));
						
						mySampling = false;
						// requiresStep now returns false, and start must be called again before
						// another pulse is measured.
						myStarted = false;
						// Handed over on a thread of its own, as APTEvent hands a serial event, so the
						// listener never runs inside the simulation's sweep.
						com.lornedex.apt.PulseListener listener = myListener;
						// The listener is copied to a local first, so a later removeListener
						// cannot null it out under the new thread.
						if (listener != null)
						{
							com.lornedex.apt.PulseEvent pulse = new com.lornedex.apt.PulseEvent(this, res, count);
							new System.Threading.Thread(() => listener.pulseArrived(pulse)) { IsBackground = true }.Start();
						}
					}
				}
				else
				{
					if ((myMonitoringHighPulse && myPulsePin.RisingEdge) || (!myMonitoringHighPulse && myPulsePin.FallingEdge))
					{
						// signal that we are now going to wait untill we are finished
						// monitoring
						mySampling = true;
						myRecording = 0;
					}
				}

			}
		}
	}
}
}
