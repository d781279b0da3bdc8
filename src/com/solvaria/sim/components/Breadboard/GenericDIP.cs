/*
 * Draws a generic DIP chip from the DIPIC base's pin count, label and pin names.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.Breadboard
{
    [ComVisible(true)]
    public class GenericDIP : DIPIC
    {
#region SVG
        public override void initSVGRenderer()
        {
            // The schematic view uses the shared generic footprint and needs no pin spacing or
            // logo.
            if (IsSchematic)
            {
                myPinout = openBELNONOR.svg.GenericFootprint.createSchematic(SVG, pinCount_, label_, names_);
            }
            else
            {
                myPinout = createDIP(SVG, pinCount_, pinSpacing_, label_, logo_, names_, false);
            }
        }
#endregion

    }
}
