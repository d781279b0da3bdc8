/*
 * Generates a PIC assembly program that samples analog channel 0 and shows the reading on the
 * standard latch. It alternates forever between a polled conversion and an interrupt-driven one.
 * The reset vector jumps past the interrupt handler to INIT, and both paths share the
 * Sample.Display subroutine. Bit 0 of WAIT is the handshake: the main loop sets it before starting
 * a conversion and spins until the handler clears it.
 */
using belnonor.componentImpl.PICMICROS;
using System;  



namespace belnonor.componentImpl.PICMICROS
{
    class ADC: SampleGen
    {
       
         public ADC()
            {
            }

     

		public override Boolean preConditions(DeviceSim device)
		{
			return device.supportsADC;
		}

        public override String Description() {
        return "Reads the analog channel and outputs a level to the bar graph";
        }

        public override String SampleName() {
        return "ADC";
        }

		public override void create() {


        String WAIT_REG = "WAIT";
        String TEMP_REG = "TEMP";
        String SAMPLE_LSB = "SampleLSB";
        String SAMPLE_MSB = "SampleMSB";



            PrintStarRow();
            PrintCentered("ADC");
            printHeader();
            PrintLn();

			declareVariable( WAIT_REG );
			declareVariable( TEMP_REG );
			declareVariable( SAMPLE_LSB );
			declareVariable( SAMPLE_MSB );

			PrintLn();
			this.ORG( 0 );
			doGOTO("INIT");

			this.ORG( device.InterruptVector );

				this.PrintLn(";ADC Sample Ready");
                this.doCall("Sample.Display");
                BCF(WAIT_REG, "0" );
                device.ADCClearInterruptFlag( @out );
                this.RETFIE();


			this.Label("INIT");

			this.SetTRIS(device.StdTris, 0);
            PrintLn(";Configure the ADC 0 Channel");
            device.ADCconfigure(@out, 0);


			this.Label("MAIN");
			// In the polled pass, setting GO starts a conversion and the hardware clears GO when
			// it ends, so the BTFSC loop exits then. The ADC flag is cleared afterwards so that
			// the conversion just finished is not seen as pending once GIE is set.
			BSF("ADCON0", "GO");
			Label("Sample.Polled");
			BTFSC("ADCON0", "GO");
			doGOTO("Sample.Polled");
			
				

            doCall("Sample.Display");
            device.ADCClearInterruptFlag(@out);


            device.ADCEnableInterrupt( @out );
            BSF( "INTCON", "GIE" );
            BSF( WAIT_REG,  "0" );
            BSF( "ADCON0", "GO ; Start Sample" );
            Label( "Sample.WaitForSample" );
            BTFSC( WAIT_REG,  "0" );
            doGOTO( "Sample.WaitForSample" );
            BCF( "INTCON", "GIE" );
            doGOTO( "MAIN" );

            this.Label("Sample.Display");
            device.ADCRead(@out,SAMPLE_LSB,SAMPLE_MSB);
            // Two rotate-through-carry passes over MSB:LSB shift the result right by two, and the
            // last pass lands in W, so W holds bits 9..2. For example, MSB=0x03 and LSB=0xFF give
            // W=0xFF. On PIC18 the rotate mnemonic is RRCF.
            if (device is DeviceFamilyPIC18F) {
            			RRCF_F( SAMPLE_MSB );
            			RRCF_F( SAMPLE_LSB );
            			RRCF_F( SAMPLE_MSB );
            			RRCF_W( SAMPLE_LSB );
            		} else {
            			RRF_F( SAMPLE_MSB );
            			RRF_F( SAMPLE_LSB );
            			RRF_F( SAMPLE_MSB );
            			RRF_W( SAMPLE_LSB );
            
            		}
            
            
            		MOVWF(this.device.StdLat);
            		doRETURN();
            
            
            		this.doEnd();
        }

    }

}
