/*
 * Supplies clock values: millisecond counts, month and year bounds relative to today, and two
 * epoch millisecond counters.
 */
using System;

namespace Common
{
    class DateTimeHelper
    {
        /// <summary>
        /// 获取当前时间
        /// </summary>
        /// <returns>当前日期Utc</returns>
        public static long TimeTick()
        {
            var now = DateTime.Now;
            // Ticks count 100-nanosecond units from DateTime.MinValue, so dividing by 10,000 gives
            // UTC milliseconds since year 1, not a Unix timestamp.
            now = now.ToUniversalTime();
            //返回Ticks
            return now.Ticks / 10000;
        }

        /// <summary>
        /// 当前日期开始 增加指定Tick后的时间
        /// </summary>
        /// <param name="iTick"></param>
        /// <returns></returns>
        public static DateTime EndTicks(int iTick)
        {
            //返回当前系统加上iTick 毫秒时间
            return DateTime.Now.AddTicks((long)iTick * 10000);
        }

        /// <summary>
        /// 本月的第一天
        /// </summary>
        /// <returns></returns>
        public static DateTime FirstDayOfMonth()
        {
            DateTime dtNow = DateTime.Today; //当前时间
            // Steps back Day minus one days; on the 15th that is 14 days, landing on the 1st at
            // midnight.
            return dtNow.AddDays(1 - DateTime.Now.Day);
        }

        /// <summary>
        /// 本月的最后1天
        /// </summary>
        /// <returns></returns>
        public static DateTime LastDayOfMonth()
        {
            DateTime dtNow = DateTime.Today; //当前时间
            dtNow = dtNow.AddDays(1 - DateTime.Now.Day);
            // Adding a month to the 1st and stepping back one day gives the month's last day: 31
            // for a 31-day month, 28 or 29 for February.
            return dtNow.AddMonths(1).AddDays(-1);
        }

        /// <summary>
        /// 本年的第1天
        /// </summary>
        /// <returns></returns>
        public static DateTime FirstDayOfYear()
        {
            DateTime dtNow = DateTime.Today; //当前时间
            return dtNow.AddDays(1 - DateTime.Now.DayOfYear);
        }

        /// <summary>
        /// 本年的最后1天
        /// </summary>
        /// <returns></returns>
        public static DateTime LastDayOfYear()
        {
            DateTime dtNow = DateTime.Today; //当前时间
            // Subtracting the full day-of-year lands on the last day of the previous year, and
            // adding a year keeps the 31st, which gives this year's last day.
            dtNow = dtNow.AddDays(-DateTime.Now.DayOfYear);
            return dtNow.AddYears(1);
        }

        /// <summary>
        /// 本周的第1天
        /// </summary>
        /// <returns></returns>
        public static DateTime FirstDayOfWeek()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// 本周的最后1天
        /// </summary>
        /// <returns></returns>
        public static DateTime LastDayOfWeek()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// 转毫秒数用的时间基准Date
        /// </summary>
        static DateTime Jan1st1970_Utc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        static DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0);

        /// <summary>
        /// 当前 UTC 毫秒值---弃用(兼容51发票助握的时间戳)
        /// </summary>
        public static long currentTimeMillis_Utc()
        {
            return (long)(DateTime.UtcNow - Jan1st1970_Utc).TotalMilliseconds;
        }
        /// <summary>
        /// 当前 本地  毫秒值--用这个(兼容51V2.0的接口)
        /// </summary>
        public static long currentTimeMillis()
        {
            // Jan1st1970 has unspecified kind and the subtraction ignores kind, so this count
            // includes the local UTC offset: at UTC+8 it runs 28,800,000 ms ahead of
            // currentTimeMillis_Utc.
            return (long)(DateTime.Now - Jan1st1970).TotalMilliseconds;
        }
    }
}
