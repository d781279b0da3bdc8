/*
 * Adapts the HD44780 LCD model as a shield. It draws at the origin with the shield's own graphic
 * and wires only pin 10, as a voltage sink.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.sim.components.display.lcd;

namespace com.solvaria.sim.components.shields
{
    [ComVisible(true)]
    public class VZ_HD44780 : HD44780
    {
        IOpenBELNONORVoltage mENPin;

        public VZ_HD44780()
            : base ()
        {
            draw_x = 0;
            draw_y = 0;
        }

        public override void initSVGRenderer()
        {
            myPinout = this.SVG.createGroup(PlatformToolkit.GetStringResource("VZ_HD44780.XML"));
            SVG.SetActiveGraphic(myPinout);
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // Only pin 10 is wired. If it is absent, the component is left unregistered.
            mENPin = portInterface.getPin(10);
            if (mENPin != null)
            {
                mENPin.RegisterAsVoltageSink(this);
            }

        }
    }
}
