/*
 * Emulates Propeller cogs whose threads block in wait calls until the simulation thread, through
 * Step and sweepPins, finds their condition met. A wait stores a WaitCondition in the cog's slot
 * under lock(this) and then waits on that cog's monitor. When the condition is met, the simulation
 * thread pulses that monitor and then waits on this object until a cog's next wait pulses it, so
 * cog code and simulation take turns. Bytes for cogs pass through a hub buffer partitioned by cog,
 * which Exchange fills from the app FIFO. Write frames outgoing bytes with a header.
 */
using System;
using ByteFIFO = com.lornedex.util.ByteFIFO;
using FIFO = lornedex.io.FIFO;
using IopenBELNONORInterface = com.solvaria.interfaces.IopenBELNONORInterface;
using IOpenBELNONORVoltage = com.solvaria.interfaces.IOpenBELNONORVoltage;
namespace com.solvaria.sim.components.uVM.aptImpls
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class PropellerCogImpl:IPeripheral, com.lornedex.apt.IPropellerCog
	{
		/// <summary>
		/// This fixed 80 MHz clock matches the 8e7 divisor in WaitForCounter.
		/// </summary>
		public int getCLOCK()
		{
			return 80000000;
		}
		
		public int getCNT()
		{
			// Marks the current simulated time, and WAIT_CLOCKS delays are measured from this
			// mark; the method itself returns 0.
			_lastCNT = _totalElapsed;
			return 0;
		}
		
		private const int OPEN_NONE = 0;
		private const int WAIT_RISING_EDGE = 1;
		private const int WAIT_FALLING_EDGE = 2;
		private const int WAIT_CLOCKS = 3;
		private const int WRITE_PIN = 4;
		private const int WAIT_BUFFER_EMPTY = 5;
		private const int WAIT_HIGH = 6;
		private const int WAIT_LOW = 7;
		
		private PartionedFIFO _hubApp2CogBuffer;
		private PartionedFIFO _hubCog2AppBuffer;
        /// <summary>
        /// There is one pending condition slot per cog, indexed by cog id 0..7.
        /// </summary>
        private WaitCondition[] _cog = new WaitCondition[8];
        private FIFO _incomingFIFO, _outgoingFIFO;
		private byte[] _ioBuffer;
		
		private IopenBELNONORInterface _parent;
		private IOpenBELNONORVoltage[] _pins;
		
		private double _totalElapsed;
		private double _lastCNT;
		
		/// <summary>
		/// Each cog thread blocks on its own monitor, so waking one cog does not wake the others.
		/// </summary>
		private System.Object[] _cogMonitor;
        private bool _running;
		
		public PropellerCogImpl(IopenBELNONORInterface parent, IOpenBELNONORVoltage[] pins)
		{
			_cogMonitor = new System.Object[8];
			for (int i = 0; i < 8; i++)
				_cogMonitor[i] = new System.Object();
			_parent = parent;
			_pins = pins;
			
			_hubApp2CogBuffer = new PartionedFIFO();
			_hubCog2AppBuffer = new PartionedFIFO();
			_incomingFIFO = new FIFO(33);
			_outgoingFIFO = new FIFO(1024);
			_ioBuffer = new byte[32];
			_running = true;
		}
		
        /*
         * IPropeller
         */

		public void  WritePin(int pin, int value)
		{
            // Pins without a voltage object are ignored, and any nonzero value drives the pin
            // high.
            IOpenBELNONORVoltage ioBELNONORVoltage = _pins[pin];
            if (ioBELNONORVoltage != null)
			{
                if (value == 0)
                    ioBELNONORVoltage.setLow();
                else
                    ioBELNONORVoltage.setHigh();
			}
		}
	
        public int ReadPin(int pin)
        {
            IOpenBELNONORVoltage ioBELNONORVoltage = _pins[pin];
            if (ioBELNONORVoltage != null && ioBELNONORVoltage.isHigh())
                return 1;
            else
                return 0;
        }
	
		public void  dispose()
		{
            _running = false;
            lock (this)
            {
                for (int i = 0; i < 8; i++)
                {
                    if (_cog[i] != null)
                        _cog[i].dispose();
                }
            }

            lock (_hubApp2CogBuffer)
            {
                System.Threading.Monitor.PulseAll(_hubApp2CogBuffer);
            }
		}
        public void WaitPinCondition(int cogId, int pin, int condition)
        {
            IOpenBELNONORVoltage ioBELNONORVoltage = _pins[pin];

            if (ioBELNONORVoltage != null)
            {
                // The cog monitor is held from before the slot is filled until Wait releases it.
                // The simulation thread must take this monitor to pulse it, so the wake-up cannot
                // come before the cog is waiting.
                lock (_cogMonitor[cogId])
                {
                    lock (this)
                    {
                        _cog[cogId] = new WaitCondition(this, condition, ioBELNONORVoltage, _cogMonitor[cogId]);
                        // Wakes the simulation thread if it is blocked after having released this
                        // cog's earlier condition.
                        System.Threading.Monitor.Pulse(this);
                    }
                    // Wait
                    System.Threading.Monitor.Wait(_cogMonitor[cogId]);
                }
            }
        }

        public void WaitForRisingEdge(int cogId, int pin)
        {
            WaitPinCondition(cogId, pin, WAIT_RISING_EDGE);
        }

        public void WaitForFallingEdge(int cogId, int pin)
        {
            WaitPinCondition(cogId, pin, WAIT_FALLING_EDGE);
        }

        public void WaitForHigh(int cogId, int pin)
        {
            IOpenBELNONORVoltage ioBELNONORVoltage = _pins[pin];
            if (ioBELNONORVoltage != null)
            {
                // A pin that is already high returns at once, because WAIT_HIGH is only checked
                // during sweeps.
                if (ioBELNONORVoltage.isHigh())
                    return;
                WaitPinCondition(cogId, pin, WAIT_HIGH);
            }
        }

        public void WaitForLow(int cogId, int pin)
        {
            IOpenBELNONORVoltage ioBELNONORVoltage = _pins[pin];
            if (ioBELNONORVoltage != null)
            {
                if (ioBELNONORVoltage.isLow())
                    return;
                WaitPinCondition(cogId, pin, WAIT_LOW);
            }
        }

		// Called from Cog requiring data
        public byte DequeueByte(int cogId)
		{
            lock (_cogMonitor[cogId])
            {
                lock (this)
                {
                    // Step releases this condition once this cog's part of _hubApp2CogBuffer holds
                    // data, so the dequeue below has a byte to read.
                    _cog[cogId] = new WaitCondition(this, WAIT_BUFFER_EMPTY, cogId, _cogMonitor[cogId]);
                    System.Threading.Monitor.Pulse(this);
                }
                System.Threading.Monitor.Wait(_cogMonitor[cogId]);
            }

			// Read from hub
			lock (_hubApp2CogBuffer)
			{
                return (byte)_hubApp2CogBuffer.dequeueByte(cogId);
			}
		}

        public void WaitForCounter(int cogId, int clocks)
		{
            lock (_cogMonitor[cogId])
            {
                lock (this)
                {
                    // Clocks are converted to seconds at 80 MHz; for example, 8000 clocks give
                    // 1e-4 s.
                    _cog[cogId] = new WaitCondition(this, WAIT_CLOCKS, clocks / 8e7, _cogMonitor[cogId]);
                    System.Threading.Monitor.Pulse(this);
                }
                System.Threading.Monitor.Wait(_cogMonitor[cogId]);
            }
		}

        public virtual bool requiresStep()
        {
            return true;
        }

        /// <summary>
        /// Moves all pending app bytes into the hub, then drains the cog-to-app hub into toApp and
        /// returns the dequeue result.
        /// </summary>
        public int Exchange(FIFO fromApp, FIFO toApp)
        {
            // App buffer is Application->Cog for now
            if (fromApp.size() > 0)
                lock (_hubApp2CogBuffer)
                    _hubApp2CogBuffer.enqueue(fromApp);

            lock (_hubCog2AppBuffer)
                return _hubCog2AppBuffer.dequeue(toApp);
        }

        public void WriteCog2App(int codId, byte data)
        {
            lock (_hubCog2AppBuffer)
                _hubCog2AppBuffer.enqueue(codId, data);
        }

        public int Write(int cogId, byte[] toWrite, int pos, int len)
        {
            // Write To Queue Defied By Cog ID
            try
            {
                // The length field above the cog id holds 5 bits, so at most 31 bytes per header.
                int space = System.Math.Min(System.Math.Min(_outgoingFIFO.availableSpace(), len), 31);
                // The header byte holds the cog id in its low 3 bits and the length in its upper 5
                // bits. For example, cog 2 with 10 bytes gives 2 + 80 = 82. Any exception returns
                // -1.
                _outgoingFIFO.write((cogId + (space << 3)) & 0xFF);
                _outgoingFIFO.write(toWrite, pos, space);
                return space;
            }
            catch (Exception)
            {
            }

            return -1;
        }

        public object IncomingFIFO
        {
            get
            {
                return _incomingFIFO;
            }
        }

        public int Tick()
        {
            // Bytes queued by Write go to the cogs, and bytes cogs queued with WriteCog2App land
            // in the incoming FIFO.
            return Exchange(_outgoingFIFO, _incomingFIFO);
        }

        private double lastStep;

        public virtual double Step(double elapsedTime)
        {
            _totalElapsed += elapsedTime;
            // With no pending conditions, the simulation is asked to come back in 1 s.
            double waitTime = 1.0;
            for (int i = 0; i < 8; i++)
            {
                WaitCondition waitCondition;
                lock (this)
                {
                    waitCondition = _cog[i];
                    // Each slot is taken out under the lock, so cog threads cannot replace it
                    // while it is being tested.
                    _cog[i] = null;
                }

                if (waitCondition != null)
                {
                    // The elapsed time passed in is counted from the last getCNT mark. For
                    // example, a 1e-4 s wait with 4e-5 s since the mark returns 6e-5.
                    double time = waitCondition.Step(_totalElapsed - _lastCNT);
                    if (time > 0)
                    {
                        // A condition that still has time left goes back into its slot to be
                        // tested again on the next Step.
                        _cog[i] = waitCondition;
                    }
                    else
                    {
                        // After a release, a 1.25e-8 s step is requested so the simulation soon
                        // returns to whatever the woken cog does next.
                        time = 5e-2 / 4e6;
                    }

                    waitTime = System.Math.Min(waitTime, time);
                }
            }
            lastStep = waitTime;
            return waitTime;
        }

        private double _tTriggered;

        /// <summary>
        /// Tests pin conditions. A met condition wakes its cog and blocks here until that cog
        /// reaches its next wait; an unmet one is put back.
        /// </summary>
        public virtual void sweepPins(double elapsedTime)
        {
            for (int i = 0; i < 8; i++)
            {
                WaitCondition waitCondition = _cog[i];

                if (waitCondition != null)
                {
                    _cog[i] = null;

                    if (!waitCondition.sweepPins(elapsedTime))
                    {
                        _cog[i] = waitCondition;
                    }
                    else
                    {
                        _tTriggered = _totalElapsed;
                    }
                }
            }
        }

        class WaitCondition
        {
            public WaitCondition(PropellerCogImpl parent, int condition, IOpenBELNONORVoltage pin, System.Object waitingThread)
            {
                _parent = parent;
                _waitingThread = waitingThread;
                _pin = pin;
                _condition = condition;
            }

            public WaitCondition(PropellerCogImpl parent, int condition, double waitFor, System.Object waitingThread)
            {
                _parent = parent;
                _waitingThread = waitingThread;
                _waitFor = waitFor;
                _condition = condition;
            }

            public WaitCondition(PropellerCogImpl parent, int condition, int cogId, System.Object waitingThread)
            {
                _parent = parent;
                _waitingThread = waitingThread;
                _value = cogId;
                _condition = condition;
            }

            public WaitCondition(PropellerCogImpl parent, int condition, IOpenBELNONORVoltage pin, int value, System.Object waitingThread)
            {
                _parent = parent;
                _waitingThread = waitingThread;
                _pin = pin;
                _condition = condition;
                _value = value;
            }

            private bool CalcCondition(double elapsedTime)
            {
                // WAIT_CLOCKS and WAIT_BUFFER_EMPTY never succeed here; Step handles them instead.
                switch (_condition)
                {
                    case WAIT_RISING_EDGE:
                        if (_pin.RisingEdge)
                            return true;
                        break;
                    case WAIT_FALLING_EDGE:
                        if (_pin.FallingEdge)
                            return true;
                        break;
                    case WAIT_CLOCKS:
                        break;
                    case WRITE_PIN:
                        break;
                    case WAIT_BUFFER_EMPTY:
                        break;
                    case WAIT_HIGH:
                        if (_pin.isHigh())
                            return true;
                        break;
                    case WAIT_LOW:
                        if (_pin.isLow())
                            return true;
                        break;
                }
                return false;
            }

            public bool sweepPins(double elapsedTime)
            {
                if (CalcCondition(elapsedTime))
                {
                    lock (_waitingThread)
                    {
                        System.Threading.Monitor.Pulse(_waitingThread);
                    }


                    lock (_parent)
                    {
                        System.Threading.Monitor.Wait(_parent);
                    }
                    // Returning true means the woken cog has already run on to its next wait, or
                    // dispose pulsed the parent.
                    return true;
                }
                return false;
            }

            public double Step(double elapsedTime)
            {
                switch (_condition)
                {
                    case WAIT_BUFFER_EMPTY:

                        // _value holds the cog id for this condition, so only that cog's partition
                        // is checked.
                        if (!_parent._hubApp2CogBuffer.IsEmpty(_value))
                        {
                            lock (_parent)
                            {
                                lock (_waitingThread)
                                    System.Threading.Monitor.Pulse(_waitingThread);
                                System.Threading.Monitor.Wait(_parent);
                            }
                            return 0;
                        }
                        else
                        {
                            // An empty partition is checked again after 1 ms.
                            return 1.0 / 1000.0;
                        }
                    case WAIT_CLOCKS:
                        double newTime = _waitFor - elapsedTime;

                        // Anything within 1 ns counts as elapsed, so float leftovers do not leave
                        // a tiny positive wait.
                        if (newTime <= 0.000000001 /* 1ns */)
                        {
                            lock (_parent)
                            {
                                lock (_waitingThread)
                                    System.Threading.Monitor.Pulse(_waitingThread);
                                System.Threading.Monitor.Wait(_parent);
                            }
                            return 0;
                        }
                        else
                        {
                            return newTime;
                        }
                }
                // Pin conditions get a 0.1 s recheck time because sweepPins is what releases them.
                return 1.0 / 10.0;
            }

            public void dispose()
            {
                // Wakes both the cog thread and the simulation thread, so neither stays blocked
                // after disposal.
                lock (_waitingThread)
                {
                    System.Threading.Monitor.Pulse(_waitingThread);
                }

                lock (_parent)
                {
                    System.Threading.Monitor.Pulse(_parent);
                }
            }

            private int _condition;
            private IOpenBELNONORVoltage _pin;
            private System.Object _waitingThread;
            private PropellerCogImpl _parent;
            private double _waitFor;
            private int _value;
        }
	}
}
