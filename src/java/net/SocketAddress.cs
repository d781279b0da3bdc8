/*
 * Declares an address type with no state and only a parameterless constructor.
 */
using java.io;
using System.Runtime.InteropServices;
namespace java.net {
	[ComVisible(true)]
	public class SocketAddress {
        public SocketAddress() { }
	}
}
