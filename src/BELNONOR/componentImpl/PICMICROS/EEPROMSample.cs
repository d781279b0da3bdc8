/*
 * Generates a PIC assembly program that writes a descending count into EEPROM, checks each byte in
 * the write-complete interrupt, then reads address 0 back by polling. The main loop loads W, sets
 * WAIT bit 0, starts the write and spins until the handler clears the bit, so one write finishes
 * before the next begins. A mismatch seen by the handler sets latch bit 5, and the final check
 * sets latch bit 0 only while port bit 5 is clear.
 */
using belnonor.componentImpl.PICMICROS;
using System;  




namespace belnonor.componentImpl.PICMICROS
{
    class EEPROMSample : SampleGen
    {
    public EEPROMSample() {

    }

		public override Boolean preConditions(DeviceSim device)
		{
			return device.supportsEEPROM;
		}

		public override String Description() {
        return "Read and writes to the EEPROM";
        }

        public override String SampleName() {
        return "EEPROM";
        }

		public override void create() {
        String WAIT_REG = "WAIT";
        String ADDRESS_LSB = "ADDRESSLSB";
        String ADDRESS_MSB = "ADDRESSMSB";
        String VALUE = "VALUE";

            PrintStarRow();
            PrintCentered("EEPROM");
            printHeader();


			declareVariable( WAIT_REG );
			declareVariable( ADDRESS_LSB );
			declareVariable( ADDRESS_MSB );
			declareVariable( VALUE );
			
			PrintLn();


			this.ORG( 0 );
			doGOTO("INIT");

			this.ORG( device.InterruptVector );

			this.PrintLn(";EE Value written - ready to be read back");
			device.EEPROMRead(@out,ADDRESS_LSB,ADDRESS_MSB);
			// XORing the read-back byte with VALUE sets Z only when the two are equal, so bit 5 is
			// set only on a mismatch.
			this.XORWF_W( VALUE );
			this.BTFSS("STATUS", "Z" );
			this.BSF(this.device.StdLat, "5" );

			device.EEPROMClearInterruptFlag( @out );

			BCF(WAIT_REG ,"0" );
			this.RETFIE();



			this.Label("INIT");
			SetTRIS(device.StdTris, 0);
			device.EEPROMConfigureInterrupt(@out);


			this.Label("MAIN");
			this.MOVLW(0);
			MOVWF( ADDRESS_LSB );
			if(device.EEPROMSize <= 256) {
				this.MOVLW(device.EEPROMSize - 1);
				MOVWF( VALUE );
			}
			this.Label("Loop");
			MOVF_W( VALUE );
			BSF( WAIT_REG, "0" );
			device.EEPROMWrite(@out,ADDRESS_LSB,ADDRESS_MSB);
			BSF("INTCON", "GIE" );

			this.Label("waitForWriteInterrupt");
			this.BTFSC( WAIT_REG,"0" );
			this.doGOTO("waitForWriteInterrupt");

			if(device.EEPROMSize <= 256) {
					INCF_F( ADDRESS_LSB );
			}
			// DECFSZ ends the loop when VALUE reaches zero. With EEPROMSize 128, addresses 0..126
			// receive 127 down to 1.
			this.DECFSZ_F( VALUE );
			this.doGOTO("Loop");

			this.PrintLn(";Read address 0 as polled not interrupt");
			this.MOVLW(0);
			MOVWF( ADDRESS_LSB );
			device.EEPROMRead(@out,ADDRESS_LSB,ADDRESS_MSB);
            device.EEPROMPoll(@out);
            BTFSS( this.device.StdPort, "5" );
            BSF( this.device.StdLat, "0" );
			
            this.doGOTO("$");



		this.doEnd();
        }

    }

}
