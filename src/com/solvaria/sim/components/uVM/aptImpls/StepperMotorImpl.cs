/*
 * Forwards stepper-motor calls to the controller held in the static stepImpl field, so every
 * instance shares the same target. Until that field is set, getPosition and lockCount return 0 and
 * the other calls do nothing.
 */
using System.Windows.Forms;
using com.lornedex.apt;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Runtime.InteropServices;


namespace com.solvaria.sim.components.uVM.aptImpls
{
    [ComVisible(true)]
    public class StepperMotorImpl: StepperMotorController
    {
       
        /// <summary>
        /// Shared by every instance; assigning it redirects all existing wrappers at once.
        /// </summary>
        public static StepperMotorController stepImpl;

        public virtual long getPosition()
        {
            if (stepImpl != null)
            {
                return stepImpl.getPosition();
            }
            else
                return 0;
        }

        public virtual void stepResponse(int stepsPerSecond, sbyte directionPort)
        {
            if (stepImpl != null)
            { 
                stepImpl.stepResponse(stepsPerSecond, directionPort);
            }
        }

        /// <summary>
        /// Does nothing, even when stepImpl is set.
        /// </summary>
        public virtual void stepLinear(int steps, int stepsPerSecond)
        {
        }

        public virtual int lockCount()
        {
            if (stepImpl != null)
            {
                return stepImpl.lockCount();
            }
            else
                return 0;

        }
        public virtual void start()
        {
            if (stepImpl != null)
            {
                stepImpl.start();
            }
        }

        public virtual void stop()
        {
            if (stepImpl != null)
            {
                stepImpl.stop();
            }
        }
        


    }
}
