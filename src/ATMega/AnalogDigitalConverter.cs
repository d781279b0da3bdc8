/*
 * Emulates an analog-to-digital converter whose registers sit in the data space. The constructor
 * hooks read and write handlers on a RegisterFile at 0x7C, 0x7A, 0x78, 0x79, 0x7B, 0x7E and bit 0
 * of 0x64, and each handler reads or updates boolean bit fields that composite byte properties
 * pack and unpack. Setting ADSC or ADATE attaches Tick to the clkADC clock's tickEvent. Tick
 * divides that clock by the prescaler, decides whether a conversion starts, samples a pin voltage,
 * the temperature value or a constant, and counts 13 or 25 ADC cycles before storing the result in
 * ADCL/ADCH unless an ADCL read has locked them. It then sets ADIF, marks the ADC interrupt
 * pending while ADIF and ADIE are set, reports changed registers to DataMemory, and detaches once
 * neither ADSC nor ADATE is set.
 */
using garvalin;

namespace ATMega {
	/// <summary>
	/// AnalogDigitalConverter.
	/// </summary>
	public class AnalogDigitalConverter : ClockedAVRDevice {

		/// <summary>
		/// Bit positions within the ADMUX byte. Bit 4 has no constant, so it is neither stored nor
		/// read back.
		/// </summary>
		private const int REFS1 = 7;
		private const int REFS0 = 6;
		private const int ADLAR = 5;
		private const int MUX3  = 3;
		private const int MUX2  = 2;
		private const int MUX1  = 1;
		private const int MUX0  = 0;

		/// <summary>
		/// Backing stores for the ADMUX bits. REFS and MUX bits go through the properties below so
		/// that the packed ADMUX_REFS and ADMUX_MUX bytes stay in step, while ADLAR is used
		/// directly.
		/// </summary>
		private bool admux_refs1;
		private bool admux_refs0;
		private bool ADMUX_ADLAR;
		private bool admux_mux3;
		private bool admux_mux2;
		private bool admux_mux1;
		private bool admux_mux0;
		
		#region ADMUX

		/// <summary>
		/// Mirrors REFS1 into bit 1 of ADMUX_REFS rather than bit 7, so ADMUX_REFS equals REFS1*2 +
		/// REFS0. For example, REFS1 set and REFS0 clear gives 2, which Tick's reference switch
		/// maps to AREF.
		/// </summary>
		private bool ADMUX_REFS1 {
			get {
				return admux_refs1;
			}
			set {
				admux_refs1 = value;
				if(value)
					BitField.Set(ref ADMUX_REFS, 1);
				else
					BitField.Clear(ref ADMUX_REFS, 1);
			}
		}
		private bool ADMUX_REFS0 {
			get {
				return admux_refs0;
			}
			set {
				admux_refs0 = value;
				if(value)
					BitField.Set(ref ADMUX_REFS, 0);
				else
					BitField.Clear(ref ADMUX_REFS, 0);
			}
		}
		/// <summary>
		/// The four MUX properties build ADMUX_MUX at bits 3..0, matching their ADMUX positions, so
		/// ADMUX_MUX holds a channel number from 0 to 15.
		/// </summary>
		private bool ADMUX_MUX3 {
			get {
				return admux_mux3;
			}
			set {
				admux_mux3 = value;
				if(value)
					BitField.Set(ref ADMUX_MUX, MUX3);
				else
					BitField.Clear(ref ADMUX_MUX, MUX3);
			}
		}
		private bool ADMUX_MUX2 {
			get {
				return admux_mux2;
			}
			set {
				admux_mux2 = value;
				if(value)
					BitField.Set(ref ADMUX_MUX, MUX2);
				else
					BitField.Clear(ref ADMUX_MUX, MUX2);
			}
		}
		private bool ADMUX_MUX1 {
			get {
				return admux_mux1;
			}
			set {
				admux_mux1 = value;
				if(value)
					BitField.Set(ref ADMUX_MUX, MUX1);
				else
					BitField.Clear(ref ADMUX_MUX, MUX1);
			}
		}
		private bool ADMUX_MUX0 {
			get {
				return admux_mux0;
			}
			set {
				admux_mux0 = value;
				if(value)
					BitField.Set(ref ADMUX_MUX, MUX0);
				else
					BitField.Clear(ref ADMUX_MUX, MUX0);
			}
		}

		/// <summary>
		/// Tick selects the reference from ADMUX_REFS. These packed bytes are kept current only
		/// through the bool properties, so assigning them directly would leave them out of step
		/// with the bools that ADMUX reads.
		/// </summary>
		private byte ADMUX_REFS;
		private byte ADMUX_MUX;

		#endregion
		#region ADMUX GETTER/SETTER
		/// <summary>
		/// Packs the bools into the register byte; bit 4 has no backing field and reads as 0. For
		/// example, writing 0xC5 sets REFS1, REFS0, MUX2 and MUX0, so ADMUX_REFS becomes 3,
		/// ADMUX_MUX becomes 5, and reading back gives 0xC5.
		/// </summary>
		private byte ADMUX {
			get {
				byte value = 0;
				if(ADMUX_REFS1)
					value |= (1 << REFS1);
				if(ADMUX_REFS0)
					value |= (1 << REFS0);
				if(ADMUX_ADLAR)
					value |= (1 << ADLAR);
				if(ADMUX_MUX3)
					value |= (1 << MUX3);
				if(ADMUX_MUX2)
					value |= (1 << MUX2);
				if(ADMUX_MUX1)
					value |= (1 << MUX1);
				if(ADMUX_MUX0)
					value |= (1 << MUX0);
				return value;
			}
			set {
				ADMUX_REFS1 = (value & (1 << REFS1)) == (1 << REFS1);
				ADMUX_REFS0 = (value & (1 << REFS0)) == (1 << REFS0);
				ADMUX_ADLAR = (value & (1 << ADLAR)) == (1 << ADLAR);
				ADMUX_MUX3 = (value & (1 << MUX3)) == (1 << MUX3);
				ADMUX_MUX2 = (value & (1 << MUX2)) == (1 << MUX2);
				ADMUX_MUX1 = (value & (1 << MUX1)) == (1 << MUX1);
				ADMUX_MUX0 = (value & (1 << MUX0)) == (1 << MUX0);
			}
		}
		#endregion

		/// <summary>
		/// ADCSRA bit positions, used both by the composite property and as bit indices for the
		/// per-bit handlers on 0x7A.
		/// </summary>
		private const int ADEN  = 7;
		private const int ADSC  = 6;
		private const int ADATE = 5;
		private const int ADIF  = 4;
		private const int ADIE  = 3;
		private const int ADPS2 = 2;
		private const int ADPS1 = 1;
		private const int ADPS0 = 0;

		/// <summary>
		/// ADEN through ADIE are plain flags. The prescaler bits use properties that also maintain
		/// ADCSRA_ADPS.
		/// </summary>
		private bool ADCSRA_ADEN;
		private bool ADCSRA_ADSC;
		private bool ADCSRA_ADATE;
		private bool ADCSRA_ADIF;
		private bool ADCSRA_ADIE;
		private bool adcsra_adps2;
		private bool adcsra_adps1;
		private bool adcsra_adps0;

		#region ADCSRA

		private bool ADCSRA_ADPS2 {
			get {
				return adcsra_adps2;
			}
			set {
				adcsra_adps2 = value;
				if(value)
					BitField.Set(ref ADCSRA_ADPS, ADPS2);
				else
					BitField.Clear(ref ADCSRA_ADPS, ADPS2);
			}
		}
		private bool ADCSRA_ADPS1 {
			get {
				return adcsra_adps1;
			}
			set {
				adcsra_adps1 = value;
				if(value)
					BitField.Set(ref ADCSRA_ADPS, ADPS1);
				else
					BitField.Clear(ref ADCSRA_ADPS, ADPS1);
			}
		}
		private bool ADCSRA_ADPS0 {
			get {
				return adcsra_adps0;
			}
			set {
				adcsra_adps0 = value;
				if(value)
					BitField.Set(ref ADCSRA_ADPS, ADPS0);
				else
					BitField.Clear(ref ADCSRA_ADPS, ADPS0);
			}
		}

		/// <summary>
		/// Prescaler select from 0 to 7, assembled from ADPS2..ADPS0. Tick switches on it to choose
		/// how many clkADC ticks make one ADC cycle.
		/// </summary>
		private byte ADCSRA_ADPS;

		#endregion
		#region ADCSRA GETTER/SETTER
		/// <summary>
		/// The bus reaches ADCSRA through the per-bit handlers registered in the constructor. This
		/// composite view serves Tick's before-and-after comparison and Reset.
		/// </summary>
		private byte ADCSRA {
			get {
				byte value = 0;
				if(ADCSRA_ADEN)
					value |= (1 << ADEN);
				if(ADCSRA_ADSC)
					value |= (1 << ADSC);
				if(ADCSRA_ADATE)
					value |= (1 << ADATE);
				if(ADCSRA_ADIF)
					value |= (1 << ADIF);
				if(ADCSRA_ADIE)
					value |= (1 << ADIE);
				if(ADCSRA_ADPS2)
					value |= (1 << ADPS2);
				if(ADCSRA_ADPS1)
					value |= (1 << ADPS1);
				if(ADCSRA_ADPS0)
					value |= (1 << ADPS0);
				return value;
			}
			set {
				ADCSRA_ADEN = (value & (1 << ADEN)) == (1 << ADEN);
				ADCSRA_ADSC = (value & (1 << ADSC)) == (1 << ADSC);
				ADCSRA_ADATE = (value & (1 << ADATE)) == (1 << ADATE);
				ADCSRA_ADIF = (value & (1 << ADIF)) == (1 << ADIF);
				ADCSRA_ADIE = (value & (1 << ADIE)) == (1 << ADIE);
				ADCSRA_ADPS2 = (value & (1 << ADPS2)) == (1 << ADPS2);
				ADCSRA_ADPS1 = (value & (1 << ADPS1)) == (1 << ADPS1);
				ADCSRA_ADPS0 = (value & (1 << ADPS0)) == (1 << ADPS0);
			}
		}
		#endregion

		#region ADCL / ADCH

		/// <summary>
		/// Hold the last result in the layout that ADLAR selected when it was written. Changing
		/// ADLAR afterwards does not rearrange them, yet GetADCValue decodes them with the current
		/// ADLAR.
		/// </summary>
		private byte ADCL;
		private byte ADCH;

		#endregion

		#region ADCSRB

		/// <summary>
		/// ADCSRB trigger-source bit positions. Together the three bits select a source from 0 to 7
		/// in Tick's auto-trigger switch.
		/// </summary>
		private const int ADTS2 = 2;
		private const int ADTS1 = 1;
		private const int ADTS0 = 0;

		private bool ADCSRB_ADTS2 {
			get {
				return adcsrb_adts2;
			}
			set {
				adcsrb_adts2 = value;
				BitField.Set(ref ADCSRB_ADTS, ADTS2, value);
			}
		}
		private bool ADCSRB_ADTS1 {
			get {
				return adcsrb_adts1;
			}
			set {
				adcsrb_adts1 = value;
				BitField.Set(ref ADCSRB_ADTS, ADTS1, value);
			}
		}
		private bool ADCSRB_ADTS0 {
			get {
				return adcsrb_adts0;
			}
			set {
				adcsrb_adts0 = value;
				BitField.Set(ref ADCSRB_ADTS, ADTS0, value);
			}
		}

		/// <summary>
		/// Packed copy of the trigger source, maintained by the ADTS properties. Tick reads the
		/// source from ADCSRB &amp; 0x07 instead.
		/// </summary>
		private byte ADCSRB_ADTS;

		private bool adcsrb_adts2;
		private bool adcsrb_adts1;
		private bool adcsrb_adts0;

		#endregion
		#region ADCSRB GETTER/SETTER
		/// <summary>
		/// Only the low three bits exist here. Any other bits written are dropped and read back as
		/// 0.
		/// </summary>
		private byte ADCSRB {
			get {
				byte value = 0;
				if(ADCSRB_ADTS2)
					value |= (1 << ADTS2);
				if(ADCSRB_ADTS1)
					value |= (1 << ADTS1);
				if(ADCSRB_ADTS0)
					value |= (1 << ADTS0);
				return value;
			}
			set {
				ADCSRB_ADTS2 = (value & (1 << ADTS2)) == (1 << ADTS2);
				ADCSRB_ADTS1 = (value & (1 << ADTS1)) == (1 << ADTS1);
				ADCSRB_ADTS0 = (value & (1 << ADTS0)) == (1 << ADTS0);
			}
		}
		#endregion

		#region DIDR0

		private const int ADC5D = 5;
		private const int ADC4D = 4;
		private const int ADC3D = 3;
		private const int ADC2D = 2;
		private const int ADC1D = 1;
		private const int ADC0D = 0;

		private bool DIDR0_ADC5D;
		private bool DIDR0_ADC4D;
		private bool DIDR0_ADC3D;
		private bool DIDR0_ADC2D;
		private bool DIDR0_ADC1D;
		private bool DIDR0_ADC0D;

		#endregion
		#region DIDR0 GETTER/SETTER
		/// <summary>
		/// Six input bits are kept; bits 6 and 7 have no field and read as 0.
		/// </summary>
		private byte DIDR0 {
			get {
				byte value = 0;
				if(DIDR0_ADC5D)
					value |= (1 << ADC5D);
				if(DIDR0_ADC4D)
					value |= (1 << ADC4D);
				if(DIDR0_ADC3D)
					value |= (1 << ADC3D);
				if(DIDR0_ADC2D)
					value |= (1 << ADC2D);
				if(DIDR0_ADC1D)
					value |= (1 << ADC1D);
				if(DIDR0_ADC0D)
					value |= (1 << ADC0D);
				return value;
			}
			set {
				DIDR0_ADC5D = (value & (1 << ADC5D)) == (1 << ADC5D);
				DIDR0_ADC4D = (value & (1 << ADC4D)) == (1 << ADC4D);
				DIDR0_ADC3D = (value & (1 << ADC3D)) == (1 << ADC3D);
				DIDR0_ADC2D = (value & (1 << ADC2D)) == (1 << ADC2D);
				DIDR0_ADC1D = (value & (1 << ADC1D)) == (1 << ADC1D);
				DIDR0_ADC0D = (value & (1 << ADC0D)) == (1 << ADC0D);
			}
		}
		#endregion

		/// <summary>
		/// memory and controller are fetched from deviceManager in the constructor. clockSource
		/// supplies the clkADC clock whose tickEvent drives Tick, and pins supplies the channel
		/// voltages.
		/// </summary>
		private DataMemory memory;
		private InterruptController controller;
		private ATMegaPins pins;
		private ClockSource clockSource;
		#region PRR
		
		private const int PRADC = 0;

		private bool PRR_PRADC;

		#endregion
		#region PRR GETTER/SETTER
		/// <summary>
		/// While PRADC is set, Tick returns before doing anything, so the converter halts but keeps
		/// its state.
		/// </summary>
		private byte PRR {
			get {
				if(PRR_PRADC)
					return 1 << PRADC;
				return 0;
			}
			set {
				// Only a value exactly equal to 1 sets PRADC. For example, writing 0x81 leaves it
				// clear because other bits are present.
				PRR_PRADC =  value == (1 << PRADC);
			}
		}
		#endregion

		/// <summary>
		/// Index = MUX value 0..7. The array has only six entries, so MUX 6 or 7 converts 0 V in
		/// Tick.
		/// </summary>
		private ATMegaPins.Pins[] ADCPins = { ATMegaPins.Pins.PC0, ATMegaPins.Pins.PC1, ATMegaPins.Pins.PC2, ATMegaPins.Pins.PC3, ATMegaPins.Pins.PC4, ATMegaPins.Pins.PC5 };

		#region Adc handling

		/// <summary>
		/// The stored value becomes the input voltage for MUX channel 8 and is scaled against the
		/// reference like a pin voltage.
		/// </summary>
		public void SetTemperature(float temp) {
			Temperature = temp;
		}

		/// <summary>
		/// Splits a 10-bit result into the two data bytes. Left-adjusted, 1023 is shifted to
		/// 0xFFC0, giving high 0xFF and low 0xC0. Right-adjusted, high keeps only bits 9..8, so
		/// 1023 gives high 0x03 and low 0xFF.
		/// </summary>
		private void MakeADCValue(ushort value, out byte high, out byte low) {
			if(ADMUX_ADLAR) {
				value <<= 6;
				high = (byte)(value >> 8);
			}
			else {
				high = (byte)((value >> 8) & 0x03);
			}
			low = (byte)(value & 0xFF);
		}

		/// <summary>
		/// Reverses MakeADCValue from the current ADCH and ADCL; for example, left-adjusted 0xFF
		/// and 0xC0 give 0xFFC0 &gt;&gt; 6 = 1023. Unlike the bus handlers, it does not touch the
		/// ADCL read lock.
		/// </summary>
		public ushort GetADCValue() {
			if(ADMUX_ADLAR)
				return (ushort)(((ADCH << 8) + ADCL) >> 6);
			return (ushort)(((ADCH & 0x03) << 8) + ADCL);
		}

		/// <summary>
		/// While bADCLRead is set (ADCL has been read but ADCH not yet), a new result is dropped
		/// rather than held. Tick still sets ADIF for it.
		/// </summary>
		private void WriteADC(ushort value) {
			if(!bADCLRead) {
				byte high, low;
				MakeADCValue(value, out high, out low);
				ADCL = low;
				ADCH = high;
			}
		}

		/// <summary>
		/// The device manager must already hold the data memory and the interrupt controller, since
		/// both are cast and stored here. The handlers close over this instance, so bus reads and
		/// writes act directly on its fields.
		/// </summary>
		public AnalogDigitalConverter(DeviceManager deviceManager,
		                              RegisterFile f, ClockSource clockSource,
		                              ATMegaPins pins) {
			this.pins = pins;
			this.clockSource = clockSource;
			this.deviceManager = deviceManager;
			memory = (DataMemory)this.deviceManager[DeviceManager.Devices.DATA_MEMORY];
			controller = (InterruptController)this.deviceManager[DeviceManager.Devices.INTERRUPTCONTROLLER];
			
			// ADMUX is exposed as a whole byte with 0xEF passed for both read and write; bit 4 is
			// clear in 0xEF, matching the missing bit-4 field.
			f.getRegister(0x7C).makeReadWriteRegister(delegate {
			                                          	return ADMUX;
			                                          }, 0xEF,
			                                          delegate(byte content) {
			                                          	ADMUX = content;
			                                          }, 0xEF);

			f.getRegister(0x7A).registerBitReadHandler(ADEN, delegate() {
			                                           	return ADCSRA_ADEN;
			                                           });
			// Only a 0→1 change of ADEN sets ADENTurnedOn. Clearing ADEN does not cancel a running
			// conversion, but Tick returns early while ADEN is clear, which freezes the countdown.
			f.getRegister(0x7A).registerBitWriteHandler(ADEN, delegate(bool content) {
			                                            	if(!ADCSRA_ADEN && content)
			                                            		ADENTurnedOn = true;
			                                            	ADCSRA_ADEN = content;
			                                            });
			f.getRegister(0x7A).registerBitReadHandler(ADSC, delegate() {
			                                           	return ADCSRA_ADSC;
			                                           });
			// Writing 0 to ADSC is ignored, so a running conversion cannot be stopped this way.
			// Removing Tick before adding it keeps the handler attached only once when ADSC or
			// ADATE is written repeatedly.
			f.getRegister(0x7A).registerBitWriteHandler(ADSC, delegate(bool content) {
			                                            	if(content) {
			                                            		ADCSRA_ADSC = true;
			                                            		ADCClock cc = (ADCClock)clockSource.getClock(ClockSource.Clocks.clkADC);
			                                            		cc.tickEvent -= Tick;
			                                            		cc.tickEvent += Tick;
			                                            	}
			                                            });
			f.getRegister(0x7A).registerBitReadHandler(ADATE, delegate() {
			                                           	return ADCSRA_ADATE;
			                                           });
			// Setting ADATE also attaches Tick, so auto-triggered conversions can start without
			// ADSC. Clearing ADATE does not detach at once; Tick does that once ADSC is also
			// clear.
			f.getRegister(0x7A).registerBitWriteHandler(ADATE, delegate(bool content) {
			                                            	ADCSRA_ADATE = content;
			                                            	if(content) {
			                                            		ADCClock cc = (ADCClock)clockSource.getClock(ClockSource.Clocks.clkADC);
			                                            		cc.tickEvent -= Tick;
			                                            		cc.tickEvent += Tick;
			                                            	}
			                                            });
			f.getRegister(0x7A).registerBitReadHandler(ADIF, delegate() {
			                                           	return ADCSRA_ADIF;
			                                           });
			// Write-one-to-clear: writing 1 clears ADIF and writing 0 leaves it as is, so the
			// program cannot set the flag itself.
			f.getRegister(0x7A).registerBitWriteHandler(ADIF, delegate(bool content) {
			                                            	if(content) {
			                                            		ADCSRA_ADIF = false;
			                                            	}
			                                            });
			f.getRegister(0x7A).registerBitReadHandler(ADIE, delegate() {
			                                           	return ADCSRA_ADIE;
			                                           });
			f.getRegister(0x7A).registerBitWriteHandler(ADIE, delegate(bool content) {
			                                            	ADCSRA_ADIE = content;
			                                            });
			f.getRegister(0x7A).registerBitReadHandler(ADPS2, delegate() {
			                                           	return ADCSRA_ADPS2;
			                                           });
			f.getRegister(0x7A).registerBitWriteHandler(ADPS2, delegate(bool content) {
			                                            	ADCSRA_ADPS2 = content;
			                                            });
			f.getRegister(0x7A).registerBitReadHandler(ADPS1, delegate() {
			                                           	return ADCSRA_ADPS1;
			                                           });
			f.getRegister(0x7A).registerBitWriteHandler(ADPS1, delegate(bool content) {
			                                            	ADCSRA_ADPS1 = content;
			                                            });
			f.getRegister(0x7A).registerBitReadHandler(ADPS0, delegate() {
			                                           	return ADCSRA_ADPS0;
			                                           });
			f.getRegister(0x7A).registerBitWriteHandler(ADPS0, delegate(bool content) {
			                                            	ADCSRA_ADPS0 = content;
			                                            });
			
			// Reading ADCL locks the result registers until ADCH is read, so the two bytes of one
			// result are not mixed with a newer one. Writes through these handlers bypass the
			// lock.
			f.getRegister(0x78).makeReadWriteRegister(delegate {
			                                          	bADCLRead = true;
			                                          	return ADCL;
			                                          },
			                                          delegate(byte content) {
			                                          	ADCL = content;
			                                          });
			// Reading ADCH releases the lock. Reading ADCH without first reading ADCL does not
			// take the lock.
			f.getRegister(0x79).makeReadWriteRegister(delegate {
			                                          	bADCLRead = false;
			                                          	return ADCH;
			                                          },
			                                          delegate(byte content) {
			                                          	ADCH = content;
			                                          });
			
			f.getRegister(0x7B).registerBitReadHandler(ADTS2, delegate() {
			                                           	return ADCSRB_ADTS2;
			                                           });
			f.getRegister(0x7B).registerBitWriteHandler(ADTS2, delegate(bool content) {
			                                            	ADCSRB_ADTS2 = content;
			                                            });
			f.getRegister(0x7B).registerBitReadHandler(ADTS1, delegate() {
			                                           	return ADCSRB_ADTS1;
			                                           });
			f.getRegister(0x7B).registerBitWriteHandler(ADTS1, delegate(bool content) {
			                                            	ADCSRB_ADTS1 = content;
			                                            });
			f.getRegister(0x7B).registerBitReadHandler(ADTS0, delegate() {
			                                           	return ADCSRB_ADTS0;
			                                           });
			f.getRegister(0x7B).registerBitWriteHandler(ADTS0, delegate(bool content) {
			                                            	ADCSRB_ADTS0 = content;
			                                            });

			f.getRegister(0x7E).makeReadWriteRegister(delegate {
			                                          	return DIDR0;
			                                          },
			                                          0x1F,
			                                          delegate(byte content) {
			                                          	DIDR0 = content;
			                                          }, 0x1F);

			// Bit 0 of 0x64 is the only PRR bit handled here, and it goes through per-bit handlers
			// rather than the PRR property.
			f.getRegister(0x64).registerBitReadHandler(PRADC, delegate() {
			                                           	return PRR_PRADC;
			                                           });
			f.getRegister(0x64).registerBitWriteHandler(PRADC, delegate(bool content) {
			                                            	PRR_PRADC = content;
			                                            });

		}

		#endregion

		/// <summary>
		/// In free-running mode (source 0), this stays set after the first ADSC-started conversion,
		/// so each later idle cycle starts another conversion without ADSC. It is cleared when
		/// ADATE is off or a source from 1 to 7 is chosen.
		/// </summary>
		private bool prevAutoTriggered;

		/// <summary>
		/// True between a read of ADCL and the following read of ADCH.
		/// </summary>
		private bool bADCLRead;

		/// <summary>
		/// Set by a 0→1 write of ADEN and consumed by the next conversion start, which then takes
		/// 25 cycles.
		/// </summary>
		private bool ADENTurnedOn;
		private float Temperature;

		/// <summary>
		/// Counts clkADC ticks since the last ADC cycle; Tick resets it when the prescaler factor
		/// is reached.
		/// </summary>
		private int prescalerCount;

		/// <summary>
		/// awaitingConversion marks a conversion in progress. conversionTicks counts its remaining
		/// ADC cycles, and conversionValue holds the result computed at its start, so input changes
		/// during the countdown do not affect it.
		/// </summary>
		private bool awaitingConversion;
		private int conversionTicks;
		private ushort conversionValue;

		/// <summary>
		/// Indexed by the ADCSRB trigger source; entry 0 is never filled because source 0 is
		/// free-running. ActiveIntState holds the selected source's level from the previous idle
		/// cycle, for edge detection.
		/// </summary>
		private bool[] IntStates = new bool[8];
		private bool ActiveIntState;

		/// <summary>
		/// Runs once per clkADC tick while subscribed. PRR and ADEN are checked before the
		/// prescaler count moves, so a disabled converter does not advance. Everything after the
		/// prescaler switch runs once per ADC cycle.
		/// </summary>
		public override void Tick() {
			if(PRR_PRADC)
				return;
			if(!ADCSRA_ADEN)
				return;
			prescalerCount++;
			
			switch(ADCSRA_ADPS) {
				case 0:
				case 1:
					// Prescaler 0 and 1 both divide by 2. Factor = 2^ADPS otherwise, e.g. ADPS=5 →
					// 32 ticks per ADC cycle. prescalerCount resets once the factor is reached,
					// also when ADPS is lowered below the current count.
					if(prescalerCount < 2)
						return;
					break;
				case 2:
					if(prescalerCount < 4)
						return;
					break;
				case 3:
					if(prescalerCount < 8)
						return;
					break;
				case 4:
					if(prescalerCount < 16)
						return;
					break;
				case 5:
					if(prescalerCount < 32)
						return;
					break;
				case 6:
					if(prescalerCount < 64)
						return;
					break;
				case 7:
					if(prescalerCount < 128)
						return;
					break;
			}
			
			// Snapshots are taken before any change so that only registers whose value actually
			// changed are reported to memory at the end.
			prescalerCount = 0;
			byte oldADCSRA = ADCSRA;
			byte oldADCL = ADCL;
			byte oldADCH = ADCH;
			
			if(awaitingConversion) {
				conversionTicks--;
				// The countdown starts on the cycle after the trigger. With a count of 13, the
				// result lands 13 ADC cycles after the cycle that started the conversion.
				if(conversionTicks == 0) {
					WriteADC(conversionValue);
					ADCSRA_ADIF = true;
					ADCSRA_ADSC = false;
					awaitingConversion = false;
				}
			}
			else {
				bool triggerConversion = false;
				// Sampled on each idle ADC cycle; each entry is one bit of a data-memory byte at
				// the addresses and positions written here. They are not sampled during a
				// conversion, so an edge that occurs mid-conversion is seen at the first idle
				// cycle if the level is still high.
				byte EICRA = memory[0x50];
				byte EIMSK = memory[0x3C];
				byte PCICR = memory[0x35];
				byte PCMSK1 = memory[0x36];
				IntStates[1] = BitField.Get(EICRA, 4);
				IntStates[2] = BitField.Get(EIMSK, 0);
				IntStates[3] = BitField.Get(PCICR, 1);
				IntStates[4] = BitField.Get(PCICR, 0);
				IntStates[5] = BitField.Get(PCMSK1, 2);
				IntStates[6] = BitField.Get(PCMSK1, 0);
				IntStates[7] = BitField.Get(PCMSK1, 5);

				// For source 0, once an ADSC-started conversion has run, prevAutoTriggered keeps
				// retriggering. For sources 1..7, a conversion starts on a rising edge: the
				// previous level in ActiveIntState was false and the new one is true. For example,
				// a bit going 0→1 triggers once, and staying at 1 does not retrigger.
				if(ADCSRA_ADATE) {
					switch(ADCSRB & 0x07) {
						case 0:
							if(prevAutoTriggered) {
								triggerConversion = true;
								break;
							}
							triggerConversion = ADCSRA_ADSC;
							if(triggerConversion) {
								prevAutoTriggered = true;
							}
							break;
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
						case 6:
						case 7:
							bool newIntState = IntStates[ADCSRB & 0x07];
							triggerConversion = !ActiveIntState && newIntState;
							prevAutoTriggered = false;
							break;
					}
				}
				else {
					// Without auto-trigger, a conversion starts when ADSC is set and none is
					// running. Completion clears ADSC, so one write gives one conversion.
					triggerConversion = ADCSRA_ADSC;
					prevAutoTriggered = false;
				}
				
				if(triggerConversion) {
					// Set even for auto-triggered starts, so ADSC reads as 1 while any conversion
					// runs.
					ADCSRA_ADSC = true;
					awaitingConversion = true;
					float volt = 0;
					float vref;
					// ADMUX_REFS holds REFS1:REFS0. Values 0 and 2 use AREF, 1 uses AVcc, and 3
					// uses a fixed 1.1 V.
					switch(ADMUX_REFS) {
						case 0x0:
							vref = (float)VoltageReference.AREF;
							break;
						case 0x1:
							vref = (float)VoltageReference.AVcc;
							break;
						case 0x3:
							vref = 1.1f;
							break;
						default:
						case 0x2:
							vref = (float)VoltageReference.AREF;
							break;
					}
					
					// The channel comes from the low four ADMUX bits. Channels 0..7 read a pin
					// voltage, 8 uses the SetTemperature value, 14 a fixed 1.1 V, and 9..13 and 15
					// give 0 V.
					switch(ADMUX & 0x0F) {
						case 0x0:
						case 0x1:
						case 0x2:
						case 0x3:
						case 0x4:
						case 0x5:
						case 0x6:
						case 0x7:
							volt = (ADMUX & 0x0F) < ADCPins.Length ? (float)pins.GetVoltage(ADCPins[ADMUX & 0x0F]) : 0f;
							break;
						case 0x8:
							volt = Temperature;
							break;
						case 0x9:
						case 0xA:
						case 0xB:
						case 0xC:
						case 0xD:
							break;
						case 0xE:
							volt = 1.1f;
							break;
						case 0xF:
							volt = 0.0f;
							break;
					}
					// Result = volt*1024/vref truncated, e.g. 2.5 V with vref 5 V gives 512. Volt
					// exactly equal to vref is pinned to 1023. A volt above vref is clamped to 1023,
					// and a zero or negative vref gives 0.
					if(vref > 0) {
						if(volt == vref)
							conversionValue = 1023;
						else
							conversionValue = (ushort)System.Math.Min((volt * 1024f) / vref, 1023f);
					}
					else {
						conversionValue = 0;
					}
					
					// ADENTurnedOn is cleared once used, so only the first conversion after enable
					// takes 25 ADC cycles.
					if(ADENTurnedOn) {
						conversionTicks = 25;
						ADENTurnedOn = false;
					}
					else
						conversionTicks = 13;
				}
				// The edge baseline is updated only for sources 1..7. While source 0 is selected,
				// it keeps the level last seen for a nonzero source.
				if((ADCSRB & 0x07) != 0)
					ActiveIntState = IntStates[ADCSRB & 0x07];
			}
			
			// Completion clears ADSC, so a single non-auto conversion detaches in the same cycle
			// its result is written. The next ADSC or ADATE write reattaches Tick.
			if(!ADCSRA_ADSC && !ADCSRA_ADATE) {
				// Unsubscribe from clkADC if we do not have it requested anymore
				((ADCClock)clockSource.getClock(ClockSource.Clocks.clkADC)).tickEvent -= Tick;
			}
			
			// Notify others of changes in memory maps
			if(oldADCSRA != ADCSRA)
				memory.IndicateRegisterChange(0x7A);
			if(oldADCL != ADCL) {
				memory.IndicateRegisterChange(0x78);
			}
			if(oldADCH != ADCH) {
				memory.IndicateRegisterChange(0x79);
			}

			// The interrupt is raised on every ADC cycle while both flags are set. ClearADCFlag is
			// registered so that servicing the vector clears ADIF.
			if(ADCSRA_ADIF && ADCSRA_ADIE) {
				controller.SetPending(InterruptController.InterruptVectors.ADC);
				controller.setIntVecClearer(InterruptController.InterruptVectors.ADC, ClearADCFlag);
			}
		}

		/// <summary>
		/// Restores register defaults and detaches from clkADC. The ADCL lock, the prescaler count
		/// and any conversion in progress are cleared. PRR is left as it was.
		/// </summary>
		public override void Reset() {
			// Assigning through the composite setters also zeroes the packed ADMUX_REFS,
			// ADMUX_MUX, ADCSRA_ADPS and ADCSRB_ADTS bytes. ADENTurnedOn, prevAutoTriggered,
			// ActiveIntState and Temperature keep their values.
			ADMUX = 0;
			ADCSRA = 0;
			ADCL = 0;
			ADCH = 0;
			ADCSRB = 0;
			DIDR0 = 0;
			bADCLRead = false;
			prescalerCount = 0;
			awaitingConversion = false;
			conversionTicks = 0;

			((ADCClock)clockSource.getClock(ClockSource.Clocks.clkADC)).tickEvent -= Tick;
		}

		/// <summary>
		/// Registered in Tick as the clearer for the ADC vector, so the interrupt controller can
		/// call it to clear ADIF.
		/// </summary>
		private void ClearADCFlag() {
			ADCSRA_ADIF = false;
		}
	}
}
