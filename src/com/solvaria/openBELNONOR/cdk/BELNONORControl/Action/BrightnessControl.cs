/*
 * Brightness action that draws the icon ActionControl picks for the name "Brightness". It defines
 * properties for a name, a colour property to follow, brightness levels for HIGH and LOW
 * expression results, and the expression. When Name or Color Property changes and both are
 * non-empty, it registers a drawing parameter pairing the two with the SVG renderer. initialise
 * must run before propertyChanged does anything.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.sim;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action {
	[ComVisibleAttribute(true)]
    public class BrightnessControl : ActionControl
    {

        protected IopenBELNONORProperty ptyHIGH;
        protected IopenBELNONORProperty ptyLOW;
        protected IopenBELNONORProperty ptyExpression;
        protected IopenBELNONORProperty ptyNamedColor;
        protected IopenBELNONORProperty ptyName;
        /// <summary>
        /// Last seen Name and Color Property values, used to skip registering again when neither
        /// has changed.
        /// </summary>
        string name_;
        string alias_;
        bool initialised = false;
        public BrightnessControl():base("Brightness"){
        }

        public override void propertyChanged()
        {

            // The property fields are null before initialise, so earlier calls return here.
            if (!initialised) { return; }
            string name = ptyName.Value;
            string alias =  ptyNamedColor.Value;
            // Compares by string value; e.g. changing only Color Property from "A" to "B" still
            // counts as a change.
            if (name != name_ || alias  != alias_)
            {
                name_ = name;
                alias_ = alias;
                // The remembered values are updated even when one is empty, so a later edit that
                // fills in the missing value is still seen as a change and triggers registration.
                if (!string.IsNullOrEmpty(name_) && !string.IsNullOrEmpty(alias_))
                {
                    ZalraTro.DrawParameter param = new ZalraTro.DrawParameter(name_, alias_);
                    SVG.registerDrawingParameter(param);
                }
            }
        }

        public override void initialise()
        {
            initialised = true;
            ptyName = Properties.createProperty("Name");
            ptyName.Description = "The Name of the color property to use property ";
            Properties.add(ptyName);

            ptyNamedColor = Properties.createProperty("Color Property");
            ptyNamedColor.Description = "The Name of the color property to use property (ColorProperty)";
            Properties.add(ptyNamedColor);

            ptyHIGH = Properties.createProperty("Brightness HIGH");
            ptyHIGH.Description = "The Color Brightness when the expression = HIGH";
            Properties.add(ptyHIGH);
            // HIGH and LOW offer the same seven percentages, from 0% up to 200%.
            ptyHIGH.Options.AddItem("0%");
            ptyHIGH.Options.AddItem("25%");
            ptyHIGH.Options.AddItem("50%");
            ptyHIGH.Options.AddItem("100%");
            ptyHIGH.Options.AddItem("125%");
            ptyHIGH.Options.AddItem("150%");
            ptyHIGH.Options.AddItem("200%");

            ptyLOW = Properties.createProperty("Brightness LOW");
            ptyLOW.Description = "The Color Brightness when the expression = LOW";
            Properties.add(ptyLOW);
            ptyLOW.Options.AddItem("0%");
            ptyLOW.Options.AddItem("25%");
            ptyLOW.Options.AddItem("50%");
            ptyLOW.Options.AddItem("100%");
            ptyLOW.Options.AddItem("125%");
            ptyLOW.Options.AddItem("150%");
            ptyLOW.Options.AddItem("200%");

            ptyExpression = Properties.createProperty("Expression");
            ptyExpression.Description = "The Logic expression to calculate Color";
            Properties.add(ptyExpression);
		}

    }
}
