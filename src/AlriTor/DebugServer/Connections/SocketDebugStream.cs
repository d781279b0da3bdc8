/*
 * Serves debug traffic over local TCP. OpenConnection starts a thread that binds a loopback
 * listener and loops, posting one asynchronous accept at a time and blocking on _reset until that
 * accept completes or CloseConnection signals. Each accepted client becomes _handler and gets a
 * receive chain that forwards data to the server. WriteBytes sends asynchronously to whichever
 * client was accepted last.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.InteropServices;

namespace AlriTor.DebugServer.Connections {
    [ComVisible(true)]
    public class SocketDebugStream : DebugStream {

        private Socket _listener;
        private Socket _handler;
        private int _port;
        private ManualResetEvent _reset;

        private Thread _runner;

        public SocketDebugStream(DebugServer server, int port) 
            : base(server)  {

            _port = port;
        }

        /// <summary>
        /// Per-client receive state passed through BeginReceive; the same buffer is reused for
        /// every receive on that socket.
        /// </summary>
        public class StateObject
        {
            public Socket workSocket = null;
            public const int BufferSize = 1024;
            public byte[] buffer = new byte[BufferSize];
            public StringBuilder sb = new StringBuilder();
        }

        private void AcceptCallback(IAsyncResult ar)
        {
            try {

                // Setting the event first releases the server loop to post the next accept, so
                // another client can connect while this one is set up.
                _reset.Set();

                _listener = (Socket) ar.AsyncState;
                // _handler is overwritten with each new client, so later WriteBytes calls go to
                // the most recent connection only.
                _handler = _listener.EndAccept(ar);
                StateObject state = new StateObject();
                state.workSocket = _handler;
                _handler.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0, new AsyncCallback(ReadCallback), state);
            }
            catch (Exception) {
            }
        }

        private void ReadCallback(IAsyncResult ar) {

            try {
                String content = String.Empty;
                StateObject state = (StateObject) ar.AsyncState;
                Socket handler = state.workSocket;

                int bytesRead = handler.EndReceive(ar);

                // A zero-byte receive means the peer closed its side, so the chain is not re-armed
                // and reading for that client stops.
                if (bytesRead > 0) {

                    DataReceivedEvent(state.buffer, bytesRead);
                }
                else {
                    return;
                }

                // Re-arming only after DataReceivedEvent returns lets the shared buffer be reused,
                // since the handler has finished with the previous chunk.
                handler.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0, 
                    new AsyncCallback(ReadCallback), state);
            }
            catch (Exception) {
            }
        }

        public override void OpenConnection() {

            _runner = new Thread(new ThreadStart(SocketServerThread));
            _runner.Start();
        }

        /// <summary>
        /// Clearing IsBelnonorRunning first makes the accept loop stop once it wakes. The client socket
        /// is shut down before the listener closes. Errors during close are ignored.
        /// </summary>
        public override void CloseConnection() {

            IsBelnonorRunning = false;

            // Wakes the server thread from WaitOne so it sees the cleared flag and leaves the
            // loop.
            _reset.Set();

            if (_handler != null) {

                try {

                    _handler.Shutdown(SocketShutdown.Both);
                    _handler.Close();
                    _handler = null;
                }
                catch (Exception) {
                }
            }

            if (_listener != null) {

                try {

                    _listener.Close();
                    _listener = null;
                }
                catch (Exception) {
                }
            }
        }

        private void SocketServerThread() {

            // The event is created on the server thread, so it exists only once this thread has
            // started running.
            _reset = new ManualResetEvent(false);

            IPHostEntry ipHostInfo = Dns.Resolve(Dns.GetHostName());
            IPAddress ipAddress = ipHostInfo.AddressList[0];
            // The endpoint uses the loopback address, so only clients on the same machine can
            // connect.
            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Loopback, _port);

            _listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            _listener.Bind(localEndPoint);
            // Up to 10 pending connections may queue before being accepted.
            _listener.Listen(10);

            IsBelnonorRunning = true;

            while (IsBelnonorRunning) {

                // Resetting before BeginAccept makes WaitOne block until AcceptCallback or
                // CloseConnection sets the event again.
                _reset.Reset();

                Console.WriteLine("Waiting for a connection...");

                _listener.BeginAccept(new AsyncCallback(AcceptCallback),  _listener);

                _reset.WaitOne();
            }

            Console.WriteLine("Exited connection...");
        }

        public override void WriteBytes(byte[] buffer, int pos, int len) {

            // The send completes asynchronously in SendCallback; this method returns before the
            // bytes are on the wire.
            _handler.BeginSend(buffer, pos, len, 0, new AsyncCallback(SendCallback), _handler);
        }

        private void SendCallback(IAsyncResult ar)
        {
            try {
                Socket handler = (Socket) ar.AsyncState;
                int bytesSent = handler.EndSend(ar);

                Console.WriteLine("Sent {0} bytes to client.", bytesSent);
            }
            catch (Exception e) {

                Console.WriteLine(e.ToString());
            }
        }
    }
}
