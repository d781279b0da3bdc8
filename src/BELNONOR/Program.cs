using System;
using System.Windows.Forms;

namespace BELNONOR
{
	/// <summary>
	/// The program's start: the application, then its main window and the message loop.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// The application's constructor already makes its toolkit and perspective; both look
			// the application up through BELNONORCore.BELNONORApp only once it is set here.
			BELNONORApplication app = new BELNONORApplication();
			BELNONORCore.BELNONORApp = app;
			// Registers this computer as the licence provider (its token goes with every service
			// call) and asks the licence server for its features.
			LicensingA.Activate();
			app.ShowMain();
			Application.Run(app.MainForm);
		}
	}
}
