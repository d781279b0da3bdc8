/*
 * Models an Arduino-style board on top of uVM. initialise creates editable properties that
 * getEEPROM and propertyChanged read later. wirePins is the main path: unless it is running static
 * analysis, it scans for attached display and LED modules, resets, maps up to 80 IO pins through
 * the package, drives the fixed ground and supply pins, collects the analog pins, binds two UARTs,
 * and then wires the coprocessor pins and creates peripherals. Subclasses can change the device
 * file name, the serial pin numbers, the properties and the package through virtual members and
 * the constructor, and a null package falls back to ArduinoUNOEmPackage.
 */
namespace com.solvaria.sim.components.uVM.containers
{
	using System;
	using System.Runtime.InteropServices;
	using interfaces;
	using aptImpls;
	using System.Windows.Forms;
	using com.solvaria.sim.components.shields;
	using com.solvaria.interfaces;
	using com.solvaria.sim.components.uVM.footprints;
    using com.solvaria.openBELNONOR.svg;
    using System.Collections.Generic;
    using com.solvaria.sim.components.display.led;

	[ComVisibleAttribute(true)]
	public class ArduinoStandard : uVM
	{		
		protected string myProjectPath, aft;
		private bool initialised = false;
		private bool myOn = false;
		private string myColor = "red";
		protected IopenVBBSVGFrame myButtonOn, myButtonOff;
		//Registered properties
	    protected IopenBELNONORProperty ptyEEPROM_AVR,ptyEEPROM_JVM, ptyEEPROMSize, ptyAutoNets;
        /// <summary>
        /// Stays null when wiring finds no special modules; getBELNONORDevices turns null into an
        /// empty array.
        /// </summary>
        private object[] specialComponents = null;

	    public ArduinoStandard(string projectPath, IopenBELNONORExec listener, IVBBApp app, PackagePinout package)
            : base(listener, null, defaultConfigurationFile(), app)
		{
            _defaultPackage = package;
            _package = package;
            // Only _package gets the fallback; _defaultPackage keeps whatever was passed,
            // including null.
            if (_package == null) _package = new ArduinoUNOEmPackage(_solutionInfo);
			myProjectPath = projectPath;
		}

	    public override void Dipose()
        {
            base.Dipose();
        }

        public ArduinoStandard()
        {
        }

        /// <summary>
        /// Reports whether the coprocessor is currently running, not whether the board has one.
        /// </summary>
        public override bool Micro
        {
            get { return _coprocessorRunning; }
        }

        public override bool DualMicro
        {
            get { return true; }
        }

        public DevicePackage DevicePackage
        {
            get { return _package; }
        }
	
		public override object createVGA()
		{
			foreach (String dev in myVDevices.Devices)
			{
			} 
			return null;
		}		

		public override global::com.lornedex.io.ByteDataStore getEEPROM()
		{
		    // Before initialise has run, the property is null and a default store is returned.
		    if (ptyEEPROM_AVR == null)
		    {
		        return new EEPROMStoreImpl();
		    }
		    else
		    {
		        // int.Parse throws if the size property holds non-numeric text; the offered sizes
		        // run from 512 to 4096.
		        return new EEPROMStoreImpl(ptyEEPROM_AVR, int.Parse(ptyEEPROMSize.Value), true, myProjectPath);
		    }
		}

		protected override int MaxServoValue
		{
            get { return 180; }
		}

		protected internal virtual int RXPin
		{
            get { return 1; }
		}

		protected internal virtual int TXPin
		{
            get { return 2; }
		}

		/// <summary>
		/// -1 means no second serial port; bindUARTS still asks the port interface for pin -1
		/// unless a subclass overrides this.
		/// </summary>
		protected internal virtual int RX1Pin 
		{
            get { return -1; }
		}

		protected internal virtual int TX1Pin 
		{
            get { return -1; }
		}

		public override string getDeviceName()
		{
			return "ArduinoUNO.XML";
		}

        public override void initialise()
        {
            // These properties must exist before getEEPROM or bindUARTS-related behaviour reads
            // them; subclasses that skip this method leave the EEPROM properties null.
            ptyApplication = Properties.createProperty("Java App");
            ptyApplication.Description = "Application to execute (App)";
            ptyApplication.setCustomEditor("DUOJVM", "");
            ptyApplication.Value = "Sleep";
            Properties.add(ptyApplication);
            _CoprocessorFirmware = Properties.createProperty("AVR App");
            _CoprocessorFirmware.Description = "Coprocessor firmware AVR Binary (duo)";
            _CoprocessorFirmware.setCustomEditor("DUOAVR", "");
            _CoprocessorFirmware.Value = "Arduino IDE Monitor";
            Properties.add(_CoprocessorFirmware);

            ptyEEPROM_JVM = Properties.createProperty("eeprom-jvm");
            ptyEEPROM_JVM.setCustomEditor("EEPROMEditor", "Comma Seperated files|*.csv");
            ptyEEPROM_JVM.Description = "implements the persistance of the eeprom between files ";
            ptyEEPROM_JVM.Value = "";
            Properties.add(ptyEEPROM_JVM);

            ptyEEPROM_AVR = Properties.createProperty("eeprom-avr");
            ptyEEPROM_AVR.setCustomEditor("EEPROMEditor", "Comma Seperated files|*.csv");
            ptyEEPROM_AVR.Description = "implements the persistance of the eeprom between files ";
            ptyEEPROM_AVR.Value = "";
            Properties.add(ptyEEPROM_AVR);

            ptyEEPROMSize = Properties.createProperty("eeprom size");
            ptyEEPROMSize.Description = "size of eeprom (visible = false)";
            // getEEPROM parses this value, so it has to stay a number.
            ptyEEPROMSize.Value = "1024";
            ptyEEPROMSize.Options.AddItem("512");
            ptyEEPROMSize.Options.AddItem("1024");
            ptyEEPROMSize.Options.AddItem("2048");
            ptyEEPROMSize.Options.AddItem("4096");
            Properties.add(ptyEEPROMSize);

            ptyAutoNets = Properties.createProperty("Nets");
                ptyAutoNets.Description = "Are pin nets automatically assigned";
                ptyAutoNets.Value = "ON";
                ptyAutoNets.Options.AddItem("ON");
                ptyAutoNets.Options.AddItem("OFF");
                Properties.add(ptyAutoNets);
        }

        public override void propertyChanged()
        {
            // These fields are reset to the same values on every property change, whatever
            // changed.
            filename = "";
            Device = getDeviceName();
            myDevModeIsVisij = false;
            mySystemOutTerminal = false;
            mySystemOutUART = true;

            if (ptyBelnonorIO != null)
            {
                // "<refresh list>" acts as a command value: it triggers a port rescan and is then
                // cleared so it does not fire again on the next change.
                if (ptyBelnonorIO.Value == ("<refresh list>"))
                {
                    refreshCOMPortList(true);
                    ptyBelnonorIO.Value = "";
                }
            }
            // The renderer is rebuilt only after initialisation, and only when the selected
            // package differs from the one currently drawn.
            if (_initialised)
            {
                if (ptyPackage != null)
                {
                    if (_currentPackage != ptyPackage.Value)
                    {
                        initSVGRenderer();
                    }
                }
            }
        }

        /// <summary>
        /// Get all plugin devices that are connected via a SPI or I2C bus or are special interacting devices with plugin modules that require
        /// direct communication with the runtime.
        /// </summary>
        public override object[] getBELNONORDevices()
        {
            // Callers always get an array, never null.
            if (specialComponents == null) return new object[0];
            return specialComponents;
        }
        /// <summary>
        /// Scan pins looking for plugin modules that require direct communication with runtime.
        /// </summary>
        private void CaptureAttachedDevices(IopenBELNONORPortInterface portInterface)
        {
            int pcount = PinCount;
            List<object> comps = new List<object>();
            List<Type> deviceTypes = new List<Type>();
            // Each lookup type is taken from a freshly constructed instance.
            deviceTypes.Add(new VZ_TFT().GetType());
            deviceTypes.Add(new VZ_HD44780().GetType());
            deviceTypes.Add(new WS2812().GetType());

            // Scans pin numbers 1 to PinCount - 1; for example, a PinCount of 30 checks pins 1
            // through 29.
            for (int pinNo = 1; pinNo < pcount; pinNo++)
            {
                IOpenBELNONORVoltage vo = portInterface.getPin(pinNo);
                if (vo != null)
                {
                    foreach (Type type in deviceTypes)
                    {
                        if (vo.ContainsSinkType(type))
                        {
                            object o = vo.GetTypedSink(type);
                            // A module sinking several pins is listed once, and it keeps the first
                            // pin where it was found.
                            if (o != null && !comps.Contains(o))
                            {
                                // WS2812 stores a zero-based index, so a strip found on pin 7 gets
                                // pin 6.
                                if (o is WS2812) ((WS2812)o).pin = pinNo - 1;
                                comps.Add(o);
                            }
                        }
                    }
                }
            }
            // With nothing found, the field is set back to null so modules from an earlier wiring
            // are not reported.
            if (comps.Count > 0)
            {
                specialComponents = new object[comps.Count];
                for (int i = 0; i < comps.Count; i++)
                {
                    specialComponents[i] = comps[i];
                }
                
            }
            else
            {
                specialComponents = null;
            }
        }


	    public virtual void bindUARTS(IopenBELNONORPortInterface portInterface)
	    {
            myRX = portInterface.getPin(RXPin);
            myTX = portInterface.getPin(TXPin);
            myRX1 = portInterface.getPin(RX1Pin);
            myTX1 = portInterface.getPin(TX1Pin);


            // Both UARTs run at 9600 baud; index 0 uses the primary RX/TX pair and index 1 the
            // second pair, which subclasses may move.
            UARTS = new UART[] { new UART(myTX, myRX, 9600),  new UART(myTX1, myRX1, 9600) };
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // Static analysis returns before any state is touched.
            if (errors.IsStaticAnalysis) return;
            // Runs before reset so the module list is rebuilt on every real wiring pass.
            CaptureAttachedDevices(portInterface);
            
			reset();

			//IOPins			
			const int ioCount = 80;
			// Slots stay null wherever the package maps to a pin that the port interface does not
			// have.
			myCCPChannels = new IPeripheral[ioCount];
		    myIOPins = new IOpenBELNONORVoltage[ioCount];
			for (int i = 0; i < ioCount; i++)
			{
				// i is the Arduino pin number, and the package translates it to the physical pin
				// asked of the interface.
				var pin = _package.MapArduinoPin(i);
				if (portInterface.getPin(pin) != null)
				{
					myIOPins[i] = portInterface.getPin(pin);
				}
			}

		    ioInitialised = true;

            //Fixed Sources
            //gnds
            var fgnds = _package.FixedGnd;
            var fvids = _package.FixedVDD;
            for (int i = 0; i < fgnds.Length; i++)
            {
                // Ground pins are held at 0 and supply pins at 1; each pin is first unregistered
                // as a sink so the board drives it rather than reading it.
                registeFixedSource(portInterface, fgnds[i], 0);
            }
            for (int i = 0; i < fvids.Length; i++)
            {
                registeFixedSource(portInterface, fvids[i], 1);
            }


		    //ADCs
		    var apins = _package.AnalogPins;
			// Slot i is analog channel i, in the order the package lists them, and it is null
			// where the interface has no such pin.
			myADCChannels = new IOpenBELNONORVoltage[apins.Length];
			for (int i = 0; i < apins.Length; i++)
			{
				myADCChannels[i] = portInterface.getPin(apins[i]);
			}

            
            // Called after the IO pins are mapped; its pin numbers come from virtual properties,
            // so subclasses can move the serial pins.
            bindUARTS(portInterface);

			// A single port covers all mapped IO pins.
			myPorts = new LocalPortImplementation[]{ new LocalPortImplementation(myIOPins, this)};
			myPortIO = new PortIOImplementation(myPorts);
            // The coprocessor pins and peripherals come last, after the pin arrays and UARTs are
            // in place.
            wireCoprocessorPins(portInterface, errors);
            CreatePeripherals();
        }



        private void registerSource(IopenBELNONORPortInterface portInterface, int pinNo, double v)
        {
            var pin = portInterface.getPin(pinNo);
            if (pin != null)
            {
                pin.UnRegisterAsVoltageSink(this);
                pin.RegisterAsVoltageSource(this, v);
            }
        }

	    private void registeFixedSource(IopenBELNONORPortInterface portInterface, int pinNo, double v)
	    {
            var pin = portInterface.getPin(pinNo);
            if (pin != null)
            {
                pin.UnRegisterAsVoltageSink(this);
                pin.RegisterAsFixedVoltageSource(this, v);
            }
	    }

		//Utility Functions
		private static UVMConfig defaultConfigurationFile()
		{
			// Static because it is evaluated as a base-constructor argument before the instance
			// exists.
			var confFile = new UVMConfig();
			confFile.Baud = 115200;
			confFile.ServoSignalPins = "C7C6C5C4C3C2C1C0D7D6D5D4D3D2A0A1A2A3A4A5A6A7";
			return confFile;
		}


    }
}
