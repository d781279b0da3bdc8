/*
 * Simulates an 8-bit serial-in shift register with a separate output latch and switchable outputs.
 * wirePins fetches all pins. When the reset, both clock, output-enable and data pins exist, it
 * registers them as inputs and keeps the nine Q pins in one array without registering them. Each
 * sweep handles reset, the latch clock and the shift clock in that fixed order. While OE is low,
 * the sweep turns the Q pins into outputs and rewrites them whenever something changed; while OE
 * is high, it hands them back as inputs.
 */
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace TTL74XX
{
    public class TTL74595 : TTL74XX
    {
        #region Constants
        private const int Q1_PIN = 01;
        private const int Q2_PIN = 02;
        private const int Q3_PIN = 03;
        private const int Q4_PIN = 04;
        private const int Q5_PIN = 05;
        private const int Q6_PIN = 06;
        private const int Q7_PIN = 07;
        private const int Q7R_PIN = 09;
        private const int MR_PIN = 10;
        private const int SH_CP_PIN = 11;
        private const int ST_CP_PIN = 12;
        private const int OE_PIN = 13;
        private const int DS_PIN = 14;
        private const int Q0_PIN = 15;
        #endregion

        #region IOpenBELNONORVoltage Storage
        internal IOpenBELNONORVoltage Q0;
        internal IOpenBELNONORVoltage Q1;
        internal IOpenBELNONORVoltage Q2;
        internal IOpenBELNONORVoltage Q3;
        internal IOpenBELNONORVoltage Q4;
        internal IOpenBELNONORVoltage Q5;
        internal IOpenBELNONORVoltage Q6;
        internal IOpenBELNONORVoltage Q7;
        internal IOpenBELNONORVoltage Q7R;
        internal IOpenBELNONORVoltage MR;
        internal IOpenBELNONORVoltage SH;
        internal IOpenBELNONORVoltage ST;
        internal IOpenBELNONORVoltage OE;
        internal IOpenBELNONORVoltage DS;
        #endregion

        private bool isWired;
        /// <summary>
        /// True while outputPins are registered as outputs; this guards the register/unregister
        /// swap so it happens once per OE change.
        /// </summary>
        private bool stateOutputsOn;
        private bool stateEnabled;
        private IOpenBELNONORVoltage[] outputPins;
        private int shiftRegister;
        /// <summary>
        /// Copy of shiftRegister taken on the latest ST rising edge; Q0-Q7 are driven from it.
        /// </summary>
        private int latchRegister;

        public override int PinCount
        {
            get { return 16; }
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface,
            IopenBELNONORWiringErrors errors)
        {
            // Read in all pins
            Q0 = portInterface.getPin(Q0_PIN);
            Q1 = portInterface.getPin(Q1_PIN);
            Q2 = portInterface.getPin(Q2_PIN);
            Q3 = portInterface.getPin(Q3_PIN);
            Q4 = portInterface.getPin(Q4_PIN);
            Q5 = portInterface.getPin(Q5_PIN);
            Q6 = portInterface.getPin(Q6_PIN);
            Q7 = portInterface.getPin(Q7_PIN);
            Q7R = portInterface.getPin(Q7R_PIN);
            MR = portInterface.getPin(MR_PIN);
            SH = portInterface.getPin(SH_CP_PIN);
            ST = portInterface.getPin(ST_CP_PIN);
            OE = portInterface.getPin(OE_PIN);
            DS = portInterface.getPin(DS_PIN);

            // Only the five control and data inputs are required; Q pins may be null because
            // setBit ignores null pins.
            isWired = !AnyNull(new IOpenBELNONORVoltage[] { MR, SH, ST, OE, DS });
            if (isWired)
            {
                // Q pins start unregistered and undriven; the first sweep with OE low switches
                // them to outputs.
                stateOutputsOn = false;
                
                // Register DS, MR, ST, SH, OE as inputs
                registerInputs(new IOpenBELNONORVoltage[] { MR, SH, ST, OE, DS });

                // Store only the outputs
                outputPins = new IOpenBELNONORVoltage[] {Q0, Q1, Q2, Q3, Q4, Q5, Q6, Q7, Q7R};
            }
        }

        public override void sweepPins(double elapsedTime)
        {
            bool needsUpdate = false;
            if(isWired)
            {
                // Runs before the clock checks, so a shift edge in the same sweep shifts into the
                // cleared register, leaving 0 or 1 from DS. needsUpdate is set on every sweep
                // while MR stays low, and the latch is not cleared.
                if (MR.isLow()) { shiftRegister = 0x00; needsUpdate = true; }
                // Checked before the shift edge, so when both clocks rise in one sweep, the latch
                // captures the value from before this shift.
                if (ST.RisingEdge)
                {
                    latchRegister = shiftRegister;
                    needsUpdate = true;
                }
                if (SH.RisingEdge)
                {
                    // The register is never masked, so older bits keep moving above bit 7; only
                    // bits 0-7 are ever read.
                    shiftRegister = shiftRegister << 1;
                    // For example, 0b101 with DS high on a rising edge becomes 0b1010 and then
                    // 0b1011.
                    if (DS.isHigh()) shiftRegister = shiftRegister + 1;
                    needsUpdate = true;
                }
                if (OE.isLow())
                {
                    // When low, outputs go into an active state (registered as output pins)
                    if(!stateOutputsOn)
                    {
                        // Runs once when OE goes low, guarded by stateOutputsOn, and moves the Q
                        // pins from the input list to outputs.
                        unRegisterInputs(outputPins);
                        registerOutputs(outputPins, 0);
                        stateOutputsOn = true;
                        // Forces a write on this sweep so the pins show the current latch
                        // immediately, even without a clock edge.
                        needsUpdate = true;
                    }

                    // Setup pins according to the state of the output register (only on a ST Rising Edge)
                    if (needsUpdate)
                    {
                        // Each bit is shifted down to 0 or 1 before setBit. For example, latch
                        // 0xA5 (10100101) sets Q0, Q2, Q5 and Q7 high and the rest low.
                        setBit(Q0, (latchRegister & (1 << 0)));
                        setBit(Q1, (latchRegister & (1 << 1)) >> 1);
                        setBit(Q2, (latchRegister & (1 << 2)) >> 2);
                        setBit(Q3, (latchRegister & (1 << 3)) >> 3);
                        setBit(Q4, (latchRegister & (1 << 4)) >> 4);
                        setBit(Q5, (latchRegister & (1 << 5)) >> 5);
                        setBit(Q6, (latchRegister & (1 << 6)) >> 6);
                        setBit(Q7, (latchRegister & (1 << 7)) >> 7);
                        // Q7R is taken from bit 7 of the shift register, not from the latch, so it
                        // follows the shift clock.
                        setBit(Q7R, (shiftRegister & (1 << 7)) >> 7);
                    }
                }
                else
                {
                    // When high, outputs are in a high impedeance state (register as input pins)
                    if(stateOutputsOn)
                    {
                        // Reverses the switch above once when OE goes high. The latch and shift
                        // register keep their values, so the next OE low shows them again.
                        unRegisterOutputs(outputPins);
                        registerInputs(outputPins);
                        stateOutputsOn = false;
                    }
                }
            } //isWired
        } //sweepPins
    }
}
