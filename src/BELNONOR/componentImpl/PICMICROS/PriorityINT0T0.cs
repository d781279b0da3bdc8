/*
 * Generates a PIC18 program with prioritised interrupts. Timer0 drives a low-priority handler that
 * busy-waits and increments LATB, while INT0 edges go to the high-priority handler. FLAGS bit 0 is
 * set for the whole low-priority handler, so LATC counts only the INT0 edges that pre-empt it.
 * TEMP and FLAGS sit at fixed file-register addresses through EQU rather than declareVariable.
 */
using belnonor.componentImpl.PICMICROS;
using System;  



namespace belnonor.componentImpl.PICMICROS
{
    class PriorityINT0T0 : SampleGen
    {
    public PriorityINT0T0() {

    }

		public override String Description()
		{
			return "Increments " + device.StdPort  + " on low priority Timer0 interrupt, if a high priority " +
			"interrupt on INT0 occurs during the"
			+ "counting rising edges on the INT0 pin";
		}

		public override String SampleName()
		{
			return "PRTYINT0T0";
		}

		public override Boolean preConditions(DeviceSim device)
		{
			return device.supportsInterruptPriority;
		}

		public override void create()
		{

			this.printHeader();
            this.PrintLn("TEMP\t\tEQU\t.35");
            this.PrintLn("FLAGS\t\tEQU\t.36");
			this.ORG(0);
			this.PrintLn();
            this.doGOTO( "INIT");
			this.ORG(this.device.InterruptVector);

              // BTFSC skips the LATC increment when FLAGS bit 0 is clear, which means no
              // low-priority handler was interrupted.
              this.PrintLn("\tBTFSC\tFLAGS, 0");
              this.PrintLn("\tINCF\tLATC,F");
              this.PrintLn("\tBCF INTCON, INT0IF");
              this.RETFIE();

			  this.ORG(this.device.InterruptVectorLowPriority);

	          this.PrintLn("\tBSF FLAGS,0");
              // The .200 literal is decimal, so the NOP/DECFSZ loop runs 200 times, which widens
              // the window in which INT0 can pre-empt.
              this.PrintLn("\tMOVLW .200");
              this.PrintLn("\tMOVWF TEMP");
              this.Label("LowPriorityLoop");
              this.NOP();
              this.DECFSZ_F("TEMP");
              this.doGOTO( "LowPriorityLoop");

              this.PrintLn("\tBCF INTCON, TMR0IF");
              this.PrintLn("\tINCF LATB,F");
              this.PrintLn("\tBCF FLAGS,0");
              this.PrintLn("\tRETFIE");

			this.Label("INIT");
              this.PrintLn("\tCLRF   \tTRISB");
              this.PrintLn("\tCLRF   \tTRISC");
              this.PrintLn("\tBSF\t\tTRISB, 0  \t;  Make the INTB0 as input pin");

              this.initTimer0(true, true, false, false, 128);

              // Timer0 is placed at low priority before IPEN is set, each flag is cleared before
              // its enable, and GIE is set last so no interrupt is taken while priorities are
              // still being configured.
              this.PrintLn("\tBCF INTCON2, TMR0IP\t;Timer0 interrupt low priority");
              this.PrintLn("\tBSF RCON, IPEN \t;Enabled interrupt priorities");
              this.PrintLn("\tBCF INTCON, TMR0IF     ;Ensure Timer0 Interrupt flag clear");
              this.PrintLn("\tBSF INTCON, TMR0IE \t;Enabled interrupt priorities");
              this.PrintLn("\tBCF INTCON, INT0IF \t;Enure INT0 interrupt disabled");
              this.PrintLn("\tBSF INTCON, INT0IE \t;Enabled interrupt priorities");
              this.PrintLn("\tBSF INTCON, GIEL \t;Enabled interrupt priorities");
              this.PrintLn("\tBSF INTCON, GIE \t;Enabled interrupt priorities");



              this.Label("Main");
              this.doGOTO("Main");

		this.doEnd();
        }
        
   

    }
    }
