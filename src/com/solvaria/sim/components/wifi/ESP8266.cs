/*
 * Presents an ESP8266 WiFi module as an eight-pin part drawn from the ESP8266.XML resource, with a
 * Baud choice property that starts at 9600. sweepPins always forwards to myUart, while step
 * forwards only when myIsWired is set. dataArrived records each received byte and marks the part
 * dirty, so the next draw call reports that a redraw is due.
 */
namespace com.solvaria.sim.components.wifi
{
	using System;
	using System.Windows.Forms;
	using com.solvaria.interfaces;
	using com.solvaria.openBELNONOR.common;
	using com.solvaria.sim.components.peripherals;

	/// <summary>
	/// A simple 8 pin WIFI component so that the ESP8266 module can be accessed.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ESP8266 : OpenBELNONORComponent, IDataListener
	{
		public override int PinCount
		{
			get
			{
				return 8;
			}
			
		}
		
		private const double DEFAULT_DUTY = 0.00010416666666666667;
		
		private static System.String PROPERTY_BAUD = "Baud";
		
		internal bool myIsWired = false;
		internal double myPeriod = DEFAULT_DUTY;
		internal double myElapsedTime = 0;
		
		internal IOpenBELNONORVoltage myInputPin;
		internal IopenBELNONORXmlNode myPinout;
		
		
		
		private const int TAB_SPACES = 6;

        private IopenBELNONORXmlNode[] myText;
        private byte[][] lineData;

        
		
        private IopenVBBSVGFrame myOverlayFrame;
		internal IopenVBBSVGFrame myTextFrame;
		
		private int numberOfCols = 20;
		private int numberOfLines = 2;
		private int charsPerLine = 64;
		private int cursorPos = 0;
		private int cursorLine = 0;
		
		private int cursorPosBak = 0;
		private int cursorLineBak = 0;
		private bool autoInc = true;
		private bool dirty;
		private byte previous = 0;
		private bool specialKey = false;
		private bool ignoreNext;
		
		private int yOffset = 0;

		internal UART myUart;

		public ESP8266()
		{
		}
		
		
		public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
		}

		
		public virtual byte dataArrived(byte arrived, object source)
		{
			// ignoreNext drops exactly one incoming byte and then clears itself.
			if (ignoreNext)
			{
				ignoreNext = false;
			}
			else
			{
				previous = arrived;
				dirty = true;
				specialKey = false;
			}

            // The returned byte is 0 whichever branch ran.
            return 0;
		}

		
		public override void  initialise()
		{
			IopenBELNONORProperty pty;
			pty = Properties.createProperty(PROPERTY_BAUD);
			pty.Description = "Baud";
			// Baud options are offered as text, and 9600 is set as the starting choice.
			pty.Options.AddItem("1200");
			pty.Options.AddItem("2400");
			pty.Options.AddItem("4800");
			pty.Options.AddItem("9600");
			pty.Options.AddItem("19200");
			pty.Options.AddItem("33400");
			pty.Options.AddItem("57600");
			pty.Options.AddItem("115200");
			pty.Value = "9600";
			Properties.add(pty);
		}
		
		
		public override bool draw()
		{
			// draw returns true once per batch of arrivals, because the flag is read and cleared
			// together.
			bool clear = dirty;
			dirty = false;
			return clear;
		}


        public virtual void dataSent(int bufferSize)
        {

        }

		
        public override void initSVGRenderer()
		{
			String xmlStuff = PlatformToolkit.GetStringResource("ESP8266.XML");
			
			IopenVBBSVG s = SVG; myPinout = s.createGroup(xmlStuff);
			s.SetActiveGraphic(myPinout);
		}

		
        public override void sweepPins(double elapsedTime)
        {
            // Forwarding happens on every sweep, whether or not myIsWired is set.
            myUart.sweepPins(elapsedTime);
		}
		
		
        public override double step(double timeStep, IopenBELNONORStepInfo info)
        {
            // When not wired, the result of info.notifyNeverChanges is returned instead of a UART
            // step.
            if (!myIsWired)
            {
                return info.notifyNeverChanges();
            }

            return myUart.Step(timeStep);
        }

    }
}
