/*
 * Implements IDebugController with empty methods, so every step, run, pause, quit and restart
 * request on this controller returns immediately without doing anything.
 */
using System.Windows.Forms;
using System.IO.Ports;

using com.solvaria;
using com.solvaria.interfaces;

using AlriTor.DebugServer.Connections;

using System.Runtime.InteropServices;
using com.lornedex.apt;

namespace AlriTor.DebugServer {
    [ComVisible(true)]
    public class RemoteDebugController : IDebugController {

        public void stepInto() {
        }

        public void stepOver() {
        }

        public void stepOut() {
        }

        public void run() {
        }

        public void pause() {
        }

        public void quit() {
        }

        public void restart() {
        }
    }
}
