/*
 * Models a PIC16F628A using settings read from an XML resource embedded in the assembly. init
 * loads that resource, picks the CORE element that matches the device name, reads the RAM, ROM and
 * EEPROM sizes and the interrupt controller kind, then builds the ROM and a CPU16FCORE core.
 * getMemoryMap is called during that construction and reads the MEMORYMAP entries from the same
 * loaded document. wirePins does nothing during static analysis; otherwise it wires the 18-pin DIP
 * package and picks a standard or extended interrupt controller. It then registers both ports, the
 * EUSART (also set as the CPU's standard output), Timer0 and the EEPROM module, hooks pin
 * listeners and resets the device.
 */
using belnonor.componentImpl.PICMICROS.core;
using belnonor.componentImpl.PICMICROS.interruptControl;
using belnonor.componentImpl.PICMICROS.peripherals.PIC16F;
using System;
using System.Xml;
using System.IO;
using System.Reflection;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using com.solvaria.interfaces;


namespace belnonor.componentImpl.PICMICROS
{
    class PIC16F628A : DeviceFamilyPIC16Midrange
    {
        #region Registers
        /// <summary>
        /// These register names are resolved to addresses through the indexer in
        /// AddEEPROMPeripheral.
        /// </summary>
        private const string EEDATA = "EEDATA";
        private const string EEADR	= "EEADR";
        private const string EECON1	= "EECON1";
        private const string EECON2 = "EECON2";
        #endregion


        #region Fields

        /// <summary>
        /// Kept after init because getMemoryMap reads the MEMORYMAP nodes from it.
        /// </summary>
        XmlDocument doc;

        private int ptyRamSize;
        private int ptyRomSize;
        private int ptyEPROMSize;
        private string ptyName;

        /// <summary>
        /// True only when the InterruptController attribute is exactly "Extended"; the comparison
        /// is case-sensitive.
        /// </summary>
        private bool ptyExtendedPeripheralController;

        #endregion

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PIC16F628A() : base()
        {
            init("DIP16F62X.xml", "16F628A");
        }

        public PIC16F628A(IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutionInfo)
            : base(p,svg,solutionInfo)
        {
            init("DIP16F62X.xml", "16F628A");
        }

        public override void populatePackage(IopenBELNONORProperty p)
        {
            p.Options.AddItem("DIP");
            p.Value = "DIP";
        }

        private void init(string xml, string name)
        {
            myIs18FDevice = false;
            ptyName = name;

            // The resource name is the fixed namespace prefix plus the file name, so the XML must
            // be embedded under exactly that name.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("belnonor." + "componentImpl.PICMICROS." + xml);
            doc = new XmlDocument();
            doc.Load(stream);

            // When no CORE element matches, SelectSingleNode returns null and the attribute reads
            // below fail.
            XmlNode n = doc.SelectSingleNode("//DEVICE/CORE[@name='" + name + "']");
            // The ram, rom, eeprom and InterruptController attributes must all be present, because
            // each GetNamedItem result is dereferenced.
            ptyRamSize = Conversions.ToInteger(n.Attributes.GetNamedItem("ram").Value);
            ptyRomSize = Conversions.ToInteger(n.Attributes.GetNamedItem("rom").Value);
            ptyEPROMSize = Conversions.ToInteger(n.Attributes.GetNamedItem("eeprom").Value);
            ptyExtendedPeripheralController = n.Attributes.GetNamedItem("InterruptController").Value == "Extended";

            rom = new picROM(ptyRomSize, 16383);
            // getMemoryMap runs here, after doc is loaded, because it reads from doc.
            cpu = new CPU16FCORE(this, ptyRomSize, ptyRamSize, rom, ptyEPROMSize, getMemoryMap());
        }

        protected virtual int[] getMemoryMap()
        {
            // Available address Space
            int[] RegMap = RegMapcreateUnityMap(1024);

            // Unimplemented address space
            foreach (XmlNode n in doc.SelectNodes("//DEVICE/MEMORYMAP/UNIMPLEMENTED"))
            {
                // Rewriting "0x" as "&H" lets VB Val parse hex, for example "0x20" becomes "&H20",
                // which gives 32.0 and rounds to 32; decimal text passes through unchanged.
                int from = (int)Math.Round(Conversion.Val(n.Attributes.GetNamedItem("from").Value.Replace("0x", "&H")));
                int to = (int)Math.Round(Conversion.Val(n.Attributes.GetNamedItem("to").Value.Replace("0x", "&H")));
                // Every UNIMPLEMENTED range is applied before any MAP range.
                RegMapFillUnimplemented(RegMap, from, to);
            }

            foreach (XmlNode n in doc.SelectNodes("//DEVICE/MEMORYMAP/MAP"))
            {
                int from = (int)Math.Round(Conversion.Val(n.Attributes.GetNamedItem("from").Value.Replace("0x", "&H")));
                int to = (int)Math.Round(Conversion.Val(n.Attributes.GetNamedItem("to").Value.Replace("0x", "&H")));
                int implementedAt = (int)Math.Round(Conversion.Val(n.Attributes.GetNamedItem("implemented").Value.Replace("0x", "&H")));
                RegMapFillMapped(RegMap, from, to, implementedAt);
            }
            // The map spans 1024 addresses, whatever RAM size the XML gives.
            return RegMap;
        }
        #endregion



        public override int EEPROMSize
        {
            get
            {
                return this.ptyEPROMSize;
            }
        }

        /// <summary>
        /// The EEPROM interrupt enable bit lives in PIE1 here, whereas the 16F84A uses INTCON.
        /// </summary>
        protected override string EEIE_SFR()
        {
            return "PIE1";
        }

        protected override string EEIF_SFR()
        {
            return "PIR1";
        }

        /// <summary>
        /// This differs from the resource that init reads the core settings from.
        /// </summary>
        public override string getStandardDefinition()
        {
            return "DIP16FE.xml";
        }
        
        public override DevicePackage CreateDevicePackage
        {
            get
            {
                // Builds an 18-pin DIP package.
                return new BreadboardDIP(DeviceName, 18, 3, getStandardDefinition());
            }
        }

        public override string DeviceName
        {
            get
            {
                return "16F628A";
            }
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // Is it call from simulator by analisis only? if so end there.
            if (errors.IsStaticAnalysis)
                return;

            // Set package, not all packages have same number of pins, this assign references
            // to specific pins
            DevicePackage.wirePins(this, portInterface, errors);

            // Initialize interrupt controller
            InterruptController intcon;
            // The extended controller is given its special function register addresses resolved
            // through SFRAddresses.
            if (ptyExtendedPeripheralController)
            {
                intcon = new PIC16ExtendedInterruptController(SFRAddresses(PIC16ExtendedInterruptController.SpecialFunctionRegisters()));
            }
            else
            {
                intcon = new PIC16StandardInterruptController();
            }

            // Locate INTCON register, Address is always 0x0B
            BindINTCON(intcon);
            // Registered only after BindINTCON has located INTCON for it.
            cpu.registerSFR(intcon);
            cpu.Debugger = portInterface.Debugger;
            cpu.registerSFR(new Port(this, this.DevicePackage.PORTA, 5, 0x85, 0x05));
            // Kept in a variable because the EUSART needs the PORTB port for transmitting.
            var txPort = new Port(this, this.DevicePackage.PORTB, 6, 0x86, 0x06);
            cpu.registerSFR(txPort);

            // Add Peripherals modules
            AddUart0(intcon, txPort);

            AddTimer0Peripheral(intcon);

            AddEEPROMPeripheral(intcon);

            DevicePackage.registerChangeListeners(cpu);
            resetDevice();
        }

        private void AddUart0(InterruptController intcon, Port txPort)
        {
            int[] regSetUART = SFRAddresses(EUSART.SpecialFunctionRegisters());
            // The EUSART takes PORTB pin 1 by reference and the receive and transmit interrupt
            // bits from the chosen controller.
            var uart = new EUSART(regSetUART, this, txPort, 2, ref this.DevicePackage.PORTB[1],
                (InterruptBit)intcon.RC1Interrupt, (InterruptBit)intcon.TX1Interrupt);
            // The UART also serves as the CPU's standard output.
            cpu.setStdOutPeripheral(uart);
            cpu.registerSFR(uart);
        }

        private void AddTimer0Peripheral(InterruptController intcon)
        {
            cpu.registerSFR(new Timer0Module(this, 
                myTimeStep, 
                this.DevicePackage.PORTA[4], 
                (InterruptBit)intcon.Timer0Interrupt,
                null));
        }

        private void AddEEPROMPeripheral(InterruptController intcon)
        {
            // The order is EECON1, EECON2, EEDATA, EEADR, the same order the 16F84A passes its
            // literal addresses in.
            int[] eeregs = new int[] { this[EECON1], this[EECON2], this[EEDATA], this[EEADR] };
            cpu.registerSFR(new EEPROM_16F84(this,((CPU16FCORE)cpu).EEPROM, (InterruptBit)intcon.EEPROMInterrupt, eeregs));
        }


        /// <summary>
        /// wirePins adds the EEPROM module whatever this value is.
        /// </summary>
        public override bool supportsEEPROM 
        { 
            get 
            {
                return ptyEPROMSize > 0;
            } 
        }

        public override bool supportsADC
        {
            get
            {
                return false;
            }
        }


        
    }
}
