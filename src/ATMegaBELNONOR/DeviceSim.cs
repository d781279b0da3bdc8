/*
 * Simulates an AVR microcontroller as a circuit component. It owns an emulator built from a clock
 * source and a device manager, maps the emulator's port bits onto circuit pins, and advances the
 * emulator by clock ticks inside each simulation step. wirePins prepares a run: it applies the
 * clock and EEPROM settings, registers pins as sinks or fixed rails, creates the optional UART
 * link and then calls Reload, which picks a hex source from the program setting and hands it to
 * LoadHex. During a run, step ticks the emulator, sweepPins feeds circuit voltages back into it,
 * and the pin and direction events move pins between source and sink roles. USART output goes to a
 * coprocessor virtual serial port when one exists, otherwise to the UART pins, a bootloader and
 * the exec console; ripUp saves the EEPROM into its property so the next wirePins can restore it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using com.solvaria.interfaces;
using ATMega;
using AppEngine;
using System.Diagnostics;
using System.IO;
using com.lornedex.apt;
using com.solvaria.sim.components.peripherals;
using com.solvaria.openBELNONOR.svg;
using USB.LornedexIO;
using System.Threading;
using com.solvaria.messages;
using garvalin;

namespace ATMegaBELNONOR
{
    /// <summary>
    /// Subclasses must supply CreatePackage, the one abstract member; initSVGRendererOverlay is the
    /// only virtual hook and is empty here. An instance built by the parameterless constructor has
    /// no emulator, settings or package, so the simulation methods depend on the four-argument
    /// constructor having run.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public  abstract class DeviceSim : IDataListener, IopenBELNONORInterface, IDirty
    {

        /// <summary>
        /// Option text offered in the program property and compared against it in Reload; the
        /// hex-file choice matches none of Reload's cases, so it loads the path built from the
        /// Filename property.
        /// </summary>
        public const String PROGRAM_HEX_FILE = "HEX File";
        public const String PROGRAM_ARDUINO_MONITOR = "Arduino IDE Monitor";
        /// <summary>
        /// Package option names; the Package property defaults to a third name, "ArduinoSim UNO",
        /// which is passed to CreatePackage in the same way as these.
        /// </summary>
        public const String PACKAGE_DIP_8 = "ArduinoSim DIP8";
        public const String PACKAGE_DIP_28 = "ArduinoSim DIP28";
        /// <summary>
        /// Prefix put before each detected device name when PopulateBootloaders lists the devices
        /// as program options.
        /// </summary>
        public const String BOOTLOADER_PRE = "Bootloader:";

        private IopenNorroTo p;
        private IopenVBBSVG svg;
        /// <summary>
        /// Supplies the solution directory, exec console, toasts, licence tokens and image
        /// resources used throughout, and is left protected for subclasses.
        /// </summary>
        protected IVBBApp _solutionInfo;

        /// <summary>
        /// Set by initSVGRenderer or ConfigureAsCoprocessor; PinCount, MapPin and the fixed rail
        /// lists all read it, so wirePins depends on one of those having run first.
        /// </summary>
        private DevicePackage package;
        private IOpenBELNONORVoltage[] belnonorPins;
        /// <summary>
        /// Circuit pin at emulator index 19, chosen in wirePins for packages above eight pins;
        /// transferSPIData hands queued SPI bytes to its sinks.
        /// </summary>
        private IOpenBELNONORVoltage SPIPin;
        /// <summary>
        /// Emulator-side pin model: it raises PinChanged for driven pins, takes SetVoltage calls
        /// from sweepPins, and is shared with the T0 clock and the device manager.
        /// </summary>
        private ATMegaPins pins = new ATMegaPins();
        private ClockSource clockSource;
        private DeviceManager devices;
        private ATMega.IOPorts ports;
        private String description_;
        private object belnonorComponent_;

        private IopenBELNONORProperty ptyHexFile;
        private IopenBELNONORProperty ptyProgram;
        private IopenBELNONORProperty ptyPackage;
        private IopenBELNONORProperty ptyClockSpeed;
        private IopenBELNONORProperty ptyEEPROM;

        private IopenBELNONORProperty _BootloaderBaud;
        private IopenBELNONORProperty _BootloaderCOM;

        private IopenBELNONORProperty _TerminalBaud;
        private IopenBELNONORProperty _TerminalTerminator;

        /// <summary>
        /// Package name last rendered through propertyChanged; it starts null.
        /// </summary>
        private String currentPackage;
        /// <summary>
        /// Cleared at the start of each emulation burst in step and set by PinChangeHandler when a
        /// driven pin changes; a set flag ends the burst early.
        /// </summary>
        private bool outputChanged;

        /// <summary>
        /// True only after LoadHex has copied a parsed program into ROM; step ticks the emulator
        /// only while it holds.
        /// </summary>
        private bool loaded;
        private int id;
        private bool visible_;
        /// <summary>
        /// Set at the end of initSVGRenderer; propertyChanged does nothing until then.
        /// </summary>
        private bool initialised;

        private bool _monitoringHEX;
        /// <summary>
        /// Cleared in wirePins and set by Reload for the IDE and file monitors; while it is true,
        /// step polls _hexMon for a new build.
        /// </summary>
        private bool _monitoringArduino;
        /// <summary>
        /// True only when CheckBootloader has built a bootloader; step and ripUp test it before
        /// touching _bootloader.
        /// </summary>
        private bool _monitoringBootloader;
        /// <summary>
        /// Seconds per emulator clock, where 0.0625e-6 corresponds to 16 MHz; SetClockSpeed
        /// recomputes it from the Clock property.
        /// </summary>
        private double CLOCK_PERIOD = 0.0625e-6;
        /// <summary>
        /// Started on the first step after a load and cleared by Reload, so the performance figures
        /// count from the program's first step.
        /// </summary>
        private Stopwatch realTime;
        private ArduinoIDEMon _hexMon;
        private ATMega.USART0 usart1 = null;
        /// <summary>
        /// Counts ticks since the last detected output change; step zeroes it when outputChanged
        /// ends a burst.
        /// </summary>
        private int clocksSinceToggle = 0;
        private ArduinoBootloader _bootloader;
        private IOpenBELNONORVoltage uart1RX;
        private IOpenBELNONORVoltage uart1TX;
        private UART uart1;
        /// <summary>
        /// Cleared in wirePins, so the first byte sent in a run sets uart1's baud from the USART's
        /// own rate.
        /// </summary>
        private bool baudSet = false;
        /// <summary>
        /// Queue taken from the SPI device in the constructor; step drains it through
        /// transferSPIData whenever it holds bytes.
        /// </summary>
        private Queue<byte> spiMasterBuffer;
        private string myDescription;
        /// <summary>
        /// Simulated seconds, summed from each step's actual time step.
        /// </summary>
        private double _elapsedTime;
        private IopenVBBSVGFrame _PowerGREENStateRUN;
        private IopenVBBSVGFrame _PowerYELLOWStatePENDING;
        private IopenVBBSVGFrame _PowerREDStateUNAVAILABLE;
        private IopenBELNONORXmlNode _performanceText;
        private IopenVBBSVGFrame _frameTX;
        private IopenVBBSVGFrame _frameRX;
        private IopenVBBSVGFrame _Pin13LED;
        private IOpenBELNONORVoltage _pin13;
        /// <summary>
        /// Redraw request; draw returns it and clears it, while display changes and Dirty() set it.
        /// </summary>
        private bool _dirty;
        private bool _isCoprocessor;
        /// <summary>
        /// Program selector read by Reload; it comes from the Firmware setter or, when null, is
        /// copied from the program property. ripUp sets it back to null.
        /// </summary>
        private string _coprocessorHex;
        private VSerialPort _coprocessComms;
        private IopenBELNONORInterface _parent;
        private EEPROM _eeprom;
        /// <summary>
        /// Last embedded hex that was loaded, kept so that an unchanged embedded source is not
        /// loaded again.
        /// </summary>
        private string _currentlyLoadedHex;
        /// <summary>
        /// Simulated time of the next performance text update; draw moves it forward 0.1 s per
        /// update.
        /// </summary>
        private double _lastPerformanceUpdated;
        /// <summary>
        /// Ticks since the last detected output change, counted in step; it is separate from the
        /// local count of the same name there.
        /// </summary>
        private int clocks;
        /// <summary>
        /// Ticks run since the object was built; step adds one per tick.
        /// </summary>
        private long totalClocks;

        /// <summary>
        /// Builds the package for a Package option name; initSVGRenderer calls it each time the
        /// chosen package changes.
        /// </summary>
        public abstract DevicePackage CreatePackage(String package);

        /// <summary>
        /// Builds the emulator: a clock source whose T0 clock reads the shared pins, then a device
        /// manager over both, from which the ports, USART, EEPROM and SPI queue are taken. The
        /// USART and pin events are hooked before initialise creates the settings, so the same
        /// handlers serve every later run.
        /// </summary>
        public  DeviceSim(IopenBELNONORInterface parent, IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutionInfo)
        {
            this.p = p;
            this.svg = svg;
            this._solutionInfo = solutionInfo;
            this._parent = parent;

            clockSource = new ClockSource();
            ((T0Clock)clockSource.getClock(ClockSource.Clocks.clkT0)).SetPins(pins);
            devices = new DeviceManager(clockSource, pins);
            ports = (IOPorts)devices[DeviceManager.Devices.IO_PORTS];
            this.usart1 = (USART0)devices[DeviceManager.Devices.USART0];
            _eeprom = (ATMega.EEPROM)devices[DeviceManager.Devices.EEPROM];

            // DataSend routes each outgoing byte; EnabledChanged switches the UART pins between
            // source and sink.
            usart1.DataSend += new EventHandler<USARTSendEventArgs>(usart1_DataSend);
            usart1.EnabledChanged += new EventHandler<USARTEnableEventArgs>(usart1_EnablesChanges);

            spiMasterBuffer = ((SPI)devices[DeviceManager.Devices.SPI]).GetInterfaceInBytes();

            pins.PinChanged += new EventHandler<PinChangedEventArgs>(PinChangeHandler);
            ports.DirectionChanged += new EventHandler<DirectionChangedEventArgs>(DirectionChangeHandler);

            initialise();

        }

        /// <summary>
        /// Leaves every field unset, the emulator included.
        /// </summary>
        public DeviceSim()
        {
        }

        public IopenBELNONORPortInterface Pins { get; set; }

        /// <summary>
        /// Drops the outside references only; the emulator and its event hooks stay in place.
        /// </summary>
        public  void Dipose()
        {
            p = null;
            svg = null;
            _solutionInfo = null;
            _parent = null;
        }

        public bool DualMicro
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Fixes the package to the UNO footprint without going through CreatePackage or the
        /// Package property, so PinCount and MapPin work before any rendering.
        /// </summary>
        public void ConfigureAsCoprocessor()
        {
            _isCoprocessor = true;
            this.package = new com.solvaria.sim.components.uVM.footprints.ArduinoUNOSimPackage(_solutionInfo);
            package.Load();
        }

        /// <summary>
        /// A value set here is used by Reload in place of the program property, because Reload
        /// copies that property only while this value is null.
        /// </summary>
        public string Firmware { set { this._coprocessorHex = value; } }

        /// <summary>
        /// Once this port exists, usart1_DataSend sends every USART byte to it and to no UART pin,
        /// bootloader or console; the port's input stream writes straight into the USART receive
        /// buffer.
        /// </summary>
        public SerialPort CreateVirtualSerialPort()
        {
            this._coprocessComms = new VSerialPort(usart1);

            
            return this._coprocessComms;
        }




        /// <summary>
        /// Aquire bytes from the terminal input.
        /// 
        /// 
        /// Interface:icom.solvaria.interfaces.IDataListener
        /// 
        /// </summary>
        public  byte dataArrived(byte arrived, object source)
        {
            // Each terminal byte goes into the USART receive buffer; the return value is always 0.
            if (usart1 != null)
            {
                usart1.EnqueueUartBuffer(arrived);
            }
	
		
            return 0;
        }

        /// <summary>
        /// Mirrors the USART enables onto the UART pins, acting only when an enable differs from
        /// the state uart1 has recorded. Enabling TX drops the pin's sink role and drives it at
        /// 1.0, the idle high level; disabling TX stops driving. Enabling RX makes the RX pin a
        /// sink if it is not one already. With no uart1, as with eight-pin packages, nothing
        /// happens.
        /// </summary>
        void usart1_EnablesChanges(object sender, USARTEnableEventArgs e)
        {
            if (uart1 == null)
            {
                return;
            }
            if (e.TX != uart1.TXEnabled)
            {
                if (uart1TX != null)
                {
                    uart1.TXEnabled = e.TX;
                    if (e.TX)
                    {
                        // wirePins registered the pin as a sink, so that role is dropped before
                        // the pin becomes a source.
                        if (uart1TX.isARegisteredVoltageSink(Parent))
                        {
                            uart1TX.UnRegisterAsVoltageSink(Parent);
                        }
                        uart1TX.RegisterAsVoltageSource(Parent, 1.0);
                    }
                    else
                    {
                        uart1TX.UnRegisterAsVoltageSource(Parent);
                    }
                }
            }
            if (e.RX != uart1.RXEnabled)
            {
                if (uart1RX != null)
                {
                    uart1.RXEnabled = e.RX;
                    if (e.RX)
                    {
                        if (!uart1RX.isARegisteredVoltageSink(Parent))
                        {
                            uart1RX.RegisterAsVoltageSink(Parent);
                        }
                    }
                    else
                    {
                        uart1RX.UnRegisterAsVoltageSink(Parent);
                    }
                }
            }

        }

        void usart1_DataSend(object sender, USARTSendEventArgs e)
        {
            // Only the first byte of the event data is sent.
            byte b = (byte)e.data[0];

            // When the coprocessor port exists it alone takes the byte; none of the routes below
            // see it.
            if(_coprocessComms!=null){
                this._coprocessComms.WriteByte(b);
            }else{

                if (uart1 != null)
                {
                    // On the first byte of a run, the UART baud becomes the rate from
                    // CalculateBaudRateClosestMatch, replacing the 9600 set in wirePins.
                    if (!baudSet)
                    {
                        baudSet = true;
                        int expectedBaud = (int)usart1.CalculateBaudRateClosestMatch();
                        uart1.Baud = expectedBaud;
                    }
                    uart1.WriteByte(b);
                }
                else
                {
                    // With no UART pins, the byte is marked sent at once.
                    e.sent = true;
                }

                // The bootloader and the exec console each get a copy of the byte as well.
                if (this._bootloader != null)
                {
                    _bootloader.SendByte(b);
                }

                if (_solutionInfo.Exec != null)
                {
                    _solutionInfo.Exec.writeSystemOut(b);
                }
            }
        }

        /// <summary>
        /// Maps emulator volts to the circuit's 0..1 scale, taking 5 V as full scale: 5.0 gives 1.0
        /// and 3.3 gives 0.66.
        /// </summary>
        private double Convert2BELNONORVoltage(double emulateVoltage)
        {
            return emulateVoltage / 5.0;
        }

        /// <summary>
        /// Inverse of Convert2BELNONORVoltage for circuit levels in 0..1: 0.5 gives 2.5 V. Anything
        /// outside that range, such as 1.2 or -0.1, reads as 0 V.
        /// </summary>
        private double ConvertBELNONOR2GarvalinVoltage(double belnonorVoltage)
        {
            double emulateVoltage;
            if (belnonorVoltage >= 0.0 && belnonorVoltage <= 1.0)
            {
                emulateVoltage = belnonorVoltage * 5.0;
            }
            else
            {
                emulateVoltage = 0.0;
            }
            return emulateVoltage;
        }


        /// <summary>
        /// LOW gives 0.0 and every other level gives 1.0; this sets a pin's first voltage when it
        /// becomes an output.
        /// </summary>
        private double ConvertLevel2BELNONORVoltage(PowerLevel level)
        {
            double voltage;
            if (level == PowerLevel.LOW)
            {
                voltage = 0.0;
            }
            else
            {
                voltage = 1.0;
            }

            return voltage;
        }

        /// <summary>
        /// Identity used for every source and sink registration: the owning component when one was
        /// passed in, otherwise this object. Registrations and the checks against them all use this
        /// value, so they match only while _parent stays the same.
        /// </summary>
        private IopenBELNONORInterface Parent
        {
            get
            {
                IopenBELNONORInterface _this;
                if (this._parent != null)
                {
                    _this = _parent;
                }
                else
                {
                    _this = this;
                }
                return _this;
            }
        }

        /// <summary>
        /// Copies a driven pin's new emulator voltage onto its circuit pin and flags the change for
        /// step. Pins not registered as sources are inputs and are ignored here, because their
        /// voltage comes from the circuit in sweepPins.
        /// </summary>
        private void PinChangeHandler(object sender, PinChangedEventArgs e)
        {
            // e.PinIndex is used as an emulator pin number straight into belnonorPins, which
            // wirePins sized PinCount + 1 and filled through package.MapPin.
            IOpenBELNONORVoltage pin = belnonorPins[e.PinIndex];
            if (pin != null)
            {
                if (pin.isARegisteredVoltageSource(Parent))
                {
                    outputChanged = true;
                    pin.Voltage = Convert2BELNONORVoltage(e.Voltage);
                    // _pin13 is only non-null while emulator pin 19 (port B bit 5, Arduino D13) is an output,
                    // so the LED follows that pin.
                    if (pin == _pin13)
                    {
                        if (this._Pin13LED != null)
                        {
                            this._Pin13LED.Visible = pin.isHigh();
                        }
                        this._dirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Moves a circuit pin between source and sink when the emulator changes a port bit's
        /// direction. An output starts at the pin's current logic level, so a bit that is already
        /// high drives 1.0 at once.
        /// </summary>
        private void DirectionChangeHandler(object sender, DirectionChangedEventArgs e)
        {
            // Port/bit pairs not listed keep index 0. belnonorPins[0] is never filled by wirePins,
            // so such changes fall through the null check below.
            int index = 0;
            switch (e.port)
            {
                // This maps each AVR port bit to the emulator pin number that indexes belnonorPins
                // and ATMegaPins.Pins. For example, port D bit 0 maps to 2, and that index is
                // taken as the UART RX pin in wirePins.
                case ATMega.IOPorts.Port.B:
                    switch (e.index)
                    {

                        case 0:
                            index = 14;
                            break;
                        case 1:
                            index = 15;
                            break;
                        case 2:
                            index = 16;
                            break;
                        case 3:
                            index = 17;
                            break;
                        case 4:
                            index = 18;
                            break;
                        case 5:
                            index = 19;
                            break;
                        case 6:
                            index = 9;
                            break;
                        case 7:
                            index = 10;
                            break;
                    }
                    break;
                case ATMega.IOPorts.Port.C:
                    switch (e.index)
                    {

                        case 0:
                            index = 23;
                            break;
                        case 1:
                            index = 24;
                            break;
                        case 2:
                            index = 25;
                            break;
                        case 3:
                            index = 26;
                            break;
                        case 4:
                            index = 27;
                            break;
                        case 5:
                            index = 28;
                            break;
                        case 6:
                            index = 1;
                            break;
                    }
                    break;
                case ATMega.IOPorts.Port.D:
                    switch (e.index)
                    {

                        case 0:
                            index = 2;
                            break;
                        case 1:
                            index = 3;
                            break;
                        case 2:
                            index = 4;
                            break;
                        case 3:
                            index = 5;
                            break;
                        case 4:
                            index = 6;
                            break;
                        case 5:
                            index = 11;
                            break;
                        case 6:
                            index = 12;
                            break;
                        case 7:
                            index = 13;
                            break;
                    }
                    break;
            }

            IOpenBELNONORVoltage pin = belnonorPins[index];
            if (pin == null)
            {
                return;
            }

            //If the direction change for the AVR port makes sense, then switch the relevant connection
            //over to the appropriate direction
            if (e.direction == IOPorts.Direction.OUTPUT)
            {
                // The sink role goes first, then the source role, so the pin holds one role at a
                // time; the input branch follows the same order.
                pin.UnRegisterAsVoltageSink(Parent);
                pin.RegisterAsVoltageSource(Parent, ConvertLevel2BELNONORVoltage(pins[(ATMega.ATMegaPins.Pins)index]));
                // Emulator pin 19 (Arduino D13) is tracked as the LED pin, so PinChangeHandler can
                // mirror it on the pin-13 LED frame.
                if (index == 19)
                {
                    _pin13 = pin;
                }
            }
            else
            {
                pin.UnRegisterAsVoltageSource(Parent);
                pin.RegisterAsVoltageSink(Parent);
                if (index == 19)
                {
                    _pin13 = null;
                }
            }
        }

        /// <summary>
        /// Pin count of the current package, so package has to be set before this is read.
        /// </summary>
        public  int PinCount
        {
            get
            {
                return package.PinCount;
            }
        }

        public  double CurrentTime
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        public  string ConfigXML
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        public  IopenVBBRTI RTI
        {
            get
            {
                throw new System.NotImplementedException();
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        public  bool Visible
        {
            get
            {
                return visible_;
            }
            set
            {
                this.visible_ = value;
            }
        }

        public  int ComponentId
        {
            get
            {
                return id;
            }
            set
            {
                this.id = value;
            }
        }

        public  object BELNONORComponent
        {
            get
            {
                return belnonorComponent_;
            }
            set
            {
                this.belnonorComponent_ = value;
            }
        }

        public  bool Micro
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Rebuilds the program options from scratch: the two fixed choices, one "Bootloader:"
        /// entry per detected device, then a rescan entry. With devices A and B the list is hex
        /// file, monitor, Bootloader:A, Bootloader:B, rescan. A null list gives only the fixed
        /// entries and the rescan entry. The lock serialises callers that lock the same property.
        /// </summary>
        private void PopulateBootloaders(List<BelnonorIODevice> devices)
        {
            lock (ptyProgram)
            {
                ptyProgram.Options.clear();

                ptyProgram.Options.AddItem(PROGRAM_HEX_FILE);
                ptyProgram.Options.AddItem(PROGRAM_ARDUINO_MONITOR);

                if (devices != null)
                {
                    foreach (BelnonorIODevice dev in devices)
                    {
                        ptyProgram.Options.AddItem(BOOTLOADER_PRE + dev.Name);
                    }
                }
                ptyProgram.Options.AddItem("Rescan Bootloader Devices");

            }
        }

        /// <summary>
        /// Creates the five settings with their defaults and is called once from the constructor.
        /// The Package default selects the UNO board and the Clock default matches CLOCK_PERIOD's
        /// starting value. The EEPROM setting starts empty, so LoadEEPROM writes nothing on the
        /// first run.
        /// </summary>
        public  void initialise()
        {
            this.ptyProgram = p.createProperty("AVR Hex");
            ptyProgram.Value = PROGRAM_HEX_FILE;
            ptyProgram.Options.AddItem(PROGRAM_HEX_FILE);
            ptyProgram.Options.AddItem(PROGRAM_ARDUINO_MONITOR);

            ptyProgram.Value = PROGRAM_HEX_FILE;
            ptyProgram.Description = "The program to execute (sketch)";
            p.add(ptyProgram);

            ptyHexFile = p.createProperty("Filename");
            ptyHexFile.setCustomEditor("FileBrowser", "AVR HEX |*.hex;");
            ptyHexFile.Value = "*.hex";
            p.add(ptyHexFile);

            this.ptyPackage = p.createProperty("Package");
            ptyPackage.Options.AddItem(PACKAGE_DIP_8);
            ptyPackage.Options.AddItem(PACKAGE_DIP_28);
            ptyPackage.Options.AddItem("ArduinoSim UNO");
            ptyPackage.Description = "(visible = false)";
            ptyPackage.Value = "ArduinoSim UNO";
            p.add(ptyPackage);

            this.ptyClockSpeed = p.createProperty("Clock");
            ptyClockSpeed.Options.AddItem("16Mhz");
            ptyClockSpeed.Options.AddItem("8Mhz");
            ptyClockSpeed.Options.AddItem("4Mhz");
            ptyClockSpeed.Options.AddItem("2Mhz");
            ptyClockSpeed.Options.AddItem("1Mhz");
            ptyClockSpeed.Value = "16Mhz";
            p.add(ptyClockSpeed);

            ptyEEPROM = p.createProperty("eeprom-avr");
            ptyEEPROM.setCustomEditor("EEPROMEditor", "Comma Seperated files|*.csv");
            ptyEEPROM.Description = "implements the persistance of the eeprom between files ";
            ptyEEPROM.Value = "";
            p.add(ptyEEPROM);
        }

        /// <summary>
        /// Runs only after initSVGRenderer. Each call refreshes the program options from the
        /// current device list and rebuilds the graphic when the package choice differs from
        /// currentPackage. Because currentPackage starts null, the first call after initialisation
        /// rebuilds the graphic once.
        /// </summary>
        public  void propertyChanged()
        {
            if (initialised)
            {

                PopulateBootloaders(BelnonorIODevice.BELNONORDevices);
                if (ptyPackage.Value != this.currentPackage)
                {
                    this.currentPackage = ptyPackage.Value;
                    initSVGRenderer();
                }
            }
        }

        /// <summary>
        /// Replaces package with the chosen one, draws it, then adds the indicator frames, all
        /// hidden at first: TX, RX, the pin-13 LED, three overlapping power lights and the
        /// performance text. DIP packages place these in one row measured from pixelPos; other
        /// packages use fixed board positions.
        /// </summary>
        public  void initSVGRenderer()
        {

            package = CreatePackage(ptyPackage.Value);
            package.Load();
            package.CreateGraphic(svg);


            String lockedPNG = _solutionInfo.PlatformToolkit.GetImage64Resource("RuntimeLocked.png");

            if (package is DIPPackage)
            {
                // Row offset for DIP packages: 15 normally and -42 for eight pins. The TX light
                // therefore sits at 65 or 8, RX at 72 or 15, the LED at 79 or 22 and the power
                // lights at 90 or 33.
                int pixelPos = 15;

                if (this.PinCount == 8)
                {
                    pixelPos = -42;
                }

                this._frameTX = svg.createFrame();
                this._frameTX.append(svg.createRectangle(pixelPos + 50, 15, 5, 10, "darkarduino", "arduino"));
                this._frameTX.Visible = false;
                this._frameRX = svg.createFrame();
                this._frameRX.append(svg.createRectangle(pixelPos + 57, 15, 5, 10, "darkred", "red"));
                this._frameRX.Visible = false;
                this._Pin13LED = svg.createFrame();
                this._Pin13LED.append(svg.createRectangle(pixelPos + 64, 15, 5, 10, "darkgoldenrod", "goldenrod"));
                this._Pin13LED.Visible = false;


                this._performanceText = svg.createDynamicText(pixelPos + 90, 24, "HD44780", 6, "white", "0.00");
                // The three power frames share one position; the Power methods show one of them at
                // a time.
                this._PowerGREENStateRUN = svg.createFrame();
                this._PowerGREENStateRUN.append(svg.createRectangle(pixelPos + 75, 15, 10, 10, "green", "lime"));
                this._PowerGREENStateRUN.Visible = false;
                this._PowerYELLOWStatePENDING = svg.createFrame();
                this._PowerYELLOWStatePENDING.append(svg.createRectangle(pixelPos + 75, 15, 10, 10, "darkgoldenrod", "goldenrod"));
                this._PowerYELLOWStatePENDING.Visible = false;
                this._PowerREDStateUNAVAILABLE = svg.createFrame();
                this._PowerREDStateUNAVAILABLE.append(svg.createRectangle(pixelPos + 75, 15, 10, 10, "darkred", "red"));
                this._PowerREDStateUNAVAILABLE.Visible = false;
            }
            else
            {
                this._frameTX = svg.createFrame();
                this._frameTX.append(svg.createRectangle(119, 92, 10, 10, "darkgoldenrod", "goldenrod"));
                this._frameTX.Visible = false;
                this._frameRX = svg.createFrame();
                this._frameRX.append(svg.createRectangle(119, 108, 10, 10, "darkgoldenrod", "goldenrod"));
                this._frameRX.Visible = false;
                this._Pin13LED = svg.createFrame();
                this._Pin13LED.append(svg.createRectangle(119, 66, 10, 10, "darkgoldenrod", "goldenrod"));
                this._Pin13LED.Visible = false;


                this._performanceText = svg.createDynamicText(265, 200, "HD44780", 6, "black", "0.00");
                this._PowerGREENStateRUN = svg.createFrame();
                this._PowerGREENStateRUN.append(svg.createRectangle(312, 104, 10, 10, "green", "lime"));
                this._PowerGREENStateRUN.Visible = false;
                this._PowerYELLOWStatePENDING = svg.createFrame();
                this._PowerYELLOWStatePENDING.append(svg.createRectangle(312, 104, 10, 10, "darkgoldenrod", "goldenrod"));
                this._PowerYELLOWStatePENDING.Visible = false;
                this._PowerREDStateUNAVAILABLE = svg.createFrame();
                this._PowerREDStateUNAVAILABLE.append(svg.createRectangle(312, 104, 10, 10, "darkred", "red"));
                this._PowerREDStateUNAVAILABLE.Visible = false;
            }
            // The performance text goes into its own frame. Setting initialised only after this
            // point is what enables propertyChanged.
            svg.createFrame().append(this._performanceText);
            initialised = true;
        }

        /// <summary>
        /// Returns whether a redraw is needed and clears the request. While running, the
        /// performance text is refreshed each time simulated time passes the next 0.1 s mark; 1.234
        /// s simulated against 2.468 s real reads "1.23s (50%)". The mark moves 0.1 s per call, so
        /// a large jump in simulated time is caught up over several draws, each of which redraws.
        /// </summary>
        public bool draw() { 
            if (this.realTime != null)
            {
                if (this._elapsedTime > this._lastPerformanceUpdated) { 
                    this._lastPerformanceUpdated += 0.1;
                    double realSeconds = this.realTime.ElapsedMilliseconds / 1000.0;
                    int percentRealTime = (int)((100.0 * this._elapsedTime) / realSeconds);

                    this._performanceText.Value = this._elapsedTime.ToString("0.00") + "s (" + percentRealTime.ToString() + "%)";
                    this._dirty = true;
                }
            }
            if (this._dirty)
            {
                this._dirty = false;
                return true;
            }
            else
            {
                return false;
            }
          
        }


        /// <summary>
        /// Turns the Clock option into a period: "16Mhz" becomes "16000000", giving 6.25e-8 s, and
        /// "8Mhz" gives 1.25e-7 s. Any value that fails to parse falls back to 16 MHz.
        /// </summary>
        private void SetClockSpeed()
        {
            try
            {
                CLOCK_PERIOD = 1.0 / double.Parse(ptyClockSpeed.Value.Replace("Mhz", "000000"));
            }
            catch (Exception)
            {
                CLOCK_PERIOD = 0.0625e-6;
            }
        }

        /// <summary>
        /// Restores the EEPROM from the property text that StoreEEPROM wrote. That text ends with a
        /// comma, so splitting "1a,ff," yields three parts, and the last, empty one is dropped:
        /// bytes 0x1A and 0xFF are written. A missing or empty property writes nothing.
        /// </summary>
        private void LoadEEPROM()
        {
            IopenBELNONORProperty eeprom = p.getNamedProperty("eeprom-avr");
            if (eeprom != null) { 
                String st = eeprom.Value;
                if (st != null && st != "")
                {
                    String[] strings = st.Split(',');
                    int size = strings.Length-1;
                    byte[] bytes = new byte[size];
                    for (int i = 0; i < size; i++)
                    {
                        bytes[i] = Convert.ToByte(strings[i], 16);
                    }
                    _eeprom.WriteMemory(bytes);
                }
            } 
        } 

        /// <summary>
        /// Writes each byte as two lowercase hex digits followed by a comma: {0x1A, 0xFF} gives
        /// "1a,ff,". An empty array gives an empty string.
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 3);
            foreach (byte b in ba)
            {
                hex.AppendFormat("{0:x2}", b);
                hex.Append(',');
            }
            return hex.ToString();
        }

        /// <summary>
        /// Snapshot of the EEPROM in the form that LoadEEPROM reads back.
        /// </summary>
        private string StoreEEPROM()
        {
            return DeviceSim.ByteArrayToString(_eeprom.GetMemoryClone());
        }

        /// <summary>
        /// Prepares a run, though static analysis returns before anything changes. Otherwise the
        /// monitor flags are cleared, the USART is registered for console input, and the clock and
        /// EEPROM settings are applied. Each package pin that maps to an emulator pin becomes a
        /// sink at that index, and the rails are fixed at 0.0 and 1.0. The UART is built for
        /// packages above eight pins, and Reload then loads the program.
        /// </summary>
        public  void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            if (errors.IsStaticAnalysis)
            {
                return;
            }
            this._monitoringArduino = false;
            this._monitoringHEX = false;
            this._monitoringBootloader = false;

            if (_solutionInfo.Exec != null)
            {
                _solutionInfo.Exec.addStdInListener(usart1);
            }
         
            SetClockSpeed();
            LoadEEPROM();
            baudSet = false;
            // Indexed by emulator pin number from package.MapPin, not by package pin, so it is
            // sized for the emulator's pins. Index 0 is left empty.
            this.belnonorPins = new IOpenBELNONORVoltage[ATMegaPins.PIN_COUNT + 1];
            // Package pins run from 1 to PinCount. A MapPin result of -1 marks a pin with no
            // emulator counterpart, and that pin stays unregistered.
            for (int i = 1; i <= this.PinCount; i++)
            {
                IOpenBELNONORVoltage pin = portInterface.getPin(i);
                if (pin != null)
                {

                    int index = package.MapPin(i);

                    if (index != -1)
                    {
                        pin.RegisterAsVoltageSink(Parent);
                        belnonorPins[index] = pin;
                    }

                }
            }


            // Ground and supply pins become fixed sources on the circuit's 0..1 scale and never
            // enter belnonorPins.
            int[] fixedGND = package.FixedGnd;
            foreach(int k in fixedGND)
            {
                IOpenBELNONORVoltage pin = portInterface.getPin(k);
                if (pin != null)
                {
                    pin.RegisterAsFixedVoltageSource(Parent, 0.0);
 
                }
            }
            int[] fixedVDD = package.FixedVDD;
            foreach (int k in fixedVDD)
            {
                IOpenBELNONORVoltage pin = portInterface.getPin(k);
                if (pin != null)
                {
                    pin.RegisterAsFixedVoltageSource(Parent, 1.0);

                }
            }

            // Eight-pin packages get no SPI pin and no UART. For larger packages, index 19, which
            // is also the pin-13 LED pin, is the SPI target, and indexes 2 and 3 become RX and TX
            // only when both are wired.
            if (this.PinCount > 8)
            {
                this.SPIPin = belnonorPins[19];
                if (belnonorPins[2] != null && belnonorPins[3] != null)
                {
                    uart1RX = belnonorPins[2];
                    uart1TX = belnonorPins[3];
                    // Starts at 9600 baud; the first sent byte replaces this rate in
                    // usart1_DataSend.
                    uart1 = new UART(true, false);
                    uart1.RXPin = uart1RX;
                    uart1.Baud = 9600;
                    uart1.setListener(this);
                    uart1.TXPin = uart1TX;
                }
            }
            // Passing initial=true makes the monitors and the bootloader set themselves up.
            Reload(errors, true);

        }

        /// <summary>
        /// Returns every wired pin to the sink role only, undoing any outputs left from a previous
        /// program; Reload calls it before loading.
        /// </summary>
        private  void ResetPins()
        {
            // Pin 0 is always empty; every emulator pin up to PIN_COUNT is walked.
            for (int i = 0; i < belnonorPins.Length; i++)
            {
                IOpenBELNONORVoltage pin = belnonorPins[i];
             
                if (pin != null)
                {
                    if (pin.isARegisteredVoltageSource(Parent))
                    {
                        pin.UnRegisterAsVoltageSource(Parent);
                    }
                    if (!pin.isARegisteredVoltageSink(Parent))
                    {
                        pin.RegisterAsVoltageSink(Parent);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the low 16 bits of each program word, so 0x1940C is stored as 0x940C. Words go to
        /// addresses 0 onward, one per array entry.
        /// </summary>
        private  void Copy2ROM(int[] iArray, ProgramMemory rom)
        {
            int addressSpace = iArray.Length;
            for (int i = 0; i < addressSpace; i++)
            {
                rom[i] = (ushort)(iArray[i] & 0xFFFF);
            }
        }


        /// <summary>
        /// Bootloader baud read from its property; any exception while reading or parsing gives
        /// 115200.
        /// </summary>
        private int Baud
        {
            get
            {
                int baud;
                try
                {
                    baud = int.Parse(_BootloaderBaud.Value);
                }
                catch (Exception)
                {
                    baud = 115200;
                }
                return baud;
            }
        }

        /// <summary>
        /// When initial is set, builds the bootloader on the serial device named after the
        /// "BelnonorIO:" prefix and shares the USART with it. It shows the yellow light if the port
        /// opened and the red light if not, and that call always returns null. Later calls return
        /// the Intel hex text once the bootloader reports an update, and null otherwise.
        /// </summary>
        private  string CheckBootloader(bool initial)
        {
            if (initial) 
            {
                String hw = p.getNamedProperty("Bootloader COM").Value;
                // Only settings starting with "BelnonorIO:" use the hardware bootloader. Anything
                // else gives no hex.
                if (!hw.StartsWith("BelnonorIO:"))
                {
                    return null;
                }
                // Removes the 11-character prefix, so "BelnonorIO:COM5" leaves "COM5".
                hw = hw.Substring(11);
                _bootloader = new ArduinoBootloader(new HEXDecoderService(), hw, _frameRX, _frameTX, this, Baud);
                _bootloader.VirtualUart = usart1;

                bool open = ((ISerialConnection)_bootloader).Open();
                if (open) {
                    PowerProgrammingPending();
                }
                else
                {
                    PowerDongleUnavaiable();
                }
            }
            else
            {
                if (_bootloader.UpdateAvailable())
                {
                    return _bootloader.Protocol.GetIntelHex();
                }
            }
            return null;
        }

        /// <summary>
        /// Looks for a window title that contains "| Arduino" and also the sketch name. The sketch
        /// name is the last folder of the solution directory after its trailing character is
        /// dropped and %20 is turned into a space; a directory ending "My%20Sketch/" gives "My
        /// Sketch".
        /// </summary>
        private bool IsArduinoIDEOpen()
        {
            Process[] processlist = Process.GetProcesses();

            foreach (Process process in processlist)
            {
                if (process.MainWindowTitle.Contains("| Arduino")) {
                    String sketchName = this._solutionInfo.SolutionDirectory.LocalPath;
                    sketchName = sketchName.Substring(0, sketchName.Length - 1);
                    sketchName = sketchName.Replace("%20", " ");
                    sketchName = System.IO.Path.GetFileName(sketchName);

                    if (process.MainWindowTitle.Contains(sketchName))
                    {
                        return true;
                    }
                }
            }
            return false;

        }


        /// <summary>
        /// An initial call replaces any earlier monitor with one on the given file and returns its
        /// first update; later calls only poll the existing monitor.
        /// </summary>
        private String CheckFileMonitor(bool initial, String filename)
        {
            if (initial) { 
                if(_hexMon!=null){
                    _hexMon.Dispose();
                }
                _hexMon = ArduinoIDEMon.MonitorHEX(filename);
                filename = this._hexMon.GetUpdate();
            }
            else
            {
                filename = this._hexMon.GetUpdate();
            }
            return filename;
        }

        /// <summary>
        /// Works like CheckFileMonitor but watches the solution directory. On the initial call it
        /// also makes sure a sketch file named after the folder exists, creating it empty if
        /// needed, and opens it with the desktop handler when no matching IDE window is found. A
        /// directory ".../Blink/" gives ".../Blink/Blink.ino".
        /// </summary>
        private string CheckIDEMonitor(bool initial)
        {
            String source = null;
            if (initial)
            {
                if (_hexMon != null)
                {
                    _hexMon.Dispose();
                }
                _hexMon = ArduinoIDEMon.MonitorIDE(_solutionInfo.SolutionDirectory.LocalPath);
                source = this._hexMon.GetUpdate();

                DirectoryInfo dir = new DirectoryInfo(_solutionInfo.SolutionDirectory.LocalPath);
                // LocalPath is joined to the name directly, so it has to end with a separator for
                // the file to land inside the folder.
                String monitorFile = _solutionInfo.SolutionDirectory.LocalPath + dir.Name + ".ino";
                Console.WriteLine(monitorFile);
                
                if (!File.Exists(monitorFile))
                {
                    File.Create(monitorFile).Dispose();
                }
                if (File.Exists(monitorFile)) {
                    if(!IsArduinoIDEOpen()){
                        BELNONOR.BELNONORCore.OpenWithDesktop(monitorFile);
                    }
                }
            }
            else
            { 
                source = this._hexMon.GetUpdate();
               
            }
            return source;
        }

        /// <summary>
        /// Resolves the name against the solution directory and returns the file's text, or null
        /// when no file exists there.
        /// </summary>
        private String LoadHexFile(String hexFileName)
        {
            Uri hexToLoad = new Uri(_solutionInfo.SolutionDirectory, hexFileName);
            if (File.Exists(hexToLoad.LocalPath))
            {
                return File.ReadAllText(hexToLoad.LocalPath);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the path of the proxy sketch's hex under the solution directory, after dropping
        /// the directory's last character and decoding %20: "C:/Work/My%20Sketch/" gives
        /// "C:/Work/My Sketch/BELNONORProxy/BELNONORProxy.ino.standard.hex".
        /// </summary>
        private string BELNONORProxyHEX()
        {
            
                String sketchName = this._solutionInfo.SolutionDirectory.LocalPath;
                sketchName = sketchName.Substring(0, sketchName.Length - 1);
                sketchName = sketchName.Replace("%20"," ");

                return sketchName + "/BELNONORProxy/BELNONORProxy.ino.standard.hex";
        }

        /// <summary>
        /// Chooses a hex source from _coprocessorHex and loads it. When nothing was set through
        /// Firmware, the program property is copied in and hexFile starts as the Filename path,
        /// which the hex-file choice keeps because it matches no case below. Monitors and the
        /// bootloader may return null, and then nothing is reset or loaded. A load clears the
        /// stopwatch, resets the pins, clears loaded and then calls LoadHex.
        /// </summary>
        private  void Reload(IopenBELNONORWiringErrors errors, bool initial)
        {

            String hexFile = null;

            // Once copied, the choice stays until ripUp clears it, so a change to the property
            // takes effect from the next run.
            if(this._coprocessorHex == null){
                this._coprocessorHex = ptyProgram.Value;
                hexFile = _solutionInfo.SolutionDirectory.LocalPath + ptyHexFile.Value;
            }

            if (this._coprocessorHex != null)
            {
                if (this._coprocessorHex == PROGRAM_ARDUINO_MONITOR)
                {
                    hexFile = this.CheckIDEMonitor(initial);
                    _monitoringArduino = true;
                }
                else if (this._coprocessorHex.StartsWith("Monitor:"))
                {
                    // "Monitor:" is 8 characters long, so "Monitor:C:/a.hex" watches "C:/a.hex".
                    hexFile = this.CheckFileMonitor(initial, this._coprocessorHex.Substring(8));
                    _monitoringArduino = true;
                }
                else if (this._coprocessorHex.StartsWith("Embedded:"))
                {
                    hexFile = this._coprocessorHex;
                }
                else if (this._coprocessorHex == "RPC:BELNONORProxy")
                {
                    hexFile = this.BELNONORProxyHEX();
                }
                else if (this._coprocessorHex.StartsWith("BelnonorIO:"))
                {
                    hexFile = this.CheckBootloader(initial);
                    _monitoringBootloader = _bootloader != null;
                }
            }

            if (hexFile != null) {

                if (hexFile.StartsWith("Embedded:")) {
                    if (hexFile.Equals(this._currentlyLoadedHex))
                    { 
                        //no need to reload since the embedded HEX has not changed (dramatically)
                        return;
                    }else{
                        this._currentlyLoadedHex = hexFile;
                    }
                }
                _solutionInfo.SendToast(new ConsoleMessage("Resetting AVR", "/Assets/Toasts/Reload.png", "/Assets/Toasts/AVR.png"));
            
                // Clearing the stopwatch makes step restart performance timing on the new
                // program's first step.
                realTime = null;
                this.ResetPins();

                this.loaded = false;
                this.LoadHex(hexFile, errors);

            }
        }

        /// <summary>
        /// Turns a hex source into ROM contents. An "Embedded:" prefix of 9 characters marks inline
        /// hex text, and anything else is read as a file path. Result 1 lights green, copies the
        /// program into ROM, clears the CPU cache and resets all devices before marking the program
        /// loaded. Results 3 and 2 only add warnings, and only when errors is given. Any exception
        /// also becomes a warning and leaves loaded false.
        /// </summary>
        private  void LoadHex(String hexSource, IopenBELNONORWiringErrors errors)
        {
            try
            {
                HEXReaderService hexFile = new HEXReaderService();

                if (hexSource.StartsWith("Embedded:")) {
                    hexSource = hexSource.Substring(9);
                }else{
                    hexSource = File.ReadAllText(hexSource);
                }
                int code = hexFile.ConvertHEX(hexSource, _solutionInfo.Token, _solutionInfo.Licenses, _solutionInfo.AccessToken);

                if (code == 1)
                { //HEX file parsed!
                    PowerRunningOk();
                    int[] program = hexFile.Program;
                    Copy2ROM(program, (ProgramMemory)devices[DeviceManager.Devices.PROGRAMMEMORY]);
                    CPU cpu = (CPU)devices[DeviceManager.Devices.CPU];
                    cpu.clearCache();
                    devices.Reset();
                    this.loaded = true;
                }
                else if (code == 3)
                {
                    //No licensd
                    _dirty = true;
                    if (errors != null)
                    {
                        errors.addWarning("Unlicensed");
                    }
                }
                else if (code == 2)
                {
                    //Compile error
                    if (errors != null)
                    {
                        errors.addWarning("ERROR: " + hexFile.ExceptionErrors);
                    }
                }
            }
            catch (Exception x)
            {
                if (errors != null)
                {
                    errors.addWarning("Unknown error loading ATMega HEX file : " + x.ToString());
                }
            }
        }



        /// <summary>
        /// Advances the emulator by the forecast step, one clock tick per CLOCK_PERIOD, and reports
        /// how much time actually ran. At 16 MHz a 10 µs forecast gives 160 ticks, and an output
        /// change seen before tick 40 cuts the step to 40 × 62.5 ns = 2.5 µs. The next-change
        /// forecast is 0.01 s or the UART's forecast, whichever is smaller. Afterwards step polls
        /// the monitors and the bootloader for reloads and drains queued SPI bytes.
        /// </summary>
        public  double step(double timeStep, IopenBELNONORStepInfo stepInfo)
        {
            // Default next-change forecast, in seconds.
            double t = 0.01;
            double newTick = stepInfo.ForecastTimeStep;

            //Be ware that changes must be implimented in sweepPins function
            if (loaded)
            {
                try
                {
                    // The first loaded step starts timing, and the elapsed time and the
                    // performance mark restart at zero.
                    if (realTime == null)
                    {
                        realTime = Stopwatch.StartNew();
                        _elapsedTime = 0;
                        _lastPerformanceUpdated = 0;
                    }

                    outputChanged = false;
                    //It's possible that step is called more than once before any voltage changes recorded in the sink connections.
                    //  This can be due to another device that is executed between this device, which receives the original step and
                    //  notifies another device prior to actually changing its voltage sources. Therefore we may slightly over emulate
                    //  prior to the actual newTick value, but that doesn't cause a issue in the long run. IE: the step() call is being
                    //  called more often than is required, we can take care of that within the sweepPins function.
                    //
                    // solution to this is to perform small timeSteps, which risks the change not being detected, instead reduce
                    //  the actual handling of CPU instructions by virtue of clock cycle based on outputChanged support.
                    int clocks = (int)(newTick / CLOCK_PERIOD);
                    // The cast truncates, so a forecast shorter than one period runs no ticks but
                    // is still counted as elapsed time.
                    for (int i = 0; i < clocks; i++)
                    {
                        clocksSinceToggle++;
                        
                        //if an output change is detected for care each clock from now on in order to detect
                        // the rise and fall of the output value.
                        //
                        // once the output has changed next sweep will detect the actual change.
                        if (outputChanged)
                        {
                            // The reported time shrinks to the ticks actually run, so the next
                            // step starts from the point of the change.
                            clocksSinceToggle = 0;
                            this.clocks = 0;
                            newTick = i * CLOCK_PERIOD;
                            break;
                        }

                        clockSource.Tick();
                        this.clocks++;
                        this.totalClocks ++;
                    }
                    if (uart1 != null)
                    {
                        t = Math.Min(t, uart1.Step(timeStep));
                    }


                }
                catch (Exception)
                {
                    // Any emulator exception ends this step with notifyNeverChanges and skips the
                    // time bookkeeping below.
                    return stepInfo.notifyNeverChanges();
                }
            }
            else if (realTime == null)
            {
                // With no AVR program loaded the step's time passes all the same, shown against
                // real time from the first step.
                realTime = Stopwatch.StartNew();
            }
            // Time is counted even when no program is loaded.
            this._elapsedTime += newTick;
            stepInfo.LocalElapsedTime = this._elapsedTime;
            stepInfo.ActualElapsedTime = newTick;
            stepInfo.NextChangeForecast = t;
            // Reloads during a run pass null errors, so problems found while reloading add no
            // warnings.
            if (_monitoringArduino && this._hexMon.UpdateAvailable)
            {
                Reload(null, false);
            }

            // The flag is set only once CheckBootloader has built _bootloader.
            if(_monitoringBootloader && this._bootloader.UpdateAvailable()){
                    Reload(null, false);
            }

            if (realTime != null)
            {
                stepInfo.RealElapsedTime = realTime.ElapsedMilliseconds;
            }
            // SPI bytes queued during the ticks are delivered at the end of the step.
            if (spiMasterBuffer.Count != 0)
            {
                transferSPIData();
            }
            return t;
        }

        /// <summary>
        /// Without an SPI pin the queued bytes are discarded. Otherwise each byte, in order, goes
        /// to every sink on that pin that accepts data, with null as the source.
        /// </summary>
        private void transferSPIData()
        {
            if (SPIPin == null)
            {
                spiMasterBuffer.Clear();
                return;
            }
            while (spiMasterBuffer.Count > 0)
            {
                byte b = spiMasterBuffer.Dequeue();
                for(int i=0;i<SPIPin.SinkCount;i++)
                {
                    IopenBELNONORInterface si = SPIPin.getVoltageSink(i);
                    if (si != null) { 
                        if (si is IDataListener)
                        {
                            ((IDataListener)si).dataArrived(b, null);
                        }
                    }
                }

            }

        }

        /// <summary>
        /// The UART samples its pins first. Then every sink pin's 0..1 level is converted to volts
        /// and set on the emulator pin with the same index.
        /// </summary>
        public  void sweepPins(double elapsedTime)
        {
            if (uart1 != null)
            {
                uart1.sweepPins(elapsedTime);
            }
            // Circuit voltages flow into the emulator only for pins in sink mode. Like ResetPins,
            // it walks every emulator pin.
            for (int i = 0; i < belnonorPins.Length; i++)
            {
                IOpenBELNONORVoltage pin = belnonorPins[i];
                if (pin != null)
                {
                    if (pin.isARegisteredVoltageSink(Parent))
                    {
                        pins.SetVoltage(i, ConvertBELNONOR2GarvalinVoltage(pin.Voltage));
                            
                    }
                }
            }
        }

        public  bool animate()
        {
            return false;
        }

        /// <summary>
        /// The three power methods each show exactly one of the green, yellow and red frames. The
        /// guard on the green frame covers all three, because initSVGRenderer creates them
        /// together. _dirty is set either way, so draw reports a change.
        /// </summary>
        private void PowerRunningOk()
        {
            if (this._PowerGREENStateRUN != null)
            {
                this._PowerGREENStateRUN.Visible = true;
                this._PowerYELLOWStatePENDING.Visible = false;
                this._PowerREDStateUNAVAILABLE.Visible = false;
            }
            _dirty = true;
        }

        private void PowerDongleUnavaiable()
        {
            if (this._PowerGREENStateRUN != null)
            {
                this._PowerGREENStateRUN.Visible = false;
                this._PowerYELLOWStatePENDING.Visible = false;
                this._PowerREDStateUNAVAILABLE.Visible = true;
            }
            _dirty = true;
        }

        private void PowerProgrammingPending()
        {
            if (this._PowerGREENStateRUN != null)
            {
                this._PowerGREENStateRUN.Visible = false;
                this._PowerYELLOWStatePENDING.Visible = true;
                this._PowerREDStateUNAVAILABLE.Visible = false;
            }
            _dirty = true;
        }


        /// <summary>
        /// Ends a run. It clears _coprocessorHex so the next Reload rereads the program property,
        /// and writes the EEPROM into its property for LoadEEPROM. It also hides the indicator
        /// frames, forgets the LED pin, and closes the bootloader port when bootloader monitoring
        /// was on.
        /// </summary>
        public  void ripUp()
        {

            _coprocessorHex = null;
            IopenBELNONORProperty eeprom = p.getNamedProperty("eeprom-avr");
            if (eeprom != null)
            {
                eeprom.Value = StoreEEPROM();
            }
            if (this._PowerGREENStateRUN != null)
            {
                this._frameRX.Visible = false;
                this._frameTX.Visible = false;
                this._Pin13LED.Visible = false;
                this._PowerGREENStateRUN.Visible = false;
                this._PowerYELLOWStatePENDING.Visible = false;
                this._PowerREDStateUNAVAILABLE.Visible = false;
            }

            if (this._pin13 != null)
            {
                this._pin13 = null;
            }
            if (this._monitoringBootloader)
            {
                ((ISerialConnection)this._bootloader).Close();
            }

        }

        /// <summary>
        /// Resets the emulator's devices; loaded and the pins' roles stay as they are.
        /// </summary>
        public  void reset()
        {
            devices.Reset();
        }

        /// <summary>
        /// Stops the real-time stopwatch that step and draw read.
        /// </summary>
        public  void halt()
        {
            if (realTime != null)
            {
                realTime.Stop();
            }
        }

        public  void resumeFromHalt()
        {

        }

        public  void mouseClick(int button, float x, float y)
        {
        }

        
        public IRectangle Bounds {get; set;}



        public  void startRuntime()
        {
            //does nothing
        }

        /// <summary>
        /// Returns null for any method name.
        /// </summary>
        public  Object invokeMethod(String methodName, Object[] args)
        {
            return null;
        }

        public  String Description
        {
            get
            {
                return description_;
            }
            set
            {
                this.description_ = value;
            }
        }

            
              


        public  void mouseDoubleClick(int button, float x, float y)
        {

        }

        public  bool mouseDown(int button, float x, float y)
        {
            return false;
        }

        public  void mouseUp(int button, float x, float y)
        {
        }

        public  void mouseMoved(int button, float x, float y)
        {
        }

        public  bool keyPressed(int keyCode, int ASCII)
        {
            return false;
        }

        public  bool keyDown(int keyCode, int ASCII)
        {
            return false;
        }

        public  bool keyUp(int keyCode, int ASCII)
        {
            return false;
        }

        /// <summary>
        /// Passes the terminal's buffer size on to the USART.
        /// </summary>
        public  void dataSent(int bufferSize)
        {
            if(usart1!=null) { 
                usart1.DataSent(bufferSize);
            }
        }

        public  bool sweepFinal()
        {
            return false;
        }

        public  bool drawDirect(IGraphics g, double zoom, int orientation, int x, int y, int h, int w)
        {
            return false;
        }

        public  void notifyRuntimeError(IOpenBELNONORVoltage v, String msg)
        {


        }

        public  void SetRuntimeFlag(IOpenBELNONORVoltage v, int flag)
        {
        }

        public  void finalise()
        {


        }

        public  bool IsPublishing {get; set;}

        public IRectangle LockBounds
        {
            get { throw new NotImplementedException(); }
        }

        public  bool IsSchematic
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Requests a redraw on the next draw call and always returns false.
        /// </summary>
        public  bool Dirty()
        {
            _dirty = true;
            return false;
        }

        public  bool CheckDirty()
        {
            throw new System.NotImplementedException();
        }

        public  void RuntimeNotifications()
        {
            throw new System.NotImplementedException();
        }

        public  void Render()
        {
            throw new System.NotImplementedException();
        }

        public virtual void initSVGRendererOverlay()
        {
        }

        /// <summary>
        /// Write side of the virtual serial port: bytes written here go straight into the USART
        /// receive buffer, as dataArrived does. Only the two write methods are implemented.
        /// </summary>
        public class VSerialPortInputStream : System.IO.Stream
        {
            private USART0 _uart;

            public VSerialPortInputStream(USART0 uart)
            {
                _uart = uart;
            }

            public override void WriteByte(byte arrived)
            {
                _uart.EnqueueUartBuffer(arrived);
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                _uart.EnqueueUartBuffer(buffer, offset, count);
            }

            public override bool CanRead
            {
                get { throw new System.NotImplementedException(); }
            }

            public override bool CanSeek
            {
                get { throw new System.NotImplementedException(); }
            }

            public override bool CanWrite
            {
                get { throw new System.NotImplementedException(); }
            }

            public override void Flush()
            {
                throw new System.NotImplementedException();
            }

            public override long Length
            {
                get { throw new System.NotImplementedException(); }
            }

            public override long Position
            {
                get { throw new System.NotImplementedException(); }
                set { throw new System.NotImplementedException(); }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                throw new System.NotImplementedException();
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new System.NotImplementedException();
            }

            public override void SetLength(long value)
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Read side of the virtual serial port, over the queue of bytes the AVR sent. Reads lock
        /// the same queue that VSerialPort.WriteByte locks while enqueueing.
        /// </summary>
        public class VSerialPortOutputStream : System.IO.Stream
        {
            private System.Collections.Generic.Queue<byte> _queue;
            

            public VSerialPortOutputStream(System.Collections.Generic.Queue<byte> queue)
            {
                _queue = queue;
            }

            /// <summary>
            /// Returns -1 when the queue is empty. Otherwise the base Stream.ReadByte reads one
            /// byte through Read; the lock is re-entrant, so Read's own lock on the queue does not
            /// block.
            /// </summary>
            public override int ReadByte()
            {
                lock (_queue)
                {
                    if (_queue.Count == 0)
                    {
                        return -1;
                    }
                    else
                    {
                        return base.ReadByte();
                    }
                }
            }

            public override long Length
            {
                get { return _queue.Count; }
            }

            public override bool CanRead
            {
                get { throw new System.NotImplementedException(); }
            }

            public override bool CanSeek
            {
                get { throw new System.NotImplementedException(); }
            }

            public override bool CanWrite
            {
                get { throw new System.NotImplementedException(); }
            }

            public override void Flush()
            {
                throw new System.NotImplementedException();
            }

            public override long Position
            {
                get
                {
                    throw new System.NotImplementedException();
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }

            /// <summary>
            /// Copies up to count waiting bytes in arrival order and returns how many it copied:
            /// asking for 10 with 3 queued gives 3, and an empty queue gives 0.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                lock (_queue)
                {
                    int max = Math.Max(0, Math.Min(count, _queue.Count));
                    for (int i = 0; i < max; i++)
                    {
                        buffer[offset++] = _queue.Dequeue();
                    }
                    return max;
                }
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new System.NotImplementedException();
            }

            public override void SetLength(long value)
            {
                throw new System.NotImplementedException();
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Serial port that bridges the emulated USART to a coprocessor host. AVR output is queued
        /// and read from OutputStream, while InputStream writes into the USART. A newline from the
        /// AVR is not queued; it raises a serial event instead, so the listener can read the line
        /// that came before it.
        /// </summary>
        private class VSerialPort : SerialPort
        {
            /// <summary>
            /// Bytes from the AVR waiting to be read; every access locks on the queue itself.
            /// </summary>
            private System.Collections.Generic.Queue<byte> _fromAVR2PIC = new System.Collections.Generic.Queue<byte>();
            private USART0 _usart;
            private SerialPortListener _listener;
            private VSerialPortOutputStream _out;
            private VSerialPortInputStream _in;

            public VSerialPort(ATMega.USART0 usart):base(null)
            {
                _usart = usart;
                _out = new VSerialPortOutputStream(_fromAVR2PIC);
                _in = new VSerialPortInputStream(_usart);
            }

            /// <summary>
            /// Called by usart1_DataSend for each byte the AVR sends.
            /// </summary>
            public void WriteByte(byte b)
            {
                if (b == ((byte)'\n'))
                {
                    if (_listener != null)
                    {
                        _listener.serialEvent(new SerialPortEvent(this));
                    }
                    
                }
                else
                {
                    lock (_fromAVR2PIC)
                    {
                        _fromAVR2PIC.Enqueue(b);
                    }

                }
               
            }

            public override System.IO.Stream OutputStream
            {
                get 
                { 
                    return _out; 
                }
            }

            public override System.IO.Stream InputStream
            {
                get 
                {
                    return _in; 
                }
            }

            /// <summary>
            /// Reports how many bytes from the AVR are waiting.
            /// </summary>
            public override int OutputBufferSize
            {
                get 
                { 
                    lock (_fromAVR2PIC) {
                        return _fromAVR2PIC.Count;
                    }
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }
        

            public override int InputBufferSize
            {
                get
                {
                    throw new System.NotImplementedException();
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }

            public override int EventType
            {
                get { throw new System.NotImplementedException(); }
            }

            /// <summary>
            /// Keeps a single listener: adding another replaces it, and removeListener clears it
            /// whichever listener is passed.
            /// </summary>
            public override void addListener(SerialPortListener listener)
            {
                this._listener = listener;
            }

            public override void removeListener(SerialPortListener listener)
            {
                this._listener = null;
            }

            public override void start()
            {
                throw new System.NotImplementedException();
            }

            public override void stop()
            {
                throw new System.NotImplementedException();
            }
        }
    }
}
