/*
 * Carries UDP traffic for a sketch in both directions. begin(port) starts a background
 * ServerService thread that blocks on a UdpClient, wraps each datagram with its sender's address
 * and port, and queues it. parsePacket moves the oldest queued datagram into currentMessage, which
 * the read and available methods then drain. Sending is staged: beginPacket records the target and
 * empties a 1000-byte buffer, write appends to it, and endPacket copies the staged bytes and sends
 * them from a new thread through a new UdpClient.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using lornedex.compatibility.arduino;
using System.Collections;
using System.Threading;
using com.lornedex.io;
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
    [ComVisible(true)]
    public class EthernetUDP : PrintFormatter
    {

        internal class ServerService : SupportClass.ThreadClass
        {
            private EthernetUDP enclosingInstance;

            public EthernetUDP Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }

            }

            private int port;

            private UdpClient listener;

            /// <summary>
            /// Volatile because quit clears it from another thread while Run loops on it.
            /// </summary>
            private volatile bool running;

            public ServerService(EthernetUDP enclosingInstance, int port)
            {
                this.enclosingInstance = enclosingInstance;
                this.port = port;
            }

            public override void Run()
            {
                Byte[] receiveBytes = new Byte[1024];
                System.Net.IPHostEntry localHostEntry = System.Net.Dns.Resolve(System.Net.Dns.GetHostName());
                System.Net.IPAddress ipAddress = localHostEntry.AddressList[0];
                // Binds to the port given to begin, on any local address.
                listener = new UdpClient(port);

                // The local address only seeds the endpoint; each Receive overwrites it with the
                // sender's address and port, which the queued message then records.
                System.Net.IPEndPoint endPoint = new System.Net.IPEndPoint(ipAddress, port);
                running = true;

                try
                {
                    while (running)
                    {
                        Byte[] received = listener.Receive(ref endPoint);
                        // Enqueued from the listener thread while parsePacket dequeues on the
                        // sketch thread; both lock the Queue.
                        enclosingInstance.messageReceieved(new UDPMessage(new IPAddress(endPoint.Address), endPoint.Port, received));
                    }
                }
                catch (System.Exception e)
                {
                    System.Console.WriteLine(e.ToString());
                }
                // running is still true only when the loop ended on a failure of its own, not
                // through quit, which clears the flag before closing the socket.
                if (running)
                {
                    System.Console.WriteLine("\nPress ENTER to continue...");
                    System.Console.Read();
                }
            }

            public virtual void  quit()
            {
                running = false;
                try
                {
                    // Close is still needed after clearing running because the blocked Receive would never
                    // recheck the flag on its own.
                    listener.Close();
                }
                catch (System.Exception)
                {
                }
             }
        }


        private ServerService service;

        /// <summary>
        /// The datagram being read; null until the first successful parsePacket, and replaced by
        /// each later one, which discards any bytes left unread.
        /// </summary>
        private UDPMessage currentMessage;

        public class UDPMessage
        {
            private byte[] msg;
            private IPAddress address_;
            /// <summary>
            /// Index of the next byte to hand out; it only grows, so each message can be read
            /// through once.
            /// </summary>
            private int readPos;
            private int port_;

            public UDPMessage(IPAddress address, int port, byte[] msg)
            {
                this.address_ = address;
                this.msg = msg;
                this.port_ = port;
            }

            public int Length
            {
                get
                {
                    return this.msg.Length;
                }
            }

            public int available()
            {
                // Bytes left to read: a 10-byte datagram after 7 reads reports 3.
                return this.msg.Length - this.readPos;
            }

            public int read()
            {

                if (readPos < msg.Length)
                {
                    // Returns 0..255 because the element is a byte; -1 comes only after the last
                    // byte.
                    byte ret = msg[this.readPos++];
                    return ret;
                }
                else {
                    return -1;
                }
            }

            public int read(sbyte[] buf, int len)
            {
                // Clamped to what is left: with 3 bytes remaining and len 8, three are copied and
                // 3 is returned; buf must hold at least the clamped count.
                len = Math.Min(len, this.available());

                for (int k = 0; k < len; k++)
                {
                    // Bytes above 127 become negative sbytes, e.g. 200 becomes -56.
                    buf[k] = (sbyte)msg[this.readPos++];
                }

                return len;
            }

            public int read(char[] buf, int len)
            {
                len = Math.Min(len, this.available());

                for (int k = 0; k < len; k++)
                {
                    // Each byte becomes the char with the same code, so 0xE9 becomes 'é'.
                    buf[k] = (char)(msg[this.readPos++]);
                }

                return len;
            }

            public IPAddress Address
            {
                get
                {
                    return this.address_;
                }
            }

            public int Port
            {
                get
                {
                    return port_;
                }
            }
        }

        /// <summary>
        /// Filled by the listener thread and drained oldest first by parsePacket.
        /// </summary>
        private Queue<UDPMessage> receieveQueue = new Queue<UDPMessage>();

        internal Ethernet eth;

        internal byte[] ip;

        internal byte[] mac;

        internal int topmost = - 1;

        private int index = 0;

        internal EthernetServer server;

        private Arduino arduino;

        public virtual int Index
        {
            get
            {
                return this.index;
            }

        }

        internal int sendToPort;

        internal string sendToHost;

        /// <summary>
        /// Staging buffer for one outgoing datagram; its 1000-byte size caps the packet length.
        /// </summary>
        internal byte[] sendToMessage = new byte[1000];

        /// <summary>
        /// Count of staged bytes; only beginPacket resets it, so calling endPacket twice in a row
        /// sends the same payload again.
        /// </summary>
        internal int sendToMessageLen;

        public EthernetUDP()
        {

        }

        public EthernetUDP(Arduino arduino)
        {
            // Registers this instance on the Arduino object as its UDP server.
            arduino.udpServer_ = this;
            this.arduino = arduino;
        }

        private void messageReceieved(UDPMessage msg)
        {
            lock (receieveQueue)
            {
                receieveQueue.Enqueue(msg);
            }
        }

        public virtual void  begin(int localPort)
        {
            // Starts the listener on its own thread, so begin returns at once and datagrams queue
            // in the background.
            service = new ServerService(this, localPort);
            service.Start();
        }

        public virtual int parsePacket()
        {
            // Before begin there is no listener, so nothing can be queued.
            if (service == null)
            {
                return 0;
            }

            lock (receieveQueue)
            {
                if (receieveQueue.Count == 0)
                {
                    return 0;
                }

                // The dequeue happens under the lock so it cannot interleave with the listener's
                // enqueue; any unread part of the previous message is dropped.
                currentMessage = receieveQueue.Dequeue();
            }
            // Returns the full datagram size, not what is left to read; 0 means no packet is
            // waiting.
            return currentMessage.Length;
        }

        public IPAddress remoteIP()
        {   
            if (currentMessage == null)
            {
                return null;
            }
            return currentMessage.Address;
        }

        public int remotePort()
        {
            if (currentMessage == null)
            {
                // -1 marks that no packet has been parsed yet.
                return -1;
            }
            return currentMessage.Port;
        }

        public virtual void  begin(sbyte[] mac, sbyte[] ip)
        {
            begin((byte[])(Array)mac, (byte[])(Array)ip);
        }


        public virtual void begin(byte[] mac, byte[] ip)
        {
            this.topmost = -1;
            this.mac = mac;
            this.ip = ip;
        }

        public void endPacket()
        {
            string host = sendToHost;
            int port = sendToPort;
            // The staged bytes are copied so that a later beginPacket or write on the sketch
            // thread cannot change the payload the send thread still uses.
            byte[] data = new byte[sendToMessageLen];
            Array.Copy(sendToMessage, data, sendToMessageLen);
            // Sending on its own thread keeps the sketch from blocking; endPacket does not report
            // whether the send succeeded.
            System.Threading.Thread sendThread = new Thread(() => send_Message(host, port, data, data.Length));
            sendThread.Start();
        }

        private void send_Message(string host, int port, byte[] data, int len)
        {
            // The host-and-port constructor sets a default remote endpoint, so Send needs no
            // address.
            UdpClient listener = new UdpClient(host, port);
            int bytesSent = listener.Send(data, len);
        }

        public bool beginPacket(IPAddress ip, int port)
        {
            return beginPacket(ip.ipAddressBytes, port);
        }

        public bool beginPacket(char[] address, int port)
        {
            return beginPacket(new string(address), port);
        }

        public bool beginPacket(sbyte[] ip, int port)
        {
            return beginPacket((byte[])(Array)ip, port);
        }

        public bool beginPacket(byte[] ip, int port)
        {

            this.ip = ip;

            string host = "";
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

            return beginPacket(host, port);
        }

        private bool beginPacket(string host, int port)
        {
            this.sendToHost = host;
            this.sendToPort = port;
            // Starting a packet discards anything staged for a previous one.
            this.sendToMessageLen = 0;
            return true;
        }

        public override void write(byte[] buf, int offset, int len)
        {
            try
            {
                // Copies from offset. Overflow past 1000 bytes throws, and the
                // exception is swallowed, dropping that write.
                Array.Copy(buf, offset, sendToMessage, this.sendToMessageLen, len);
                // Advanced only after a successful copy, so a dropped write leaves the bytes
                // staged earlier in place.
                this.sendToMessageLen += len;
            }
            catch (System.Exception)
            {
            }
        }

        public int read(char[] buf, int len)
        {
            if (currentMessage == null)
            {
                return 0;
            }
            return currentMessage.read(buf, len);
        }

        public int read(sbyte[] buf, int len)
        {
            if (currentMessage == null)
            {
                return 0;
            }
            return currentMessage.read(buf, len);
        }

        public virtual int read()
        {
            if (currentMessage == null)
            {
                // Returns 0, not -1, when no packet has been parsed; -1 comes from the message
                // once it is exhausted.
                return 0;
            }
            return currentMessage.read();
        }

        public virtual int available()
        {
            if (currentMessage == null)
            {
                return 0;
            }
            return currentMessage.available();
        }

        public virtual void quit()
        {
            if (service != null)
            {
                // Stopping the service closes its socket; the queue and currentMessage keep
                // whatever they held.
                service.quit();
            }
        }

        /// <summary>
        /// Does the same as quit, and also catches any exception that quit throws.
        /// </summary>
        public virtual void stop()
        {
            try
            {
                if (service != null)
                {
                    service.quit();
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
