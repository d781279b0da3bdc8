/*
 * Routes a common pin from "Pin3" to either the "Pin1" or the "Pin2" pin according to the
 * evaluator: exactly 1 joins Pin3 to Pin2, anything else joins it to Pin1. The InContact setter
 * does the switching, breaking the old join before making the new one and skipping any pin not
 * found. wirePins looks up the three pins and reapplies the stored state. changed(), called from
 * sweepPins with the sweep time, applies a new state when it flips or on the first sweep.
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
    /// A SwitchAction2 connects a common pin of a Breadboard
    /// to either one of two other pins.
    /// </summary>
    [ComVisible(true)]
    public class SwitchAction2 : Action
    {



        private int pin1;
        private int pin2;
        private int pin3;



        private IOpenBELNONORVoltage v1;
        private IOpenBELNONORVoltage v2;
        private IOpenBELNONORVoltage v3;

        private Boolean _inContact;

        private double lastElapsed;

        public SwitchAction2(BreadboardComponent parent, IopenNorroTo props)
            : base(parent, props)
        {
            pin1 = getPin("Pin1");
            pin2 = getPin("Pin2");
            pin3 = getPin("Pin3");

        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors,IopenBELNONORInterface parent, Dictionary<String, Widget.Widget> widgets, IopenNorroTo properties)
        {
            base.wirePins(portInterface, errors, parent, widgets, properties);

            v1 = portInterface.getPin(pin1);
            v2 = portInterface.getPin(pin2);
            v3 = portInterface.getPin(pin3);

            // This self-assignment is not a no-op: the setter runs and joins Pin3 to the side
            // matching the stored state, Pin1 while it is false as after construction, so the pins
            // are connected before the first sweep.
            InContact = InContact;

        }

        public override void ripup()
        {
            base.ripup();

        }


        Boolean InContact
        {
            get
            {
                return _inContact;
            }
            set
            {
                // The state is stored before the null check, so with Pin3 missing it still changes
                // but no join is touched.
                _inContact = value;
                if (v3 != null)
                {
                    if (_inContact)
                    {
                        if (v1 != null)
                        {
                            v3.breakJoin(v1, parent);
                        }
                        if (v2 != null)
                        {
                            v3.makeJoin(v2, parent);
                        }
                    }
                    else
                    {
                        if (v2 != null)
                        {
                            v3.breakJoin(v2, parent);
                        }
                        if (v1 != null)
                        {
                            v3.makeJoin(v1, parent);
                        }
                    }
                }
            }
        }

        /** The changed method is linked to the change in binding within the BreadboardInterface. */
        public override bool changed()
        {
            if (evaluator == null)
                return false;

            // As in SwitchAction, only an exact 1.0 selects Pin2.
            Boolean newContact = (evaluator.evaluate(lastElapsed) == 1);
            if (IsFirstSweep || (newContact != InContact))
            {
                IsFirstSweep = false;
                InContact = newContact;
                return true;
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
