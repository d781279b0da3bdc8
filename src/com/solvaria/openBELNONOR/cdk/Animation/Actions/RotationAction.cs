/*
 * Spins a frame continuously. sweepPins turns the evaluator's output into a speed, and step adds
 * speed × elapsed to an accumulated distance. draw rotates the frame to that distance modulo 360,
 * but only when it has moved since the last draw. changed() reports no breadboard change, and
 * ripup resets the frame's rotation to 0.
 */
using System;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;
using ZalraTro;
using com.solvaria.openBELNONOR.cdk.Animation.Expression;

namespace com.solvaria.openBELNONOR.cdk.Animation.Actions
{
    /// <summary>
    /// A RotationActon rotates an object continuously (as opposed to an AngleAction which
    /// rotates a limited amount).
    /// </summary>
    [ComVisible(true)]
    public class RotationAction : Action
    {
        private IopenVBBSVGFrame frame;

        private double max;


        private double distance;

        private double currentSpeed;
        private double lastDistance;

        public RotationAction(BreadboardComponent parent, IopenNorroTo props, IopenVBBSVGFrame frame)
            : base(parent, props)
        {
            this.frame = frame;
            max = getDouble("MaxiumSpeed");

        }

        public override bool changed()
        {

            return false;
        }

        public override void ripup()
        {
            base.ripup();
            if(frame!=null)
            frame.rotate(0);

        }

        //The draw call applies the accumulated rotation to the frame.
        public override bool draw()
        {
            if (lastDistance == distance)
                return false;
            if (frame != null)
                frame.rotate((int)distance % 360);
            lastDistance = distance;
            return true;
        }

        public void evaluate()
        {

        }


        /** The step method */
        public override double step(double elapsed, IopenBELNONORStepInfo info)
        {
            distance += (currentSpeed * elapsed);

            return 0.1;
        }

        public override bool sweepPins(double elapsedTime)
        {
            if (evaluator == null)
                return false;
            double s = evaluator.evaluate(elapsedTime);
            // Speed is 6 × s × MaxiumSpeed: with max 10 and s 0.5 it is 30 per unit of elapsed
            // time, which step accumulates.
            currentSpeed = 6 * s * max;
            return false;
        }
    }
}
