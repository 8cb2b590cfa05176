/*
 * Holds process-wide mutable state shared by the older service routines. It keeps the background
 * service thread, update-file bookkeeping, run flags and status strings, and the lists and
 * dictionary used by the progress and resoutid handling. The fields are plain public statics with
 * no synchronization of their own. lock_resoutid is the only lock object defined here.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction
{
    internal static class PublicVar
    {
        public static Thread threadService; //后台服务线程

        public static DateTime getTime()
        {
            // Returns local time, not UTC.
            return DateTime.Now;
        }


        public static string FunctionUpdate = "";  // 记录更新文件名 本次将替换此文件
        public static string sysUpdate      = "";  // 记录带路径的目标文件的文件名
        /// <summary>
        /// Holds 1990-01-01 until an update time is stored. The ISO form parses the same way under
        /// any culture.
        /// </summary>
        public static DateTime sysUpdateTime = DateTime.Parse("1990-01-01");

        public static bool runWatch  = true;  //  监听线程开启结束
        public static string JxTaxpayerId               = ""; // 进项企业税号
        public static string JxXxState                  = ""; //用来记录进项信息是否要跑抓取
        public static string AlritecC51State             = ""; //判定三方接口在线状态是否为【可用】
        public static string PLFPTJCXState              = ""; //用来记录批量发票统计查询是否有数据需要处理
        public static List<PLFPGX_qysh> PLFPGX_qysh_List = new List<PLFPGX_qysh>(); //存储批量发票统计查询的企业税号

        /// <summary>
        /// Stays null until assigned, so readers must handle that case.
        /// </summary>
        public static openAlritecC51 openAlritecC51 = null;
        public static List<progress_list> progress_list = new List<FaPiaoService.PellaTix.StrategyFunction.OldFunction.progress_list>();
        /// <summary>
        /// Being static and readonly, this one instance serves as the shared lock for the whole
        /// process lifetime.
        /// </summary>
        public static readonly object lock_resoutid = new object();
        public static bool resoutidMsg_isRun = false;
        /// <summary>
        /// Dictionary is not thread-safe, so concurrent access has to go through a lock such as
        /// lock_resoutid.
        /// </summary>
        public static Dictionary<string, string> resoutids = new Dictionary<string, string>();
    }
}
