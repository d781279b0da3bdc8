/*
 * Links the circuit to a UART. wirePins builds the UART on pin 1 (output) and pin 2 (input) at the
 * Baud property rate, and makes this object its data listener. After that, sweepPins and step hand
 * each simulation tick to the UART. Each byte the UART reports through dataArrived calls traffic,
 * which shows the tx frame and restarts the timetx stopwatch. step hides the frame again after 200
 * ms without traffic, and each visibility change sets dirty so draw returns true once. initialise
 * adds the Baud and Port choices, and propertyChanged reads Port into myPort.
 */
using System.Net.Sockets;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim.components.Drawing;
using com.solvaria.sim.components.peripherals;
using com.solvaria.sim.components.VirtualInstruments;
using com.solvaria.svg.utils;
using USB.LornedexIO;

namespace com.solvaria.sim.components.comms  { 
  [System.Runtime.InteropServices.ComVisible(true)]
  public class LornedexProgrammerComponent : OpenBELNONORComponent , IDataListener
  {
    internal IopenBELNONORXmlNode myPinout;
    internal IOpenBELNONORVoltage myOutputPin;
    internal IOpenBELNONORVoltage myInputPin;
    internal IOpenBELNONORVoltage _Reset;
    internal int myPort = 0;
    private LornedexProgrammer _programmer;
    internal UART myUart;
    internal bool myOutputState = false;
    /// <summary>
    /// This instance field reads the static DEFAULT_BAUD declared below. Statics are set before any
    /// instance exists, so it starts at 1/9600.
    /// </summary>
    internal double myBaud = DEFAULT_BAUD;
    internal double myElapsedTime = 0;

    private static string PROPERTY_BAUD = "Baud";
    private static string PROPERTY_PORT = "Port";

    private IopenVBBSVGFrame frameOn;
    private IopenVBBSVGFrame frametx;
    private bool           dirty;
    private bool           txVisible;

    public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
    {
      // Static analysis returns here, so myUart and timetx are only created on a real wiring pass,
      // and sweepPins and step need that pass to have run.
      if (errors.IsStaticAnalysis)
      {
        return;
      }
      // A fresh stopwatch is made on each wiring, before the UART can report any byte to traffic.
      timetx = new System.Diagnostics.Stopwatch();
      myOutputPin = portInterface.getPin(1);
      myInputPin = portInterface.getPin(2);
      // Baud is read as an integer with 9600 as the fallback. The UART gets this object as its
      // owner and the two pins in output, input order.
      myUart = new UART(this, myOutputPin, myInputPin, getPropertyValueInteger(PROPERTY_BAUD, 9600), true);
      myUart.setListener(this);
    }
    public override int PinCount {
      get{return 4;}
    }

    /// <summary>
    /// Seconds per bit at 9600 baud, about 0.000104.
    /// </summary>
    private static double DEFAULT_BAUD = 1.0f / 9600;
    
    
    private void DoProgram()
    {
      
    }

    #region IDataListener Members

    /// <summary>
    /// A byte the UART received on the input pin: it shows as traffic and is not reported as
    /// handled.
    /// </summary>
    public virtual byte dataArrived(byte arrived, object source)
    {
      traffic();
      return 0;
    }

    public virtual void dataSent(int bufferSize)
    {
      //no need to do anything in our case, just make it virtual in case someone derives from this class
    }


    #endregion

    public override bool draw()
    {
      if (dirty) {
        // Clearing the flag means one visibility change causes only one redraw.
        dirty = false;
        return true;
      }
      return false;
    }

    public override void ripUp()
    {
      base.ripUp();
    }

    public override void propertyChanged()
    {
        // The Port property is read as an integer, with 5000 passed as the default.
        myPort = getPropertyValueInteger(PROPERTY_PORT, 5000);      
    }

    public override void initialise()
    {
        IopenBELNONORProperty ptyBaud = Properties.createProperty(PROPERTY_BAUD);
        ptyBaud.Description = "Baud";
        ptyBaud.Options.AddItem("2400");
        ptyBaud.Options.AddItem("9600");
        ptyBaud.Options.AddItem("19200");
        ptyBaud.Options.AddItem("57600");
        ptyBaud.Options.AddItem("115200");
        ptyBaud.Value = "9600";
        Properties.add(ptyBaud);

        IopenBELNONORProperty ptyPort = Properties.createProperty(PROPERTY_PORT);
        ptyPort.Description = "Port";
        ptyPort.Options.AddItem("5000");
        ptyPort.Options.AddItem("5001");
        ptyPort.Value = "5000";
        Properties.add(ptyPort);

    }
    public virtual void createStaticGraphic(IopenVBBSVG svg, IopenBELNONORXmlNode pinout, bool createPins)
    {
            // Each of the four labels is placed at x equal to its index, with a pin circle at
            // (i,28), and every circle is given pin number 1.
            string[] labels = { "GO", "MR", "RX", "TX" };
            for (int i = 0; i < 4; i++)
            {
              pinout.AppendChild(svg.createText(i, 0, "Droid Sans", 8, "black", labels[i]));
              pinout.AppendChild(svg.createPinCircle(i, 28, 2, 1));
            }            
    }

    public override void initSVGRenderer()
    {
      IopenVBBSVG svg = SVG;
      myPinout = svg.createGroup();
      createStaticGraphic(svg, myPinout, true); 
      svg.SetActiveGraphic(myPinout);

    }

    public override void sweepPins(double elapsedTime)
    {
      myUart.sweepPins(elapsedTime);
    }

    public override double step(double timeStep, IopenBELNONORStepInfo info)
    {
      // For example, a byte at t=0 restarts timetx. Steps before 200 ms leave the frame shown; the
      // first step after that hides it, marks dirty, and resets the watch without restarting it.
      if (txVisible && timetx.ElapsedMilliseconds > 200) {
        frametx.Visible = false;
        dirty = true;
        timetx.Reset();
        txVisible = false;
      }
      // The UART's return value becomes this part's next step interval.
      return myUart.Step(timeStep);

    }

    #region IDataListener Members


    System.Diagnostics.Stopwatch timetx;
    public void traffic()
    {
      // Only the change from hidden to shown needs a redraw; further bytes just restart the 200 ms
      // window below.
      if (!txVisible) {
        frametx.Visible = true;
        dirty = true;
        txVisible = true;
      }
      timetx.Reset();
      timetx.Start();
    }

    #endregion
  }



  

}
