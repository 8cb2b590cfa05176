/*
 * Holds process-wide static values: the application base directory and an access token string.
 */
using System;

namespace inv51intfTools
{
    class PublicVar
    {
        /// <summary>
        /// 项目全局路径
        /// </summary>
        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory;

        public static string _51AccessToken = "";
    }
}
