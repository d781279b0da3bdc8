/*
 * Simulates a chain of one to four MAX7219 drivers, each feeding its own 8x8 LED matrix, with the
 * count taken from the Digits property. initialise must run first, because it creates the Color
 * and Digits properties that initSVGRenderer reads to build the matrices and the board background.
 * wirePins then builds and links the controllers. Incoming SPI bytes are buffered as
 * register/value pairs and handed out across the chain, and drawDirect copies each controller's
 * registers into a matrix. A null controllers array means "not wired": draw, dataArrived and
 * drawDirect all check for it.
 */
using System;
using System.Collections.Generic;
using com.solvaria.sim;
using com.solvaria.sim.components.display.led;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.shields
{
    [ComVisible(true)]
    public class VZ_DOTMATRIX_X : VZ_SPI
    {
        /// <summary>
        /// Stays 0 until initSVGRenderer parses Digits, so wirePins before that would build an
        /// empty chain.
        /// </summary>
        private int mDigits = 0;

        private MAX7219[] controllers;
        private DotMatrix8x8[] digits;

        private IopenBELNONORXmlNode myPinout;

        private IopenBELNONORProperty ptyColor;
        private IopenBELNONORProperty ptyDigits;

        private bool initialised = false;
        private bool dirty = false;

        private Queue<byte> buffer;

        public VZ_DOTMATRIX_X()
            : base()
        {
        }

        public override void initSVGRenderer()
        {
            mDigits = int.Parse(ptyDigits.Value);
            digits = new DotMatrix8x8[mDigits];

            for (int i = 0; i < mDigits; i++)
            {
                digits[i] = new DotMatrix8x8();
                digits[i].setColor(ptyColor.Value);
            }

            // The rectangle appended next covers the area the matrices are drawn over, and its
            // size depends on the digit count.
            myPinout = this.SVG.createGroup(PlatformToolkit.GetStringResource("VZ_BLANK_SPI.XML"));

            switch (mDigits)
            {
                case 1: myPinout.AppendChild(SVG.createRectangle(84, 56, 196, 196, "black", "black")); break;
                case 2: myPinout.AppendChild(SVG.createRectangle(21, 70, 308, 154, "black", "black")); break;
                case 3: myPinout.AppendChild(SVG.createRectangle(14, 84, 322, 112, "black", "black")); break;
                case 4: myPinout.AppendChild(SVG.createRectangle(14, 98, 322, 84, "black", "black")); break;
            }

            SVG.SetActiveGraphic(myPinout);
        }

        /// <summary>
        /// Maps yellow, blue and green to rgb strings. Any other value, such as the default "red",
        /// is returned unchanged.
        /// </summary>
        private String getColor()
        {
            switch(ptyColor.Value)
            {
                case "yellow":
                    return "rgb(255,255,0)";
                case "blue":
                    return "rgb(0,255,255)";
                case "green":
                    return "rgb(0,255,0)";
                default:
                    return ptyColor.Value;
            }
        }


        /// <summary>
        /// Only a change in Digits triggers a rebuild. A Color change alone leaves the existing
        /// matrices in their old color.
        /// </summary>
        public override void propertyChanged()
        {
            if (initialised)
            {
                if(int.Parse(ptyDigits.Value) != mDigits)
                {
                    initSVGRenderer();
                    // The old chain has the old length and would not match the new digits array.
                    // Clearing it makes draw return true and dataArrived drop bytes until wirePins
                    // runs again.
                    controllers = null;
                }
            }           
        }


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

        /// <summary>
        /// The first controller gets pin 12 and a true flag. Every later controller gets null and
        /// false for those arguments and is linked to its predecessor through Parent and Child.
        /// </summary>
        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            buffer = new Queue<byte>();

            controllers = new MAX7219[mDigits];

            for (int i = 0; i < mDigits; i++)
            {
                controllers[i] = new MAX7219();
                if (i > 0)
                {
                    controllers[i].Parent = controllers[i - 1];
                    controllers[i - 1].Child = controllers[i];
                    controllers[i].wirePinsDirect(portInterface.getPin(14), null, portInterface.getPin(8), this, 0.01, false);
                }
                else
                {
                    controllers[0].wirePinsDirect(portInterface.getPin(14), portInterface.getPin(12), portInterface.getPin(8), this, 0.01, true);
                }
            }
        }

        public override double step(double elapsed, IopenBELNONORStepInfo info)
        {

            // The shield reports no time-driven behaviour of its own and returns 0.
            info.notifyNeverChanges();
            return 0;
        }

        public override void sweepPins(double elapsedTime)
        {
            // Only the head of the chain is swept here.
            if (controllers != null)
                controllers[0].sweepPins(elapsedTime);
        }

        public override bool draw()
        {
            return (controllers != null) ? controllers[0].Dirty : true;
        }

        public override bool drawDirect(IGraphics g, double zoom, int orientation, int xOrigin, int yOrigin, int w, int h)
        {
            int xStep = 112;
            int yStep = 120;
            int xOff = 24;
            double scale = 0.7;

            // The layout depends on the digit count. With 4 digits, matrix i is drawn at xOrigin +
            // i*112 + 25 and yOrigin + 120, with zoom scaled by 0.7.
            switch (mDigits)
            {
                case 1:
                    xStep = 112;
                    yStep = 16;
                    xOff = 57;
                    scale = 1.6;
                    break;
                case 2:
                    xStep = 112;
                    yStep = 28;
                    xOff = 16;
                    scale = 1.35;
                    break;
                case 3:
                    xStep = 112;
                    yStep = 68;
                    xOff = 17;
                    scale = 0.95;
                    break;
                case 4:
                    xStep = 112;
                    yStep = 120;
                    xOff = 25;
                    scale = 0.7;
                    break;
            }

            for (int i = 0; i < mDigits; i++)
            {
                if (controllers != null)
                {
                    // The order is reversed: with 4 digits, matrix 0 on the left shows
                    // controllers[3], and matrix 3 shows controllers[0].
                    digits[i].setLeds(controllers[mDigits - i - 1].Registers);
                }
                digits[i].drawDirect(g, zoom * scale, orientation, xOrigin + (i * xStep) + xOff, yOrigin + yStep, w, h);
            }
            return true;
        }

        public override byte dataArrived(byte port, Object source)
        {
            if (controllers == null)
                return 0;
            buffer.Enqueue(port);

            // Bytes arrive one at a time, so the buffer is emptied exactly when it holds mDigits*2
            // bytes, for example 8 with 4 digits. The first pair goes to the last controller and
            // the final pair to controllers[0]. Pairs whose register is 0 are consumed but not
            // written.
            if (buffer.Count >= (mDigits * 2))
            {
                for (int i = mDigits - 1; i >= 0; i--)
                {
                    int register = buffer.Dequeue();
                    int val = buffer.Dequeue();

                    if (register != 0)
                        controllers[i].writeRegister(register, val);
                }
            }

            return 0;
        }

        public override void dataSent(int bufferSize)
        {

        }

        public override int PinCount
        {
            get { return 28; }
        }
    }
}
