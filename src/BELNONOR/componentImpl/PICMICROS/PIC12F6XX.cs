/*
 * Models an 8-pin PIC12F-family microcontroller for the simulator, with concrete subclasses
 * supplying the ROM size and register map through abstract members. Construction builds a program
 * ROM and then a CPU12FCORE core from those values. wirePins does nothing during static analysis;
 * otherwise it wires the DIP8 package and creates a PIC12 interrupt controller. It then registers
 * that controller, the GPIO port, Timer0 and the optional ADC and EEPROM modules with the CPU as
 * special function registers, hooks pin change listeners and resets the device. The analysis
 * properties place both the external interrupt and the Timer0 clock input on GPIO pin 2.
 */
using belnonor.componentImpl.PICMICROS.core;
using belnonor.componentImpl.PICMICROS.interruptControl;
using belnonor.componentImpl.PICMICROS.peripherals.generic;
using belnonor.componentImpl.PICMICROS.peripherals.PIC16F;
using belnonor.componentImpl.PICMICROS.peripherals.PIC12F;
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS
{
    abstract class PIC12F6XX : DeviceFamilyPIC12F
    {
        #region Constants
        /// <summary>
        /// Size handed to the core as its RAM space.
        /// </summary>
        private const int RAM_SIZE = 256;
        private const int RAM_SIZE_M1 = RAM_SIZE - 1;
        #endregion

        #region Properties
        /// <summary>
        /// This class's constructor reads it through init, which runs before a subclass constructor
        /// body, so an override must not depend on state set in that body.
        /// </summary>
        protected abstract int ROMSize
        {
            get;
        }
        /// <summary>
        /// Passed to CPU12FCORE as the register map during construction, so the same
        /// constructor-time rule as ROMSize applies.
        /// </summary>
        protected abstract int[] getMemoryMap
        {
            get;
        }
        #endregion


        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PIC12F6XX() : base()
        {
            init();
        }

        public PIC12F6XX(IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutionInfo)
            : base(p,svg,solutionInfo)
        {
            init();
        }

        /// <summary>
        /// wirePins decides on the ADC module from supportsADC, not from this property.
        /// </summary>
        virtual public bool UsesADC
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Initializes the device and internal memory map.
        /// </summary>
        private void init()
        {
            myIs18FDevice = false;
            // The ROM is created first because the core constructor receives it.
            rom = new picROM(ROMSize, 16383); // Create PROGRAM ROM
            cpu = new CPU12FCORE(this,ROMSize, RAM_SIZE, rom, EEPROMSize, getMemoryMap);
        }


        #endregion

        #region Methods

        /// <summary>
        /// Every name yields -1, so name lookups on these devices report no register address.
        /// </summary>
        public override int this[string name]
        {
            get
            {
                return -1;
            }
        }

        public override string getStandardDefinition()
        {
            return "DIP8F.xml";
        }

        public override void populatePackage(IopenBELNONORProperty p)
        {
            // Offers DIP8 as the only package option and selects it.
            p.Options.AddItem("DIP8");
            p.Value = "DIP8";
        }
        
        public override DevicePackage CreateDevicePackage
        {
            get
            {
                return new BreadboardDIP(DeviceName, 8, 3, getStandardDefinition());
            }
        }

        #endregion


        public override string DeviceName
        {
            get
            {
                // Every subclass reports this name unless it overrides it, and the package is
                // labelled with it.
                return "12F629";
            }
        }

        

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {

            // Is it call from simulator by analisis only? if so end there.
            if (errors.IsStaticAnalysis)
                return;

            // Set package, not all packages have same number of pins, this assign references
            // to specific pins
            DevicePackage d = this.DevicePackage;
            
            // Pins must be wired before PORTA is read below.
            d.wirePins(this, portInterface, errors);

            /* Initialize special registers and peripherals */

            // Initialize Interrupt Code Block (Part 1/2)
            InterruptController ic = new PIC12InterruptController();

            #region Configure_GPIO )

            // Basic Ports Configuration
            cpu.InterruptController = ic;
            // Created before Timer0Module, which casts this member to InterruptBit.
            ic.Timer0Interrupt = new InterruptBit(ic);
            
            // INT0 (External interrupt)
            int pinint0 = 2;
            // INT0 is attached only when the package exposes PORTA and its pin 2.
            if (d.PORTA != null)
            {
                if (d.PORTA[pinint0] != null)
                {
                    ic.INT0Interrupt = new PinInterrupt(this, d.PORTA[pinint0], ic);
                }                 
            }

            // GPIO Module
            cpu.registerSFR(ic);
            cpu.Debugger = portInterface.Debugger;
            cpu.registerSFR(new Port(this, d.PORTA, 5, 0x85, 0x05));
            // Timer0 is clocked from the same pin 2 as INT0, and it is given null where the 16F84A
            // passes its watchdog.
            cpu.registerSFR(new Timer0Module(this, myTimeStep,d.PORTA[2] , (InterruptBit)ic.Timer0Interrupt, null));
            // The ADC interrupt is read from the controller only when this device reports ADC
            // support.
            if (supportsADC)
            {
                cpu.registerSFR(new ADCModule12(this, d.ADC, (InterruptBit)ic.ADCInterrupt));
            }

            #endregion

            #region Configure_EEPROM

            if (supportsEEPROM)
            {
                int[] eepromRegs = { 0x9C, 0x9D, 0x9A, 0x9B };
                cpu.registerSFR(new EEPROMModule(this, ((CPU12FCORE)cpu).EEPROM, (InterruptBit)ic.EEPROMInterrupt, eepromRegs));
                // When the EEPROM is read-only, its Persist contents are loaded from getEEPROM.
                if (EEPROMReadOnly)
                    cpu.EEPROM.Persist = getEEPROM();
            }

            #endregion

            // Listeners are registered after all modules, and the reset follows so that registers
            // start from their reset state.
            d.registerChangeListeners(cpu);
            resetDevice();
        }

        #region ANALYSIS



        public override string INT0_PIN
        {
            get
            {
                // Yields the string "2", matching TOCKI_PIN.
                return "" + 2;
            }
        }

        public override string INT0_PORT
        {
            get
            {
                return "GPIO";
            }
        }

        public override string INT0_TRIS
        {
            get
            {
                return "TRISIO";
            }
        }

        public override int TOCKI_PIN
        {
            get
            {
                return 2;
            }
        }

        public override string TOCKI_PORT
        {
            get
            {
                return "GPIO";
            }
        }

        public override string TOCKI_TRIS
        {
            get
            {
                return "TRISIO";
            }
        }

        #endregion
    }
}
