using System;

namespace UnitySlot
{
    /// <summary>
    /// Wall-clock time as Unix milliseconds, and whole calendar days since a stored stamp.
    /// </summary>
    public static class DateUtil
    {
        public static long currentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Local calendar days from the millisecond stamp kept under the prefs key to today: 0 when
        /// it is today, -1 when nothing is stored.
        /// </summary>
        public static int daysBetweenWithCurrentDay(string key)
        {
            long stamp = GamePrefs.GetLong(key);
            if (stamp <= 0)
            {
                return -1;
            }
            return (DateTime.Now.Date - DateTimeOffset.FromUnixTimeMilliseconds(stamp).LocalDateTime.Date).Days;
        }
    }
}
