/*
 * ArduinoStandard variant for a board drawn with a configurable PCB. It adds a column-count
 * property (10 to 100, default 30) and a red-rail connection property (5V, 3V3 or Vin).
 * propertyChanged compares both values with the last ones it saw and rebuilds the SVG renderer
 * when either differs. The constructor passes a null package, so the default package is used.
 */
namespace com.solvaria.sim.components.uVM.containers
{
	using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using interfaces;
    using aptImpls;
   
	using com.solvaria.sim.components.shields;
	using com.solvaria.interfaces;
	using com.solvaria.sim.components.uVM.footprints;
    using com.solvaria.openBELNONOR.svg;

    [ComVisible(true)]
    public class VZ_Nano : ArduinoStandard
	{		
		//Registered properties
        protected IopenBELNONORProperty ptyCols,  ptyRedRail;

#region tidy up for SVG GEN replace files
        /// <summary>
        /// The last values drawn; both start null, so the first propertyChanged after initialise
        /// always rebuilds the renderer.
        /// </summary>
        string cols;
        string tie;
        #endregion 


        public override void initialise()
        {
            // The base runs first so ptyApplication exists before its default is changed to
            // "Sketch".
            base.initialise();
            ptyApplication.Value = "Sketch";



            ptyCols = Properties.createProperty("Columns");
            ptyCols.Description = "The number of Columns in the PCB. ";
            ptyCols.Options.AddItem("10");
            ptyCols.Options.AddItem("20");
            ptyCols.Options.AddItem("30");
            ptyCols.Options.AddItem("40");
            ptyCols.Options.AddItem("50");
            ptyCols.Options.AddItem("60");
            ptyCols.Options.AddItem("70");
            ptyCols.Options.AddItem("80");
            ptyCols.Options.AddItem("90");
            ptyCols.Options.AddItem("100");
            ptyCols.Value = "30";
            Properties.add(ptyCols);

            ptyRedRail = Properties.createProperty("Red Bus");
            ptyRedRail.Description = "Red Rail connection";
            ptyRedRail.Value = "5V";
            ptyRedRail.Options.AddItem("5V");
            ptyRedRail.Options.AddItem("3V3");
            ptyRedRail.Options.AddItem("Vin");
            Properties.add(ptyRedRail);
        }

        public override void propertyChanged()
        {
            base.propertyChanged();
            // Before initialise runs, both properties are null and only the base handling applies.
            if ((ptyCols) != null && (ptyRedRail != null))
            {
                if ((ptyCols.Value != cols) || ptyRedRail.Value != tie)
                {
                    cols = ptyCols.Value;
                    tie = ptyRedRail.Value;
                    initSVGRenderer();
                }
            }
        }

        public VZ_Nano(string projectPath, IopenBELNONORExec listener, IVBBApp app)
            :base(projectPath,listener,app,null)
	    {
		}

		public override string getDeviceName()
        {
			return "VZ-NANO.XML";
		}
    }
}
