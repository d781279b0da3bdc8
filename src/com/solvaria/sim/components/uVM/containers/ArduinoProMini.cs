/*
 * Provides a board type built on ArduinoStandard. It passes null in place of a package object, as
 * ArduinoComponent does, and reports its own device name.
 */
using System;
using com.solvaria.interfaces;
using com.solvaria.sim.components.uVM.footprints;
using System.Runtime.InteropServices;
using com.solvaria.svg.events;
namespace com.solvaria.sim.components.uVM.containers
{
    [ComVisible(true)]
    public class ArduinoProMini : ArduinoStandard
    {
        public ArduinoProMini(String projectPath, com.solvaria.interfaces.IopenBELNONORExec listener, IVBBApp app)
            : base(projectPath, listener, app, null)
        {
           
        }


        public override String getDeviceName()
        {
            // The returned name ends in .XML, as the Nano's does.
            return "ArduinoMINI.XML";
        }

    }
}
