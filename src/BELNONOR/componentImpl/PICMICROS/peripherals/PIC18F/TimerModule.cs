using System.Linq;
using belnonor.componentImpl.PICMICROS.interruptControl;
using com.solvaria.openBELNONOR;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC18F
{
    /// <summary>
    /// A Base class for code that will eventually be shared with specific timer modules implementations.
    /// Timers that maintain internal state should derrive from this class and implementwhatever interface (ISFR)
    /// is required.
    /// </summary>
    abstract class TimerModule : Peripheral
    {

        protected bool myEnabled;
        protected InterruptBit myInterrupt;

        protected int reg_Period;

        protected CCPModule myComparatorListener;
        protected int myComparatorValue;

        public TimerModule(DeviceSim device, InterruptBit interrupt) : base(device)
        {
            myInterrupt = interrupt; 
        }

        /// <summary>
        /// The base method stores only the listener and ignores compareWith.
        /// </summary>
        virtual public void RegisterComparator(int compareWith, CCPModule listener)
        {
            myComparatorListener = listener;
        }

        public InterruptBit Interrupt
        {
            get
            {
                return myInterrupt;
            }
        }

        public int PeriodRegister
        {
            get
            {
                return reg_Period;
            }
            set
            {
                reg_Period = value;
            }
        }

        public override double getNextChange(double elapsedTime)
        {
            return .1;
        }

        public override void sweep(double elapsedTime)
        {
        }

        public override double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo)
        {
            return .1;
        }

        /// <summary>
        /// A prescale of 1 unless overridden. CCP PWM timing multiplies by this value.
        /// </summary>
        public virtual int PrescaleValue
        {
            get
            {
                return 1;
            }
        }


    }
}
