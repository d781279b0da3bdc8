/*
 * Provides two small special function register handlers for PIC18 devices. CCPTMRModule keeps one
 * CCPTMRS register and, for module 0, uses its two low bits to choose which pair of timers is
 * passed to CCP[1]. OSCCONModule claims three oscillator addresses, returns a fixed value for one
 * of them, and ignores all writes.
 */
using belnonor.componentImpl.PICMICROS.interruptControl;


namespace belnonor.componentImpl.PICMICROS.peripherals.PIC18F
{
    internal class CCPTMRModule : ISFR
    {

        private int moduleId;
        private TimerModule[] timers;
        private CCPModule[] CCP;
        private int regAddress;
        private int regValue;

        public CCPTMRModule(DeviceSim device, int moduleId, TimerModule[] timers, CCPModule[] CCP)
        {
            this.moduleId = moduleId;
            this.timers = timers;
            this.CCP = CCP;
            // The address comes from the device's named-register lookup; write(0, 0) then applies
            // the value-0 timer choice during construction.
            if (moduleId == 0)
            {
                regAddress = device["CCPTMRS0"];
                write(0, 0);
            }
            else
            {
                regAddress = device["CCPTMRS1"];
                write(0, 0);
            }
        }

        public int[] getRegisterAddresses()
        {
            return new int[] { regAddress };
        }

        public int read(int address)
        {
            // The address is ignored because this handler answers for one register only.
            return this.regValue;
        }

        public void write(int address, int value)
        {
            this.regValue = value;
            if (this.moduleId == 0)
            {
                // Value 0 passes timers[2] and timers[1], 1 passes timers[4] and timers[1], and 2
                // passes timers[6] and timers[5]; 3 changes nothing. Module 1 only stores its
                // value. For case 2, timers must hold at least seven entries.
                switch (regValue & 0x3)
                {
                    case 0:
                        {
                            if ((CCP[1] != null))
                                CCP[1].AssignPWMCaptureTimers((ISFR)timers[2], (ISFR)timers[1]);
                            break;
                        }

                    case 1:
                        {
                            if ((CCP[1] != null))
                                CCP[1].AssignPWMCaptureTimers((ISFR)timers[4], (ISFR)timers[1]);
                            break;
                        }

                    case 2:
                        {
                            if ((CCP[1] != null))
                                CCP[1].AssignPWMCaptureTimers((ISFR)timers[6], (ISFR)timers[5]);
                            break;
                        }
                }
            }
        }

    }

    internal class OSCCONModule : ISFR
    {

        public OSCCONModule()
        {
        }

        public int[] getRegisterAddresses()
        {
            return new int[] { 0xFD3, 0xFD2, 0xF9B };
        }

        public int read(int address)
        {
            // Reads of 0xFD2 and 0xF9B return 0.
            int returnValue = 0;
            switch (address)
            {
                case 0xFD3:
                    {
                        // OSCCON
                        returnValue = 4; // osc is 4 mHz

                        break;
                    }
            }
            return returnValue;
        }

        public void write(int address, int value)
        {
            // Writes to every claimed address are accepted and discarded.
            switch (address)
            {
                case 0xFD3:
                    {
                        // OSCCON
                        break;
                    }
            }
        }
    }
}
