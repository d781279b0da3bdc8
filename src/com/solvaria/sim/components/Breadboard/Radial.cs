/*
 * Draws a two-pin radial part as a coloured circle centred between its leads. initialise creates
 * the Spacing, Diameter, Color, Value and ValueType properties. propertyChanged redraws through
 * initSVGRenderer when spacing, colour or diameter changes. Value and ValueType are stored but not
 * read in this class.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.sim.components.Breadboard
{
    [ComVisible(true)]
    public class Radial : OpenBELNONORComponent
    {
        protected IopenBELNONORXmlNode myPinout;
        protected IopenBELNONORProperty ptySpacing;
        protected IopenBELNONORProperty ptyRadius;
        protected IopenBELNONORProperty ptyColor;
        protected IopenBELNONORProperty ptyValue;
        protected IopenBELNONORProperty ptyValueType;

        protected string spacing_;
        protected string radius_;
        protected string color_;
        protected bool intialised;

        #region SVG
        public override void initSVGRenderer()
        {
            IopenVBBSVG svg = base.SVG;
            myPinout = svg.createGroup();

            string color = "red";
            int ySize = 1;
            float radius = 1;

            // Any read or parse failure is swallowed. Fields assigned before the failing line keep
            // their new values, and the rest stay at red, 1 and 1.
            try
            {
                color = this.ptyColor.Value;
                ySize = BELNONORConverter.ToInt32(this.ptySpacing.Value);
                radius = BELNONORConverter.ToFloat(this.ptyRadius.Value);

            }
            catch (Exception ex)
            {

            }

            // Pin 1 gets a square outline around it; pin 2 sits 14 units per spacing step away.
            myPinout.AppendChild(svg.createPinCircle(0f, 0, 4f, 1));
            myPinout.AppendChild(svg.createRectangle(-5, -5f, 10, 10f, "black", "none"));
            myPinout.AppendChild(svg.createPinCircle(14 * ySize, 0, 4f, 2));

            // The centre is halfway between the pins using integer division, so spacing 3 gives 42
            // / 2 = 21. The radius is Diameter times 7, half of 14 units per step, so Diameter 2
            // draws radius 14.
            myPinout.AppendChild(svg.createCircle(14 * ySize / 2, 0, radius * 7, "none", 1, color, .4f));
            svg.SetActiveGraphic(myPinout);

        }
#endregion

        public override void propertyChanged()
        {
            // Only spacing, colour and diameter trigger a redraw; changing Value or ValueType does
            // not.
            if (this.intialised)
            {
                string newSpacing = ptySpacing.Value;
                string clorValue = ptyColor.Value;
                string radiusValue = ptyRadius.Value;
                
                if (spacing_ != newSpacing || color_ != clorValue || this.radius_ != radiusValue)
                {
                    spacing_ = newSpacing;
                    color_ = clorValue; 
                    radius_ = radiusValue;

                    initSVGRenderer();
                }
            }
        }

        
        public override void initialise()
        {
            ptySpacing = Properties.createProperty("Spacing");
            ptySpacing.Description = "Sets the spacing the pins in hundreds of mil";
            ptySpacing.Value = "1";
            // The same 1–10 list also fills the Diameter options below.
            string[] vals = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" };
            IopenBELNONORList ls = ptySpacing.Options;
            for (int i = 0; i <= vals.Length - 1; i++)
            {
                ls.AddItem(vals[i]);
            }
            Properties.add(ptySpacing);

            ptyRadius = Properties.createProperty("Diameter");
            ptyRadius.Description = "Diameter in hundres of mill";
            ptyRadius.Value = "2";
            ls = ptyRadius.Options;
            for (int i = 0; i <= vals.Length - 1; i++)
            {
                ls.AddItem(vals[i]);
            }
            Properties.add(ptyRadius);

            ptyColor = Properties.createProperty("Color");
            ptyColor.Description = "Color of the component";
            ptyColor.Value = "blue";
            Properties.add(ptyColor);
            OpenBELNONORConsts.PopulateColors(ptyColor.Options);

            ptyValue = Properties.createProperty("Value");
            ptyValue.Description = "Component value";
            Properties.add(ptyValue);

            ptyValueType = Properties.createProperty("ValueType");
            ptyValueType.Options.AddItem("Capacitance");
            ptyValueType.Options.AddItem("Resistance");
            Properties.add(ptyValueType);

            intialised = true;
        }

        public override int PinCount
        {
            get 
            {
                int cnt;
                cnt = 2;
                return cnt;
            }
        }
    }
}
