/*
 * Declares two COM-visible contracts. One is a camera with buffers, snapshots, RLE streams and
 * frame size. The other reports a clock period.
 */
using System.Runtime.InteropServices;

namespace com.lornedex.apt
{
    [ComVisible(true)]
    public interface Camera
    {
        int BufferCount { get; }

        /// <summary>
        /// Time has only a setter, so callers cannot read it back.
        /// </summary>
        Time Time { set; }

        com.lornedex.superCAM.RLEStream getRLEStream(int stream);

        void snapShot();

        void resetBuffers();

        int width();

        int height();
    }

    [ComVisible(true)]
    public interface DeviceInfo
    {
        int ClockPeriodNano { get; }
    }
}
