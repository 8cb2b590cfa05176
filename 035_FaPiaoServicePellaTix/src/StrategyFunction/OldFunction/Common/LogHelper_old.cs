/*
 * Writes lines to a yyyyMMdd.log file under the application's Log folder and ignores any write
 * failure. LogPath is static, so each new instance repoints every instance to Log\<name>\.
 */
using System;

namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction.Common
{
    internal class LogHelper_old
    {
        private static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        private static string LogPath = AppPath + @"Log\OldFunction\";

        public LogHelper_old(string log_name)
        {
            LogPath = AppPath + @"Log\" + log_name + @"\";
        }
        public void WriteLine(string text)
        {
            try
            {
                CommonBase.LogHelper.Log(LogPath + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".log", text);
            }
            catch { }
        }
    }


}
