using garvalin;

namespace ATMega
{
    /// <summary>
    /// Handles the Timer 1 wave form generator system.
    /// </summary>
    /// <example>
    /// <list>
    /// <item>It owns reads and updates the following registers: TCNT, TIFR, OCRA, OCRB.</item>
    /// <item>It only reads the following registers: TCCRA, TCCRB, TCNT, ICR1.</item>
    /// </list>
    /// </example>
    internal abstract class WaveFormGenerator1
    {
        #region Chip Override
        /// <summary>
        /// assync event. It is used to sync the wave from generator engine with the chip engine.
        /// </summary>
        /// <param name="TCCR1A">The TCC1R1A register value.</param>
        /// <param name="TCCR1B">The TCC1R1B register value.</param>
        /// <param name="TCCR1C">The TCC1R1C register value.</param>
        /// <param name="TCNT">The TCNT1 register value.</param>
        /// <param name="ICR1">The ICR1 register value.</param>
        /// <param name="OCR1A_DB">The OCR1A register (with wave generator mode = PWM phase and correct double buffering mechanism active) value.</param>
        /// <param name="OCR1B_DB">The OCR1AB register (with wave generator mode = PWM phase and correct double buffering mechanism active) value.</param>
        /// <param name="OCR1A">The double buffered OCR1A variable.</param>
        /// <param name="OCR1B">The double buffered OCR1B variable.</param>
        /// <param name="TIFR1">The TIFR1 register variable.</param>
        /// <param name="OC1A">The OC1A variable.</param>
        /// <param name="OC1AChanged">The OC1AChanged variable.</param>
        /// <param name="OC1B">The OC1B variable.</param>
        /// <param name="OC1BChanged">The OC1BChanged variable.</param>
        public abstract void Tick(byte TCCR1A, byte TCCR1B, ref byte TCCR1C, ref ushort TCNT, ushort ICR1, ushort OCR1A_DB, ushort OCR1B_DB, ref ushort OCR1A, ref ushort OCR1B, ref byte TIFR1, ref PowerLevel OC1A, out bool OC1AChanged, ref PowerLevel OC1B, out bool OC1BChanged);
        #endregion
        #region Common Code
        /// <summary>
        /// Gets the compare output mode for channel A from the TCCR1A register.
        /// </summary>
        /// <param name="TCCR1A">The TCCR1A register value.</param>
        /// <returns>The compare output mode bits (COM1A1:COM1A0).</returns>
        protected int GetCompareOutPutMatchA(byte TCCR1A)
        {
            // The byte widens to a non-negative int of 0 to 255, so shifting by 6 leaves only bits
            // 7:6 and needs no mask. The result is always 0 to 3. For example, 0xC0 gives 3 and
            // 0x80 gives 2.
            return TCCR1A >> 6;
        }

        /// <summary>
        /// Gets the compare output mode for channel B from the TCCR1A register.
        /// </summary>
        /// <param name="TCCR1A">The TCCR1A register value.</param>
        /// <returns>The compare output mode bits (COM1B1:COM1B0).</returns>
        protected int GetCompareOutPutMatchB(byte TCCR1A)
        {
            // Bits 5:4 drop to 1:0, and the channel A bits land on 3:2, so the mask keeps only
            // channel B. The result is always 0 to 3. For example, 0xE0 >> 4 is 0x0E, and 0x0E &
            // 0x3 is 2.
            return (TCCR1A >> 4) & 0x3;
        }
        #endregion
    }
}
