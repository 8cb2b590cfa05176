/*
 * Writes text lines to a daily log file named by the yyyyMMdd date under the application's Log
 * folder, passing the path to CommonBase.LogHelper.Log and ignoring any exception.
 */
using System;
using System.ServiceProcess;

namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction.Common
{
    class LogHelper_old
    {
        private static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        private static string LogPath = AppPath + @"Log\OldFunction\";

        public LogHelper_old(string log_name)
        {
            // LogPath is static, so each construction changes the folder for every instance.
            LogPath = AppPath + @"Log\" + log_name + @"\";
        }

        public void WriteLine(string text)
        {
            try
            {
                CommonBase.LogHelper.Log(LogPath + @"\" + DateTime.Now.ToString("yyyyMMdd") + ".log", text);
            }
            catch
            {
            }
        }
    }
}
