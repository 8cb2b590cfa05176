/*
 * Holds shared settings read from FPCY.ini in the application folder, plus the cached access token
 * and log flag. Static initializers run in textual order, so AppPath must stay above LogPath and
 * Ini, and Ini must stay above Url.
 */
using Common;
using System;

namespace FPCY_Interface
{
    class PublicVar
    {
        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Joined without a separator, relying on BaseDirectory normally ending in a backslash.
        /// </summary>
        public static string LogPath = AppPath + "Log\\FPCYLogin";
        public static IniFile Ini = new IniFile(AppPath + "FPCY.ini");
        public static string Url = Ini.ReadString("FPCY", "url", "http://www.invoice-gateway.example/");

        private static string accessToken;
        public static string AccessToken
        {
            get
            {
                // A null or empty cache reloads from the ini file. The setter never writes the
                // file, so setting null makes the next read fall back to the stored token.
                if (string.IsNullOrEmpty(accessToken))
                {
                    accessToken = Ini.ReadString("FPCYToken", "Token", "");
                }
                return accessToken;
            }
            set
            {
                accessToken = value;
            }
        }

        private static string logSign;
        public static string LogSign
        {
            get
            {
                if (string.IsNullOrEmpty(logSign))
                {
                    logSign = Ini.ReadString("FPCYLog", "LogSign", "");
                }
                return logSign;
            }
            set
            {
                logSign = value;
            }
        }

        public static string appid = "YOUR_APP_ID";
        public static string passwd = "YOUR_APP_PASSWORD";
    }
}
