/*
 * Models a one-pin probe that reads a simulated voltage node, draws itself as an image with a text
 * label, and records voltage changes for an attached instrument. initialise creates the
 * Instrument, Name, Trigger and Range properties, and wirePins then binds pin 1 as a voltage sink
 * and picks a fixed or automatic display range. StartSampling begins a capture. Sample stores a
 * point only when the voltage has changed, and step counts the capture time down and calls the
 * instrument's Display when it runs out. sweepPins passes each sweep on to the instrument.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.sim.components.VirtualInstruments
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class LogicAnalyserProbe : OpenBELNONORComponent
    {
        protected const int BUFFER_SIZE = 65536;
        /// <summary>
        /// BUFFER_SIZE is a power of two, so ANDing an index with this mask wraps it into 0..65535;
        /// for example 65537 &amp; BUFFER_MOD_MASK gives 1.
        /// </summary>
        protected const int BUFFER_MOD_MASK = BUFFER_SIZE-1; 
        protected const int BUFFER_HALF_SIZE = BUFFER_SIZE/2; 

        //instance variables
        private TriggerListener myInstrument;

        /// <summary>
        /// Property handles stay null until initialise runs, so initSVGRenderer, Name and wirePins
        /// must be called after it.
        /// </summary>
        protected IopenBELNONORProperty ptyInstrument;
        protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyTrigger;
        protected IopenBELNONORProperty ptyRange;

        protected IopenBELNONORXmlNode myPinout;
        protected IopenBELNONORXmlNode myText;
        /// <summary>
        /// Node bound to pin 1 in wirePins and null while the pin is unwired. getValue,
        /// SampleVoltage and Triggered treat null as low, 0 V and triggered respectively.
        /// </summary>
        protected IOpenBELNONORVoltage myInputPin;
        private bool mIsWired;

        /// <summary>
        /// Trigger codes in the same order as the Trigger property's options; TriggerType and the
        /// Instrument setter translate between the two forms.
        /// </summary>
        public const int TRIGGER_NONE = 0;
        public const int TRIGGER_RISING = 1;
        public const int TRIGGER_FALLING = 2;
        public const int TRIGGER_HIGH = 3;
        public const int TRIGGER_LOW = 4;
        public const int TRIGGER_MATCH = 5;
        /// <summary>
        /// Mode read by Triggered. It is refreshed from the Trigger property text only when
        /// Instrument is assigned, or set directly through TriggerType.
        /// </summary>
        private int myTrigger;

        /// <summary>
        /// Display range in volts. wirePins resets it, and MaxRange and MinRange change it only in
        /// Auto mode.
        /// </summary>
        private double max_ = 1.0;
        private double min_ = 0.0;
        /// <summary>
        /// Time left in the current capture, in the same units as step's elapsed; zero or below
        /// means no capture is running.
        /// </summary>
        private double samplePeriod;
        private double samplingDuration;
        /// <summary>
        /// Last stored voltage, compared in Sample so that only changes are recorded.
        /// </summary>
        private double previousSample;

        /// <summary>
        /// Captured points, null until StartSampling. The first point is at time 0, and later ones
        /// carry the time passed to Sample.
        /// </summary>
        public List<VoltageSample> samples;

        private bool auto;

        /// <summary>
        /// Builds a group holding a 24 by 42 probe image, a pin line at its bottom edge (0, 42) and
        /// a label showing the Name property, then makes that group the active graphic.
        /// </summary>
        public override void initSVGRenderer()
        {
            IopenVBBSVG target = SVG;

            // build the svg component
            myPinout = target.createGroup();

            String image = PlatformToolkit.GetImage64Resource("AnalyserProbe.bmp");
            myPinout.AppendChild(target.createImage(image, 0, 0, 24, 42, 0.0F));

            myPinout.AppendChild(target.createPinLine(0, 42, 0, 42, 1));

            myText = target.createText(0, 0, "Arial", 8, "black", ptyName.Value);
            myPinout.AppendChild(myText);

            // set as the active node in the SVG canvas
            target.SetActiveGraphic(myPinout);
        }

        public double MaxRange
        {
            get { return max_; }
            set
            {
                // Auto mode only: value is scaled by 5, raised to the next step of 6, 9, 12, 15,
                // 24, 50 or 100, then divided back. For 2 V, m is 10, which exceeds 9, so m
                // becomes 12 and the maximum is 2.4. For 0.8 V, m is 4, no step applies and the
                // maximum stays 0.8. Anything above 10 V gives 20. The result can be lower than
                // the previous maximum.
                if (auto && value != max_)
                {
                    // Calcuate the next greater scale
                    double m = value*5;
                    if (m > 50) m = 100;
                    else if (m > 24) m = 50;
                    else if (m > 15) m = 24;
                    else if (m > 12) m = 15;
                    else if (m > 9) m = 12;
                    else if (m > 6) m = 9;
                    else if (m > 5) m = 6;
                    max_ = m/5;
                }
            }
        }

        public double MinRange
        {
            get { return min_; }
            set
            {
                // Mirror of MaxRange for negative values: -2 V gives m = -10, which is below -9,
                // so the minimum becomes -2.4. Values from -1 V upward pass through unchanged.
                if (auto && value != min_)
                {
                    double m = value*5;
                    if (m < -50) m = -100;
                    else if (m < -24) m = -50;
                    else if (m < -15) m = -24;
                    else if (m < -12) m = -15;
                    else if (m < -9) m = -12;
                    else if (m < -6) m = -9;
                    else if (m < -5) m = -6;
                    min_ = m/5;
                }
            }
        }

        /// <summary>
        /// Adds notify as a listener only when pin 1 is wired, and returns the node. A null return
        /// tells the caller that nothing was registered.
        /// </summary>
        public IOpenBELNONORVoltage registerListener(IOpenBELNONORVoltageChangeListener notify)
        {
            if (myInputPin != null)
                myInputPin.RegisterAsVoltageListener(notify);
            return myInputPin;
        }

        public IOpenBELNONORVoltage VoltageNode { get { return myInputPin; } }

        public override void propertyChanged()
        {
            // Update the label as appropriate
            if (ptyName != null & myText != null)
                myText.Value = ptyName.Value;
        }

        public String Name { get { return ptyName.Value; } }

        public override void initialise()
        {
            ptyInstrument = Properties.createProperty("Instrument");
            ptyInstrument.Description = "The instrument to attach this probe to (Instrument)";
            Properties.add(ptyInstrument);

            ptyName = Properties.createProperty("Name");
            ptyName.Value = "Probe";
            Properties.add(ptyName);

            ptyTrigger = Properties.createProperty("Trigger");
            ptyTrigger.Value = "NONE";
            ptyTrigger.Options.AddItem("NONE");
            ptyTrigger.Options.AddItem("RISING");
            ptyTrigger.Options.AddItem("FALLING");
            ptyTrigger.Options.AddItem("HIGH");
            ptyTrigger.Options.AddItem("LOW");
            ptyTrigger.Options.AddItem("MATCH");
            Properties.add(ptyTrigger);

            ptyRange = Properties.createProperty("Range");
            ptyRange.Value = "Auto";
            ptyRange.Options.AddItem("Auto");
            ptyRange.Options.AddItem("5V");
            ptyRange.Options.AddItem("6V");
            ptyRange.Options.AddItem("9V");
            ptyRange.Options.AddItem("12V");
            ptyRange.Options.AddItem("15V");
            ptyRange.Options.AddItem("24V");
            ptyRange.Options.AddItem("50V");
            Properties.add(ptyRange);
        }

        /// <summary>
        /// Everything here depends on pin 1 being wired; otherwise the pin, range and countdown
        /// keep their previous values.
        /// </summary>
        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            if (portInterface.isAWiredPin(1))
            {
                myInputPin = portInterface.getPin(1);

                if (myInputPin != null)
                {
                    myInputPin.RegisterAsVoltageSink(this);
                }

                // Records whether an instrument had already been assigned when wiring happened.
                mIsWired = myInstrument != null;
                // Clearing the countdown abandons any capture in progress, so step returns to its
                // idle value.
                samplePeriod = 0;

                // "Auto" starts at 0..1 V and lets MaxRange and MinRange adjust it. A fixed option
                // such as "12V" is converted by BELNONORConverter.ToPower with the minimum at 0,
                // and if that throws, the maximum falls back to 1.
                auto = ptyRange.Value == "Auto";
                if (auto)
                {
                    max_ = 1;
                    min_ = 0;
                }
                else
                {
                    min_ = 0;
                    try
                    {
                        max_ = BELNONORConverter.ToPower(ptyRange.Value);
                    }
                    catch (Exception)
                    {
                        max_ = 1;
                    }
                }
            }
        }

        /// <summary>
        /// While a capture runs, subtracts elapsed and returns what is left. The step that takes
        /// the countdown to zero or below calls Display once, and later calls return 0.1. With 1.0
        /// and steps of 0.4, the returns are 0.6, 0.2, then -0.2 together with Display. Instrument
        /// must be set before StartSampling.
        /// </summary>
        public override double step(double elapsed, IopenBELNONORStepInfo info)
        {
            if (samplePeriod > 0)
            {
                samplePeriod -= elapsed;
                if (samplePeriod <= 0)
                    myInstrument.Display();
                return samplePeriod;
            }
            return 0.1;
        }

        /// <summary>
        /// Digital reading: 1 when the node is high, 0 when it is low or unwired.
        /// </summary>
        public virtual int getValue()
        {
            if (myInputPin != null)
            {
                if (myInputPin.isHigh())
                    return 1;
                else
                    return 0;
            }
            else
                return 0;
        }

        /// <summary>
        /// NONE, MATCH and any unknown code fall to the default and report triggered, as does an
        /// unwired probe. RISING and FALLING read the node's edge flags, and HIGH and LOW read its
        /// level.
        /// </summary>
        public bool Triggered()
        {
            if (myInputPin == null) return true;
            switch (myTrigger)
            {
                case TRIGGER_RISING: return myInputPin.RisingEdge;
                case TRIGGER_FALLING: return myInputPin.FallingEdge;
                case TRIGGER_HIGH: return myInputPin.isHigh();
                case TRIGGER_LOW: return myInputPin.isLow();
                default: return true;
            }
        }

        /// <summary>
        /// The same t arms the step countdown. The list is replaced, and the present voltage is
        /// stored at time 0 as the baseline for later changes.
        /// </summary>
        public void StartSampling(double t)
        {
            samplingDuration = t;
            samplePeriod = t;
            samples = new List<VoltageSample>();
            previousSample = SampleVoltage();
            samples.Add(new VoltageSample(0, previousSample));
        }

        /// <summary>
        /// A steady signal adds nothing, because a point is stored only when the voltage differs
        /// from the last stored one. Nothing is stored before StartSampling or once 10000 points
        /// exist. Returns 0 in every case.
        /// </summary>
        public double Sample(double t)
        {
            // return the amount of time until the next predictable sample
            if (samples != null && samples.Count < 10000)
            {
                double v = SampleVoltage();
                if (v != previousSample)
                {
                    samples.Add(new VoltageSample(t, v));
                    previousSample = v;
                }
            }
            return 0;
        }

        private double SampleVoltage()
        {
            if (myInputPin == null) return 0;
            return myInputPin.Voltage;
        }

        public override bool sweepFinal()
        {
            return true;
        }

        public override void sweepPins(double elapsedTime)
        {
            // Sweeps reach the instrument only after Instrument has been set; before that this
            // does nothing.
            if (myInstrument != null)
            {
                myInstrument.SweepProbes(elapsedTime);
            }
        }

        public override int PinCount { get { return 1; } }

        public int TriggerType
        {
            get { return myTrigger; }
            // Stores the code and writes the matching option text to the Trigger property. A code
            // outside 0 to 5 is stored, but the property text is left unchanged.
            set
            {
                myTrigger = value;
                switch (value)
                {
                    case TRIGGER_NONE:
                        ptyTrigger.Value = "NONE";
                        break;
                    case TRIGGER_RISING:
                        ptyTrigger.Value = "RISING";
                        break;
                    case TRIGGER_FALLING:
                        ptyTrigger.Value = "FALLING";
                        break;
                    case TRIGGER_HIGH:
                        ptyTrigger.Value = "HIGH";
                        break;
                    case TRIGGER_LOW:
                        ptyTrigger.Value = "LOW";
                        break;
                    case TRIGGER_MATCH:
                        ptyTrigger.Value = "MATCH";
                        break;
                }
            }
        }

        public bool TriggerIsEdgeTrigger { get { return myTrigger == TRIGGER_RISING || myTrigger == TRIGGER_FALLING; } }

        public TriggerListener Instrument
        {
            // Assigning an instrument also re-reads the Trigger property text into myTrigger, so
            // property edits take effect here. Text matching no option leaves the previous code.
            set
            {
                myInstrument = value;
                switch (ptyTrigger.Value)
                {
                    case "NONE": myTrigger = TRIGGER_NONE; break;
                    case "RISING": myTrigger = TRIGGER_RISING; break;
                    case "FALLING": myTrigger = TRIGGER_FALLING; break;
                    case "HIGH": myTrigger = TRIGGER_HIGH; break;
                    case "LOW": myTrigger = TRIGGER_LOW; break;
                    case "MATCH": myTrigger = TRIGGER_MATCH; break;
                }
            }
        }
    }

    /// <summary>
    /// One captured point: the time of a change and the voltage seen then.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class VoltageSample
    {
        public double time;
        public double voltage;

        public VoltageSample(double t, double v)
        {
            time = t;
            voltage = v;
        }
    }
}
