/*
 * V18OBoard variant that changes only the device file name and moves the second serial port to
 * pins 4 (RX) and 3 (TX); it passes a null package, so ArduinoStandard falls back to its default
 * package.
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
    public class AlriTor_RXTX : V18OBoard
	{		
        public AlriTor_RXTX(string projectPath, IopenBELNONORExec listener, IVBBApp app)
            : base(projectPath, listener, app, null)
	    {
        }

        public override string getDeviceName()
		{
			return "ALRITOR-RXTX.XML";
		}


		protected internal override int RX1Pin 
		{
            get { return 4; }
		}

		protected internal override int TX1Pin 
		{
            get { return 3; }
		}
		
    }

}
