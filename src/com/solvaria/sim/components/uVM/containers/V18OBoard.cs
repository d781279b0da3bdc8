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

	/// <summary>
	/// Board variant whose extra property is exposed as AppId.
	/// </summary>
	[ComVisibleAttribute(true)]
    public class V18OBoard : ArduinoStandard
	{		
		//Registered properties
        protected IopenBELNONORProperty ptyWelviNex;

        public V18OBoard(string projectPath, IopenBELNONORExec listener, IVBBApp app, PackagePinout package)
            : base(projectPath, listener, app, package)
	    {


        }

		public V18OBoard()
		{
		}

        public override string getDeviceName()
        {
            return "V18'O.XML";
        }

        /// <summary>
        /// ptyWelviNex is never created in this class, so reading or writing AppId needs a
        /// subclass or caller to set it first.
        /// </summary>
        public string AppId
        {
            get
            {
                return ptyWelviNex.Value;
            }
            set
            {
                ptyWelviNex.Value = value;
            }
        }
    }
}
