/*
 * Holds process-wide mutable static fields with no locking. These are paths under the application
 * base directory and strings such as G_Skssq and G_Kpqsrq, which PelteriaFpdkDisplay.BaseInfo fills and
 * later queries read.
 */
using System;

using System.IO.Compression;
using System.Security.Cryptography;

namespace HubPath
{
    class PublicVar


    {
        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        public static string LogPath = AppPath + @"Log\SolteMex\";

        /// <summary>
        /// Fixed once, when the type is first initialized, to that day's yyyyMMdd folder, so a
        /// process running past midnight keeps the start day's folder.
        /// </summary>
        public static string DataPath = AppPath + @"Data\" + DateTime.Now.ToString("yyyyMMdd") + @"\";
        /// <summary>
        /// 销售方名称
        /// </summary>
        public static string G_Qymc = "";

        public static string G_Qysh = "";

        public static string LogionType = "";

        public static string ZSKL = "";
        public static string G_YMBB = "4.0.13";
        public static string G_DQBM = "1300";
        public static string G_Skssq = "";
        public static string G_Czjzrq = "";
        public static string G_Kpqsrq = "";
        public static string G_Kpjzrq = "";
        public static string G_OutputFilename = "";

        public static string XXCX = "";

        public static string bookId = "";

        public static string saveResout = "";

        public static string TongDao = "1";

        public static string G_Token;

        public static string DZSWJ_User;
        public static string DZSWJ_Pwd;

        public static DateTime KSSJ;//开始时间
        public static DateTime JSSJ;//结束时间
    }
}
