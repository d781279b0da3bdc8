/*
 * Bridges a simulated UART on a pair of voltage pins to a serial-port style interface. The UART
 * object decodes bytes from the pins and hands each one to dataArrived, which queues it and raises
 * DataReceived. Consumers then check BytesToRead and pull bytes with ReadByte. Outgoing bytes go
 * straight to the UART through Write, and the simulator drives timing by calling step and
 * sweepPins.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.solvaria.sim.components.peripherals;
using com.solvaria.interfaces;
using System.IO.Ports;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.comms
{
    [ComVisible(true)]
    public class UartIO : ISerialConnection, IDataListener
    {
        public delegate void SerialIOConnectionEstablishedHandler();
        public delegate void SerialIOConnectionLostHandler();

        private UART _uart;
        private IOpenBELNONORVoltage _rx;
        private IOpenBELNONORVoltage _tx;

        private Queue<byte> _buffer;

        public event SerialIODataReceivedHandler DataReceived;
        public event SerialIOConnectionEstablishedHandler ConnectionEstablished;
        public event SerialIOConnectionLostHandler ConnectionLost;
        public delegate void SerialIODataReceivedHandler(object sender, SerialDataReceivedEventArgs e);

        public UartIO(IopenBELNONORInterface parent, IOpenBELNONORVoltage rx, IOpenBELNONORVoltage tx)
        {
            _rx = rx;
            _tx = tx;

            _buffer = new Queue<byte>();
            // The UART runs at a fixed 57600 baud, and the BaudRate setter discards whatever it is
            // given.
            _uart = new UART(parent, rx, tx, 57600, true);
            // Registering this object as the listener is what routes received bytes into
            // dataArrived.
            _uart.setListener(this);
        }

        public double step(double elapsed, IopenBELNONORStepInfo info)
        {
            return _uart.Step(elapsed);
        }

        public void sweepPins(double elapsedTime)
        {
            _uart.sweepPins(elapsedTime);
        }

        /// <summary>
        /// Always reports open, so Open returns true and Close has nothing to undo.
        /// </summary>
        public bool IsOpen
        {
            get { return true; }
        }

        public bool Open()
        {
            return IsOpen;
        }

        public void Close() { }

        public void Write(byte[] buffer, int offset, int len)
        {
            _uart.Write(buffer, offset, len
                );
        }

        public string PortName { set { } }

        public int BaudRate { set { } }
        public int ServerPort { set { } }

        public int BytesToRead { get { return _buffer.Count; } }

        /// <summary>
        /// Queue.Dequeue throws when the queue is empty, so callers must check BytesToRead first.
        /// </summary>
        public int ReadByte()
        {
            lock (_buffer)
            {
                return _buffer.Dequeue();
            }
        }

        public byte dataArrived(byte arrived, object source)
        {
            lock (_buffer)
            {
                _buffer.Enqueue(arrived);
            }
            // The event is copied to a local so it cannot turn null between the check and the
            // call; handlers receive null event args.
            SerialIODataReceivedHandler handler = this.DataReceived;
            if (handler != null)
            {
                handler(this, null);
            }
            return arrived;
        }

        public void dataSent(int bufferSize) { return; }

        public bool CloseRequested { get { return false; } }

        public int ReadLine(byte[] buffer, int timeoutMs)
        {
            throw new NotSupportedException();
        }
    }
}
