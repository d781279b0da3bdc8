/*
 * Joins or breaks the connection between the breadboard pins from "Pin1" and "Pin2", following the
 * evaluator: exactly 1 means joined, anything else means broken. sweepPins records the sweep time
 * and calls changed(), which evaluates at that time. It acts only when contact flips or on the
 * first sweep after wiring. If either pin is missing, the state and the true result still update,
 * but no join call is made.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;
using com.solvaria.openBELNONOR.cdk.Animation.Expression;
using com.solvaria.openBELNONOR.cdk.Animation.Widget;

namespace com.solvaria.openBELNONOR.cdk.Animation.Actions
{
    /// <summary>
    /// A SwitchActon joins or breaks the connection between two pins
    /// of a Breadboard.
    /// </summary>
    [ComVisible(true)]
    public class SwitchAction : Action
    {

        private int pin1;
        private int pin2;

        private IOpenBELNONORVoltage v1;
        private IOpenBELNONORVoltage v2;


        private Boolean inContact;

        /// <summary>
        /// Time of the last sweep, kept so changed() evaluates the expression at that same moment.
        /// </summary>
        private double lastElapsed;

        public SwitchAction(BreadboardComponent parent, IopenNorroTo props)
            : base(parent, props)
        {
            pin1 = getPin("Pin1");
            pin2 = getPin("Pin2");

        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors,IopenBELNONORInterface parent, Dictionary<String, Widget.Widget> widgets, IopenNorroTo properties)
        {
            base.wirePins(portInterface, errors, parent, widgets, properties);

            v1 = portInterface.getPin(pin1);
            v2 = portInterface.getPin(pin2);

        }

        public override void ripup()
        {
            base.ripup();
            inContact = false;
        }

        public override bool changed()
        {
            if (evaluator == null)
                return false;

            // Exact comparison: 1.0 joins, while 0.999 or 2 both count as open.
            Boolean newContact = (evaluator.evaluate(lastElapsed) == 1);
            // On the first sweep the join or break is issued even if it matches inContact, so the
            // pins start consistent with the expression.
            if (IsFirstSweep || (newContact != inContact))
            {
                IsFirstSweep = false;
                inContact = newContact;
                if (newContact)
                {
                    if ((v1 != null) && (v2 != null))
                    {
                        v1.makeJoin(v2, parent);
                    }
                    return true;
                }
                else
                {
                    if ((v1 != null) && (v2 != null))
                    {

                        v1.breakJoin(v2, parent);
                    }
                    return true;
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
