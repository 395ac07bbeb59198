using System;
namespace Mmo
{
    public static class DateUtils
    {
        /// <summary>
        /// Milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static long CurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Local time of a millisecond timestamp.
        /// </summary>
        public static DateTime FromTimeMillis(long millis)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(millis).LocalDateTime;
        }

        /// <summary>
        /// True when the (local) time falls on the current local day.
        /// </summary>
        public static bool IsToday(DateTime time)
        {
            return time.Date == DateTime.Now.Date;
        }
    }
}
