/*
 * Models an L293D-style quad driver as four channels. Each channel copies its input's logic level
 * onto its output, at the voltage read from the motor-supply pin, while the channel's enable pin
 * is high. wirePins runs first: it resolves the pins, marks which channels are fully connected and
 * registers this component as a sink on their inputs and enables. sweepPins then re-evaluates
 * every channel on each sweep. It registers an output as a voltage source when its enable first
 * goes high and unregisters it when the enable drops. step has no timed work of its own.
 */
using com.solvaria;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.motor
{
	[ComVisible(true)]
    public class L293D : OpenBELNONORComponent	
    {
        /// <summary>
        /// Pin numbers are 1-based DIP positions that match the label order given in
        /// initSVGRenderer; EN_12 gates channels 1 and 2, and EN_34 gates channels 3 and 4.
        /// </summary>
        const int EN_12 = 1;
        const int EN_34 = 9;
        const int IN_1 = 2;
        const int OUT_1 = 3;
        const int IN_2 = 7;
        const int OUT_2 = 6;
        const int IN_3 = 10;
        const int OUT_3 = 11;
        const int IN_4 = 15;
        const int OUT_4 = 14;
        const int VMotor = 8;

        /// <summary>
        /// Parallel arrays indexed by channel 0 to 3; enables holds the same pin object twice for
        /// each pair of channels.
        /// </summary>
        IOpenBELNONORVoltage[] inputs, outputs, enables;
        IOpenBELNONORVoltage M;
        /// <summary>
        /// active[i] is true while this component is registered as the source on outputs[i];
        /// wired[i] is true when input, output and enable are all connected.
        /// </summary>
        bool[] active;
        bool[] wired;

        public L293D() : base() { }

        public L293D(IVBBApp app) : base(app) { }

        public override void initSVGRenderer()
        {
            SVG.createDIP(16, 3, "L293D", "", "EN1,IN1,OUT1,GND,GND,OUT2,IN2,+Vmotor,EN2,IN3,OUT3,GND,GND,OUT4,IN4,+V", null, IsSchematic);
        }

        public override void propertyChanged()
        {
            initSVGRenderer();
        }

        public override void wirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // In schematic mode the part is only drawn, so no pins are looked up or registered.
            if (IsSchematic)
                return;

            inputs = new IOpenBELNONORVoltage[4];
            outputs = new IOpenBELNONORVoltage[4];
            enables = new IOpenBELNONORVoltage[4];
            wired = new bool[4];
            active = new bool[4];

            inputs[0] = portInterface.getPin(IN_1);
            inputs[1] = portInterface.getPin(IN_2);
            inputs[2] = portInterface.getPin(IN_3);
            inputs[3] = portInterface.getPin(IN_4);

            enables[0] = portInterface.getPin(EN_12);
            enables[1] = portInterface.getPin(EN_12);
            enables[2] = portInterface.getPin(EN_34);
            enables[3] = portInterface.getPin(EN_34);

            outputs[0] = portInterface.getPin(OUT_1);
            outputs[1] = portInterface.getPin(OUT_2);
            outputs[2] = portInterface.getPin(OUT_3);
            outputs[3] = portInterface.getPin(OUT_4);

            for (int i = 0; i < 4; i++)
            {
                // A channel missing any of its three pins is skipped completely, and its other
                // pins are not registered as sinks.
                wired[i] = inputs[i] != null && outputs[i] != null && enables[i] != null;
                if (wired[i])
                {
                    inputs[i].RegisterAsVoltageSink(this);
                    enables[i].RegisterAsVoltageSink(this);
                }
            } // for

            M = portInterface.getPin(VMotor);
            if (M != null)
            {
                M.RegisterAsVoltageSink(this);
            }
        }

        public override void sweepPins(double elapsedTime)
        {
            // Without a motor-supply pin no channel is evaluated, so no output is ever driven.
            if (M != null)
            {
                double v = M.Voltage;

                for (int i = 0; i < 4; ++i)
                {
                    if (wired[i])
                    {
                        if (enables[i].isHigh())
                        {
                            // The first enabled sweep registers the output as a source; later
                            // sweeps only update its voltage, so changes on the motor supply carry
                            // through to high outputs.
                            if (active[i])
                            {
                                if (inputs[i].isHigh())
                                {
                                    outputs[i].Voltage = v;
                                }
                                else
                                    outputs[i].Voltage = 0;
                            }
                            else
                            {
                                if (inputs[i].isHigh())
                                    outputs[i].RegisterAsVoltageSource(this, v);
                                else
                                    outputs[i].RegisterAsVoltageSource(this, 0.0);
                                active[i] = true;
                            }
                        }
                        else
                        {
                            // When enable drops, the output is unregistered and is no longer
                            // driven by this chip, rather than being held at 0 V.
                            if (active[i])
                            {
                                outputs[i].UnRegisterAsVoltageSource(this);
                                active[i] = false;
                            }
                        }
                    }
                }
            }
        }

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
