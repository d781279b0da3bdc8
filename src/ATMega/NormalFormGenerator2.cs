/*
 * Simulates one clock step of an 8-bit timer in normal counting mode, driving two compare output
 * pins from control-register bits. Each Tick increments the counter, flags its wrap to zero in
 * TIFR2, and loads the compare registers from their buffered copies. It then applies any pending
 * forced compare action, and then the configured action when the counter equals either compare
 * value. All register and pin state is passed in by reference, so the caller holds it between
 * ticks and must pass the updated values into the next call.
 */
using System;
using garvalin;

namespace ATMega
{
    class NormalFormGenerator2 : WaveFormGenerator2
    {
        /// <summary>
        /// Member order gives the values 0 to 3, matching the two-bit fields decoded from TCCR2A,
        /// which is why those results are cast straight to this enum.
        /// </summary>
        public enum CompareOutputMode
        {
            DISCONNECTED,
            TOGGLE,
            CLEAR,
            SET
        }

        /// <summary>
        /// Both changed flags are set only when a forced or matched action drives a pin this tick.
        /// </summary>
        public override void Tick(Byte TCCR2A,
            ref Byte TCCR2B, ref Byte TCNT2, Byte OCR2A_DB,
            Byte OCR2B_DB, ref Byte OCR2A,
            ref Byte OCR2B, ref Byte TIFR2,
            ref PowerLevel OC2A, out Boolean OC2AChanged,
            ref PowerLevel OC2B, out Boolean OC2BChanged)
        {
            // Byte arithmetic wraps, so 255 becomes 0, and that wrap raises the overflow flag
            // below.
            ++TCNT2;
            if (TCNT2 == 0)
            {
                BitField.Set(ref TIFR2, 0x0);
            }
            // The buffered values are loaded before the comparisons, so a new compare value
            // already counts on this same tick.
            OCR2A = OCR2A_DB;
            OCR2B = OCR2B_DB;

            OC2AChanged = false;
            OC2BChanged = false;

            Int32 mode;
            // Bit 0x7 of TCCR2B is a one-shot force request for channel A: the channel's action
            // runs at once, whatever the counter holds, and the bit is cleared afterwards so it
            // fires only once.
            if (BitField.Get(TCCR2B, 0x7))
            {
                mode = GetCompareOutPutMatchA(TCCR2A);
                switch (mode)
                {
                    case (Int32)CompareOutputMode.TOGGLE:
                        // A forced toggle reports a change only when the pin was HIGH or LOW; any
                        // other level is left as it is and unreported.
                        if (OC2A == PowerLevel.HIGH)
                        {
                            OC2AChanged = true;
                            OC2A = PowerLevel.LOW;
                        }
                        else if (OC2A == PowerLevel.LOW)
                        {
                            OC2AChanged = true;
                            OC2A = PowerLevel.HIGH;
                        }
                        break;
                    case (Int32)CompareOutputMode.CLEAR:
                        OC2A = PowerLevel.LOW;
                        OC2AChanged = true;
                        break;
                    case (Int32)CompareOutputMode.SET:
                        OC2A = PowerLevel.HIGH;
                        OC2AChanged = true;
                        break;
                }
                BitField.Clear(ref TCCR2B, 0x7);
            }

            // Channel B is forced the same way, using bit 0x6 and its own mode field.
            if (BitField.Get(TCCR2B, 0x6))
            {
                mode = GetCompareOutPutMatchB(TCCR2A);
                switch (mode)
                {
                    case (Int32)CompareOutputMode.TOGGLE:
                        if (OC2B == PowerLevel.HIGH)
                        {
                            OC2BChanged = true;
                            OC2B = PowerLevel.LOW;

                        }
                        else if (OC2B == PowerLevel.LOW)
                        {
                            OC2BChanged = true;
                            OC2B = PowerLevel.HIGH;
                        }
                        break;
                    case (Int32)CompareOutputMode.CLEAR:
                        OC2B = PowerLevel.LOW;
                        OC2BChanged = true;
                        break;
                    case (Int32)CompareOutputMode.SET:
                        OC2B = PowerLevel.HIGH;
                        OC2BChanged = true;
                        break;
                }
                BitField.Clear(ref TCCR2B, 0x6);
            }

            CompareOutputMode com;

            // With OCR2A = 100, the match action runs on the tick where the counter steps from 99
            // to 100, and again 256 ticks later.
            if (TCNT2 == OCR2A)
            {
                com = (CompareOutputMode)GetCompareOutPutMatchA(TCCR2A);
                switch (com)
                {
                    case CompareOutputMode.DISCONNECTED:
                        break;
                    // Unlike the forced case, a matched toggle sets the changed flag even when the
                    // pin was neither HIGH nor LOW.
                    case CompareOutputMode.TOGGLE:
                        if (OC2A == PowerLevel.HIGH)
                        {
                            OC2A = PowerLevel.LOW;
                        }
                        else if (OC2A == PowerLevel.LOW)
                        {
                            OC2A = PowerLevel.HIGH;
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
                }
            }

            // Channel B is checked independently, so both channels may act on the same tick when
            // their compare values are equal.
            if (TCNT2 == OCR2B)
            {
                com = (CompareOutputMode)GetCompareOutPutMatchB(TCCR2A);
                switch (com)
                {
                    case CompareOutputMode.DISCONNECTED:
                        break;
                    case CompareOutputMode.TOGGLE:
                        if (OC2B == PowerLevel.HIGH)
                        {
                            OC2B = PowerLevel.LOW;
                        }
                        else if (OC2B == PowerLevel.LOW)
                        {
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
    }
}
