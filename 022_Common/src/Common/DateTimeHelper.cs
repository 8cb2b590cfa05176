/*
 * Static helpers that compute millisecond timestamps and calendar boundaries from the machine
 * clock. Week, month and year boundaries start from DateTime.Today, so their time part is
 * midnight.
 */
using System;

namespace Common
{
    class DateTimeHelper
    {
        /// <summary>
        /// Unix epoch marked as UTC, for subtracting from DateTime.UtcNow.
        /// </summary>
        private static DateTime Jan1st1970_Utc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Same instant with unspecified kind, subtracted from local time in currentTimeMillis.
        /// </summary>
        private static DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0);
        //获取当前系统时间
        public static long TimeTick()
        {
            DateTime dt2 = DateTime.Now;
            dt2 = dt2.ToUniversalTime();
            // One tick is 100 ns, so dividing by 10000 gives milliseconds. These are counted from
            // 0001-01-01 UTC, not from 1970.
            return (dt2.Ticks / 10000);  
        }

        //获取iTick之后的时间
        public static DateTime EndTicks(int iTick)
        {
            // iTick is taken as milliseconds. It is cast to long before the multiplication,
            // because 300000 * 10000 would overflow an int.
            return DateTime.Now.AddTicks((long)iTick * 10000);
        }

        /// <summary>
        /// 获取当前月的第一天
        /// </summary>
        /// <returns></returns>
        public static DateTime FirstDayOfMonth()
        {
            return DateTime.Today.AddDays(1 - DateTime.Now.Day);
        }

        /// <summary>
        /// 获取当前月的最后最后一天
        /// </summary>
        /// <returns></returns>
        public static DateTime LastDayOfMonth()
        {
            // Worked example: on 15 March this goes to 1 March, then to 1 April, then back one day
            // to 31 March.
            return DateTime.Today.AddDays(1 - DateTime.Now.Day).AddMonths(1).AddDays(-1);
        }

        /// <summary>
        /// 获取当年第一天
        /// </summary>
        /// <returns></returns>
        public static DateTime FirstDayOfYear()
        {
            return DateTime.Today.AddDays((double)(1 - DateTime.Now.DayOfYear));
        }

        /// <summary>
        /// 获取当年最后一天
        /// </summary>
        /// <returns></returns>
        public static DateTime LastDayOfYear()
        {
            // Worked example: with DayOfYear 60, going back 60 days lands on 31 December of the
            // previous year, and AddYears(1) moves it to 31 December of this year.
            return DateTime.Today.AddDays((double)(-DateTime.Now.DayOfYear)).AddYears(1);
        }

        /// <summary>
        /// 获取当周第一天(周一)
        /// </summary>
        /// <returns></returns>
        public static DateTime FirstDayOfWeek()
        {
            // Sunday is 0 in DayOfWeek, so (0+6)%7 = 6 steps back to Monday. Monday gives (1+6)%7
            // = 0 and stays on the same day.
            return DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
        }

        /// <summary>
        /// 获取当周最后一天(周日)
        /// </summary>
        /// <returns></returns>
        public static DateTime LastDayOfWeek()
        {
            return FirstDayOfWeek().AddDays(6);
        }

        //获取此刻UTC的毫秒数
        public static long currentTimeMillis_Utc()
        {
            return (long)(DateTime.UtcNow - Jan1st1970_Utc).TotalMilliseconds;
        }

        //获取此刻的毫秒数
        public static long currentTimeMillis()
        {
            // The epoch is subtracted from local wall-clock time, so the result differs from
            // currentTimeMillis_Utc by the local UTC offset.
            return (long)(DateTime.Now - Jan1st1970).TotalMilliseconds;
        }
    }
}
