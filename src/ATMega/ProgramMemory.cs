using System;
using garvalin;

namespace ATMega {
	public class ProgramMemory : AVRDevice {
		/// <summary>
		/// The flash is held as 16-bit words, 32 KiB in total, which is 16384 words. It is filled
		/// with 0xFFFF, the erased state, in the constructor.
		/// </summary>
		private ushort[] Memory = new ushort[MEMORY_WORDS];

		public const int MEMORY_SIZE = 32 << 10;
		public const int MEMORY_WORDS = MEMORY_SIZE >> 1;
		private bool loaded = false;

		public string FileName { get; private set; }

		private enum RECTYP {
			DATA_RECORD = 0x00, // data record
			END_OF_FILE = 0x01, // end of file
			EXTENDED_SEGMENT = 0x02, // extended segment
			START_SEGMENT = 0x03, // start segment
			EXTENDED_LINEAR_ADDRESS = 0x04, //extended linear address
			START_LINEAR_ADDRESS = 0x05
		}

		public ProgramMemory(DeviceManager deviceManager, ClockSource clockSource) {
			for (int i = 0; i < MEMORY_WORDS; ++i)
				Memory[i] = 0xFFFF;
			this.deviceManager = deviceManager;
		}

		public bool isLoaded() {
			return this.loaded;
		}

		/// <summary>
		///     Used by flash programmers and other services to get the complete program memory copy.
		/// </summary>
		public ushort this[int index] {
			get {
				// The word index is masked to 14 bits, so addresses wrap modulo 16384. For
				// example, 0x4001 maps to word 1.
				return Memory[index & 0x3FFF];
			}
			set {
				Memory[index & 0x3FFF] = value;
			}
		}

		/// <summary>
		///     Used by firmware programmer
		/// </summary>
		public void write(int address, byte value) {
			// Byte address to word: even addresses are the low byte and odd ones the high byte.
			// For example, address 5 is the high byte of word 2. This path is not masked, so an
			// out-of-range address throws.
			int location = address / 2;
			ushort word = Memory[location];
			if (address % 2 == 0) {
				// low part
				word = (ushort)(((word) & (0xFF << 8)) + value);
			} else {
				// high part
				word = (ushort)(((word) & (0xFF)) + (value << 8));
			}
			Memory[location] = word;
		}

		/// <summary>
		///     Used by load program memory instruction of the AVR MCUs.
		/// </summary>
		public byte read(int address) {
			int location = address / 2;
			ushort word = Memory[location];
			if (address % 2 == 0) {
				return (byte)(word & 0xFF);
			} else {
				return (byte)(word >> 8);
			}
		}

		/// <summary>
		/// Returns the boot-section start as a word address, chosen by the two BOOTSZ fuses. Both
		/// unprogrammed gives 0x3F00, only BOOTSZ0 programmed gives 0x3E00, only BOOTSZ1 programmed
		/// gives 0x3C00, and both programmed gives 0x3800.
		/// </summary>
		public static ushort GetBootStart() {
			bool BOOTSZ0 = FuseBits.IsFuseProgrammed(FuseBits.Bits.BOOTSZ0);
			bool BOOTSZ1 = FuseBits.IsFuseProgrammed(FuseBits.Bits.BOOTSZ1);
			if (!BOOTSZ1 && !BOOTSZ0)
				return 0x3F << 8;
			if (!BOOTSZ1 & BOOTSZ0)
				return 0x3E << 8;
			if (BOOTSZ1 && !BOOTSZ0)
				return 0x3C << 8;
			return 0x38 << 8; // default program area, no boot loader cap
		}

		public override void Reset() {
		}
	}
}
