/*
 * Simulates one clock tick of an 8-bit counter in clear-on-match mode: the counter climbs to the
 * OCR2A value, wraps to zero and sets bit 0 of TIFR2, while two output pins are driven on compare
 * matches or on forced strobes. All register state belongs to the caller and is passed by ref, so
 * the caller must keep the updated values and pass them back on the next tick. The compare
 * registers are reloaded from their buffered copies on every tick.
 */
using garvalin;

namespace ATMega {
    internal class CTCFormGenerator2 : WaveFormGenerator2 {
        #region COM2A1:0
        /// <summary>
        /// Members take the ordinals 0 to 3 in declaration order, and those ordinals are what the
        /// bytes from GetCompareOutPutMatchA and GetCompareOutPutMatchB are matched against.
        /// </summary>
        public enum CompareOutputMode {
            /// <summary>
            /// Normal port operation, OC2A disconnected.
            /// </summary>
            DISCONNECTED,
            //Toggle OC2A on Compare Match
            TOGGLE,
            //Clear OC2A on Compare Match
            CLEAR,
            //Set OC2A on Compare Match
            SET,
        }
        #endregion
        #region generate

        public override void Tick(byte TCCR2A, ref byte TCCR2B, ref byte TCNT2,
            byte OCR2A_DB, byte OCR2B_DB, ref byte OCR2A, ref byte OCR2B, ref byte TIFR2,
            ref PowerLevel OC2A, out bool OC2AChanged, ref PowerLevel OC2B, out bool OC2BChanged) {

            // This check uses OCR2A from before this tick's reload; with OCR2A = 3 the counter
            // runs 0, 1, 2, 3, 0, so one period is four ticks.
            if (TCNT2 == OCR2A) {
                TCNT2 = 0;
                BitField.Set(ref TIFR2, 0);//23.9.5 & 102 page
            } else {
                // A byte increment past 255 wraps to 0, so if OCR2A is lowered below the current
                // count, the counter reaches it only after wrapping.
                TCNT2++;
            }
            // Buffered values are copied on every tick, after the reset check but before the match
            // checks below, so a new compare value already applies to this tick's match.
            OCR2A = OCR2A_DB;
            OCR2B = OCR2B_DB;
            OC2AChanged = OC2BChanged = false;
            // When bit 7 of TCCR2B is set, the OC2A mode is applied at once as if a match had
            // occurred, and the bit is then cleared so the strobe acts only once.
            if (BitField.Get(TCCR2B, 7)) {
                switch (GetCompareOutPutMatchA(TCCR2A)) {
                    case (byte)CTCFormGenerator2.CompareOutputMode.DISCONNECTED:
                        break;
                    case (byte)CTCFormGenerator2.CompareOutputMode.TOGGLE:
                        // Toggling only flips LOW and HIGH; any other level is left as it is and
                        // no change is reported.
                        if (OC2A == PowerLevel.LOW) {
                            OC2A = PowerLevel.HIGH;
                            OC2AChanged = true;
                        } else if (OC2A == PowerLevel.HIGH) {
                            OC2A = PowerLevel.LOW;
                            OC2AChanged = true;
                        } else {
                            //nothing
                        }
                        break;
                    case (byte)CTCFormGenerator2.CompareOutputMode.SET:
                        OC2A = PowerLevel.HIGH;
                        OC2AChanged = true;
                        break;
                    case (byte)CTCFormGenerator2.CompareOutputMode.CLEAR:
                        OC2A = PowerLevel.LOW;
                        OC2AChanged = true;
                        break;
                }
                BitField.Clear(ref TCCR2B, 7);
            }
            // Bit 6 does the same for OC2B.
            if (BitField.Get(TCCR2B, 6)) {
                switch (GetCompareOutPutMatchB(TCCR2A)) {
                    case (byte)CTCFormGenerator2.CompareOutputMode.DISCONNECTED:
                        break;
                    case (byte)CTCFormGenerator2.CompareOutputMode.TOGGLE:
                        if (OC2B == PowerLevel.LOW) {
                            OC2B = PowerLevel.HIGH;
                            OC2BChanged = true;
                        } else if (OC2B == PowerLevel.HIGH) {
                            OC2B = PowerLevel.LOW;
                            OC2BChanged = true;
                        } else {
                            //nothing
                        }
                        break;
                    case (byte)CTCFormGenerator2.CompareOutputMode.SET:
                        OC2B = PowerLevel.HIGH;
                        OC2BChanged = true;
                        break;
                    case (byte)CTCFormGenerator2.CompareOutputMode.CLEAR:
                        OC2B = PowerLevel.LOW;
                        OC2BChanged = true;
                        break;
                }
                BitField.Clear(ref TCCR2B, 6);
            }
            
            // The match is tested on the counter value after this tick's increment or reset, so
            // the output acts on the same tick that the count reaches OCR2A.
            if (TCNT2 == OCR2A) {
                switch ((CompareOutputMode)GetCompareOutPutMatchA(TCCR2A)) {
                    case CompareOutputMode.DISCONNECTED:
                        break;
                    case CompareOutputMode.TOGGLE:
                        if (OC2A == PowerLevel.HIGH) {
                            OC2A = PowerLevel.LOW;
                        } else if (OC2A == PowerLevel.LOW) {
                            OC2A = PowerLevel.HIGH;
                        } else {
                            //nothing   
                        }
                        OC2AChanged = true;
                        break;
                    case CompareOutputMode.CLEAR:
                        OC2A = PowerLevel.LOW;
                        OC2AChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC2A = PowerLevel.HIGH;
                        OC2AChanged = true;
                        break;
                    default:
                        break;
                }
            }

            // With OCR2B above OCR2A, a counter that starts at or below OCR2A never reaches OCR2B,
            // so OC2B then changes only through the bit 6 strobe.
            if (TCNT2 == OCR2B) {
                switch ((CompareOutputMode)GetCompareOutPutMatchB(TCCR2A)) {
                    case CompareOutputMode.DISCONNECTED:
                        break;
                    case CompareOutputMode.TOGGLE:
                        if (OC2B == PowerLevel.HIGH) {
                            OC2B = PowerLevel.LOW;
                        } else if (OC2B == PowerLevel.LOW) {
                            OC2B = PowerLevel.HIGH;
                        }
                        OC2BChanged = true;
                        break;
                    case CompareOutputMode.CLEAR:
                        OC2B = PowerLevel.LOW;
                        OC2BChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC2B = PowerLevel.HIGH;
                        OC2BChanged = true;
                        break;
                }
            }
        }
        #endregion
    }

}
