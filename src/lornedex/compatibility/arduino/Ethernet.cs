/*
 * Records the MAC, IP and optional DNS address that a sketch passes to begin, without opening any
 * network interface. The sbyte overloads reinterpret the caller's array as byte[] through an Array
 * cast, so the stored field is the caller's own array object. The IPAddress overloads take the
 * wrapper's byte array.
 */
using System;

using System.Net.Sockets;
using lornedex.compatibility.arduino;
using System.Net;
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
    [ComVisible(true)]
    public class Ethernet
    {

        private byte[] mac;

        private byte[] ip;

        private IPAddress dns;

        public const int MAX_CONNECTIONS = 4;

        public Ethernet()
        {
           
        }

        public string localIP()
        {
            return System.Net.IPAddress.Loopback.ToString();
        }


        /// <summary>
        /// Always reports success as 1, since no address negotiation takes place.
        /// </summary>
        public int begin(sbyte[] mac)
        {
            this.mac = (byte[])(Array)mac;
            return 1;
        }

        public void begin(sbyte[] mac, sbyte[] ip)
        {
            this.mac = (byte[])(Array)mac;
            this.ip = (byte[])(Array)ip;
        }

        public void begin(sbyte[] mac, IPAddress ip)
        {
            this.mac = (byte[])(Array)mac;
            // Stores the wrapper's own array reference, so later changes to that IPAddress show in
            // ip too.
            this.ip = ip.ipAddressBytes;
        }

        public void begin(sbyte[] mac, sbyte[] ip, sbyte[] gateway, sbyte[] subnet)
        {
            this.mac = (byte[])(Array)mac;
            this.ip = (byte[])(Array)ip;
        }

        public void begin(sbyte[] mac, IPAddress ip, IPAddress gateway, IPAddress subnet)
        {
            this.mac = (byte[])(Array)mac;
            this.ip = ip.ipAddressBytes;
        }

        public int begin(byte[] mac)
        {
            this.mac = mac;
            return 1;
        }

        public void begin(byte[] mac, byte[] ip)
        {
            this.mac = mac;
            this.ip = ip;
        }

        public void begin(byte[] mac, IPAddress ip)
        {
            this.mac = mac;
            this.ip = ip.ipAddressBytes;
        }

        public void begin(byte[] mac, IPAddress ip, IPAddress dns)
        {
            this.mac = mac;
            this.ip = ip.ipAddressBytes;
            // Only this overload keeps a DNS address.
            this.dns = dns;
        }

        public void begin(byte[] mac, byte[] ip, byte[] gateway, byte[] subnet)
        {
            this.mac = mac;
            this.ip = ip;
        }

        public void begin(byte[] mac, IPAddress ip, IPAddress gateway, IPAddress subnet)
        {
            this.mac = mac;
            this.ip = ip.ipAddressBytes;
        }

        // unsigned variants

        public virtual bool begin(ubyte [] mac)
        {
             return true;
        }

        public virtual void  begin(ubyte[] mac, ubyte[] ip)
        {
        }

        public virtual void  begin(ubyte[] mac, ubyte[] ip, ubyte[] gateway, ubyte[] subnet)
        {
        }
 
    }
}
