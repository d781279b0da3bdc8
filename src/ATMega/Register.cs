/*
 * Models an I/O register whose byte is produced and consumed by delegates rather than stored. It
 * runs in one of two modes. In whole-byte mode, one read handler masked by readMask and one write
 * handler masked by writeMask serve the register. In bit-specific mode, each of the eight bits has
 * its own read and write handler. The most recent registration call decides which mode is active.
 * Devices wire themselves in by calling the register and make methods on a Register fetched from
 * the register file.
 */
using garvalin;

namespace ATMega {
	/// <summary>
	/// The variants ending in 1 take no bit index; the others receive the bit number, so one method
	/// can serve several bits.
	/// </summary>
	public delegate bool RegisterBitReadHandler(int bit);
	public delegate bool RegisterBitReadHandler1();
	public delegate void RegisterBitWriteHandler(int bit, bool value);
	public delegate void RegisterBitWriteHandler1(bool value);
	public delegate byte RegisterReadHandler();
	public delegate void RegisterWriteHandler(byte content);

	public class Register {

		/// <summary>
		/// Eight slots each, indexed by bit number; for a given bit the handler taking an index
		/// wins over the index-free one, and a bit with neither reads as 0 and ignores writes.
		/// </summary>
		private RegisterBitReadHandler[] readBitHandlers;
		private RegisterBitWriteHandler[] writeBitHandlers;
		private RegisterBitReadHandler1[] readBitHandlers1;
		private RegisterBitWriteHandler1[] writeBitHandlers1;
		private RegisterReadHandler readHandler;
		private RegisterWriteHandler writeHandler;
		/// <summary>
		/// Both start at 0x00, are set to 0xFF by the whole-register registration calls, and are
		/// then narrowed by the masked overloads.
		/// </summary>
		private byte readMask;
		private byte writeMask;
		/// <summary>
		/// When true, a whole-register write passes on the current content with the written 1 bits
		/// cleared, instead of the written value.
		/// </summary>
		private bool isInterruptFlagRegister;

		/// <summary>
		/// Chooses the path content takes; bit handler registration sets it true and whole-register
		/// registration sets it false, and stored handlers of the other kind are kept but ignored.
		/// </summary>
		public bool BitSpecific { get; set; }

		public Register() {
			readBitHandlers = new RegisterBitReadHandler[8];
			writeBitHandlers = new RegisterBitWriteHandler[8];
			readBitHandlers1 = new RegisterBitReadHandler1[8];
			writeBitHandlers1 = new RegisterBitWriteHandler1[8];
			this.readMask = this.writeMask = 0x00;
			this.isInterruptFlagRegister = false;
		}

		/// <summary>
		/// Every access is forwarded to handlers and nothing is cached, so each read or write may
		/// run device code.
		/// </summary>
		public byte content {
			get {
				if (!(BitSpecific)) {
					if (readHandler != null) {
						// Example: a handler returning 0xB7 with readMask 0x0F reads as 0x07.
						return (byte)(readHandler() & readMask);
					} else {
						return 0x0;
					}
				} else {
					// Builds the byte one bit at a time from bit 0 up; a handler returning true
					// sets its bit.
					byte readBits = 0x0;

					if (readBitHandlers[0] != null)
						readBits |= (byte)((readBitHandlers[0]((0)) ? 0x1 : 0x0));
					else if (readBitHandlers1[0] != null) {
						readBits |= (byte)((readBitHandlers1[0]() ? 0x1 : 0x0));
					}
					if (readBitHandlers[1] != null)
						readBits |= (byte)((readBitHandlers[1]((1)) ? 0x1 << 1 : 0x0));
					else if (readBitHandlers1[1] != null) {
						readBits |= (byte)((readBitHandlers1[1]() ? 0x1 << 1 : 0x0));
					}
					if (readBitHandlers[2] != null)
						readBits |= (byte)((readBitHandlers[2]((2)) ? 0x1 << 2 : 0x0));
					else if (readBitHandlers1[2] != null) {
						readBits |= (byte)((readBitHandlers1[2]() ? 0x1 << 2 : 0x0));
					}
					if (readBitHandlers[3] != null)
						readBits |= (byte)((readBitHandlers[3]((3)) ? 0x1 << 3 : 0x0));
					else if (readBitHandlers1[3] != null) {
						readBits |= (byte)((readBitHandlers1[3]() ? 0x1 << 3 : 0x0));
					}
					if (readBitHandlers[4] != null)
						readBits |= (byte)((readBitHandlers[4]((4)) ? 0x1 << 4 : 0x0));
					else if (readBitHandlers1[4] != null) {
						readBits |= (byte)((readBitHandlers1[4]() ? 0x1 << 4 : 0x0));
					}
					if (readBitHandlers[5] != null)
						readBits |= (byte)((readBitHandlers[5]((5)) ? 0x1 << 5 : 0x0));
					else if (readBitHandlers1[5] != null) {
						readBits |= (byte)((readBitHandlers1[5]() ? 0x1 << 5 : 0x0));
					}
					if (readBitHandlers[6] != null)
						readBits |= (byte)((readBitHandlers[6]((6)) ? 0x1 << 6 : 0x0));
					else if (readBitHandlers1[6] != null) {
						readBits |= (byte)((readBitHandlers1[6]() ? 0x1 << 6 : 0x0));
					}
					if (readBitHandlers[7] != null)
						readBits |= (byte)((readBitHandlers[7]((7)) ? 0x1 << 7 : 0x0));
					else if (readBitHandlers1[7] != null) {
						readBits |= (byte)((readBitHandlers1[7]() ? 0x1 << 7 : 0x0));
					}
					return readBits;
				}
			}
			set {
				if (!(BitSpecific)) {
					// Example with writeMask 0xFF: current content 0x05 and written value 0x01
					// hand 0x04 to the handler, clearing only bit 0, while writing 0 passes 0x05
					// back unchanged. The content getter runs here, so the read handler is called
					// before the write handler.
					if (isInterruptFlagRegister) {
						// write 1 to clear
						writeHandler((byte)(((content & writeMask) & ~(value))));
					} else if (writeHandler != null) {
						// Bits outside writeMask reach the handler as 0, e.g. value 0xFF with mask
						// 0x3C passes 0x3C.
						writeHandler((byte)(value & writeMask));
					}
				} else {
					// Every bit handler is called on every write, with true or false, from bit 0
					// up to bit 7, so devices sharing one register see their bits in that order
					// within a single byte write.
					if ((value & 0x1) == 1) {
						if (writeBitHandlers[0] != null)
							writeBitHandlers[0]((0), true);
						else if (writeBitHandlers1[0] != null) {
							writeBitHandlers1[0](true);
						}
					} else
						if (writeBitHandlers[0] != null)
							writeBitHandlers[0]((0), false);
						else if (writeBitHandlers1[0] != null) {
							writeBitHandlers1[0](false);
						}
					if ((value & 0x2) == 0x2) {
						if (writeBitHandlers[1] != null)
							writeBitHandlers[1]((1), true);
						else if (writeBitHandlers1[1] != null) {
							writeBitHandlers1[1](true);
						}
					} else
						if (writeBitHandlers[1] != null)
							writeBitHandlers[1]((1), false);
						else if (writeBitHandlers1[1] != null) {
							writeBitHandlers1[1](false);
						}
					if ((value & 0x4) == 0x4) {
						if (writeBitHandlers[2] != null)
							writeBitHandlers[2]((2), true);
						else if (writeBitHandlers1[2] != null) {
							writeBitHandlers1[2](true);
						}
					} else
						if (writeBitHandlers[2] != null)
							writeBitHandlers[2]((2), false);
						else if (writeBitHandlers1[2] != null) {
							writeBitHandlers1[2](false);
						}
					if ((value & 0x8) == 0x8) {
						if (writeBitHandlers[3] != null)
							writeBitHandlers[3]((3), true);
						else if (writeBitHandlers1[3] != null) {
							writeBitHandlers1[3](true);
						}
					} else
						if (writeBitHandlers[3] != null)
							writeBitHandlers[3]((3), false);
						else if (writeBitHandlers1[3] != null) {
							writeBitHandlers1[3](false);
						}
					if ((value & 0x10) == 0x10) {
						if (writeBitHandlers[4] != null)
							writeBitHandlers[4]((4), true);
						else if (writeBitHandlers1[4] != null) {
							writeBitHandlers1[4](true);
						}
					} else
						if (writeBitHandlers[4] != null)
							writeBitHandlers[4]((4), false);
						else if (writeBitHandlers1[4] != null) {
							writeBitHandlers1[4](false);
						}
					if ((value & 0x20) == 0x20) {
						if (writeBitHandlers[5] != null)
							writeBitHandlers[5]((5), true);
						else if (writeBitHandlers1[5] != null) {
							writeBitHandlers1[5](true);
						}
					} else
						if (writeBitHandlers[5] != null)
							writeBitHandlers[5]((5), false);
						else if (writeBitHandlers1[5] != null) {
							writeBitHandlers1[5](false);
						}
					if ((value & 0x40) == 0x40) {
						if (writeBitHandlers[6] != null)
							writeBitHandlers[6]((6), true);
						else if (writeBitHandlers1[6] != null) {
							writeBitHandlers1[6](true);
						}
					} else
						if (writeBitHandlers[6] != null)
							writeBitHandlers[6]((6), false);
						else if (writeBitHandlers1[6] != null) {
							writeBitHandlers1[6](false);
						}
					if ((value & 0x80) == 0x80) {
						if (writeBitHandlers[7] != null)
							writeBitHandlers[7]((7), true);
						else if (writeBitHandlers1[7] != null) {
							writeBitHandlers1[7](true);
						}
					} else
						if (writeBitHandlers[7] != null)
							writeBitHandlers[7]((7), false);
						else if (writeBitHandlers1[7] != null) {
							writeBitHandlers1[7](false);
						}
				}
			}
		}

		/// <summary>
		/// Also switches the register to bit-specific mode, so any earlier whole-register handlers
		/// stop being used.
		/// </summary>
		public void registerBitReadHandler(int bit, RegisterBitReadHandler handler) {
			readBitHandlers[bit] = handler;
			BitSpecific = true;
		}

		public void registerBitReadHandler(int bit, RegisterBitReadHandler1 handler) {
			readBitHandlers1[bit] = handler;
			BitSpecific = true;
		}

		public void registerBitWriteHandler(int bit, RegisterBitWriteHandler handler) {
			writeBitHandlers[bit] = handler;
			BitSpecific = true;
		}

		public void registerBitWriteHandler(int bit, RegisterBitWriteHandler1 handler) {
			writeBitHandlers1[bit] = handler;
			BitSpecific = true;
		}

		/// <summary>
		/// Resets readMask to 0xFF, so an earlier mask is lost unless the masked overload is used.
		/// </summary>
		public void registerReadHandler(RegisterReadHandler handler) {
			readHandler = handler;
			BitSpecific = false;
			readMask = 0xFF;
		}

		public void registerWriteHandler(RegisterWriteHandler handler) {
			writeHandler = handler;
			BitSpecific = false;
			writeMask = 0xFF;
		}

		/// <summary>
		/// The unmasked overload sets the mask to 0xFF, so the assignment after it must come
		/// second.
		/// </summary>
		public void registerReadHandler(RegisterReadHandler handler, byte mask) {
			registerReadHandler(handler);
			readMask = mask;
		}

		public void registerWriteHandler(RegisterWriteHandler handler, byte mask) {
			registerWriteHandler(handler);
			writeMask = mask;
		}

		/// <summary>
		/// Clears the interrupt flag behaviour, so calling this after makeInterruptFlagRegister
		/// turns the register back into a plain read/write one.
		/// </summary>
		public void makeReadWriteRegister(RegisterReadHandler readHandler, byte readMask, RegisterWriteHandler writeHandler, byte writeMask) {
			registerReadHandler(readHandler, readMask);
			registerWriteHandler(writeHandler, writeMask);
			this.isInterruptFlagRegister = false;
		}

		public void makeReadWriteRegister(RegisterReadHandler readHandler, RegisterWriteHandler writeHandler) {
			registerReadHandler(readHandler);
			registerWriteHandler(writeHandler);
			this.isInterruptFlagRegister = false;
		}

		/// <summary>
		/// makeReadWriteRegister sets the flag false, so it has to be set true afterwards.
		/// </summary>
		public void makeInterruptFlagRegister(RegisterReadHandler readHandler, byte readMask, RegisterWriteHandler writeHandler, byte writeMask) {
			makeReadWriteRegister(readHandler, readMask, writeHandler, writeMask);
			this.isInterruptFlagRegister = true;
		}

		public void makeInterruptFlagRegister(RegisterReadHandler readHandler, RegisterWriteHandler writeHandler) {
			makeReadWriteRegister(readHandler, writeHandler);
			this.isInterruptFlagRegister = true;
		}
	}
}
