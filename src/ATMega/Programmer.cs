/*
 * Declares two exception types with only parameterless constructors, plus an event delegate and
 * its EventArgs, which carries a port, an index and a direction that only the constructor can set.
 */
using garvalin;
using System;

namespace ATMega {
	public sealed class InvalidHexException : AVRApplicationException {
		public InvalidHexException() {
		}
	}

	public sealed class UnsupportedHexTypeException : AVRApplicationException {
		public UnsupportedHexTypeException() {
		}
	}

	public delegate void DirectionChangedHandler(Object sender, DirectionChangedEventArgs args);

	public class DirectionChangedEventArgs : EventArgs {
		public IOPorts.Port port { get; private set; }
		public int index { get; private set; }
		public IOPorts.Direction direction { get; private set; }

		public DirectionChangedEventArgs(IOPorts.Port port, int index, IOPorts.Direction direction) {
			this.port = port;
			this.index = index;
			this.direction = direction;
		}
	}
}
