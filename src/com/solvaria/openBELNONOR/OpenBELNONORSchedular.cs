/*
 * Schedules simulation components: components ask to run through NotifyComponent, and Sweep keeps
 * draining the shared notify list, calling sweepFinal and sweepPins on each entry until no
 * requests remain. Each component counts its visits, and once a component has three visits in a
 * step, further requests go into a second list. initStep resets the counts and moves those held
 * requests back, which postpones a component that keeps being retriggered to the next step. Both
 * lists are guarded by the lock on notifyList. Per-component dependency pins also support a
 * source-following dependency test and an ordered index-based notify array.
 */
using System.Collections.Generic;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using System.Runtime.InteropServices;
namespace com.solvaria.openBELNONOR { 
    [ComVisible(true)]
public class OpenBELNONORSchedular {
	private ScheduleComponent[] myComponents;
	private IopenBELNONORInterface[] myComponentBins; /* quick search bins, one for each signal, holding a list of components attached to each signal */
	private int[] myNotifyList; /* a FIFO to hold the components requesting to be notified */
	private int myNotifyCount;
	private bool[] myVisited;
	private int[] myScheduledComponents;
	private int myFifoTail;
	private int myMaxComponents;
	private double elapsedTime = 0;

	private List<ScheduleComponent> notifyList = new List<ScheduleComponent>();
	private List<ScheduleComponent> nextNotifyList = new List<ScheduleComponent>();
	private List<int> myNextList;

	/// <summary>
	/// Every slot of myComponents gets a ScheduleComponent here, which getIComponents relies on
	/// when it reads .component without a null check; component ids must lie in 0 to
	/// maxComponents-1.
	/// </summary>
	public OpenBELNONORSchedular (int maxComponents)
	{
		myMaxComponents = maxComponents;
		myVisited = new bool[myMaxComponents] ;
		myComponents = new ScheduleComponent[myMaxComponents] ;
		myComponentBins = new IopenBELNONORInterface[myMaxComponents] ;
		myScheduledComponents = new int[myMaxComponents] ;
		myNotifyList = new int[myMaxComponents] ;
		myNextList = new List<int>();

		for (int i = 0; i < maxComponents; i++) {
			myComponents[i] = new ScheduleComponent(maxComponents);
		}
		initStep();
	}

	bool _runtimeNotifications;

    public bool RuntimeNotification {
		get { return _runtimeNotifications;}
		set { _runtimeNotifications = value;}
	}

	/// <summary>
	/// After Dispose, NotifyComponent returns at once because myComponents is null.
	/// </summary>
	public void Dispose() {
        if (myComponents != null)
        {
            foreach (ScheduleComponent sc in myComponents)
                if (sc != null)
                    sc.Dispose();
            myComponents = null;
        }

		myComponentBins = null;

		if (myNextList != null) {
			myNextList.Clear();
			myNextList = null;
		}
	}
	
	bool testADependentOnB(int A, int b, bool[] @checked) {
		bool result = false ;
		int j = 0;
		for (j = 0; j < myComponents[A].count; j++) {
			if (myComponents[A].dependencyRoot[j] != null) {
				IOpenBELNONORVoltage myPin = myComponents[A].dependencyRoot[j];
				/* for each pin, work out the source */
				if (myPin.SourceSet) {
					IopenBELNONORInterface source = myPin.getVoltageSource(0);
					if (!@checked[source.ComponentId]) {
						if (source.ComponentId == b) {
							result = true;
							return result;
						} else {
							@checked[source.ComponentId] = true;
							if (testADependentOnB(source.ComponentId, b, @checked)) {
								result = true;
								return result;
							}
						}
					}
				}
			}
		}
		return result;
	}

	public bool isADependentOnB(int A, int b) {
		bool[] @checked = null;
		// A fresh array for each query, so marks from one query cannot hide components from the
		// next.
		@checked = new bool[myMaxComponents + 1];
		return testADependentOnB(A, b, @checked);
	}

	internal void AddComponentDependencies(int componentid, IopenBELNONORInterface component, IopenBELNONORPortInterface dependencyRoot) {
		myComponents[componentid].dependencyRoot = dependencyRoot.Pins;
		myComponents[componentid].count = dependencyRoot.count();
		myComponents[componentid].component = component;
	}

	/// <summary>
	/// Shifts the entries from InsertPos onward one place right; e.g. [3,5] with count 2 and
	/// Insert(9,1) gives [3,9,5] with count 3. myNotifyCount must be below myMaxComponents.
	/// </summary>
	void Insert(int componentid, int InsertPos) {
		int j = 0;
		for (j = myNotifyCount; j >= (InsertPos+1); j--) {
			myNotifyList[j] = myNotifyList[j - 1] ;
		}
		myNotifyList[InsertPos] = componentid ;
		myVisited[componentid] = true;
		myNotifyCount++ ;
	}

	void InsertIntoNextNotifyList(int componentid) {
		myNextList.Add(componentid);
	}

	void InsertIntoNotifyList(int componentid) {
		int i = 0;
		// Puts the component before the first queued entry that depends on it, so getNext returns
		// it ahead of its dependents; if no entry depends on it, it goes at the end.
		for (i=0; i<myNotifyCount; i++) {
			if (isADependentOnB(myNotifyList[i], componentid)) {
				Insert(componentid, i); return;
			}
		}
		Insert(componentid, myNotifyCount);
	}

	bool isInNotifyList(int componentid) {
		int i = 0;
		for (i=0; i<myNotifyCount; i++) {
			if (myNotifyList[i] == componentid) {
				return true;
			}
		}
		return false;
	}

	public void NotifyComponent(int componentid) {
        if (myComponents == null)
            return;
        ScheduleComponent component = myComponents[componentid];

        lock (notifyList)
        {
            // A component already waiting is not added twice. Example: with visits at 3, the
            // request goes to nextNotifyList and runs after the next initStep.
            if (!notifyList.Contains(component))
            {
                if (component.visits < 3)
                    notifyList.Add(component);
                else if( !nextNotifyList.Contains(component))
                    nextNotifyList.Add(component);
            }
        }
    }

	/// <summary>
	/// Assumes myNotifyCount &gt; 0; takes the head and shifts the rest left by one.
	/// </summary>
	ScheduleComponent getNext() {
		ScheduleComponent next = null;
		int i = 0;
		next = myComponents[myNotifyList[0]];
		for (i = 0; i < myNotifyCount - 1; i++) {
			myNotifyList[i] = myNotifyList[i + 1] ;
		}
		myNotifyCount--;
		return next;
	}

	public bool Sweep(double totalElapsedTime) {
		if (notifyList.Count == 0) {
			/* no change */
			elapsedTime = totalElapsedTime;
			return false;
		}

		// Components whose sweepFinal returns true are swept only once, after the loop, however
		// many times they were notified.
		List<ScheduleComponent> stable = new List<ScheduleComponent>();

		while (notifyList.Count > 0)
		{
			List<ScheduleComponent> myNext = null;
			// The copy is taken under the lock and notifyList is cleared, so notifications that
			// arrive while this batch runs are handled by the next loop pass.
			lock (notifyList)
			{
				myNext = new List<ScheduleComponent>();
				foreach (ScheduleComponent com in notifyList)
					myNext.Add(com);
				notifyList.Clear();
			}
			foreach (ScheduleComponent sc in myNext)
			{
				if (sc.component.sweepFinal())
				{
					if (!stable.Contains(sc))
						stable.Add(sc);
				}
				else
				{
					
					// This is the count that NotifyComponent compares with 3.
					sc.visits++;
					sc.component.sweepPins(totalElapsedTime);
				}
			}
		}

		foreach (ScheduleComponent sc in stable)
		{
			/* update those devices that we postponed from running the sweepFinal event above */
			sc.component.sweepPins(totalElapsedTime);
		}
		elapsedTime = totalElapsedTime;
		return true;
	}

	public void computeDependencies() {
		int i = 0;
		for (i = 0; i < myMaxComponents; i++) {
			if (!myComponents[i].dependenciesComputed) {
				/* not yet computed */
				constructDependenciesVector(i, -1);
			}
		}
	}

	object constructDependenciesVector(int parentId, int dependentId) {
		return null;
	}

	/// <summary>
	/// Also run by the constructor; the null checks make it work on an empty component array.
	/// </summary>
	public void initStep() {
		foreach (ScheduleComponent sc in myComponents) 
		{ 
			if (sc != null)
			    sc.visits = 0; 
		}

		lock (notifyList)
		{
			foreach (ScheduleComponent sc in nextNotifyList)
			{
				if (!notifyList.Contains(sc))
					notifyList.Add(sc);
			}
			nextNotifyList.Clear();
		}
	}

	/// <summary>
	/// Returns the first match in index order, or null if no slot qualifies.
	/// </summary>
	internal ScheduleComponent getMicroComponent() {
		foreach (ScheduleComponent sc in myComponents) { 
			if (sc != null) {
				if (sc.component != null && sc.isMicro) {
					return sc;
				}
			}
		}
		return null;
	}

    internal ScheduleComponent[] createRuntimeComponents()
    {
        List<ScheduleComponent> temp = new List<ScheduleComponent>();
        // Skips empty slots and schematic components and keeps component-id order.
        foreach (ScheduleComponent sc in myComponents)
        {
            if (sc != null)
            {
                if (sc.component != null && !sc.component.IsSchematic)
                {
                    temp.Add(sc);
                }
            }
        }

        return temp.ToArray();
    }
	
    internal IopenBELNONORInterface[] getIComponents()
	{
		
		List<IopenBELNONORInterface> temp = new List<IopenBELNONORInterface>();

		for(int i = 0; i < myComponents.Length ; i++)
		{
            IopenBELNONORInterface component = myComponents[i].component;
			if( component != null && !component.IsSchematic )
			{
				temp.Add(component);				
			}
		}
		
		return temp.ToArray();
	}

	public double CurrentTime {
		// Holds the time passed to the most recent Sweep, whether or not that sweep had work.
		get { return elapsedTime; }
	}
}
}
