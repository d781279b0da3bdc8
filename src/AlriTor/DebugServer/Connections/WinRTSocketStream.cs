/*
 * Empty COM-visible class that has only a parameterless constructor.
 */
using System.Net.Sockets;

using System.Runtime.InteropServices;

namespace AlriTor.DebugServer.Connections {
    [ComVisible(true)]
    public class WinRTSocketStream {
        public WinRTSocketStream() {
        }
    }
}
