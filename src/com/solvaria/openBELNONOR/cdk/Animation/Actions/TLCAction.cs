/*
 * Turns the evaluator's value into text requests sent through one wired pin, worded as analog or
 * digital writes according to the "Command" property. The constructor reads the command and the
 * pin number, and wirePins resolves the pin and builds the "ID.pin." prefix. Each sweepPins stores
 * the elapsed time and calls changed, which evaluates and sends a request only when the value
 * differs from the last one. Nothing is sent until wirePins has found the pin and an evaluator
 * exists, and changed returns false on every path.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.cdk.Animation.Widget;

namespace com.solvaria.openBELNONOR.cdk.Animation.Actions
{
    /// <summary>
    ///  Maps an evaluation into a TLC request
    /// 
    ///  evaluater is used to provide an abstract evaluation of a Pin Voltage.
    ///  This class translates that value into an AnalogWrite or a DigitalWrite.
    /// </summary>
    [ComVisible(true)]
    public class TLCAction : Actions.Action
    {
        /// <summary>
        /// Last percentage step, the fractional part of a value times 100, used to hold back analog
        /// requests for small changes.
        /// </summary>
        private int previousY;
        /// <summary>
        /// Last evaluated value; it starts at 0, so a first evaluation of exactly 0 sends nothing.
        /// </summary>
        private double _previousValue;

        /// <summary>
        /// Kept by sweepPins because changed takes no arguments but must pass the time to the
        /// evaluator.
        /// </summary>
        private double lastElapsed;

        private IOpenBELNONORVoltage pin = null;
        private String _action;
        private String _id;
        private int _pin;
        private String _prefix;

        public TLCAction(BreadboardComponent parent, IopenNorroTo props) : base(parent, props)
        {
            _action = props.getNamedProperty("Command").Value;
            // Int32.Parse throws on a non-numeric "Pin" property, so construction fails.
            _pin = Int32.Parse(props.getNamedProperty("Pin").Value);
        }

        public override void ripup()
        {
            base.ripup();
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors, IopenBELNONORInterface parent, Dictionary<String, Widget.Widget> widgets, IopenNorroTo properties)
        {
            base.wirePins(portInterface, errors, parent, widgets, properties);
            _id = properties.getNamedProperty("ID").Value;
            pin = portInterface.getPin(_pin);
            // For example, ID "U1" and pin 3 give "U1.3.", so requests read like
            // "U1.3.50.AnalogWrite".
            _prefix = _id + "." + _pin.ToString() + ".";
        }

        public override bool changed()
        {
            if (pin != null && evaluator != null)
            {
                double v = evaluator.evaluate(lastElapsed);
                // Exact double comparison: any difference at all, however small, lets the switch
                // run.
                if (v != _previousValue)
                {
                    switch (_action)
                    {
                        case "True.AnalogWrite":
                            {
                                int integral = (int)v;
                                // Only the fractional part matters: v = 1.5 gives integral 1 and y
                                // = 50, and the integer part is dropped.
                                int y = (int)(100 * (v - integral));
                                // Only jumps of more than 10 points are sent: from 50, a y of 58
                                // sends nothing and previousY stays 50, while 61 is sent.
                                if (Math.Abs(y - previousY) > 10)
                                {
                                   pin.SendTLCRequest(_prefix + y.ToString() + ".AnalogWrite");
                                   previousY = y;
                                }
                            }
                            break;
                        case "False.AnalogWrite":
                        case "False.AnalogRead":
                            {
                                int integral = (int)v;
                                int y = (int)(100 * (v - integral));
                                if (Math.Abs(y - previousY) > 10)
                                {
                                    // The inverted percentage is sent, so y = 30 goes out as 70.
                                    int y1 = 100 - y;
                                    pin.SendTLCRequest(_prefix + y1.ToString() + ".AnalogWrite");
                                }
                                // In these cases previousY moves even when nothing was sent, so
                                // the threshold is measured from the last evaluated step.
                                previousY = y;
                            }
                            break;
                        case "True.DigitalWrite":
                            // With no voltage source the command's own level is sent; otherwise
                            // the opposite of the pin's current level is sent (high gives False,
                            // low gives True).
                            if (!pin.hasAVoltageSource())
                            {
                                pin.SendTLCRequest(_prefix + "True.DigitalWrite");
                            }
                            else if (pin.isHigh())
                            {
                                pin.SendTLCRequest(_prefix + "False.DigitalWrite");
                            }
                            else
                            {
                                pin.SendTLCRequest(_prefix + "True.DigitalWrite");
                            }
                            break;
                        case "False.DigitalWrite":
                            // False.DigitalWrite sends False when there is no source or the pin is
                            // high, and True only when a driven pin is low.
                            if (!pin.hasAVoltageSource())
                            {
                                pin.SendTLCRequest(_prefix + "False.DigitalWrite");

                            }
                            else if (pin.isHigh())
                            {
                                pin.SendTLCRequest(_prefix + "False.DigitalWrite");
                            }
                            else
                            {
                                pin.SendTLCRequest(_prefix + "True.DigitalWrite");
                            }
                            break;

                    }
                    // Stored for every command, including unrecognised ones that send nothing.
                    _previousValue = v;
                }
            }
            return false;
        }

        public override bool sweepPins(double elapsedTime)
        {
            lastElapsed = elapsedTime;
            return changed();
        }

    }
}
