/*
 * A toggle button. An invisible rectangle of the given size is the hit area, and each mouse press
 * flips Value: exactly 1 becomes 0, and any other value, including the initial 0, becomes 1.
 */
using System;
using com.solvaria.svg.events;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.cdk.Animation.Widget
{
    [ComVisible(true)]
    public class ToggleButtonWidget : Widget
    {
        public ToggleButtonWidget(String propertyName, IopenVBBSVG svg, IopenVBBSVGFrame frame, int width, int height) : base(propertyName, frame)
        {
            frame.append(svg.createRectangle(0, 0, width, height, "none", "none"));
        }

        public override void MousePressed(MouseEvent e)
        {
            if (Value == 1)
            {
                Value = 0;
            }
            else
            {
                Value = 1;
            }
        }

        public override void ripup()
        {
            base.ripup();
        }
    }
}
