/*
 * V18OBoard variant built on DUOPackage, with its own device file name, second serial port on pins
 * 4 (RX) and 3 (TX), and its own property set. Its initialise replaces the inherited one instead
 * of extending it: it creates a name property, the Java and AVR application properties and the
 * nets switch. Because the base method is not called, the EEPROM properties are never created, and
 * getEEPROM returns the default store.
 */
namespace com.solvaria.sim.components.uVM.containers
{
	using System.Runtime.InteropServices;
	using interfaces;
	using aptImpls;
	using System.Windows.Forms;
	using com.solvaria.sim.components.shields;
	using com.solvaria.interfaces;
	using com.solvaria.sim.components.uVM.footprints;
    using com.solvaria.openBELNONOR.svg;

	[ComVisibleAttribute(true)]
    public class BelnonorDUO : V18OBoard
	{		
        public BelnonorDUO(string projectPath, IopenBELNONORExec listener, IVBBApp app)
            : base(projectPath, listener, app, new DUOPackage(app))
	    {

        }

        /// <summary>
        /// base.initialise is not called, so ptyEEPROM_AVR stays null here and getEEPROM falls back
        /// to a default EEPROMStoreImpl.
        /// </summary>
        public override void initialise()
        {

            _DeviceName = Properties.createProperty("Name");
            _DeviceName.Description = "Named Device for Programmer selection";
            _DeviceName.Value = "BelnonorDUO";
            Properties.add(_DeviceName);
            ptyApplication = Properties.createProperty("Java App");
            ptyApplication.Description = "Application to execute (App)";
            ptyApplication.Value = "App";
            Properties.add(ptyApplication);
            _CoprocessorFirmware = Properties.createProperty("AVR App");
            _CoprocessorFirmware.Description = "Coprocessor firmware AVR Binary (sketch)";
            _CoprocessorFirmware.Value = "none";
            Properties.add(_CoprocessorFirmware);

            // This replaces the earlier "App" value, so the default Java app becomes the second of
            // the two options.
            ptyApplication.Value = "Visual Studio Code";
            ptyApplication.Options.AddItem("App");
            ptyApplication.Options.AddItem("Visual Studio Code");
            Properties.add(ptyApplication);
            ptyAutoNets = Properties.createProperty("Nets");
                ptyAutoNets.Description = "Are pin nets automatically assigned";
                ptyAutoNets.Value = "ON";
                ptyAutoNets.Options.AddItem("ON");
                ptyAutoNets.Options.AddItem("OFF");
                Properties.add(ptyAutoNets);
        }

        public override string getDeviceName()
		{
			return "BelnonorDUO.XML";
		}


		protected internal override int RX1Pin 
		{
            get { return 4; }
		}

		protected internal override int TX1Pin 
		{
            get { return 3; }
		}

        public override bool Micro
        {
            get { return _coprocessorRunning; }
        }

        public override bool DualMicro
        {
            get { return true; }
        }
		
    }
}
