/*
 * Defines a perspective whose name, file-browser bitmap, watermark, tree icon, working directory
 * and skin document are fixed constants passed to the BELNONORPerspective base. The parameterised
 * constructor forwards its arguments unchanged, except that it turns the robot flag into text.
 */
using BELNONOR.Core;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace BELNONOR
{
	public class BELNONORExpressPerspective : BELNONORPerspective
	{
		private const string PERSPECTIVE_NAME = "BELNONOR - Rapid Prototyping System";
		private const string DEFAULT_WORKING_DIRECTORY = "My BELNONOR Projects";

         
		public BELNONORExpressPerspective(string name, string solnBMp, string watermark, string treeIcon, bool defaultRobot, string defaultWorkingDirectory, string skinDocument, int viewCount) : base(name, solnBMp, watermark, treeIcon, Conversions.ToString(defaultRobot), defaultWorkingDirectory, skinDocument, viewCount)
		{
		}

		/// <summary>
		/// Passes null where the other constructor passes the robot flag as text, and sets the view
		/// count to one.
		/// </summary>
		public BELNONORExpressPerspective() : base(PERSPECTIVE_NAME, "BELNONOR.FileBrowser_BELNONOR_NET.bmp", "BELNONOR.BELNONOR.WATERMARK.GIF", "BELNONOR.BELNONOR24x24.bmp", null, DEFAULT_WORKING_DIRECTORY, "BELNONORExpress.xml", 1)
		{
		}

		public static void InitialiseRegistry()
		{
		}


	} //BELNONORExpressPerspective
}
