/*
 * Advances timer counter 0 by one step per Tick call in one of four modes: plain counting with
 * wrap, restart on compare match, fast PWM and phase correct PWM. Each mode is a subclass of the
 * abstract generator. The caller passes the control, counter, compare, flag and pin values by
 * reference, and each Tick updates them in place. It steps TCNT0, loads OCR0A and OCR0B from their
 * buffered copies at a mode-specific point, and sets bit 0 of TIFR0 when a cycle wraps or ends. It
 * then drives OC0A and OC0B from the compare output bits of TCCR0A and reports each pin change
 * through the out flags.
 */
using garvalin;

namespace ATMega {
    /// <summary>
    /// Representation of an abstract wawform generator of the timer of the ATMega
    /// microcontroller. These generators realize the differnet modes of the timer.
    /// </summary>
    abstract class WaveFormGenerator0 {

        /// <summary>
        /// Ticks the waveform generator
        /// </summary>
        /// <param name="TCCR0A">TCCR0A</param>
        /// <param name="TCCR0B">TCCR0B</param>
        /// <param name="TCNT0">TCNT0</param>
        /// <param name="OCR0A_DB">OCR0A double buffer</param>
        /// <param name="OCR0B_DB">OCR0B double buffer</param>
        /// <param name="OCR0A">OCR0A</param>
        /// <param name="OCR0B">OCR0B</param>
        /// <param name="TIFR0">TIFR0</param>
        /// <param name="OC0A">actual oc0A output</param>
        /// <param name="OC0AChanged">out parameter which is set if OC0A changed</param>
        /// <param name="OC0B">actual oc0B output</param>
        /// <param name="OC0BChanged">out parameter which is set if OC0B changed</param>
        public abstract void Tick(
                    byte TCCR0A,
                    ref byte TCCR0B,
                    ref byte TCNT0,
                    byte OCR0A_DB, byte OCR0B_DB,
                    ref byte OCR0A, ref byte OCR0B,
                    ref byte TIFR0,
                    ref PowerLevel OC0A, out bool OC0AChanged,
                    ref PowerLevel OC0B, out bool OC0BChanged);

        /// <summary>
        /// Extracts bits 7 and 6 of TCCR0A as a number from 0 to 3, which the subclasses cast to
        /// their CompareOutputMode. For example, TCCR0A = 0x80 gives (0x80 &amp; 0xC0) &gt;&gt; 6 =
        /// 2, which is CLEAR.
        /// </summary>
        protected int GetCompareOutPutMatchA(byte TCCR0A) {
            return (TCCR0A & 0xC0) >> 6;
        }

        /// <summary>
        /// Does the same for channel B with bits 5 and 4. TCCR0A = 0x30 gives 3, which is SET, and
        /// 0x10 gives 1, which is TOGGLE.
        /// </summary>
        protected int GetCompareOutPutMatchB(byte TCCR0A) {
            return (TCCR0A & 0x30) >> 4;
        }


    }

    #region normalformgenerator
    /// <summary>
    /// Counts up through the full byte range and raises bit 0 of TIFR0 on the wrap from 255 to 0.
    /// It honours forced compares and applies compare matches on both channels.
    /// </summary>
    internal class NormalFormGenerator0 : WaveFormGenerator0 {
        /// <summary>
        /// The member order fixes the numbers 0 to 3 that the casts from the extracted bits rely
        /// on, so reordering changes which bit pattern picks which action.
        /// </summary>
        public enum CompareOutputMode { DISCONNECTED, TOGGLE, CLEAR, SET}

        override public void Tick(  byte TCCR0A, ref byte TCCR0B, ref byte TCNT0,
                                    byte OCR0A_DB, byte OCR0B_DB,
                                    ref byte OCR0A, ref byte OCR0B,
                                    ref byte TIFR0,
                                    ref PowerLevel OC0A, out bool OC0AChanged,
                                    ref PowerLevel OC0B, out bool OC0BChanged) {


            //count up counter
            TCNT0++;

            //on overflow set the overflow bit in TIFR0
            if (TCNT0 == 0) {
                // Because TCNT0 is a byte, the increment turns 255 into 0 in the default unchecked
                // context, so one counting cycle spans 256 ticks.
                BitField.Set(ref TIFR0, 0);
            }

            //update output registers on TOP only
            OCR0A = OCR0A_DB;
            // Here the buffered compare values are copied on every tick, before the forced and
            // match checks, so a value written to the buffer is compared against on that same
            // tick.
            OCR0B = OCR0B_DB;

            //initially not changed
            OC0AChanged = OC0BChanged = false;

            //in normal mode the wgm00 and wgm01 bits are 0
            //do the hardware

            //FORCE OUTPUT COMPARE A
            if (BitField.Get(TCCR0B, 7)) {

                // A forced compare in TOGGLE mode flips only a HIGH or LOW pin and reports a
                // change only then. A pin at any other level keeps its level and reports none.
                switch ((CompareOutputMode)GetCompareOutPutMatchA(TCCR0A)) {
                    case CompareOutputMode.DISCONNECTED:
                        break;
                    case CompareOutputMode.TOGGLE:
                        if (OC0A == PowerLevel.HIGH) {
                            OC0A = PowerLevel.LOW;
                            OC0AChanged = true;
                        }
                        else if (OC0A == PowerLevel.LOW) {
                            OC0A = PowerLevel.HIGH;
                            OC0AChanged = true;
                        }

                        else {
                            //tristate doesn't toggle
                        }

                        break;
                    case CompareOutputMode.CLEAR:
                        OC0A = PowerLevel.LOW;
                        OC0AChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0A = PowerLevel.HIGH;
                        OC0AChanged = true;
                        break;
                }

                // Clearing bit 7 of TCCR0B makes one write of the force bit act on a single tick.
                // Since TCCR0B is passed by reference, the caller sees the bit cleared.
                BitField.Clear(ref TCCR0B, 7);
            }
            //FORCE OUTPUT COMPARE B
            if (BitField.Get(TCCR0B, 6)) {

                switch ((CompareOutputMode)GetCompareOutPutMatchB(TCCR0A)) {
                    case CompareOutputMode.DISCONNECTED:
                        break;
                    case CompareOutputMode.TOGGLE:
                        if (OC0B == PowerLevel.HIGH) {
                            OC0B = PowerLevel.LOW;
                            OC0BChanged = true;
                        }
                        else if (OC0B == PowerLevel.LOW) {
                            OC0B = PowerLevel.HIGH;
                            OC0BChanged = true;
                        }

                        else {
                            //tristate doesn't toggle
                        }

                        break;
                    case CompareOutputMode.CLEAR:
                        OC0B = PowerLevel.LOW;
                        OC0BChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0B = PowerLevel.HIGH;
                        OC0BChanged = true;
                        break;
                }

                // The force bit of channel B is likewise cleared, so it also acts only once.
                BitField.Clear(ref TCCR0B, 6);
            }

            //let wgm00 install its changes on the output pins on rising/falling edge
            if (TCNT0 == OCR0A) {
                //now execute action depending on the COM00 and COM01 bits
                switch ((CompareOutputMode)GetCompareOutPutMatchA(TCCR0A)) {
                    // The match is checked after the increment, so with OCR0A = 10 it fires on the
                    // tick that moves TCNT0 from 9 to 10. If a force acted on the same tick, the
                    // match is applied after it, and two toggles leave the pin where it started
                    // while still reporting a change.
                    case CompareOutputMode.DISCONNECTED:
                        break;
                    case CompareOutputMode.TOGGLE:
                        if (OC0A == PowerLevel.HIGH) {
                            OC0A = PowerLevel.LOW;
                        }
                        else if (OC0A == PowerLevel.LOW) {
                            OC0A = PowerLevel.HIGH;
                        }
                        // Unlike the forced path, a match in TOGGLE mode reports a change even
                        // when the pin was at neither HIGH nor LOW and kept its level.
                        OC0AChanged = true;
                        break;
                    case CompareOutputMode.CLEAR:
                        OC0A = PowerLevel.LOW;
                        OC0AChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0A = PowerLevel.HIGH;
                        OC0AChanged = true;
                        break;

                }


            }

            // Channel B follows the same rules against OCR0B, independently of channel A, so both
            // pins may change on the same tick.
            if (TCNT0 == OCR0B) {
                //now execute action depending on the COM00 and COM01 bits
                switch ((CompareOutputMode)GetCompareOutPutMatchB(TCCR0A)) {
                    case CompareOutputMode.DISCONNECTED:
                        break;
                    case CompareOutputMode.TOGGLE:
                        if (OC0B == PowerLevel.HIGH) {
                            OC0B = PowerLevel.LOW;
                        }
                        else if (OC0B == PowerLevel.LOW) {
                            OC0B = PowerLevel.HIGH;
                        }
                        OC0BChanged = true;
                        break;
                    case CompareOutputMode.CLEAR:
                        OC0B = PowerLevel.LOW;
                        OC0BChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0B = PowerLevel.HIGH;
                        OC0BChanged = true;
                        break;

                }
            }
        }


    }
    #endregion

    #region ctclowwaveformgenerator
    /// <summary>
    /// waveform generator for ctc mode
    /// </summary>
    internal class CTCFormGenerator0 : WaveFormGenerator0 {

        public enum CompareOutputMode { DISCONNECTED, TOGGLE, CLEAR, SET }

        /// <summary>
        /// Counts from 0 up to OCR0A and restarts, so one cycle lasts OCR0A + 1 ticks. With OCR0A =
        /// 3 the counter runs 0, 1, 2, 3, 0, and bit 0 of TIFR0 is set on the tick that goes from 3
        /// to 0. With OCR0A = 0 the counter stays at 0 and the flag is set on every tick.
        /// </summary>
        override public void Tick(byte TCCR0A, ref byte TCCR0B, ref byte TCNT0,
                                  byte OCR0A_DB, byte OCR0B_DB,
                                  ref byte OCR0A, ref byte OCR0B,
                                  ref byte TIFR0,
                                  ref PowerLevel OC0A, out bool OC0AChanged,
                                  ref PowerLevel OC0B, out bool OC0BChanged) {

            //count up counter
            if (TCNT0 == OCR0A) {
                //prepare for next cycle
                TCNT0 = 0;

                //set OCF0A
                BitField.Set(ref TIFR0, 0);
            } else {
                // If TCNT0 is already above OCR0A, it counts on through 255, wraps to 0 by byte
                // overflow with no flag set, and only then climbs to OCR0A.
                TCNT0++;
            }

            //update output registers on every count
            OCR0A = OCR0A_DB;
            // The end-of-cycle test above used OCR0A from before this copy, while the match tests
            // below use the freshly copied values.
            OCR0B = OCR0B_DB;

            OC0BChanged = OC0AChanged = false;

            //FORCE OUTPUT COMPARE A
            if (BitField.Get(TCCR0B, 7)) {
                switch ((CompareOutputMode)GetCompareOutPutMatchA(TCCR0A)) {
                    case CompareOutputMode.DISCONNECTED:
                        break;
                    case CompareOutputMode.TOGGLE:
                        if (OC0A == PowerLevel.HIGH) {
                            OC0A = PowerLevel.LOW;
                            OC0AChanged = true;
                        }
                        else if (OC0A == PowerLevel.LOW) {
                            OC0A = PowerLevel.HIGH;
                            OC0AChanged = true;
                        }else {
                            //tristate doesn't toggle
                        }

                        break;
                    case CompareOutputMode.CLEAR:
                        OC0A = PowerLevel.LOW;
                        OC0AChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0A = PowerLevel.HIGH;
                        OC0AChanged = true;
                        break;
                }

                BitField.Clear(ref TCCR0B, 7);
            }
            //FORCE OUTPUT COMPARE B
            if (BitField.Get(TCCR0B, 6)) {

                switch ((CompareOutputMode)GetCompareOutPutMatchB(TCCR0A)) {
                    case CompareOutputMode.DISCONNECTED:
                        break;
                    case CompareOutputMode.TOGGLE:
                        if (OC0B == PowerLevel.HIGH) {
                            OC0B = PowerLevel.LOW;
                            OC0BChanged = true;
                        }
                        else if (OC0B == PowerLevel.LOW) {
                            OC0B = PowerLevel.HIGH;
                            OC0BChanged = true;
                        }

                        else {
                            //tristate doesn't toggle
                        }

                        break;
                    case CompareOutputMode.CLEAR:
                        OC0B = PowerLevel.LOW;
                        OC0BChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0B = PowerLevel.HIGH;
                        OC0BChanged = true;
                        break;
                }

                BitField.Clear(ref TCCR0B, 6);
            }

            //now execute action depending on the COM00 and COM01 bits
            if (TCNT0 == OCR0A) {
                //take the com_bits
                switch ((CompareOutputMode)GetCompareOutPutMatchA(TCCR0A)) {
                    // After a restart TCNT0 is 0, so channel A matches on the tick that raises the
                    // counter to OCR0A, not on the tick that resets it. With OCR0A = 3, TOGGLE
                    // flips the pin once every four ticks; with OCR0A = 0 it flips on every tick.
                    case CompareOutputMode.DISCONNECTED:
                        break;
                    case CompareOutputMode.TOGGLE:
                        if (OC0A == PowerLevel.HIGH) {
                            OC0A = PowerLevel.LOW;
                        }
                        else if (OC0A == PowerLevel.LOW) {
                            OC0A = PowerLevel.HIGH;
                        }
                        OC0AChanged = true;
                        break;
                    case CompareOutputMode.CLEAR:
                        OC0A = PowerLevel.LOW;
                        OC0AChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0A = PowerLevel.HIGH;
                        OC0AChanged = true;
                        break;

                }


            }

            // Once the counter has restarted it does not exceed OCR0A, so while OCR0A is unchanged
            // an OCR0B above it produces no matches on channel B.
            if (TCNT0 == OCR0B) {
                switch ((CompareOutputMode)GetCompareOutPutMatchB(TCCR0A)) {
                    case CompareOutputMode.DISCONNECTED:
                        break;
                    case CompareOutputMode.TOGGLE:
                        if (OC0B == PowerLevel.HIGH) {
                            OC0B = PowerLevel.LOW;
                        }
                        else if (OC0B == PowerLevel.LOW) {
                            OC0B = PowerLevel.HIGH;
                        }
                        OC0BChanged = true;
                        break;
                    case CompareOutputMode.CLEAR:
                        OC0B = PowerLevel.LOW;
                        OC0BChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0B = PowerLevel.HIGH;
                        OC0BChanged = true;
                        break;
                }
            }
        }
    }
    #endregion

    #region fastpwmwaveformgenerator
    /// <summary>
    /// Fast PWM counts up from 0 to a top value and restarts. It sets each pin at the bottom and
    /// changes it again on its compare match, so the pulse width follows the compare value.
    /// </summary>
    internal class FastPWMGenerator0 : WaveFormGenerator0 {
        public enum CompareOutputMode { DISCONNECTED, TOGGLE, CLEAR, SET }

        private bool useRegister = false; //determines if TCNT ticks 256 or OCR0 times

        public FastPWMGenerator0(bool useRegister) {
            this.useRegister = useRegister;
        }

        override public void Tick(byte TCCR0A, ref byte TCCR0B, ref byte TCNT0,
                                  byte OCR0A_DB, byte OCR0B_DB,
                                  ref byte OCR0A, ref byte OCR0B, ref byte TIFR0,
                                  ref PowerLevel OC0A, out bool OC0AChanged,
                                  ref PowerLevel OC0B, out bool OC0BChanged) {

            // The buffered compare values are loaded when the counter is at 0 on entry and again
            // when it hits the top below, so a value written mid-cycle takes effect only at a
            // cycle boundary.
            if (TCNT0 == 0) {
                OCR0A = OCR0A_DB;
                OCR0B = OCR0B_DB;
            }
            //count up counter
            if (TCNT0 == (useRegister ? OCR0A : 255)) {
                //prepare for next cycle
                TCNT0 = 0;

                //set OCF0A
                BitField.Set(ref TIFR0, 0);

                // The top test used OCR0A from before this copy, so a new OCR0A sets the top of
                // the next cycle, not the current one.
                OCR0A = OCR0A_DB;
                OCR0B = OCR0B_DB;

            } else {
                // With useRegister false, one cycle is 256 ticks (0 to 255). With it true and
                // OCR0A = 5, one cycle is six ticks (0 to 5).
                TCNT0++;
            }

            OC0BChanged = OC0AChanged = false;

            //now execute action depending on the COM00 and COM01 bits
            if (TCNT0 == 0) {
                //take the com_bits
                switch ((CompareOutputMode)GetCompareOutPutMatchA(TCCR0A)) {
                    // At the bottom the pin gets the opposite of what its match will set: in CLEAR
                    // mode it goes HIGH here and LOW at OCR0A. With top 255, OCR0A = 64 and CLEAR,
                    // the pin is HIGH for counts 0 to 63 and LOW for 64 to 255, so HIGH for 64 of
                    // 256 ticks. DISCONNECTED and TOGGLE do nothing here.
                    case CompareOutputMode.CLEAR:
                        OC0A = PowerLevel.HIGH;
                        OC0AChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0A = PowerLevel.LOW;
                        OC0AChanged = true;
                        break;

                }

                // Channel B sets its bottom level the same way from bits 5 and 4.
                switch ((CompareOutputMode)GetCompareOutPutMatchB(TCCR0A)) {
                    case CompareOutputMode.CLEAR:
                        OC0B = PowerLevel.HIGH;
                        OC0BChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0B = PowerLevel.LOW;
                        OC0BChanged = true;
                        break;
                }
            }


            // This check runs after the bottom one, so when OCR0A is 0 both act on the same tick
            // and the match wins. In CLEAR mode the pin ends LOW and stays LOW for the whole
            // cycle.
            if (TCNT0 == OCR0A) {
                //take the com_bits
                switch ((CompareOutputMode)GetCompareOutPutMatchA(TCCR0A)) {
                    case CompareOutputMode.TOGGLE:
                        // TOGGLE on channel A acts only when OCR0A is the top, so the pin flips
                        // once per cycle on the tick that reaches the top. With a top of 255 it
                        // does nothing.
                        if (useRegister) {
                            if (OC0A == PowerLevel.HIGH) {
                                OC0A = PowerLevel.LOW;
                            }
                            else if (OC0A == PowerLevel.LOW) {
                                OC0A = PowerLevel.HIGH;
                            }
                            OC0AChanged = true;
                        }
                        break;
                    case CompareOutputMode.CLEAR:
                        OC0A = PowerLevel.LOW;
                        OC0AChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0A = PowerLevel.HIGH;
                        OC0AChanged = true;
                        break;

                }


            }

            //now execute action depending on the COM00 and COM01 bits
            if (TCNT0 == OCR0B) {
                //take the com_bits
                switch ((CompareOutputMode)GetCompareOutPutMatchB(TCCR0A)) {
                    // Channel B has no TOGGLE action in this mode; only CLEAR and SET change OC0B
                    // on a match.
                    case CompareOutputMode.CLEAR:
                        OC0B = PowerLevel.LOW;
                        OC0BChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0B = PowerLevel.HIGH;
                        OC0BChanged = true;
                        break;
                }
            }
        }

    }
    #endregion

    #region phasecorrectPWMwaveformgenerator
    /// <summary>
    /// Phase correct PWM counts up to a top value and back down to 0, so one cycle with top T lasts
    /// 2T ticks. The pin level set on a match depends on the counting direction.
    /// </summary>
    internal class PhaseCorrectPWM0 : WaveFormGenerator0 {
        public enum CompareOutputMode { DISCONNECTED, TOGGLE, CLEAR, SET }

        /// <summary>
        /// The direction persists between ticks and starts as UP, the default enum value, for a new
        /// instance.
        /// </summary>
        private enum Direction { UP, DOWN }

        /// <summary>
        /// True makes OCR0A the top value, false makes it 255.
        /// </summary>
        private bool useRegister = false;
        private Direction direction;


        public PhaseCorrectPWM0(bool useRegister) {
            this.useRegister = useRegister;
        }

        override public void Tick(byte TCCR0A, ref byte TCCR0B, ref byte TCNT0,
                                  byte OCR0A_DB, byte OCR0B_DB,
                                  ref byte OCR0A, ref byte OCR0B, ref byte TIFR0,
                                  ref PowerLevel OC0A, out bool OC0AChanged,
                                  ref PowerLevel OC0B, out bool OC0BChanged) {

            //count up counter
            if (TCNT0 == 0) {
                // As in fast PWM, the buffers are loaded at the bottom and at the top, so a change
                // takes effect only at one of the two turning points.
                OCR0A = OCR0A_DB;
                OCR0B = OCR0B_DB;
            }

            // At the top the count turns downwards. With a top of 0, which happens when
            // useRegister is true and OCR0A is 0, the counter stays at 0, this branch wins every
            // tick and the direction stays DOWN.
            if (TCNT0 == (useRegister ? OCR0A : 255)) {
                direction = Direction.DOWN;
                if (TCNT0 > 0) {
                    TCNT0 -= 1;
                }

                OCR0A = OCR0A_DB;
                OCR0B = OCR0B_DB;

            } else if (TCNT0 == 0) {
                // Reaching the bottom turns the count upwards again. With top 3 the sequence is 0,
                // 1, 2, 3, 2, 1, 0, 1 and so on.
                direction = Direction.UP;
                TCNT0 += 1;

            } else {
                // The step is computed as an int and cast back to a byte.
                TCNT0 = (byte)(direction == Direction.UP ? TCNT0 + 1 : TCNT0 - 1);
            }

            OC0BChanged = OC0AChanged = false;

            if (TCNT0 == OCR0A) {

                // A match is taken on the tick that arrives at OCR0A, using the direction in force
                // after the step.
                switch ((CompareOutputMode)GetCompareOutPutMatchA(TCCR0A)) {
                    case CompareOutputMode.TOGGLE:
                        // TOGGLE acts only when OCR0A is the top, so it flips the pin once per
                        // cycle on the tick that reaches the top, while the direction is still UP.
                        if (useRegister) {
                            if (OC0A == PowerLevel.HIGH) {
                                OC0A = PowerLevel.LOW;
                            }
                            else if (OC0A == PowerLevel.LOW) {
                                OC0A = PowerLevel.HIGH;
                            }
                            OC0AChanged = true;
                        }
                        break;
                    case CompareOutputMode.CLEAR:
                        // CLEAR drives the pin LOW when the match is met counting up and HIGH when
                        // it is met counting down. With top 255 and OCR0A = 100, the pin is LOW
                        // from the up-count match at 100 until the down-count match at 100.
                        OC0A = direction == Direction.UP ? PowerLevel.LOW : PowerLevel.HIGH;
                        OC0AChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0A = direction == Direction.UP ? PowerLevel.HIGH : PowerLevel.LOW;
                        OC0AChanged = true;
                        break;

                }


            }

            if (TCNT0 == OCR0B) {
                switch ((CompareOutputMode)GetCompareOutPutMatchB(TCCR0A)) {
                    // Channel B applies the same direction-dependent rule with OCR0B and has no
                    // TOGGLE action.
                    case CompareOutputMode.CLEAR:
                        OC0B = direction == Direction.UP ? PowerLevel.LOW : PowerLevel.HIGH;
                        OC0BChanged = true;
                        break;
                    case CompareOutputMode.SET:
                        OC0B = direction == Direction.UP ? PowerLevel.HIGH : PowerLevel.LOW;
                        OC0BChanged = true;
                        break;
                }
            }

            // Bit 0 of TIFR0 is set whenever the tick leaves the counter at 0. In a regular cycle
            // that is the tick that brings the count down to 0; with a top of 0 it is every tick.
            if (TCNT0 == 0) {
                BitField.Set(ref TIFR0, 0);
            }


        }
    }
    #endregion
}
