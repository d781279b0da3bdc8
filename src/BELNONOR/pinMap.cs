/*
 * Snaps coordinates to the nearest stored pin. closestStartPin picks the pin where a drag starts
 * and remembers it in myStartPin, and closestPin then looks for an end pin within 60 units that is
 * not that start pin. Pins sit in a fixed array of 1001 entries, and only the first myPinCount are
 * searched.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
    public class pinMap
    {
        private struct pinCoord
        {
            public double x;
            public double y;
            public int component;
            public int pin;
        }
        private pinCoord[] myPins;
        private int myPinCount;
        private int myStartPin;
        /// <summary>
        /// Utilities.distance takes object refs, so each value is boxed and copied back afterwards.
        /// Only a pin strictly closer than 60 counts; for pins at distances 70 and 45, the one at
        /// 45 wins. If there is no such pin, or the nearest is the start pin, x and y are left
        /// unchanged and the result is false.
        /// </summary>
        public bool closestPin(ref double x, ref double y, ref double XStart, ref double YStart)
        {
            bool ret = false;
            int pin = -1;
            double closest = 60;
            for (int i = 0, loopTo = checked(myPinCount - 1); i <= loopTo; i++)
            {
                object pinX = myPins[i].x;
                object argx = x;
                object pinY = myPins[i].y;
                object argy = y;
                object result = Utilities.distance(ref pinX, ref argx, ref pinY, ref argy);
                y = Conversions.ToDouble(argy);
                myPins[i].y = Conversions.ToDouble(pinY);
                x = Conversions.ToDouble(argx);
                myPins[i].x = Conversions.ToDouble(pinX);
                double distanceFromMouse = Conversions.ToDouble(result);
                if (distanceFromMouse < closest)
                {
                    pin = i;
                    closest = distanceFromMouse;
                }
            }
            if (pin >= 0 & myStartPin != pin)
            {
                ret = true;
                x = myPins[pin].x;
                y = myPins[pin].y;
            }
            return ret;
        }

        /// <summary>
        /// Searches within 1000 units of XStart and YStart. If no pin is that close, pin stays 0,
        /// so x and y are set to pin 0 and myStartPin keeps its earlier value.
        /// </summary>
        public void closestStartPin(ref double x, ref double y, ref double XStart, ref double YStart)
        {
            double closest = 1000d;
            int pin = default;
            for (int i = 0, loopTo = myPinCount - 1; i <= loopTo; i++)
            {
                object pinX = myPins[i].x;
                object argx = XStart;
                object pinY = myPins[i].y;
                object argy = YStart;
                object result = Utilities.distance(ref pinX, ref argx, ref pinY, ref argy);
                YStart = Conversions.ToDouble(argy);
                myPins[i].y = Conversions.ToDouble(pinY);
                XStart = Conversions.ToDouble(argx);
                myPins[i].x = Conversions.ToDouble(pinX);
                double distanceToMouse = Conversions.ToDouble(result);
                if (distanceToMouse < closest)
                {
                    pin = i;
                    myStartPin = pin;
                    closest = distanceToMouse;
                }
            }
            x = myPins[pin].x;
            y = myPins[pin].y;
        }
        private void Class_Initialize_Renamed()
        {
            myPins = new pinCoord[1001];
        }

        public pinMap()
        {
            Class_Initialize_Renamed();
        }
    }
}
