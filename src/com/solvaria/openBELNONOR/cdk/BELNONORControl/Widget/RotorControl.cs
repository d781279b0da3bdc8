/*
 * Rotor widget that draws a purple circle built from the Radius property. initialise defines the
 * name, radius (56), start angle (0), range (359) and step size (1); only Radius affects the
 * drawing. propertyChanged redraws after initialise when Radius is non-empty and differs from the
 * last value drawn.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim;


namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Widget {
	/// Summary description for RotorControl.
	[ComVisibleAttribute(true)]
	public class RotorControl:OpenBELNONORComponent{

        protected IopenBELNONORXmlNode myPinout;

		protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyRadius;
        protected IopenBELNONORProperty ptyStart;
        protected IopenBELNONORProperty ptyRange;
        protected IopenBELNONORProperty ptyStepSize;
        string name_ = "";
        /// <summary>
        /// Last radius drawn; it starts at the same "56" that initialise sets, so the default value
        /// alone does not cause a redraw.
        /// </summary>
        string r_ = "56";
		bool initialised=false;
        ZalraTro.DrawParameter param;


        public override void initSVGRenderer(){

            int r;
            IopenVBBSVG graphics=SVG;

            this.myPinout=graphics.createGroup();

            // Throws if Radius is empty or not an integer; propertyChanged does not call this
            // while Radius is empty.
            r = Convert.ToInt32(ptyRadius.Value);
            // The parsed radius is passed for all three numeric arguments, e.g. Radius 56 gives
            // (56, 56, 56).
            this.myPinout.AppendChild(graphics.createCircle((float)(r), (float)(r),(float)( r), "purple"));
            graphics.SetActiveGraphic(myPinout);


        }
		public override void propertyChanged()
		{

            if (!initialised) { return; }
            // Edits to Start, Range or StepSize never trigger a redraw here.
            if (!String.IsNullOrEmpty(ptyRadius.Value) && r_ != ptyRadius.Value )
            {
                // Remembered before drawing, so if the text is not an integer the renderer throws
                // but r_ already holds the new value.
                r_ = ptyRadius.Value ;
                this.initSVGRenderer();
            }
		}

		public override void initialise()
		{
			initialised=true;
            ptyName=Properties.createProperty("Name");
            ptyName.Description="The Name of the rotor property";
            Properties.add(ptyName);

            ptyRadius=Properties.createProperty("Radius");
            ptyRadius.Description="The radius of the rotor control";
            ptyRadius.Value="56";

            Properties.add(ptyRadius);


            ptyStart=Properties.createProperty("Start");
            ptyStart.Description="The starting angle which has value LOW";
            ptyStart.Value="0";
            Properties.add(ptyStart);

            ptyRange=Properties.createProperty("Range");
            ptyRange.Description="The range of rotation which has value HIGH";
            ptyRange.Value="359";
            Properties.add(ptyRange);

            ptyStepSize=Properties.createProperty("StepSize");
            ptyStepSize.Description="The angles to step";
            ptyStepSize.Value="1";
            Properties.add(ptyStepSize);
		}

	}
}
