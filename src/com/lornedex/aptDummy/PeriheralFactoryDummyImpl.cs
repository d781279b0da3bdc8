/*
 * Supplies a PeripheralFactory in which only two members hand back working objects: createPortIO
 * returns a new DummyIPortIO on each call, and createTime returns a new RealTime clock. Every
 * other factory method and both Debugger accessors throw NotImplementedException, and RipUp does
 * nothing. The DummyIPortIO that createPortIO returns also throws on every member, so the clock is
 * the only object here with behavior. Each RealTime keeps its own Stopwatch, started when the
 * object is created, and reports elapsed time from it in seconds, milliseconds and microseconds.
 * Its waiting methods either sleep on the calling thread or return at once.
 */
using System;
using System.Diagnostics;
using System.Threading;
using com.lornedex.apt;
using com.lornedex.io;
using lornedex;

namespace com.lornedex.aptDummy
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class PeriheralFactoryDummyImpl : PeripheralFactory {
        /// <summary>
        /// Assigned only through the set-only UVMRunnable property; there is no getter.
        /// </summary>
        private LornedexRunnable _lornedexRunnable;

        /// <summary>
        /// The body is empty, so calling it releases nothing and does not affect the runnable or
        /// any clock already handed out.
        /// </summary>
        public void RipUp()
        {
        }

        /// <summary>
        /// Write-only: stores the value in _lornedexRunnable, replacing any earlier one, and stores
        /// a null as given.
        /// </summary>
        public LornedexRunnable UVMRunnable
        {
            set { _lornedexRunnable = value; }
        }


        /// <summary>
        /// Throws for every property name, including null, so callers get no fallback value.
        /// </summary>
        public string GetPropertyValue(string property)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a fresh DummyIPortIO on each call, so two calls never share an instance;
        /// getPortIO throws instead of returning one of these.
        /// </summary>
        public IPortIO createPortIO() {
            return new DummyIPortIO();
        }

        /// <summary>
        /// Throws on every call.
        /// </summary>
        public StepperMotorController createStepperMotorController()
        {
            throw new NotImplementedException();
        }

        public ADCReader createADCReader(int channel, int samplingMode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both createSerialPort overloads throw whatever listener, priority or baud is passed.
        /// </summary>
        public SerialPort createSerialPort(SerialPortListener listener, int priority, int implementation)
        {
            throw new NotImplementedException();
        }

        public SerialPort createSerialPort(object listener, int baud)
        {
            throw new NotImplementedException();
        }

        public PinMonitor createPinMonitor(PinListener listener, int portPinId, int pinConfigFlags, int priority)
        {
            throw new NotImplementedException();
        }

        public PortMonitor createPortMonitor(PortListener listener, int portConfigFlags, int priority)
        {
            throw new NotImplementedException();
        }

        public RealTimeClock createRealTimeClock(TimerListener timer, int priority)
        {
            throw new NotImplementedException();
        }

        public FrequencyGenerator createFrequencyGenerator(int implementation)
        {
            throw new NotImplementedException();
        }

        public PulseTrainGen createPulseTrainGenerator(int implementation)
        {
            throw new NotImplementedException();
        }

        public I2CMaster createI2CMaster(int configFlags)
        {
            throw new NotImplementedException();
        }

        public SPIMaster createSPIMaster(int configFlags)
        {
            throw new NotImplementedException();
        }

        public PWM createPWM(int channel, int frequency)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a new RealTime on each call; each instance has its own Stopwatch, so two
        /// instances measure time from different starting points.
        /// </summary>
        public Time createTime()
        {
            return new RealTime();
        }

        public Keyboard createKeyboard(KeyListener listener, int priority, int implementation)
        {
            throw new NotImplementedException();
        }

        public PointingDevice createPointingDevice(PointingDeviceListener listener, int priority, int implementation)
        {
            throw new NotImplementedException();
        }
        
        public PeriodicTimer createPeriodicTimer(TimerListener listener, int delayms, int priority)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both createPulseMonitor overloads throw, with or without a maximum pulse width.
        /// </summary>
        public PulseMonitor createPulseMonitor(PulseListener listener, int Implementation, long maxPulseWidthMicroSeconds, int priority)
        {
            throw new NotImplementedException();
        }

        public PulseMonitor createPulseMonitor(PulseListener listener, int Implementation, int priority)
        {
            throw new NotImplementedException();
        }

        public MultiServoController createMultiServoController()
        {
            throw new NotImplementedException();
        }

        public MultiDCMotorController createMultiDCMotorController(int implementation)
        {
            throw new NotImplementedException();
        }
        
        public Pin createPin(int portId, int pinId)
        {
            throw new NotImplementedException();
        }

        public Port createLocalPort(int portId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws, so this factory provides no EEPROM store.
        /// </summary>
        public ByteDataStore getEEPROM()
        {
            throw new NotImplementedException();
        }

        public DeviceInfo getDeviceInfo()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws, unlike createPortIO, so port access through this factory has to start from
        /// createPortIO.
        /// </summary>
        public IPortIO getPortIO()
        {
            throw new NotImplementedException();
        }

        public object createCamera()
        {
            throw new NotImplementedException();
        }

        public object[] getBELNONORDevices()
        {
            throw new NotImplementedException();
        }

        public MultiServoController createMultiServoController(int implementation)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both the getter and the setter throw, so even reading Debugger to test it for null
        /// raises an exception.
        /// </summary>
        public com.solvaria.interfaces.IDebugger Debugger
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public IPropellerCog createPropeller()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Port I/O implementation in which every override, including the directMode setter, throws
        /// NotImplementedException, so it can be created and passed around but cannot be used for
        /// any pin or port access.
        /// </summary>
        private class DummyIPortIO : IPortIO
        {
            public override void setProperty(int port, int property)
            {
                throw new NotImplementedException();
            }

            public override void setTris(int ioDirectionFlags, int portId)
            {
                throw new NotImplementedException();
            }

            public override int getTris(int portId)
            {
                throw new NotImplementedException();
            }

            public override void setPort(int portData, int portId)
            {
                throw new NotImplementedException();
            }

            public override int getPort(int portId)
            {
                throw new NotImplementedException();
            }

            public override void toggleTris(int portId)
            {
                throw new NotImplementedException();
            }

            public override void togglePort(int portId)
            {
                throw new NotImplementedException();
            }

            public override void setPortUpperBCD(int BCD, int portId)
            {
                throw new NotImplementedException();
            }

            public override void setPortLowerBCD(int BCD, int portId)
            {
                throw new NotImplementedException();
            }

            public override int getPortUpperBCD(int portId)
            {
                throw new NotImplementedException();
            }

            public override int getPortLowerBCD(int portId)
            {
                throw new NotImplementedException();
            }

            public override void setPin(bool value_Renamed, int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override bool getPin(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override void setOutputPin(bool value_Renamed, int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override bool getInputPin(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override void setPinHigh(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override void setOutputPinHigh(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override void setPinLow(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override void setOutputPinLow(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override void setPinAsInput(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override void setPinAsOutput(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override void setPinAsAnalogOutput(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override bool isPinHigh(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override bool isPinLow(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override bool isInputPinHigh(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override bool isInputPinLow(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override void togglePin(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override void toggleOutputPin(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            public override void togglePinTris(int pinId, int portId)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Write-only; assigning any value throws.
            /// </summary>
            public override bool directMode
            {
                set { throw new NotImplementedException(); }
            }
        }
        /// <summary>
        /// Clock backed by a Stopwatch that the field initializer starts, so elapsed time counts
        /// from construction until ResetTime restarts it.
        /// </summary>
        private class RealTime : Time
        {
            /// <summary>
            /// Replaces the Stopwatch with a newly started one, so every reading after this call
            /// counts from zero again.
            /// </summary>
            public void ResetTime()
            {
                _sw = Stopwatch.StartNew();
            }

            /// <summary>
            /// Elapsed seconds with their fraction, for example 1.25 after one and a quarter
            /// seconds.
            /// </summary>
            public double currentTime()
            {
                return _sw.Elapsed.TotalSeconds;
            }

            /// <summary>
            /// Scales seconds to microseconds and truncates toward zero, so 1.2345678 s gives
            /// 1234567.
            /// </summary>
            public long currentTimeMicros()
            {
                return (long) (_sw.Elapsed.TotalSeconds*1000000L);
            }

            /// <summary>
            /// Drops the fractional milliseconds, so an elapsed 2.9 ms reads as 2.
            /// </summary>
            public long currentTimeMillis()
            {
                return (long) (_sw.Elapsed.TotalMilliseconds);
            }

            /// <summary>
            /// The body is empty, so the given time is not added to any later reading; readings
            /// come only from the Stopwatch.
            /// </summary>
            public void consumeTime(double t)
            {
            }

            /// <summary>
            /// Blocks the calling thread for the timeout converted to whole milliseconds by integer
            /// division, so 2500 µs sleeps 2 ms and anything below 1000 µs becomes Sleep(0).
            /// </summary>
            public bool waitForTimeOut(long timeOutInMicros)
            {
                try
                {
                    // Any exception from Thread.Sleep is swallowed, and the method returns true
                    // whether or not the sleep completed.
                    Thread.Sleep((int) (timeOutInMicros/1000L));
                }
                catch (Exception)
                {
                }
                return true;
            }

            /// <summary>
            /// Always reports a timeout, regardless of markTime or of any elapsed time.
            /// </summary>
            public bool timedOut()
            {
                return true;
            }

            /// <summary>
            /// Both markTime overloads and notifyExitWait have empty bodies, so they record no mark
            /// and wake no waiter.
            /// </summary>
            public void markTime()
            {
            }

            public void markTime(long markFutureMicros)
            {
            }

            public void notifyExitWait()
            {
            }

            private Stopwatch _sw = Stopwatch.StartNew();
        }
    }
}
