using System;

namespace GarvaNo
{
    /// <summary>
    /// Dates as numbers for the saved byte formats. Both forms count from 1970-01-01 UTC and read
    /// back as UTC.
    /// </summary>
    public static class DateUtils
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Whole milliseconds since 1970, negative before it. Every date from DateTime.MinValue to
        /// DateTime.MaxValue reads back to the millisecond (a double holds these whole numbers
        /// exactly); finer parts are dropped.
        /// </summary>
        public static double DateToDouble(DateTime date)
        {
            return (double)(date.Ticks / TimeSpan.TicksPerMillisecond - UnixEpoch.Ticks / TimeSpan.TicksPerMillisecond);
        }

        public static DateTime DoubleToDate(double value)
        {
            return new DateTime(UnixEpoch.Ticks + (long)value * TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
        }

        /// <summary>
        /// Whole seconds since 1970, for dates from 1970-01-01 00:00:01 to 2106-02-07; finer parts
        /// are dropped. DateTime.MinValue (a date never set) is 0, and 0 reads back as it.
        /// </summary>
        public static uint DateToUInt32(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return 0;
            }
            return (uint)((date.Ticks - UnixEpoch.Ticks) / TimeSpan.TicksPerSecond);
        }

        public static DateTime UInt32ToDate(uint value)
        {
            if (value == 0)
            {
                return DateTime.MinValue;
            }
            return new DateTime(UnixEpoch.Ticks + value * TimeSpan.TicksPerSecond, DateTimeKind.Utc);
        }
    }
}
