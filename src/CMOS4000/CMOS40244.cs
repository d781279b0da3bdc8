/*
 * Models a 20-pin part with eight non-inverting buffers in two groups of four, each group
 * controlled by its own enable input. While an enable is low, its group's outputs are registered
 * and each connected output copies its input's level. A high enable unregisters that group's
 * outputs and stops writing them. Registration is deferred to the first sweep that sees the enable
 * low and is tracked per group. A group whose enable pin is not connected is never registered or
 * driven.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS40244 : CMOS4K
    {
        /// <summary>
        /// Package pin numbers: E1 (pin 1) controls I1 to I4 into O1 to O4, and E2 (pin 19)
        /// controls I5 to I8 into O5 to O8.
        /// </summary>
        private const int CMOS40244_E1 = 1, CMOS40244_E2 = 19, CMOS40244_I1=2, CMOS40244_I2=4, CMOS40244_I3=6, CMOS40244_I4=8, CMOS40244_I5=11, CMOS40244_I6=13, CMOS40244_I7=15, CMOS40244_I8=17, CMOS40244_O1=18, CMOS40244_O2=16, CMOS40244_O3=14, CMOS40244_O4=12, CMOS40244_O5=9, CMOS40244_O6=7, CMOS40244_O7=5, CMOS40244_O8=3;



        internal IOpenBELNONORVoltage E1, E2, I1, I2, I3, I4, I5, I6, I7, I8, O1, O2, O3, O4, O5, O6, O7, O8;

        /// <summary>
        /// These flags are true while a group's outputs are registered. They make sure each
        /// registration or release happens once per change of the enable level rather than on every
        /// sweep.
        /// </summary>
        private bool isARegistered, isBRegistered;

        
        
        public CMOS40244(IVBBApp solutionInfo)
            : base(solutionInfo, "40244")
        {

        }
        public override int PinCount
        {
            get { return 20; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            E1 = portInterface.getPin(CMOS40244_E1);
            E2 = portInterface.getPin(CMOS40244_E2);
            I1 = portInterface.getPin(CMOS40244_I1);
            I2 = portInterface.getPin(CMOS40244_I2);
            I3 = portInterface.getPin(CMOS40244_I3);
            I4 = portInterface.getPin(CMOS40244_I4);
            I5 = portInterface.getPin(CMOS40244_I5);
            I6 = portInterface.getPin(CMOS40244_I6);
            I7 = portInterface.getPin(CMOS40244_I7);
            I8 = portInterface.getPin(CMOS40244_I8);
            O1 = portInterface.getPin(CMOS40244_O1);
            O2 = portInterface.getPin(CMOS40244_O2);
            O3 = portInterface.getPin(CMOS40244_O3);
            O4 = portInterface.getPin(CMOS40244_O4);
            O5 = portInterface.getPin(CMOS40244_O5);
            O6 = portInterface.getPin(CMOS40244_O6);
            O7 = portInterface.getPin(CMOS40244_O7);
            O8 = portInterface.getPin(CMOS40244_O8);

            // Outputs are deliberately absent here; sweepPins registers them once their enable is
            // low.
            registerInputs(I1, I2, I3, I4, I5, I6, I7, I8, E1, E2);
        }

        public override void sweepPins(double elapsedTime)
        {
            if (E1 != null)
            {
                // On a high enable, the group's outputs are released once, and nothing is written
                // until the enable goes low again.
                if (E1.isHigh())
                {
                    if (this.isARegistered)
                    {
                        unRegisterOutputs(O1, O2, O3, O4);
                        this.isARegistered = false;
                    }
                }
                else
                {
                    // Registering before writing means the outputs are already registered when
                    // they are first driven on this sweep.
                    if (!this.isARegistered)
                    {
                        registerOutputs(0, O1, O2, O3, O4);
                        this.isARegistered = true;
                    }

                    // A straight copy of each input level, done only when both pins of that buffer
                    // are connected; a high input gives a high output.
                    if (I1 != null && O1 != null)  O1.BooleanVoltage = I1.BooleanVoltage;
                    if (I2 != null && O2 != null)   O2.BooleanVoltage = I2.BooleanVoltage;
                    if (I3 != null && O3 != null)   O3.BooleanVoltage = I3.BooleanVoltage;
                    if (I4 != null && O4 != null) O4.BooleanVoltage = I4.BooleanVoltage;
                }
            }

            if (E2 != null)
            {
                // The second group follows the same release and register cycle, driven by E2.
                if (E2.isHigh())
                {
                    if (this.isBRegistered)
                    {
                        unRegisterOutputs(O5, O6, O7, O8);
                        this.isBRegistered = false;
                    }
                }
                else
                {
                    if (!this.isBRegistered)
                    {
                        registerOutputs(0, O5, O6, O7, O8);
                        this.isBRegistered = true;
                    }

                    // Output pins O5 to O8 follow inputs I5 to I8 under the same null checks.
                    if (I5 != null && O5 != null)   O5.BooleanVoltage = I5.BooleanVoltage;
                    if (I6 != null && O6 != null)   O6.BooleanVoltage = I6.BooleanVoltage;
                    if (I7 != null && O7 != null)   O7.BooleanVoltage = I7.BooleanVoltage;
                    if (I8 != null && O8 != null) O8.BooleanVoltage = I8.BooleanVoltage;
                }
            }
        }
    }
}
