/*
 * Appends a text line to a per-day log file under the application's Log\Function folder by passing
 * a built path to LogHelper.Log.
 */
using FaPiaoService.PellaTix.CommonBase;
using System;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    public class LogHelperFunction
    {
        static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        static string LogPath = AppPath + "Log\\Function\\";
        public static void WriteLine(string text)
        {
            try
            {
                // The file name is the local date in yyyyMMdd form plus .log. The empty catch
                // keeps any logging error from reaching the caller.
                LogHelper.Log(LogPath + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".log", text);
            }
            catch
            {

            }
        }
    }
}
