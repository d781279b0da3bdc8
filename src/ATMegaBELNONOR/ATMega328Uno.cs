/*
 * A device simulation class, visible to COM, that passes its constructor arguments to the
 * DeviceSim base and turns a package name into the matching package object, each built from the
 * shared solution info.
 */
using com.solvaria;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;

using com.solvaria.sim;
using com.solvaria.sim.components;
using System.Windows.Forms;

using com.solvaria.openBELNONOR;
using com.solvaria.openBELNONOR.svg;
using com.solvaria.sim.components.uVM;
using com.solvaria.sim.components.uVM.footprints;

using System.Collections.Concurrent;

namespace ATMegaBELNONOR
{
	[ComVisible(true)]
	public class ATMega328Uno : DeviceSim
	{
        public ATMega328Uno(IopenBELNONORInterface parent, IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutionInfo)
                : base(parent, p, svg, solutionInfo)
        {
        }

        /// <summary>
        /// Used when there is no parent interface; the base receives null for it.
        /// </summary>
        public ATMega328Uno(IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutionInfo)
                : base(null, p, svg, solutionInfo)
        {

        }

        /// <summary>
        /// Matches the name exactly; an unknown or null name falls through to the UNO package at
        /// the end.
        /// </summary>
        public override DevicePackage CreatePackage(string package)
		{
			if (package == "ArduinoSim UNO")
			{
				return new ArduinoUNOSimPackage(_solutionInfo);
			}
			if (package == PACKAGE_DIP_28)
			{
				return new ArduinoUNOSimDIP28Package(_solutionInfo);
			}
			if (package == PACKAGE_DIP_8)
			{
				return new ArduinoUNOSimDIP8Package(_solutionInfo);
			}
			return new ArduinoUNOSimPackage(_solutionInfo);
		}
	}
}
