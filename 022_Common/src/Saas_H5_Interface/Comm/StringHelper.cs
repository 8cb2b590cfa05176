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
            int num = 0;
            if (!string.IsNullOrEmpty(strStart))
            {
                num = str.IndexOf(strStart);
                if (num == -1)
                {
                    return "";
                }
                num += strStart.Length;
            }
            int num2 = str.Length;
            if (!string.IsNullOrEmpty(strEnd))
            {
                num2 = str.IndexOf(strEnd, num);
                if (num2 == -1)
                {
                    return "";
                }
            }
            return str.Substring(num, num2 - num);
        }
    }
}
