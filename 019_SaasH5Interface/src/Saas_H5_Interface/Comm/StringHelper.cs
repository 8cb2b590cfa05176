/*
 * Returns the text between the first strStart and the next strEnd after it, or an empty string
 * when either marker is missing.
 */
using System;

namespace Saas_H5_Interface.Comm
{
    class StringHelper
    {
        public static String PosMid(String str, String strStart, String strEnd)
        {
            int StartIDX = 0;
            if (!String.IsNullOrEmpty(strStart))
            {
                StartIDX = str.IndexOf(strStart);
                if (StartIDX == -1) { return ""; }
                StartIDX = StartIDX + strStart.Length;
            }

            int EndIDX = str.Length;
            if (!String.IsNullOrEmpty(strEnd))
            {
                // The search for strEnd starts at StartIDX so that it must come after strStart.
                // For example, "a[b]c" with "[" and "]" gives start 2, end 3 and result "b". An
                // empty marker stands for the start or the end of the string.
                EndIDX = str.IndexOf(strEnd, StartIDX);
                if (EndIDX == -1) { return ""; }
            }

            return (str.Substring(StartIDX, EndIDX - StartIDX));
        }
    }
}
