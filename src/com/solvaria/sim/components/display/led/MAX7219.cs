/*
 * Simulates a serially programmed eight-digit LED driver. Bits clocked in by CLK, or bytes passed
 * to dataArrived, build up in shiftRegister, and writeRegister latches a 4-bit address and an
 * 8-bit value into registers_, which also sets the decode mode, scan limit and run state. On a
 * timer, step scans one digit at a time: it pulls that digit pin low and drives the segment pins
 * from the digit's register, optionally through the DECODER table, or hands the bits to a
 * Seg7Array instead. initialise must run before propertyChanged, and wirePins or wirePinsDirect
 * must run before sweepPins or step.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using svg = com.solvaria.svg;
using pinType = com.solvaria.interfaces;
using System.Runtime.InteropServices;
using System.Globalization;


namespace com.solvaria.sim.components.display.led
{
    [ComVisible(true)]
    public class MAX7219 : OpenBELNONORComponent, interfaces.IDataListener
    {
        /// <summary>
        /// For drawing the circuit schematic. 
        /// DIN CS CLK
        /// </summary>
        public override void initSVGRenderer()
        {
            // The labels are listed in pin order, so the PIN_ constants below must match their
            // positions: DIN is 1st (PIN_DIN), "LOAD /CS" is 12th, CLK is 13th and DOUT is 24th.
            this.myPinout = svg.DIPGEN.createDIP(base.SVG, PIN_DOUT, 3, "MAX7219", "", "DIN,DIG 0,DIG 4,Gnd,DIG 6,DIG 2,DIG 3,DIG 7,Gnd,DIG 5,DIG 1,LOAD /CS,CLK,SEG A,SEG F,SEG B,SEG G,ISET,V+,SEG C,SEG E,SEG DP,SEG D,DOUT", false);
        }

        //For cascading the devices in 7-segment arrays.
        public MAX7219 Parent { get; set; }
        /// <summary>
        /// Parent supplies input bits through its DOUTBit when DIN is not wired, and this device's
        /// sweepPins sweeps Child after itself.
        /// </summary>
        public MAX7219 Child { get; set; }
        
        const int PIN_DIN = 1;
        const int PIN_CS  = 12;
        const int PIN_CLK = 13;
        const int PIN_DOUT = 24;
        const int PIN_DIG0 = 2;
        const int PIN_DIG1 = 11;
        const int PIN_DIG2 = 6;
        const int PIN_DIG3 = 7;
        const int PIN_DIG4 = 3;
        const int PIN_DIG5 = 10;
        const int PIN_DIG6 = 5;
        const int PIN_DIG7 = 8;
        const int PIN_SEGA = 14;
        const int PIN_SEGB = 16;
        const int PIN_SEGC = 20;
        const int PIN_SEGD = 23;
        const int PIN_SEGE = 21;
        const int PIN_SEGF = 15;
        const int PIN_SEGG = 17;
        const int PIN_SEGDP = 22;
        /// <summary>
        /// Index a holds the pin for digit a, so digits[a] in wirePins is DIG a.
        /// </summary>
        static int[] PIN_DIGITS = { 2, 11, 6, 7, 3, 10, 5, 8 };
        /// <summary>
        /// Ordered A, B, C, D, E, F, G, DP, so bit 0 of a segment pattern drives A and bit 7 drives
        /// the decimal point.
        /// </summary>
        static int[] PIN_SEGMENTS = { 14, 16, 20, 23, 21, 15, 17, 22 };        
        
        
        private pinType.IOpenBELNONORVoltage DIN, CLK, CS, DOUT;
        private pinType.IOpenBELNONORVoltage[] digits = new pinType.IOpenBELNONORVoltage[8];
        private pinType.IOpenBELNONORVoltage[] segments = new pinType.IOpenBELNONORVoltage[8];
        private pinType.IopenBELNONORXmlNode myPinout;
                
        /// <summary>
        /// Indexed directly by the 4-bit register address, which is 0 to 15.
        /// </summary>
        private int[] registers_ = new int[16];
        
        /// <summary>
        /// Returns the live array, so changes made by a caller affect the scan.
        /// </summary>
        public int[] Registers 
        {  get 
           {
               return registers_;
           }
        }
        
        
        private int shiftRegister = 0;
        private bool dataAddressPending = false;
        
        const int REG_NOP  = 0;
        const int REG_DIG0 = 1;
        const int REG_DIG1 = 2;
        const int REG_DIG2 = 3;
        const int REG_DIG3 = 4;
        const int REG_DIG4 = 5;
        const int REG_DIG5 = 6;
        const int REG_DIG6 = 7;
        const int REG_DIG7 = 8;
        const int REG_DECODE_MODE = 9;
        const int REG_INTENSITY = 10;
        const int REG_SCAN_LIMIT = 11;
        const int REG_SHUTDOWN = 12;
        const int REG_TEST_DISPLAY = 15;
        
        int currentDigit = 0;
        int maxDigit     = 0;
        bool running     = false;
        int scanLimit    = 0; //digits 0 to thus.
        int intensity    = 0;

        /// <summary>
        /// Countdown in seconds until step next advances the scan.
        /// </summary>
        double timeSinceChange = 0;
        
        /// <summary>
        /// Kept so the previous digit can be blanked before the next one is selected.
        /// </summary>
        pinType.IOpenBELNONORVoltage activeDigit = null;
        
        bool isShutDown = false;        
        
        int decodeMode = 0;
        
        pinType.IopenBELNONORProperty ptySimScanTime;

        /// <summary>
        /// for simulation purposes. how quickly to switch between digits.
        /// </summary>
        private double scanTime;
        
        bool direct = false;

        /// <summary>
        /// Set only by wirePinsDirect. When present, step sends segment bits to the array instead
        /// of to the segment pins.
        /// </summary>
        Seg7Array parentArray = null;
        
        bool dirty_ = false;
        /// <summary>
        /// Reading the flag clears it, so it reports true once after each writeRegister call.
        /// </summary>
        public bool Dirty { get { bool d = dirty_; dirty_=false; return d; } }

        private pinType.IopenBELNONORProperty createProperties(pinType.IopenNorroTo props)
        {
            pinType.IopenBELNONORProperty ptySimScanTime = props.createProperty("ScanTime");
            ptySimScanTime.Description = "Scan time between switching digits for simulation (time)";
            ptySimScanTime.Options.AddItem("1s");
            ptySimScanTime.Options.AddItem("500ms");
            ptySimScanTime.Options.AddItem("100ms");
            ptySimScanTime.Options.AddItem("50ms");
            ptySimScanTime.Options.AddItem("10ms");
            ptySimScanTime.Value = "500ms";
            props.add(ptySimScanTime);
            return ptySimScanTime;
        }

        /// <summary>
        /// Creates ptySimScanTime, which propertyChanged dereferences, so this must run first.
        /// </summary>
        public override void initialise() {
            ptySimScanTime = createProperties(this.Properties);
        }
        
        
        /// <summary>
        /// Mirrors the low 8 bits. For example, 1 ends as 128 after eight shifts, and bits above 7
        /// are dropped.
        /// </summary>
        private int reverse(int a) {
            int r = 0;
            int c = 0;
            while (c < 8) {
                r = r << 1;
                if ((a & 1) == 1) r++;
                a = a >> 1;
                c++;
            }
            return r;
        }
        
        
        public static double TimePropertyValue(string t) {
            double r;
            try {
                // MS is tested before S because "500MS" also ends in S. For "500MS" this gives
                // 500/1000 = 0.5 s. Unparsable text or null falls to the catch and yields 0.1 s.
                if (t.EndsWith("MS")) r = Double.Parse(t.Substring(0,t.Length-2), CultureInfo.InvariantCulture)/1000;
                else if (t.EndsWith("US")) r = Double.Parse(t.Substring(0,t.Length-2), CultureInfo.InvariantCulture)/1000000;
                else if (t.EndsWith("NS")) r = Double.Parse(t.Substring(0,t.Length-2), CultureInfo.InvariantCulture)/1000000000;
                else if (t.EndsWith("S")) r = Double.Parse(t.Substring(0,t.Length-1), CultureInfo.InvariantCulture);
                else r = Double.Parse(t, CultureInfo.InvariantCulture);
            } catch (Exception ) { r = 0.1; }
            return r;
        }

        public override void propertyChanged() {
            // The value is upper-cased to match the suffix tests and clamped to at least 0.01 s,
            // so "10ms" stays 0.01 and anything smaller becomes 0.01.
            scanTime = Math.Max(0.01,TimePropertyValue(ptySimScanTime.Value.ToUpper())); 
        }

 
        /// <summary>
        /// The pins are registered as sinks of the parent rather than of this device, so the parent
        /// receives pin events and forwards sweepPins and step. DOUT and the digit and segment pins
        /// stay unset here, so step skips them.
        /// </summary>
        public void wirePinsDirect(pinType.IOpenBELNONORVoltage CLK, pinType.IOpenBELNONORVoltage DIN, pinType.IOpenBELNONORVoltage CS, pinType.IopenBELNONORInterface parent, double scanTime, bool wireUp ) {
            this.DIN = DIN;
            this.CLK = CLK;
            this.CS = CS;
            
            if (parent is Seg7Array) parentArray = (Seg7Array)parent;
            
            if (wireUp) {
	            if (DIN != null) DIN.RegisterAsVoltageSink(parent);
	            if (CLK != null) CLK.RegisterAsVoltageSink(parent);
	            if (CS  != null) CS .RegisterAsVoltageSink(parent);
            }
            this.scanTime = scanTime;
        }
        
        //Tie up the pins during wiring
        public override void wirePins(pinType.IopenBELNONORPortInterface portInterface, pinType.IopenBELNONORWiringErrors errors)
        {
            // Re-wiring resets running and the pending byte flag, so the device starts stopped
            // until the shutdown register is written.
            DIN = portInterface.getPin(PIN_DIN);
            CLK = portInterface.getPin(PIN_CLK);
            CS = portInterface.getPin(PIN_CS);
            DOUT = portInterface.getPin(PIN_DOUT);
            
            running = false;
            dataAddressPending = false;
            
	        if (CS    != null) CS.RegisterAsVoltageSink(this);
            if (CLK   != null) CLK.RegisterAsVoltageSink(this);
            if (DIN   != null) DIN.RegisterAsVoltageSink(this);
            // Digit pins start high (1), which leaves every digit deselected because digits are
            // selected by driving them low. Segments and DOUT start low.
            if (DOUT  != null) DOUT.RegisterAsVoltageSource(this, 0);
            
            for (int a=0; a < 8; a++) {
                digits[a]   = portInterface.getPin(PIN_DIGITS[a])   ;
                if (digits[a]   != null) digits[a].RegisterAsVoltageSource(this, 1)  ;
                segments[a] = portInterface.getPin(PIN_SEGMENTS[a]) ;  
                if (segments[a] != null) segments[a].RegisterAsVoltageSource(this, 0) ;                 
            }
        }
        

        /// <summary>
        /// Step function to animate the LEDs and blinking digits
        /// </summary>
        public override double step(double timeStep, pinType.IopenBELNONORStepInfo info)
        {
           // The returned remaining time tells the simulator when the next change is due. If
           // scanTime is still 0, each call advances one digit.
           if ((timeSinceChange-=timeStep) <= 0) {
                timeSinceChange = scanTime;
                
                if (running) {
	                isShutDown = false;
	                //Blank out the last digit - prevents ghosting.
	                if (activeDigit != null) activeDigit.setHigh();
	                
	                //Rotate the digits and get the active digit
	                ++currentDigit;
	                // Only the low 3 bits of scanLimit are used, so the index stays below 8 for
	                // digits and registers_. A value of 0 scans only digit 0.
	                if (currentDigit > (scanLimit & 7)) currentDigit = 0;
	                // Digits are active low: setLow selects the digit and setHigh blanks it.
	                activeDigit = digits[currentDigit];
	                if (activeDigit != null) activeDigit.setLow();
	                
	                //Activate the segments of the digit - drive the segments.
	                int digitBits = registers_[currentDigit+1];
	                // Each bit of decodeMode enables decoding for one digit. For example, 0x01
	                // decodes only digit 0.
	                bool useDecoding = (decodeMode & (1 << currentDigit)) != 0;
	                if (useDecoding) {
	                    // Only the low nibble picks a pattern. For example, 0x83 gives DECODER[3]
	                    // = 79 plus 128 for the DP bit, which is 207.
	                    int decodedBits = DECODER[digitBits & 15];
	                    // Decoded patterns never set bit 7, so setting it turns on the decimal point
	                    // without touching the other segments.
	                    if ((digitBits & 128) == 128) decodedBits |= 128; //128 gives the decimal point.
	                    if (parentArray != null) parentArray.driveSegments(currentDigit , decodedBits);
	                    else
	                    {
		                    // Shifts the pattern right once per segment, so bit a lands on
		                    // segments[a].
		                    for (int a=0; a < 8; a++) {
		                        pinType.IOpenBELNONORVoltage sA = segments[a];
		                        if (sA != null) {
		                            bool bOn = (decodedBits & 1)==1;
		                            if (bOn) sA.setHigh(); else sA.setLow();
		                        }
		                        decodedBits = decodedBits >> 1;
		                    }
	                    }
	                } else {
		                if (parentArray != null) parentArray.driveSegments(currentDigit , digitBits); 
                        else
                        {
		                    for (int a=0; a < 8; a++) {
		                        pinType.IOpenBELNONORVoltage sA = segments[a];
		                        if (sA != null) {
		                            bool bOn = (digitBits & 1)==1;
		                            if (bOn) sA.setHigh(); else sA.setLow();
		                        }
		                        digitBits = digitBits >> 1;
		                    }
                        }
	                }
                } else {
	                // Blanking happens once per shutdown. isShutDown is cleared again when running
	                // resumes.
	                if (!isShutDown) {
	                    isShutDown = true;
                        if (parentArray != null)
                        {
	                        parentArray.driveSegments(currentDigit,0); 
                        }
                        else
                        {
		                    if (activeDigit!=null) activeDigit.setHigh();
		                    for (int a=0; a < 8; a++) {
		                        pinType.IOpenBELNONORVoltage sA = segments[a];
		                        if (sA != null) sA.setLow();
		                    }
	                    }
	                }
                }
           }
            
            
           return timeSinceChange;
        }

        /// <summary>
        /// The main method for dealing with discrete state changes.
        /// </summary>
        /// <param name="elapsedTime"></param>
        public override void sweepPins(double elapsedTime)
        {
            if (CLK != null) {
                if (CLK.RisingEdge) {
                   // Each rising edge appends one bit at bit 0. Only the last 16 bits matter for
                   // the latch.
                   shiftRegister = shiftRegister << 1;
                   if (DIN != null) { if (DIN.isHigh()) shiftRegister++; }
                   else
                   if (Parent != null) { if (Parent.DOUTBit) shiftRegister++; }
                }
                // DOUTBit is bit 16, the bit that entered 16 clocks earlier, so a chained device
                // sees the same frame 16 clocks later.
                if (CLK.FallingEdge) {
                    if (DOUT != null) {
                        if (DOUTBit) DOUT.setHigh(); else DOUT.setLow();
                    }
                }
                
            }
            if (CS != null) {
                if (CS.RisingEdge) {
                    // Bits 8 to 11 give the address and bits 0 to 7 the value, and bits 12 to 15
                    // are ignored. For example, 0x0A05 writes 5 to register 10 (intensity).
                    writeRegister((shiftRegister >> 8) & 15, ((shiftRegister) & 255));
                }
                if (CS.FallingEdge) {
                    // Each CS low starts a new frame from zero. This also makes DOUTBit read 0.
                    shiftRegister = 0;
                }
            }
            
            // Because the child is swept after this shift, on a shared clock edge it reads the
            // parent's DOUTBit as updated by that same edge.
            if (Child != null) Child.sweepPins(elapsedTime);
        }
        
        public bool DOUTBit { get { return ((shiftRegister>>16)&1)==1; } }

        public void writeRegister(int address, int value)
        {
            // Set even when the address is out of range and nothing is stored.
            dirty_ = true;
            if (address >= 0 && address < 16) {
                // The raw value is stored for every valid address. The switch below only copies
                // control registers into working fields.
                registers_[address] = value;
                switch(address) {
                    case REG_NOP: break;
                    case REG_DIG0:
                    case REG_DIG1: 
                    case REG_DIG2: 
                    case REG_DIG3: 
                    case REG_DIG4: 
                    case REG_DIG5: 
                    case REG_DIG6: 
                    case REG_DIG7: break;
                    case REG_DECODE_MODE : decodeMode = value; break;
                    case REG_INTENSITY:    intensity = value;  break;
                    case REG_SCAN_LIMIT :  scanLimit = value;  break;
                    // Only bit 0 counts: 1 starts scanning and 0 makes step blank the display
                    // once.
                    case REG_SHUTDOWN :    running = (value & 1) != 0; if (running) {} break;
                    case REG_TEST_DISPLAY: break;
                }
            }
        }

        /// <summary>
        /// Segment patterns for decoded digits: 0-9, '-', 'E', 'H', 'L', 'P' and blank.
        /// </summary>
        public static int[] DECODER =
        {
            63, 6, 91, 79, 102, 109, 125, 7, 127, 111,
            64, 121, 118, 56, 115, 0
        };
        
        /// <summary>
        /// Matches the 24-pin outline drawn in initSVGRenderer.
        /// </summary>
        public override int PinCount {
        	get {
        		return PIN_DOUT; //Only use 24 pins (DOUT is 24)
        	}
        }
        

		

        public byte dataArrived(byte port, object source)
        {
        	// With a source, the bytes 0x01 then 0x3F give writeRegister(1, 0x3F), and only the
        	// low nibble of the address byte is used. Without a source, the byte is still shifted
        	// in but the pending flag does not toggle and 0 is returned.
        	shiftRegister = (shiftRegister << 8) | (port);
        	// The register write happens on every second byte with a source, once both the
        	// address and the data have arrived.
        	if (source != null) {
        		dataAddressPending = !dataAddressPending;
        		if (!dataAddressPending) writeRegister((shiftRegister >> 8) & 15, (shiftRegister & 255));
        		return 1;
        	} else {
	        	return 0;
        	}
	        	
        }

        /// <summary>
        /// No action is needed after data is sent.
        /// </summary>
        public void dataSent(int bufferSize) {}
    }
}
