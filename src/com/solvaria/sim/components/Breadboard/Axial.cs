/*
 * Draws a generic two-lead axial part on the breadboard and keeps its user-editable properties.
 * initialise creates the Spacing, Diameter, Length, Color, Value and ValueType properties, then
 * sets the ready flag. After that, propertyChanged compares the four drawing-related values with
 * cached copies and rebuilds the SVG group through initSVGRenderer only when one differs. Each
 * property unit is drawn as 14 units, with pin 1 at the origin and pin 2 at the spacing distance
 * along the x axis.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.sim.components.Breadboard
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Axial : OpenBELNONORComponent
    {

        /// <summary>
        /// Group holding every shape of the current drawing; initSVGRenderer replaces it with a
        /// fresh group on each rebuild and makes it the active graphic.
        /// </summary>
        protected IopenBELNONORXmlNode myPinout;

    
        protected IopenBELNONORProperty ptySpacing;
        protected IopenBELNONORProperty ptyDiameter;
        protected IopenBELNONORProperty ptyLength;
        protected IopenBELNONORProperty ptyColor;
        protected IopenBELNONORProperty ptyValue;
        protected IopenBELNONORProperty ptyValueType;

        /// <summary>
        /// Last values seen by propertyChanged, kept to detect a change; color_ also supplies the
        /// body fill when drawing.
        /// </summary>
        protected string spacing_, diameter_, length_, color_;

        /// <summary>
        /// Stays false until initialise has added every property, so propertyChanged ignores calls
        /// that arrive before the properties exist.
        /// </summary>
        protected bool intialised = false;

      

      


        override public void initSVGRenderer()
        {
            IopenVBBSVG svg = SVG;
            myPinout = svg.createGroup();

            String col = "red";
            int spac = 1;

            float dia = 1;
            float len = 1;
                  

            // Defaults 4, 2 and 1 give spac 56, len 28 and dia 14. If a value fails to parse, the
            // exception is swallowed: fields assigned before the failing line keep their property
            // values and the rest keep the defaults above.
            try
            {
                col = ptyColor.Value;
                spac = Convert.ToInt32(ptySpacing.Value) * 14;
                dia = (float)(BELNONORConverter.ToDouble(ptyDiameter.Value) * 14);
                len = (float)(BELNONORConverter.ToDouble(ptyLength.Value) * 14);
            }
            catch (Exception)
            {
            }

            // Pin 1 with a black square marker around it, then pin 2 at the spacing distance; the
            // last argument is the pin number used for wiring.
            myPinout.AppendChild(svg.createPinCircle(0, 0, 4, 1)); 
            myPinout.AppendChild(svg.createRectangle(-5, -5, 10, 10, "black","none"));
            myPinout.AppendChild(svg.createPinCircle(spac, 0, 4, 2)); // pin hole


            String darkBand = "rgb(100,100,100)";
            String darkHole = "rgb(64,64,64)";
            myPinout.AppendChild(svg.createRectangle(0, -2, spac, 4, darkBand, darkBand));
            myPinout.AppendChild(svg.createCircle(0, 0, 2, darkBand));
            myPinout.AppendChild(svg.createCircle(spac, 0, 2, darkBand));
            myPinout.AppendChild(svg.createCircle(0, 1, 1, darkHole));
            myPinout.AppendChild(svg.createCircle(spac, 1, 1, darkHole));
            myPinout.AppendChild(svg.createRectangle(0, -2, spac, 4, darkBand, darkBand));
            myPinout.AppendChild(svg.createRectangle(0, 0, spac, 2, darkHole, darkHole));
          
            // Body is centred between the pins: with spac 56, len 28 and dia 14 the rectangle
            // starts at x = 28 − 14 = 14, y = −7 and is 28 by 14.
            myPinout.AppendChild(svg.createRectangle((spac/2)-(len/2), -dia/2, len, dia,"none",1,color_,1));

            svg.SetActiveGraphic(myPinout);
        }

        override public void propertyChanged()
        {
            if (intialised)
            {
                String spac = ptySpacing.Value;
                String col = ptyColor.Value;
                String dia = ptyDiameter.Value;
                String len = ptyLength.Value;


                // Value and ValueType are not part of this comparison, so editing them does not
                // redraw the part.
                if (spacing_ != spac ||
                    color_ != col || diameter_ != dia || length_ != len)
                {
                    spacing_ = spac;
                    color_ = col;
                    diameter_ = dia;
                    length_ = len;
           
                    this.initSVGRenderer();
                }
            }
        }

        
        override public void initialise()
        {
            ptySpacing = Properties.createProperty("Spacing");
            ptySpacing.Description = "Sets the spacing the pins in hundreds of mil";
            ptySpacing.Value = "4";
            // The same ten options, 1 to 10, are reused for Spacing, Diameter and Length.
            String[] pvalues = { "1","2","3", "4", "5", "6", "7", "8", "9", "10" };
            IopenBELNONORList list = ptySpacing.Options;
            for (int i = 0; i <= pvalues.Length-1; i++)
            {
                list.AddItem(pvalues[i]);
            }
            Properties.add(ptySpacing);
 
            ptyDiameter = Properties.createProperty("Diameter");
            ptyDiameter.Description = "Diameter in hundreds of mill";
            ptyDiameter.Value = "1";
          
            list = ptyDiameter.Options;
            for (int i = 0; i <= pvalues.Length - 1; i++)
            {
                list.AddItem(pvalues[i]);
            }
            Properties.add(ptyDiameter);

      
            ptyLength = Properties.createProperty("Length");
            ptyLength.Description = "Length in hundreds of mill";
            ptyLength.Value = "2";

            list = ptyLength.Options;
            for (int i = 0; i <= pvalues.Length - 1; i++)
            {
                list.AddItem(pvalues[i]);
            }
            Properties.add(ptyLength);

           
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

            // Set last so propertyChanged does nothing while the properties above are being
            // created.
            intialised = true;
        }
      
       

        public override int PinCount
        {
            get { return 2; }
        }
    }
}
