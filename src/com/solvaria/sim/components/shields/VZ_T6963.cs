using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using System.Collections.Generic;
using com.solvaria.sim.components.display.lcd;

namespace com.solvaria.sim.components.shields
{
    /// <summary>
    /// Thin wrapper: pins, stepping, drawing and register traffic are all handed to the T6963
    /// driver, which is told this is its parent.
    /// </summary>
    [ComVisible(true)]
    public class VZ_T6963 : VZ_PRO
    {
        private T6963 driver;

        /// <summary>
        /// Same order as the driver assignments in createPins: control lines at indices 0 to 4,
        /// data lines D0 to D7 at 5 to 12.
        /// </summary>
        private string[] pinNames = { "CD", "RD", "WR", "CE", "RST", "D0", "D1", "D2", "D3", "D4", "D5", "D6", "D7" };
        private int[] pinDefault = { 15, 18, 17, 14, 16, 8, 9, 10, 11, 4, 5, 6, 7 };

        private IopenBELNONORProperty[] properties;

        private const int CD = 0;
        private const int RD = 1;
        private const int WR = 2;
        private const int CE = 3;
        private const int RST = 4;
        private const int D0 = 5;
        private const int D1 = 6;
        private const int D2 = 7;
        private const int D3 = 8;
        private const int D4 = 9;
        private const int D5 = 10;
        private const int D6 = 11;
        private const int D7 = 12;
        private bool initialised = false;

        /// <summary>
        /// Lets an existing driver be shared; it is reparented to this board either way.
        /// </summary>
        public VZ_T6963(T6963 lcd)
        {
            driver = lcd;
            driver.Parent = this;
        }
        public VZ_T6963() {
            driver = new T6963();
            driver.Parent = this;
        }
        /// <summary>
        /// The driver gets its pin numbers here, from pinDefault as it stands at this call.
        /// </summary>
        public override void createPins()
        {
            int i;

            for (i = 0; i < pinDefault.Length; i++)
                createPin(pinDefault[i]);

            driver.CD = pinDefault[0];
            driver.RD = pinDefault[1];
            driver.WR = pinDefault[2];
            driver.CE = pinDefault[3];
            driver.RST = pinDefault[4];

            driver.D0 = pinDefault[5];
            driver.D1 = pinDefault[6];
            driver.D2 = pinDefault[7];
            driver.D3 = pinDefault[8];
            driver.D4 = pinDefault[9];
            driver.D5 = pinDefault[10];
            driver.D6 = pinDefault[11];
            driver.D7 = pinDefault[12];
        }

        /// <summary>
        /// Pin edits update pinDefault and redraw the graphic but are not pushed to the driver
        /// until createPins runs again.
        /// </summary>
        public override void propertyChanged()
        {
            if (initialised)
            {
                int i;
                int pinNum;
                bool update = false;

                for (i = 0; i < pinDefault.Length; i++)
                {
                    // A non-integer property value makes int.Parse throw.
                    pinNum = int.Parse(properties[i].Value);
                    if (pinNum != pinDefault[i])
                    {
                        pinDefault[i] = pinNum;
                        update = true;
                    }
                }

                if (update)
                {
                    initSVGRenderer();
                }
            }
            return;
        }

        /// <summary>
        /// Each property is filled before it is registered, and initialised is set only at the end
        /// so propertyChanged ignores the setup.
        /// </summary>
        public override void initialise()
        {
            int i;

            properties = new IopenBELNONORProperty[pinNames.Length];
            
            for (i = 0; i < pinNames.Length; i++)
            {
                properties[i] = Properties.createProperty(pinNames[i]);
                createPinOptions(properties[i]);
                properties[i].Value = pinDefault[i].ToString();
                Properties.add(properties[i]);
            }
            initialised = true;
            return;
        }

        public override void initSVGRenderer()
        {
            base.initSVGRenderer();

            String svgText = PlatformToolkit.GetStringResource("VZ_T6963.XML");
            IopenVBBSVGFrame f = SVG.createFrame();
            f.append(SVG.createGroup(svgText));
            f.scalor(0.9f);
            f.translate(14f, 56f);
        }

        /// <summary>
        /// Called to wire up all the lines
        /// </summary>
        /// <param name="portInterface">A reference to all the pins for this component</param>
        /// <param name="errors">Use this to report any errors that wiring might raise</param>
        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // marshall the intent over to the driver
            driver.wirePins(portInterface, errors);
        }
        /// <summary>
        /// Exposes the driver's own list, not a copy.
        /// </summary>
        public List<IOpenBELNONORVoltage> RegisteredPins
        {
            get
            {
                return driver.RegisteredPins;
            }
        }

        public override void sweepPins(double elapsedTime)
        {
            // marshall the intent over to the driver
            driver.sweepPins(elapsedTime);
        }

        /// <summary>
        /// Called on the OpenBELNONORThread to allow the component to do background processing
        /// </summary>
        /// <param name="timeStep">Normally 10 ms, may be changed depending on the load and size of the system</param>
        /// <param name="info">This is used to notify other component types of changes</param>
        /// <returns>time until this routine be called again (to just return timeStep, set info.notifyNeverChanges() and leave this compoenent pin level as it was)</returns>
        public override double step(double timeStep, IopenBELNONORStepInfo info)
        {
            // marshall the intent over to the driver
            return driver.step(timeStep, info);
        }

        //==============================================
        // Drawing is handled by the driver, but this functions manages the picture we use
        public override bool draw()
        {
            // marshall the intent over to the driver
            return driver.draw();
        }

        /// <summary>
        /// Goes to drawDirect2 on the driver, not drawDirect.
        /// </summary>
        public override bool drawDirect(IGraphics g, double zoom, int orientation, int x, int y, int w, int h)
        {
           // marshall the intent over to the driver
            return driver.drawDirect2(g, zoom, orientation, x, y, w, h);
        }

        public void DataCommand(int cmd)
        {
            // marshall the intent over to the driver
            driver.processData(cmd);
        }

        public void RegisterCommand(IInfinityViewerNotification notify, int reg)
        {
            // marshall the intent over to the driver
            driver.processCommand(notify, reg);
        }
    }
}
