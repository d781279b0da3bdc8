/*
 * Generates an assembly program that counts INT0 edges in an interrupt handler and shows the count
 * on the standard latch while the main loop idles. INIT makes the INT0 pin an input, clears the
 * latch, enables INT0 through the device and sets GIE.
 */
using belnonor.componentImpl.PICMICROS;
using System;  



namespace belnonor.componentImpl.PICMICROS
{
    class INT0 : SampleGen
    {
    public INT0() {

    }

		public override String Description()
		{
			return "Increments " + device.StdPort  + " by counting rising edges on the INT0 pin";
		}

		public override String SampleName()
		{
			return "INT0";
		}

		public override void create()
		{

            String INT0_COUNTER_REG = "Counter";
            String TEMP_REG = "Temp";

			printHeader();
			declareVariable( INT0_COUNTER_REG );
			declareVariable( TEMP_REG );
			this.ORG(0);
			PrintLn();
            this.doGOTO( "INIT");
            this.ORG(this.device.InterruptVector);
              // When INT0 is on pin 0, the counter steps by two per edge. Otherwise bits 0-1 of
              // the output come from the counter and bits 3-7 from the counter shifted left one
              // place, so bit 2 is always 0; for example, counter 5 gives (10 & 0xF8) | (5 & 3) =
              // 9.
              if (Convert.ToDouble(device.INT0_PIN) == 0)
              {
                this.INCF_F( INT0_COUNTER_REG );
                this.INCF_F( INT0_COUNTER_REG );
                this.MOVF_W( INT0_COUNTER_REG );
              }
              else {
                this.INCF_F( INT0_COUNTER_REG );
                this.RLF_W( INT0_COUNTER_REG );
                this.ANDLW("0xF8");
                this.MOVWF( TEMP_REG );
                this.MOVF_W( INT0_COUNTER_REG );
                this.ANDLW( "3" );
                this.IORWF_W( TEMP_REG );
              }
              this.MOVWF( this.device.StdLat );
              device.clearInterrupt0Flag(@out);
              this.RETFIE();
			this.Label("INIT");
			this.PrintLn(";Configure the LED Port as all Output");
			// When the INT0 pin shares the LED port's TRIS, its bit is set in the mask written
			// there. Otherwise the port becomes all outputs and the pin's own TRIS bit is set.
			if ((device.INT0_TRIS == this.device.StdTris))
			{
				this.SetTRIS(this.device.StdTris, (1 << Convert.ToInt32(device.INT0_PIN)));
			}
			else
			{
				this.SetTRIS(this.device.StdTris, 0x00);
				BSF(device.INT0_TRIS,device.INT0_PIN );
			}

			this.CLRF(this.device.StdLat);
			device.initINT0(@out, true, true);
			this.PrintLn("\tBSF INTCON, GIE ");
			this.Label("MAIN");
			this.doGOTO("MAIN");
		this.doEnd();
        }
        
    
        


    }
    }
