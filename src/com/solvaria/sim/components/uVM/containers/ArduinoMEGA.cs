/*
 * Provides a board type that keeps ArduinoStandard's behaviour and passes an ArduinoMegaEmPackage
 * built from the app to the base constructor.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.svg.events;
using com.solvaria.sim.components.uVM.footprints;

namespace com.solvaria.sim.components.uVM.containers
{
    [ComVisible(true)]
    public class ArduinoMEGA : ArduinoStandard
    {

        public ArduinoMEGA(String projectPath, IopenBELNONORExec listener, IVBBApp app) : base(projectPath, listener, app,
            new ArduinoMegaEmPackage(app))
        {
           
        }


        /// <summary>
        /// Calls the parameterless base constructor, so no path, app or package is supplied.
        /// </summary>
        public ArduinoMEGA() : base()
        {

        }

    }
}
