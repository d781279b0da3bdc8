/*
 * Holds one shared set of waveform generators and hands timer 2 the one that matches a WGM mode.
 * Fast PWM and phase-correct PWM each appear twice: with useRegister false, TOP is fixed at 255,
 * and with useRegister true, TOP comes from OCR2A.
 */
namespace ATMega
{
	internal class WafeFormBuilder2
	{

		/// <summary>
		/// Created once when the class is first used, so every caller shares these generators,
		/// including the direction state of the phase-correct ones.
		/// </summary>
		private static WafeFormBuilder2 _instance = new WafeFormBuilder2();
		private WaveFormGenerator2[] generators;
		public static WafeFormBuilder2 Instance()
		{
            return _instance;
		}

		private WafeFormBuilder2()
		{
			generators = new WaveFormGenerator2[] { new NormalFormGenerator2(), 
				new CTCFormGenerator2(), new FastPWMGenerator2(false), new PhaseCorrectPWM2(false), new FastPWMGenerator2(true), new PhaseCorrectPWM2(true) };
		}
		public WaveFormGenerator2 this[TimerClock2.WGMode mode]
		{
			get
			{
				switch (mode)
				{
					case TimerClock2.WGMode.NORMAL:
						return generators[0];
					case TimerClock2.WGMode.PWM_PHASE_CORRECT:
						return generators[3];
					case TimerClock2.WGMode.CTC:
						return generators[1];
					case TimerClock2.WGMode.FAST_PWM:
						return generators[2];
					case TimerClock2.WGMode.PWM_PHASE_CORRECT_REGISTER:
						return generators[5];
					case TimerClock2.WGMode.FAST_PWM_REGISTER:
						return generators[4];
					// WGM values 4 and 6 have no enum member and fall here, getting phase-correct
					// PWM with TOP taken from OCR2A.
					default:
						return generators[5];//return a register mode generator if none set, just in case.
				}
			}
		}
	}

}
