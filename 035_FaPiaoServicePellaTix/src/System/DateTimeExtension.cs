/*
 * Adds Unix-style timestamp strings to DateTime, measured from 1970-01-01 with no time-zone
 * conversion, so 90 seconds after that epoch gives "90".
 */
using System;

namespace System
{
    public static class DateTimeExtension
    {
        static public string ToTimeStampSecond(this DateTime dt)
        {
            return Convert.ToInt64((dt - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
        }

        static public string ToTimeStampMillisecond(this DateTime dt)
        {
            return Convert.ToInt64((dt - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
        }
    }
}
