/*
 * Advances a 16-bit timer by one step in phase-correct PWM mode, counting from zero up to a TOP
 * value and back down, and drives the two compare outputs from matches on the way. Each Tick call
 * works out TOP from the waveform mode, moves TCNT, reloads the compare registers from their
 * buffered copies at both turning points, updates OC1A and OC1B, and finally marks TIFR1 through
 * BitField.Set. The counting direction is the only state kept between calls, so ticks must arrive
 * in timer order for the up and down slopes to stay consistent.
 */
namespace ATMega {
    using garvalin;
    
    
    internal class PhaseCorrectPWMFormGenerator1 : WaveFormGenerator1 {
        
        /// <summary>
        /// Tick casts the results of GetCompareOutPutMatchA and GetCompareOutPutMatchB straight
        /// into this enum. DISCONNECTED has no case below, so it leaves the pins untouched.
        /// </summary>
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
        /// Starts as UP, the enum's zero value, and carries over from one tick to the next.
        /// WaveFormBuilder1 hands out one shared instance, so all of its callers step this same
        /// direction.
        /// </summary>
        private PhaseCorrectPWMFormGenerator1.Direction direction;
        
        public override void Tick(byte TCCR1A, byte TCCR1B, ref byte TCCR1C, ref ushort TCNT, ushort ICR1, ushort OCR1A_DB, ushort OCR1B_DB, ref ushort OCR1A, ref ushort OCR1B, ref byte TIFR1, ref PowerLevel OC1A, out bool OC1AChanged, ref PowerLevel OC1B, out bool OC1BChanged) {
            // Outside the phase-correct modes MAX stays 0, so once the counter reaches 0 it stays
            // there.
            ushort MAX = 0;
            TimerClock1.WGMode wgm = TimerClock1.GetWFGMode(TCCR1A, TCCR1B);
            switch (wgm) {
                case TimerClock1.WGMode.PWM_PHASE_CORRECT_8Bit:
                    MAX = 255;
                    // Masks the live compare values to the mode's width. For example, 300 in 8-bit
                    // mode becomes 300 & 255 = 44. Values reloaded from the buffers further down
                    // are not masked here.
                    OCR1A = ((ushort)((OCR1A & 255)));
                    OCR1B = ((ushort)((OCR1B & 255)));
                    break;
                case TimerClock1.WGMode.PWM_PHASE_CORRECT_9Bit:
                    MAX = 511;
                    OCR1A = ((ushort)((OCR1A & 511)));
                    OCR1B = ((ushort)((OCR1B & 511)));
                    break;
                case TimerClock1.WGMode.PWM_PHASE_CORRECT_10Bit:
                    MAX = 1023;
                    OCR1A = ((ushort)((OCR1A & 1023)));
                    OCR1B = ((ushort)((OCR1B & 1023)));
                    break;
                case TimerClock1.WGMode.PWM_PHASE_CORRECT_ICR:
                    MAX = ICR1;
                    break;
                case TimerClock1.WGMode.PWM_PHASE_CORRECT_OCR:
                    // TOP is read from OCR1A before this tick's reloads, so a new buffered value
                    // becomes TOP only on later ticks.
                    MAX = OCR1A;
                    break;
                case TimerClock1.WGMode.NORMAL:
                case TimerClock1.WGMode.CTC:
                case TimerClock1.WGMode.CTC_ICR:
                case TimerClock1.WGMode.FAST_PWM_8Bit:
                case TimerClock1.WGMode.FAST_PWM_9Bit:
                case TimerClock1.WGMode.FAST_PWM_10Bit:
                case TimerClock1.WGMode.FAST_PWM_ICR:
                case TimerClock1.WGMode.FAST_PWM_OCR:
                case TimerClock1.WGMode.PWM_PHASE_FREQUENCY_CORRECT_ICR:
                case TimerClock1.WGMode.PWM_PHASE_FREQUENCY_CORRECT_OCR:
                    break;
            }
            // This reload runs before the step, so new compare values apply from the tick that
            // leaves 0.
            if ((TCNT == 0)) {
                OCR1A = OCR1A_DB;
                OCR1B = OCR1B_DB;
            }
            // At TOP the direction flips and the counter steps down in the same tick, so TOP is
            // held for a single tick. With MAX = 255 the counter runs ..., 254, 255, 254, ..., 1,
            // 0, 1, a period of 510 ticks.
            if ((TCNT == MAX)) {
                direction = PhaseCorrectPWMFormGenerator1.Direction.DOWN;
                // Skipping the decrement when MAX is 0 keeps the ushort from wrapping to 65535.
                if ((MAX != 0)) {
                    TCNT = ((ushort)((TCNT - 1)));
                }
                // Compare values are also reloaded at TOP, so they can change twice per period.
                OCR1A = OCR1A_DB;
                OCR1B = OCR1B_DB;
            }
            else {
                if ((TCNT == 0)) {
                    direction = PhaseCorrectPWMFormGenerator1.Direction.UP;
                    TCNT = ((ushort)((TCNT + 1)));
                }
                else {
                    // A counter above MAX that is counting UP keeps rising and wraps from 65535 to
                    // 0 through the ushort cast.
                    if ((direction == PhaseCorrectPWMFormGenerator1.Direction.UP)) {
                        TCNT = ((ushort)((TCNT + 1)));
                    }
                    else {
                        TCNT = ((ushort)((TCNT - 1)));
                    }
                }
            }
            // The flags mean that a match rule ran, not that the level differed. CLEAR and SET
            // report true even when the pin already held the written level.
            OC1BChanged = false;
            OC1AChanged = false;
            PhaseCorrectPWMFormGenerator1.CompareOutputMode mode;
            if ((TCNT == OCR1A)) {
                mode = ((PhaseCorrectPWMFormGenerator1.CompareOutputMode)(this.GetCompareOutPutMatchA(TCCR1A)));
                switch (mode) {
                    case PhaseCorrectPWMFormGenerator1.CompareOutputMode.TOGGLE:
                        // TOGGLE acts only when TOP comes from OCR1A. A level other than HIGH or
                        // LOW is kept but is still flagged as changed.
                        if ((TimerClock1.GetWFGMode(TCCR1A, TCCR1B) == TimerClock1.WGMode.PWM_PHASE_CORRECT_OCR)) {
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
                    case PhaseCorrectPWMFormGenerator1.CompareOutputMode.CLEAR:
                        // CLEAR drives the pin LOW on the upward slope and HIGH on the downward
                        // one, and SET does the reverse. With CLEAR, the pin is therefore LOW from
                        // the upward match until the downward match.
                        if ((direction == PhaseCorrectPWMFormGenerator1.Direction.UP)) {
                            OC1A = PowerLevel.LOW;
                        }
                        else {
                            OC1A = PowerLevel.HIGH;
                        }
                        OC1AChanged = true;
                        break;
                    case PhaseCorrectPWMFormGenerator1.CompareOutputMode.SET:
                        if ((direction == PhaseCorrectPWMFormGenerator1.Direction.UP)) {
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
                mode = ((PhaseCorrectPWMFormGenerator1.CompareOutputMode)(this.GetCompareOutPutMatchB(TCCR1A)));
                // Channel B has no TOGGLE case, so TOGGLE leaves OC1B alone, just as DISCONNECTED
                // does.
                switch (mode) {
                    case PhaseCorrectPWMFormGenerator1.CompareOutputMode.CLEAR:
                        if ((direction == PhaseCorrectPWMFormGenerator1.Direction.UP)) {
                            OC1B = PowerLevel.LOW;
                        }
                        else {
                            OC1B = PowerLevel.HIGH;
                        }
                        OC1BChanged = true;
                        break;
                    case PhaseCorrectPWMFormGenerator1.CompareOutputMode.SET:
                        if ((direction == PhaseCorrectPWMFormGenerator1.Direction.UP)) {
                            OC1B = PowerLevel.HIGH;
                        }
                        else {
                            OC1B = PowerLevel.LOW;
                        }
                        OC1BChanged = true;
                        break;
                }
            }
            // These checks run after the step. TIFR1 is marked with 5 only in the ICR-TOP mode, on
            // the tick that reaches TOP. It is marked with 0 on every tick that ends at 0.
            if (((TCNT == MAX) 
                        && (TimerClock1.GetWFGMode(TCCR1A, TCCR1B) == TimerClock1.WGMode.PWM_PHASE_CORRECT_ICR))) {
                BitField.Set(ref TIFR1, ((byte)(5)));
            }
            if ((TCNT == 0)) {
                BitField.Set(ref TIFR1, ((byte)(0)));
            }
        }
    }
}
