/*
 * Process-wide mutable state shared by the older strategy functions: a service thread reference,
 * update strings and time, status strings, a watch flag, lists and a dictionary, plus a lock
 * object. Every member is a public static field with no synchronization of its own.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using FaPiaoService.PellaTix.Common;

namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction
{
    static class PublicVar
    {
        public static Thread threadService;

        public static DateTime getTime()
        {

            return DateTime.Now;
        }

        public static string FunctionUpdate = "";

        public static string sysUpdate = "";
        /// <summary>
        /// Starts at a fixed early value parsed from a string, so any real update time set later
        /// compares as newer.
        /// </summary>
        public static DateTime sysUpdateTime = DateTime.Parse("1990-01-01");

        public static bool runWatch = true;
        public static string JXqysh = "";
        public static string JxXxState = "";

        public static string AlritecC51State = "";

        public static string PLFPTJCXState = "";

        public static List<PLFPGX_qysh> PLFPGX_qysh_List = new List<PLFPGX_qysh>();

        public static OldFunction.openAlritecC51 openAlritecC51 = null;

        public static List<progress_list> progress_list = new List<progress_list>();
        public static readonly object lock_resoutid = new object();
        public static bool resoutidMsg_isRun = false;
        /// <summary>
        /// Dictionary is not thread-safe; lock_resoutid is the lock object declared beside it.
        /// </summary>
        public static Dictionary<string, string> resoutids = new Dictionary<string, string>();
    }
}
