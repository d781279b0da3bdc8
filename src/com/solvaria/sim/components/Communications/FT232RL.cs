/*
 * Models an eight-pin USB-to-serial chip as a drawing plus one pull-up. initialise creates the
 * "Power Vdd" choice property. initSVGRenderer draws the labelled pinout and a black Vdd box whose
 * text node shows that property, and propertyChanged copies the property value into the text.
 * wirePins only touches pin 3, giving it a 1000 pull-up when it is wired.
 */
namespace com.solvaria.sim.components.Communications
{
	using com.solvaria.interfaces;
	using com.solvaria.openBELNONOR.common;
	using com.solvaria.svg.utils;
	
	/// <summary>
	/// Provides the FT232RL USB-UART interface chip.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FT232RL : OpenBELNONORComponent
	{
		public override int PinCount
		{
			get
			{
				return 8;
			}
			
		}
		
		protected IOpenBELNONORVoltage myInputPin;
		protected IopenBELNONORXmlNode myPinout;
		
		private IopenBELNONORXmlNode background;
		private IopenVBBSVGFrame frame;
		private IopenBELNONORXmlNode txtBus;
		private IopenBELNONORProperty ptyVBUS;
		
		
		public override void  initSVGRenderer()
		{
			PassiveChip pc = new PassiveChip();
			
			pc.beginSVG("FT232RL", 2, 15, 6, 10);
			
			pc.addPin("VUSB", 2, 1, 1);
			pc.addPin("RESET", 2, 2, 8);
			pc.addPin("D-", 2, 3, 7);
			pc.addPin("D+", 2, 4, 6);
			pc.addPin("TX(out)", 1, 1, 3);
			pc.addPin("RX(in)", 1, 2, 5);
			pc.addPin("DTR", 1, 3, 4);
			pc.addPin("3V3", 1, 4, 2);
			
			pc.SubmitSVG(SVG);

            IopenVBBSVG s = SVG; background = s.createGroup();
            frame = s.createFrame();

            background.AppendChild(s.createRectangle(10, 55, 50, 50, "black", "black"));
            background.AppendChild(s.createText(25, 65, "arial", 9, "white", "Vdd"));
            // Show status of Vdd jumper
            txtBus = s.createText(20, 95, "arial", 12, "lime", "N/C");
            background.AppendChild(txtBus);
			frame.append(background);
		}
		
		public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			// Pin 3 is the only pin this component binds; every other pin is left without a
			// registration here.
			if (portInterface.isAWiredPin(3))
			{
				myInputPin = portInterface.getPin(3);
				if (myInputPin != null)
				{
					myInputPin.RegisterAsPullup(1000);
				}
			}
		}

        public override void propertyChanged()
        {
            // txtBus is only created by initSVGRenderer, so a change made before the graphic
            // exists is not shown; ptyVBUS itself comes from initialise.
            if (txtBus != null)
            {
                txtBus.Value = ptyVBUS.Value;
            }
        }


        public override void initialise()
        {
            ptyVBUS = Properties.createProperty("Power Vdd");
            ptyVBUS.Description = "Powers Vdd power rail with USB Bus or 3V3 voltage regulator on FT232RL ";
            ptyVBUS.Options.AddItem("N/C");
            ptyVBUS.Options.AddItem("Vusb");
            ptyVBUS.Options.AddItem("3V3");
            // The default matches the "N/C" text the graphic starts with, so the label and the
            // property agree before any change.
            ptyVBUS.Value = "N/C";
            Properties.add(ptyVBUS);
        }
    }
}
