/*
 * Adds string helpers to the System namespace for cutting text between markers, stripping line
 * breaks, splitting by regex and deleting fixed phrases.
 */
using System.Text.RegularExpressions;

namespace System
{
    public static class StringExtension
    {
        /// <summary>
        /// For example, "abc[x]def" with "[" and "]" gives i=4 and j=5, so the result is "x".
        /// </summary>
        public static string Substring(this string str, string tou, string wei, int start = 0)
        {
            int i = start;

            if (!string.IsNullOrEmpty(tou))
            {
                i = str.IndexOf(tou, i);
                if (i < 0)
                {
                    return "";
                }
                i += tou.Length;
            }
            int j = str.Length;
            if (!string.IsNullOrEmpty(wei))
            {
                // The search starts after tou, so wei is only found past it; if either marker is
                // missing, the result is empty.
                j = str.IndexOf(wei, i);
                if (j < 0)
                {
                    return "";
                }
            }
            return str.Substring(i, j - i);
        }

        public static string TrimEnter(this string str)
        {
            if (!string.IsNullOrWhiteSpace(str))
            {
                str = str.Trim();
                // Every CR and LF is removed, including those inside the text.
                str = str.Replace("\r", "").Replace("\n", "");
            }
            return str;
        }

        public static string[] Split(this string str, string pattern)
        {
            // The pattern is a regular expression, not literal text.
            var ps = Regex.Split(str, pattern);
            return ps;
        }

        public static string jing_hua(this string str)
        {
            if (string.IsNullOrEmpty(str)) return str;
            // Removals run in order, so longer phrases go before the single "局" that they contain.
            return str.Replace("国税", "").Replace("地税", "").Replace("电子税务局", "").Replace("税务局", "").Replace("税局", "").Replace("个税", "").Replace("国家税务", "").Replace("总局", "").Replace("局", "").Replace("综合服务平台", "平台");
        }



    }
}
