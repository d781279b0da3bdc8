/*
 * Models a seven-channel sink driver. While a channel's input reads logically true, its collector
 * output is joined to the E pin, and the join is broken again when the input goes false. wirePins
 * maps inputs to pins 1–7, outputs to pins 16 down to 10 and E to pin 8. sweepPins acts only when
 * an input changes state.
 */
using com.solvaria.interfaces;
using com.solvaria;

using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.motor
{
	[ComVisible(true)]
    public class ULN2003A : OpenBELNONORComponent
    {
        IOpenBELNONORVoltage[] inputs, outputs;
        bool[] active;
        IOpenBELNONORVoltage E;
        bool isWired;
        int mAddress;
        int deviceId;

        public ULN2003A() : base() { }

        public override void initSVGRenderer()
        {
            SVG.createDIP(16, 3, "ULN2003A", "", "1B,2B,3B,4B,5B,6B,7B,E,COM,7C,6C,5C,4C,3C,2C,1C", null, IsSchematic);
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            inputs = new IOpenBELNONORVoltage[7];
            outputs = new IOpenBELNONORVoltage[7];
            active = new bool[7];
            for (int i = 0; i < 7; ++i)
            {
                // Inputs are pins 1–7 (1B..7B); only connected inputs are registered as sinks, and
                // unconnected entries stay null.
                IOpenBELNONORVoltage v = portInterface.getPin(i + 1);
                if (v != null)
                {
                    v.RegisterAsVoltageSink(this);
                    inputs[i] = v;
                }
            } // for

            // Outputs run in reverse: i = 0 maps to pin 16 (1C), and i = 6 maps to pin 10 (7C).
            for (int i = 0; i < 7; ++i)
                outputs[i] = portInterface.getPin(16 - i);

            E = portInterface.getPin(8);
        }

        public override void sweepPins(double elapsedTime)
        {
            if (E != null)
            {
                for (int i = 0; i < 7; ++i)
                {
                    IOpenBELNONORVoltage vin = inputs[i];
                    IOpenBELNONORVoltage vout = outputs[i];

                    if (vin != null && vout != null)
                    {
                        bool isActive = vin.BooleanVoltage;
                        // Comparing with active[i] means makeJoin or breakJoin runs once per
                        // transition, not on every sweep.
                        if (isActive != active[i])
                        {
                            active[i] = isActive;

                            if (isActive)
                                E.makeJoin(vout, this);
                            else
                                E.breakJoin(vout, this);
                        }
                    }
                } // for
            }
        } // sweepPins

        public override double step(double timeStep, IopenBELNONORStepInfo info)
        {
            return info.notifyNeverChanges();
        }

        public override int PinCount
        {
            get { return 16; }
        } // PinCount
    }
}
