namespace CMOS4000 {
	using com.solvaria.interfaces;

	/// <summary>
	/// Simulates an 8-bit serial-in shift register whose parallel outputs are copied from the
	/// register only while Strobe allows it and driven only while Enable is high.
	/// </summary>
	public class CMOS4094 : CMOS4K {

		private const int CMOS4094_OUTPUT_0 = 4;
		private const int CMOS4094_OUTPUT_1 = 5;
		private const int CMOS4094_OUTPUT_2 = 6;
		private const int CMOS4094_OUTPUT_3 = 7;
		private const int CMOS4094_OUTPUT_4 = 14;
		private const int CMOS4094_OUTPUT_5 = 13;
		private const int CMOS4094_OUTPUT_6 = 12;
		private const int CMOS4094_OUTPUT_7 = 11;

		private const int CMOS4094_SERIAL_FAST = 9;

		private const int CMOS4094_SERIAL_SLOW = 10;

		private const int CMOS4094_DATA = 2;
		private const int CMOS4094_CLOCK = 3;
		private const int CMOS4094_STROBE = 1;
		private const int CMOS4094_ENABLE = 15;
		
		internal IOpenBELNONORVoltage Data = null;
		internal IOpenBELNONORVoltage Clock = null;
		internal IOpenBELNONORVoltage Strobe = null;

		internal IOpenBELNONORVoltage Enable = null;
		internal IOpenBELNONORVoltage SerialFast = null;
		internal IOpenBELNONORVoltage SerialSlow = null;
		

		internal IOpenBELNONORVoltage O0 = null;
		internal IOpenBELNONORVoltage O1 = null;
		internal IOpenBELNONORVoltage O2 = null;
		internal IOpenBELNONORVoltage O3 = null;
		internal IOpenBELNONORVoltage O4 = null;
		internal IOpenBELNONORVoltage O5 = null;
		internal IOpenBELNONORVoltage O6 = null;
		internal IOpenBELNONORVoltage O7 = null;

		/// <summary>
		/// Shifting left can push bits past bit 7, so the register is masked back to a byte after
		/// the carry-out bit has been read.
		/// </summary>
		internal int shiftRegister = 0; // we're 8-bits in this part, 
										// but let's use the whole int for easy rollover overflow
		internal int outputLatch = 0;
		internal bool myisWired = false;
		internal bool registered = false;

		internal bool shiftOutbit = false;

		public CMOS4094(IVBBApp solutionInfo) : base(solutionInfo, "4094") {
				}

		public override int PinCount {
			get {
				return 16;
			}
		}


		/// <summary>
		/// Data, Clock, Strobe and Enable must all be wired or the part stays unwired and never
		/// sweeps; the serial and parallel outputs may be absent and are null-checked on use.
		/// </summary>
		public override void  DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			if (portInterface.isAWiredPin(CMOS4094_DATA) && portInterface.isAWiredPin(CMOS4094_CLOCK) && portInterface.isAWiredPin(CMOS4094_STROBE) && portInterface.isAWiredPin(CMOS4094_ENABLE)) {
								
				// Cleared so the first enabled strobe after rewiring registers the parallel
				// outputs again.
				registered = false;
				myisWired = true;
				Data = portInterface.getPin(CMOS4094_DATA);
				Clock = portInterface.getPin(CMOS4094_CLOCK);
				Strobe = portInterface.getPin(CMOS4094_STROBE);
				Enable = portInterface.getPin(CMOS4094_ENABLE);
				SerialFast = portInterface.getPin(CMOS4094_SERIAL_FAST);
				SerialSlow = portInterface.getPin(CMOS4094_SERIAL_SLOW);
				O0 = portInterface.getPin(CMOS4094_OUTPUT_0);
				O1 = portInterface.getPin(CMOS4094_OUTPUT_1);
				O2 = portInterface.getPin(CMOS4094_OUTPUT_2);
				O3 = portInterface.getPin(CMOS4094_OUTPUT_3);
				O4 = portInterface.getPin(CMOS4094_OUTPUT_4);
				O5 = portInterface.getPin(CMOS4094_OUTPUT_5);
				O6 = portInterface.getPin(CMOS4094_OUTPUT_6);
				O7 = portInterface.getPin(CMOS4094_OUTPUT_7);
				
				registerInputs(new IOpenBELNONORVoltage[]{Data, Clock, Strobe, Enable});
				// Only the serial outputs are registered here; the parallel outputs are registered
				// lazily by setOutputRegister when Enable is high.
				registerOutputs(new IOpenBELNONORVoltage[]{SerialFast, SerialSlow}, 0.0);


				myisWired = true;				
			} else {
				errors.addCriticalError("CMOS4094 Inputs not wired");
				this.myisWired = false;				
			}
		}


		public override void  sweepPins(double elapsedTime) {
			if (myisWired) {
				if (Clock.RisingEdge) {
					// Doubling shifts left by one, so the old bit 7 lands in bit 8. Example: 0xC1
					// becomes 0x182, so the carry-out is 1 and the masked register is 0x82.
					shiftRegister = shiftRegister*2; // shifting left
												// in case of serial cascading, we shift the last bit in below.
					if (Data.isHigh()) {
						shiftRegister++;
					}
					
					// the new last bit on the register becomes the output.
					shiftOutbit = ((shiftRegister & MASK_BIT_8) == MASK_BIT_8);
					if (SerialFast != null) {
						SerialFast.BooleanVoltage = shiftOutbit;
					}
				   // strip off the higher order bits in case we rolled over.
				   shiftRegister = (shiftRegister & BitMasks.MASK_BYTE);
				   // While Strobe is held high each clock edge updates the parallel outputs at
				   // once, so they follow the register.
				   if (Strobe.isHigh()) {
					   setOutputRegister(true);
				   }
					
				}
				// SerialSlow gives the same carry-out bit half a clock later, on the falling edge,
				// so a cascaded part clocked on the same edge does not miss it.
				if (Clock.FallingEdge && SerialSlow != null) {
					SerialSlow.BooleanVoltage = shiftOutbit;
				}

				// Either strobe edge copies the register, so the latched outputs also catch the
				// value present when the strobe drops. An Enable edge drives or floats the outputs
				// with the latched value.
				if (Strobe.RisingEdge || Strobe.FallingEdge || Enable.RisingEdge || Enable.FallingEdge) {
					setOutputRegister(Strobe.RisingEdge || Strobe.FallingEdge);					
				}
				
			}			
		}


		
		/// <summary>
		/// Copies the register to the output latch when load is set, and the latch to the parallel
		/// outputs when Enable is high; when Enable is low it withdraws them as voltage sources so
		/// they float. The registered flag keeps registration
		/// and withdrawal from repeating on every call.
		/// </summary>
		private void  setOutputRegister(bool load) {
			if (load) {
				outputLatch = shiftRegister;
			}
			if (Enable.isHigh()) {
				if (!registered) {
					
					if (O0 != null) {
						O0.RegisterAsVoltageSource(this, 0.0);
					}
					if (O1 != null) {
						O1.RegisterAsVoltageSource(this, 0.0);
					}
					if (O2 != null) {
						O2.RegisterAsVoltageSource(this, 0.0);
					}
					if (O3 != null) {
						O3.RegisterAsVoltageSource(this, 0.0);
					}
					if (O4 != null) {
						O4.RegisterAsVoltageSource(this, 0.0);
					}
					if (O5 != null) {
						O5.RegisterAsVoltageSource(this, 0.0);
					}
					if (O6 != null) {
						O6.RegisterAsVoltageSource(this, 0.0);
					}
					if (O7 != null) {
						O7.RegisterAsVoltageSource(this, 0.0);
					}					
					
					registered = true;
				}
				
				if (O0 != null) {
					O0.BooleanVoltage = (outputLatch & MASK_BIT_0) != 0;
				}
				if (O1 != null) {
					O1.BooleanVoltage = (outputLatch & MASK_BIT_1) != 0;
				}
				if (O2 != null) {
					O2.BooleanVoltage = (outputLatch & MASK_BIT_2) != 0;
				}
				if (O3 != null) {
					O3.BooleanVoltage = (outputLatch & MASK_BIT_3) != 0;
				}
				if (O4 != null) {
					O4.BooleanVoltage = (outputLatch & MASK_BIT_4) != 0;
				}
				if (O5 != null) {
					O5.BooleanVoltage = (outputLatch & MASK_BIT_5) != 0;
				}
				if (O6 != null) {
					O6.BooleanVoltage = (outputLatch & MASK_BIT_6) != 0;
				}
				if (O7 != null) {
					O7.BooleanVoltage = (outputLatch & MASK_BIT_7) != 0;
				}
				
			} else {
				// Withdrawal happens on a strobe, clock or Enable event.
				if (registered) {

					if (O0 != null) {
						O0.UnRegisterAsVoltageSource(this);
					}
					if (O1 != null) {
						O1.UnRegisterAsVoltageSource(this);
					}
					if (O2 != null) {
						O2.UnRegisterAsVoltageSource(this);
					}
					if (O3 != null) {
						O3.UnRegisterAsVoltageSource(this);
					}
					if (O4 != null) {
						O4.UnRegisterAsVoltageSource(this);
					}
					if (O5 != null) {
						O5.UnRegisterAsVoltageSource(this);
					}
					if (O6 != null) {
						O6.UnRegisterAsVoltageSource(this);
					}
					if (O7 != null) {
						O7.UnRegisterAsVoltageSource(this);
					}
					registered = false;
				}
			}
		}
	}
}
