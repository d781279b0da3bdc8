/*
 * Abstract base for debug transports. Subclasses implement open, close and write, and pass every
 * received chunk to DataReceivedEvent, which forwards it to the owning DebugServer.
 * IsBelnonorRunning is the stop flag that subclass loops poll and CloseConnection clears.
 */
using System.Runtime.InteropServices;

namespace AlriTor.DebugServer.Connections {
    [ComVisible(true)]
    public abstract class DebugStream {
       
        private DebugServer _debugServer;
        private bool _BELNONORRunning;

        public abstract void OpenConnection();
        public abstract void CloseConnection();
        public abstract void WriteBytes(byte[] buffer, int pos, int len);
        

        public DebugStream(DebugServer debugServer) {

            _debugServer = debugServer;
        }

        public DebugServer DebugServer {

            get {

                return _debugServer;
            }
        }

      
        /// <summary>
        /// Only the first len bytes of data count, because subclasses pass a reused buffer that is
        /// larger than the chunk.
        /// </summary>
        public void DataReceivedEvent(byte[] data, int len) {

            _debugServer.DataReceivedEvent(data, len);
        }

       
        public bool IsBelnonorRunning {
            get {

                return _BELNONORRunning;
            }
            set {

                _BELNONORRunning = value;
            }
        }
    }
}
