/*
 * Returns the text between the first start marker and the next end marker after it; an empty
 * marker means the string's edge, and a missing marker returns "".
 */
using System;

namespace Saas_H5_Interface.Comm
{
    class StringHelper
    {

        /// <summary>
        /// 截取字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="strStart"></param>
        /// <param name="strEnd"></param>
        /// <returns></returns>
        public static string PosMid(string str, string strStart, string strEnd)
        {
            int start = 0;
            if (!string.IsNullOrEmpty(strStart))
            {
                start = str.IndexOf(strStart);
                if (start == -1)
                {
                    return "";
                }
                // Skipping past the marker leaves it out of the result; for "a[bc]d" with "[",
                // start becomes 2.
                start += strStart.Length;
            }
            int end = str.Length;
            if (!string.IsNullOrEmpty(strEnd))
            {
                // The search begins at start, so for "a[bc]d" the "]" is found at 4 and
                // Substring(2, 2) returns "bc".
                end = str.IndexOf(strEnd, start);
                if (end == -1)
                {
                    return "";
                }
            }
            return str.Substring(start, end - start);
        }
    }
}
