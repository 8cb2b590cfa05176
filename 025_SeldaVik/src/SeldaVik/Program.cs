/*
 * Runs one status query: PublicVar.Init parses the arguments, then MyCbqkBuss.DoCbqkBuss does the
 * work, and the result is reported through txtmsg.
 */
using Common;
using Newtonsoft.Json.Linq;
using System;

namespace SeldaVik
{
    public static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        public static void Main(string[] args, ref string txtmsg)
        {
            if (!PublicVar.Init(args))
            {
                LogHelper.WriteLine("启动参数错误");
                // A failure while saving this error is only logged, so Main still returns
                // normally.
                try
                {
                    Output.SaveMsg_Fail("启动参数错误", ref txtmsg);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine("启动参数错误：" + ex.ToString());
                }
                return;
            }

            try
            {
                // Exceptions from any device route, such as JSON parse errors, end here: the full
                // trace goes to the log and the message to txtmsg.
                MyCbqkBuss.DoCbqkBuss(ref txtmsg);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("抄报清卡异常：" + ex.ToString());
                Output.SaveMsg_Fail("抄报清卡异常：" + ex.Message, ref txtmsg);
            }
        }
    }
}
