/*
 * Gives a sketch a TCP connection with a one-byte lookahead. connect opens a TcpClient to a
 * dotted-quad host, or a server hands in an accepted socket; both paths read and write through the
 * socket's stream. available performs the actual receive into topmost, and read hands that byte
 * out and clears it, so read depends on available for every byte. A 1 ms read timeout makes a
 * receive with no data throw, and available retries before reporting none. stop closes the socket
 * and, for accepted clients, first calls the server's closeClient with this client's index.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
    [ComVisible(true)]
    public class EthernetClient : PrintFormatter
    {
        internal Ethernet eth;

        internal byte[] ip;

        internal byte[] mac;

        internal int port;

        internal System.Net.Sockets.TcpClient sock;

        internal System.String host;

        internal bool isConnected;

        internal System.IO.Stream out_Renamed;

        internal System.IO.Stream in_Renamed;

        /// <summary>
        /// Byte fetched by available but not yet returned by read; -1 means none is held.
        /// </summary>
        internal int topmost = - 1;

        /// <summary>
        /// Slot number given by the server for accepted clients; stays 0 for clients the sketch
        /// creates.
        /// </summary>
        private int index = 0;

        internal EthernetServer server;

        public EthernetClient()
        {

        }

        public EthernetClient(Arduino arduino)
        {
            eth = arduino.Ethernet;
        }

        /// <summary>
        /// Used for accepted connections: the socket is already open, so only the streams and the
        /// flag are set up, and any failure leaves isConnected false.
        /// </summary>
        public EthernetClient(EthernetServer server, System.Net.Sockets.TcpClient sock, int index)
        {
            this.server = server;
            this.index = index;

            try
            {
                this.sock = sock;
                // Both fields hold the same socket stream; the two names only separate the reading
                // and writing roles.
                out_Renamed = sock.GetStream();
                in_Renamed = sock.GetStream();
                // The 1 ms timeout makes ReadByte throw quickly when nothing has arrived, instead
                // of blocking the sketch.
                in_Renamed.ReadTimeout = 1;
                isConnected = true;
            }
            catch (System.Exception)
            {
            }
        }

        public virtual int Index
        {
            get
            {
                return this.index;
            }

        }

        /// <summary>
        /// Only records the addresses and clears the lookahead; no connection is made here.
        /// </summary>
        public virtual void begin(byte[] mac, byte[] ip)
        {
            this.topmost = -1;
            this.mac = mac;
            this.ip = ip;
        }

        public virtual void begin(sbyte[] mac, sbyte[] ip)
        {
            begin((byte[])(Array)mac, (byte[])(Array)ip);
        }

        public virtual bool connect(IPAddress ip, int port)
        {
            return connect(ip.ipAddressBytes, port);
        }

        public virtual bool connect(char[] address, int port)
        {
            return connect(new string(address), port);
        }

        public virtual bool connect(sbyte[] ip, int port)
        {
            return connect((byte[])(Array)ip, port);
        }

        public virtual bool connect(byte[] ip, int port)
        {
            this.ip = ip;

            try
            {
                host = System.Convert.ToString(ip[0] & 0xff) + "."
                    + System.Convert.ToString(ip[1] & 0xff) + "."
                    + System.Convert.ToString(ip[2] & 0xff) + "."
                    + System.Convert.ToString(ip[3] & 0xff);
            }
            catch (System.Exception)
            {
            }

            return connect(host, port);
        }

        private bool connect(string host, int port)
        {
            this.host = host;
            this.port = port;

            try
            {
                // The TcpClient constructor resolves and connects synchronously, so any failure
                // lands in the catch and connect returns false.
                sock = new System.Net.Sockets.TcpClient(host, port);

                sock.ReceiveTimeout = 5000;
                out_Renamed = sock.GetStream();
                in_Renamed = sock.GetStream();
                in_Renamed.ReadTimeout = 1;
                isConnected = true;
            }
            catch (System.Exception)
            {
                sock = null;
                isConnected = false;
            }

            return isConnected;
        }

        public virtual bool connected()
        {
            return isConnected;
        }

        public virtual void write(sbyte b)
        {
            // Masking maps a negative sbyte into 0..255, so -1 is sent as 255 rather than hitting
            // the -1 skip in write(int).
            write(b & 0xff);
        }

        public virtual void write(int b)
        {
            // -1 means no data and nothing is sent, so an end-of-input result from read() can be
            // passed straight in.
            if (b == - 1)
            {
                return;
            }
            try
            {
                // Values above 255 keep only the low byte, so 300 is sent as 44; write errors are
                // swallowed.
                out_Renamed.WriteByte((byte)b);
            }
            catch (System.Exception)
            {
            }
        }

        public virtual void write(char b)
        {
            // Only the low byte of the character goes out: 'A' sends 65, and U+263A sends 0x3A.
            write(b & 0xff);
        }

        public virtual void write(long b)
        {
            write((int)(b & 0xff));
        }

        public override void write(byte[] buf, int offset, int len)
        {
            try
            {
                // Bytes are sent starting at buf[offset].
                out_Renamed.Write(buf, offset, len);
            }
            catch (System.Exception)
            {
            }
        }

        public virtual int read()
        {
            try
            {
                // available does the receive; a positive result means topmost holds the byte.
                if (available() > 0)
                {
                    int r = topmost;
                    // Clearing topmost lets the next available call fetch a fresh byte.
                    topmost = - 1;
                    return r;
                }

                return - 1;
            }
            catch (System.Exception)
            {
                return - 1;
            }
        }

        public virtual int available()
        {
            // Up to three attempts, with a 100 ms wait after each failed one, so a call on an idle
            // connection takes about 300 ms.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    // A byte already held is reported again without reading, so repeated available
                    // calls consume nothing.
                    if (topmost == - 1)
                    {
                        topmost = in_Renamed.ReadByte();
                    }

                    // ReadByte returning -1 means the stream has ended, so the connection flag is
                    // refreshed from the socket.
                    if (topmost == - 1)
                    {
                        isConnected = sock.Connected;
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                catch (System.Exception)
                {
                }

                System.Threading.Thread.Sleep(100);
    
            }

            // After three failures no byte is held, and the flag mirrors the socket's own state.
            isConnected = sock.Connected;
            topmost = - 1;
            return 0;
        }

        public virtual void flush()
        {
            try
            {
                long len = in_Renamed.Length - in_Renamed.Position;
                long r = in_Renamed.Seek((System.Int32)len, SeekOrigin.Current);
            }
            catch (System.Exception)
            {
            }
        }

        public virtual void stop()
        {
            // The flag drops first, so connected() reports false even if closing throws.
            isConnected = false;
            try
            {
                // Accepted clients release their server slot before the socket closes; an
                // exception at any step skips the steps after it.
                if (server != null)
                {
                    server.closeClient(index);
                }
                out_Renamed.Flush();
                sock.Close();
            }
            catch (System.Exception)
            {                    
            }
        }
    }
}
