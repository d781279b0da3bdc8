/*
 * Connection contract that packs the next request bytes and accepts slices of received data for
 * its device.
 */
namespace USB.LornedexIO
{
    public interface IBelnonorIOConnection
    {
        byte[] PackNextRequestArray();
        bool IsRunning { get; }

        BelnonorIODevice Device { get; }
        void DataReceived(byte[] data, int start, int len);
    }
}
