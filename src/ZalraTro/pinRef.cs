/*
 * Wraps one pin of a component inside a frame instance, caches its screen rectangle, and exposes
 * its centre in screen and absolute coordinates. It also gives distances and identity checks
 * against components, sheets, frames and model pins. Update re-reads the rectangle and resets the
 * base that shiftDelta uses. markOrigin must come before shift. PinRects uses SnapHash and Tag as
 * per-pass working fields.
 */
using System;
using com.solvaria.interfaces;
using ZalraTro.Interfaces;
namespace ZalraTro;
public class pinRef : Interfaces.IPinCoord, IDisposable
{
    private dxoPin myPin;

    private dxoFrameInstance myinstance;

    private dxRECT myRECT;

    private dxRECT myRECTOrigin;

    private string myKey;

    private IDXComponentCallback myComponent;

    private bool myDecorate;

    private bool myParentIsPipe;

    /// <summary>
    /// Set by PinRects.RefreshPinSnapCoords and null until then. Pins with a null hash are left out
    /// of the overlay.
    /// </summary>
    public string SnapHash;

    /// <summary>
    /// Holds the voltage assigned during the overlay pass for use in its drawing loop.
    /// </summary>
    public IOpenBELNONORVoltage Tag;

    private dxRECT myRECTDelta;
    private bool _disposed = false;

    public pinRef(dxoPin p, dxoFrameInstance instance, IDXComponentCallback component, string key)
    {
        myPin = p;
        myinstance = instance;
        myComponent = component;
        // Pipe status comes from the component name prefix and is fixed at construction.
        myParentIsPipe = myComponent.name.StartsWith("OpenBELNONORLibVB.Pipe");
        myKey = key;
        // Reads the screen rectangle right away so coordinates and distances work at once.
        Update();
    }

    public bool matchPin(IOpenBELNONORPin pin)
    {
        if (pin.ComponentId == myComponent.Id)
        {
            return pin.PinNumber == myPin.getPinNumber;
        }
        return false;
    }

    public int PinIndex => myPin.PinIndex;

    /// <summary>
    /// Takes a snapshot that shift offsets from. shift cannot be used before this has run.
    /// </summary>
    public void markOrigin()
    {
        myRECTOrigin = myRECT.clone();
    }

    public void shiftDelta(double dx, double dy)
    {
        // Offsets from the rectangle of the last Update, truncating dx and dy to int. For example,
        // dx 2.7 moves it by 2.
        myRECT.setBoundary(myRECTDelta.Left + (int)dx, myRECTDelta.Top + (int)dy, myRECTDelta.Right + (int)dx, myRECTDelta.Bottom + (int)dy);
    }

    public void shift(int x, int y)
    {
        myRECT.setBoundary(myRECTOrigin.Left + x, myRECTOrigin.Top + y, myRECTOrigin.Right + x, myRECTOrigin.Bottom + y);
    }

    public bool IsPipe => myParentIsPipe;

    public bool Decorate
    {
        get
        {
            return myDecorate;
        }
        set
        {
            myDecorate = value;
        }
    }

    public IDXComponentCallback Component => myComponent;

    public int X => Convert.ToInt32(myRECT.CenterX);

    public int Y => Convert.ToInt32(myRECT.CenterY);

    public int PinNumber => myPin.getPinNumber;

    public bool isInComponent(Object component)
    {
        return myComponent == component;
    }

    public bool matchSheet(GraphicEngine g)
    {
        return myPin.getParent() == g;
    }

    public string FusedCoords(double zoom, double XOffset, double YOffset)
    {
        return myPin.FusedCoords(zoom, XOffset, YOffset);
    }

    public dxoPin getPin()
    {
        return myPin;
    }

    public string getObjectKey => myKey;

    public int XScreen => myRECT.CenterX;

    public int YScreen => myRECT.CenterY;

    /// <summary>
    /// Component position plus the pin's own offset, truncated to int.
    /// </summary>
    public int XCoordAbs => (int)(myComponent.x + myPin.XCoordAbs);

    public int YCoordAbs => (int)(myComponent.y + myPin.YCoordAbs);

    public bool isInFrame(Object renderable)
    {
        return renderable == myinstance;
    }

    public bool Update()
    {
        myRECT = ((IDXRenderable)myPin).getScreenRECT();
        myRECTDelta = myRECT;
        return myDecorate;
    }

    public double getScreenDistance(double x, double y)
    {
        return ZalraTroEngine.Distance(x, XScreen, y, YScreen);
    }

    public double getAbsDistance(double x, double y)
    {
        return ZalraTroEngine.Distance(x, XCoordAbs, y, YCoordAbs);
    }

    public bool isExactCoord(double x, double y)
    {
        // The threshold grows with zoom: at zoom 2 the pin matches within 14 screen units.
        return getScreenDistance(x, y) < myPin.getParent().Zoom * 7.0;
    }

    /// <summary>
    /// Disposes the wrapped pin and drops the references. After this, members that read the
    /// component, such as Component.Id or ComponentId, cannot be used.
    /// </summary>
    public void Dispose()
    {
        if (!_disposed)
        {
            _disposed = true;
            if (myPin is not null)
            {
                myPin.Dispose();
            }

            myinstance = null;
            myComponent = null;
            Tag = null;
        }
    }

    public int ComponentId => myComponent.Id;
}
