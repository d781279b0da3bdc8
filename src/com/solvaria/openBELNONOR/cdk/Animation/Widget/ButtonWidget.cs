/*
 * A momentary button. An invisible rectangle of the given size is appended to the frame as the hit
 * area. A mouse press or the bound key sets Value to 1, and release sets it back to 0; through
 * Widget.Value each change notifies the attached actions.
 */
using com.solvaria.svg.events;
using System.Runtime.InteropServices;
using com.solvaria.openBELNONOR.cdk.Animation.Actions;
using com.solvaria.interfaces;
namespace com.solvaria.openBELNONOR.cdk.Animation.Widget
{
    /// <summary>
    /// A ButtonWidget is a widget that can be pressed. 
    /// </summary>
    [ComVisible(true)]
    public class ButtonWidget : Widget
    {
        public ButtonWidget(string propertyName, IopenVBBSVG svg, IopenVBBSVGFrame frame, int width, int height, int keyCode) : base(propertyName, frame)
        {
            frame.append(svg.createRectangle(0, 0, width, height, "none", "none"));
            KeyCode = keyCode;
        }

        public override void MousePressed(MouseEvent e)
        {
            Value = 1;
        }

        public override void MouseReleased(MouseEvent e)
        {
            Value = 0;
        }

        public override void KeyPressed(int ASCII)
        {
            Value = 1;
        }

        public override void KeyReleased(int ASCII)
        {
            Value = 0;
        }
    }
}
