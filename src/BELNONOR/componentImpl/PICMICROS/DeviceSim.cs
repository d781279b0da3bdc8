/*
 * Simulates a PIC microcontroller as a circuit component. It is an abstract base that derived
 * device classes complete with pin wiring, package, register and code-generation details.
 * Construction reads the device's register names and addresses from an embedded include resource,
 * creates the package and registers the editable properties. setProperties and propertyChanged
 * then copy those property values into the clock step, watchdog, EEPROM contents and program
 * filename. resetDevice loads the CPU from a project, the debug server or a HEX file, and the host
 * drives the simulation through step and sweepPins, which check the MCLR pin before handing over
 * to the CPU. Several members use cpu directly without a null check, so a CPU must be attached
 * before resetting, stepping or sweeping.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using com.solvaria;
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS
{
    internal abstract partial class DeviceSim : IopenBELNONORInterface
    {
        #region "Common Device Registers"
        /// <summary>
        /// The simulated core that resetDevice programs and step and sweepPins drive; resetAll sets
        /// it to null, after which loadFileIfNotLoaded reports failure.
        /// </summary>
        public DebuggableCORE cpu;

        /// <summary>
        /// Processor name taken, upper-cased, from a listp= line by getCPU.
        /// </summary>
        public string myLoadedPICCPU;
        public string myKey;
        /// <summary>
        /// Modification time compared with the program file's current timestamp in
        /// loadFileIfNotLoaded; a mismatch forces a reload. Starts at OLE date 0.
        /// </summary>
        public DateTime myFileDetails;
        public Form myDebugForm;
        public string myEEPROM;
        public bool myOTPflag;

        public picSourceCode _SC;
        public picSymbolTable sym;

        public int myCPUClocks;
        /// <summary>
        /// Seconds per instruction cycle, which is four clock periods: the Clock Speed property
        /// sets it through setClock, and resetDevice and the timestep setter copy it to the CPU.
        /// </summary>
        public double myTimeStep;
        
        public picRAM ram;
        public picEEPROM_16F877 EEPROM;
        public picROM rom;
        private object myClockSpeed;

        // Component Details

        private string myMPLABFilename;
        /// <summary>
        /// Set once a load attempt has been made, whether or not it succeeded; cleared by
        /// setProperties, by a missing CPU or, after a successful load, by a changed file
        /// timestamp.
        /// </summary>
        private bool myLoaded;
        private picBreak myBRK;
        private picBreak myTrace;
        private bool myOldAnimate;
        private int myStepOverAddress;

        /// <summary>
        /// Last remembered value of each port; -1 is the starting value set by the constructor and
        /// again by ResetCPU.
        /// </summary>
        private int previousPortA;
        private int previousPortB;
        private int previousPortC;
        private int previousPortD;
        private int previousPortE;

        protected IopenBELNONORProperty ptyEEPROM;
        protected IopenBELNONORProperty ptyOSC;
        protected IopenBELNONORProperty ptyMCLR;
        protected IopenBELNONORProperty ptyFilename;
        protected IopenBELNONORProperty ptySource;
        protected IopenBELNONORProperty ptyWatchDog;
        protected IopenBELNONORProperty ptyMPLABXPort;
        protected IopenBELNONORProperty ptyPackage;
        protected IopenBELNONORProperty ptyPinNames;
        protected IopenBELNONORProperty ptyClockSpeed;
        protected IopenBELNONORProperty ptyTMR1OSC;
        /// <summary>
        /// The TMR1 OSC option divided by 1000: 32.768khz gives 0.032768, because Val reads only
        /// the leading number.
        /// </summary>
        double myTMR1OSCFrequency;

        bool mywdt;
        bool myConfigureA4asMR;
        bool mySweepPins;
        int myEEPROMIndex;
        /// <summary>
        /// True when the last load attempt succeeded; only then does loadFileIfNotLoaded compare
        /// the file timestamp.
        /// </summary>
        bool myloadSuccess;
        bool cpuFound;
        protected bool myIs18FDevice;
        public string PICCore;
        private string myDevice;
        private float lastRefresh;
        private IopenNorroTo properties;
        private IopenVBBSVG SVG;
        private IVBBApp solutionInfo;
        private int myComponentId;
        private bool myReset;
        /// <summary>
        /// The last Package value applied; propertyChanged compares against it to decide whether to
        /// rebuild the graphic.
        /// </summary>
        private string myPackageName = "";
        private DevicePackage myDevicePackage;

        private string sfrName;
        /// <summary>
        /// Voltage source for the MCLR pin, null when not connected; while it is low, step holds
        /// the CPU, and a rising edge seen in sweepPins resets it.
        /// </summary>
        protected IOpenBELNONORVoltage _MCLR;
        private IDebugger theDebugger;

        #endregion

        #region "Open to Add in common SFR, TMR, PWM Locations"

        /// <summary>
        /// Register names used as keys for the SFRAddress indexer, which resolves them against the
        /// device's include resource.
        /// </summary>
        public const string SFR_T1CON = "T1CON";
        public const string SFR_TMR1L = "TMR1L";
        public const string SFR_TMR1H = "TMR1H";
        public const string SFR_T2CON = "T2CON";
        public const string SFR_TMR2 = "TMR2";
        public const string SFR_PR2 = "PR2";
        public const string SFR_CCP1CON = "CCP1CON";
        public const string SFR_CCPR1H = "CCPR1H";
        public const string SFR_CCPR1L = "CCPR1L";
        public const string SFR_CCP2CON = "CCP2CON";
        public const string SFR_CCPR2H = "CCPR2H";
        public const string SFR_CCPR2L = "CCPR2L";
        public const string SFR_CCPTMRS0 = "CCPTMRS0";
        public const string SFR_CCPTMRS1 = "CCPTMRS1";

        #endregion
        #region "Abstract Definitions"


        /// <summary>
        /// Both constructors evaluate this before the derived constructor body runs, so an override
        /// must not depend on fields that the derived constructor sets.
        /// </summary>
        public abstract DevicePackage CreateDevicePackage { get; }

        public abstract void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors);


        /// <summary>
        /// Like SetTRIS, these take a TextWriter for output; their device-specific bodies belong to
        /// derived classes.
        /// </summary>
        public abstract void clearInterrupt0Flag(TextWriter @out);
        public abstract void initINT0(TextWriter @out, bool Enabled, bool risingEdge);
        public abstract void initTimer0(TextWriter @out, bool Enabled, bool is8BitCounter, bool CounterMode, bool risingEdge, int prescalor);
        public abstract void initUART0(TextWriter @out);

        public abstract void ADCRead(TextWriter @out, string lsb, string msb);

        public abstract void ADCconfigure(TextWriter @out, int channel);
        public abstract void ADCClearInterruptFlag(TextWriter @out);
        public abstract void ADCEnableInterrupt(TextWriter @out);

        public abstract void EEPROMRead(TextWriter @out, string addressLSB, string addressMsb);
        public abstract void EEPROMWrite(TextWriter @out, string addressLSB, string addressMsb);
        public abstract void EEPROMPoll(TextWriter @out);
        public abstract void EEPROMConfigureInterrupt(TextWriter @out);
        public abstract void EEPROMClearInterruptFlag(TextWriter @out);

        /// <summary>
        /// initialise reads this to build the EEPROM property description, so 256 would show as
        /// (256); like DeviceName, it is used during base construction.
        /// </summary>
        public abstract int EEPROMSize { get; }

        public abstract void SetTRISBit(TextWriter @out, string trisPort, string Bit, bool output);




        public abstract string SFR_TMRL { get; }

        /// <summary>
        /// Also names the embedded resource P followed by DeviceName and .INC, and prefixes the SVG
        /// reference, so it must be usable during base construction.
        /// </summary>
        public abstract string DeviceName { get; }

        public abstract int InterruptVector { get; }

        public abstract int InterruptVectorLowPriority { get; }

        public abstract string StdLat { get; }
        public abstract string StdPort { get; }

        public abstract string StdTris { get; }

        public abstract bool supports16BitTimer0 { get; }

        public abstract bool supportsInterruptPriority { get; }
        public abstract bool supportsADC { get; }
        public abstract bool supportsEEPROM { get; }

        #endregion

        /// <summary>
        /// Only sizes the register table, creates the package and decodes the registers;
        /// properties, SVG, solution, RAM and breakpoints stay null, so members that use them need
        /// the three-argument constructor.
        /// </summary>
        public DeviceSim()
        {
            myPackageName = "";
            // Register-name table indexed by address, with 4097 slots for addresses 0 to 4096;
            // decodeSpecialFunctionRegisters fills it.
            sfr = new string[4096 + 1];
            myDevicePackage = CreateDevicePackage;
            decodeSpecialFunctionRegisters();
        }
        public bool sweepFinal()
        {
            return false;
        }
        private string theDescription;
        public virtual string Description
        {
            get { return theDescription; }
            set { theDescription = value; }
        }



        /// <summary>
        /// Order matters here: initialise creates the properties, calling EEPROMSize and
        /// populatePackage, before the package and register table are built from DeviceName.
        /// </summary>
        public DeviceSim(IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutionInfo)
        {
            myPackageName = "";
            sfr = new string[4096 + 1];
            properties = p;
            SVG = svg;
            this.solutionInfo = solutionInfo;
            myLoaded = false;
            myBRK = new picBreak();
            myTrace = new picBreak();
            myStepOverAddress = -1;
            // Matches the 4Mhz default clock, since 4 / 4e6 = 1e-6 s, until setProperties
            // recalculates it.
            myTimeStep = 1e-6;
            previousPortA = -1;
            previousPortB = -1;
            previousPortC = -1;
            previousPortD = -1;
            previousPortE = -1;
            initialise(p);
            int[] map = null;
            LoadSuccess = true;
            myOTPflag = true;
            myFileDetails = DateTime.FromOADate(0.0);
            ram = new picRAM();
            EEPROM = new picEEPROM_16F877();
            myDevicePackage = CreateDevicePackage;
            decodeSpecialFunctionRegisters();

        }

        public IVBBApp Solution
        {
            get { return solutionInfo; }
        }

        /// <summary>
        /// Marks registers fromReg to toReg, both inclusive, as -1; when fromReg is greater than
        /// toReg nothing changes.
        /// </summary>
        public void RegMapFillUnimplemented(int[] map, int fromReg, int toReg)
        {
            var first = fromReg;
            var last = toReg;

            for (int I = first; I <= last; I++)
                map[I] = -1;
        }

        /// <summary>
        /// Maps fromReg to toReg inclusive onto consecutive targets starting at mapTo: fromReg 10,
        /// toReg 12 and mapTo 50 set entries 10, 11 and 12 to 50, 51 and 52.
        /// </summary>
        public void RegMapFillMapped(int[] map, int fromReg, int toReg, int mapTo)
        {
            var first = fromReg;
            var last = toReg;

            for (int I = first; I <= last; I++)
            {
                map[I] = mapTo;
                mapTo += 1;
            }

        }

        /// <summary>
        /// Returns size+1 entries, where 0 to size-1 map to themselves and the last entry stays 0;
        /// size 4 gives [0,1,2,3,0].
        /// </summary>
        public int[] RegMapcreateUnityMap(int size)
        {
            int[] map;
            map = new int[size + 1];

            for (int i = 0; i <= size - 1; i++)
                map[i] = i;

            return map;
        }

        /// <summary>
        /// Called by initialise before the Package property is added to the list, so a derived
        /// device can fill in its package options; this base adds none.
        /// </summary>
        public virtual void populatePackage(IopenBELNONORProperty pty)
        {
        }

        /// <summary>
        /// Exact names come from sfrLookup. Otherwise a name containing _P is split on '_' and the
        /// digit after P adds 128 per step, so STATUS_P1 gives 128 plus the STATUS address. Unknown
        /// names give -1, and a suffix without a digit right after P throws in the conversion
        /// instead.
        /// </summary>
        [IndexerName("SFRAddress")]
        public virtual int this[string name]
        {
            get
            {
                if (sfrLookup.ContainsKey(name))
                {
                    return sfrLookup[name];
                }
                else
                {
                    if (name.Contains("_P"))
                    {
                        string[] parts = name.Split('_');
                        if (sfrLookup.ContainsKey(parts[0]))
                        {
                            return (128 * Conversions.ToInteger(parts[1].Substring(1, 1))) + sfrLookup[parts[0]];
                        }
                    }
                    return -1;
                }


            }
        }

        public int DebugPort
        {
            get
            {
                // A non-numeric MPLABX Port value throws in the conversion.
                return Conversions.ToInteger(ptyMPLABXPort.Value);
            }
        }

        /// <summary>
        /// Each entry is the SFRAddress lookup of the matching name, so unknown names come back as
        /// -1 in their position.
        /// </summary>
        public int[] SFRAddresses(string[] sfrs)
        {
            int[] addresses;
            addresses = new int[(sfrs.Length - 1) + 1];
            for (int i = 0; i <= sfrs.Length - 1; i++)
                addresses[i] = this[sfrs[i]];
            return addresses;
        }


        public virtual DevicePackage DevicePackage
        {
            get
            {
                return myDevicePackage;
            }
        }
        public DebuggableCORE getDebuggableCPU()
        {
            return cpu;
        }
        public bool is18Family()
        {
            return myIs18FDevice;
        }
        public string getDevice
        {
            get
            {
                return myDevice;
            }
        }
        public string getDeviceFamily
        {
            get
            {
                return "TODO";
            }
        }
        public object symbolTable
        {
            get
            {
                return sym;
            }
        }
        /// <summary>
        /// Write-only. The constructor sets it true, and loadFileIfNotLoaded overwrites the backing
        /// field with the result of each load attempt.
        /// </summary>
        public bool LoadSuccess
        {
            set
            {
                myloadSuccess = value;
            }
        }
        /// <summary>
        /// Setting this also updates an attached CPU, whereas setClock changes only the stored
        /// value until resetDevice copies it over.
        /// </summary>
        public double timestep
        {
            get
            {
                return myTimeStep;
            }
            set
            {
                myTimeStep = value;
                if (cpu != null)
                {
                    cpu.TimeStep = value;
                }
            }
        }
        /// <summary>
        /// Without a solution directory the stored name must parse as an absolute URI to become a
        /// local path, otherwise the raw text is returned. With one, a name starting with * (such
        /// as the default *.hex) is returned as it is, and any other name is resolved against the
        /// directory under Uri rules. The getter dereferences solutionInfo, so it needs the
        /// three-argument constructor.
        /// </summary>
        public string MPLABFilename
        {
            get
            {
                Uri solutionDir = solutionInfo.SolutionDirectory;
                string result;
                if (solutionDir == null)
                {
                    try
                    {
                        Uri mpabfile = new Uri(myMPLABFilename);
                        result = mpabfile.LocalPath;
                    }
                    catch (Exception ex)
                    {
                        result = myMPLABFilename;
                    }
                }
                else
                {
                    if (myMPLABFilename.StartsWith("*"))
                    {
                        result = myMPLABFilename;
                    }
                    else
                    {
                        Uri mpabfile = new Uri(solutionDir, myMPLABFilename);
                        result = mpabfile.LocalPath;
                    }
                }
                return result;
            }
            set
            {
                myMPLABFilename = value;
            }
        }

        public object get_getRAM(int address)
        {
            return ram.readRAM(address);
        }
        public picRAM getRamPeripheral
        {
            get
            {
                return ram;
            }
        }
        /// <summary>
        /// The value goes through VB conversion, so a string such as "12" is stored as 12 and a
        /// non-numeric value throws.
        /// </summary>
        public void set_setRAM(int address, object Value)
        {
            ram.writeRAM(address, Conversions.ToInteger(Value));
        }

        public picSymbolTable getSymbolTable
        {
            get
            {
                return sym;
            }
        }
        public picBreak @break
        {
            get
            {
                return myBRK;
            }
        }
        public picBreak Trace
        {
            get
            {
                return myTrace;
            }
        }
        /// <summary>
        /// Stored as text through VB conversion, so a number assigned here reads back in its string
        /// form.
        /// </summary>
        public object key
        {
            get
            {
                return myKey;
            }
            set
            {
                myKey = Conversions.ToString(value);
            }
        }
        /// <summary>
        /// After this, loadFileIfNotLoaded returns false, and members that use cpu or ram directly
        /// need new models attached first.
        /// </summary>
        public void resetAll()
        {
            rom = null;
            ram = null;
            cpu = null;
        }
        /// <summary>
        /// Builds one voltage entry per pin number in pins. A number the port interface has no pin
        /// for leaves a null entry at that position, and a copy of the array is returned.
        /// </summary>
        private IOpenBELNONORVoltage[] MapPort(ref IopenBELNONORPortInterface portInterface, params object[] pins)
        {
            var mapped = new IOpenBELNONORVoltage[(Information.UBound(pins, 1) + 1)];
            int i;
            int I;
            {
                int loopTo = Information.UBound(pins, 1);
                for (I = 0; I <= loopTo; I++)
                {
                    i = I;
                    if (portInterface.getPin(Conversions.ToInteger(pins[i])) != null)
                    {
                        mapped[i] = portInterface.getPin(Conversions.ToInteger(pins[i]));
                    }
                }
            }
            return (IOpenBELNONORVoltage[])mapped.Clone();
        }

        public virtual string getStandardDefinition()
        {
            return "";
        }

        /// <summary>
        /// Creates each editable property with its default and options, and adds them to p in this
        /// order. The Package property goes through populatePackage before it is added, and the
        /// EEPROM description shows EEPROMSize in brackets.
        /// </summary>
        public virtual void initialise(IopenNorroTo p)
        {
            ptySource = p.createProperty("Project");
            ptySource.Description = "Select a source project for this device (mpasm)";
            p.add(ptySource);
            ptyFilename = p.createProperty("Filename");
            ptyFilename.setCustomEditor("FileBrowser", "Microchip HEX or LST files|*.hex;*.lst");
            ptyFilename.Value = "*.hex";
            p.add(ptyFilename);
            ptyMPLABXPort = p.createProperty("MPLABX Port");
            ptyMPLABXPort.Value = "27015";
            p.add(ptyMPLABXPort);
            ptyWatchDog = p.createProperty("Watch Dog Timer");
            ptyWatchDog.Value = "OFF";
            ptyWatchDog.Options.AddItem("ON");
            ptyWatchDog.Options.AddItem("OFF");
            p.add(ptyWatchDog);
            ptyPackage = p.createProperty("Package");
            populatePackage(ptyPackage);
            p.add(ptyPackage);
            ptyPinNames = p.createProperty("Pin Names");
            ptyPinNames.Value = "";
            p.add(ptyPinNames);
            ptyClockSpeed = p.createProperty("Clock Speed");
            ptyClockSpeed.Value = "4Mhz";
            var clockopt = ptyClockSpeed.Options;
            clockopt.AddItem("100khz");
            clockopt.AddItem("1Mhz");
            clockopt.AddItem("2Mhz");
            clockopt.AddItem("4Mhz");
            clockopt.AddItem("8Mhz");
            clockopt.AddItem("12Mhz");
            clockopt.AddItem("16Mhz");
            clockopt.AddItem("20Mhz");
            clockopt.AddItem("32Mhz");
            clockopt.AddItem("40Mhz");
            clockopt.AddItem("64Mhz");
            clockopt = null;
            p.add(ptyClockSpeed);
            ptyEEPROM = p.createProperty("EEPROM");
            ptyEEPROM.setCustomEditor("EEPROMEditor", "Microchip EEPROM files|*.mch");
            ptyEEPROM.Description = "(" + Conversions.ToString(EEPROMSize) + ")";
            p.add(ptyEEPROM);
            ptyOSC = p.createProperty("OSCILLATOR");
            ptyOSC.Value = "XT";
            var opt = ptyOSC.Options;
            opt.AddItem("ER");
            opt.AddItem("INTRC - CLK");
            opt.AddItem("INTRC - IO");
            opt.AddItem("EC");
            opt.AddItem("HS");
            opt.AddItem("XT");
            opt.AddItem("LP");
            opt = null;
            p.add(ptyOSC);
            ptyMCLR = p.createProperty("MCLRE");
            ptyMCLR.Value = "A5-MCLR";
            ptyMCLR.Options.AddItem("A5-MCLR");
            ptyMCLR.Options.AddItem("A5-IO");
            p.add(ptyMCLR);
            ptyTMR1OSC = p.createProperty("TMR1 OSC");
            ptyTMR1OSC.Value = "32.768khz";
            var osc = ptyTMR1OSC.Options;
            osc.AddItem("32.768khz");
            osc.AddItem("100khz");
            osc.AddItem("200khz");
            osc = null;
            p.add(ptyTMR1OSC);
        }
        /// <summary>
        /// Copies the CPU's persisted EEPROM back into the property only when no existing file
        /// backs it, so a file-based EEPROM value is not replaced by inline data.
        /// </summary>
        public void updateProperties()
        {
            if (cpu != null)
            {
                // we have to persist write only
                if (!EEPROMReadOnly)
                {
                    ptyEEPROM.Value = cpu.EEPROM.Persist;
                }
            }
        }
        /// <summary>
        /// The EEPROM property holds either inline data or a file name. Null gives empty text, and
        /// empty text or text containing a comma is returned unchanged as inline data. Anything
        /// else is resolved to a local path, relative to the solution directory when there is one;
        /// a name that cannot be parsed gives empty text.
        /// </summary>
        private string EEPROMFilename
        {
            get
            {
                string x;
                x = ptyEEPROM.Value;
                if (x == null)
                {
                    return "";
                }
                if (string.Compare(x, "", false) == 0 | x.Contains(","))
                {
                    return x;
                }
                

                var solutionDir = solutionInfo.SolutionDirectory;

                // With no solution directory the EEPROM value is taken as an absolute URI; a
                // failure to parse falls through to the empty result.
                if (solutionDir == null)
                {
                    try
                    {
                        var mpabfile = new Uri(x);
                        return mpabfile.LocalPath;
                    }
                    catch (Exception ex)
                    {
                    }
                }
                else
                {
                    try
                    {
                        var file = new Uri(solutionDir, x);
                        return file.LocalPath;
                    }
                    catch (Exception ex)
                    {
                    }
                }

                return "";
            }
        }
        /// <summary>
        /// True only when the resolved name is an existing file; inline comma-separated data is not
        /// a file, so it counts as writable.
        /// </summary>
        protected bool EEPROMReadOnly
        {
            get
            {
                return File.Exists(EEPROMFilename);
            }
        }
        protected string getEEPROM()
        {
            string x;
            x = EEPROMFilename;
            if (File.Exists(x))
            {
                x = File.ReadAllText(x);
                x = x.Replace("\r\n", ",");
            }
            return x;
        }

        /// <summary>
        /// Applies the property values to the runtime state: program filename, watchdog flag,
        /// EEPROM contents and watchdog on the CPU if one exists, clock step and TMR1 frequency.
        /// Clearing myLoaded at the end makes the next loadFileIfNotLoaded reload the program.
        /// </summary>
        public void setProperties(ref IopenNorroTo p)
        {
            MPLABFilename = ptyFilename.Value;

            // Exact, case-sensitive match, so only the text ON enables the watchdog.
            mywdt = string.Compare(ptyWatchDog.Value, "ON", false) == 0;
            if (cpu != null)
            {
                cpu.EEPROM.Persist = getEEPROM();
                cpu.IsWatchDogEnabled = mywdt;
            }

            setClock(ptyClockSpeed.Value);

            // Val stops at the first non-numeric character, so 100khz gives 100 / 1000 = 0.1.
            myTMR1OSCFrequency = Conversion.Val(ptyTMR1OSC.Value) / 1000.0;

            myLoaded = false;
        }
        public int click(ref object x, ref object y)
        {
            return default;
        }
        public int stepOver()
        {
            return default;
        }
        public object getEEPROMWatcher()
        {
            return EEPROM;
        }


        /// <summary>
        /// Returns true when a program is loaded and a CPU exists. A reload runs prepareTrack on
        /// the breakpoint list with rom, then loadMPASMFile, whose result sets myloadSuccess.
        /// myLoaded is set even when the load fails, so a failed load is not retried until
        /// setProperties or a missing CPU clears it. With no CPU the result is false whatever the
        /// load did.
        /// </summary>
        private bool loadFileIfNotLoaded()
        {
            bool rc = true;

            if (cpu == null)
            {
                myLoaded = false;
            }

            if (myLoaded & myloadSuccess)
            {
                if (DateTime.Compare(myFileDetails, FileSystem.FileDateTime(MPLABFilename)) != 0)
                {
                    myLoaded = false;
                }
            }
            rc = true;

            if (!myLoaded)
            {
                rc = false;
                myloadSuccess = false;                 
                @break.prepareTrack(ref rom);

                if (loadMPASMFile(MPLABFilename))
                {
                    rc = true;
                    myloadSuccess = true;
                }

                myLoaded = true;
            }

            if (cpu == null)
            {
                myLoaded = false;
                rc = false;
            }

            return rc;
        }

        public void refreshDebugger()
        {
            myDebugForm.Refresh();
        }

        /// <summary>
        /// Resets the core and puts every remembered port value back to -1, the constructor's
        /// starting value.
        /// </summary>
        public void ResetCPU()
        {
            cpu.reset();
            previousPortA = -1;
            previousPortB = -1;
            previousPortC = -1;
            previousPortD = -1;
            previousPortE = -1;
        }
        /// <summary>
        /// Strips everything up to and including the first ], so [proj]main.asm becomes main.asm. A
        /// ] at position 0 is kept because only bracket &gt; 0 counts, and empty input comes back
        /// unchanged.
        /// </summary>
        private string createSourceName(string name)
        {
            if (string.Compare(name, "", false) == 0)
            {
                return name;
            }
            else
            {
                int bracket = name.IndexOf("]");

                if (bracket > 0)
                    name = name.Substring((bracket + 1));

                return name;
            }
        }

        /// <summary>
        /// Clears the program, then loads it from the first source that applies. A HEX file is read
        /// with the device name and the solution's licences and token, then programmed into ROM
        /// after the CPU has been stopped, reset and halted. A project, a debug-server start or a
        /// filename that is not .hex falls through to a plain reset and halt with the clock step
        /// applied. Every path returns true.
        /// </summary>
        public bool resetDevice()
        {
            // Upper-cased so the ".HEX" check ignores case; the reader gets the path as it is.
            string uppercase = MPLABFilename.ToUpper();
            string sourceFile = "";
            sourceFile = ptySource.Value;


            cpu.clearProgram();

            // A selected project takes priority over the filename; the value "MPLABX PLUGIN"
            // starts the debug server instead of attaching a project. A property never set (null)
            // is no project, as with VB's string comparison.
            if (Operators.CompareString(sourceFile, "", false) != 0)
            {
                if (string.Compare(sourceFile, "MPLABX PLUGIN", false) == 0)
                {
                    cpu.StartDebugServer();
                }
                else
                {
                    cpu.attachProject(sourceFile);
                }
            }
            else
            {
                if (uppercase.EndsWith(".HEX"))
                {
                    var reader = new MPLABFileReader();
                    cpu.StopDebugServer();
                    cpu.reset();
                    cpu.halt();

                    cpu.TimeStep = myTimeStep;
                    cpu.programROM(MPLABFileReader.ReadRemoteHEX(MPLABFilename,cpu.DeviceName,solutionInfo.Licenses,solutionInfo.Token));
                    return true;
                }
            }

            cpu.reset();
            cpu.halt();
            cpu.TimeStep = myTimeStep;
            return true;
        }

        // This is an exposed property so are calla are OBJECT Based.
        public void getSymbolList(ref object lst)
        {
            // lst must be a List of SymbolData; any other object fails the cast with an
            // InvalidCastException before listSymbols runs.
            sym.listSymbols((List<picSymbolTable.SymbolData>)lst);
        }

        /// <summary>
        /// Finds listp=, ignoring case, in the noSpace form of the line and takes the upper-cased
        /// text after those six characters. For LISTP=16F877,R=DEC, i is 1 and the length is 18, so
        /// Right keeps 18-1-5 = 12 characters, 16F877,R=DEC, and 16F877 becomes myLoadedPICCPU.
        /// Without a comma, myLoadedPICCPU keeps its earlier value. Returns whether picTypeName
        /// matches it by binary comparison, or false when listp= is absent.
        /// </summary>
        private bool getCPU(ref object line, ref object picTypeName)
        {
            bool functionReturnValue = false;
            string strData;
            int i;

            i = Strings.InStr(1, Utilities.noSpace(Conversions.ToString(line)), "listp=", Constants.vbTextCompare);
            if (i != 0)
            {
                strData = Strings.UCase(Strings.Trim(Strings.Right(Utilities.noSpace(Conversions.ToString(line)), Strings.Len(Utilities.noSpace(Conversions.ToString(line))) - i - 5)));

                if (Strings.InStr(strData, ",", Constants.vbBinaryCompare) > 0)
                {
                    myLoadedPICCPU = Strings.Left(strData, Strings.InStr(strData, ",", Constants.vbBinaryCompare) - 1);
                }

                functionReturnValue = Operators.ConditionalCompareObjectEqual(picTypeName, myLoadedPICCPU, false);
            }

            return functionReturnValue;
        }

        /// <summary>
        /// 20mhz gives 4 / 20e6 = 2e-7 s, and 100khz gives 4 / 1e5 = 4e-5 s. A value with neither
        /// suffix leaves myTimeStep as it was.
        /// </summary>
        private void setClock(string clock)
        {
            clock = clock.ToLower();
            if (clock.EndsWith("mhz"))
            {
                myTimeStep = 4.0 / (Conversion.Val(clock) * 1e6);
            }
            else if (clock.EndsWith("khz"))
            {
                myTimeStep = 4.0 / (Conversion.Val(clock) * 1e3);
            }
            else
            {
            }
        }

        /// <summary>
        /// Returns false; the mouse and key handlers further down likewise take no action in this
        /// class.
        /// </summary>
        public bool animate()
        {
            return false;
        }

        public bool draw()
        {
            return false;
        }

        /// <summary>
        /// Stops the debug server; Dipose does the same, and so does resetDevice before it programs
        /// a HEX file.
        /// </summary>
        public void ripUp()
        {
            cpu.StopDebugServer();
        }

        public void startRuntime()
        {
            return;
        }

        public object invokeMethod(string methodName, object[] args)
        {
            return null;
        }

        public void initialise()
        {
            return;
        }

        private double IOPENVBBInterface_width
        {
            get
            {
                return default;
            }
        }

        void IopenBELNONORInterface.halt()
        {
            return;
        }

        private void IOPENVBBInterface_init(string initMap)
        {
            return;
        }

        private void IOPENVBBInterface_initialiseProperties(ref IopenNorroTo p)
        {
            setProperties(ref p);
        }

        /// <summary>
        /// Reapplies all properties, then rebuilds the graphic only when the Package value differs
        /// from the last one applied. The package is taken from the DevicePackage property, which a
        /// derived class may override. It is then told about the changed properties, and the
        /// drawing is refreshed.
        /// </summary>
        void IopenBELNONORInterface.propertyChanged()
        {
            setProperties(ref properties);
            var newVal = ptyPackage.Value;
            if (string.Compare(newVal,myPackageName,false) != 0)
            {
                myPackageName = newVal;
                myDevicePackage = this.DevicePackage;
                ((IopenBELNONORInterface)this).initSVGRenderer();
            }

            if (myDevicePackage != null)
            {

                myDevicePackage.propertiesChanged(properties);


            }

            SVG.RefreshAll();

        }

        void IopenBELNONORInterface.initSVGRendererOverlay()
        {
            return;
        }

        void IopenBELNONORInterface.initSVGRenderer()
        {
            var t = "";

            myPackageName = ptyPackage.Value;

            if (!myDevicePackage.createSVG(SVG, properties, t))
            {
                var svg = myDevicePackage.getFootprintSVG(t);

                // @REF becomes DeviceName followed by the package signature, the same text later
                // passed to createGroup as the group name.
                svg = svg.Replace("@REF", DeviceName + myDevicePackage.Signature);
                svg = svg.Replace("@DEVICE", DeviceName);
                svg = svg.Replace("@SIGNATURE", myDevicePackage.Signature);


                var tempSvg = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "temp.svg");
                File.WriteAllText(tempSvg, svg);
                SVG.SetActiveGraphic(SVG.createGroup(tempSvg, DeviceName + myDevicePackage.Signature));
                File.Delete(tempSvg);
            }
            SVG.RefreshAll();

        }


        void IopenBELNONORInterface.mouseClick(int Button, float x, float y)
        {
            return;
        }

        void IopenBELNONORInterface.mouseDoubleClick(int Button, float x, float y)
        {
            return;
        }

        bool IopenBELNONORInterface.mouseDown(int Button, float x, float y)
        {
            return default;
        }

        void IopenBELNONORInterface.mouseMoved(int Button, float x, float y)
        {
            return;
        }

        void IopenBELNONORInterface.mouseUp(int Button, float x, float y)
        {
            return;
        }

        public void resumeFromHalt()
        {

            return;
        }

        /// <summary>
        /// Disposal stops the debug server and needs a non-null cpu.
        /// </summary>
        void IopenBELNONORInterface.Dipose()
        {
            cpu.StopDebugServer();
        }

        /// <summary>
        /// Reloads and resets the device through resetDevice, then sets myReset.
        /// </summary>
        void IopenBELNONORInterface.reset()
        {
            resetDevice();
            myReset = true;
        }

        private void IOPENVBBInterface_setTimeStep(double tstep)
        {
        }

        /// <summary>
        /// While MCLR is connected and low, the CPU is held: nothing executes, and 0.1 s is
        /// reported as both the elapsed time and the next change forecast. Otherwise the CPU step
        /// receives stepinfo, and this method returns 0.
        /// </summary>
        double IopenBELNONORInterface.step(double timeStep, IopenBELNONORStepInfo stepinfo)
        {
            double functionReturnValue = default;
            if (_MCLR != null)
            {
                if (_MCLR.isLow())
                {
                    stepinfo.NextChangeForecast = .1;
                    stepinfo.ActualElapsedTime = .1;
                    return .1;
                }
            }

            cpu.doStep(stepinfo);
            return functionReturnValue;
        }

        /// <summary>
        /// MCLR is checked before the CPU sweeps its pins, so a reset on release happens ahead of
        /// that sweep.
        /// </summary>
        void IopenBELNONORInterface.sweepPins(double elapsedTime)
        {
            if (_MCLR != null)
            {
                // A rising edge on MCLR, meaning release from reset, restarts the CPU.
                if (_MCLR.RisingEdge)
                {
                    ResetCPU();
                }
            }
            cpu.sweepPins(elapsedTime);


        }

        private int IOPENVBBInterface_stepSpecial(ref object jDevice, bool doubleStep)
        {
            return default;
        }
        public void changeBreakPoints(ref string filename, ref int[] breaks)
        {

        }

        #region "Dont ever change these from Labels in the mpasm file!"



        /// <summary>
        /// Writes two tab-indented instructions in decimal: value 255 for TRISB gives MOVLW 255 and
        /// then MOVWF TRISB.
        /// </summary>
        public virtual void SetTRIS(TextWriter @out, string trisPort, int value)
        {
            @out.WriteLine("\tMOVLW " + value.ToString());
            @out.WriteLine("\tMOVWF " + trisPort);
        }



        /// <summary>
        /// Defaults to bit 0 of PORTB with TRISB; the members are virtual, so a derived device can
        /// return other names.
        /// </summary>
        public virtual string INT0_PIN
        {
            get
            {
                return Conversions.ToString(0);
            }
        }

        public virtual string INT0_PORT
        {
            get
            {
                return "PORTB";
            }
        }

        public virtual string INT0_TRIS
        {
            get
            {
                return "TRISB";
            }
        }



        // Timer0
        public virtual int TOCKI_PIN
        {
            // Timer0 clock input defaults to bit 4 of PORTA with TRISA.
            get
            {
                return 4;
            }
        }
        public virtual string TOCKI_PORT
        {
            get
            {
                return "PORTA";
            }
        }
        public virtual string TOCKI_TRIS
        {
            get
            {
                return "TRISA";
            }
        }



        // UART0

        public string UART0_TXPin
        {
            // Takes only the second character of the package's TX1 name, so TX1 of C6 gives 6 and
            // a two-digit bit number keeps only its first digit.
            get
            {
                return DevicePackage.TX1.Substring(1, 1);
            }
        }

        public string UART0_RXPin
        {
            get
            {
                return DevicePackage.RX1.Substring(1, 1);
            }
        }


        /// <summary>
        /// The TRIS and PORT names both come from the first letter of RX1, so RX1 of C7 gives TRISC
        /// and PORTC; TX1 is not consulted.
        /// </summary>
        public string UART0Tris
        {

            get
            {
                string rx = DevicePackage.RX1;
                return "TRIS" + rx.Substring(0, 1);

            }
        }

        public string UART0Port
        {
            get
            {
                string rx = DevicePackage.RX1;
                return "PORT" + rx.Substring(0, 1);

            }
        }

        /// <summary>
        /// sfr maps address to register name, and sfrLookup maps name to address;
        /// decodeSpecialFunctionRegisters is the only code that fills them.
        /// </summary>
        string[] sfr;
        Dictionary<string, int> sfrLookup;
        /// <summary>
        /// Lines are ignored until the Register Files header. After it, ;-----Bank separators are
        /// skipped and any other ;--- line ends the scan. Each remaining non-comment, non-blank
        /// line, such as STATUS EQU H'0003', gives the name before the first space and the value
        /// after EQU, rewritten as &amp;H0003 so that Val reads it as hex, here 3.
        /// </summary>
        private void decodeSpecialFunctionRegisters()
        {
            string name, value;
            int addr;
            int offset=0;


            StreamReader st = Utils.getEmbeddedStream("belnonor.componentImpl.PICMICROS.P" + DeviceName + ".INC");
            sfrLookup = new Dictionary<string, int>();
            bool start = false;
            while (!st.EndOfStream)
            {
                string line = st.ReadLine();

                if (start)
                {
                    if (line.StartsWith(";-----Bank"))
                    {
                       
                        continue;
                    }  
                    if (line.StartsWith(";---"))
                        break;
                        
                    if (!(line.StartsWith(";") || string.Compare(line.Trim(),"",false)==0))
                    {
                        // A malformed line is skipped by the catch: one with no space, an address
                        // beyond 4096, or a name already in sfrLookup. For a duplicate name the
                        // sfr slot is written before Add throws, so the table shows the later name
                        // while the lookup keeps the first address.
                        try
                        {
                            name = line.Substring(0, line.IndexOf(" "));
                            value = line.Substring(line.IndexOf("EQU") + 3);
                            value = value.Replace("H'", "&H");
                            value = value.Replace("'", "");
                            addr = (int)Math.Round(Conversion.Val(value)) + offset;
                            sfr[addr] = name;
                            sfrLookup.Add(name, addr);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
                else
                {
                    // start stays false until the header line; once it is true, this branch is not
                    // reached again.
                    start = line.StartsWith(";----- Register Files -----");

                }
            }
        }
        /// <summary>
        /// Returns the live array rather than a copy, so callers see the decoder's table and can
        /// change it.
        /// </summary>
        public string[] getSpecialFunctionRegisters
        {
            get
            {
                return sfr;
            }
        }

        public virtual int BaseVariableAddress
        {
            get
            {
                return 32;
            }
        }
        public bool keyPressed(int keyCode, int ASCII)
        {
            return false;
        }
        public bool keyDown(int keyCode, int ASCII)
        {
            return false;
        }
        public bool keyUp(int keyCode, int ASCII)
        {
            return false;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IRectangle _Bounds;
        public IRectangle Bounds
        {
            get
            {
                return _Bounds;
            }
            set
            {
                _Bounds = value;
            }
        }
        public int ComponentId
        {
            get
            {
                return myComponentId;
            }
            set
            {
                myComponentId = value;
            }
        }
        public string ConfigXML
        {
            get
            {
                return "";
            }
        }
        public double CurrentTime
        {
            get
            {
                return 0;
            }
        }
        public bool Micro
        {
            get
            {
                return true;
            }
        }
        public bool DualMicro
        {
            get
            {
                return false;
            }
        }
        public int PinCount
        {
            get
            {
                return DevicePackage.pinCount;
            }
        }
        /// <summary>
        /// Always reads null, and assignments are ignored.
        /// </summary>
        public IopenVBBRTI RTI { get { return null; } set { } }

        public bool Visible
        {
            set
            {
            }
        }

        public object BELNONORComponent
        {
            get
            {
                return myBELNONORComponent;
            }
            set
            {
                myBELNONORComponent = value;
            }
        }
        private object myBELNONORComponent;
        public bool drawDirect(IGraphics g, double zoom, int orientation, int x, int y, int width, int height)
        {
            return false;
        }

        public void finalise()
        {

        }

        public bool IsPublishing
        {
            set
            {

            }
        }

        public bool IsSchematic
        {
            get
            {
                return false;
            }
        }
        #endregion

    }

}
