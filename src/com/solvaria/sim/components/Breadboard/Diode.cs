/*
 * Models a diode-like part. In VDD or GND mode it carries one rail level from an input pin to an
 * output pin through a 1000-ohm pull. In "document" mode it is only drawn. initialise creates the
 * Spacing and Function properties, and propertyChanged caches them and redraws through
 * initSVGRenderer. wirePins reads Function to choose the input and output pins and set passGND.
 * step then runs sweepPins, which adds or removes a pull on the output according to the input
 * level.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.Breadboard
{
    [ComVisible(true)]
    public class Diode : OpenBELNONORComponent
    {
        IopenBELNONORXmlNode background;
        protected IopenBELNONORXmlNode myPinout;

        IopenBELNONORProperty ptySpacing;
        IopenBELNONORProperty ptyFunction;
        string spacing_;
        private bool intialised;
        string theFunction;

        /// <summary>
        /// Input and output voltages assigned by wirePins; which physical pin each one is depends
        /// on Function.
        /// </summary>
        IOpenBELNONORVoltage vin;
        IOpenBELNONORVoltage vout;
        
        bool voutIsHigh;
        /// <summary>
        /// True in GND mode, where a low input pulls the output down; false in VDD mode, where a
        /// high input pulls it up.
        /// </summary>
        bool passGND;

#region SVG
        public override void initSVGRenderer()
        {
            IopenVBBSVG svg = SVG;
            myPinout = svg.createGroup();

            int red = 1;
            int gray = 2;

            // Lead length in drawing units is 14 per spacing step with a floor of 4 steps, so "4"
            // gives 56 and "10" gives 140.
            int ySize = 14 * Math.Max(Convert.ToInt32(ptySpacing.Value), 4);
            string functionName = ptyFunction.Value;
            // Only VDD and GND draw connectable pin circles, which matches PinCount returning 0
            // for "document". The values 1 and 2 passed here are the same numbers wirePins hands
            // to getPin.
            bool isDOC = functionName == "VDD" || functionName == "GND";

            if (isDOC)
            {
                myPinout.AppendChild(svg.createPinCircle(0, 0, 4f, red));
                myPinout.AppendChild(svg.createPinCircle(ySize, 0, 4f, gray));
            }


            string COLR1 = "rgb(100,100,100)";
            string COLR2 = "rgb(64,64,64)";

            myPinout.AppendChild(svg.createRectangle(0f, -2f, ySize, 4f, COLR1, COLR1));
            myPinout.AppendChild(svg.createCircle(0f, 0f, 2f, COLR1));
            myPinout.AppendChild(svg.createCircle(ySize, 0f, 2f, COLR1));
            myPinout.AppendChild(svg.createCircle(0f, 1f, 1f, COLR2));
            myPinout.AppendChild(svg.createCircle(ySize, 1, 1f, COLR2));
            myPinout.AppendChild(svg.createRectangle(0, -2f, ySize, 4f, COLR1, COLR1));
            myPinout.AppendChild(svg.createRectangle(0, 0f, ySize, 2f, COLR2, COLR2));


            svg.SetActiveGraphic(myPinout);

            IopenVBBSVGFrame frame = svg.createFrame();
            string gd = null;

            // The body artwork uses coordinates 16 times those of the leads and is shrunk by the
            // scalor(1f/16) call at the end.
            gd = "<g transform=\"translate(28,91)\">" +
                "<path fill-opacity=\"1\"  stroke=\"rgb(32,32,32)\" stroke-width = \"1\" fill=\"rgb(32,32,32)\"" +
                " d=\"M0,0 c-28,0 -28,-196 0,-196 M0,-196 c140,0 266,0 392,0 " +
                "M392,-196 c28,0 28,196 0,196 M392,0 c-182,0 -266,0 -392,0  \" />" +
                "</g>";
            frame.append(svg.createGroup(gd));


            gd = "<g transform=\"translate(84,-105)\">" +
                "<path fill-opacity=\"1\"  stroke=\"none\" stroke-width = \"1\" fill=\"rgb(192,192,192)\" d=\"M0,0  l56,0  l0,196  l-56,0  l0,-196   \" />" +
                "</g>";
            frame.append(svg.createGroup(gd));


            gd = "<g transform=\"translate(28,-70)\">" +
                "<path fill-opacity=\".5\"  stroke=\"none\" stroke-width = \"1\" fill=\"white\"" +
                " d=\"M0,0 c-14,0 -14,-14 0,-14 M0,-14 c112,0 224,0 392,0 M392,-14 c14,0 14,14 0,14" +
                " M392,0 c-84,0 -182,0 -392,0   \" /></g>";
            frame.append(svg.createGroup(gd));
            gd = "<g transform=\"translate(14,63)\">" +
                "<path fill-opacity=\".5\"  stroke=\"none\" stroke-width = \"1\" fill=\"black\"" +
                " d=\"M0,0 c175,0 294,0 420,0 M420,0 c0,14 -14,28 -21,28 M399,28 c-98,0 -231,0 -378,0 M21,28 c-7,0 -21,-14 -21,-28    \"" +
                " /></g>";
            frame.append(svg.createGroup(gd));
            // Centres the body between the leads. A ySize of 56 gives (56 - 28) / 2 = 14 and 84
            // gives 28; ySize is a multiple of 14, so no half unit is lost.
            frame.translate((ySize - 28) / 2, 0);
            frame.scalor(1f/16);


        }
#endregion

        public override void propertyChanged()
        {
            // Does nothing until initialise has created the properties. It redraws only when
            // Spacing or Function differs from the cached copy. PinCount reads the cached
            // theFunction, so it stays 0 until this method has recorded VDD or GND.
            if (intialised)
            {
                string newSpacing = ptySpacing.Value;
                string functionVal = ptyFunction.Value;

                if (spacing_ != newSpacing || theFunction != functionVal)
                {
                    spacing_ = newSpacing;
                    theFunction = functionVal;
                    initSVGRenderer();
                }
            }
        }

        
        public override void initialise()
        {
            ptySpacing = Properties.createProperty("Spacing");
            ptySpacing.Description = "Sets the spacing the resistor in hundreds of mil";
            ptySpacing.Value = "4";
            string[] vals = { "4", "5", "6", "7", "8", "9", "10" };
            IopenBELNONORList ls = ptySpacing.Options;
            for (int i = 0; i <= vals.Length - 1; i++)
            {
                ls.AddItem(vals[i]);
            }
            Properties.add(ptySpacing);

            ptyFunction = Properties.createProperty("Function");
            ptyFunction.Description = "Determines the runtime function of the diode";
            // Defaults to "document", so a newly placed part has no pins and no runtime behaviour
            // until Function is changed.
            ptyFunction.Value = "document";

            ptyFunction.Options.AddItem("VDD");
            ptyFunction.Options.AddItem("GND");
            ptyFunction.Options.AddItem("document");
            Properties.add(ptyFunction);

            intialised = true;
        }

        public override void sweepPins(double elapsedTime)
        {
            if (isWired)
            {
                // In GND mode a low input registers a 1000-ohm pull-down on the output and any
                // other level removes it. The else branch mirrors this for VDD with a pull-up on a
                // high input.
                if (passGND)
                {
                    if (vin.isLow())
                    {
                        vout.RegisterAsPullDown(1000);
                    }
                    else
                    {
                        vout.UnRegisterAsPullDown();
                    }
                }
                else
                {
                    if (vin.isHigh())
                    {
                        vout.RegisterAsPullup(1000);
                    }
                    else
                    {
                        vout.UnRegisterAsPullup();
                    }
                }
            }
        }

        public override double step(double timeStep, IopenBELNONORStepInfo stepinfo)
        {
            // An unwired part tells the stepper it never changes; sweepPins is still called but
            // does nothing because isWired is false.
            if (!isWired)
            {
                stepinfo.notifyNeverChanges();
            }


            sweepPins(0);

            return base.step(timeStep, stepinfo);
        }

        bool isWired;
        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // Reads Function directly rather than the cached theFunction. VDD takes pin 2 as input
            // and pin 1 as output, and GND swaps them. Only these two modes fetch pins, and the
            // input is registered as a voltage sink with this component.
            string funciton = ptyFunction.Value;
            if (funciton == "VDD")
            {
                vin = portInterface.getPin(2);
                vout = portInterface.getPin(1);
                if (vin != null)
                {
                    vin.RegisterAsVoltageSink(this);
                }

                passGND = false;
            }
            else if (funciton == "GND")
            {
                vin = portInterface.getPin(1);
                vout = portInterface.getPin(2);
                if (vin != null)
                {
                    vin.RegisterAsVoltageSink(this);
                }

                passGND = true;
            }

            // Both pins must exist for sweepPins to act; if either is missing the part stays
            // inert.
            isWired = vin != null && vout != null;
        }

        public override int PinCount
        {
            get 
            {
                if (theFunction == "GND" || theFunction == "VDD")
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
