namespace belnonor.componentImpl.PICMICROS {
	internal class sram {
		private int addressLow;
		private int addressHigh;
		private int[] ram;

		public sram() {
			// 4097 slots cover the 12-bit addresses 0..4096.
			this.ram = new int[4097];
		}

		public void setAddressLow(ref int address) {
			this.addressLow = address;
		}

		public void setAddressHigh(ref int address) {
			// Stored already shifted, so the address is (high&15)*256+low; high 3 and low 5 give 773.
			this.addressHigh = (address & 0x0F) * 256;
		}

		public void writeData(ref int data) {
			this.ram[this.addressHigh + this.addressLow] = data;
		}

		public int readData() {
			return this.ram[this.addressHigh + this.addressLow];
		}
	}
}
