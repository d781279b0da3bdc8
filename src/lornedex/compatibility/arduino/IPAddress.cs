/*
 * Stores an IPv4 address as four bytes with the first octet at index 0, taken either from a
 * System.Net.IPAddress or octet by octet.
 */
using com.solvaria.sim.components.shields;
using com.lornedex.io;
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
    [ComVisible(true)]
    public class IPAddress
    {
        public byte[] ipAddressBytes;

        public IPAddress(System.Net.IPAddress address)
        {
            ipAddressBytes = new byte[4];
            ipAddressBytes[3] = (byte)((address.Address >> 24) & 0xFF);
            ipAddressBytes[2] = (byte)((address.Address >> 16) & 0xFF);
            ipAddressBytes[1] = (byte)((address.Address >> 8) & 0xFF);
            ipAddressBytes[0] = (byte)(address.Address & 0xFF);
        }

        public IPAddress()
        {
        }

        public IPAddress(Arduino arduino, int a, int b, int c, int d)
        {
            // Each int keeps only its low byte, so 256 becomes 0.
            ipAddressBytes = new byte[4] { (byte)a, (byte)b, (byte)c, (byte)d };
        }
    }
}
