/*
 * Lists fixed component library names and reads a library's XML file, named lib_ plus the library
 * name plus .xml, through the platform toolkit to fetch all its COMPONENT nodes or one by name.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.common
{
	[ComVisible(true)]
	public class PinDef
	{
		public static string[] Libraries()
		{
			return new String[]{"74XX", "ADC and DAC", "Analog", "CMOS4000",
				"Drivers and level shifters", "Operational amplifiers",
				"Optoelectronics", "Serial RAM EEPROM and clocks"};
		}


		public static IopenBELNONORXmlNodeList Library(IPlatformToolkit platform, string library)
		{
			IopenBELNONORXmlDocument doc = platform.CreateXmlDocument("lib_" + library + ".xml");
			// The // path matches COMPONENT elements at any depth.
			return doc.SelectNodes("//COMPONENT");
		}

		public static ComponentDef Component(IPlatformToolkit platform, string library, string name)
		{
			IopenBELNONORXmlDocument doc = platform.CreateXmlDocument("lib_" + library + ".xml");
			IopenBELNONORXmlNode node = doc.SelectSingleNode("//COMPONENT[@name='" + name + "']");
			return new ComponentDef(node);
		}
    }
}
