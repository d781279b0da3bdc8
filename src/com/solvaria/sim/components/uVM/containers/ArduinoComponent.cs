/*
 * Defines a configurable board component whose settings live in named properties that initialise
 * creates; initialise must run before the pin, EEPROM and footprint members, since they read those
 * properties. The UART pins come from the RX and TX properties and fall back to the base pins
 * while set to "NC". Pin sweeps, drawing and mouse clicks go to a registered event listener if one
 * is set, and otherwise go straight to the running user component.
 */
using System;

using com.solvaria;
using com.solvaria.interfaces;
using com.lornedex;
using com.lornedex.io;
using com.solvaria.sim.components.uVM.aptImpls;
using System.Runtime.InteropServices;
using com.solvaria.svg.events;

using com.solvaria.sim.components.uVM.footprints;

namespace com.solvaria.sim.components.uVM.containers
{
    /// <summary>
    /// Exposed to COM so COM clients can reach the class.
    /// </summary>
    [ComVisible(true)]
    public class ArduinoComponent : ArduinoStandard, IopenBELNONOREventGenerator
    {
        /// <summary>
        /// Holds a footprint graphic path; an empty value makes initSVGRenderer keep the base
        /// drawing.
        /// </summary>
        internal IopenBELNONORProperty ptyFootprintSVG;
        internal IopenBELNONORProperty ptyName, ptyAuthor, ptyVersion, ptyTX, ptyRX, ptyPinDiagram;
        /// <summary>
        /// projectPath is set by the constructor and passed to every EEPROM store that getEEPROM
        /// builds.
        /// </summary>
        internal String projectPath, projectName;
        /// <summary>
        /// Its value is handed to each EEPROM store that getEEPROM creates.
        /// </summary>
        internal IopenBELNONORProperty ptyEEPROM;


        protected internal override int RXPin
        {
            get
            {
                // "NC" means no pin has been chosen. Any other value must be a decimal integer,
                // because int.Parse throws a FormatException otherwise; for example, "3" gives pin
                // 3.
                String value = ptyRX.Value;

                if (value.Equals("NC")) return base.RXPin;

                return int.Parse(value);

            }
        }

        protected internal override int TXPin
        {
            get
            {
                // Same rule as RXPin: "NC" keeps the base TX pin, and any other value is parsed as
                // an integer.
                String value = ptyTX.Value;

                if (value.Equals("NC")) return base.TXPin;

                return int.Parse(value);

            }
        }


        public override ByteDataStore getEEPROM()
        {
            // A new store is built on each call, so calls share no instance; it reads ptyEEPROM,
            // which is null until initialise has run.
            return new EEPROMStoreImpl(ptyEEPROM, MASK_BIT_9, true, projectPath);
        }

       

        protected override  int MaxServoValue
        {
            get
            {
                // Replaces the base servo limit with a fixed 180.
                return 180;
            }
        }
        private bool initialised = false;
        private bool myOn = false;
        private String  myColor = "red";

        /// <summary>
        /// Passes null for the package, where ArduinoMEGA and ArduinoNano pass their own package
        /// objects. The path is also kept here for the EEPROM store.
        /// </summary>
        public ArduinoComponent(String projectPath, IopenBELNONORExec listener, IVBBApp app) : base(projectPath, listener, app, null)
        {
                this.projectPath = projectPath;
        }
        /// <summary>
        /// When set, events go to it by name and the user component is not called directly.
        /// </summary>
        internal IopenBELNONOREventListener listener;
        public override void sweepPins(double elapsedTime)
        {
            // The base sweep runs first so that the receiver sees updated pins; then exactly one
            // of the listener or the user component gets the elapsed time.
            base.sweepPins(elapsedTime);
            if (listener != null)
                listener.registerEvent("interruptPinChanged", elapsedTime);
            else
                if (Runnable != null)
                    (Runnable as IopenBELNONORUserComponent).sweepPins(elapsedTime);
        }

        #region IopenBELNONOREventGenerator Members

        public override bool draw()
        {
            // With a listener, drawing is only announced and false comes back. Otherwise the user
            // component's draw result is returned, or false when there is neither.
            if (listener != null)
            {
                listener.registerEvent("draw");
                return false;
            }

            else
                if (Runnable != null)
                    return (Runnable as IopenBELNONORUserComponent).draw();

            return false;
        }

        public override void mouseClicked(MouseEvent e)
        {
            // Forwards the button and position either as an event or as a direct call, never both.
            if (listener != null)
                listener.registerEvent("mouseClicked", e.Button, e.X, e.Y);
            else
                if (Runnable != null)
                    (Runnable as IopenBELNONORUserComponent).mouseClicked(e.Button,e.X,e.Y);
        }

        public virtual void registerListener(IopenBELNONOREventListener listener)
        {
            // Replaces any earlier listener; passing null restores direct calls to the user
            // component.
            this.listener = listener;
        }
        #endregion

        public override String getDeviceName()
        {
            return "ArduinoComponent";            
        }

        public override void initialise()
        {

            // Properties are added in this order. RX and TX start at "NC" so the pin getters use
            // the base pins, and the EEPROM and footprint values start empty.
            ptyName = Properties.createProperty("Name");
            ptyName.Description = "The Name of the Component";
            ptyName.Value = "MyComponent";

            Properties.add(ptyName);

            ptyAuthor = Properties.createProperty("Author");
            ptyAuthor.Description = "The Author of the Component";
            ptyAuthor.Value = "MyCompany";

            Properties.add(ptyAuthor);

            ptyVersion = Properties.createProperty("Version");
            ptyVersion.Description = "The Version of the Component";
            ptyVersion.Value = "1.0";

            Properties.add(ptyVersion);

            // ptyApplication is inherited; it lists two options, with "App" as the default.
            ptyApplication = Properties.createProperty("Java App");
            ptyApplication.Description = "Application to execute (App)";
            ptyApplication.Value = "App";
            ptyApplication.Options.AddItem("App");
            ptyApplication.Options.AddItem("Visual Studio Code");

           

            Properties.add(ptyApplication);

            ptyEEPROM = Properties.createProperty("eeprom");
            // Opens the EEPROM editor filtered to .csv files.
            ptyEEPROM.setCustomEditor("EEPROMEditor", "Comma Seperated files|*.csv");
            ptyEEPROM.Description = "implements the persistance of the eeprom between files(512)";
            ptyEEPROM.Value = "";
            Properties.add(ptyEEPROM);

            ptyFootprintSVG = Properties.createProperty("footprint");
            ptyFootprintSVG.Description = "Persistent footprint graphic of the component";
            ptyFootprintSVG.Value = "";
            Properties.add(ptyFootprintSVG);

            ptyPinDiagram = Properties.createProperty("Pin Diagram");
            ptyPinDiagram.Description = "Pin Diagram for Component (PinDiagram)";
            Properties.add(ptyPinDiagram);

            ptyRX = Properties.createProperty("RX Pin");
            ptyRX.Description = "UART RX Pin";
            ptyRX.Value = "NC";

            Properties.add(ptyRX);


            ptyTX = Properties.createProperty("TX Pin");
            ptyTX.Description = "UART TX Pin";
            ptyTX.Value = "NC";

            Properties.add(ptyTX);
        }
        public override void initSVGRenderer() // this is the render code for drawing the component on the canvas
        {
            IopenVBBSVG SVG = this.SVG;
            String pathForFootprint = ptyFootprintSVG.Value;
            // An empty path keeps the base drawing. Otherwise a group is built from the path,
            // stored in myGroup and made the active graphic.
            if (pathForFootprint.Equals(""))
                base.initSVGRenderer();
            else
            {
                myGroup = SVG.createGroup(pathForFootprint);
                SVG.SetActiveGraphic(myGroup);
            }

        }

        public override void propertyChanged()
        {
            // Every property change resets these fields to the same fixed values: filename is
            // cleared and output goes to UART rather than the terminal.
            filename = "";
            Device = "ArduinoComponent";
            myDevModeIsVisij = false;
            mySystemOutTerminal = false;
            mySystemOutUART = true;
        }

        private static String defaultConfigurationFile()
        {
            // Builds a fixed XML configuration line by line with CRLF endings; no part depends on
            // this component's properties.
            String configData = "";
            configData += "<lornedex>\r\n";
            configData += "\t<DEVICE device=\"SBC65EC\" core=\"PIC18F6627\" adc=\"All Digital\" baud=\"115200\"/>\r\n";
            configData += "\t<TARGET build=\"Release\" name=\"COM8\" boot= \"14\" terminal= \"COM23\"/>\r\n";
            configData += "\t<CLOCK crystal=\"10.00\" osc=\"HS oscillator, PLL enabled (Clock Frequency = 4 x FOSC1) (6)\" pll=\"4:1\" clock=\"40.000\"  />\r\n";
            configData += "\t<SLIP emulation=\"direct\" duplex=\"full\" packetsize=\"800\" ipaddress=\"10.1.1.7\" bootport=\"1\" cts=\"\" />\r\n";
            configData += "\t<DEBUGGER enabled=\"false\" port=\"81\" />\r\n";
            configData += "\t<UVMRUNNABLE-FILENAME></UVMRUNNABLE-FILENAME>\r\n";
            configData += "\t<CLASSPATH>ROOT-DIR;BELNONOR-LIB;</CLASSPATH>\r\n";
            configData += "\t<CLASS name=\"com.lornedex.aptLornedex.MultiServoControllerDirectImpl\">\r\n";
            configData += "\t\t<PARAM name=\"include\" value=\"true\" /> \r\n";
            configData += "\t\t<PARAM name=\"ServoSignalPins\" value=\"C7C6C5C4C3C2C1C0D7D6D5D4D3D2A0A1A2A3A4A5A6A7\" />\r\n";
            configData += "\t</CLASS>\r\n";
            configData += "</lornedex>";
            return configData;
        }
    }
}
