/*
 * Declares three connector components. MicrochipICD and RJ11_4 describe their drawing through a
 * PassiveChip builder, adding one named pin per contact and handing the result to the component's
 * SVG, and each PinCount matches its number of addPin calls. USB_B instead assembles its own SVG
 * group from an image resource, text labels and four pin circles, and uses a property to rewrite
 * one text element on screen.
 */
using System.Windows.Forms;

using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.svg.utils;

namespace com.solvaria.sim.components.Connectors
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MicrochipICD : OpenBELNONORComponent
    {
        protected IOpenBELNONORVoltage myInputPin;
        protected IopenBELNONORXmlNode myPinout;

        public override void initSVGRenderer()
        {
            // Pins are added between beginSVG and SubmitSVG, the call that hands the drawing to
            // this.SVG.
            PassiveChip p = new PassiveChip();
            p.beginSVG("Microchip-ICD", 2, 10, 6, 10);
            p.addPin("MCLR", 1, 1, 1);
            p.addPin("PGD/B7", 1, 2, 2);
            p.addPin("PGC/B6", 1, 3, 3);
            p.SubmitSVG(this.SVG);
        }//initSVGRenderer

        public override int PinCount
        {
            get
            {
                return 3;
            }//get
        }//PinCount

    }//MicrochipICD

    [System.Runtime.InteropServices.ComVisible(true)]
    public class RJ11_4 : OpenBELNONORComponent
    {
        protected IOpenBELNONORVoltage myInputPin;
        protected IopenBELNONORXmlNode myPinout;

        public override void initSVGRenderer()
        {
            // Four pins named "1" to "4", matching the PinCount of 4.
            PassiveChip p = new PassiveChip();
            p.beginSVG("RJ11-4", 2, 10, 6, 10);
            p.addPin("1", 1, 1, 1);
            p.addPin("2", 1, 2, 2);
            p.addPin("3", 1, 3, 3);
            p.addPin("4", 1, 4, 4);
            p.SubmitSVG(this.SVG);
        }//initSVGRenderer

        public override int PinCount
        {
            get
            {
                return 4;
            }//get
        }//PinCount

    }//RJ

    [System.Runtime.InteropServices.ComVisible(true)]
    public class USB_B : OpenBELNONORComponent

    {
        IopenBELNONORProperty ptyVBUS ;


        protected IopenBELNONORXmlNode myPinout;

        private IopenBELNONORXmlNode background;

        private IopenBELNONORXmlNode txtBus;


        /// <summary>
        /// Pin circles 1-4 sit on y 112 at x 28, 56, 112 and 140, each below its Vbus, Vbus, D- or
        /// D+ caption at y 100. The black box at x 120 holds the "vdd" caption and txtBus.
        /// </summary>
        public override void initSVGRenderer()
        {
            IopenVBBSVG s = this.SVG;

            background = s.createGroup();

            background.AppendChild(s.createImage(PlatformToolkit.GetImage64Resource("USB-B.bmp"), 0, 0, 109, 91));

			background.AppendChild(s.createText(24, 100, "arial", 7, "rgb(150,150,150)", "Vbus"));
            background.AppendChild(s.createText(52, 100, "arial", 7, "rgb(150,150,150)", "Vbus"));

			background.AppendChild(s.createPinCircle(28, 112, 3, 1));
            background.AppendChild( s.createPinCircle(56, 112, 3, 2));
            background.AppendChild(s.createText(108, 100, "arial", 7, "rgb(150,150,150)", "D-"));
            background.AppendChild(s.createText(136, 100, "arial", 7, "rgb(150,150,150)", "D+"));

			background.AppendChild(s.createPinCircle(112, 112, 3, 3));
            background.AppendChild(s.createPinCircle(140, 112, 3, 4));

            background.AppendChild(s.createRectangle(120f, 30f, 50f, 50f, "black", "black"));

            background.AppendChild(s.createText(140f, 40f, "arial", 9, "white", "vdd"));

			// txtBus is kept in a field so propertyChanged can rewrite its text later; it starts
			// as "N/C", the property's default.
			txtBus = s.createText(125, 70, "arial", 18, "lime", "N/C");

            background.AppendChild(txtBus);
            s.SetActiveGraphic(background);

            
        }




        public override void propertyChanged()
        {
			// propertyChanged can run before initSVGRenderer has created txtBus, hence the null
			// check; here the selected option only changes the displayed text.
			if (txtBus != null)
			{
				txtBus.Value = ptyVBUS.Value;
			}
        }




        public override void initialise()
        {



            // The options are "N/C" and "5V", and the default matches the initial txtBus text.
            ptyVBUS = this.Properties.createProperty("Power Vdd");
			ptyVBUS.Description = "Powers Vdd power rail with USB Bus";
			ptyVBUS.Options.AddItem("N/C");
			ptyVBUS.Options.AddItem("5V");

			ptyVBUS.Value = "N/C";

            Properties.add(ptyVBUS);
        }//initialise


        
        
        public override int PinCount
        {
            get
            {
                return 4;
            }//get
        }//PinCount

    }//USB_B
}//com.solvaria.sim.components.connectors
