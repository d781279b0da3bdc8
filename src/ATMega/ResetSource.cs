/*
 * Keeps three flags for bits 0, 1 and 2 of register 0x55 as booleans, attaching an index-free read
 * and write handler to each bit. A write stores the given value as is, and Reset clears all three.
 */
using garvalin;

namespace ATMega {
	/// <summary>
	/// An instance of this class represents the reset source that tell whether the
	/// microcontroller has been reset from certain source.
	/// </summary>
	internal class ResetSource : AVRDevice {
		private const int BORF = 2;
		private const int EXTRF = 1;
		private const int PORF = 0;
		private bool BORF_value;
		private bool EXTRF_value;
		private bool PORF_value;

		public ResetSource(DeviceManager deviceManager, RegisterFile file, ClockSource clockSource) {
			Reset();
			this.deviceManager = deviceManager;
			// This puts register 0x55 into bit-specific mode; the same Register object also
			// carries other devices' bit handlers, and bits without handlers read as 0.
			file.getRegister(0x55).registerBitReadHandler(BORF, RegisterReadBORF);
			file.getRegister(0x55).registerBitWriteHandler(BORF, RegisterWriteBORF);
			file.getRegister(0x55).registerBitReadHandler(EXTRF, RegisterReadEXTRF);
			file.getRegister(0x55).registerBitWriteHandler(EXTRF, RegisterWriteEXTRF);
			file.getRegister(0x55).registerBitReadHandler(PORF, RegisterReadPORF);
			file.getRegister(0x55).registerBitWriteHandler(PORF, RegisterWritePORF);
		}

		public override void Reset() {
			BORF_value = false;
			EXTRF_value = false;
			PORF_value = false;
		}

		private bool RegisterReadBORF() {
			return BORF_value;
		}
		private void RegisterWriteBORF(bool value) {
			BORF_value = value;
		}

		private bool RegisterReadEXTRF() {
			return EXTRF_value;
		}
		private void RegisterWriteEXTRF(bool value) {
			EXTRF_value = value;
		}

		private bool RegisterReadPORF() {
			return PORF_value;
		}
		private void RegisterWritePORF(bool value) {
			PORF_value = value;
		}
	}
}
