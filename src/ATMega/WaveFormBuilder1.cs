/*
 * Picks the waveform generator for each timer mode from one process-wide set of five generators
 * that is built once. The indexer maps each mode to its generator, so callers get the same object
 * every time. Any state a generator keeps, such as the counting direction of the two phase-correct
 * generators, is therefore shared by all callers.
 */
namespace ATMega {
    internal class WaveFormBuilder1 {
        
        private NormalFormGenerator1 normalGenerator;
        
        private CTCFormGenerator1 ctcGenerator;
        
        private FastPWMFormGenerator1 fastPWMGenerator;
        
        private PhaseCorrectPWMFormGenerator1 phaseCorrectGenerator;
        
        private PhaseFrequencyCorrectPWMFormGenerator1 phaseFrequencyCorrectGenerator;
        
        /// <summary>
        /// Built eagerly during type initialisation. Because the constructor is private, Instance()
        /// is the only way to reach this object.
        /// </summary>
        private static WaveFormBuilder1 _instance = new WaveFormBuilder1();
        
        public static WaveFormBuilder1 Instance() {
            return _instance;
        }
        
        private WaveFormBuilder1() {
            this.normalGenerator = new NormalFormGenerator1();
            this.ctcGenerator = new CTCFormGenerator1();
            this.fastPWMGenerator = new FastPWMFormGenerator1();
            this.phaseCorrectGenerator = new PhaseCorrectPWMFormGenerator1();
            this.phaseFrequencyCorrectGenerator = new PhaseFrequencyCorrectPWMFormGenerator1();
        }
        
        /// <summary>
        /// Several modes map to one generator, and that generator reads the exact mode from the
        /// control registers passed to Tick.
        /// </summary>
        public WaveFormGenerator1 this[TimerClock1.WGMode mode] {
            get {
                switch (mode) {
                    case TimerClock1.WGMode.NORMAL:
                        return this.normalGenerator;
                    case TimerClock1.WGMode.CTC:
                    case TimerClock1.WGMode.CTC_ICR:
                        return this.ctcGenerator;
                    case TimerClock1.WGMode.FAST_PWM_8Bit:
                    case TimerClock1.WGMode.FAST_PWM_9Bit:
                    case TimerClock1.WGMode.FAST_PWM_10Bit:
                    case TimerClock1.WGMode.FAST_PWM_ICR:
                    case TimerClock1.WGMode.FAST_PWM_OCR:
                        return this.fastPWMGenerator;
                    case TimerClock1.WGMode.PWM_PHASE_CORRECT_8Bit:
                    case TimerClock1.WGMode.PWM_PHASE_CORRECT_9Bit:
                    case TimerClock1.WGMode.PWM_PHASE_CORRECT_10Bit:
                    case TimerClock1.WGMode.PWM_PHASE_CORRECT_ICR:
                    case TimerClock1.WGMode.PWM_PHASE_CORRECT_OCR:
                        return this.phaseCorrectGenerator;
                    case TimerClock1.WGMode.PWM_PHASE_FREQUENCY_CORRECT_ICR:
                    case TimerClock1.WGMode.PWM_PHASE_FREQUENCY_CORRECT_OCR:
                        return this.phaseFrequencyCorrectGenerator;
                }
                // Values outside the listed cases fall back to the normal-mode generator, so the
                // indexer never returns null.
                return this.normalGenerator;
            }
        }
    }
}
