/*
 * Models four switches, each joining a Y pin to a Z pin while its E pin is high. DoWirePins
 * fetches the twelve pins, registers the E and Y pins as inputs, and marks a switch usable only
 * when its E, Y and Z pins are all connected. sweepPins reacts to edges on E: it makes the join on
 * a rising edge and breaks it on a falling edge. step re-makes the join for every usable switch
 * whose E is currently high. Every makeJoin and breakJoin call passes this component as the second
 * argument.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4016 : CMOS4K
    {
        internal IOpenBELNONORVoltage E0;
        internal IOpenBELNONORVoltage E1;
        internal IOpenBELNONORVoltage E2;
        internal IOpenBELNONORVoltage E3;
        internal IOpenBELNONORVoltage Y0;
        internal IOpenBELNONORVoltage Y1;
        internal IOpenBELNONORVoltage Y2;
        internal IOpenBELNONORVoltage Y3;
        internal IOpenBELNONORVoltage Z0;
        internal IOpenBELNONORVoltage Z1;
        internal IOpenBELNONORVoltage Z2;
        internal IOpenBELNONORVoltage Z3;


        // pin definitions
        private const int CMOS4016_E0 = 16 - 3;
        private const int CMOS4016_Y0 = 1;
        private const int CMOS4016_E1 = 5;
        private const int CMOS4016_Y1 = 4;
        private const int CMOS4016_E2 = 6;
        private const int CMOS4016_Y2 = 8;
        private const int CMOS4016_E3 = 16 - 4;
        private const int CMOS4016_Y3 = 16 - 5;
        private const int CMOS4016_Z0 = 2;
        private const int CMOS4016_Z1 = 3;
        private const int CMOS4016_Z2 = 9;
        private const int CMOS4016_Z3 = 16 - 6;

        /// <summary>
        /// One flag per switch, set only in DoWirePins; while a flag is false, neither sweepPins
        /// nor step touches that switch, so calls made before wiring do nothing.
        /// </summary>
        internal bool is0AWired;
        internal bool is1AWired;
        internal bool is2AWired;
        internal bool is3AWired;

        public CMOS4016(IVBBApp solutionInfo)
            : base(solutionInfo, "4016")
        {
        }
        public override int PinCount
        {
            get { return 14; }
        }
        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            E0 = portInterface.getPin(CMOS4016_E0);
            E1 = portInterface.getPin(CMOS4016_E1);
            E2 = portInterface.getPin(CMOS4016_E2);
            E3 = portInterface.getPin(CMOS4016_E3);
            Y0 = portInterface.getPin(CMOS4016_Y0);
            Y1 = portInterface.getPin(CMOS4016_Y1);
            Y2 = portInterface.getPin(CMOS4016_Y2);
            Y3 = portInterface.getPin(CMOS4016_Y3);
            Z0 = portInterface.getPin(CMOS4016_Z0);
            Z1 = portInterface.getPin(CMOS4016_Z1);
            Z2 = portInterface.getPin(CMOS4016_Z2);
            Z3 = portInterface.getPin(CMOS4016_Z3);

            registerInputs( E0, E1, E2, E3, Y0, Y1, Y2 ,Y3);

            is0AWired = ((E0 != null) && (Y0 != null) && (Z0 != null));
            is1AWired = ((E1 != null) && (Y1 != null) && (Z1 != null));
            is2AWired = ((E2 != null) && (Y2 != null) && (Z2 != null));
            is3AWired = ((E3 != null) && (Y3 != null) && (Z3 != null));
        }
        public override void sweepPins(double elapsedTime)
        {
            if (is0AWired)
            {
                // The rising edge is tested first, so if a sweep reported both RisingEdge and
                // FallingEdge, only the join would be made.
                if (E0.RisingEdge)
                    Y0.makeJoin(Z0,this);
                else
                    if (E0.FallingEdge)
                    Y0.breakJoin(Z0,this);
            }
            if (is1AWired)
            {
                if (E1.RisingEdge)
                    Y1.makeJoin(Z1, this);
                else
                    if (E1.FallingEdge)
                        Y1.breakJoin(Z1, this);

            }
            if (is2AWired)
            {
                if (E2.RisingEdge)
                    Y2.makeJoin(Z2, this);
                else
                    if (E2.FallingEdge)
                        Y2.breakJoin(Z2, this);
            }
            if (is3AWired)
            {
                if (E3.RisingEdge)
                    Y3.makeJoin(Z3, this);
                else
                    if (E3.FallingEdge)
                        Y3.breakJoin(Z3, this);
            }
        }

        /// <summary>
        /// Unlike sweepPins, this ignores edges and reads only the current level of each E pin, so
        /// a switch whose E is already high gets its join without needing an edge; this method
        /// never breaks a join.
        /// </summary>
        public override double step(double timeStep, IopenBELNONORStepInfo info)
        {
            if (is0AWired)
            {
                if (E0.isHigh())
                    Y0.makeJoin(Z0, this);
            }
            if (is1AWired)
            {
                if (E1.isHigh())
                    Y1.makeJoin(Z1, this);
            }
            if (is2AWired)
            {
                if (E2.isHigh())
                    Y2.makeJoin(Z2, this);
            }
            if (is3AWired)
            {
                if (E3.isHigh())
                    Y3.makeJoin(Z3, this);
            }

            // notifyNeverChanges is called on every step whatever the switch states are, and the
            // method always returns 0.
            info.notifyNeverChanges();
            return 0;
        }

    }

}
