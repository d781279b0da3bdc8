/*
 * Base for the animation actions. The constructor fetches an evaluator for the "Expression"
 * property, and drawing subclasses fill param, which linkAction registers with the SVG. wirePins
 * wires the evaluator and raises IsFirstSweep, so the subclass's next sweepPins applies its value
 * even if it equals the stored one. ripup runs the base cleanup and then releases the evaluator.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;
using ZalraTro;
using com.solvaria.openBELNONOR.cdk.Animation.Expression;
using com.solvaria.openBELNONOR.cdk.Animation.Widget;
namespace com.solvaria.openBELNONOR.cdk.Animation.Actions
{
    /// <summary>
    /// Actions are objects-that-are-properties that you can use as part of animated
    /// simulation renderings.
    /// </summary>
    [ComVisible(true)]
    public  abstract class Action : ActionOrFunction
    {

        protected Evaluator evaluator;
        protected DrawParameter param;


        /// <summary>
        /// Set by wirePins and cleared by a subclass once it has pushed a value, forcing exactly
        /// one update after each wiring.
        /// </summary>
        protected bool _isFirstSweep = false;


        public Action(BreadboardComponent parent, IopenNorroTo props) 
            : base(parent, props)
        {

            evaluator = getEvaluator("Expression");


        }

        public Boolean IsFirstSweep
        {
            get { return _isFirstSweep; }
            set { _isFirstSweep = value; }
        }

        public override void ripup()
        {
            
            base.ripup();
            if (evaluator != null)
                evaluator.ripup();
        }

        public void linkAction(IopenVBBSVG svg)
        {
            svg.registerDrawingParameter(param);
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors, IopenBELNONORInterface parent, Dictionary<String, Widget.Widget> widgets, IopenNorroTo properties)
        {
            if (evaluator != null) evaluator.wirePins(portInterface, errors, parent, widgets, properties);
            IsFirstSweep = true;
        }



        /// <summary>
        /// Returns a fixed 0.1 without reading elapsed; PinAction overrides this to run its own
        /// countdown.
        /// </summary>
        public override double step(double elapsed, IopenBELNONORStepInfo info)
        {
            return 0.1;
        }
    }
}
