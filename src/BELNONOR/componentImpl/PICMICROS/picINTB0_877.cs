/*
 * Models the INTB0 external interrupt: doINT raises it on the stored interrupt logic when the pin
 * shows the configured edge. constructor must supply the pin first, because doINT does nothing
 * while the pin is null.
 */
using System;
using belnonor.componentImpl.PICMICROS.interruptControl;


using com.solvaria.interfaces;
namespace belnonor.componentImpl.PICMICROS
{



	class picINTB0_877
    {
		InterruptLogic myInterrupt;
		Boolean myEdgeRising;
		IOpenBELNONORVoltage myPin;

		public picINTB0_877()
		{
           
		}

		public void constructor( ref InterruptLogic interrupt,  ref  IOpenBELNONORVoltage pin)
		{
			      myInterrupt = interrupt;
			      myPin = pin;

		}

		public void  doINT()
		{
			if ( myPin != null)
			{

				if (myEdgeRising)
				{

					if (myPin.RisingEdge)
					{
						myInterrupt.doINTB0Interrupt();
					}
				}
				else
				{


					if (myPin.FallingEdge)
					{
						myInterrupt.doINTB0Interrupt();
					}
				}
				

			}
		}


		public int OPTION_REG
		{
            // Bit 6 set selects the rising edge; until OPTION_REG is written, falling edges
            // trigger.
            set { myEdgeRising = picNumeric.testBit(value, 6); }
        }

    }

}
