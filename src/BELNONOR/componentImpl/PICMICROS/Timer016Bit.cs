/*
 * Generates an assembly program that increments the standard latch once per Timer0 overflow while
 * the main loop idles. The reset vector skips the handler to INIT, which makes the port outputs,
 * clears it, sets up Timer0 with prescaler 16 and then enables T0IE and GIE.
 */
using belnonor.componentImpl.PICMICROS;
using System;  



namespace belnonor.componentImpl.PICMICROS
{
    class Timer016Bit : SampleGen
    {
    public Timer016Bit() {

    }

		public override String Description()
		{
			return "Increments " + device.StdPort  + " by counting interrupts as the 16 bit timer0 overflows " +
			"with a prescalor of 16. This gives aproximately 1 second increments at 4Mhz (1Mip)";
		}

		public override String SampleName()
		{
			return "Timer016Bit";
		}

		public override Boolean preConditions(DeviceSim device)
		{
			return device.supports16BitTimer0;
		}


		public override void create()
		{


            PrintStarRow();
            PrintCentered( SampleName() );
            PrintStarRow();
            PrintTrucated( Description() );
            PrintStarRow();

            this.printHeader();
 			this.ORG(0);
			PrintLn();
            this.doGOTO( "INIT");
            this.ORG(this.device.InterruptVector);
                this.INCF_F( device.StdLat );
                this.PrintLn("\tBCF INTCON, T0IF ");
				this.RETFIE();
            this.Label("INIT");
			this.PrintLn(";Configure the LED Port as all Output");
			this.SetTRIS(this.device.StdTris, 0x00);
			this.CLRF(this.device.StdLat);
			// With a 16-bit count and prescaler 16, an overflow comes every 65536 × 16 = 1,048,576
			// instruction cycles, about 1.05 s at 1 MIPS.
			this.initTimer0(true,false,false,true,16);
			this.PrintLn("\tBSF INTCON, T0IE ");
			this.PrintLn("\tBSF INTCON, GIE ");
			this.Label("MAIN");
            doGOTO("MAIN");
            doEnd();
        }
        
    
        

    }
    }
