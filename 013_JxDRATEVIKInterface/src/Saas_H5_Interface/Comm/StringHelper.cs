/*
 * Extracts the text between two marker strings; an empty marker means the start or the end of the
 * input.
 */
using System;

namespace Saas_H5_Interface.Comm
{
    /// <summary>
    /// 提供字符和字符串的专用方法
    /// </summary>
    class StringHelper
    {
        /// <summary>
        /// 提取字符串 str 从指定的开头字符串和指定的结尾字符串
        /// </summary>
        /// <param name="str">指定的Html字符串</param>
        /// <param name="strStart">指定的开头字符串</param>
        /// <param name="strEnd">指定的结尾字符串</param>
        /// <returns>两个字符串中间的字符串</returns>
        public static string PosMid(string str, string strStart, string strEnd)
        {
            Int32 Start = 0;
            if (!string.IsNullOrEmpty(strStart))
            {
                // IndexOf(string) compares using the current culture, and a null str throws here.
                if ((Start = str.IndexOf(strStart)) == -1)
                    return "";
                Start += strStart.Length; ;
            }

            // The end marker is searched for only after the start marker, so identical markers
            // work. For "x|y|z" with "|" and "|", Start is 2, End is 3, and the result is "y". A
            // missing marker returns "".
            Int32 End = str.Length;
            if (!string.IsNullOrEmpty(strEnd))
            {
                if ((End = str.IndexOf(strEnd, Start)) == -1)
                    return "";
            }

            return str.Substring(Start, End - Start);
        }
    }
}
