/*
 * A circular dial. The pointer's angle around the center, clockwise from the top, is clamped to
 * the arc that starts at start and spans range degrees; a negative range runs the other way. That
 * angle becomes a fraction of the arc, rounded to multiples of stepSize, and is set as Value on
 * press and drag.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.svg.events;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.cdk.Animation.Widget
{
    /// <summary>
    /// A circular dial that displays a value between 0 and 1.
    /// </summary>
    [ComVisible(true)]
    public class RotorWidget : Widget
    {
        private int width;
        private int height;
        private IopenVBBSVGFrame myStopWatch;

        private bool dirty = true;

        private bool isFirst = true;

        private int previousAngle;

        private int centerX;
        private int centerY;
        private int start;
        private int finish;
        private double range;
        private double stepSize;


        public RotorWidget(String propertyName, IopenVBBSVG svg, IopenVBBSVGFrame frame, int width, int height, int start, int range, int stepSize)
            : base(propertyName, frame)
        {
            this.width = width;
            this.height = height;

            this.start = start;
            this.range = range;
            this.stepSize = stepSize;

            // Arc end normalised to 0–359: start 300 and range 120 give 60.
            this.finish = positiveAngle(start + range);

            this.centerX = width / 2;
            this.centerY = height / 2;




            frame.append(svg.createCircle(centerX, centerY, width / 2, "none", "none"));


        }

        double distance(MouseEvent e, int x, int y)
        {
            int dx = x - e.X;
            int dy = y - e.Y;
            return Math.Sqrt((dx * dx) + (dy * dy));
        }

        public override void MousePressed(MouseEvent e)
        {
            previousAngle = applyConstraint(computeAngle(e, getWidth / 2, getHeight / 2));
            Value = calculateValue(previousAngle);
            dirty = true;
        }

        /// <summary>
        /// Normalises to 0–359: -30 becomes 330 and 400 becomes 40.
        /// </summary>
        int positiveAngle(int angle)
        {
            while (angle < 0)
            {
                angle += 360;
            }
            return angle % 360;
        }

        /// <summary>
        /// Example with start 300, range 120, stepSize 30 and angle 20: positiveAngle(20 - 300) =
        /// 80. 80 / 30 = 2.67, rounded to 3, gives 90, and the value is 90 / 120 = 0.75.
        /// </summary>
        double calculateValue(int angle)
        {
            if (range < 0)
            {
                return (stepSize * Math.Round(positiveAngle(start - angle) / stepSize)) / (-range);
            }
            else
            {
                return stepSize * Math.Round(positiveAngle(angle - start) / stepSize) / range;
            }
        }

        /// <summary>
        /// Angles inside the arc pass through; others snap to the end nearer by |angle - end| mod
        /// 360, with ties going to start. With start 300, finish 60 and angle 200: d1 = 100 and d2
        /// = 140, so 300 is returned.
        /// </summary>
        int applyConstraint(int angle)
        {
            if (range < 0)
            {
                if (positiveAngle(start - angle) <= -range)
                {
                    return angle;
                }
            }
            else
            {
                if (positiveAngle(angle - start) <= range)
                {
                    return angle;
                }
            }

            int d1 = (Math.Abs(angle - start)) % 360;
            int d2 = (Math.Abs(angle - finish)) % 360;
            if (d1 > d2)
            {
                return finish;
            }
            else
            {
                return start;
            }
        }


        /// <summary>
        /// Angle of the pointer around (x, y) in screen coordinates, where Y grows downward: 0
        /// above, 90 right, 180 below, 270 left.
        /// </summary>
        private int computeAngle(MouseEvent e, int x, int y)
        {
          double deltax = e.X - x;
          double deltay = e.Y - y;
          if (deltay == 0)
          {
            if (deltax > 0)
            {
              return 90;
            }
            else
            {
              return 270;
            }
          }
          else if (deltax == 0)
          {
            if (deltay > 0)
            {
              return 180;
            }
            else
            {
              return 0;
            }
          }

            // For deltax 10, deltay -10 (up and right): atan(-1) = -45, then 360 - (-45) = 405,
            // which % 360 turns into 45.
            int angle = Convert.ToInt32(180.0 * System.Math.Atan(deltax / deltay) / Math.PI);
          if (deltay > 0)
          {
            angle = 180 - angle;
          }
          else
          {
            angle = 360 - angle;
          }
            return angle % 360;
        }




        public override void MouseDragged(MouseEvent e)
        {
          int angle = applyConstraint(computeAngle(e, getWidth / 2, getHeight / 2));
            // Only a press updates previousAngle, so each drag away from the pressed angle
            // reassigns Value; Widget.Value ignores repeats.
            if (angle != previousAngle)
            {
                Value = calculateValue(angle);
            }
        }

    }
}
