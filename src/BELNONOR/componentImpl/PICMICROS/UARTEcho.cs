/*
 * Generates an assembly program that echoes each byte the UART receives back out from its receive
 * interrupt and toggles standard port bit 0 per byte. INIT makes the standard port outputs, sets
 * RX as an input and TX as an output, initialises the UART, and enables peripheral and global
 * interrupts. The main loop idles.
 */
using belnonor.componentImpl.PICMICROS;
using System;  


namespace belnonor.componentImpl.PICMICROS
{
    class UARTEcho : SampleGen
    {


		public UARTEcho()
		{
			
		}

		public override Boolean preConditions(DeviceSim device)
		{
			return !device.DeviceName.Contains("16F84A") && !device.DeviceName.StartsWith("12");
		}

		public override String Description()
		{
			String msg;

			msg = "Echoes bytes received on UART RX on the UART TX at 9600baud \r\n" +
			";to use start hyperterminal or similar with IP address \r\n" +
			";localhost or 127.0.0.1 and port 5000 and start typing.";

			return msg;
		}

		public override String SampleName()
		{
			return "UARTEcho";
		}

		public override void create()
		{

			this.PrintStarRow();
			this.PrintCentered(this.SampleName());
			this.PrintStarRow();
			this.PrintTrucated(this.Description());
			this.PrintStarRow();
			this.printHeader();
			this.ORG(0);
			this.PrintLn();
			doGOTO("INIT");
			this.ORG(this.device.InterruptVector);

			// The handler spins until TXIF shows TXREG is empty before copying RCREG into it, so a
			// byte still waiting to be sent is not overwritten.
			this.Label("WaitForTXRegister");
			this.BTFSS("PIR1", "TXIF");
			this.doGOTO("WaitForTXRegister");
			this.MOVF_W("RCREG");
			this.MOVWF("TXREG");
			// XOR with 1 flips only bit 0 of the port, giving one visible toggle per echoed byte.
			this.MOVLW((1));
			this.XORWF_F(this.device.StdPort);
			this.PrintLn("\tBCF PIR1,RCIF \t\t;Clear the Receive Interrupt ");

			this.RETFIE();
			device.clearInterrupt0Flag(@out);

			this.Label("INIT");

			this.PrintLn(";Setup the output port to print results");
			device.SetTRIS(@out, (this.device.StdTris),0);

			this.PrintLn(";Setup the RX Pin as a input");
			device.SetTRISBit(@out, (this.device.UART0Tris), device.UART0_RXPin, false);

			this.PrintLn(";Setup the TX Pin as a output");
			device.SetTRISBit(@out, (this.device.UART0Tris), device.UART0_TXPin, true);


			this.PrintLn(";Setup the UART at 9600 baud ( at 4mhz ) ");
			device.initUART0(@out);

			this.PrintLn("\tBSF INTCON, PEIE ;Enabled Peripheral Interrupt");
			this.PrintLn("\tBSF INTCON, GIE ;Enabled GLobal Interrupts");
			this.Label("MAIN");
			this.doGOTO("MAIN");
			doEnd();
		}
    }

}
