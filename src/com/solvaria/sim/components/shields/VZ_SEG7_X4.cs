/*
 * Drives one to four seven-segment digits from a single MAX7219 fed over SPI. initialise creates
 * the Color and Digits properties. initSVGRenderer reads them, rebuilds the background and lays
 * out the digits, and wireMAX7219 creates the controller. step and sweepPins pass straight to the
 * controller, so both need wiring to have happened first. draw redraws the digits only when the
 * controller reports itself dirty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.sim;
using com.solvaria.sim.components.userio;
using com.solvaria.sim.components.display.led;




namespace com.solvaria.sim.components.shields
{
    [ComVisible(true)]

    public class VZ_SEG7_X4 : Seg7Array
    {
        private IOpenBELNONORVoltage mENPin;

        private IopenBELNONORProperty ptyColor;
        private IopenBELNONORProperty ptyDigits;

        private Queue<byte> buffer;
        /// <summary>
        /// Set to 1 and not reassigned here, so dataArrived writes each register/value pair as soon
        /// as two bytes arrive.
        /// </summary>
        private int mDigits = 1;

        public VZ_SEG7_X4()
            : base()
        {
            // This is the default count until initSVGRenderer parses the Digits property.
            numberDigits = 4;
        }

        public override void initSVGRenderer()
        {
            numberDigits = int.Parse(ptyDigits.Value);

            myPinout = SVG.createGroup(PlatformToolkit.GetStringResource("VZ_BLANK_SPI.XML"));
            
            switch(numberDigits) 
            {
                case 1: myPinout.AppendChild(SVG.createRectangle(84, 56, 196, 196, "black", "black")); break;
                case 2: myPinout.AppendChild(SVG.createRectangle(21, 70, 308, 154, "black", "black")); break;
                case 3: myPinout.AppendChild(SVG.createRectangle(14, 84, 322, 112, "black", "black")); break;
                case 4: myPinout.AppendChild(SVG.createRectangle(14, 98, 322, 84, "black", "black")); break;
            }

            SVG.SetActiveGraphic(myPinout);

            // Digit positions and scale depend on the count. With 4 digits, digit 2 sits at x =
            // (int)(2*78.4 + 15) = 171 with scale 0.8.
            digits = new Seg7[numberDigits];
            for (int i = 0; i < numberDigits; i++)
            {
                 switch(numberDigits) 
                {
                    case 1: digits[i] = new Seg7(100, 240, i, 1.6, ptyColor.Value); break;
                    case 2: digits[i] = new Seg7((int)(i*151.9+30), 225, i, 1.35, ptyColor.Value); break;
                    case 3: digits[i] = new Seg7((int)(i*107.8+15), 195, i, 0.95, ptyColor.Value); break;
                    case 4: digits[i] = new Seg7((int)(i*78.4+15), 185, i, 0.8, ptyColor.Value); break;
                }

                digits[i].initSVGRenderer(SVG);
            }

            // The flag is also set in initialise, so propertyChanged rebuilds as soon as
            // properties exist.
            initialised = true;
        }

        protected override void wireMAX7219(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            buffer = new Queue<byte>();
            controller = new MAX7219();
            // The segment array is sized from the digit count at wiring time; propertyChanged
            // resizes it when Digits changes later.
            digitSegements = new int[numberDigits];
            controller.wirePinsDirect(portInterface.getPin(14), portInterface.getPin(12), portInterface.getPin(8), this, 0.01, true);
        }

        public override double step(double elapsed, IopenBELNONORStepInfo info)
        {
            // Throws if the component was never wired, because controller is then null.
            return controller.step(elapsed, info);
        }

        public override void sweepPins(double elapsedTime)
        {
            controller.sweepPins(elapsedTime);
        }

        public override int PinCount
        {
            get { return 14; }
        }

        #region OpenBELNONORComponent Members

        public override void initialise()
        {
            initialised = true;
            ptyColor = this.Properties.createProperty("Color");
            ptyColor.Description = "Color of the LED array";
            ptyColor.Value = "red";

            ptyColor.Options.AddItem("red");
            ptyColor.Options.AddItem("green");
            ptyColor.Options.AddItem("yellow");
            ptyColor.Options.AddItem("blue");
            this.Properties.add(ptyColor);

            ptyDigits = this.Properties.createProperty("Digits");
            ptyDigits.Description = "Number of digits of the LED array";
            ptyDigits.Value = "4";
            ptyDigits.Options.AddItem("1");
            ptyDigits.Options.AddItem("2");
            ptyDigits.Options.AddItem("3");
            ptyDigits.Options.AddItem("4");
            this.Properties.add(ptyDigits);
        }

        public override void propertyChanged()
        {
            // Any property change rebuilds the renderer. The segment array is reallocated only if
            // wiring has already created it.
            if (initialised)
            {
                    initSVGRenderer();
                    if (digitSegements != null)
                        digitSegements = new int[numberDigits];
            }
        }


        public override byte dataArrived(byte port, Object source)
        {
            buffer.Enqueue(port);

            if (buffer.Count >= (mDigits * 2))
            {
                // The pairs are dequeued in arrival order, and register 0 is skipped.
                for (int i = 0; i < mDigits; i++)
                {
                    int register = buffer.Dequeue();
                    int val = buffer.Dequeue();

                    if (register != 0)
                        controller.writeRegister(register, val);
                }
            }

            return 0;
        }

        public override bool draw()
        {
            if (controller != null)
            {
                if (controller.Dirty)
                {
                    bool changed = false;

                    for (int i = 0; i < numberDigits; i++)
                    {
                        // Once one digit reports a change, the remaining digits' draw is not
                        // called in this pass.
                        changed = (!changed) ? digits[i].draw() : true;
                    }

                    return changed;
                }
            }
            // True is returned when there is no controller or it is not dirty.
            return true;
        }

        #endregion
    }
}
