/*
 * Defines a brightness action control whose properties are a name, two color-property names, HIGH
 * and LOW brightness choices and a logic expression. initialise creates these properties and sets
 * the initialised flag. After that, propertyChanged watches Name and Color Property and registers
 * a drawing parameter pairing the two with the SVG renderer whenever that pair changes and both
 * values are filled in.
 */
using System;

using com.solvaria.sim;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ColorMixerControl : ActionControl
    {
        protected IopenBELNONORProperty ptyHIGH;
        protected IopenBELNONORProperty ptyLOW;
        protected IopenBELNONORProperty ptyExpression;
        protected IopenBELNONORProperty ptyNamedColor;
        protected IopenBELNONORProperty ptyNamedColorB;
        protected IopenBELNONORProperty ptyName;
        private bool initialised = false;
        /// <summary>
        /// Last Name and Color Property values seen by propertyChanged. Both start null, so the
        /// first call with non-null values counts as a change.
        /// </summary>
        private string name_, alias_;

        /// <summary>
        /// Passes "Brightness" to the ActionControl constructor.
        /// </summary>
        public ColorMixerControl() : base("Brightness")
        {
        }

        public override void propertyChanged()
        {
            // Until initialise runs, the property fields are still null, so the method returns
            // without reading them.
            if (!initialised) return;

            string name = ptyName.Value;
            string alias = ptyNamedColor.Value;

            // Only these two properties are compared, so edits to brightness, expression or Color
            // Property B leave the registration as it is. The cache is updated even when a value
            // is empty. For example, Name "Lamp" with an empty Color Property is recorded without
            // registering; setting Color Property to "Red" later differs from the cache and
            // registers ("Lamp", "Red").
            if (name != name_ || alias != alias_)
            {
                name_ = name;
                alias_ = alias;

                if (!string.IsNullOrEmpty(name_) && !string.IsNullOrEmpty(alias_))
                {
                    ZalraTro.DrawParameter dp = new ZalraTro.DrawParameter(name_, alias_);
                    SVG.registerDrawingParameter(dp);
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

            ptyNamedColorB = Properties.createProperty("Color Property B");
            ptyNamedColorB.Description = "The Name of the color property to use property (ColorProperty)";
            Properties.add(ptyNamedColorB);

            ptyHIGH = Properties.createProperty("Brightness HIGH");
            ptyHIGH.Description = "The Color Brightness when the expression = HIGH";
            Properties.add(ptyHIGH);
            // Seven percentage choices from 0% to 200%; the LOW property below gets the same list.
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
