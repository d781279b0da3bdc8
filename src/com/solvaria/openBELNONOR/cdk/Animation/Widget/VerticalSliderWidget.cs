/*
 * A vertical slider. The constructor draws a track and a knob frame 10 high. InitialValue stores
 * the value and then moves the knob down by value × height. Dragging sets the value to the
 * pointer's Y divided by the bounds height.
 */
using System;
using com.solvaria.svg.events;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.cdk.Animation.Widget
{
    /// <summary>
    /// A vertical Slider that drags an SVG object back and forth
    /// across a given space.
    /// </summary>
    [ComVisible(true)]
    public class VerticalSliderWidget : Widget
    {
        private int height;

        private IopenVBBSVGFrame knob;

        public VerticalSliderWidget(String propertyName, IopenVBBSVG svg, IopenVBBSVGFrame frame, int width, int height) : base(propertyName, frame)
        {
            this.height = height;
            frame.append(svg.createRectangle(0, 0, width, height, "rgb(64,64,64)", "rgb(192,192,192)"));
            knob = frame.createFrame();
            knob.append(svg.createRectangle(0, 0, width, 10, "black", "rgb(64,64,64)"));
        }

        public override double InitialValue
        {
            set
            {
                Value = value;
                knob.translate(0, (float)(value * height));
            }
        }

        public override void MouseDragged(MouseEvent e)
        {
            // Y is measured from the frame's top, so Y 30 on a frame whose bounds and height are
            // both 120 gives 0.25 and moves the knob down 30.
            InitialValue = (double)e.Y / getHeight;
        }
    }
}
