/*
 * Implements a logic-analyser instrument sheet that samples a list of probe components while a
 * simulation runs and shows the captures on a screen control. The constructor reads the mode and
 * timebase index from the sheet's XML file and builds the panel: a screen, a trigger panel, and a
 * timebase panel holding a capture light and Trace/Capture buttons. BuildRuntime collects the
 * probes and builds one label and trigger row per probe. LaunchRuntime resets the sweep state and
 * presses Trace. From then on, each SweepProbes call either checks the trigger, which leads to
 * StartSampling, or samples inside the capture window and calls Display once past its end. Display
 * repaints the screen and starts a thread that clears the capture light and then re-arms (trace)
 * or stops (capture).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.solvaria.interfaces;
using com.solvaria.sim.components.VirtualInstruments;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR.SheetEditors.Instruments
{
	public class VirtualInstrument : BELNONOR.Core.DesignSheet, TriggerListener
	{
		/// <summary>
		/// Any failure while reading the settings is swallowed, such as a missing file, a missing
		/// SETTINGS node or attribute, or a non-integer value. In that case mode stays MODE_NONE
		/// and the timebase index stays 12. The value t is an index into TimeBaseControl, matching
		/// the TimeBaseIndex that ToXml writes back.
		/// </summary>
		public VirtualInstrument(BELNONOR.Core.BELNONORProjectX parent, Uri filename) : base(parent)
		{
			DesignFile = filename;
			XmlDocument doc = new XmlDocument();
			int m = MODE_NONE;
			int t = 12;
			try
			{
				doc.Load(DesignFile.LocalPath);
				m = Conversions.ToInteger(doc.DocumentElement.SelectSingleNode("//SETTINGS").Attributes.GetNamedItem("mode").Value);
				t = Conversions.ToInteger(doc.DocumentElement.SelectSingleNode("//SETTINGS").Attributes.GetNamedItem("timebase").Value);
			}
			catch (Exception ex)
			{
			}
			// Mode is assigned before the buttons are built so that their initial pressed states
			// reflect the saved mode.
			mode = m;
			gxPanel = new Panel();
			gxPanel.Resize += handleResize;

			bmpTriggerOn = BELNONORCore.getEmbeddedBitmap("TriggerOn.BMP");
			bmpTriggerOff = BELNONORCore.getEmbeddedBitmap("TriggerOff.BMP");
			// These bitmaps are static and shared by every instance, so only the first instance
			// loads them; only bmpLeftUp is tested as the marker.
			if ((bmpLeftUp == null))
			{
				bmpLeftUp = BELNONORCore.getEmbeddedBitmap("LEFT_ARROW.BMP");
				bmpLeftDown = BELNONORCore.getEmbeddedBitmap("LEFT_ARROW_DOWN.BMP");
				bmpRightUp = BELNONORCore.getEmbeddedBitmap("RIGHT_ARROW.BMP");
				bmpRightDown = BELNONORCore.getEmbeddedBitmap("RIGHT_ARROW_DOWN.BMP");
				bmpDONTCARE = BELNONORCore.getEmbeddedBitmap("DONTCARE.BMP");
				bmpRISING = BELNONORCore.getEmbeddedBitmap("RISING.BMP");
				bmpFALLING = BELNONORCore.getEmbeddedBitmap("FALLING.BMP");
				bmpHIGH = BELNONORCore.getEmbeddedBitmap("HIGH.BMP");
				bmpLOW = BELNONORCore.getEmbeddedBitmap("LOW.BMP");
			}
			gxPanel.Visible = true;
			gxPanel.Dock = DockStyle.Fill;
			gxPanel.AutoSize = true;
			triggerPanel = new BorderPanelControl();
			triggerPanel.Width = 180; // don't change this! It's a hack!
			triggerPanel.Visible = true;
			gxPanel.Controls.Add(triggerPanel);
			timeDivPanel = new BorderPanelControl();
			timeDivPanel.Width = 180; // don't change this! It's a hack!
			timeDivPanel.Visible = true;
			gxPanel.Controls.Add(timeDivPanel);
			screen = new ScreenControl(this);
			screen.Visible = true;
			gxPanel.Controls.Add(screen);
			captureLight = new CaptureControl();
			timeDivPanel.Controls.Add(captureLight);
			// This centres the light in the 180-pixel panel: a 40-pixel-wide light gets Left =
			// (180 - 40) / 2 = 70.
			captureLight.Left = (int)System.Math.Round(((timeDivPanel.Width - captureLight.Width) / 2.0));
			captureLight.Top = GRID_ROWS;
			captureLight.Visible = true;
			timeDivision = new TimeBaseControl(t);
			timeDivision.TimeBaseChanged += SetTimeBase;
			timeDivPanel.Controls.Add(timeDivision);
			timeDivision.Width = 160;
			timeDivision.Height = 17;
			// (180 - 160) / 2 puts the timebase control 10 pixels from each edge.
			timeDivision.Left = (int)System.Math.Round(((timeDivPanel.Width - timeDivision.Width) / 2.0));
			timeDivision.Top = captureLight.Top + captureLight.Height + 5;
			timeDivision.Visible = true;

			butTrigger = new LogicAnalyserButton("Trigger");
			butTrace = new LogicAnalyserButton("Trace");
			butTrace.Top = timeDivision.Top + timeDivision.Height + 5;
			butTrace.Left = GRID_COLS;
			butTrace.ButtonState = mode == MODE_TRACE;
			butTrace.ButtonPressed += handleTraceButtonPressed;
			butCapture = new LogicAnalyserButton("Capture");
			butCapture.Top = butTrace.Top + butTrace.Height + 5;
			butCapture.Left = GRID_COLS;
			butCapture.ButtonState = mode == MODE_CAPTURE;
			butCapture.ButtonPressed += handleCaptureButtonPressed;
			timeDivPanel.Controls.Add(butCapture);
			timeDivPanel.Controls.Add(butTrace);
			screen.BringToFront();
			AddTitle(gxPanel);
		}

		private void handleTriggerOffsetChanged(object sender, EventArgs e)
		{
			Updater();
		}

		/// <summary>
		/// Capture and Trace are mutually exclusive, so Trace is always released first. Releasing
		/// Capture only sets MODE_NONE and leaves mSampling as it is, so a sweep already under way
		/// still runs to its finish.
		/// </summary>
		private void handleCaptureButtonPressed(bool state)
		{
			butTrace.ButtonState = false;
			if (state)
			{
				butCapture.ButtonState = true;
				mode = MODE_CAPTURE;
				capture();
			}
			else
			{
				butCapture.ButtonState = false;
				mode = MODE_NONE;
			}
		}

		private void handleTraceButtonPressed(bool state)
		{
			butCapture.ButtonState = false;
			if (state)
			{
				butTrace.ButtonState = true;
				mode = MODE_TRACE;
				capture();
			}
			else
			{
				butTrace.ButtonState = false;
				mode = MODE_NONE;
			}
		}

		/// <summary>
		/// Returns false while probes is null, that is, before BuildRuntime has run.
		/// </summary>
		private bool HasEdgeTrigger()
		{
			if (probes == null)
				return false;

			foreach (LogicAnalyserProbe probe in probes)
			{
				if (probe.TriggerIsEdgeTrigger)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// With an edge trigger, this only arms the analyser and lets SweepProbes start sampling
		/// when CheckTrigger fires; without one, sampling starts at once from the last sweep time.
		/// </summary>
		private void capture()
		{
			if (HasEdgeTrigger())
				mWaitingForTrigger = true;
			else
				StartSampling();
		}

		public int CaptureMode
		{
			get { return mode; }
		}

		/// <summary>
		/// Runs off the UI thread. Once the light is cleared, trace mode re-arms for another
		/// capture, while capture mode is single-shot and releases its button.
		/// </summary>
		private void ScreenRefreshedThread()
		{
			System.Threading.Thread.Sleep(100);  // allow updateScreen to update the capture light
			captureLight.Sampling = false;
			System.Threading.Thread.Sleep(100);  // allow updateScreen to update the capture light
			if (mode == MODE_TRACE)
			{
				capture();
			}
			else if (mode == MODE_CAPTURE)
			{
				handleCaptureButtonPressed(false);
			}
		}

		/// <summary>
		/// Starts a new thread on every call, so each capture shown gets its own follow-up.
		/// </summary>
		public void ScreenRefreshed()
		{
			new System.Threading.Thread(ScreenRefreshedThread).Start();
		}


		public bool isTriggered
		{
			get { return TriggerIsSet; }
		}

		public IList<LogicAnalyserProbe> LogicProbes
		{
			get { return probes; }
		}

		/// <summary>
		/// Example: with a trigger set and triggerDataIsReady false, this returns false even when
		/// the light is not sampling.
		/// </summary>
		public bool DataReady
		{
			get
			{
				if (captureLight.Sampling)
					return false;
				else
					return !(TriggerIsSet & !triggerDataIsReady);
			}
		}

		public double TimeDiv
		{
			get { return timeDivision.TimeBase; }
		}

		/// <summary>
		/// The time argument is not used; the screen is just repainted, and TimeDiv reads the
		/// control's current value.
		/// </summary>
		public void SetTimeBase(double time)
		{
			Updater();
		}

		/// <summary>
		/// The window starts at the last sweep time and spans 20 divisions. With TimeDiv 0.001 it
		/// ends at start + 0.02, while each probe is given 0.022 of buffer.
		/// </summary>
		private void StartSampling()
		{
			mWaitingForTrigger = false;
			mCaptureStart = previousSweep;
			mCaptureFinish = previousSweep + 20 * TimeDiv;
			foreach (LogicAnalyserProbe probe in probes)
			{
				probe.StartSampling(22*TimeDiv); // 22 to allow a bit extra on the end
			}
			// Set last: the sweeps (on the simulation's thread) sample only once the window and
			// the probes' new captures are in place.
			mSampling = true;
			captureLight.Sampling = true;
		}


		/// <summary>
		/// Repeated calls with the same t are ignored. Samples are stored relative to
		/// mCaptureStart. Any exception is swallowed, so the caller never sees a failure from a
		/// sweep.
		/// </summary>
		public void SweepProbes(double t)
		{
			try
			{
				if (t != previousSweep)
				{
					previousSweep = t;

					if (mSampling)
					{
						foreach (LogicAnalyserProbe probe in probes)
						{
							probe.Sample(t - mCaptureStart);
						}

						// Display clears mSampling, so from the next sweep on control falls
						// through to the trigger branch.
						if (t > mCaptureFinish)
							Display();
					}
					else if (mWaitingForTrigger && CheckTrigger())
					{
						StartSampling();
					}
				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Edge-trigger probes are ORed together and all other probes are ANDed. If no probe has an
		/// edge trigger, foundEdgeTrigger stays true and only the AND decides. Example: A rising
		/// and B high fire only when A's edge and B's level are both seen. With MODE_NONE the
		/// result is always false.
		/// </summary>
		private bool CheckTrigger()
		{
			bool foundEdgeTrigger = true;
			bool fireEventTrigger = false;
			bool foundOtherTrigger = true;

			if (mode != MODE_NONE)
			{
				foreach (LogicAnalyserProbe probe in probes)
				{
					if (probe.TriggerIsEdgeTrigger)
					{
						foundEdgeTrigger = false;
						fireEventTrigger = fireEventTrigger | probe.Triggered();
					}
					else
					{
						foundOtherTrigger = foundOtherTrigger & probe.Triggered();
					}
				}
				return (foundEdgeTrigger || fireEventTrigger) && foundOtherTrigger;
			}

			return false;
		}


		/// <summary>
		/// All sweep state is reset before Trace is pressed, so the analyser either waits for a
		/// trigger or starts sampling from time 0.
		/// </summary>
		public override void LaunchRuntime(IDebugController master)
		{
			running = true;
			previousSweep = 0;
			mSampling = false;
			mCaptureFinish = 0;
			mCaptureStart = 0;
			mWaitingForTrigger = false;
			handleTraceButtonPressed(true);
		}

		/// <summary>
		/// Sweeps and the refresh thread call this off the UI thread. Invoke re-enters this method
		/// synchronously on the screen's thread before Refresh runs.
		/// </summary>
		public void Updater()
		{
			if (screen.InvokeRequired)
			{
				screen.Invoke(new doUpdateCallback(Updater), new object[0]);
				return;
			}
			screen.Refresh();
		}

		public override void StopSim()
		{
			triggered = false;
			triggerDataIsReady = false;
			running = false;
		}

		public delegate void doUpdateCallback();

		/// <summary>
		/// Layout is skipped until the panel is taller than 10 pixels.
		/// </summary>
		private void handleResize(object sender, EventArgs e)
		{
			if (gxPanel.Height > GRID_ROWS)
			{
				LayoutControlPanel();
				LayoutTriggerPanel();
			}
		}

		/// <summary>
		/// The panels are stacked from the right, 20 pixels from the top. With gxPanel 800 wide,
		/// the timebase panel's Left is 620, the trigger panel's Left is 440, and the screen is 440
		/// wide.
		/// </summary>
		private void LayoutControlPanel()
		{
			timeDivPanel.Top = GRID_COLS;
			timeDivPanel.Left = gxPanel.Width - timeDivPanel.Width;
			timeDivPanel.Height = gxPanel.Height - GRID_COLS;

			triggerPanel.Top = GRID_COLS;
			triggerPanel.Height = gxPanel.Height - GRID_COLS;
			triggerPanel.Left = gxPanel.Width - triggerPanel.Width - timeDivPanel.Width;

			screen.Top = GRID_COLS;
			screen.Left = 0;
			screen.Width = triggerPanel.Left;
			screen.Height = triggerPanel.Height;
		}

		/// <summary>
		/// Rows are spaced by (height - 50) / 10, so a 550-pixel panel gives 50 pixels per row.
		/// Labels sit at x = 20 and trigger rows at x = 100, both starting at y = 35. Nothing is
		/// laid out before BuildRuntime has created the labels.
		/// </summary>
		private void LayoutTriggerPanel()
		{
			double spacing = (((gxPanel.Height - 50))/(double)GRID_ROWS);

			double labelTop;

			if (probeLabels != null)
			{
				labelTop = GRID_ROWS + 25;
				foreach (Label l in probeLabels)
				{
					l.Location = new Point(GRID_COLS, (int)System.Math.Round(labelTop));
					l.Visible = true;
					labelTop = (labelTop + spacing);
				}
				labelTop = GRID_ROWS + 25;
				foreach (TriggerElement e in triggerElements)
				{
					e.Location = new Point(100, (int)System.Math.Round(labelTop));
					labelTop = (labelTop + spacing);
				}
			}
		}

		public override string SheetType
		{
			get
			{
				return DESIGN_SHEET_TYPE_VIRTUAL_LAB_INSTRUMENT;
			}
		}

		public override string Extension
		{
			get
			{
				return ".VLI";
			}
		}


		/// <summary>
		/// Writes the same SETTINGS mode and timebase attributes that the constructor reads back.
		/// </summary>
		public override string ToXml(bool snapShot)
		{
			string s = "<VIRTUAL-LOGIC-ANALYSER>\r\n";
			s = s + "\t<SETTINGS mode=\"" + Conversions.ToString(mode) + "\"" + "  timebase=\"" + Conversions.ToString(timeDivision.TimeBaseIndex) + "\"" + "  />\r\n";
			s = s + "</VIRTUAL-LOGIC-ANALYSER>\r\n";
			return s;
		}

		/// <summary>
		/// The first pass does nothing. On later passes the probe components are looked up by the
		/// name "[project]sheet". If none are found and there is exactly one breadboard sheet and
		/// one instrument sheet, any probe component on the breadboard is used instead. The probe
		/// list, labels and trigger rows are then rebuilt from scratch.
		/// </summary>
		public override bool BuildRuntime(BELNONOR.Core.BuildInfo info)
		{
			if (info.IsFirstPass)
				return true;

			// we need to find the ports for this instrument in order to assign the nets correctly.
			string displayName = "[" + Project.DisplayName + "]" + DisplayName;
			List<IDXComponentCallback> insComponent = Solution.FindComponentProperty(DESIGN_SHEET_TYPE_BREADBOARD, DESIGN_SHEET_TYPE_VIRTUAL_LAB_INSTRUMENT, displayName);
			if (insComponent.Count == 0)
			{
				List<BELNONOR.Core.DesignSheet> breadBoardSheets = Solution.FindSheetType(DESIGN_SHEET_TYPE_BREADBOARD);
				List<BELNONOR.Core.DesignSheet> logicSheets = Solution.FindSheetType(DESIGN_SHEET_TYPE_VIRTUAL_LAB_INSTRUMENT);

				// if there is one breadboad sheet and one (virtual logic analyser) instrument then we have an error in the
				// displayName calcualtion above so simply look for a connected instrument:
				if (breadBoardSheets.Count == 1 & logicSheets.Count == 1)
					insComponent = Solution.FindComponent(DESIGN_SHEET_TYPE_BREADBOARD, "OpenBELNONORLibVB.VirtualInstruments.LogicAnalyserProbe");
			}

			probes = new List<LogicAnalyserProbe>();
			foreach (BELNONOR.Core.Component component in insComponent)
			{
				// A component that is not a LogicAnalyserProbe makes this cast throw
				// InvalidCastException.
				LogicAnalyserProbe p = (LogicAnalyserProbe)(object)component.BELNONORComponent;
				probes.Add(p);
			}

			if (probeLabels != null)
			{
				foreach (Label label in probeLabels)
				{
					triggerPanel.Controls.Remove(label);
				}
			}
			if (triggerElements != null)
			{
				foreach (TriggerElement e in triggerElements)
				{
					// The handler is detached so that discarded rows no longer write trigger
					// changes into probes.
					e.TriggerChanged -= handleTriggerUpdate;
					triggerPanel.Controls.Remove(e);
				}
			}
			Label tmpLabel = new Label();

			probeLabels = new List<Label>();
			triggerElements = new List<TriggerElement>();
			TriggerIsSet = false;
			triggered = false;

			foreach (LogicAnalyserProbe p in probes)
			{
				// Each probe gets a reference back to this instrument, and each trigger row keeps
				// its probe in Tag for handleTriggerUpdate.
				p.Instrument = this;

				tmpLabel = new Label();
				tmpLabel.Text = p.getPropertyValueString("Name", "Probe");
				tmpLabel.BackColor = Color.FromArgb(234, 232, 226);
				tmpLabel.Visible = true;

				TriggerElement e1  = new TriggerElement();
				e1.Tag = p;
				e1.Trigger = p.TriggerType;
				// TriggerIsSet ends true if at least one probe has a nonzero trigger type.
				if (p.TriggerType != 0)
				{
					TriggerIsSet = true;
				}

				e1.TriggerChanged += handleTriggerUpdate;

				triggerElements.Add(e1);

				probeLabels.Add(tmpLabel);
				triggerPanel.Controls.Add(e1);
				triggerPanel.Controls.Add(tmpLabel);
				tmpLabel.BringToFront();
				e1.BringToFront();
			}
			
			LayoutControlPanel();
			LayoutTriggerPanel();
			return true;
		}


		/// <summary>
		/// Copies the row's trigger into the probe held in its Tag, then recomputes TriggerIsSet
		/// across all probes.
		/// </summary>
		private void handleTriggerUpdate(TriggerElement trigger)
		{
			((LogicAnalyserProbe)trigger.Tag).TriggerType = trigger.Trigger;
			TriggerIsSet = false;
			foreach (LogicAnalyserProbe probe in probes)
			{
				if (probe.TriggerType != 0)
				{
					TriggerIsSet = true;
				}
			}
		}

		public override Panel getEditor()
		{
			return gxPanel;
		}

		public override Panel getRuntime()
		{
			return gxPanel;
		}

		public override string getTreeImage
		{
			get
			{
				return "VLI";
			}
		}

		public override int getDefaultViewSlot()
		{
			return 2;
		}

		public void Display()
		{
			// Guarded so a capture is shown and followed up only once even though sweeps past the
			// finish keep calling this.
			if (mSampling)
			{
				mSampling = false;
				Updater();
				ScreenRefreshed();
			}
		}

		private const int GRID_LEFT = 35;
		private const int GRID_TOP = 28;
		private const int GRID_RIGHT = 465;
		private const int GRID_BOTTOM = 270;
		private const int LABELS_LEFT = 510;
		private const int GRID_COLS = 20;
		private const int GRID_ROWS = 10;
		/// <summary>
		/// These are the mode values saved in the XML: 0 none, 1 trace, 2 capture.
		/// </summary>
		private int MODE_NONE = 0;
		private int MODE_TRACE = 1;
		private int MODE_CAPTURE = 2;
		private int mode;
		private Panel gxPanel;

		private ScreenControl screen;
		private BorderPanelControl triggerPanel;
		private BorderPanelControl timeDivPanel;
		private CaptureControl captureLight;
		private Bitmap bmpTriggerOn;
		private Bitmap bmpTriggerOff;
		private bool running;
		private int x;
		private double scaleX;
		private double scaleY;
		private List<LogicAnalyserProbe> probes;
		private List<Label> probeLabels;
		private List<TriggerElement> triggerElements;
		private TimeBaseControl timeDivision;
		private bool triggered;
		private bool TriggerIsSet;
		private int recordCount;
		private bool triggerDataIsReady;
		private int readyCount;
		private Point captureLocation;
		private Point triggerLocation;
		private bool triggerOnOff = false;
		private Label lblTimeDiv;
		private LogicAnalyserButton butTrigger;
		private LogicAnalyserButton butCapture;
		private LogicAnalyserButton butTrace;
		internal static Bitmap bmpLeftUp;
		internal static Bitmap bmpLeftDown;
		internal static Bitmap bmpRightUp;
		internal static Bitmap bmpRightDown;
		internal static Bitmap bmpDONTCARE;
		internal static Bitmap bmpRISING;
		internal static Bitmap bmpFALLING;
		internal static Bitmap bmpHIGH;
		internal static Bitmap bmpLOW;
		private double previousSweep;
		private bool mSampling;
		private double mCaptureFinish;
		private double mCaptureStart;
		private bool mWaitingForTrigger;
	}
}
