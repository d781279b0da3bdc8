/*
 * Extends the virtual serial port so that bytes written to it are passed to VirtualUARTImpl with
 * this port's number and baud rate. The full constructor passes sleeper, listener, port, baud and
 * priority to the base class and keeps the UART reference.
 */
using System.Windows.Forms;
using com.lornedex.apt;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using com.lornedex.aptLornedex;
using com.solvaria.interfaces;


namespace com.solvaria.sim.components.uVM.aptImpls
{
    [ComVisible(true)]
    public class SerialPortVirtualPortImplEm : SerialPortVirtualPortImpl
    {

        internal VirtualUARTImpl apt;

        public SerialPortVirtualPortImplEm()
            : base(null)
        {

        }

        public SerialPortVirtualPortImplEm(ISleepController sleeper, VirtualUARTImpl apt, com.lornedex.apt.SerialPortListener listener, int commPort, int baud, int priority)
            : base(sleeper,listener, commPort, baud, priority)
        {
            this.apt = apt;
        }

        public virtual void transmitByte(byte b)
        {
            // Calls the static transmitByte with the base class's Port and Baud.
            VirtualUARTImpl.transmitByte(b, Port, Baud);
        }

    }
}
