/*
 * Simulates a piezo or round buzzer that turns the signal on pin 2, taken while pin 1 is low, into
 * sound through a platform component. After wiring, the first ten rising edges are measured and
 * detectWaveForm classifies the signal as analogue, PCM or square, creating a "Mixer" or "PCM"
 * component. Later edges feed that component tones or amplitude samples. draw scales a progress
 * bar from the buffer level, and ripUp quits the component.
 */
namespace com.solvaria.sim.components.audio
{
	using com.solvaria.interfaces;
	using System;
	using System.Runtime.InteropServices;

	[ComVisibleAttribute(true)]
	public class Buzzer : OpenBELNONORComponent
	{
		/// <summary>
		/// Sets how many rising edges are sampled before classification. It is also the Hz jump a
		/// square wave needs before the played tone changes.
		/// </summary>
		private const int AUTODETECT_COUNT = 10;
		protected IOpenBELNONORVoltage myInputPin;
		protected IOpenBELNONORVoltage myGndPin;
		protected IopenBELNONORXmlNode myPinout;
		protected IopenBELNONORProperty myFootprints;
		protected IopenVBBRMI mix;
		private bool initialised;
		private string currentFootprint;
		private double markFalling;
		private double autoDetectSamplePeriodSum;
		private double autoDetectSampleSum;
		private int autoDetectSampleIndex;
		private bool IsSquareWave;
		private bool IsAnalogWave;
		private bool IsPCMWave;
		private int previousAmplitude;
		private double markPreviousAmplitude;
		private IopenVBBSVGFrame progress;
		private IopenVBBSVGFrame progressFrame;
		public override void initSVGRenderer()
		{
			IopenVBBSVG svg = SVG;
			string speaker;
			if (myFootprints.Value == "Piezo")
			{
				speaker = PlatformToolkit.GetStringResource("Buzzer.XML");
			}
			else
			{
				speaker = PlatformToolkit.GetStringResource("BUZZER-ROUND.XML");
			}
			myPinout = svg.createGroup(speaker);
			svg.SetActiveGraphic(myPinout);
			progressFrame = svg.createFrame();
			progressFrame.append(svg.createCircle(14, 14, 14, "white"));
			progressFrame.append(svg.createPolygon(new float[]{9, 5, 9, 23, 23, 14, 9, 5}, "darkgreen", 1, "green"));
			progressFrame.append(svg.createRectangle(28, 7, 168, 14, "darkred", "none"));
			progressFrame.Visible = false;
			progress = svg.createFrame();
			progress.shiftX(28);
			// The bar starts at 1% width, and draw later rescales it between 0.001 and 1 of its
			// 168 width.
			progress.scalor(0.01f, 1);
			progress.append(svg.createRectangle(0, 7, 168, 14, "red", "red"));
			progress.Visible = false;
		}
		public override void propertyChanged()
		{
			// Only rebuilds after initialise, so changing Footprint swaps between the piezo and
			// round drawings.
			if (initialised)
			{
				initSVGRenderer();
			}
		}
		public override void initialise()
		{
			initialised = true;
			myFootprints = Properties.createProperty("Footprint");
			myFootprints.Description = "Footprint";
			myFootprints.Options.AddItem("Piezo");
			myFootprints.Options.AddItem("Buzzer");
			myFootprints.Value = "Piezo";
			Properties.add(myFootprints);
		}
		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			// Resets detection counters and edge timings so that the next ten edges are measured
			// afresh.
			IsSquareWave = false;
			IsAnalogWave = false;
			IsPCMWave = false;
			autoDetectSamplePeriodSum = 0;
			autoDetectSampleSum = 0;
			autoDetectSampleIndex = 0;
			lastRiseTime = 0;
			markFalling = 0;
			if (portInterface.isAWiredPin(1) && portInterface.isAWiredPin(2))
			{
				myInputPin = portInterface.getPin(2);
				myGndPin = portInterface.getPin(1);
				if (myInputPin != null)
				{
					myInputPin.RegisterAsVoltageSink(this);
				}
				if (myGndPin != null)
				{
					myGndPin.RegisterAsVoltageSink(this);
				}
			}
			lastFreq = 1;
		}
		private void detectWaveForm()
		{
			// This value is the mean frequency, the reciprocal of the average of ten periods. Ten
			// edges 0.0001 apart give 10000, which is not above 10000, so the signal counts as
			// square unless the summed non-1 voltages were non-zero.
			double period = 1.0 / (autoDetectSamplePeriodSum / AUTODETECT_COUNT);
			if (!(autoDetectSampleSum == 0))
			{
				IsAnalogWave = true;
			}
			else if (period > 10000)
			{
				IsPCMWave = true;
			}
			else
			{
				IsSquareWave = true;
				mix = PlatformToolkit.CreateComponent("Mixer");
			}
			if (IsAnalogWave || IsPCMWave)
			{
				// Analogue and PCM signals both use the "PCM" component and show the progress bar,
				// while square waves use the Mixer.
				mix = PlatformToolkit.CreateComponent("PCM");
				progress.Visible = true;
				progressFrame.Visible = true;
			}
		}
		private int previousBufferMillis;
		public override bool draw()
		{
			if (mix != null && !IsSquareWave)
			{
				// An unchanged buffer value skips the redraw. The value 5,000,000 fills the bar,
				// so 2,500,000 gives a scale of 0.5, and zero or less gives 0.001.
				int bufferMillis = mix.invoke_II_I("BufferMicros", 0, 0);
				if (previousBufferMillis == bufferMillis)
				{
					return false;
				}
				else
				{
					float scale = bufferMillis / 5000000.0f;
					if (scale <= 0)
					{
						scale = 0.001f;
					}
					if (scale > 1)
					{
						scale = 1.0f;
					}
					progress.scalor(scale, 1);
					previousBufferMillis = bufferMillis;
					return true;
				}
			}
			return false;
		}
		private double lastRiseTime;
		private double lastPeriod;
		private int currentFrequency;
		private int pos;
		private int previousFreq;
		private int lastFreq;
		private double timeSinceLastReport;
		public override void sweepPins(double elapsedTime)
		{
			if (myGndPin.isLow() && myInputPin.FallingEdge)
			{
				markFalling = elapsedTime;
			}
			if (myGndPin.isLow() && myInputPin.RisingEdge)
			{
				// Period is rise to rise and tone length is the high time from the last rise to the
				// last fall, which gives the duty cycle.
				double period = elapsedTime - lastRiseTime;
				double toneLength = markFalling - lastRiseTime;
				double toneLow = period - toneLength;
				int freq = (int) (1 / period);
				if (mix == null)
				{
					autoDetectSamplePeriodSum += period;
					if (myInputPin.Voltage != 1)
					{
						autoDetectSampleSum += myInputPin.Voltage;
					}
					++autoDetectSampleIndex;
					if (autoDetectSampleIndex == AUTODETECT_COUNT)
					{
						detectWaveForm();
					}
				}
				lastRiseTime = elapsedTime;
				timeSinceLastReport = 0;
				if (mix != null)
				{
					if (IsSquareWave)
					{
						if (!(period == 0))
						{
							int fr = (int) (1 / period);
							// This ignores jitter: a change from 1000 to 1005 keeps playing 1000,
							// while a change to 1020 switches the tone.
							if (Math.Abs(fr - currentFrequency) > AUTODETECT_COUNT)
							{
								currentFrequency = fr;
							}
						}
						mix.invoke_II_V("Play", currentFrequency, 200);
					}
					else if (IsPCMWave)
					{
						// Maps the duty cycle onto 0 to 256; a high time of 0.00003 in a period of
						// 0.0001 gives (int)76.8 = 76. A sample is sent when the level changes or
						// after more than 0.01, with a length of 1,000,000 times the time since
						// the last sample.
						int amplitude = (int) (256 * toneLength / period);
						if (amplitude != previousAmplitude || (elapsedTime - markPreviousAmplitude) > 0.01)
						{
							mix.invoke_II_V("Play", amplitude, (int) (1000000 * (elapsedTime - markPreviousAmplitude)));
							previousAmplitude = amplitude;
							markPreviousAmplitude = elapsedTime;
						}
					}
					else if (IsAnalogWave)
					{
						int amplitude = (int) (256 * myInputPin.Voltage);
						if (amplitude != previousAmplitude || (elapsedTime - markPreviousAmplitude) > 0.01)
						{
							mix.invoke_II_V("Play", amplitude, (int) (1000000 * (elapsedTime - markPreviousAmplitude)));
							previousAmplitude = amplitude;
							markPreviousAmplitude = elapsedTime;
						}
					}
				}
			}
			else
			{
				if (!myInputPin.hasAVoltageSource())
				{
					if (!(lastFreq == -1))
					{
						lastFreq = -1;
					}
				}
			}
		}
		public override double step(double elapsed, IopenBELNONORStepInfo info)
		{
			// Rising edges reset this counter. After more than 0.2 with no edge, a PCM buzzer is
			// sent amplitude 128 with length 200000.
			timeSinceLastReport += elapsed;
			if (timeSinceLastReport > 0.2)
			{
				timeSinceLastReport = 0;
				if (IsPCMWave)
				{
					mix.invoke_II_V("Play", 128, 200000);
				}
			}
			return 0.1;
		}
		public override void ripUp()
		{
			base.ripUp();
			// Clearing mix lets the next wiring run waveform detection again.
			if (mix != null)
			{
				mix.invoke_V_V("Quit");
			}
			mix = null;
		}
		public override int PinCount
		{
			get
			{
				return 2;
			}
		}
		public override void mouseClick(int button, float x, float y)
		{
			if (IsPCMWave || IsAnalogWave)
			{
				if (mix != null)
				{
					mix.invoke_V_V("Trigger");
				}
			}
		}
	}
}
