/*
 * Supplies device simulations for an ATMega328 and an ATtiny85. Each passes null as its base
 * class's first argument and answers CreatePackage with one fixed package type built from the
 * stored solution info. A separate package class loads an embedded XML resource, turns its text
 * into an SVG group and makes that group the active graphic.
 */
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.svg;
using com.solvaria.sim.components.uVM.footprints;
using System.Runtime.InteropServices;

namespace ATMegaBELNONOR
{
    class ArduinoUNOPackage
    {
          public string PackageName { get { return "ArduinoSim Uno"; } }
          public int PinCount { get { return 30; } }

          public void CreateGraphic(IVBBApp appInfo, IopenVBBSVG svg)
          {
              var p = System.Reflection.Assembly.GetExecutingAssembly();
              // If no resource has this exact name, the stream is null and the StreamReader
              // constructor throws.
              var s = p.GetManifestResourceStream("ATMegaBELNONOR.ArduinoUNO.XML");
              var sr = new System.IO.StreamReader(s);
              var txt = sr.ReadToEnd();
              svg.SetActiveGraphic(svg.createGroup(txt));
          }
          int[] map = new int[] {
                    2,3,4,5,6,11,12,13,14,15, 16,17,18,19,23, 24,25,26,27,28, 
                    0,0,0,0,-1,0,-1,-1,-2
          };
    }

    [ComVisible(true)]
    public class ATMega328 : DeviceSim
    {
        public ATMega328(IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutionInfo)
            : base(null, p, svg, solutionInfo)
        {
        }
        /// <summary>
        /// The package name is not consulted, and every call builds a new DIP28 package.
        /// </summary>
        public override DevicePackage CreatePackage(string package)
        {
            return new ArduinoUNOSimDIP28Package(_solutionInfo);
        }

    }
    [ComVisible(true)]
    public class ATtiny85 : DeviceSim
    {
        public ATtiny85(IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutionInfo)
            : base(null, p, svg, solutionInfo)
        {
        }
        /// <summary>
        /// The package argument is ignored and the 8-pin DIP package is always returned.
        /// </summary>
        public override DevicePackage CreatePackage(string package)
        {
            return new ArduinoUNOSimDIP8Package(_solutionInfo);
        }
    }
}
