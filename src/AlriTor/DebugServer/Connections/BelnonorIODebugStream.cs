/*
 * Carries debug traffic over a HID device. OpenConnection flushes the device and starts a thread
 * that polls it and hands any bytes read to the owning server. WriteBytes sends data from the
 * caller's thread. The inherited running flag is the only stop signal, so CloseConnection just
 * clears it.
 */
using System.Net.Sockets;
using System.Threading;
using System.Runtime.InteropServices;
using USB.LornedexIO;

namespace AlriTor.DebugServer.Connections {
    [ComVisible(true)]
    public class BelnonorIODebugStream : DebugStream {

        private BelnonorIODevice _device;
        private BelnonorHID _hid;

        private Thread _runner;

        public BelnonorIODebugStream(DebugServer server, BelnonorIODevice device)
            : base(server) {

            _device = device;
            _hid = device.BelnonorHID;
        }

        public override void OpenConnection() {

            // Flushing before the reader starts discards input left over from before the
            // connection opened.
            _hid.Flush();

            _runner = new Thread(new ThreadStart(SocketServerThread));
            _runner.Start();
        }

        public override void CloseConnection() {

            IsBelnonorRunning = false;
        }

        private void SocketServerThread() {

            byte[] arr = new byte[1000];

            IsBelnonorRunning = true;

            while (IsBelnonorRunning) {

                // Poll and Write lock the same device object, so a write from another thread never
                // overlaps a poll.
                lock(_hid) {

                _hid.Poll();
                }

                // One 1000-byte array is reused on every pass, so DataReceivedEvent must consume
                // the bytes before the next read overwrites them.
                int count = _hid.ReadBytes(arr, 0, 1000);

                if (count > 0) {

                    DataReceivedEvent(arr, count);
                }
            }
        }

        public override void WriteBytes(byte[] buffer, int pos, int len) {

            lock (_hid) {

                _hid.Write(buffer, pos, len);
            }
        }
    }
}
