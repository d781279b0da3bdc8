/*
 * Static stopwatches shared across the program time text, image, path, rectangle and line work,
 * plus a total. start zeroes every watch but starts only totalTime, so the other five run only if
 * callers start them. report stops those five, leaves totalTime running and prints nothing.
 */
using System.Diagnostics;

namespace ZalraTro
{
    public class PerformanceProfile
    {
        #region Members

        public static Stopwatch textStopWatch = new Stopwatch();

        public static Stopwatch imageStopWatch = new Stopwatch();

        public static Stopwatch pathStopWatch = new Stopwatch();

        public static Stopwatch rectStopWatch = new Stopwatch();

        public static Stopwatch lineStopWatch = new Stopwatch();

        public static Stopwatch totalTime = new Stopwatch();
        #endregion

        #region Methods

        public static void start()
        {
            textStopWatch.Reset();

            imageStopWatch.Reset();

            pathStopWatch.Reset();

            rectStopWatch.Reset();

            lineStopWatch.Reset();

            totalTime.Reset();

            totalTime.Start();
        }

        public static void report()
        {
            textStopWatch.Stop();

            imageStopWatch.Stop();

            pathStopWatch.Stop();

            rectStopWatch.Stop();

            lineStopWatch.Stop();
        }

        #endregion

        public PerformanceProfile()
        {
        }
    }
}
