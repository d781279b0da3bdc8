/*
 * Presents a simulated serial port as an ISerialConnection, so the debug server can talk to it as
 * it would to real hardware. Open, Close and the port settings do nothing, and IsOpen reports
 * true. Writes go into the port's InputStream and reads come from its OutputStream. ReadLine waits
 * for the port to raise a serialEvent, which sets the shared _received flag, before reading.
 */
using System.IO;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using com.lornedex.apt;
using com.solvaria;
using com.solvaria.interfaces;

namespace AlriTor.DebugServer.Connections {
    [ComVisible(true)]
    public class VirtualSerialPortConnection : ISerialConnection, SerialPortListener  {

        private System.IO.Ports.SerialPort _rpcConnection;
        private string _comm;
        private string _baud;
        private com.lornedex.apt.SerialPort _serialPort;
        private Stream _output;
        private Stream _input;
        private com.lornedex.apt.Time _time;
        private bool _received;

        public VirtualSerialPortConnection(com.lornedex.apt.SerialPort serialPort, com.lornedex.apt.Time t) {

            _serialPort = serialPort;
            _output = _serialPort.OutputStream;
            _input = _serialPort.InputStream;

            _time = t;

            // Registering as a listener is what lets serialEvent set _received, which ReadLine
            // depends on.
            serialPort.addListener(this);
        }

        public bool IsOpen {

            get {

                return true;
            }
        }

        bool ISerialConnection.Open() {

            return true;
        }

        public void Close() {
        }

        public void Write(byte[] buffer, int offset, int len) {

            // Bytes written here go into the simulated port's input side, so the simulated device
            // receives what the debugger sends.
            _input.Write(buffer, offset, len);
        }

        string ISerialConnection.PortName {

            set {
            }
        }

        int ISerialConnection.BaudRate {

            set {
            }
        }

        int ISerialConnection.ServerPort {

            set {
            }
        }

        int ISerialConnection.BytesToRead {

            get {

                // The count is the bytes between the stream's position and its end, such as 10
                // when Length is 30 and Position is 20.
                return (int)(_output.Length - _output.Position);
            }
        }

        int ISerialConnection.ReadByte() {

            return _output.ReadByte();
        }

        public bool CloseRequested {

            get {

                return false;
            }
        }

        public int ReadLine(byte[] buffer, int timeoutMs) {

            // Clearing the flag first means only an event arriving after this call ends the wait.
            _received = false;

            while (!_received) {

                // Each pass waits through _time in 100 ms steps, and a false result ends the wait
                // with a return of 0.
                if (_time.waitForTimeOut(100) == false) {

                    return 0;
                }
            }

            // Returns however many bytes the read delivers, up to buffer.Length, without looking
            // for a line terminator.
            return _output.Read(buffer, 0, buffer.Length);
        }

        public void serialEvent(com.lornedex.apt.SerialPortEvent ev) {

            lock(_serialPort) {

                _received = true;
            }
        }
    }
}
