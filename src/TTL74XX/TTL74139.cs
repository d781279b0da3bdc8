/*
 * Simulates two independent 2-to-4 decoders with active-low outputs in one 16-pin package.
 * wirePins fetches every pin. A half is enabled only when its enable pin and both address pins are
 * connected; wirePins then registers those pins as inputs and that half's four Y pins as outputs.
 * On each sweep, an enabled half computes a 4-bit pattern. Every output is high except the one
 * chosen by the address, or all are high while the enable pin is high. The pins are written only
 * when this pattern differs from the one last written.
 */
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace TTL74XX
{
    public class TTL74139 : TTL74XX
    {
        #region Constants
        /// <summary>
        /// The first half uses pins 1-7; the second half mirrors it on pins 15 down to 9.
        /// </summary>
        private const int E_1_PIN = 1;
        private const int A0_1_PIN = 2;
        private const int A1_1_PIN = 3;
        private const int Y0_1_PIN = 4;
        private const int Y1_1_PIN = 5;
        private const int Y2_1_PIN = 6;
        private const int Y3_1_PIN = 7;

        private const int E_2_PIN = 15;
        private const int A0_2_PIN = 14;
        private const int A1_2_PIN = 13;
        private const int Y0_2_PIN = 12;
        private const int Y1_2_PIN = 11;
        private const int Y2_2_PIN = 10;
        private const int Y3_2_PIN = 9;
        #endregion

        #region IOpenBELNONORVoltage Storage
        internal IOpenBELNONORVoltage E_1;
        internal IOpenBELNONORVoltage A0_1;
        internal IOpenBELNONORVoltage A1_1;
        internal IOpenBELNONORVoltage Y0_1;
        internal IOpenBELNONORVoltage Y1_1;
        internal IOpenBELNONORVoltage Y2_1;
        internal IOpenBELNONORVoltage Y3_1;
        
        internal IOpenBELNONORVoltage E_2;
        internal IOpenBELNONORVoltage A0_2;
        internal IOpenBELNONORVoltage A1_2;
        internal IOpenBELNONORVoltage Y0_2;
        internal IOpenBELNONORVoltage Y1_2;
        internal IOpenBELNONORVoltage Y2_2;
        internal IOpenBELNONORVoltage Y3_2;
        #endregion



        private IOpenBELNONORVoltage[] outputPins1;
        private IOpenBELNONORVoltage[] outputPins2;

        private bool is1Wired;
        private bool is2Wired;

        /// <summary>
        /// Last 4-bit pattern written for each half, kept so that unchanged sweeps skip the pin
        /// writes.
        /// </summary>
        int Y1_Previous;
        int Y2_Previous;

        public override int PinCount
        {
            get { return 16; }
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface,
            IopenBELNONORWiringErrors errors)
        {
            // Read in all pins
            E_1 = portInterface.getPin(E_1_PIN);
            A0_1 = portInterface.getPin(A0_1_PIN);
            A1_1 = portInterface.getPin(A1_1_PIN);
            Y0_1 = portInterface.getPin(Y0_1_PIN);
            Y1_1 = portInterface.getPin(Y1_1_PIN);
            Y2_1 = portInterface.getPin(Y2_1_PIN);
            Y3_1 = portInterface.getPin(Y3_1_PIN);

            E_2 = portInterface.getPin(E_2_PIN);
            A0_2 = portInterface.getPin(A0_2_PIN);
            A1_2 = portInterface.getPin(A1_2_PIN);
            Y0_2 = portInterface.getPin(Y0_2_PIN);
            Y1_2 = portInterface.getPin(Y1_2_PIN);
            Y2_2 = portInterface.getPin(Y2_2_PIN);
            Y3_2 = portInterface.getPin(Y3_2_PIN);

            // The outputs are not part of this check; a missing Y pin stays null, and setBit skips
            // it.
            is1Wired = !AnyNull(new IOpenBELNONORVoltage[] { E_1, A0_1, A1_1});
            if (is1Wired)
            {
                // -1 can never equal a pattern in 0..15, so the first sweep after wiring always
                // writes all four outputs.
                Y1_Previous = -1;
                registerInputs(new IOpenBELNONORVoltage[] { E_1, A0_1, A1_1});
                registerOutputs(new IOpenBELNONORVoltage[] { Y0_1, Y1_1, Y2_1, Y3_1 }, 1);
            }

            is2Wired = !AnyNull(new IOpenBELNONORVoltage[] { E_2, A0_2, A1_2});
            if (is2Wired)
            {
                Y2_Previous = -1;
                registerInputs(new IOpenBELNONORVoltage[] { E_2, A0_2, A1_2});
                registerOutputs(new IOpenBELNONORVoltage[] { Y0_2, Y1_2, Y2_2, Y3_2}, 1);
            }
        }

        /// Reads 2 input pins and returns a value from 0-3 representing the lower 2 bits for a demultiplexer with high outputs
        /// Nulls are substituted as logic 0's in order to prevent invalid simulations where the output is effectively 0
        private int readPins(IOpenBELNONORVoltage a0, IOpenBELNONORVoltage a1)
        {
            int val = 0;
            if (a0 != null && a0.isHigh()) val += 1;
            if (a1 != null && a1.isHigh()) val += 2;
            return val;
        }

        public override void sweepPins(double elapsedTime)
        {
            int y1 = 0;
            int y2 = 0;

            if (is1Wired)
            {
                if (E_1.isHigh())
                {
                    // Setting all four bits drives every output high, the deselected level,
                    // whatever the address pins are.
                    y1 = 15; //Turn off the outputs
                }
                else
                {
                    // Clears only the addressed bit. For example, A0 high and A1 low give index 1,
                    // 1 << 1 = 2, and 15 ^ 2 = 13 (binary 1101), so only Y1 goes low.
                    y1 = 15 ^ (1 << readPins(A0_1, A1_1));
                }

                if (y1 != Y1_Previous)
                {
                    // The masks are not shifted down to 0 or 1; this works because setBit treats
                    // any nonzero value as high.
                    setBit(Y0_1, y1 & 1);
                    setBit(Y1_1, y1 & 2);
                    setBit(Y2_1, y1 & 4);
                    setBit(Y3_1, y1 & 8);
                }
                Y1_Previous = y1;
            }
            if (is2Wired)
            {
                if (E_2.isHigh())
                {
                    y2 = 15; //Turn off the outputs
                }
                else
                {
                    // Same calculation as the first half, using this half's own pins and previous
                    // pattern.
                    y2 = 15 ^ (1 << readPins(A0_2, A1_2));
                }

                if (y2 != Y2_Previous)
                {
                    setBit(Y0_2, y2 & 1);
                    setBit(Y1_2, y2 & 2);
                    setBit(Y2_2, y2 & 4);
                    setBit(Y3_2, y2 & 8);
                }
                Y2_Previous = y2;
            }
        }
    }
}
