/*
 * Shows a canvas object inside a component. wirePins registers the canvas as a voltage sink on the
 * configured pin and starts its runtime. It is drawn either through draw and changed or directly
 * into a graphics context, and it is ripped up together with the action. sweepPins does nothing
 * and returns false, so redraws come from draw rather than from pin sweeps.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.cdk.Animation.Widget;

namespace com.solvaria.openBELNONOR.cdk.Animation.Actions
{
    /// <summary>
    ///  Displays a virtualization canvas as a graphic within the component
    /// </summary>
    [ComVisible(true)]
    public class VirtualizationAction : Action
    {
        private int pin1;
        private IOpenBELNONORVoltage SPI_CLK;

        private IopenBELNONORInterface _VZCanvas;

        public VirtualizationAction(BreadboardComponent parent, IopenNorroTo props, IopenBELNONORInterface VZCanvas) : base(parent, props)
        {
            pin1 = getPin("Pin");
            _VZCanvas = VZCanvas;
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors, IopenBELNONORInterface parent, Dictionary<String, Widget.Widget> widgets, IopenNorroTo properties)
        {
            base.wirePins(portInterface, errors, parent, widgets, properties);
            // The local pin object hides the pin1 field, and the field supplies only the pin
            // number.
            IOpenBELNONORVoltage pin1 = portInterface.getPin(this.pin1);
            // If the pin is not wired or there is no canvas, wiring does nothing and the canvas is
            // never started.
            if ((pin1 != null) && (_VZCanvas != null))
            {
                pin1.RegisterAsVoltageSink(_VZCanvas);

                // During static analysis the canvas is registered but not started.
                if (!errors.IsStaticAnalysis)
                {
                    _VZCanvas.startRuntime();
                }

            }
        }

        public override void ripup()
        {
            base.ripup();
            // The constructor accepts a null canvas, so every use checks for null first.
            if (_VZCanvas != null) _VZCanvas.ripUp();
        }

        public override bool drawDirect(IGraphics g, double zoom, int orientation, int x, int y, int w, int h)
        {
            // Hands the drawing rectangle, zoom and orientation straight to the canvas and returns
            // its result.
            if (_VZCanvas != null)
                return _VZCanvas.drawDirect(g, zoom, orientation, x, y, w, h);
            else
                return false;
        }

        public override bool sweepPins(double elapsedTime)
        {
            return false;
        }

        public override bool draw()
        {
            return changed();
        }

        public override bool changed()
        {
            // Short-circuits: with no canvas it returns false without calling draw.
            return (_VZCanvas != null) && _VZCanvas.draw();
        }

    }
}
