/*
 * Draws a toggle button from a pressed or released bitmap, with a text label to its right, and
 * reports each click. A mouse-down flips the state and raises ButtonPressed with the new value.
 * The ButtonState setter changes the state without raising the event and repaints only when the
 * value changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


using static BELNONOR.BELNONORCore;

namespace BELNONOR.SheetEditors.Instruments
{   
public class LogicAnalyserButton : Control
{
    /// <summary>
    /// Shared by all instances and loaded on the first construction.
    /// </summary>
    private static Bitmap bmpButtonDown;
    private static Bitmap bmpButtonUp;
    private bool buttonDown;
    private string myText;
    private Font myFont;
    public delegate void ButtonPressedEventHandler(bool state);
    public event ButtonPressedEventHandler ButtonPressed;

    public LogicAnalyserButton(string text) : base()
    {
        myText = text;
        if (bmpButtonDown == null)
        {
            bmpButtonDown = BELNONORCore.getEmbeddedBitmap("ButtonOn.BMP");
            bmpButtonUp = BELNONORCore.getEmbeddedBitmap("ButtonOff.BMP");
        }
        this.Height = bmpButtonUp.Height;
        // Made wider than the bitmap to leave room for the label; a 20-pixel bitmap gives a width
        // of 50.
        this.Width = (int)Math.Round(2.5 * bmpButtonUp.Width);
        myFont = new Font("Arial", 10);
    }

    public bool ButtonState
    {
        get {
            return buttonDown;
        }
        set
        {
            bool c = value != buttonDown;
            buttonDown = value;
            if (c)
            {
                try
                {
                    // Any exception from repainting is discarded, so setting the state does not
                    // throw from here.
                    Refresh();
                }
                catch (Exception ex)
                {

                }
            }
        }
    }


    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        if (buttonDown)
        {
            e.Graphics.DrawImage(bmpButtonDown, 0, 0, bmpButtonDown.Width, bmpButtonDown.Height);
        }
        else
        {
            e.Graphics.DrawImage(bmpButtonUp, 0, 0, bmpButtonDown.Width, bmpButtonDown.Height);
        }
        // The label starts where the bitmap ends, 5 pixels from the top.
        e.Graphics.DrawString(myText, myFont, Brushes.Black, bmpButtonUp.Width, 5);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        // Any mouse button toggles the state.
        buttonDown = !buttonDown;
        // Copying the delegate first keeps the null check and the call on the same list of
        // handlers.
        ButtonPressedEventHandler h = ButtonPressed;
        if (h != null)
        {
            h(buttonDown);
        }
        this.Refresh();
    }
}
}
