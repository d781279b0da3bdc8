/*
 * Simulates an eight-input data selector with a single output. DoWirePins fetches the pins and
 * registers the inputs. sweepPins, called each simulation step, first handles EO, which withdraws
 * the output as a voltage source so that it floats. It then either forces the output low when E is
 * high or copies the input picked by the binary value on S0, S1 and S2. The isRegistered flag
 * carries the output registration state from one sweep to the next, so registration and withdrawal
 * each happen once per EO change.
 */
namespace CMOS4000 {
	// 4512 contains of 8 input channels and one common output.
    // An input is connected to the output bsaed on the binary
    //  value found on the S0, S1 and S2 inputs.
    using com.solvaria.interfaces;

    public class CMOS4512 : CMOS4K {

        private const int CMOS4512_I0 = 1;
        private const int CMOS4512_I1 = 2;
        private const int CMOS4512_I2 = 3;
        private const int CMOS4512_I3 = 4;
        private const int CMOS4512_I4 = 5;
        private const int CMOS4512_I5 = 6;
        private const int CMOS4512_I6 = 7;
        private const int CMOS4512_I7 = 9;
        private const int CMOS4512_S0 = 11;
        private const int CMOS4512_S1 = 12;
        private const int CMOS4512_S2 = 13;
        private const int CMOS4512_E = 10;
        private const int CMOS4512_EO = 15;
        private const int CMOS4512_O = 14;

        internal IOpenBELNONORVoltage I0 = null;
        internal IOpenBELNONORVoltage I1 = null;
        internal IOpenBELNONORVoltage I2 = null;
        internal IOpenBELNONORVoltage I3 = null;
        internal IOpenBELNONORVoltage I4 = null;
        internal IOpenBELNONORVoltage I5 = null;
        internal IOpenBELNONORVoltage I6 = null;
        internal IOpenBELNONORVoltage I7 = null;
        internal IOpenBELNONORVoltage S0 = null;
        internal IOpenBELNONORVoltage S1 = null;
        internal IOpenBELNONORVoltage S2 = null;
        internal IOpenBELNONORVoltage E = null;
        internal IOpenBELNONORVoltage EO = null;
        internal IOpenBELNONORVoltage O = null;

        internal IOpenBELNONORVoltage connectedTo = null;

        internal bool isWired = false;
        internal bool isRegistered = false;

        internal int address = -1;

        public CMOS4512(IVBBApp solutionInfo) : base(solutionInfo, "4512") {
            return ;
        }

        public override int PinCount {
            get {
                return 16;
            }
        }


        public override void  DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
            // let's see what pins we have
            I0 = portInterface.getPin(CMOS4512_I0);
            I1 = portInterface.getPin(CMOS4512_I1);
            I2 = portInterface.getPin(CMOS4512_I2);
            I3 = portInterface.getPin(CMOS4512_I3);
            I4 = portInterface.getPin(CMOS4512_I4);
            I5 = portInterface.getPin(CMOS4512_I5);
            I6 = portInterface.getPin(CMOS4512_I6);
            I7 = portInterface.getPin(CMOS4512_I7);
            S0 = portInterface.getPin(CMOS4512_S0);
            S1 = portInterface.getPin(CMOS4512_S1);
            S2 = portInterface.getPin(CMOS4512_S2);
            E = portInterface.getPin(CMOS4512_E);
            EO = portInterface.getPin(CMOS4512_EO);
            O = portInterface.getPin(CMOS4512_O);

            registerInputs(new IOpenBELNONORVoltage[]{I0, I1, I2, I3, I4, I5, I6, I7, S0, S1, S2, E, EO});

            // The select, enable and output pins are required. A missing data input is allowed and
            // matters only when it is selected.
            isWired = !AnyNull(new IOpenBELNONORVoltage[]{S0, S1, S2, E, EO, O});
            // Cleared so that the first sweep with EO low registers O again after rewiring.
            isRegistered = false;

        }


        public override void  sweepPins(double elapsedTime) {
            if (isWired) {
                // EO is checked before E, so while EO is high the output floats whatever the state
                // of E or the select pins.
                if (EO.isHigh()) {
                    // the part is inhbited,
                    if (isRegistered) {
                        // if we've already removed the registrations then we don't have to do anything
                        O.UnRegisterAsVoltageSource(this);
                        isRegistered = false;
                    }
                    // all other inputs are ignored.
                    return ;
                } else {
                    if (!isRegistered) {
                        // Registration happens here rather than in DoWirePins, so O is driven only
                        // while EO is low.
                        O.RegisterAsVoltageSource(this, 0.0);
                        isRegistered = true;
                    }
                }

                // A high E outranks the select lines and holds the output low.
                if (E.isHigh()) {
                    O.setLow() ;
                } else {
                    // The weights are S0 1, S1 2 and S2 4, so select is always 0 to 7. For
                    // example, S0 and S2 high give 5, which routes I5 to the output.
                    int select = 0;
                    if (S0.isHigh()) {
                        select++;
                    }
                    if (S1.isHigh()) {
                        select += 2;
                    }
                    if (S2.isHigh()) {
                        select += 4;
                    }

                    IOpenBELNONORVoltage inputPin = null;
                    // The switch covers all eight possible select values, so inputPin is null only
                    // when the chosen pin itself is null.
                    switch (select) {
                        case 0:
                            inputPin = I0;
                            break;
                        case 1:
                            inputPin = I1;
                            break;
                        case 2: 
                            inputPin = I2;
                            break;
                        case 3: 
                            inputPin = I3;
                            break;
                        case 4:
                            inputPin = I4;
                            break;
                        case 5:
                            inputPin = I5;
                            break;
                        case 6:
                            inputPin = I6;
                            break;
                        case 7:
                            inputPin = I7;
                            break;
                        }
                    // If the selected input pin is not wired, O is left unchanged and keeps its
                    // current level.
                    if (inputPin != null) {
                        O.BooleanVoltage = inputPin.BooleanVoltage;
                    }
                }
            }
        }
    }
}
