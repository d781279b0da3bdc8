/*
 * Provides a board type built on ArduinoStandard. It passes an ArduinoNanoEmPackage built from the
 * app to the base constructor and reports its own device name.
 */
using System;
using com.solvaria.interfaces;
using com.solvaria.sim.components.uVM.footprints;
using com.solvaria.svg.events;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.uVM.containers
{
    [ComVisible(true)]
    public class ArduinoNano : ArduinoStandard
    {
        public ArduinoNano(String projectPath, IopenBELNONORExec listener, IVBBApp app) : base(projectPath, listener, app,
            new ArduinoNanoEmPackage(app))
        {
                                      
        }

        public override String getDeviceName()
        {
            // The returned name ends in .XML, unlike the plain name that ArduinoComponent returns.
            return "ArduinoNANO.XML";
        }
    }
}
