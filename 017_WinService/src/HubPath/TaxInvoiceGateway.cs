/*
 * Wraps a native invoice-platform library reached through PelteriaFpdkX86. Init registers the
 * library and sets the region code Dqbm; a login then fills the shared static Token, Cert and
 * Qymc, and each later query or submit method passes Dqbm, Token and Cert to one native function.
 * Most native results come back as an IntPtr string that is converted from UTF-8 to ANSI and
 * URL-decoded. The string is then written to a per-operation .hb file, appended to a dated .list
 * file, and classified by one of the error-code helpers. On code 6 a method replays the last login
 * once through LogionCommon and repeats its call, while paged queries collect rows as JSON strings
 * into the static lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using InterfaceModel;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Runtime.InteropServices;

namespace HubPath
{
    class TaxInvoiceGateway
    {
        /// <summary>
        /// Version string handed to fpdkInit; Init overwrites it with its ver argument and then
        /// with the contents of the bb file when that file exists.
        /// </summary>
        static string SvrVersion = "4.0.08";
        /// <summary>
        /// Set from Init's qysh argument and replaced by the "cert" field of a successful login
        /// response; every post-login native call sends it, and LogionCommon passes it as the first
        /// argument of LoginNoDevice.
        /// </summary>
        public static string Cert = "";
        static string Qymc = "";
        /// <summary>
        /// Session value sent with every query and submit call; the default branch of
        /// get_login_errCode sets it, and LoginNoDevice can set it because it is passed by ref.
        /// </summary>
        public static string Token = "";
        /// <summary>
        /// Region code sent with every native call after Init; it stays empty until Init succeeds,
        /// because the assignment comes after the fpdkInit check.
        /// </summary>
        static string Dqbm = "";
        static string TaxUrl = "";
        /// <summary>
        /// Result buffers for the paged queries, each holding one JSON row string per entry:
        /// FpdkGxcx fills the Dk list, FpbdkGxcx the Bdk list, LsQdcx and LsYcQdcx the Yrz list
        /// (see AnlyzeGxcxResp).
        /// </summary>
        public static List<string> FpInfoDkList = new List<string>();
        public static List<string> FpInfoBdkList = new List<string>();
        public static List<string> FpInfoYrzList = new List<string>();

        /// <summary>
        /// Result buffers filled by AnlyzeTsGxcxResp, chosen by its datatype argument 0, 1 or 2 in
        /// this order; FptsGxcx clears and fills TS_TsGxcxList.
        /// </summary>
        public static List<string> TS_TsGxcxList = new List<string>();
        public static List<string> TS_QrGxcxList = new List<string>();
        public static List<string> TS_GxQdcxList = new List<string>();
        /// <summary>
        /// Paths of the *.txt files found by SpecialDataInit; it stays null until that method runs
        /// and finds the folder, and SpecialDataHandle then leaves content unchanged.
        /// </summary>
        private static string[] invfiles = null;

        #region

        public static string TongDao = "1";
        static int LoginWays = 0;//0:关键 1：无介质
        /// <summary>
        /// Certificate password kept by Login so that LogionCommon can repeat a LoginWays 0 login
        /// without asking again.
        /// </summary>
        static string  CertPwd = "";
        /// <summary>
        /// Credentials kept by LoginNoDevice so that LogionCommon can repeat a LoginWays 1 login.
        /// </summary>
        public static string IDCard = "";
        public static string PassWord = "";
        /// <summary>
        /// Separator written before each response appended to a dated .list file, so that
        /// successive responses in one file can be told apart.
        /// </summary>
        public static string LineSpliter = "\r\n------------------------------------------\r\n";
        #endregion

        /// <summary>
        /// Prepares the log folder and registers the native library; returns false when fpdkInit
        /// does not answer "0", and in that case Dqbm is left unset.
        /// </summary>
        public static bool Init(string qysh, string ver)
        { 

            if (!Directory.Exists(PublicVar.LogPath))
                Directory.CreateDirectory(PublicVar.LogPath);
            // Keeps only today's dated logs: each .list file is named yyyyMMdd plus the operation,
            // so any name not starting with today's date, for example 20240101Login.list on a
            // later day, is deleted.
            string[] filelist = Directory.GetFiles(PublicVar.LogPath, "*.list", SearchOption.TopDirectoryOnly);
            foreach (string file in filelist)
            {
                if (!Path.GetFileName(file).StartsWith(DateTime.Now.ToString("yyyyMMdd")))
                    File.Delete(file);
            }

            Cert = qysh;
            SvrVersion = ver;
            // A bb file next to the application overrides both the built-in version and the ver
            // argument; its whole text is used, with no trimming.
            string verFile = PublicVar.AppPath + "bb";
            if (File.Exists(verFile))
                SvrVersion = File.ReadAllText(verFile);

             // The user string is converted to a UTF-8 pointer before it is handed to fpdkInit
             // together with the version and the verify URL built from
             // PelteriaRegister.HebServiceUrl.
             IntPtr user_ptr = PelteriaFpdkX86.AnsiToUtf8Charp("hb_authority");
            IntPtr initRet = PelteriaFpdkX86.fpdkInit(SvrVersion, PelteriaRegister.HebServiceUrl + "hbRegisterVerify", user_ptr);
            string result_init = (Marshal.PtrToStringAnsi(initRet));
            // Only the exact string "0" counts as success; any other answer stops Init before Dqbm
            // is assigned.
            if (result_init != "0")
            {
                return false;
            }

            // Fixed region code used by all later native calls; its value comes from no argument.
            Dqbm = "1300";

            return true;
        }


        /// <summary>
        /// Logs in with the certificate password, records LoginWays 0 and the password for later
        /// relogins, and returns true only when the response falls into the JSON default branch of
        /// get_login_errCode.
        /// </summary>
        public static bool Login(string zskl,
            ref string errormsg)
        {
            // The native login may leave a diagnostic file here; it is deleted first so that the
            // "-1" branch of get_login_errCode reads only what this attempt wrote.
            string weblogFile = PublicVar.AppPath + "pelteria_login.log";
            if (File.Exists(weblogFile))
                File.Delete(weblogFile);

            LoginWays = 0;
            CertPwd = zskl;
            IntPtr rtnValue = PelteriaFpdkX86.get_login(Cert, Dqbm,zskl);
            string data = (Marshal.PtrToStringAnsi(rtnValue));
             // Unlike the later calls, the login answer is not passed through Utf8ToAnsiCharp; it
             // is read as ANSI and URL-decoded as UTF-8.
             data = HttpUtility.UrlDecode(data, Encoding.UTF8);
            int code = 1000;
            // Login.hb always holds the latest response, while the dated Login.list collects every
            // response of the day, each preceded by LineSpliter.
            File.WriteAllText(PublicVar.LogPath + "Login.hb", data);
            File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "Login.list", LineSpliter + data);
            // code is only a local out value here; its value is not used after the call.
            return get_login_errCode(data, ref code, ref errormsg);
        }

        /// <summary>
        /// Logs in without a device through EtaxLogin, records LoginWays 1 and the identity number
        /// and password for later relogins; Token is passed by ref so that the login can replace
        /// it.
        /// </summary>
        public static bool LoginNoDevice(string sh, string sfzh, string pwd,
             ref string errormsg)
        {
            LoginWays = 1;
            IDCard = sfzh;
            PassWord = pwd;
            bool res = EtaxLogin.LoginNoDevice.DoLogin(sh, sfzh, pwd, ref Token, ref errormsg);
            return res;
        }

        /// <summary>
        /// Maps a login or password-check response to a message. Known numeric codes fail with a
        /// fixed message, and a prefix of "10" means wrong password with retries left. Any other
        /// string is parsed as JSON and treated as success, which sets Token, Cert and Qymc.
        /// </summary>
        private static bool get_login_errCode(string ret_login, ref int code, ref string errormsg)
        {
            string token = "";

            code = 95113;
            errormsg = ret_login;
            bool bSecuss = false;
            // A response such as "103" is rewritten to the marker "10+N" so the switch can match
            // it; the full text is kept in token so the count after the first two characters can
            // be shown, giving 3 retries left.
            if (ret_login.Length >= 2)
            {
                if (ret_login.Substring(0, 2) == "10")
                {
                    token = ret_login;
                    ret_login = "10+N";
                }
            }
            switch (ret_login)
            {
                case "0":
                    errormsg = "成功";
                    break;
                case "10+N":
                    errormsg = string.Format("密码错误,还剩{0}次重试机会", token.Remove(0, 2));
                    break;
                case "-1":
                    errormsg = "";
                    // For "-1" the message is taken from the "msg" field of the JSON that starts
                    // at the first "{" in the native log file, read as gb2312; if the file is
                    // missing or empty, a generic unknown-error text is used.
                    string weblogFile = PublicVar.AppPath + "pelteria_login.log";
                    if (File.Exists(weblogFile))
                    {
                        string resp = File.ReadAllText(weblogFile, Encoding.GetEncoding("gb2312"));
                        if (resp != "")
                        {
                            resp = resp.Substring(resp.IndexOf("{"));
                            JObject jobj = JObject.Parse(resp);
                            errormsg = jobj["msg"].ToString();
                        }
                    }
                    if (errormsg == "")
                        errormsg = "未知登录错误类型";
                    break;
                case "-2":
                    errormsg = "无网络连接";
                    break;
                case "-5":
                    errormsg = "未插入设备";
                    break;
                case "-13":
                    errormsg = "税务证书客户端未安装";
                    break;
                case "-14":
                    errormsg = "税务证书已安装但服务未启动或启动异常";
                    break;
                case "1":
                    errormsg = "税务证书应用客户端服务异常或者ocx未安装";
                    break;
                case "2":
                    errormsg = "获取CA信息失败，请检查ukey是否插上";
                    break;
                case "3":
                    errormsg = "访问综合服务平台失败，请检查网络或者重试";
                    break;
                case "4":
                    errormsg = "未能成功获取综合服务平台正确信息，请重试";
                    break;
                case "5":
                    errormsg = "Token获取失败，身份认证失败，身份解析不一致";
                    break;
                    
                case "-32":
                    errormsg = "授权码服务无法访问";
                    break;
                case "-31":
                    errormsg = "授权码在授权服务器数据库中不存在或者使用期限到期";
                    break;
                case "-30":
                    errormsg = "授权码不等于ukey的税号";
                    break;

                // Any response not matched above is treated as the JSON login result; a response
                // that is not JSON or lacks these fields makes Parse or ToString throw instead of
                // returning false.
                default:
                    bSecuss = true;
                    var o = JObject.Parse(ret_login);
                    Token = o["token"].ToString();
                    Cert = o["cert"].ToString();
                    Qymc = o["qymc"].ToString();
                    errormsg = "登录成功";
                    break;
            }
            // code gets the numeric value only for pure integer responses such as "-5"; a JSON
            // reply or the "10+N" marker leaves it at 95113.
            if (Regex.IsMatch(ret_login, "^(\\-)?\\d+$"))
                code = Convert.ToInt16(ret_login);
            return bSecuss;
        }

        /// <summary>
        /// Repeats the last successful login style with the stored credentials, so it assumes Login
        /// or LoginNoDevice ran earlier; its result and message are discarded, and callers simply
        /// retry their native call.
        /// </summary>
        public static void LogionCommon()
        {
            string errmsg = "";
            if (LoginWays == 0)
            {
                Login(CertPwd, ref errmsg);
            }
            else
            {
                LoginNoDevice(Cert, IDCard, PassWord, ref errmsg);
            }
        }

        /// <summary>
        /// Fetches the base information; on success errormsg receives the whole decoded response
        /// and the result is whether key1 equals "200".
        /// </summary>
        public static bool BaseInfo(
            ref string errormsg)
        {
            // relogins allows exactly one relogin: the first code 6 reads 0 < 1 and retries, while
            // a second code 6 reads 1 and falls through to return false.
            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.get_index_msg(Dqbm, Token, Cert);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                // Native text is converted from UTF-8 to the ANSI code page and then URL-decoded
                // with Encoding.Default, so both steps must agree on the same system code page.
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "BaseInfo.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "BaseInfo.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    // errormsg carries the raw JSON so that callers can read fields beyond key1.
                    errormsg = data;
                    var o = JObject.Parse(data);
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Checks the certificate environment with no session data; get_envi_errCode decides
        /// success, so this can run before any login.
        /// </summary>
        public static bool CheckEnv(ref string errormsg)
        {
            IntPtr rtnValue = PelteriaFpdkX86.get_cert();
            IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
            string data = Marshal.PtrToStringAnsi(valuePtr);
            data = HttpUtility.UrlDecode(data, Encoding.Default);
            File.WriteAllText(PublicVar.LogPath + "CheckEnv.hb", data);
            File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "CheckEnv.list", LineSpliter + data);

            int code = 0;
            return get_envi_errCode(data, ref code, ref errormsg);
        }

        /// <summary>
        /// Known numeric answers fail with a fixed message; any other answer passes unless it
        /// contains "jsp", and errormsg then holds the raw content.
        /// </summary>
        private static bool get_envi_errCode(string content, ref int code, ref string errormsg)
        {
            bool result = false;

            code = 95113;
            errormsg = content;
            switch (content)
            {
                case "1":
                    errormsg = "综合服务平台127服务未开启，请检查服务";
                    break;
                case "2":
                    errormsg = "其它错误";
                    break;
                case "-5":
                    errormsg = "未插入设备";
                    break;
                case "-14":
                    errormsg = "税务证书已安装但服务未启动或启动异常";
                    break;
                default:
                    errormsg = content;
                    // A reply containing "jsp" is taken as a failure even though it matched no
                    // known code, and the raw text stays in errormsg.
                    result = !content.Contains("jsp");
                    break;
            }
            if (Regex.IsMatch(content, "^(\\-)?\\d+$"))
                code = Convert.ToInt16(content);
            return result;
        }

        

        /// <summary>
        /// Like BaseInfo, but on success errormsg receives the key3 field instead of the whole
        /// response.
        /// </summary>
        public static bool IndexInfo(
            ref string errormsg)
        {
            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.get_index_alert(Dqbm, Token, Cert);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "IndexInfo.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "IndexInfo.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    var o = JObject.Parse(data);
                    errormsg = o["key3"].ToString();
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Sends the password to the native check and classifies the answer with the login helper,
        /// so a JSON reply also replaces Token, Cert and Qymc just as a login does.
        /// </summary>
        public static bool CheckPassword(string pwd,ref string errormsg)
        {
            IntPtr rtnValue = PelteriaFpdkX86.checkPassword(pwd);
            IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
            string data = Marshal.PtrToStringAnsi(valuePtr);
            data = HttpUtility.UrlDecode(data, Encoding.Default);
            File.WriteAllText(PublicVar.LogPath + "CheckPassword.hb", data);
            File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "CheckPassword.list", LineSpliter + data);

            int code = 0;
            return get_login_errCode(data, ref code, ref errormsg);
        }

        /// <summary>
        /// Fetches enterprise record information with the same single-relogin loop as BaseInfo;
        /// success means key1 equals "200", and the whole response is returned in errormsg.
        /// </summary>
        public static bool QydaInfo(
            ref string errormsg)
        {
            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.qydaxx(Dqbm, Token, Cert);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "QydaInfo.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "QydaInfo.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    errormsg = data;
                    var o = JObject.Parse(data);
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Runs a paged query with the given date range and filters, collecting every row into
        /// FpInfoDkList; it returns false when the final error-code check fails, and the list then
        /// keeps the rows of the pages already read.
        /// </summary>
        public static bool FpdkGxcx(DateTime datas, DateTime dataz, string gxzt,
            ref string errormsg,
            string fpdm = "",
            string fphm = "",
            string xfsbh = "",
            string fplx = "-1",
            string glzt = "-1",
            string fpzt = "0")
        {
            // The outer loop exists so that a relogin restarts the whole query: the inner loop
            // breaks, the list is cleared and page returns to 0.
            int relogins = 0;
            while (true)
            {
                FpInfoDkList.Clear();
                // Pages hold 50 rows, and page counts up from 0 by one per non-empty reply; with
                // 120 rows the calls use page 0, 1 and 2, and page 3 returns no rows, ending the
                // loop.
                int page = 0, length = 50;
                string kprq_s = datas.ToString("yyyy-MM-dd");
                string kprq_e = dataz.ToString("yyyy-MM-dd");
                while (true)
                {
                    IntPtr rtnValue = PelteriaFpdkX86.fpdkgxcx(Dqbm, Token, Cert, page.ToString(), length, fpdm, fphm, kprq_s, kprq_e, xfsbh, gxzt, fplx, glzt, fpzt, "-1", "-1");
                    IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                    string data = (Marshal.PtrToStringAnsi(valuePtr));
                    data = HttpUtility.UrlDecode(data, Encoding.Default);

                    int code = 0;
                    int i = 1;
                    bool blnSuccess = get_common_errCode(data, ref code, ref errormsg);

                    // The code 6 check runs only on the first reply of a page, before the code 3
                    // retries; after a relogin the break restarts the query from page 0.
                    if ((!blnSuccess) && (code == 6) && relogins++ < 1)
                    {
                        LogionCommon();
                        break;
                    }
                    // i starts at 1 and stops at 5, so a page gets at most four retries after the
                    // first call, 500 ms apart, which makes five calls in total.
                    while ((!blnSuccess) && (code == 3) && (i < 5))//访问平台失败 尝试重连5次
                    {
                        Thread.Sleep(500);
                        rtnValue = PelteriaFpdkX86.fpdkgxcx(Dqbm, Token, Cert, page.ToString(), length, fpdm, fphm, kprq_s, kprq_e, xfsbh, gxzt, fplx, glzt, fpzt, "-1", "-1");
                        valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                        data = (Marshal.PtrToStringAnsi(valuePtr));
                        data = HttpUtility.UrlDecode(data, Encoding.Default);
                        blnSuccess = get_common_errCode(data, ref code, ref errormsg);
                        i++;
                    }

                    // Only the final reply of each page after retries is logged; the .hb file
                    // therefore ends up holding the last page read.
                    File.WriteAllText(PublicVar.LogPath + "FpdkGxcx.hb", data);
                    File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "FpdkGxcx.list", LineSpliter + data);

                    if (blnSuccess)
                    {
                        bool over = false;
                        // Paging continues only while a 200 reply still carries rows; an empty
                        // page or a key1 other than 200 ends the loop, and the result then follows
                        // only the error-code check.
                        if (AnlyzeGxcxResp(data,true,false, ref over))
                        {
                            if (!over)
                            {
                                page++;
                                continue;
                            }
                        }
                    }
                    return blnSuccess;
                }
            }
        }

        /// <summary>
        /// Parses one page reply and appends each row of key3.aaData as a JSON string to a list
        /// picked by the flags; over is set when the page holds no rows.
        /// </summary>
        private static bool AnlyzeGxcxResp(string content,bool dkgx,bool yrz, ref bool over)
        {
            over = false;
            var o = JObject.Parse(content);
            if (o["key1"].ToString() == "200")
            {
                JArray j = (JArray)o["key3"]["aaData"];
                if (j.Count() > 0)
                {
                    // yrz takes priority: when true, rows go to FpInfoYrzList whatever dkgx is;
                    // otherwise dkgx chooses between FpInfoDkList and FpInfoBdkList.
                    if (!yrz)
                    {
                        if (dkgx)
                        {
                            foreach (var m in j)
                            {
                                FpInfoDkList.Add(m.ToString());
                            }
                        }
                        else
                        {
                            foreach (var m in j)
                            {
                                FpInfoBdkList.Add(m.ToString());
                            }
                        }
                    }
                    else//已认证
                    {
                        foreach (var m in j)
                        {
                            FpInfoYrzList.Add(m.ToString());
                        }
                    }
                }
                else
                    over = true;
            }
            // over stays false on a non-200 reply, so callers rely on this return value to stop
            // paging in that case.
            return o["key1"].ToString() == "200";
        }

        /// <summary>
        /// Loads the list of .txt files from the specialdata folder next to the application;
        /// SpecialDataHandle depends on this having run.
        /// </summary>
        private static void SpecialDataInit()
        {
            string path = PublicVar.AppPath + @"specialdata";
            if (Directory.Exists(path))
                invfiles = Directory.GetFiles(path, "*.txt", SearchOption.TopDirectoryOnly);
        }

        /// <summary>
        /// For each loaded file, swaps the bracketed block in content that contains its key for the
        /// file text, read as gb2312; with no files loaded, content is returned unchanged.
        /// </summary>
        private static string SpecialDataHandle(string content)
        {
            if (invfiles != null && invfiles.Length > 0)
            {
                foreach (string invjson in invfiles)
                {
                    string filename = Path.GetFileName(invjson);
                    // The key comes from the first two dot-separated parts of the file name:
                    // X.Y.txt gives tmp[0] X and tmp[1] Y, and the text searched for is "X","Y",
                    // in quotes.
                    string[] tmp = filename.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                    string banben = string.Format("\"{0}\",\"{1}\",", tmp[0], tmp[1]);
                    if (content.Contains(banben))
                    {
                        int idx = content.IndexOf(banben);
                        // The block runs from the last "[" before the first match to the first "]"
                        // after it; both brackets are dropped and the file text takes their place,
                        // so the file should supply its own brackets.
                        int lidx = content.LastIndexOf("[", idx);
                        int ridx = content.IndexOf("]", idx);
                        string lstr= content.Substring(0, lidx);
                        string rstr= content.Substring(ridx + 1, content.Length - ridx-1);
                        content = lstr + File.ReadAllText(invjson, Encoding.GetEncoding("gb2312")) + rstr;
                    }
                }
                return content;
            }
            else
                return content;

        }

        //获取通用错误码
        private static bool get_common_errCode(string content, ref int code, ref string errormsg)
        {
            // Classifies replies to the query and submit calls: "3", "6" and "7" fail with fixed
            // messages, while every other string, JSON or not, counts as success and sets errormsg
            // to the success text.
            bool result = false;

            code = 95113;
            errormsg = content;
            switch (content)
            {
                case "3":
                    errormsg = "访问综合服务平台失败，请检查网络或者重试";
                    break;
                case "6":
                    errormsg = "登录超时，token失效";
                    break;
                case "7":
                    errormsg = "其它错误具体信息";
                    break;
                // A numeric reply other than 3, 6 or 7 also lands here and counts as success, so
                // the caller's JSON parse is what fails for it.
                default:
                    errormsg = "成功";
                    result = true;
                    break;
            }
            // Callers rely on code 6 for relogin and code 3 for retry; a JSON reply leaves code at
            // 95113, which matches neither.
            if (Regex.IsMatch(content, "^(\\-)?\\d+$"))
                code = Convert.ToInt16(content);
            return result;
        }

        /// <summary>
        /// Submits one invoice selection with code, number, date, state and amount strings, using
        /// the single-relogin loop; success means key1 equals "200", with the raw reply in
        /// errormsg.
        /// </summary>
        public static bool Fpdkgx(string fpdm,string fphm,string kprq,string zt,string yxse,
              ref string errormsg)
        {
            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.fpdkgxtj(Dqbm, Token, Cert, fpdm, fphm, kprq, zt, yxse);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "Fpdkgx.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "Fpdkgx.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    errormsg = data;
                    var o = JObject.Parse(data);
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Same paging, retry and relogin scheme as FpdkGxcx, but it calls fpbdkgxcx without the
        /// fpzt filter and collects rows into FpInfoBdkList.
        /// </summary>
        public static bool FpbdkGxcx(DateTime datas, DateTime dataz, string gxzt,
            ref string errormsg,
            string fpdm = "",
            string fphm = "",
            string xfsbh = "",
            string fplx = "-1",
            string glzt = "-1")
        {
            int relogins = 0;
            while (true)
            {
                // Cleared at the start of each pass so that a relogin restart does not keep rows
                // from before the relogin.
                FpInfoBdkList.Clear();
                int page = 0, length = 50;
                string kprq_s = datas.ToString("yyyy-MM-dd");
                string kprq_e = dataz.ToString("yyyy-MM-dd");
                while (true)
                {
                    IntPtr rtnValue = PelteriaFpdkX86.fpbdkgxcx(Dqbm, Token, Cert, page.ToString(), length, fpdm, fphm, kprq_s, kprq_e, xfsbh, gxzt, fplx, glzt, "-1", "-1");
                    IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                    string data = (Marshal.PtrToStringAnsi(valuePtr));
                    data = HttpUtility.UrlDecode(data, Encoding.Default);


                    int code = 0;
                    int i = 1;
                    bool blnSuccess = get_common_errCode(data, ref code, ref errormsg);

                    if ((!blnSuccess) && (code == 6) && relogins++ < 1)
                    {
                        LogionCommon();
                        break;
                    }
                    while ((!blnSuccess) && (code == 3) && (i < 5))//访问平台失败 尝试重连5次
                    {
                        Thread.Sleep(500);
                        rtnValue = PelteriaFpdkX86.fpbdkgxcx(Dqbm, Token, Cert, page.ToString(), length, fpdm, fphm, kprq_s, kprq_e, xfsbh, gxzt, fplx, glzt, "-1", "-1");
                        valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                        data = (Marshal.PtrToStringAnsi(valuePtr));
                        data = HttpUtility.UrlDecode(data, Encoding.Default);
                        blnSuccess = get_common_errCode(data, ref code, ref errormsg);
                        i++;
                    }


                    File.WriteAllText(PublicVar.LogPath + "FpbdkGxcx.hb", data);
                    File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "FpbdkGxcx.list", LineSpliter + data);

                    if (blnSuccess)
                    {
                        bool over = false;
                        // dkgx false and yrz false route the rows of this query to FpInfoBdkList.
                        if (AnlyzeGxcxResp(data, false,false, ref over))
                        {
                            if (!over)
                            {
                                page++;
                                continue;
                            }
                        }
                    }
                    return blnSuccess;
                }
            }
        }

        /// <summary>
        /// Submit counterpart of FpbdkGxcx, calling fpbdkgxtj with the same arguments as Fpdkgx and
        /// the same single-relogin handling.
        /// </summary>
        public static bool Fpbdkgx(string fpdm, string fphm, string kprq, string zt, string yxse,
            ref string errormsg)
        {
            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.fpbdkgxtj(Dqbm, Token, Cert, fpdm, fphm, kprq, zt, yxse);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "Fpbdkgx.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "Fpbdkgx.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    errormsg = data;
                    var o = JObject.Parse(data);
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Fetches the current-period statistics with the single-relogin loop, returning the raw
        /// reply in errormsg and success as key1 equal to "200".
        /// </summary>
        public static bool Dqtjcx(
             ref string errormsg)
        {
            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.dkgxtj_dq_cx(Dqbm, Token, Cert);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "Dqtjcx.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "Dqtjcx.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    errormsg = data;
                    var o = JObject.Parse(data);
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Calls dq_sqtj with only the session values, using the same single-relogin loop and key1
        /// check as Dqtjcx.
        /// </summary>
        public static bool DqSqtj(ref string errormsg)
        {
            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.dq_sqtj(Dqbm, Token, Cert);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "DqSqtj.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "DqSqtj.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    errormsg = data;
                    var o = JObject.Parse(data);
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Calls dq_cxtj with only the session values, using the same single-relogin loop and key1
        /// check as Dqtjcx.
        /// </summary>
        public static bool DqCxtj(ref string errormsg)
        {
            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.dq_cxtj(Dqbm, Token, Cert);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "DqCxtj.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "DqCxtj.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    errormsg = data;
                    var o = JObject.Parse(data);
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Sends the certificate password to qrqm and classifies the reply with get_qrqm_errCode,
        /// so "-1" is reported as a wrong password; code 6 still triggers one relogin.
        /// </summary>
        public static bool QrQm(string zskl,
            ref string errormsg)
        {
            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.qrqm(Dqbm, Token, Cert, zskl);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "QrQm.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "QrQm.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_qrqm_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    errormsg = data;
                    var o = JObject.Parse(data);
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Calls qrqm_no_ukey with the password. finish becomes true once a reply passes the
        /// error-code check, and the result is true only when key4 is "1" and key3 is not "0".
        /// </summary>
        public static bool QrQmCommon(string zskl, ref bool finish,
            ref string errormsg)
        {

            // Reset first so that a failed call always reports finish false, whatever value the
            // caller passed in.
            finish = false;

            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.qrqm_no_ukey(Dqbm, Token, Cert, zskl);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "QrQmCommon.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "QrQmCommon.list", LineSpliter + data);
                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    finish = true;
                    errormsg = data;
                    var o = JObject.Parse(data);
                    // Both fields must match: a reply with key4 "1" and key3 "0" sets finish true
                    // but still returns false.
                    return o["key4"].ToString() == "1" && o["key3"].ToString() != "0";
                }
                return false;
            }
        }

        /// <summary>
        /// Extends the common code mapping for the password-confirm call with "-1", "1", "2" and
        /// "4"; as with the common helper, any unmatched string counts as success.
        /// </summary>
        private static bool get_qrqm_errCode(string content, ref int code, ref string errormsg)
        {
            bool result = false;

            code = 95113;
            errormsg = content;
            switch (content)
            {
                case "-1":
                    errormsg = "Ukey密码错误";
                    break;
                case "1":
                    errormsg = "综合服务平台127服务未开启，请检查服务";
                    break;
                case "2":
                    errormsg = "获取CA信息失败，请检查ukey是否插上";
                    break;
                case "3":
                    errormsg = "访问综合服务平台失败，请检查网络或者重试";
                    break;
                case "4":
                    errormsg = "未能成功获取综合服务平台正确信息，请重试";
                    break;
                case "6":
                    errormsg = "登录超时，token失效或者证书错误";
                    break;
                case "7":
                    errormsg = "其它错误具体信息";
                    break;
                default:
                    errormsg = "成功";
                    result = true;
                    break;
            }
            if (Regex.IsMatch(content, "^(\\-)?\\d+$"))
                code = Convert.ToInt16(content);
            return result;
        }

        /// <summary>
        /// Calls czqrmm with only the session values; on success errormsg receives the key2 field
        /// and the result is whether key1 equals "200".
        /// </summary>
        public static bool ResetQrpwd(ref string errormsg)
        {
            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.czqrmm(Dqbm, Token, Cert);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "ResetQrpwd.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "ResetQrpwd.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    var o = JObject.Parse(data);
                    errormsg = o["key2"].ToString();
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Sets a new confirm password through szqrmm: the old and new slots are sent empty and
        /// mima fills both the third and fourth slots, with the question and answer as UTF-8
        /// pointers.
        /// </summary>
        public static bool InitQrpwd(string mima, string question, string answer,
         ref string errormsg)
        {

            // The question and answer are converted once before the loop, and the same pointers
            // are reused if a relogin repeats the call.
            IntPtr user_ptr = PelteriaFpdkX86.AnsiToUtf8Charp(question);
            IntPtr pwd_ptr = PelteriaFpdkX86.AnsiToUtf8Charp(answer);

            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.szqrmm(Dqbm, Token, Cert, "", "", mima,mima, user_ptr, pwd_ptr);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "InitQrpwd.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "InitQrpwd.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    var o = JObject.Parse(data);
                    errormsg = o["key2"].ToString();
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Shares szqrmm with InitQrpwd but sends the old password and the new one in the first two
        /// slots, an empty third slot, and the new password again in the fourth.
        /// </summary>
        public static bool ModifyQrpwd(string oldmima, string mima, string question, string answer,
        ref string errormsg)
        {
            IntPtr user_ptr = PelteriaFpdkX86.AnsiToUtf8Charp(question);
            IntPtr pwd_ptr = PelteriaFpdkX86.AnsiToUtf8Charp(answer);

            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.szqrmm(Dqbm, Token, Cert, oldmima, mima, "", mima, user_ptr, pwd_ptr);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "ModifyQrpwd.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "ModifyQrpwd.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    var o = JObject.Parse(data);
                    errormsg = o["key2"].ToString();
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Fetches the statistics for the month given in tjyf with the single-relogin loop,
        /// returning the raw reply in errormsg and success as key1 equal to "200".
        /// </summary>
        public static bool LsTjcx(string tjyf,
          ref string errormsg)
        {
            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.dkgxtj_lssq_tjcx(Dqbm, Token, Cert, tjyf);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "LsTjcx.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "LsTjcx.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    errormsg = data;
                    var o = JObject.Parse(data);
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Paged list query for the month tjyf with optional code, number, date-range and seller
        /// filters; rows are collected into FpInfoYrzList using the same 50-row paging, four-retry
        /// and single-relogin scheme as FpdkGxcx.
        /// </summary>
        public static bool LsQdcx(string tjyf,
            ref string errormsg,
            string fpdm = "",
            string fphm = "",
            string qrrzrq_q = "",
            string qrrzrq_z = "",
           string xfsbh = "",
           string fply = "0",
           string qt = "wq",
           string fplb = "01")
        {
            int relogins = 0;
            while (true)
            {
                FpInfoYrzList.Clear();
                int page = 0, length = 50;
                while (true)
                {
                    // The page value is sent as a string and the row count as an int, together
                    // with the month and filters; the same argument list is repeated in the retry
                    // loop below.
                    IntPtr rtnValue = PelteriaFpdkX86.dkgxtj_lssq_fpqd_cx(Dqbm, Token, Cert, page.ToString(), length, tjyf, fpdm, fphm, qrrzrq_q, qrrzrq_z, xfsbh, fply, qt, fplb, "-1");
                    IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                    string data = (Marshal.PtrToStringAnsi(valuePtr));
                    data = HttpUtility.UrlDecode(data, Encoding.Default);
           
                    int code = 0;
                    int i = 1;
                    bool blnSuccess = get_common_errCode(data, ref code, ref errormsg);

                    if ((!blnSuccess) && (code == 6) && relogins++ < 1)
                    {
                        LogionCommon();
                        break;
                    }
                    while ((!blnSuccess) && (code == 3) && (i < 5))//访问平台失败 尝试重连5次
                    {
                        Thread.Sleep(500);
                        rtnValue = PelteriaFpdkX86.dkgxtj_lssq_fpqd_cx(Dqbm, Token, Cert, page.ToString(), length, tjyf, fpdm, fphm, qrrzrq_q, qrrzrq_z, xfsbh, fply, qt, fplb, "-1");
                        valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                        data = (Marshal.PtrToStringAnsi(valuePtr));
                        data = HttpUtility.UrlDecode(data, Encoding.Default);
                        blnSuccess = get_common_errCode(data, ref code, ref errormsg);
                        i++;
                    }

                    File.WriteAllText(PublicVar.LogPath + "LsQdcx.hb", data);
                    File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "LsQdcx.list", LineSpliter + data);

                    if (blnSuccess)
                    {
                        bool over = false;
                        // yrz true routes these rows to FpInfoYrzList whatever dkgx is.
                        if (AnlyzeGxcxResp(data, true, true, ref over))
                        {
                            if (!over)
                            {
                                page++;
                                continue;
                            }
                        }
                    }
                    return blnSuccess;
                }
            }
        }


        /// <summary>
        /// Month statistics through dkgxtj_lssq_yc_tjcx, with the same single-relogin loop and key1
        /// check as LsTjcx.
        /// </summary>
        public static bool LsYcTjcx(string tjyf,
          ref string errormsg)
        {
            int relogins = 0;
            while (true)
            {
                IntPtr rtnValue = PelteriaFpdkX86.dkgxtj_lssq_yc_tjcx(Dqbm, Token, Cert, tjyf);
                IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                string data = (Marshal.PtrToStringAnsi(valuePtr));
                data = HttpUtility.UrlDecode(data, Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "LsYcTjcx.hb", data);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "LsYcTjcx.list", LineSpliter + data);

                int code = 0;
                bool getResult = get_common_errCode(data, ref code, ref errormsg);
                if (!getResult)
                {
                    if (code == 6 && relogins++ < 1)//重新登录
                    {
                        LogionCommon();
                        continue;
                    }
                }
                else
                {
                    errormsg = data;
                    var o = JObject.Parse(data);
                    return o["key1"].ToString() == "200";
                }
                return false;
            }
        }

        /// <summary>
        /// Paged list query through dkgxtj_lssq_fpqd_yc_cx filtered by month, invoice code and
        /// number, and invoice-date range; rows go to FpInfoYrzList with the same retry and relogin
        /// scheme.
        /// </summary>
        public static bool LsYcQdcx(string tjyf,
            ref string errormsg,
            string fpdm = "",
            string fphm = "",
            string kprq_q = "",
            string kprq_z = "",
           string qt = "wq",
           string fplb = "01")
        {
            int relogins = 0;
            while (true)
            {
                // Unlike LsQdcx, this pass does not clear FpInfoYrzList before paging starts, so
                // new rows are appended to whatever the list already holds.
                int page = 0, length = 50;
                while (true)
                {
                    IntPtr rtnValue = PelteriaFpdkX86.dkgxtj_lssq_fpqd_yc_cx(Dqbm, Token, Cert, page.ToString(), length, tjyf, fpdm, fphm, kprq_q, kprq_z, qt, fplb, "-1");
                    IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                    string data = (Marshal.PtrToStringAnsi(valuePtr));
                    data = HttpUtility.UrlDecode(data, Encoding.Default);

                    int code = 0;
                    int i = 1;
                    bool blnSuccess = get_common_errCode(data, ref code, ref errormsg);

                    if ((!blnSuccess) && (code == 6) && relogins++ < 1)
                    {
                        LogionCommon();
                        break;
                    }
                    while ((!blnSuccess) && (code == 3) && (i < 5))//访问平台失败 尝试重连5次
                    {
                        Thread.Sleep(500);
                        rtnValue = PelteriaFpdkX86.dkgxtj_lssq_fpqd_yc_cx(Dqbm, Token, Cert, page.ToString(), length, tjyf, fpdm, fphm, kprq_q, kprq_z, qt, fplb, "-1");
                        valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                        data = (Marshal.PtrToStringAnsi(valuePtr));
                        data = HttpUtility.UrlDecode(data, Encoding.Default);
                        blnSuccess = get_common_errCode(data, ref code, ref errormsg);
                        i++;
                    }

                    File.WriteAllText(PublicVar.LogPath + "LsYcQdcx.hb", data);
                    File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "LsYcQdcx.list", LineSpliter + data);

                    if (blnSuccess)
                    {
                        bool over = false;
                        if (AnlyzeGxcxResp(data, true, true, ref over))
                        {
                            if (!over)
                            {
                                page++;
                                continue;
                            }
                        }
                    }
                    return blnSuccess;
                }
            }
        }

        /// <summary>
        /// Paged query through fptsgxcx with the same filters as FpdkGxcx plus a trailing 0
        /// argument; rows are collected into TS_TsGxcxList through AnlyzeTsGxcxResp with datatype
        /// 0.
        /// </summary>
        public static bool FptsGxcx(DateTime datas, DateTime dataz, string gxzt,
            ref string errormsg,
            string fpdm = "",
            string fphm = "",
            string xfsbh = "",
            string fplx = "-1",
            string glzt = "-1",
            string fpzt = "0")
        {
            int relogins = 0;
            while (true)
            {
                // Emptied on every pass of the outer loop, including the restart after a relogin,
                // so the list holds only rows from the current run.
                TS_TsGxcxList.Clear();
                int page = 0, length = 50;
                string kprq_s = datas.ToString("yyyy-MM-dd");
                string kprq_e = dataz.ToString("yyyy-MM-dd");
                while (true)
                {
                    IntPtr rtnValue = PelteriaFpdkX86.fptsgxcx(Dqbm, Token, Cert, page.ToString(), length, fpdm, fphm, kprq_s, kprq_e, xfsbh, gxzt, fplx, glzt, fpzt, "-1", "-1", 0);
                    IntPtr valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                    string data = (Marshal.PtrToStringAnsi(valuePtr));
                    data = HttpUtility.UrlDecode(data, Encoding.Default);

                    int code = 0;
                    int i = 1;
                    bool blnSuccess = get_common_errCode(data, ref code, ref errormsg);

                    if ((!blnSuccess) && (code == 6) && relogins++ < 1)
                    {
                        LogionCommon();
                        break;
                    }
                    while ((!blnSuccess) && (code == 3) && (i < 5))//访问平台失败 尝试重连5次
                    {
                        Thread.Sleep(500);
                        rtnValue = PelteriaFpdkX86.fptsgxcx(Dqbm, Token, Cert, page.ToString(), length, fpdm, fphm, kprq_s, kprq_e, xfsbh, gxzt, fplx, glzt, fpzt, "-1", "-1", 0);
                        valuePtr = PelteriaFpdkX86.Utf8ToAnsiCharp(rtnValue);
                        data = (Marshal.PtrToStringAnsi(valuePtr));
                        data = HttpUtility.UrlDecode(data, Encoding.Default);
                        blnSuccess = get_common_errCode(data, ref code, ref errormsg);
                        i++;
                    }

                    // These log names are the same ones FpdkGxcx writes, so the .hb file holds
                    // whichever of the two queries ran last.
                    File.WriteAllText(PublicVar.LogPath + "FpdkGxcx.hb", data);
                    File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "FpdkGxcx.list", LineSpliter + data);

                    if (blnSuccess)
                    {
                        bool over = false;
                        if (AnlyzeTsGxcxResp(data, 0, ref over))
                        {
                            if (!over)
                            {
                                page++;
                                continue;
                            }
                        }
                    }
                    return blnSuccess;
                }
            }
        }

        /// <summary>
        /// Like AnlyzeGxcxResp, but datatype selects both the source array and the target list;
        /// over is set when the selected array is empty.
        /// </summary>
        private static bool AnlyzeTsGxcxResp(string content, int datatype, ref bool over)
        {
            over = false;
            var o = JObject.Parse(content);
            if (o["key1"].ToString() == "200")
            {
                JArray j = null;
                List<string> resp = null;
                // 0 reads key3.aaData into TS_TsGxcxList, 1 reads key2.aaData into TS_QrGxcxList,
                // and 2 reads key3.aaData into TS_GxQdcxList; any other value leaves j and resp
                // null.
                switch (datatype)
                {
                    case 0:
                        j = (JArray)o["key3"]["aaData"];
                        resp = TS_TsGxcxList;
                        break;
                    case 1:
                        j = (JArray)o["key2"]["aaData"];
                        resp = TS_QrGxcxList;
                        break;
                    case 2:
                        j = (JArray)o["key3"]["aaData"];
                        resp = TS_GxQdcxList;
                        break;
                    default:
                        break;
                }
                if (j.Count() > 0)
                {
                    foreach (var m in j)
                    {
                        resp.Add(m.ToString());
                    }
                }
                else
                    over = true;
            }
            // As in AnlyzeGxcxResp, a non-200 reply leaves over false, and this return value is
            // what stops the caller's paging.
            return o["key1"].ToString() == "200";
        }
    }
}
