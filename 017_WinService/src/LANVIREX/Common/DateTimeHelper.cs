/*
 * Local-time millisecond count used as the request number (apiNo) in PackRequset.
 */
using System;

namespace LANVIREX.Common
{
    class DateTimeHelper
    {
        static DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0);

        public static long currentTimeMillis()
        {
            return (long)(DateTime.Now - Jan1st1970).TotalMilliseconds;
        }
    }
}
