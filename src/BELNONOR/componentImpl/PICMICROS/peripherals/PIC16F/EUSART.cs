/*
 * Reuses the PIC18F EUSART behaviour at PIC16F register addresses. Each constructor lets the base
 * build its map from its own default list and then keeps five addresses of its own. Read and write
 * compare an address directly against those five rather than going through the base map, which is
 * indexed by address minus 0xF00. getRegisterAddresses reports the five addresses instead of the
 * base list.
 */
using belnonor;
using belnonor.componentImpl.PICMICROS.peripherals.PIC18F;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC16F
{
	class EUSART : belnonor.componentImpl.PICMICROS.peripherals.PIC18F.EUSART, ISFR
	{
		int[] sfrs;

		int SFR_TXSTA;
		int SFR_TXREG;
		int SFR_RCSTA;
		int SFR_RCREG;
		int SFR_SPBRG;

		public EUSART(DeviceSim device, Port TXPort, int TXPinNo, ref com.solvaria.interfaces.IOpenBELNONORVoltage RCPin, belnonor.componentImpl.PICMICROS.interruptControl.InterruptBit RCIF, belnonor.componentImpl.PICMICROS.interruptControl.InterruptBit TXIF) :
			base(device, TXPort, TXPinNo, ref RCPin, RCIF, TXIF)
		{

			sfrs = new int[] {0x98, 0x19, 0x18, 0x1A, 0x99 };

			SFR_TXSTA = 0x98;
			SFR_TXREG = 0x19;
			SFR_RCSTA = 0x18;
			SFR_RCREG = 0x1A;
			SFR_SPBRG = 0x99;
		}

		public EUSART(int[] sfrs, DeviceSim device, Port TXPort, int TXPinNo, ref com.solvaria.interfaces.IOpenBELNONORVoltage RCPin, belnonor.componentImpl.PICMICROS.interruptControl.InterruptBit RCIF, belnonor.componentImpl.PICMICROS.interruptControl.InterruptBit TXIF) :
			base(device, TXPort, TXPinNo, ref RCPin, RCIF, TXIF)
		{

			// Defaults are set first and then replaced from the argument. The array needs at least
			// five entries, in the order TXSTA, TXREG, RCSTA, RCREG, SPBRG, matching
			// SpecialFunctionRegisters.
			this.sfrs = new int[] { 0x98, 0x19, 0x18, 0x1A, 0x99 };

			SFR_TXSTA = 0x98;
			SFR_TXREG = 0x19;
			SFR_RCSTA = 0x18;
			SFR_RCREG = 0x1A;
			SFR_SPBRG = 0x99;


			this.sfrs = sfrs;

			SFR_TXSTA = sfrs[0];
			SFR_TXREG = sfrs[1];
			SFR_RCSTA = sfrs[2];
			SFR_RCREG = sfrs[3];
			SFR_SPBRG = sfrs[4];
		}


		public static string[] SpecialFunctionRegisters() 
		{
			return new string[] { "TXSTA", "TXREG", "RCSTA", "RCREG", "SPBRG" };
		}

		public override int[] getRegisterAddresses()
		{
			return sfrs;
		}

		public override int read(int address)
		{
			int ret=0;

			 // Addresses are tested in order, so if two entries share an address the earlier
			 // register wins; an address that matches none reads as 0.
			 if(address == SFR_TXSTA)
			 {
				 ret= TXSTA;
			 }
			 else if(address == SFR_TXREG)
			 {
				 ret=TXREG;
			 }
			 else if(address == SFR_RCSTA)
			 {
				 ret = RCSTA;
			 }
			 else if(address == SFR_RCREG)
			 {
				 ret = RCREG;
			 }
			 else if(address == SFR_SPBRG)
			 {
				 ret = SPBRG;
			 }

			 return ret;
		}

		public override void write(int address, int value)
		{
			 // RCREG writes are discarded. Unlike the base write, a TXREG write here sends no
			 // character to stdOut.
			 if(address == SFR_TXSTA)
			 {
				 TXSTA = value;
			 }
			 else if(address == SFR_TXREG)
			 {
				 TXREG = value;
			 }
			 else if(address == SFR_RCSTA)
			 {
				 RCSTA = value;
			 }
			 else if(address == SFR_RCREG)
			 {
			 }
			 else if(address == SFR_SPBRG)
			 {
				 SPBRG = value;
			 }
		}
	}
}
