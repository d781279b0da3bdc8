/*
 * Emulates an A/D converter register set. An ADCON1 write chooses the result justification, the
 * voltage references and the masks for port A and port E reads. An ADCON0 write with bit 2 set
 * computes the 10-bit result immediately into ADRESH:ADRESL and starts a timed busy period. Each
 * clock call shortens that period by the time step while ADON is set. Once the period falls below
 * zero, clock clears the busy flag and calls the ADC interrupt on the InterruptLogic given to
 * constructor. The port override methods return zero until ADCON1 has been written.
 */
using System;
using com.solvaria.interfaces;
using belnonor.componentImpl.PICMICROS.interruptControl;

namespace belnonor.componentImpl.PICMICROS
{
    class picADC_877
    {
        /// <summary>
        /// Positions in the voltage array passed to setADCON0: entry 3 is the positive reference
        /// and entry 2 the negative one, so the array must hold at least four entries whenever the
        /// chosen channel entry is non-null.
        /// </summary>
        private const short VREF_POS = 3;
        private const short VREF_NEG = 2;
        /// <summary>
        /// Assigned by constructor and used by clock when the busy period ends; it must be assigned
        /// before that happens.
        /// </summary>
        InterruptLogic myInterruptLogic;

        /// <summary>
        /// Step that clock subtracts on each call; setupConversion also multiplies it into
        /// myADCTime, so changing it mid-conversion changes the rate but not the stored total.
        /// </summary>
        private double myTimeStep = 0;
        private int myOSCMode;
        /// <summary>
        /// Time left in the current conversion, decreased only by clock while both myADON and
        /// myGODONE hold.
        /// </summary>
        private double myADCTime;

        //ADCON regs
        private bool myADFMRightJustified;
        private bool myUseVREFNeg;
        private bool myUseVREFPos;
        /// <summary>
        /// Shown as bit 2 of ADCON0; set when a conversion starts and cleared by clock when it
        /// ends.
        /// </summary>
        private bool myGODONE;
        private bool myADON;
        private int myADCON0;
        private int myADCON1;
        private int myADRESH;
        private int myADRESL;
        /// <summary>
        /// Masks applied by portAOverride and portEOverride; both are 0 until the first ADCON1
        /// write sets them.
        /// </summary>
        private int myPortAInputMask;
        private int myPortEInputMask;

        public int portAOverride(int portA)
        {
            // Keeps only the port A bits in the current mask; under setting 0xE (mask 0x3E) an
            // input of 0xFF becomes 0x3E.
            return portA & myPortAInputMask;
        }

        public int portEOverride(int portE)
        {
            return portE & myPortEInputMask;
        }

        public void constructor(ref InterruptLogic interrupt)
        {
            myInterruptLogic = interrupt;
        }
        public int ADRESH
        {
            get
            {
                return myADRESH;
            }
            set
            {
                myADRESH = value;
            }
        }



        public int ADRESL
        {
            get
            {
                return myADRESL;
            }
            set
            {
                myADRESL = value;
            }
        }



        public int ADCON0
        {
            get
            {
                // Rebuilds bit 2 from myGODONE instead of the stored write, so a poll of bit 2
                // sees it drop once clock ends the busy period.
                if (myGODONE) return picNumeric.setBit(myADCON0, 2); else return picNumeric.clrBit(myADCON0, 2);
            }
        }

        public int ADCON1
        {
            get
            {
                return myADCON1;
            }
            set
            {
                myADCON1 = value;
                // Bit 7 picks right justification; only the low nibble selects the case, so bits 4
                // to 6 are ignored. Example: 0x81 gives right justification, the external positive
                // reference, port A mask 0x10 and port E mask 0x0.
                myADFMRightJustified = picNumeric.testBit(value, 7);
                // Both reference flags are cleared first, so only a setting that names an external
                // reference turns it on.
                myUseVREFPos = false;
                myUseVREFNeg = false;
                switch (value & 0xf)
                {

                    case 0x0:
                        myPortAInputMask = 0x10;
                        myPortEInputMask = 0x0;
                        break;

                    case 0x1:
                        myUseVREFPos = true;
                        myPortAInputMask = 0x10;
                        myPortEInputMask = 0x0;
                        break;

                    case 0x2:
                        myPortAInputMask = 0x10;
                        myPortEInputMask = 0xff;
                        break;

                    case 0x3:
                        myUseVREFPos = true;
                        myPortAInputMask = 0x10;
                        myPortEInputMask = 0xff;
                        break;

                    case 0x4:
                        myUseVREFPos = false;
                        myPortAInputMask = 0x34;
                        myPortEInputMask = 0xff;
                        break;

                    case 0x5:
                        myUseVREFPos = true;
                        myPortAInputMask = 0x34;
                        myPortEInputMask = 0xff;
                        break;

                    // Settings 0x6 and 0x7 pass all port A and port E bits and use no external
                    // reference.
                    case 0x6:
                    case 0x7:
                        myPortAInputMask = 0xff;
                        myPortEInputMask = 0xff;
                        break;

                    case 0x8:
                        myUseVREFPos = true;
                        myUseVREFNeg = true;
                        myPortAInputMask = 0x10;
                        myPortEInputMask = 0x0;
                        break;

                    case 0x9:
                        myPortAInputMask = 0x10;
                        myPortEInputMask = 0x6;
                        break;

                    case 0xa:
                        myUseVREFPos = true;
                        myPortAInputMask = 0x10;
                        myPortEInputMask = 0x6;
                        break;

                    case 0xb:
                        myUseVREFPos = true;
                        myUseVREFNeg = true;
                        myPortAInputMask = 0x10;
                        myPortEInputMask = 0x6;
                        break;

                    case 0xc:
                        myUseVREFPos = true;
                        myUseVREFNeg = true;
                        myPortAInputMask = 0x10;
                        myPortEInputMask = 0x7;
                        break;

                    case 0xd:
                        myUseVREFPos = true;
                        myUseVREFNeg = true;
                        myPortAInputMask = 0x30;
                        myPortEInputMask = 0x7;
                        break;

                    case 0xe:
                        myPortAInputMask = 0x3e;
                        myPortEInputMask = 0x7;
                        break;

                    case 0xf:
                        myUseVREFPos = true;
                        myUseVREFNeg = true;
                        myPortAInputMask = 0x32;
                        myPortEInputMask = 0x7;
                        break;
                }
            }
        }


        public void timestep(double tstep)
        {
            // Set this before writing ADCON0, because setupConversion scales it into the busy
            // period at that moment.
            myTimeStep = tstep;
        }

        public void clock()
        {

            // While ADON is clear, a pending conversion stays frozen with GODONE still shown as
            // set.
            if (myADON)
            {
                if (myGODONE)
                {
                    myADCTime -= myTimeStep;
                    // Because the test is strictly below zero, mode 0 starts at 6 steps and the
                    // interrupt fires on roughly the seventh call.
                    if (myADCTime < (double)0)
                    {
                        myGODONE = false;
                        myInterruptLogic.doADCInterrupt();
                    }
                }


            }
        }

        private void setupConversion()
        {
            //setup the start time

            myGODONE = true;

            // Modes 0, 1 and 2 give 6, 24 and 96 time steps. Mode 3 gives a fixed 4.8e-05
            // independent of the step. Any other value keeps the previous myADCTime.
            switch (myOSCMode)
            {
                case 0x0:
                    myADCTime = 6 * myTimeStep;
                    break;
                case 0x1:
                    myADCTime = 24 * myTimeStep;
                    break;
                case 0x2:
                    myADCTime = 96 * myTimeStep;
                    break;
                case 0x3:
                    myADCTime = 4.8e-05;
                    break;
            }


        }

        /// <summary>
        /// Maps a voltage onto 0..1023, clamping outside the range set by max and min, then splits
        /// the code by justification. Math.Round rounds halves to even, so with min 0 and max 1 an
        /// input of 0.5 gives 511.5, which rounds to 512.
        /// </summary>
        private void doConversion(double ADC, double max, double min)
        {
            double _Voltage = ADC;
            int d;
            if (_Voltage > max)
            {
                d = 1023;
            }
            else if (_Voltage < min)
            {
                d = 0;
            }
            else
            {
                // Scales by max minus min: with min 1 and max 5, an input of 3
                // gives round(1023*2/4) = 512.
                d = Convert.ToInt32(Math.Round(1023 * (ADC - min) / (max - min)));
            }

            // With d=770, right justification gives ADRESH 3 and ADRESL 2. Left justification
            // gives ADRESH 192 and ADRESL 128, because the low two bits (2) are shifted to the top
            // of ADRESL by multiplying by 64.
            if (myADFMRightJustified)
            {
                myADRESH = d / 256;
                myADRESL = d & 0xff;
            }
            else
            {
                myADRESH = d / 4;
                myADRESL = (short)(d & 3) * 64;
            }
        }


        private double getVPOS(IOpenBELNONORVoltage vrefpos)
        {
            // Without the external positive reference the upper limit is 1, so any input above 1
            // reads as 1023; the array entry's Voltage is read only when the flag is set.
            return (myUseVREFPos == true) ? vrefpos.Voltage : 1;
        }

        private double getVNEG(IOpenBELNONORVoltage vrefneg)
        {
            // Without the external negative reference the lower limit is 0.
            return (myUseVREFNeg == true) ? vrefneg.Voltage : 0;
        }

        public void setADCON0(
            int RegVal,
            ref IOpenBELNONORVoltage[] myADC)
        {
            myADCON0 = RegVal; //special case for GODONE!

            // For a byte value, dividing by 64 leaves bits 7 and 6: 0xC5 gives mode 3.
            myOSCMode = RegVal / 64; // 0 - 3

            // Bits 5 to 3 give the channel: 0xC5 & 0x38 is 0, which gives channel 0.
            int _Channel = (RegVal & 0b111000) / 8;

            // Bit 2 starts a conversion. The busy period is armed, and the result is written
            // immediately if the channel entry is non-null; a null entry still arms the period but
            // keeps the old ADRESH:ADRESL.
            if (picNumeric.testBit(RegVal, 2))
            {
                setupConversion();
                if (myADC[_Channel] != null)
                {
                    doConversion(
                    myADC[_Channel].Voltage, // as doubles
                    getVPOS(myADC[VREF_POS]),
                    getVNEG(myADC[VREF_NEG]));

                }
            }

            // Set last, so a single write with both bit 2 and bit 0 starts a conversion that clock
            // then counts down.
            myADON = picNumeric.testBit(RegVal, 0);
        }



    }
}
