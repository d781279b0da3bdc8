using belnonor.componentImpl.PICMICROS.core;
using belnonor.componentImpl.PICMICROS.interruptControl;
using belnonor.componentImpl.PICMICROS.peripherals.PIC16F;
using com.solvaria.interfaces;


namespace belnonor.componentImpl.PICMICROS
{
    /// <summary>
    /// Holds all required information to simulate a PIC16F84 device.
    /// </summary>
    class PIC16F84A : DeviceFamilyPIC16Midrange
    {
        #region constants
        /// <summary>
        /// Memory size of the RAM memory, the same space is used to hold memory mapped registers
        /// </summary>
        private const int RAM_SIZE = 256;
        /// <summary>
        /// Summary size of RAM minus one byte.
        /// </summary>
        private const int RAM_SIZE_M1 = 255;

        /// <summary>
        /// These constants are not used; the indexer and wirePins hard-code the same addresses.
        /// </summary>
        private const short EEDATA = 8;
        private const short EEADR = 9;
        private const short EECON1 = 136;
        private const short EECON2 = 137;
        #endregion

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// 
        public PIC16F84A()
            : base()
        {
            init();
        }

        public PIC16F84A(IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutioninfo)
            :base(p,svg,solutioninfo)
        {
            init();
        }


        #region indexer
        /// <summary>
        /// Maps register names to data-space addresses, with bank 1 offset by 128 (0x88 = 136).
        /// Unknown names return -1.
        /// </summary>
        public override int this[string name]
        {
            get
            {
                int RegSpace = -1;
                switch (name)
                {
                    case "EEDATA":
                        RegSpace = 0x8;
                        break;
                    case "EEADR":
                        RegSpace = 0x9;
                        break;
                    case "EECON1":
                        RegSpace = 0x8 +128;
                        break;
                    case "EECON2":
                        RegSpace = 0x9 + 128;
                        break;
                    case "INTCON":
                        RegSpace = 0x0B;
                        break;
                    default:
                        break;
                }
                return RegSpace;
            }
        }
        #endregion


        /// <summary>
        /// Initializes the device and internal memory map.
        /// </summary>
        private void init()
        {
            myIs18FDevice = false;
            // 1024 program words; this must stay equal to the ROM size passed to CPU16FCORE on the
            // next line.
            rom = new picROM(1024, 16383); // Create PROGRAM ROM
            cpu = new CPU16FCORE(this, 1024, RAM_SIZE, rom, EEPROMSize, getMemoryMap());
        }

        /// <summary>
        /// Generate the PIC16F84 Memory Map. Memory for this family of devices only
        /// works on banks. Bank selection is through software so the general memory
        /// map html contains some redundant information that is required to simulate
        /// the wait states caused by switching banks
        /// </summary>
        /// <returns>An array with the complete memory map</returns>
        protected virtual int[] getMemoryMap()
        {
            #region PIC16F84A Memory Map

            //        Register address in hexadecimal 
            //
            //        bank 0      bank 1             
            //        00 INDF     80 INDF          (1) = not a physical register
            //        01 TMR0     81 OPTION
            //        02 PCL      82 PCL
            //        03 STATUS   83 STATUS
            //        04 FSR      84 FSR
            //        05 PORTA    85 TRISA
            //        06 PORTB    86 TRISB
            //        07          87
            //        08 EEDATA   88 EECON1
            //        09 EEADR    89 EECON2 (1)
            //        0A PCLATH   8A PCLATH
            //        0B INTCON   8B INTCON
            //        0C          8C
            //        4F          CF
            //        50          D0
            //        7F          FF
            //     Bank 0	  Bank 1
            #endregion
            int[] RegMap = RegMapcreateUnityMap(RAM_SIZE);
            // Address 0x07 and its bank 1 twin 0x87 have no register.
            RegMapFillUnimplemented(RegMap, 0x07, 0x07);
            RegMapFillUnimplemented(RegMap, 0x87, 0x87);
            // Only 0x0C–0x4F hold general RAM; 0x50–0x7F and 0xD0–0xFF are unimplemented.
            RegMapFillUnimplemented(RegMap, 0x50, 0x7F);
            RegMapFillUnimplemented(RegMap, 0xD0, RAM_SIZE_M1);
            // Bank 1 0x8C–0xCF mirrors bank 0 from 0x0C, so the same 68 bytes of RAM are visible
            // from either bank.
            RegMapFillMapped(RegMap, 0x8C, 0xCF, 0x0C);

            return RegMap;
        }

        public override int EEPROMSize
        {
            get
            {
                // This is read by init through EEPROMSize before the constructor body finishes, so
                // it must not depend on instance fields.
                return 64;
            }
        }

        #endregion

        #region Methods
        public override void populatePackage(IopenBELNONORProperty p)
        {
            p.Options.AddItem("DIP");
            p.Value = "DIP";
        }

        public override string getStandardDefinition()
        {
            return "DIP16F_DIP18.xml";
        }

        public override DevicePackage CreateDevicePackage
        {
            get
            {
                return new BreadboardDIP(DeviceName, 18, 3, getStandardDefinition());
            }
        }

        public override string DeviceName
        {
            get
            {
                return "16F84A";
            }
        }

        /// <summary>
        /// On this part the EEPROM interrupt enable is in INTCON and its flag is in EECON1, unlike
        /// the PIE1/PIR1 pair on the 16F628A.
        /// </summary>
        protected override string EEIE_SFR()
        {
            return "INTCON";
        }

        protected override string EEIF_SFR()
        {
            return "EECON1";
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {

            // Is it call from simulator by analisis only? if so end there.
            if (errors.IsStaticAnalysis)
                return;

            // Set package, not all packages have same number of pins, this assign references
            // to specific pins
            DevicePackage d = this.DevicePackage;
            
            d.wirePins(this, portInterface, errors);

            // The cast is needed to reach the watchdog, which Timer0 shares so that the prescaler
            // can be assigned to it.
            CPU16FCORE cpu16 = (CPU16FCORE)cpu;
            //
            // Initialize Interrupt Code Block
            //
            
            // Basic Interrupt controller for Midrange devices
            InterruptController ic = new PIC16BasicInterruptController();
 
            // Locate INTCON register, Address is always 0x0B
            BindINTCON(ic);
            cpu.registerSFR(ic);

            //Locate Debugger
            cpu.Debugger = portInterface.Debugger;
            
            // ======================================================================
            // Initialize Peripherals
            // ======================================================================
            cpu.registerSFR(new Port(this, d.PORTA, 5, 0x85, 0x05));
            cpu.registerSFR(new Port(this, d.PORTB, 6, 0x86, 0x06));

            // T0CKI is RA4.
            cpu.registerSFR(new Timer0Module(this, 
                myTimeStep, 
                d.PORTA[4], 
                (InterruptBit)ic.Timer0Interrupt, 
                cpu16.WDT));

            // The order must match what EEPROM_16F84 expects, and the addresses must agree with
            // the indexer above.
            int[] eeregs = new int[] {0x88, 0x89, 0x08, 0x09}; //EECON1, EECON2, EEDATA, EEADR
            cpu.registerSFR(new EEPROM_16F84(this, 
                ((CPU16FCORE)cpu).EEPROM, 
                (InterruptBit)ic.EEPROMInterrupt, 
                eeregs));

            d.registerChangeListeners(cpu);
            resetDevice();
         }

        #endregion



        public override bool supportsADC
        {
            get
            {
                return false;
            }
        }

        public override bool supportsEEPROM
        {
            get
            {
                return true;
            }
        }

        

        
    }
}
