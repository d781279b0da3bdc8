/*
 * A horizontal slider. The constructor draws a track and a knob frame 10 wide, and InitialValue
 * moves the knob by value × width before storing the value. Dragging sets the value to the
 * pointer's X divided by the bounds width.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.svg.events;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.cdk.Animation.Widget
{
    /// <summary>
    /// A horizontal Slider that drags an SVG object back and forth
    /// across a given space.
    /// </summary>
    [ComVisible(true)]
    public class HorizontalSliderWidget : Widget
    {
        private int width;
        private int height;
        private IopenVBBSVGFrame knob;

        public HorizontalSliderWidget(String propertyName, IopenVBBSVG svg, IopenVBBSVGFrame frame, int width, int height) : base(propertyName, frame)
        {
            this.width = width;
            frame.append(svg.createRectangle(0, 0, width, height, "rgb(64,64,64)", "rgb(192,192,192)"));
            knob = frame.createFrame();
            knob.append(svg.createRectangle(0, 0, 10, height, "black", "rgb(64,64,64)"));
        }

        public override double InitialValue
        {
            set
            {
                knob.translate((float)(value * width), 0.0f);
                Value = value;
            }
        }

        public override void MouseDragged(MouseEvent e)
        {
            // X is relative to the frame's left edge (see Widget.transposeEvent), so X 50 on a
            // 200-wide frame gives 0.25.
            InitialValue = (double)e.X / getWidth;
        }
    }
}
