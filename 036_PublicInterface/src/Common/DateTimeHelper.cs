/*
 * Supplies current-time values in several forms: millisecond counts from different epochs, a
 * moment a given number of milliseconds ahead, and the first and last days of the current month
 * and year. The month and year boundaries are computed by shifting today's date. Each method reads
 * the clock itself, and the only shared state is the two fixed 1970 reference dates.
 */
using System;

namespace Common
{
    internal class DateTimeHelper
    {
        private static DateTime Jan1st1970_Utc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0);
        /// <summary>
        /// 获取当前时间Ticks
        /// </summary>
        /// <returns></returns>
        public static long TimeTick()
        {
            DateTime timeStart = System.DateTime.Now;
            timeStart = timeStart.ToUniversalTime();
            // Ticks are 100 ns units, 10,000 per millisecond, so the result counts milliseconds
            // since the start of DateTime's range in UTC, not since 1970.
            return timeStart.Ticks / 10000;
        }

        /// <summary>
        /// 指定后的日期
        /// </summary>
        /// <returns></returns>
        public static DateTime EndTicks(int iTick)
        {
            DateTime nowTime = DateTime.Now;
            // iTick is read as milliseconds: 5000 becomes 50,000,000 ticks, which is five seconds
            // after the local current time.
            return nowTime.AddTicks(iTick * 10000L);
        }

        /// <summary>
        /// 当月第一天
        /// </summary>
        /// <returns></returns>
        public static DateTime FirstDayOfMonth()
        {
            DateTime dtResult = DateTime.Today;
            // Steps back Day-1 days from midnight today. On the 17th that is AddDays(-16), which
            // lands on the 1st.
            return dtResult.AddDays(1 - System.DateTime.Now.Day);
        }

        /// <summary>
        ///  当月最后一天
        /// </summary>
        /// <returns></returns>
        public static DateTime LastDayOfMonth()
        {
            DateTime dtResult = DateTime.Today;
            dtResult = dtResult.AddDays(1 - System.DateTime.Now.Day);
            // From the first day of the month, it moves one month ahead and then one day back. For
            // example, 10 February gives 1 February, then 1 March, then the 28th or 29th of
            // February.
            return dtResult.AddMonths(1).AddDays(-1);
        }

        /// <summary>
        /// 当年第一天
        /// </summary>
        /// <returns></returns>
        public static DateTime FirstDayOfYear()
        {
            DateTime dtResult = DateTime.Today;
            return dtResult.AddDays(1 - System.DateTime.Now.DayOfYear);
        }

        /// <summary>
        /// 当年最后一天
        /// </summary>
        /// <returns></returns>
        public static DateTime LastDayOfYear()
        {
            DateTime dtResult = DateTime.Today;
            // Subtracting the full DayOfYear lands on the last day of the previous year, and
            // adding one year gives the last day of this year. On day 45, that is 45 days back to
            // the prior 31 December, then forward to this year's 31 December.
            dtResult = dtResult.AddDays(-System.DateTime.Now.DayOfYear);
            return dtResult.AddYears(1);
        }

         /// <summary>
        /// 当周第一天
        /// </summary>
        /// <returns></returns>
        public static DateTime FirstDayOfWeek()
        {
            return DateTime.Now;
        }

         /// <summary>
        /// 周最后一天
        /// </summary>
        /// <returns></returns>
        public static DateTime LastDayOfWeek()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// 1970年1月1日至今的毫秒数，所属时区为UTC/GMT+0:00时区
        /// </summary>
        /// <returns></returns>
        public static long currentTimeMillis_Utc()
        {
            return (long)(DateTime.UtcNow - Jan1st1970_Utc).TotalMilliseconds;
        }

        /// <summary>
        /// 1970年1月1日至今的毫秒数，所属时区为计算机所在时区
        /// </summary>
        /// <returns></returns>
        public static long currentTimeMillis()
        {
            // Subtracts an unspecified-kind 1970 date from the local time, so this counts
            // milliseconds on the local clock. In a UTC+8 zone it exceeds currentTimeMillis_Utc by
            // 8 × 3,600,000 = 28,800,000.
            return (long)(DateTime.Now - Jan1st1970).TotalMilliseconds;
        }
    }
}
