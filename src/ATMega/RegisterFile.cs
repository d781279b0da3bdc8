/*
 * Holds 256 separate Register objects at addresses 0 to 255 and forwards byte reads and writes to
 * the chosen register's content, so each value comes from whatever handlers devices attached
 * through getRegister or the bit-handler setters; an address outside 0–255 throws from the array
 * access.
 */
using garvalin;

namespace ATMega {
	public class RegisterFile : AVRDevice {
		private Register[] registers;
		public RegisterFile(DeviceManager deviceManager, ClockSource clockSource) {
			registers = new Register[256];
			for (int i = 0; i < 256; ++i)
				registers[i] = new Register();
			this.deviceManager = deviceManager;
		}

		public void SetRegisterBitWriteHandler(int address, int bit, RegisterBitWriteHandler handler) {
			registers[address].registerBitWriteHandler(bit, handler);
		}

		public void SetRegisterBitReadHandler(int address, int bit, RegisterBitReadHandler handler) {
			registers[address].registerBitReadHandler(bit, handler);
		}

		public byte this[int index] {
			get {
				return registers[index].content;
			}
			set {
				registers[index].content = value;
			}
		}

		public Register getRegister(int address) {
			return registers[address];
		}

		public override void Reset() {
		}
	}
}
