using System;

namespace ObroTo.Conversions
{
    /// <summary>
    /// Provide some utilities to convert year 2038 based timestamp into DateTime format
    /// </summary>
    public class DateTimeConversions
    {
        /// <summary>
        /// Create a new DateTimeConversions instance.
        /// </summary>
        public DateTimeConversions()
        {}

        /// <summary>
        /// Convert a DateTime to a specific unsigned integer with following format:
        /// timestamp = (days since 1970 * 24h * 60mn * 60s) + (hours * 60mn * 60s) + (minutes * 60s) + seconds.
        /// </summary>
        /// <param name="dt">The date to be converted</param>
        /// <returns>The corresponding converted date in "timestamp" format</returns>
        public static uint DateTimeToTimeStamp(DateTime dt)
        {
            // The epoch has DateTimeKind.Unspecified, so no time zone conversion is done; a local
            // time stays local.
            DateTime dtZero = new DateTime(1970, 1, 1, 0, 0, 0, 0);

            TimeSpan ts = dt - dtZero;

            // Dates before 1970 give a negative span, and the cast to uint does not keep that
            // sign. Example: 1970-01-02 00:00:00 gives 86400.
            return (uint)ts.TotalSeconds;
        }

        /// <summary>
        /// Convert a timestamp to a DateTime with following format (see DateTimeToTimeStamp()):
        /// timestamp = (days since 1970 * 24h * 60mn * 60s) + (hours * 60mn * 60s) + (minutes * 60s) + seconds.
        /// </summary>
        /// <param name="TimeStamp">The date in "timestamp" format to be converted</param>
        /// <returns>The corresponding converted date in DateTime format</returns>
        public static DateTime TimeStampToDateTime(UInt32 TimeStamp)
        {
            DateTime dtZero = new DateTime(1970, 1, 1, 0, 0, 0, 0);

            // The full uint range reaches into 2106, and AddSeconds accepts all of it.
            DateTime dt = dtZero.AddSeconds(TimeStamp);

            return dt;
        }
    }
}
