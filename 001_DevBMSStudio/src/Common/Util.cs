/*
 * Reads a monotonic microsecond clock from the Stopwatch high-resolution counter.
 */
using System.Diagnostics;

namespace DevBMSStudio.Common
{
    public static class Util
    {
        /// <summary>
        /// Monotonic clock in microseconds.
        /// </summary>
        public static long QuerySystemTime()
        {
            // Divides ticks by ticks per microsecond: at a frequency of 10,000,000, every 10 ticks
            // count one.
            return Stopwatch.GetTimestamp() / (Stopwatch.Frequency / 1000000);
        }
    }
}
