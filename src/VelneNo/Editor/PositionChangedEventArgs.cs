/*
 * Carries an update reason and horizontal and vertical offsets to event handlers as public fields
 * filled by the constructor, with the class exposed to COM.
 */
using System;
using System.Runtime.InteropServices;

namespace VelneNo.Editor
{
    [ComVisible(true)]
    public class PositionChangedEventArgs : EventArgs
    {
        public TextSource.UpdateReason Reason;
        public int DeltaX, DeltaY;

        public PositionChangedEventArgs(TextSource.UpdateReason reason, int deltaX, int deltaY)
        {
            Reason = reason;
            DeltaX = deltaX;
            DeltaY = deltaY;
        }
    }
}
