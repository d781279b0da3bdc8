/*
 * A two-axis slider that packs both positions into one Value: the integer part is the X
 * percentage, and the first two decimals are the Y percentage. Dragging builds that number, and
 * InitialValue splits it to place the knob.
 */
using System;
using com.solvaria.svg.events;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.cdk.Animation.Widget
{
    [ComVisible(true)]
    public class XYSliderWidget : Widget
    {
        private int width;
        private int height;

        private IopenVBBSVGFrame knob;

        public XYSliderWidget(String propertyName, IopenVBBSVG svg, IopenVBBSVGFrame frame, int width, int height) : base(propertyName, frame)
        {
            this.width = width;
            this.height = height;
            frame.append(svg.createRectangle(0,0,width, height, "none", "none"));
            knob = frame.createFrame();
            knob.append(svg.createRectangle(0,0,10,10,"black", "rgb(64,64,64)"));
        }

        public override double InitialValue
        {
            set
            {
                int xPart = (int)value;
                int yPart = (int)((value - xPart) * 100);
                // Integer arithmetic: xPart 49 on width 200 moves the knob 49 × 200 / 100 = 98.
                knob.translate(xPart * width / 100, yPart * height / 100);
                Value = value;
            }
        }

        public override void MouseDragged(MouseEvent e)
        {
            // Each axis maps to 0–99 against the frame bounds: X 50 and Y 25 on a 100 × 100 frame
            // give 49 and 24, so Value becomes 49.24.
            int xPart = (int)(99d * e.X / getWidth);
            int yPart = (int)(99d * e.Y / getHeight);
            InitialValue = xPart + (double)yPart / 100;
        }
    }
}
