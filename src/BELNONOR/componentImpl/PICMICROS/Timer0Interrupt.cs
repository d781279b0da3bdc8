/*
 * Generates an assembly program whose Timer0 overflow handler counts down counterLSB and, on each
 * wrap, advances counterMSB and copies it to the standard latch. INIT makes the port outputs,
 * clears it, sets Timer0 with prescaler 8 and enables T0IE, then GIE.
 */
using belnonor.componentImpl.PICMICROS;
using System;  



namespace belnonor.componentImpl.PICMICROS
{
    class Timer0Interrupt : SampleGen
    {
    public Timer0Interrupt() {

    }

		public override String Description()
		{
			return "Increments " + device.StdPort  + " by counting interrupts as the timer0 overflows";
		}

		public override String SampleName()
		{
			return "Timer0Int";
		}

		public override void create()
		{

 			String COUNTER_LSB = "counterLSB";
 			String COUNTER_MSB = "counterMSB";

              PrintStarRow();
             
              PrintCentered( SampleName() );


             PrintStarRow();
             PrintTrucated( Description() );


            PrintStarRow();
            
            printHeader();



			declareVariable( COUNTER_LSB );
			declareVariable( COUNTER_MSB );

			ORG( 0 );

            PrintLn();

			doGOTO("INIT");

			ORG( device.InterruptVector );
                this.PrintLn("\tBCF INTCON, T0IF ");
                // DECFSZ returns early unless counterLSB has just reached zero. Its next decrement
                // wraps it to 255, so counterMSB and the latch advance once every 256 overflows.
                this.DECFSZ_F( COUNTER_LSB );
				this.RETFIE();
                this.INCF_F( COUNTER_MSB );
                this.MOVF_W( COUNTER_MSB );
                this.MOVWF( device.StdLat );
				this.RETFIE();

			Label("INIT");

			this.PrintLn(";Configure the LED Port as all Output");
			this.SetTRIS(this.device.StdTris, 0x00);
			this.CLRF(this.device.StdLat);
			this.initTimer0(true,true,false,true,8);
			this.PrintLn("\tBSF INTCON, T0IE ");
			this.PrintLn("\tBSF INTCON, GIE ");
			Label("MAIN");
			doGOTO("MAIN");
		this.doEnd();
        }
        
  

    }
    }
