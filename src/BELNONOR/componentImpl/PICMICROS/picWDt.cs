
/*
 * Models a watchdog countdown in seconds. clear reloads it to 18 ms times the scaler. TimedOut
 * subtracts each elapsed step and reports true once the count drops below zero. setOptions and
 * timestep both reload it.
 */
namespace belnonor.componentImpl.PICMICROS
{
    class picWDt
    {
        // Constants - invariant
        private const short RC_TIMEOUT = 18; // default timeout of 18ms

        // The current timeout in seconds
        double myTimeOutAt;
        double myTimeStep;
        int myScalor;

        public picWDt()
        {
            myScalor = 1;
        }
        public void clear()
        {
            myTimeOutAt = myScalor * (RC_TIMEOUT / 1000.0);
        }

        public bool TimedOut(double elapsedTime)
        {
            myTimeOutAt -= elapsedTime;
            return myTimeOutAt < 0.0;
        }

        public void setOptions(int optionRegister)
        {
            if (picNumeric.testBit(optionRegister, 0x3))
            {
                // With bit 3 set, bits 2 to 0 choose a power of two. Example: option 0x0D gives
                // 2^5 = 32, which is a timeout of 32 * 0.018 = 0.576 s.
                myScalor = (int)System.Math.Round(System.Math.Pow(2.0, System.Convert.ToDouble(optionRegister & 0x7)));
            }
            else
            {
                myScalor = 1;
            }
            clear();
        }


        public void timestep(double t)
        {
            myTimeStep = t;
            clear(); // You must reset the clock after each time thing
        }
    }
}
