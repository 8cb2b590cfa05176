/*
 * Holds process-wide static state shared by the service: thread and HTTP server handles, update
 * markers, watch switches, status texts, progress lists, and a clock lookup. Every member is
 * static, so all threads read and write the same values.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;
using HttpServer = FaPiaoService.HttpRequestServer;

namespace WinService
{
    class PublicVar
    {
        //Service线程
        public static Thread threadService = null;


        /*从HTTP获取数据，优先使用税局*/
        public static DateTime getTime()
        {
            // The JSON reply from the bureau endpoint supplies the time. If key7 is missing, local
            // time is returned. A failed request or unparsable reply is not caught here. The
            // endpoint is on the deduction platform (JxFile\JxConfig.ini [JxHBToken] HbServiceUrl).
            string jstr2 = HttpHelper.HttpsGet(new IniFile(AppDomain.CurrentDomain.BaseDirectory + "JxFile\\JxConfig.ini").ReadString("JxHBToken", "HbServiceUrl", "https://fpdk.hebei.chinatax.gov.cn/NSbsqWW/") + "test.do?id=testenv");
            JObject json2 = JObject.Parse(jstr2);
            if(json2["key7"]!=null)
            return DateTime.Parse(json2["key7"].ToString());
               return DateTime.Now;
        }

        /*HTTP服务线程*/
        public static HttpServer httpServer = null;


        /*更新数据*/
        public static string FunctionUpdate = "";

        public static string sysUpdate = "";
        /// <summary>
        /// Holds 1990-01-01 until a real update time is assigned.
        /// </summary>
        public static DateTime sysUpdateTime = DateTime.Parse("1990-01-01");

        //监控选项
        //监控银税服务器通信服务-主监控
        public static bool runWatch = true;
        //监控银税服务器通信服务-分监控
        public static bool runWatchServer_Main = false;

        public static string JXqysh = "";   //当前有效的企业税号
        public static string JxXxState = "";//防伪税控发票信息采集模块运行情况
        public static string AlritecC51State = "";//Alritec51运行情况
        public static string PLFPTJCXState = "";

        /*2018-08-08 信息采集刷新 触发信息采集模块*/
        public static List<EnterpriseProgress> PLFPGX_qysh_List = new List<EnterpriseProgress>();

        //设置双升版50软件版本和税局连接情况
        internal static openAlritecC51 openAlritecC51=null;

        public static List<progress_list> progress_list = new List<progress_list>();
    }

}
