/*
 * Wraps a hardware serial port for the debug server. The port name and baud are kept as text until
 * ISerialConnection.Open builds and opens the SerialPort. Until then, the members that touch the
 * port have nothing to use. Reads go through the port's own byte buffer, either one byte at a time
 * or line by line with ReadLine.
 */
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using com.solvaria;
using com.solvaria.interfaces;

using System.Diagnostics;
using System;

namespace AlriTor.DebugServer.Connections
{
    [ComVisible(true)]
    public class SerialPortConnection : ISerialConnection {

        private SerialPort _rpcConnection;
        private string _comm;
        private string _baud;

        public SerialPortConnection(string commPort, string baud) {

            _comm = commPort;
            _baud = baud;
        }

        public bool IsOpen {

            get {

                // _rpcConnection exists only after Open has run, so read this only after a
                // successful Open.
                return _rpcConnection.IsOpen;
            }
        }

        /// <summary>
        /// Returns false when the port name or baud text is invalid or the port cannot open,
        /// and true when the port opened.
        /// </summary>
        bool ISerialConnection.Open() {
    
            try {

                _rpcConnection = new SerialPort();
                _rpcConnection.PortName = _comm;
                // The baud text is parsed here, so a non-numeric value such as "abc" throws and
                // the catch below turns it into a false return.
                _rpcConnection.BaudRate = int.Parse(_baud);
                                     
                _rpcConnection.Open();
            }
            catch (Exception) {

                return false;

         
            }

            return true;
        }

        public void Close() {

            _rpcConnection.Close();
        }

        public void Write(byte [] buffer, int offset, int len) {

            _rpcConnection.Write(buffer, offset, len);
        }

        string ISerialConnection.PortName {

            set {

                _comm = value;
            }
        }

        int ISerialConnection.BaudRate {

            set {

                // The value is stored as text and only takes effect the next time Open parses it.
                _baud = value.ToString();
            }
        }

        int ISerialConnection.ServerPort {

            // The value is discarded; a serial port has no server port.
            set {
            }
        }

        int ISerialConnection.BytesToRead {

            get {

                return _rpcConnection.BytesToRead;
            }
        }

        int ISerialConnection.ReadByte() {

            return _rpcConnection.ReadByte();
        }

        public bool CloseRequested {

            get {

                return false;
            }
        }

        public int ReadLine(byte [] buffer, int timeoutMs) {

            // i counts the bytes stored so far; for incoming bytes 'o','k','\n' it stores 'o' and
            // 'k' and returns 2, leaving the newline out.
            int i = 0;

            Stopwatch watch = Stopwatch.StartNew();

            // The wait is bounded by 100000 ms of wall time; once that passes without a newline
            // the method returns -1.
            while (watch.ElapsedMilliseconds < 100000) {

                if (_rpcConnection.BytesToRead > 0) {

                    int t = _rpcConnection.ReadByte();

                    // ReadByte returns -1 at end of stream, and such a value is neither stored nor
                    // counted.
                    if (t != -1) {

                        if (t == '\n') {

                            return i;
                        }

                        buffer[i++] = (byte) t;
                    }
                } else {

                    // Sleeping 1 ms while no bytes are buffered keeps the loop from spinning at
                    // full CPU.
                    Thread.Sleep(1);

                    continue;
                }
            }

            return -1;
        }
    }
}
