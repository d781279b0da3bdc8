/*
 * Advances a 16-bit timer by one step in phase- and frequency-correct PWM mode, counting from zero
 * up to a TOP taken from ICR1 or OCR1A and back down. Each Tick call works out TOP, moves TCNT,
 * reloads the compare registers at BOTTOM only, updates OC1A and OC1B on matches, and marks TIFR1
 * at TOP and at BOTTOM. The counting direction is the only state kept between calls.
 */
namespace ATMega {
    using garvalin;
    
    
    internal class PhaseFrequencyCorrectPWMFormGenerator1 : WaveFormGenerator1 {
        
        public enum CompareOutputMode : int {
            
            DISCONNECTED = 0,
            
            TOGGLE = 1,
            
            CLEAR = 2,
            
            SET = 3,
        }
        
        private enum Direction : int {
            
            UP = 0,
            
            DOWN = 1,
        }
        
        /// <summary>
        /// Starts as UP and persists across ticks. WaveFormBuilder1 shares a single instance of
        /// this class, so every caller steps this same direction.
        /// </summary>
        private PhaseFrequencyCorrectPWMFormGenerator1.Direction direction;
        
        public override void Tick(byte TCCR1A, byte TCCR1B, ref byte TCCR1C, ref ushort TCNT, ushort ICR1, ushort OCR1A_DB, ushort OCR1B_DB, ref ushort OCR1A, ref ushort OCR1B, ref byte TIFR1, ref PowerLevel OC1A, out bool OC1AChanged, ref PowerLevel OC1B, out bool OC1BChanged) {
            // Any mode other than the two handled below leaves MAX at 0, so a counter that reaches
            // 0 stays there.
            ushort MAX = 0;
            TimerClock1.WGMode wgm = TimerClock1.GetWFGMode(TCCR1A, TCCR1B);
            switch (wgm) {
                case TimerClock1.WGMode.PWM_PHASE_FREQUENCY_CORRECT_ICR:
                    MAX = ICR1;
                    break;
                case TimerClock1.WGMode.PWM_PHASE_FREQUENCY_CORRECT_OCR:
                    // TOP is read from OCR1A before this tick's BOTTOM reload. For example, a
                    // buffered OCR1A of 400 becomes TOP only on ticks after the counter has
                    // reached 0.
                    MAX = OCR1A;
                    break;
                default:
                    break;
            }
            // The flags are cleared before counting because they are out parameters. A true flag
            // means a match rule ran, even if the pin already held the level that was written.
            OC1BChanged = false;
            OC1AChanged = false;
            // The counter turns at TOP in the same way as the phase-correct generator, but there
            // is no reload here, so a whole period uses the same compare values. With ICR1 = 3 the
            // counter runs 0, 1, 2, 3, 2, 1, 0, a period of 6 ticks.
            if ((TCNT == MAX)) {
                direction = PhaseFrequencyCorrectPWMFormGenerator1.Direction.DOWN;
                if ((MAX != 0)) {
                    TCNT = ((ushort)((TCNT - 1)));
                }
            }
            else {
                if ((TCNT == 0)) {
                    direction = PhaseFrequencyCorrectPWMFormGenerator1.Direction.UP;
                    TCNT = ((ushort)((TCNT + 1)));
                }
                else {
                    if ((direction == PhaseFrequencyCorrectPWMFormGenerator1.Direction.UP)) {
                        TCNT = ((ushort)((TCNT + 1)));
                    }
                    else {
                        TCNT = ((ushort)((TCNT - 1)));
                    }
                }
            }
            // The compare registers are loaded from OCR1A_DB and OCR1B_DB at BOTTOM, so new
            // values take effect once per period.
            if ((TCNT == 0)) {
                // The reload runs after the step, so the tick that brings the counter down to 0
                // already compares against the new values.
                OCR1A = OCR1A_DB;
                OCR1B = OCR1B_DB;
            }
            PhaseFrequencyCorrectPWMFormGenerator1.CompareOutputMode mode;
            if ((TCNT == OCR1A)) {
                mode = ((PhaseFrequencyCorrectPWMFormGenerator1.CompareOutputMode)(this.GetCompareOutPutMatchA(TCCR1A)));
                switch (mode) {
                    case PhaseFrequencyCorrectPWMFormGenerator1.CompareOutputMode.TOGGLE:
                        // TOGGLE acts only when TOP comes from OCR1A. A level other than HIGH or
                        // LOW is kept but is still flagged.
                        if ((TimerClock1.GetWFGMode(TCCR1A, TCCR1B) == TimerClock1.WGMode.PWM_PHASE_FREQUENCY_CORRECT_OCR)) {
                            if ((OC1A == PowerLevel.HIGH)) {
                                OC1A = PowerLevel.LOW;
                            }
                            else {
                                if ((OC1A == PowerLevel.LOW)) {
                                    OC1A = PowerLevel.HIGH;
                                }
                            }
                            OC1AChanged = true;
                        }
                        break;
                    case PhaseFrequencyCorrectPWMFormGenerator1.CompareOutputMode.CLEAR:
                        // On the way up CLEAR drives OC1A LOW, and on the way down it drives it
                        // HIGH. SET below does the reverse. Because both slopes match at the same
                        // count, the pulse is centred on TOP.
                        if ((direction == PhaseFrequencyCorrectPWMFormGenerator1.Direction.UP)) {
                            OC1A = PowerLevel.LOW;
                        }
                        else {
                            OC1A = PowerLevel.HIGH;
                        }
                        OC1AChanged = true;
                        break;
                    case PhaseFrequencyCorrectPWMFormGenerator1.CompareOutputMode.SET:
                        if ((direction == PhaseFrequencyCorrectPWMFormGenerator1.Direction.UP)) {
                            OC1A = PowerLevel.HIGH;
                        }
                        else {
                            OC1A = PowerLevel.LOW;
                        }
                        OC1AChanged = true;
                        break;
                }
            }
            if ((TCNT == OCR1B)) {
                mode = ((PhaseFrequencyCorrectPWMFormGenerator1.CompareOutputMode)(this.GetCompareOutPutMatchB(TCCR1A)));
                // Channel B has no TOGGLE case, so TOGGLE leaves OC1B alone.
                switch (mode) {
                    case PhaseFrequencyCorrectPWMFormGenerator1.CompareOutputMode.CLEAR:
                        if ((direction == PhaseFrequencyCorrectPWMFormGenerator1.Direction.UP)) {
                            OC1B = PowerLevel.LOW;
                        }
                        else {
                            OC1B = PowerLevel.HIGH;
                        }
                        OC1BChanged = true;
                        break;
                    case PhaseFrequencyCorrectPWMFormGenerator1.CompareOutputMode.SET:
                        if ((direction == PhaseFrequencyCorrectPWMFormGenerator1.Direction.UP)) {
                            OC1B = PowerLevel.HIGH;
                        }
                        else {
                            OC1B = PowerLevel.LOW;
                        }
                        OC1BChanged = true;
                        break;
                }
            }
            // TIFR1 is marked with 5 only in the ICR-TOP mode, on the tick that reaches TOP. It is
            // marked with 0 on every tick that ends at 0.
            if (((TCNT == MAX) 
                        && (TimerClock1.GetWFGMode(TCCR1A, TCCR1B) == TimerClock1.WGMode.PWM_PHASE_FREQUENCY_CORRECT_ICR))) {
                BitField.Set(ref TIFR1, ((byte)(5)));
            }
            if ((TCNT == 0)) {
                BitField.Set(ref TIFR1, ((byte)(0)));
            }
        }
    }
}
