/*
 * Simulates a microcontroller board component. It wires pin voltages from a package footprint,
 * runs a user-chosen runnable class on a background thread, and acts as the factory that runnable
 * calls for UARTs, PWM, SPI, pin and port monitors, and motor and servo controllers. wirePins
 * fills the pin array, the UART, the ADC channels and the port cache, then CreatePeripherals seeds
 * the shared peripheral list with the time object and the ports. step launches the thread on its
 * first full call; later full calls step each peripheral that asks for it and return the smallest
 * forecast time step, while sweepPins lets every peripheral and a running coprocessor update pins.
 * Simulator calls and factory calls from the runnable thread both use the peripheral list, so
 * access to it is done under a lock on the list. ripUp disposes peripherals and clears the started
 * flag, so the next step launches the program again.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;

using System.IO;
using System.Threading;
using System.Xml.XPath;
using System.Net.Sockets;
using com.lornedex.io;
using USB.LornedexIO;

using com.lornedex.apt;
using com.lornedex;
using com.lornedex.aptLornedex;
using lornedex;

using com.solvaria.sim.components.uVM.aptImpls;
using com.solvaria.sim.components.uVM.footprints;
using com.solvaria.sim.components.uVM.belnonorHelpers;
using com.solvaria.openBELNONOR.svg;
using com.solvaria.openBELNONOR.common;
using com.solvaria.svg;
using System.Windows.Forms;
using com.solvaria.interfaces;


namespace com.solvaria.sim.components.uVM{
	[ComVisible(true)]
	public partial class uVM : OpenBELNONORComponent, PeripheralFactory{
		private string myLoadedFilename;
		protected internal IopenBELNONORXmlNode myGroup;

		/// <summary>
		/// Stays null until CreatePeripherals assigns it, and ripUp sets it back to null;
		/// AddPeripheral locks on it without a null check, so peripherals can only be added after
		/// wiring.
		/// </summary>
		internal List<IPeripheral> _PeripheralList = null;
		/// <summary>
		/// Cached TimeImpl handed out by createTime; wirePins, RipUp and DisposePeripherals clear
		/// it so the next call builds a fresh one.
		/// </summary>
		private Time theTime = null;

		internal IOpenBELNONORCollection myVDevices;
		protected internal LocalPortImplementation[] myPorts;
		protected internal PortIOImplementation myPortIO;
		/// <summary>
		/// Indexed by 1-based pin number with length PinCount + 1, so slot 0 is never filled;
		/// unwired pins stay null.
		/// </summary>
		protected internal IOpenBELNONORVoltage[] myIOPins = null;
		/// <summary>
		/// One entry per Footprint.AnalogPins entry, in the same order, so ADC channel n reads the
		/// pin at AnalogPins[n].
		/// </summary>
		protected internal IOpenBELNONORVoltage[] myADCChannels = null;
		/// <summary>
		/// Slot channel - 1 holds the peripheral that reserved CCP channel number channel, or null
		/// when it is free.
		/// </summary>
		protected internal IPeripheral[] myCCPChannels = null;
		protected internal IOpenBELNONORVoltage myTX = null, myRX = null, myTX1 = null,myRX1 = null;
		internal IOpenBELNONORVoltage mySCK, mySDI, mySDO;
		protected internal UART[] UARTS;
		private bool myRunning = false;
		/// <summary>
		/// False until the first full step launches the runnable thread; ripUp, RipUp and
		/// updateDefaultRunnable clear it so the next step launches again.
		/// </summary>
		private bool myStarted = false;
		/// <summary>
		/// When true, the next full step calls resumeFromHalt and clears it; ripUp also clears it.
		/// </summary>
		private bool myHalted = false;
		protected internal string myDeviceName = "SBC65EC";
		/// <summary>
		/// Set from the DevMode property; when true, PinCount counts the package pins twice and the
		/// graphic gets a "-visij" id.
		/// </summary>
		protected internal bool myDevModeIsVisij = false;
		protected internal bool mySystemOutTerminal = false;
		protected internal bool mySystemOutUART = false;
		private PeripheralFactory factory;
		protected internal string filename;
		internal string myDefaultClassFile = null;
		internal IopenBELNONORExec myListener = null;
		protected IopenBELNONORProperty ptyApplication;
		protected IopenBELNONORProperty ptyBelnonorIO;

		protected string _currentPackage;
		protected IopenBELNONORProperty ptyPackage;

		protected DevicePackage _defaultPackage;
		protected PackagePinout _package;

		internal IopenBELNONORProperty ptyCoreDevice;
		internal IopenBELNONORProperty ptyBootloader;
		internal IopenBELNONORProperty ptyClock;
		internal IopenBELNONORProperty ptyBaud;
		internal IopenBELNONORProperty _CoprocessorFirmware;
		internal IopenBELNONORProperty _ClockSpeed;
		internal IopenBELNONORProperty _BootloaderBaud;
		internal IopenBELNONORProperty _BootloaderCOM;
		internal IopenBELNONORProperty _BootloaderPowered;
		internal IopenBELNONORProperty _TerminalBaud;
		internal IopenBELNONORProperty _TerminalTerminator;
		internal IopenBELNONORProperty _DeviceName;
		/// <summary>
		/// Sum of elapsedTime over full (non-micro) steps, exposed as CurrentTime and zeroed by
		/// ripUp.
		/// </summary>
		private double totalElapsedTime = 0D;
		private double markRealTime = 0D;
		protected LornedexRunnable runnable_;
		private UVMConfig config;
		private PropellerCogImpl _prop;
		/// <summary>
		/// createPropeller polls this before building the cog; ripUp clears it.
		/// </summary>
		protected bool ioInitialised;
		protected bool _initialised;

		/// <summary>
		/// True only while wireCoprocessorPins has accepted a firmware value; ripUp and sweepPins
		/// act on the coprocessor only when it is set.
		/// </summary>
		protected bool _coprocessorRunning;
		protected ATMegaBELNONOR.DeviceSim _coprocessor;
		private IopenBELNONORProperty _coprocessorEEPROM;
		private IopenBELNONORProperty _coprocessorBootloader;
		private double _tickPeriod;
		internal static int uniqueId;

		public IDebugger Debugger { get; set; }	


		public uVM () : base() {
		}
				
		public uVM (IopenBELNONORExec listener, IOpenBELNONORCollection devices
			,UVMConfig config,IVBBApp soln) : base(soln,"BELNONOR_Runtime") {

			this.config = config;
			myListener = listener;
			myVDevices = devices;
		}		

		/// <summary>
		/// Disposes the coprocessor and each cached port, then nulls the references, so a second
		/// call skips them.
		/// </summary>
		public override void Dipose () {
			base.Dipose ();
			if (_coprocessor != null) {
				_coprocessor.Dipose ();
				_coprocessor = null;
			}
			if (myPorts != null) {
				for (int i = 0; i < myPorts.Length; i++) {
					if (myPorts [i] != null) {
						myPorts [i].Dispose ();
						myPorts [i] = null;
					}
				}	
				myPorts = null;
			}

			Debugger = null;
		}	
		/// <summary>
		/// Lighter teardown than ripUp: it drops peripherals and the time object and clears the
		/// started flag, but leaves the coprocessor, the UARTs and the elapsed time alone.
		/// </summary>
		public void RipUp () {
			DisposePeripherals ();
			myStarted = false;
			theTime = null;
		}
		private PackagePinout Footprint {get{return _package;}}

		public virtual IopenBELNONORExec Exec { get {return myListener;} }
		

	
		public virtual string GetPropertyValue(string property) {
			// Returns null when no property has that name, instead of dereferencing the missing
			// lookup.
			return (Properties.getNamedProperty(property) == null)?null: Properties.getNamedProperty(property).Value;
		}
		public virtual LornedexRunnable UVMRunnable { set {runnable_ = value;} }

		public virtual LornedexRunnable Runnable { get {return runnable_;} }
	
		public virtual object createVGA() {
			return null;
		}

		/// <summary>
		/// Clears both option lists and, if rescan is true, enumerates the devices again. It then
		/// adds each known device name to both lists and ends each list with the literal entry
		/// "&lt;refresh list&gt;". A null property is skipped each time, so either list may be
		/// absent.
		/// </summary>
		protected void refreshCOMPortList(bool rescan){
			if(ptyBelnonorIO != null){
				ptyBelnonorIO.Options.clear();
			}
			if(_BootloaderCOM != null){
				_BootloaderCOM.Options.clear();
			}
			if(rescan){
				BelnonorIODevice.EnumerateBELNONORDevices(true);
			}
			if(BelnonorIODevice.BELNONORDevices != null){
				foreach(BelnonorIODevice item in BelnonorIODevice.BELNONORDevices){
					if(ptyBelnonorIO != null){
						ptyBelnonorIO.Options.AddItem(item.Name);
					}
					if(_BootloaderCOM != null){
						_BootloaderCOM.Options.AddItem(item.Name);
					}	
				}
			}
			if(ptyBelnonorIO != null){
				ptyBelnonorIO.Options.AddItem("<refresh list>");
			}
			if(_BootloaderCOM != null){
				_BootloaderCOM.Options.AddItem("<refresh list>");
			}
		}

		public virtual com.lornedex.io.IPortIO getPortIO() {
			return null;
		}




		// Peripheral Factory implementations

		public virtual com.lornedex.apt.DeviceInfo getDeviceInfo() {
			return null;
		}

		public virtual bool Halted{get{return myHalted;}}
		public virtual UVMConfig Config{get {return config;} set {config = value;}}
		public virtual string SVGFile {get {return myDeviceName; } }
		/// <summary>
		/// Visij mode doubles the package pin count, so a 28-pin package gives 56; otherwise the
		/// count is a fixed 80. Visij mode therefore needs _package to be set.
		/// </summary>
		public override int PinCount { get { return (myDevModeIsVisij)?2*_package.PinCount:80;} }
		public virtual bool Started {get{return myStarted;}}
		protected internal virtual string Device{
			set{
				// A null value is ignored, so the previous device name stays in effect.
				if (value == null) {
				} else {
					myDeviceName =  value;
				}
			}
		}
		public virtual com.lornedex.io.ByteDataStore getEEPROM() {
			return null;
		}
		
		

		/// <summary>
		/// Evaluates to 156 (256 - 100); createMultiServoControllerDirectImpl passes it to the
		/// servo controller.
		/// </summary>
		protected virtual int MaxServoValue{get{return 256-100;}}

		
		public virtual object[] getBELNONORDevices() {
			if(myVDevices == null) { return new object[0];}
			if(myVDevices.Devices == null) { return new object[0];}
			if(myVDevices.Devices.Length == 0) { return new object[0];}
			return new object[0];
			
		}
		public override double CurrentTime {get{return totalElapsedTime;}}
		

		/// <summary>
		/// A channel outside the UARTS array returns null instead of throwing; UARTS is only built
		/// by a non-static wirePins.
		/// </summary>
		public virtual UART registerUART(int channel) {
			return (channel >= 0 && channel < UARTS.Length)? registerUART(UARTS[channel]):null;
		}
		
		public UART registerUART(UART uart) {
			return (uart == null)? null:(UART)AddPeripheral(uart);
		}

		/// <summary>
		/// Adding a peripheral that is already listed leaves the list unchanged. The same instance
		/// is returned either way, so callers can cast the result straight back to their own type.
		/// </summary>
		private IPeripheral AddPeripheral(IPeripheral p) {
			lock(_PeripheralList){
				if(!_PeripheralList.Contains(p)){
					_PeripheralList.Add(p);
					return p;
				        }
				return p;
		        }
		}
		public virtual  bool releaseUART(int channel) {
			return (channel >= 0 && channel < UARTS.Length)? releaseUART(UARTS[channel]):false;
		}

		/// <summary>
		/// Returns false when the list has not been built or does not hold the peripheral, and true
		/// only when something was removed.
		/// </summary>
		private bool ReleasePeripheral(IPeripheral p){
			if(_PeripheralList != null) { lock(_PeripheralList){
				if(_PeripheralList.Contains(p)){
					_PeripheralList.Remove(p);
					return true;
				}
			}}
			return false;
		}

		public virtual bool releaseUART(UART uart) {
			return (uart == null)? false:ReleasePeripheral(uart);
		} 
	

		public virtual com.lornedex.io.IPortIO createPortIO () {
			return myPortIO;
		}
		/// <summary>
		/// Splits the encoded portPin with PinIO into a port index and a pin within that port, then
		/// reads the voltage from the cached port built by createLocalPortCache.
		/// </summary>
		public virtual com.solvaria.interfaces.IOpenBELNONORVoltage getPin(int portPin)	{
			return (myPorts[PinIO.decodePort(portPin)]).getPinVoltage(PinIO.decodePin(portPin));
		}
		
		public virtual com.lornedex.apt.RealTimeClock createRealTimeClock(TimerListener timer, int priority) {
			return null;
		}

		
		/// <summary>
		/// Clearing myStarted makes the next full step launch a new thread using this class name.
		/// </summary>
		public virtual void updateDefaultRunnable (string defaultFile) {
			myDefaultClassFile = defaultFile;
			myStarted = false;
		}	

		/// <summary>
		/// Order matters here. The coprocessor is ripped up first, and then its EEPROM value is
		/// copied back into this component's "eeprom-avr" property, which
		/// InitialiseCoprocessorProperties copies forward on the next wiring. The runnable is told
		/// to stop through its _running flag before the peripherals and UART references are dropped
		/// and the time and flags are reset.
		/// </summary>
		public override void ripUp () {
			base.ripUp ();

			if (_coprocessorRunning) {
				_coprocessor.ripUp ();
				if (_coprocessorEEPROM != null) {
					IopenBELNONORProperty Eeprom = Properties.getNamedProperty ("eeprom-avr");
					if (Eeprom != null) {
						Eeprom.Value = _coprocessorEEPROM.Value;
					}
				}
				_coprocessorRunning = false;
			}
			if (runnable_ != null) {
				runnable_._running = false;
			}
			_prop = null;
			ioInitialised = false;
			DisposePeripherals ();
			totalElapsedTime = 0;
			_PeripheralList = null;
			UARTS = null;
			myTX = null;
			myRX = null;
			myStarted = false;
			myHalted = false;
		}

		/// <summary>
		/// Only ports, time objects and propeller cogs get an explicit dispose; other peripherals
		/// are just removed by Clear. Each item's exception is swallowed, so one failing dispose
		/// does not stop the rest.
		/// </summary>
		private void DisposePeripherals(){
			try	{
				if (_PeripheralList != null) { lock(_PeripheralList){
					foreach (IPeripheral item in _PeripheralList) {
						try	{
							if (item is LocalPortImplementation) {
								((LocalPortImplementation)item).dispose();
							}
							if (item is TimeImpl) {
								((TimeImpl)item).dispose();
							}
							if (item is PropellerCogImpl) {
								((PropellerCogImpl)item).dispose();
							}

						} catch (System.Exception) {

						}
					}
					_PeripheralList.Clear();
					theTime = null;
				}}

			} catch (System.Exception) {

			}
		}

		/// <summary>
		/// A firmware value ending in "Sleep" or equal to "RPC:Remote" leaves the coprocessor idle.
		/// Any other value copies the host's EEPROM and bootloader settings, sets the firmware and
		/// wires the pins. This relies on BindCoprocessor having built _coprocessor, which happens
		/// under the same non-null firmware-property check.
		/// </summary>
		public void wireCoprocessorPins (IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {			
			_coprocessorRunning = false;
			if (_CoprocessorFirmware != null) {

				string fw = _CoprocessorFirmware.Value;
				if (!fw.EndsWith ("Sleep") && ! fw.Equals ("RPC:Remote")) {					
					_coprocessorRunning = true;

					InitialiseCoprocessorProperties ();
					_coprocessor.Firmware = fw;

					_coprocessor.wirePins (portInterface, errors);

				}
			}	

		}

		/// <summary>
		/// Builds a separate property set for the coprocessor holding only "eeprom-avr" and
		/// "Bootloader COM", so those values move between host and coprocessor by explicit copies.
		/// </summary>
		public void BindCoprocessor () {			
			if (_CoprocessorFirmware != null) {
				IopenNorroTo coProps = _solutionInfo.PlatformToolkit.CreateProperties ();
				_coprocessorEEPROM = coProps.createProperty ("eeprom-avr");
				coProps.add (_coprocessorEEPROM);

				_coprocessorBootloader = coProps.createProperty ("Bootloader COM");
				coProps.add (_coprocessorBootloader);

				_coprocessor = new ATMegaBELNONOR.ATMega328Uno (this, coProps, SVG, _solutionInfo);
				_coprocessor.ConfigureAsCoprocessor ();

			}

		}

		/// <summary>
		/// Copies host property values into the coprocessor's own properties; a host property that
		/// does not exist leaves the coprocessor value unchanged.
		/// </summary>
		private void InitialiseCoprocessorProperties () {
			IopenBELNONORProperty Eeprom = Properties.getNamedProperty ("eeprom-avr");
			if (Eeprom != null) {
				_coprocessorEEPROM.Value = Eeprom.Value;
			}
			Eeprom = Properties.getNamedProperty ("Bootloader COM");
			if (Eeprom != null) {
				_coprocessorBootloader.Value = Eeprom.Value;
			}
		
		}



		/// <summary>
		/// Resets, then registers this component as a sink on every wired pin from 1 to PinCount.
		/// Pulsing the monitor wakes any thread waiting on this instance once the pins exist.
		/// </summary>
		public override void wirePins (IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			theTime = null;
			reset();
			myIOPins = new IOpenBELNONORVoltage[PinCount + 1];
			for (int i = 1; i <= PinCount; i++) {
				if (portInterface.getPin(i) != null) {
					myIOPins[i] = portInterface.getPin(i);
					myIOPins[i].RegisterAsVoltageSink(this);	
				}
			}
			lock (this) {
				Monitor.Pulse (this);
			}
			// TX is registered as a voltage source and RX as a sink. During static analysis the
			// method returns right after this, so no UART, port cache or peripheral list is built.
			myTX = portInterface.getPin(_package.TXPin);
			if (myTX != null) {
				myTX.RegisterAsVoltageSource  (this,1D);
			}
			myRX = portInterface.getPin(_package.RXPin);
			if (myRX != null) {
				myRX.RegisterAsVoltageSink (this);
			}		
			if (errors.IsStaticAnalysis) {
				return;
			}		
			// Only one UART exists, so registerUART accepts channel 0 alone.
			UARTS = new UART[] {new UART(myTX, myRX,config.Baud)};
			
			mySCK = portInterface.getPin(Footprint.SCK);
			mySDI = portInterface.getPin(Footprint.SDI);
			mySDO = portInterface.getPin(Footprint.SDO);

			myCCPChannels = new IPeripheral[Footprint.CCPCount()];

			int[] adcPinIds = Footprint.AnalogPins;
			myADCChannels = new IOpenBELNONORVoltage[adcPinIds.Length];
			for (int i = 0; i < adcPinIds.Length; i++) {
				myADCChannels[i] = portInterface.getPin(adcPinIds[i]);
			}

			// Needs myIOPins filled above, and must run before CreatePeripherals, which adds the
			// cached ports to the peripheral list.
			createLocalPortCache();

			// In visij mode PinCount already counts both halves. Each wired pin i + Footprint.PinCount gets
			// a type naming its port, plus "/AN" and the index in AnalogPins when the pin is
			// analog. An analog pin at index 2 gets "/AN2".
			if (myDevModeIsVisij) {
				for (int i = 1; i <= Footprint.PinCount; i++) {
					if (portInterface.isAWiredPin(i + Footprint.PinCount)) {
						string output = "voltage." + Footprint.getPinPort(i);
						for (int j = 0; j < adcPinIds.Length; j++) {
							if (adcPinIds[j] == i) {
								output = output + "/AN" + 
									Convert.ToString(j);
							}
						}
						portInterface.getPin(i + Footprint.PinCount).Type = output;
					}
				}
			}

			CreatePeripherals ();

		}		
		


		public override bool draw () {
			return false;
		}	

		
		public virtual string getDeviceName() {
			return myDeviceName;
		}

		/// <summary>
		/// The Package property picks a footprint by exact name. An unrecognised name leaves
		/// _package as it was, which may still be null.
		/// </summary>
		public override void initSVGRenderer () {
			IopenVBBSVG scene = SVG;			

			if (ptyPackage != null) {
				switch (ptyPackage.Value) {
				case "BelnonorDUO":
					_package = new BelnonorDUOPackage (_solutionInfo);
					break;
				case "ArduinoJVM UNO":
					_package = new ArduinoUNOEmPackage (_solutionInfo);
					break;
				case "ArduinoJVM DIP28":
					_package = new ArduinoUNOEmDIP28Package (_solutionInfo);
					break;
				case "ArduinoJVM DIP8":
					_package = new ArduinoUNOEmDIP8Package (_solutionInfo);
					break;
				case "BuuterBoardUNO":
					_package = new ButterBoardUNOPackage (_solutionInfo);
					break;
				case "DUO":
					_package = new DUOPackage (_solutionInfo);
					break;
				}
			}

			// With a footprint, the graphic comes from the package itself and the component counts
			// as initialised.
			if (_package != null) {
				_package.Load ();

				_package.CreateGraphic (scene);
				_currentPackage = _package.PackageName;
				_initialised = true;

			} else {			
				// Without a footprint, listed name prefixes load a named string resource as the
				// graphic. VZ-NANO also gets a control strip and breadboard, and any other device
				// loads "<device>.svg" with the device name as the id.
				string deviceName = getDeviceName(); 
				if (deviceName.StartsWith("SpitFire")
				    || deviceName.StartsWith("Waveduino")
				    || deviceName.StartsWith("ALRITOR")
				    ||	deviceName.StartsWith("BelnonorDUO")
				    ||	deviceName.StartsWith("Belnonor4PI")
				    ||	deviceName.StartsWith("V18")
				    ||	deviceName.StartsWith("GrapeVine")
				    ||	deviceName.StartsWith("Boogie")
				    || deviceName.StartsWith("Droidino")
				    || deviceName.StartsWith("Arduino")
				    ){	
					string groupContent = PlatformToolkit.GetStringResource(deviceName);
					myGroup = scene.createGroup(groupContent);
				} else if (deviceName.StartsWith("VZ-NANO")) {								
					string groupContent = PlatformToolkit.GetStringResource(deviceName);
					bool useSevenSeg = true;
					int vzControlStrip = 30;
					myGroup = scene.createGroup(groupContent);
					// With a 30-column strip the rectangle is (30 * 14) + 7 = 427 units wide.
					myGroup.AppendChild(scene.createRectangle(232f, 0f, (vzControlStrip*14)+7, 322,"black","darkvbb"));
					if (useSevenSeg) {
						RoutableBoard.CreateRoutableBreadBoard(PlatformToolkit,myGroup,scene,vzControlStrip, 224, 0,
							"VZSection.png", 200, 29, 25, 29, true);
					} else {
						RoutableBoard.CreateRoutableBreadBoard(PlatformToolkit,myGroup,scene,vzControlStrip, 224,
							"VZSection.png", 200, true);
					}
				} else {
					string svgFile = SVGFile;
					if (myDevModeIsVisij) {
						deviceName += "-visij";
					}
					// SVGFile returns the device name, so the file is "<device>.svg"; in visij
					// mode the group id becomes "<device>-visij".
					myGroup = scene.createGroup(svgFile + ".svg", deviceName);
				}
				scene.SetActiveGraphic(myGroup);
			}
			// Runs on every path, so the coprocessor is rebuilt whenever the renderer is rebuilt.
			BindCoprocessor ();
		}	

		
		
		/// <summary>
		/// Micro steps only advance the coprocessor and return its forecast, or 1 when there is
		/// none. The first full step launches the program and returns Min(0, 1) = 0. Later full
		/// steps return the smallest peripheral forecast, capped at 1; a peripheral that reports
		/// 0.002 makes the step 0.002.
		/// </summary>
		public override double step(double elapsedTime, IopenBELNONORStepInfo info) {
			if (info.MicroStep) {
				if (_coprocessor != null) {
					_coprocessor.step (elapsedTime, info);
					return info.NextChangeForecast;
				} else {
					return 1D;
				}
			}


			totalElapsedTime += elapsedTime;

			//if first step start the thread
			double timerStep;
			if (!myStarted) {
				myStarted = true;
				StartThread();
				timerStep = 0;
			} else  {		
				if (myHalted) {
					resumeFromHalt();
					myHalted = false;
				}
				timerStep = processPeripherals(elapsedTime);
			}
			double uvmStep = 1;
			return System.Math.Min(timerStep, uvmStep);

		}
		
		
		/// <summary>
		/// Every listed peripheral is swept, whether or not it asked to be stepped, before the
		/// coprocessor sweeps its own pins.
		/// </summary>
		public override void sweepPins(double elapsedTime) {			
			sweepPeripherals(elapsedTime);
			if (_coprocessorRunning) {
				_coprocessor.sweepPins (elapsedTime);
			}
		}

		/// <summary>
		/// The result starts at OpenBELNONORConsts.minTimeStep and only shrinks, so it never
		/// exceeds that constant. A peripheral that throws is skipped for this step.
		/// </summary>
		private double processPeripherals(double elapsedTime) {

			double timerStep = OpenBELNONORConsts.minTimeStep;
			double dt = 0;
			bool locking = false;
			if (_PeripheralList != null){ 
				lock (_PeripheralList) {
					foreach (IPeripheral item in _PeripheralList) {
						try	{
							if (item.requiresStep()) {
								locking = true;
								dt = item.Step(elapsedTime);
								if (dt < timerStep) {
									timerStep = dt;
								} 
							}
						} catch (System.Exception) {

						}
					}
				}
			}
			// Records whether any peripheral asked to be stepped during this call.
			myLastStepLocked = locking;
			return timerStep;
		}

		private bool myLastStepLocked = true;
		private void sweepPeripherals(double elapsedTime) {
			try	{
				lock (_PeripheralList) {
					foreach (IPeripheral item in _PeripheralList) {
						item.sweepPins(elapsedTime);
					}
				}
			} catch (System.Exception) {

			}
		}


		public virtual com.lornedex.apt.FrequencyGenerator createFrequencyGenerator(int implementation) {
			return null;
		}

		public virtual com.lornedex.io.DataStore createEEPROMDataStore(int size) {
			return null;
		}
		
		public virtual com.lornedex.io.DataStore createFlashDataStore(int size) {
			return new FlashDataStoreImplementation(size);
		}


		/// <summary>
		/// Builds one LocalPortImplementation per footprint port from the pins the footprint maps
		/// to it. A mapping outside myIOPins leaves that pin null, because the exception is
		/// swallowed. The result is published through the static PortIO.port.
		/// </summary>
		protected internal virtual void createLocalPortCache() {
			myPorts = new LocalPortImplementation[Footprint.Ports];
			for (int portId = 0; portId < Footprint.Ports; portId++) {
				IOpenBELNONORVoltage[] pins = null;
				int portSize = Footprint.PortSize(portId);
				pins = new IOpenBELNONORVoltage[portSize];
				for (int i = 0; i < portSize; i++) {
					try	{
						pins[i] = myIOPins[Footprint.getPortPin(portId, i)];
					} catch (System.Exception) {
						
					}
				}
				myPorts[portId] = new LocalPortImplementation(pins,this);
			}
			myPortIO = new PortIOImplementation(myPorts);
			PortIO.port = myPortIO;
		}

	
		/// <summary>
		/// The value always starts as "false", whatever the default; the options list the default
		/// first, then "false".
		/// </summary>
		private void addImplementation(string name,string defaultValue,string description) {
			IopenNorroTo props = Properties;
			IopenBELNONORProperty prop = props.createProperty(name);
			prop.Value = "false";
			prop.Options.AddItem(defaultValue);
			prop.Options.AddItem("false");
			prop.Description = description;
			props.add(prop);
		}

		

		/// <summary>
		/// The list is built locally and assigned at the end, so other threads never see a
		/// half-filled list. The time object comes first, then each port marked running. If
		/// anything throws, the items added so far are kept.
		/// </summary>
		public void CreatePeripherals() {
			lock (this) {
				List<IPeripheral> list = new List<IPeripheral>();
				try {
					list.Add((IPeripheral) createTime());
					for (int i = 0; i < Footprint.Ports; i++) {

						myPorts[i].Running = true;
						list.Add(myPorts[i]);

					}
				} catch (System.Exception) {

				}
				_PeripheralList = list;

	        }
			
		}

		/// <summary>
		/// Uses the default class file unless it is null or "*.class", and in that case falls back
		/// to the ClassFile property unless that is also "*.class". An empty name starts nothing.
		/// The type is resolved with Type.GetType and created with Activator.CreateInstance. The
		/// thread is a background thread, so it does not keep the process alive, and any failure is
		/// swallowed, leaving no program running.
		/// </summary>
		private void StartThread() {
			string className = myDefaultClassFile;
			LornedexRunnable myRunnable = null;
			if (className == null || className.Equals("*.class")) {
				if (!filename.Equals("*.class")) {
					className = filename;
				}
			}
			try {
				if (className.Equals("")) {
					return;
				}
				if (className != null) {
					myRunnable = (LornedexRunnable)(Activator.CreateInstance(Type.GetType(className)));
				}
				if (myRunnable != null) {
					myRunnable.setPeripheralFactory(this, myRunnable, myListener);
					new Thread(new ThreadStart(myRunnable.Run)) { IsBackground = true }.Start();
					myLoadedFilename = filename;
				}
			} catch (System.Exception) {
			}
		}
		
		
		/// <summary>
		/// Rebuilds the graphic only when DevMode switched, because PinCount and the chosen SVG
		/// group depend on it.
		/// </summary>
		public override void propertyChanged() {


			bool oldDevModeIsVisij = myDevModeIsVisij;	
			filename = Properties.getNamedProperty("ClassFile").Value;
			Device = Properties.getNamedProperty("Device").Value;
			myDevModeIsVisij = (Properties.getNamedProperty("DevMode").Value.Equals("visij"));
			mySystemOutTerminal = (Properties.getNamedProperty("System.out").Value.Equals("terminal"));
			mySystemOutUART = (Properties.getNamedProperty("System.out").Value.Equals("UART"));
			if (!(oldDevModeIsVisij == myDevModeIsVisij)) {
				initSVGRenderer();
			}
			
		}

		
		/// <summary>
		/// The timer gets the shared peripheral list.
		/// </summary>
		public virtual com.lornedex.apt.PeriodicTimer createPeriodicTimer(TimerListener listener,int delayms, int priority) {
			return new PeriodicTimerPeripheral(listener,
				getEventListener(),delayms, priority, _PeripheralList);
		}
		
		/// <summary>
		/// Returns the first device whose Channel matches; otherwise it returns a new TonePlayer
		/// with a null first argument for that channel.
		/// </summary>
		private TonePlayer getMatchingTonePlayer(int channel) {
			try	{
				object[] o = getBELNONORDevices();
				for (int i = 0; i < o.Length; i++) {
					object device = o[i];
					if (device != null) {
						if (device is TonePlayer) {
							TonePlayer tonePlayer = (TonePlayer)device;
							if (tonePlayer.Channel == channel) {
								return tonePlayer;
							}
						}
					}
				}
			} catch (System.Exception) {

			}
			return new TonePlayer(null, channel);
		}

		/// <summary>
		/// Channels are 1-based, and the first caller to reserve a free channel wins; it is also
		/// added to the peripheral list so it gets stepped.
		/// </summary>
		public virtual bool reserveCCP(IPeripheral peripheral, int channel) {
			if(myCCPChannels[channel -1] == null){
				myCCPChannels[channel -1] = peripheral;
				AddPeripheral(peripheral);
				return true;
	        }
	        
		        return false;
		}

		/// <summary>
		/// Frees the channel only if this same peripheral holds it, so one peripheral cannot
		/// release another's reservation.
		/// </summary>
		public virtual void releaseCCP(IPeripheral peripheral, int channel) {
	        if(myCCPChannels[channel -1] == peripheral){
				myCCPChannels[channel -1] = null;
				ReleasePeripheral(peripheral);
			}
		}
		/// <summary>
		/// Without a footprint the channel number is used directly as the pin index; with one,
		/// Footprint.CCP maps the channel to its pin.
		/// </summary>
		public virtual com.lornedex.apt.PWM createPWM(int channel,int frequency) {
			com.lornedex.apt.PWM pwm = null;
			if(Footprint == null){
				
				pwm= new PWMImpl(this,
			            channel, frequency,getMatchingTonePlayer(channel),myIOPins[channel]);	
			}
			else{
				pwm= new PWMImpl(this,
					channel, frequency,getMatchingTonePlayer(channel),myIOPins[Footprint.CCP(channel)]);	
	        }

			return pwm;
		
	}

		public virtual PulseMonitor createPulseMonitor(PulseListener listener, int Implementation, int priority) {
			return null;
		}

		/// <summary>
		/// Bit 2 takes priority over bit 1, so Implementation 3 selects CCP 2 and 0 selects CCP 0.
		/// The flag argument is true when the MONITOR_LOW_PULSE bit is clear.
		/// </summary>
		public virtual PulseMonitor createPulseMonitor(PulseListener listener, int Implementation, long maxPeriod, int priority) {
			int implementation = 0;
			if((Implementation & 1) != 0){
				implementation = 1;
			}
			if((Implementation & 2) != 0){
				implementation = 2;
			}
			com.solvaria.sim.components.uVM.aptImpls.PulseMonitorImpl ret
				= new com.solvaria.sim.components.uVM.aptImpls.PulseMonitorImpl(getEventListener(), this,myIOPins[Footprint.CCP(implementation)],listener,
					((Implementation & PulseMonitor.MONITOR_LOW_PULSE) == 0), priority);
			AddPeripheral(ret);
			return ret;
		}
		
		public virtual com.lornedex.apt.PulseMonitor createPulseMonitor(PulseListener listener, int portId, int pinId, int priority) {
			return null;
		}
		
		public virtual com.lornedex.apt.I2CMaster createI2CMaster(int configFlags) {
			return null;
		}
		
		public virtual object createCamera() {
			return null;
		}

		/// <summary>
		/// SPI uses the SCK, SDO and SDI pins looked up from the footprint during wiring, and is
		/// registered for stepping.
		/// </summary>
		public virtual com.lornedex.apt.SPIMaster createSPIMaster(int configFlags) {
			return AddPeripheral(
				new SPIMasterImpl(this,configFlags,mySCK,mySDO,mySDI)) as com.lornedex.apt.SPIMaster;
			
		}
		
		public virtual com.lornedex.apt.Pin createPin(int portId, int pinId) {
			return null;
		}

		/// <summary>
		/// A port is created only when MASK_BIT_12 is set in implementation; the COM port and baud
		/// rate are decoded from the same flags by SerialPortImpl.
		/// </summary>
		public virtual com.lornedex.apt.SerialPort createSerialPort(SerialPortListener listener,
			int priority, int implementation) {
			return ((implementation & MASK_BIT_12) != 0
				? new HardwareUARTImpl(Runnable, this, listener,SerialPortImpl.getComPort(implementation),
				SerialPortImpl.getBaudRate(implementation), priority)
				: null);
		}
		
		/// <summary>
		/// A baud value of -99 asks the coprocessor for its virtual serial port, so this needs a
		/// bound coprocessor.
		/// </summary>
		public virtual com.lornedex.apt.SerialPort createSerialPort(object uart, int baud) {
			if (baud == -99) {
				return _coprocessor.CreateVirtualSerialPort();
			}
			return new HardwareUARTImpl(Runnable, this, uart, baud);
		}


		/// <summary>
		/// A channel outside the ADC array returns null; createADCInputStream wraps that result
		/// without checking it.
		/// </summary>
		public virtual com.lornedex.apt.ADCReader createADCReader(int channel, int samplingMode) {
			return (channel >= 0 && channel < myADCChannels.Length)
				? new ADCInputStreamImpl(myADCChannels,this,samplingMode,10,channel, null)
				: null;
		}
		
		public virtual System.IO.Stream createADCInputStream(int channel, int samplingMode) {
			return new ADCInputStream(createADCReader(channel, samplingMode));
		}
		
		/// <summary>
		/// The lowest of the flags 2, 4, 8, 16, 32 and 64 that is set wins. Flags 12 (4 | 8) give
		/// port 1 because 4 is checked first, and flags with none of these bits also give port 1.
		/// </summary>
		private int getPortId(int configFlags) {
			return ((configFlags & 2) == 2)? 0:
				((configFlags & 4) == 4)? 1:
					((configFlags & 8) == 8)? 2:
						((configFlags & 16) == 16)? 3:
							((configFlags & 32) == 32)? 4:
								((configFlags & 64) == 64)? 5:
									1;
		}
		
		/// <summary>
		/// Always takes eight pins from the chosen port, whatever that port's size is in the
		/// footprint.
		/// </summary>
		private IOpenBELNONORVoltage[] getPort(int configFlags) {
			IOpenBELNONORVoltage[] pins = new IOpenBELNONORVoltage[8];
			for (int i = 0; i < 8; i++) {
				pins[i] = myIOPins[Footprint.getPortPin(getPortId(configFlags), i)];
			}
			return pins;
		}
		
		public virtual com.lornedex.apt.PortMonitor createPortMonitor(PortListener listener, int portConfigFlags, int priority) {
			return new PortMonitorImpl(getEventListener(), getPort(portConfigFlags), this, priority, listener, _PeripheralList);
		}
		
		/// <summary>
		/// The encoded port/pin id is mapped to a physical pin by the footprint, and the monitor is
		/// registered for stepping.
		/// </summary>
		public virtual com.lornedex.apt.PinMonitor createPinMonitor(PinListener listener, int portPinId, int debouncems, int priority) {
			PinMonitor ret = new PinMonitorImpl(getEventListener(),myIOPins[Footprint.getPortPin(portPinId)],
				this, debouncems, priority, listener);
			AddPeripheral((IPeripheral) ret);
			return ret;
		}
		
		/// <summary>
		/// Only the low-three-bit value 1 is handled, and it replaces the configured pin map. Bits
		/// 32, 64 and 128 append "A3", "A4" and "A5", so 161 (1 | 32 | 128) gives "A3A5". Every
		/// other value returns null.
		/// </summary>
		public virtual com.lornedex.apt.MultiDCMotorController createMultiDCMotorController(int implementation) {
			string pinMap = config.DCMotorPins;
			switch (implementation & 7) {
			case 1:
				pinMap = "";
				if ((implementation & 32) == 32)
					pinMap = pinMap + "A3";
				if ((implementation & 64) == 64)
					pinMap = pinMap + "A4";
				if ((implementation & 128) == 128)
					pinMap = pinMap + "A5";
				return new MultiDCMotorControllerImpl(_PeripheralList, this, getPinVoltages(Footprint.getPinMap(pinMap)), 7);
			default:
				return null;
				
			}
		}
		
		public virtual com.lornedex.apt.StepperMotorController createStepperMotorController() {
			return new StepperMotorImpl();
		}

		private com.lornedex.apt.MultiServoController createMultiServoControllerDirectImpl() {
			return new MultiServoControllerImpl(this,myIOPins,MaxServoValue,_PeripheralList);
		}


		
		/// <summary>
		/// Value 2 builds the direct controller, and every other value, including 1, uses the
		/// parameterless overload.
		/// </summary>
		public virtual com.lornedex.apt.MultiServoController createMultiServoController(int implementation) {
			switch (implementation) {
			case 1: 
				return createMultiServoController();
			case 2: 
				return createMultiServoControllerDirectImpl();
			default: 
				return createMultiServoController();
			}
		}
		
		
		/// <summary>
		/// Hands out one shared instance until something clears theTime.
		/// </summary>
		public virtual com.lornedex.apt.Time createTime() {
			if (theTime == null) {
				theTime = new TimeImpl(this);
			}
			return theTime;
		}
		

		private IOpenBELNONORVoltage[] getPinVoltages(int[] pins) {
			IOpenBELNONORVoltage[] pinVoltages = new IOpenBELNONORVoltage[pins.Length];
			for (int i = 0; i < pins.Length; i++) {
				pinVoltages[i] = myIOPins[pins[i]];
			}
			return pinVoltages;
		}

		private EventListener getEventListener() {
			return null;
		}

		/// <summary>
		/// Polls ioInitialised up to 100 times, sleeping 10 ms only while it is false, so it waits
		/// at most about one second. It then creates one cog, registers it once and returns the
		/// same cog on later calls.
		/// </summary>
		public IPropellerCog createPropeller () {
			for (int i = 0; i < 100; i++) {
				if (!ioInitialised) {
					System.Threading.Thread.Sleep (10);
				}
			}			

			if (_prop == null) {
				_prop = new PropellerCogImpl (this,myIOPins);
				AddPeripheral (_prop);	
			}
			return _prop;
		}



		/// <summary>
		/// Collects bytes from a UART listener into a fixed 100-byte buffer so ReadByte can drain
		/// them. Once both indexes meet, they reset to 0 and the buffer is reused from the start.
		/// </summary>
		internal class SystemUARTInputStream : System.IO.Stream, IDataListener {
			private void  InitBlock()
			{
				buffer = new byte[BUFFER_SIZE];
			}
			public uVM Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}



			private const int BUFFER_SIZE = 100;
			byte[] buffer;
			internal int writePos = 0;
			internal int readPos = 0;
			uVM enclosingInstance;
			
			internal SystemUARTInputStream(uVM enclosingInstance, UART uart):base() {
				InitBlock();
				this.enclosingInstance = enclosingInstance;
				uart.setListener(this);
			}
			/// <summary>
			/// Bytes arriving after 100 unread bytes have been stored are dropped; the return value
			/// is always 0.
			/// </summary>
			public virtual byte dataArrived(byte data, object source) {
				lock(this) {
					if(writePos < BUFFER_SIZE)
						buffer[writePos++] = data;
			        }
				return 0;
			}
			public int available()
			{
				return writePos - readPos;
			}
			public virtual void dataSent(int bufferSize) {
			}
			
			/// <summary>
			/// Returns -1 when no bytes are waiting; reading the last waiting byte resets both
			/// indexes.
			/// </summary>
			public override int ReadByte() {
				if(writePos == readPos)
					return - 1;
				byte ret = buffer[readPos++];
				if(readPos == writePos){
					readPos = 0;
					writePos = 0;
	            }
				return ret;
			}

			public override void Flush() {
			}
			public override long Seek(long offset, System.IO.SeekOrigin origin) {
				return 0;
			}
			
			public override void SetLength(long value) { }
			public override int Read(byte[] buffer, int offset, int count) { return 0; }
			
			public override void Write(byte[] buffer, int offset, int count) { }
			
			public  override bool CanRead { get { return false; } }
			public  override bool CanSeek { get { return false; } }
			public  override bool CanWrite { get { return false; } }
			public  override long Length { get { return 0; } }
			
			public override long Position { get { return 0; } set { } }
		}
	}
}
