/*
 * Converts between DateTime and a GPS week number plus seconds into that week, counted from a
 * fixed reference epoch.
 */
using System;

namespace TALVEVEX
{
    public class GPStime
    {
        public uint WeekNumber { get; }
        public double Seconds { get; }

        public GPStime(uint week, double seconds)
        {
            Seconds = seconds;
            WeekNumber = week;
        }

        public static DateTime GPStoDateTime(int weeknumber, double seconds)
        {
            DateTime ReferenceGPSEpoch = new DateTime(1980, 1, 6, 0, 0, 0);
            DateTime DateTime_GPSWeek = ReferenceGPSEpoch.AddDays(weeknumber * 7);
            // Seconds become 100-nanosecond ticks, truncated, so 1.5 s adds 15,000,000 ticks.
            long gpsTicks = (long)(seconds / 0.0000001D);
            return DateTime_GPSWeek.AddTicks(gpsTicks);
        }

        public static GPStime DateTimeToGPS(DateTime date)
        {
            DateTime ReferenceGPSEpoch = new DateTime(1980, 1, 6, 0, 0, 0);
            var days = date - ReferenceGPSEpoch;
            // Integer division keeps whole weeks; the remainder, fraction included, becomes
            // Seconds.
            uint gpsWeek = (uint)days.Days / 7;
            double seconds = (date - ReferenceGPSEpoch.AddDays(gpsWeek * 7)).TotalSeconds;
            return new GPStime(gpsWeek, seconds);
        }
    }
}
