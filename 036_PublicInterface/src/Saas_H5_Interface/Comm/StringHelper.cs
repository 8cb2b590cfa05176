/*
 * Returns the text between the first occurrence of a start marker and the next end marker after
 * it, or an empty string when either marker is missing; an empty marker means the string's start
 * or end.
 */
using System;
namespace Saas_H5_Interface.Comm
{
    class StringHelper
    {
        public static string PosMid(string str, string strStart, string strEnd)
        {
            // 起始位置 
            int iBegin = 0;

            // 截取起始位置设置
            if (!string.IsNullOrEmpty(strStart))
            {
                iBegin = str.IndexOf(strStart);
                if (iBegin == -1)
                {
                    return "";
                }
                iBegin += strStart.Length;
            }

            int iEnd = str.Length;

            // 截取终止位置设置
            if (!string.IsNullOrEmpty(strEnd))
            {
                iEnd = str.IndexOf(strEnd, iBegin);
                if (iEnd == -1)
                {
                    return "";
                }
            }
            // For "a[bc]d" with "[" and "]", iBegin is 2 and iEnd is 4, giving "bc".
            return str.Substring(iBegin, iEnd - iBegin);
        }
    }
}
