/*
 * Draws a shield board whose pin pads are placed by pin number. initSVGRenderer loads the board
 * graphic and then calls the createPins hook, which is empty here and can be overridden to place
 * pads with createPin.
 */
using System.Windows.Forms;
using System.Media;
using com.solvaria.sim;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.shields
{
    [ComVisible(true)]
    public class VZ_PRO : OpenBELNONORComponent
    {
        private IopenBELNONORXmlNode myPinout;

        public VZ_PRO()
            : base()
        {
        }

        /// <summary>
        /// Adds the options "0" through "18", which is 19 entries.
        /// </summary>
        public void createPinOptions(IopenBELNONORProperty p)
        {
            for (int i = 0; i < 19; i++)
            {
                p.Options.AddItem("" + i);
            }
        }

        /// <summary>
        /// Pins 0–7 sit on the top row at x = (24 - pin)*14, so pin 0 is at 336 and pin 7 at 238.
        /// Pins 8–13 use (23 - pin)*14, so pin 8 is at 210, one slot further along. Pins above 13
        /// go on the bottom row at y 280, so pin 14 is at 266. Each pad is a square, four shaded
        /// bevel polygons and a black centre.
        /// </summary>
        public void createPin(int pinNo)
        {
            float x = 0F;
            float y = 14F;
            if (pinNo <= 13)
            {
                if (pinNo < 8)
                {
                    x = (24 - pinNo) * 14;
                }
                else
                {
                    x = (23 - pinNo) * 14;
                }
            }
            else
            {
                y = 280.0F;
                x = (pinNo + 5) * 14;
            }
            this.myPinout.AppendChild(this.SVG.createPinCircle(x, y, 0, pinNo));
            this.myPinout.AppendChild(this.SVG.createRectangle(-7F + x, -7F + y, 14F, 14F, "none", "rgb(85,173,247)"));
            this.myPinout.AppendChild(this.SVG.createPolygon(new float[] { x - 5F, y + 5F, x + 5F, y + 5F, x + 3F, y + 3F, x - 3F, y + 3F }, "none", 1, "rgb(125,192,249)"));
            this.myPinout.AppendChild(this.SVG.createPolygon(new float[] { x - 5F, y - 5F, x + 5F, y - 5F, x + 3F, y - 3F, x - 3F, y + -3F }, "none", 1, "rgb(14,89,153)"));
            this.myPinout.AppendChild(this.SVG.createPolygon(new float[] { x - 5F, y + 5F, x - 3F, y + 3F, x - 3F, y - 3F, x - 5F, y + -5F }, "none", 1, "rgb(21,109,184)"));
            this.myPinout.AppendChild(this.SVG.createPolygon(new float[] { x + 5F, y + 5F, x + 3F, y + 3F, x + 3F, y - 3F, x + 5F, y + -5F }, "none", 1, "rgb(32,138,229)"));
            this.myPinout.AppendChild(this.SVG.createRectangle(x - 3F, y - 3F, 6F, 6F, "none", "black"));
        }

        public virtual void createPins()
        {
        }

        public override void initSVGRenderer()
        {
            string xmlStr = PlatformToolkit.GetStringResource("VZ_PRO.XML");
            IopenVBBSVG mySVG = SVG;
            myPinout = SVG.createGroup(xmlStr);
            createPins();
            mySVG.SetActiveGraphic(myPinout);
        }

        public override int PinCount
        {
            get { return 30; }
        }
    }
}
