/*
 * Generates an assembly program that copies the free-running Timer0 low byte onto the standard
 * port in an endless loop. Timer0 runs from the internal clock with prescaler 128, and no
 * interrupt handler is emitted.
 */
using belnonor.componentImpl.PICMICROS;
using System;  



namespace belnonor.componentImpl.PICMICROS
{
	class Timer0Clocked : SampleGen
    {
    public Timer0Clocked() {

    }

		public override String Description()
		{
			return "Increments " + device.StdPort  + " by clocking Timer0 with the internal clock with "+
			"a prescalor of 128";
		}

		public override String SampleName()
		{
			return "Timer0Clocked";
		}

		public override void create()
		{
       

              PrintStarRow();
             
              PrintCentered( SampleName() );


             PrintStarRow();
             PrintTrucated( Description() );


            PrintStarRow();
            
            printHeader();


             
			// With no handler and no reset jump, the set-up code itself starts at address 0.
			ORG( 0 );

            PrintLn();

			this.PrintLn(";Configure the LED Port as all Output");
			this.SetTRIS(this.device.StdTris, 0x00);
			this.initTimer0(true,true,false,true,128);
			this.Label("MAIN");
			this.MOVF_W( device.SFR_TMRL );
			this.MOVWF( device.StdPort );

			doGOTO("MAIN");
		this.doEnd();
        }
        
   

    }
}
