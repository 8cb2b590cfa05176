/*
 * String helpers: cutting text out between two markers, stripping line breaks, regex splitting,
 * removing tax-office words from names, turning Unix timestamps into local time, clearing a file's
 * read-only flag and joining a dictionary into a query string. The methods are independent and
 * share no state.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace System
{
    public static class StringExtensionQY
    {
        /// <summary>
        /// 截取头尾字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="tou"></param>
        /// <param name="wei"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        public static string SubstringQY(this string str, string tou, string wei, int start = 0)
        {
            // The search for tou begins at start, and the result begins just after tou; e.g.
            // "a[b]c" with "[" and "]" gives "b".
            var ret = start;
            if (!string.IsNullOrEmpty(tou))
            {
                ret = str.IndexOf(tou, ret);
                if (ret < 0)
                {
                    return "";
                }
                ret += tou.Length;
            }

            var len = str.Length;
            if (!string.IsNullOrEmpty(wei))
            {
                // wei is searched only after the end of tou, so a wei before tou is skipped. A
                // missing marker gives "", and an empty marker stands for the start or end of the
                // string.
                len = str.IndexOf(wei, ret);
                if (len < 0)
                {
                    return "";
                }
            }
            return str.Substring(ret, len - ret);
        }

        /// <summary>
        /// 去掉前后换行空格
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string TrimEnterQY(this string str)
        {
            if (!string.IsNullOrWhiteSpace(str))
            {
                // Trim runs first, so only edge whitespace is trimmed, while inner line breaks are
                // deleted rather than turned into spaces.
                str = str.Trim();
                str = str.Replace("\r", "");
                str = str.Replace("\n", "");
            }
            return str;
        }

        /// <summary>
        /// 正则分组拆分
        /// </summary>
        /// <param name="str"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public static string[] SplitQY(this string str, string pattern)
        {
            return Regex.Split(str, pattern);
        }

        public static string jing_huaQY(this string str)
        {
            if (string.IsNullOrEmpty(str)) return str;
            // Longer phrases are removed before the lone "局", which would otherwise break "税务局"
            // and "总局" apart first.
            return str.Replace("国税", "").Replace("地税", "").Replace("电子税务局", "").Replace("税务局", "")
                .Replace("税局", "").Replace("个税", "").Replace("国家税务", "").Replace("总局", "").Replace("局", "")
                .Replace("综合服务平台", "平台");
        }

        public static DateTime to_DateTimeQY(this string str)
        {
            long unixTimeStamp = long.Parse(str);
            // A 10-digit value is read as seconds and any other length as milliseconds, counted
            // from the epoch converted to local time.
            if (str.Length == 10)
            {
                //秒级时间戳
                DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)); // 当地时区
                DateTime time = dt.AddSeconds(unixTimeStamp);
                return time;
            }
            else
            {
                //毫秒级时间戳
                DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)); // 当地时区
                DateTime time = dt.AddMilliseconds(unixTimeStamp);
                return time;
            }
        }

        /// <summary>
        /// 取消只读
        /// </summary>
        /// <param name="filepath"></param>
        public static void not_ReadOnlyQY(this string filepath)
        {
            try
            {
                // Null, empty or missing paths do nothing, and any exception while changing
                // attributes is swallowed.
                if (string.IsNullOrEmpty(filepath)) return;
                if (System.IO.File.Exists(filepath))
                {
                    System.IO.File.SetAttributes(filepath, System.IO.File.GetAttributes(filepath) & ~System.IO.FileAttributes.ReadOnly);
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// 拼接Url字符串参数，拼接方式为key=value&amp;key1=value1&amp;key2=value2
        /// </summary>
        /// <param name="dic">参数键值对</param>
        /// <returns></returns>
        public static string JoinUrlStringQY(System.Collections.Generic.Dictionary<string, object> dic)
        {
            // A null value gives an empty value, e.g. {a:1, b:null} gives "a=1&b="; nothing is
            // URL-encoded.
            return string.Join("&", dic.Select(p => p.Key + "=" + p.Value?.ToString()));
        }
    }
}
