using com.solvaria.interfaces;

namespace BELNONOR
{
	/// <summary>
	/// The breadboard simulator's perspective: its skin (toolbox libraries and sheet types), its
	/// working folder and three views.
	/// </summary>
	public class SolvaRiaPerspective : BELNONORPerspective
	{
		private const string PERSPECTIVE_NAME = "SolvaRia";
		private const string DEFAULT_WORKING_DIRECTORY = "My BELNONOR Projects";

		public SolvaRiaPerspective(IPlatformToolkit toolkit) : base(PERSPECTIVE_NAME, "FileBrowser_BELNONOR.bmp", "WATERMARK.GIF", "BELNONOR24x24.bmp", null, DEFAULT_WORKING_DIRECTORY, "SolvaRia.xml", 3)
		{
		}
	}
}
