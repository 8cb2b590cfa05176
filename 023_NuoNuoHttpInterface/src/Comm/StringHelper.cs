/*
 * Returns the part of a string that lies between a start marker and the next end marker after it.
 */
using System;

namespace NuoNuo_Http_Interface.Comm
{
    class StringHelper
    {
        /// <summary>
        /// 获取指定字符串中的指定字符串中间的字符串
        /// </summary>
        /// <param name="str">原字符串</param>
        /// <param name="strStart">起始字符</param>
        /// <param name="strEnd">结束字符</param>
        /// <returns></returns>
        public static string PosMid(string str, string strStart, string strEnd)
        {
            int begin = 0;

            // An empty or null start marker means the text is taken from position 0, and an empty
            // or null end marker means it runs to the end of the string; a marker that is not
            // found gives an empty string.
            if (!string.IsNullOrEmpty(strStart))
            {
                begin = str.IndexOf(strStart);

                if (begin == -1)
                    return "";

                begin += strStart.Length;
            }

            int end = str.Length;

            if (!string.IsNullOrEmpty(strEnd))
            {
                // The end marker is searched for only from just after the start marker. For
                // example, PosMid("a[12]b", "[", "]") sets begin to 2 and end to 4, and returns
                // "12".
                end = str.IndexOf(strEnd, begin);

                if (end == -1)
                    return "";
            }

            return str.Substring(begin, end - begin);
        }
    }
}
