using System.Linq;
using System.Windows.Forms;
using System.Drawing.Imaging;
using svg = com.solvaria.svg;
using pinType = com.solvaria.interfaces;
using System.Runtime.InteropServices;


namespace com.solvaria.sim.components.display.led
{
    [ComVisible(true)]
    public class Seg7Array : shields.VZ_SPI
    {
        protected pinType.IOpenBELNONORVoltage[] myInputPins  = new pinType.IOpenBELNONORVoltage[8];
        protected pinType.IOpenBELNONORVoltage[] myGroundPins = new pinType.IOpenBELNONORVoltage[8];
        private pinType.IopenVBBSVGFrame[,] myLEDS = new pinType.IopenVBBSVGFrame[8,8];
        private double[,] OnTimeStamped = new double[8,8];
        protected pinType.IopenBELNONORXmlNode myPinout;
        private double totalTime = 0;
        private double timeSinceRefresh = 0;
        protected sim.components.userio.Seg7[] digits = new sim.components.userio.Seg7[8];
        protected int[] digitSegements;
        
        pinType.IopenBELNONORProperty ptyDigits;
        pinType.IopenBELNONORProperty ptyController;
        
        protected int numberDigits = 8;
        protected bool initialised = false;
        
        bool dirty = true;
        bool wired = false;

        pinType.IOpenBELNONORVoltage[] pins;
                
        /// <summary>
        /// Initialises the SVG representation of this component for the circuit scematic/board
        /// </summary>
        public override void initSVGRenderer()
        {
            
            pinType.IopenVBBSVG svg = base.SVG ;
            
            myPinout = this.SVG.createGroup();
            // Both the width and the digit positions grow by digitSeperation per digit, so the
            // frame always fits numberDigits digits.
            myPinout.AppendChild(   svg.createRectangle(0, -135, digitSeperation*numberDigits+14,140, "belnonor", "darkvbb") );
            myPinout.AppendChild(   svg.createRectangle(0, -110, digitSeperation*numberDigits+14,105, "black", "black")  );
             
            if (isDIPController) {
                initialiseDIP();
            } else {
                initialiseMAX7219();
            }

            svg.SetActiveGraphic(myPinout);
                         
           digits = new sim.components.userio.Seg7[numberDigits];
           for (int a=0; a < numberDigits; a++) {
               digits[a] = new sim.components.userio.Seg7(digitSeperation * a, 0, a, 1, "red");
               digits[a].initSVGRenderer(svg);
           }
           initialised = true;
        }
        
        private void initialiseMAX7219() {
            string[] labels = {"CLK", "Din", "/CS"};
            for (int a=1; a < 4; a++)
            {
                myPinout.AppendChild(   this.SVG.createPinCircle(14*a,-126, 3 , a) );
                myPinout.AppendChild(   this.SVG.createText( 14*a-5,-110, "Arial", 6 ,"belnonor", labels[a-1])    );                    
            }            
        }
        
        private void initialiseDIP() {
            pinType.IopenVBBSVG svg = base.SVG ;
            
            string[] labels = {"A", "B", "C", "D", "E", "F", "G", "DP" };
            for (int a=1; a < 9; a++)
            {
                myPinout.AppendChild(   this.SVG.createPinCircle(14*a,-126, 3 , a) );
                myPinout.AppendChild(   this.SVG.createText( 14*a-5,-110, "Arial", 6 ,"belnonor", labels[a-1])    );                    
            }            
            
            for (int a=1; a <= numberDigits; a++)
            {
                // Select pins are numbered 9 upward, after the eight segment pins.
                myPinout.AppendChild(   this.SVG.createPinCircle(14*a, 0, 3 , a+8) );
            }
            
        }
        
        
        /// <summary>
        /// Make up the properties that the user can set. Two properties will be seen in a circuit component properties window:
        /// 1. Controller - Either DIP or MAX 7219 
        /// 2. Digits - Up to 16
        /// </summary>
        public override void initialise() {
           ptyController = Properties.createProperty("Controller");
           ptyController.Description = "Controller type for the module";
           ptyController.Options.AddItem("DIP");
           ptyController.Options.AddItem("MAX 7219");
           ptyController.Value = "DIP";
           this.Properties.add(ptyController);

           ptyDigits = Properties.createProperty("Digits");
           ptyDigits.Description = "Number of Segment 7 digits in the array";
           for(int a=1; a <= 16; a++) ptyDigits.Options.AddItem(a.ToString());
           ptyDigits.Value = "8";
           this.Properties.add(ptyDigits);
        }

        bool isDIPController = false;



        /// <summary>
        ///  Responds to the result of editing a properties window in the IDE and initialises the array based on the Digits and Controller properties.
        /// </summary>
        public override void propertyChanged() {
            bool oldController = isDIPController;
            isDIPController = ptyController.Value == "DIP";
            int newSize = int.Parse(ptyDigits.Value);
            // A negative count becomes 1, and the count is capped at 32 even though the options
            // only go up to 16.
            if (newSize < 0) newSize = 1;
            if (newSize > 32) newSize = 32;
            if ((newSize != numberDigits) || (oldController != isDIPController)) {
              numberDigits = newSize;
              // Rebuilding runs only after the first render, because earlier calls have no SVG to
              // redraw.
              if (initialised) initSVGRenderer();
            }
        }
        


        protected const int digitSeperation = 98;
        protected MAX7219 controller = null;
        
        /// <summary>
        /// Wired up the pins based on whether we are building a DIP version of the elements or a MAX 7219 based controller version.
        /// </summary>
        public override void wirePins(pinType.IopenBELNONORPortInterface portInterface, pinType.IopenBELNONORWiringErrors errors){
            if (isDIPController) {
                controller = null;
                wireDIP(portInterface, errors);
            } else {
                wireMAX7219(portInterface, errors);
            }
            wired = true;
        }
        
        
        protected virtual void wireMAX7219(pinType.IopenBELNONORPortInterface portInterface, pinType.IopenBELNONORWiringErrors errors) {
            controller = new MAX7219();
            // The array is sized to the current digit count. Changing Digits after wiring needs a
            // rewire before driveSegments indexes it.
            digitSegements = new int[numberDigits];
            controller.wirePinsDirect(
                portInterface.getPin(1), portInterface.getPin(2), portInterface.getPin(3), this, 0.01, true );
            
        }
        
        public void driveSegments(int digit, int bits) {
            // Digits the controller addresses beyond the configured count are ignored.
            if (digit < numberDigits) {
                // Skipping unchanged patterns avoids redrawing on every scan tick.
                if (digitSegements[digit] != bits) {
                    digitSegements[digit] = bits;
                    digits[digit].Segments = bits;
                    dirty = true;
                }
            }
        }
        
        
        /// <summary>
        /// Wires up the pins in DIP configuration. We look after the visual elements of the array.
        /// </summary>
        private void wireDIP(pinType.IopenBELNONORPortInterface portInterface, pinType.IopenBELNONORWiringErrors errors){
            pins = new pinType.IOpenBELNONORVoltage[this.PinCount];
            

            for (int a=1; a <= this.PinCount; a++) {
                pinType.IOpenBELNONORVoltage tpin = portInterface.getPin(a);
                if (tpin != null) {  
                    pins[a-1] = tpin;
                    tpin.RegisterAsVoltageSink(this);
                }

            }

            for (int a=0; a < numberDigits; a++) {
                digits[a].wirePins(portInterface, errors);                
            }            

        }

        

        
        public override void ripUp()
        {
            base.ripUp();
            wired = false;
        }
        
        public override bool draw() {
            if (!isDIPController) {
                // In controller mode the array has no per-digit draw. It only reports whether
                // driveSegments changed anything since the last call.
                bool d = dirty; dirty=false; return d;
            } else {
	            if (!wired) return false;

	            if (!dirty) return false;
	            bool anyDirty = false;
	            
	            for (int a=0; a < numberDigits; a++) {
	                // Once one digit reports a change the rest are skipped, and they are drawn on
	                // a later call.
	                if (!anyDirty) anyDirty = digits[a].draw();
	            }
                dirty = false;
	            return anyDirty;
            }
        }

        /// <summary>
        /// The main simulation function for animating over time. When the controller is connected, we drive the state of
        /// the 7 segment modules based on data we receive from the controller.
        /// 
        /// When the DIP controller is used, we simply call the step function on all the elements in the array.
        /// </summary>
        public override double step(double elapsed, pinType.IopenBELNONORStepInfo info)
        {
            if (controller != null) {
                // The controller decides the next step interval. Otherwise the DIP array polls
                // every 0.1 seconds.
                return controller.step(elapsed, info);
            } else {
	            for (int a=0; a < numberDigits; a++)
	                digits[a].step(elapsed, info);
                return 0.1;
            }
        }
        
        /// <summary>
        /// The main method for dealing with discrete state changes. 
        /// </summary>
        /// <param name="elapsedTime"></param>
        public override void sweepPins(double elapsedTime)
        {
            if (controller != null) {
                controller.sweepPins(elapsedTime);
            } else {
	            for (int a=0; a < numberDigits; a++)
	            {
	                // Select pins follow the eight segment pins, so digit a's select is pin 9+a at
	                // index 8+a. pins is only allocated by wireDIP.
	                pinType.IOpenBELNONORVoltage selPin = pins[8+a];
	                // A digit updates only while its select pin is low, which matches the
	                // multiplexed driving of the MAX7219.
	                if (selPin != null && selPin.isLow()) { 
	                    digits[a].sweepPins(elapsedTime);
	                }
	            }
	            // The flag is set on every sweep, so draw then checks every digit.
	            dirty = true;
            }
        }

        /// <summary>
        /// The number of pins of this module: eight segment pins plus one select pin for each digit.
        /// </summary>
        public override int PinCount {
        	get {
        		return 8+numberDigits;
        	}
        }
        
        public override byte dataArrived(byte port, object source)
        {
        	if (controller != null) {
        		controller.dataArrived(port, source);
        	}
        	
        	return 0;
        }

        public override void dataSent(int bufferSize) {}


    }
}
