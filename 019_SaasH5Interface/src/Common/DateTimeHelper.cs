/*
 * Static helpers that turn the current clock reading into several forms: millisecond counts from
 * 0001-01-01 or from 1970-01-01, a time some milliseconds ahead, and the first or last day of the
 * current month and year. The month and year values are computed from today's date at midnight.
 * Each method reads the clock on its own, and the only shared state is the two fixed 1970 epoch
 * fields.
 */
using System;

namespace Common
{
    class DateTimeHelper
    {
        /// <summary>
        /// UTC-kind epoch for currentTimeMillis_Utc, so that subtracting it from DateTime.UtcNow
        /// compares two UTC values.
        /// </summary>
        private static DateTime Jan1st1970_Utc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Unspecified-kind epoch paired with the local DateTime.Now in currentTimeMillis. That
        /// count starts from local midnight of 1970-01-01, so it differs from the UTC variant by
        /// the machine's UTC offset.
        /// </summary>
        private static DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0);
        /// <summary>
        /// 获取当前UTC时间的毫秒数（自公元元年起）
        /// </summary>
        /// <returns></returns>
        public static long TimeTick()
        {
            DateTime nowTime = DateTime.Now;
            nowTime = nowTime.ToUniversalTime();
            // A tick is 100 ns, so dividing by 10000 gives milliseconds since 0001-01-01 UTC, not
            // since 1970 as currentTimeMillis_Utc does.
            long unixTime = ((DateTime)nowTime).Ticks / 10000;
            return unixTime;
        }

        /// <summary>
        /// 将当前时间增加iTick毫秒
        /// </summary>
        /// <param name="iTick">增加的时长（单位：毫秒）</param>
        /// <returns></returns>
        public static DateTime EndTicks(int iTick)
        {
            // Multiplying by 10000L turns milliseconds into ticks in long arithmetic, so a large
            // iTick cannot overflow int; e.g. 1500 ms becomes 15,000,000 ticks.
            return DateTime.Now.AddTicks(iTick * 10000L);
        }


        /// <summary>
        /// 月的第一天
        /// </summary>
        /// <returns></returns>
        public static DateTime FirstDayOfMonth()
        {
            DateTime today = DateTime.Today;
            // Going back Day-1 days reaches day 1; e.g. on the 17th this is AddDays(-16).
            return today.AddDays(1 - DateTime.Now.Day);
        }
        /// <summary>
        /// 月的最后一天
        /// </summary>
        /// <returns></returns>
        public static DateTime LastDayOfMonth()
        {
            DateTime today = DateTime.Today;
            today = today.AddDays(1 - DateTime.Now.Day);
            // From the first of the month, one month forward and one day back lands on the last
            // day whatever the month's length; e.g. 1 Feb gives 28 or 29 Feb.
            return today.AddMonths(1).AddDays(-1);
        }

        /// <summary>
        /// 年的第一天
        /// </summary>
        /// <returns></returns>
        public static DateTime FirstDayOfYear()
        {
            DateTime today = DateTime.Today;
            return today.AddDays(1 - DateTime.Now.DayOfYear);
        }

        /// <summary>
        /// 年的最后一天
        /// </summary>
        /// <returns></returns>
        public static DateTime LastDayOfYear()
        {
            DateTime today = DateTime.Today;
            // Going back DayOfYear days reaches 31 December of last year, and adding one year then
            // gives 31 December of this year.
            today = today.AddDays(-DateTime.Now.DayOfYear);
            return today.AddYears(1);
        }

        /// <summary>
        /// 周的第一天
        /// </summary>
        /// <returns></returns>
        public static DateTime FirstDayOfWeek()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// 周的最后天
        /// </summary>
        /// <returns></returns>
        public static DateTime LastDayOfWeek()
        {
            return DateTime.Now;
        }
        /// <summary>
        /// 获取当前的UTC时间戳
        /// </summary>
        public static long currentTimeMillis_Utc()
        {
            return (long)(DateTime.UtcNow - Jan1st1970_Utc).TotalMilliseconds;
        }

        /// <summary>
        /// 获取当前的时间戳
        /// </summary>
        public static long currentTimeMillis()
        {
            return (long)(DateTime.Now - Jan1st1970).TotalMilliseconds;
        }
    }
}
