/*
 * Wraps a native invoice-deduction library behind static methods that log in, query and submit
 * deduction, non-deduction and refund selections, and read statistics and history lists. Init must
 * run first: it prunes old daily logs, loads Dqbm and the server version, and initialises the
 * native layer once per process. A device or no-device login then fills the shared static Token
 * and Cert, which every later native call passes on. Each call turns the native reply into a
 * decoded string, usually records it to a .hb snapshot and a dated .list log, and classifies it
 * with one of the get_*_errCode mappers. A code 6 reply triggers one relogin through LogionCommon
 * and a repeat of the call; the paged list queries also retry code 3 and gather 50-row pages of
 * JSON rows into lists on PublicVar until an empty page arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;



using System.Runtime.InteropServices;

using System.Text.RegularExpressions;
using Common;



using InterfaceModel;
using InterfaceModel.JX;
using System.Web;
using NativeFpdkApi = Jx_HB_Interface.Jx_HB.JxHBHttpFile.PelteriaFpdkX86;


namespace Jxtd
{
    /// <summary>
    /// All state is static, so every caller in the process shares one Token, Cert and Dqbm. The
    /// only locking is around the native initialisation in Init; the other methods read and write
    /// the statics without locks.
    /// </summary>
    class InvoiceTaxBus
    {
        /// <summary>
        /// Holds a default until Init replaces it with the value cached in tokenadmin or fetched by
        /// getsvrVersion. fpdk_init then receives it as its first argument.
        /// </summary>
        static String SvrVersion = "4.0.08";
        /// <summary>
        /// Init sets this to the tax number it is given, and a successful login reply parsed in
        /// get_login_errCode replaces it with that reply's cert field. Every native query passes
        /// it, and LogionCommon reuses it as the tax number when it replays a no-device login.
        /// </summary>
        public static String Cert = "";
        /// <summary>
        /// Written only by get_login_errCode, from the qymc field of a successful login reply.
        /// </summary>
        static String Qymc = "";
        /// <summary>
        /// Session token that the login helpers take by ref and refresh. Once it is no longer
        /// accepted, the server answers code 6 and the callers log in again once before giving up.
        /// </summary>
        public static String Token = "";
        /// <summary>
        /// Loaded from the tokenadmin record in Init. It is the first argument of every native
        /// query, and getsvrVersion also uses it to look up the host to contact.
        /// </summary>
        static String Dqbm = "";
        static String TaxUrl = "";
        public static string TongDao="1";
        /// <summary>
        /// Goes in front of each reply appended to a dated .list log, so that one day's file keeps
        /// the replies apart.
        /// </summary>
        public static string LineSpliter = "\r\n------------------------------------------\r\n";
        /// <summary>
        /// Files that SpecialDataHandle splices into reply text. While this is null or empty, that
        /// method returns its input unchanged.
        /// </summary>
        static string[] invfiles = null;
        /// <summary>
        /// Must run before any other call. It prepares logs, loads Dqbm and the server version, and
        /// initialises the native library at most once per process.
        /// </summary>
        public static Boolean Init(PublicVar PublicVar, string qysh)//初始化fpdk
        {
                // The folder must exist before the pruning below and before any method writes its
                // .hb or .list files.
                if (!Directory.Exists(PublicVar.LogPath)) Directory.CreateDirectory(PublicVar.LogPath);
                // Only top-level *.list files are pruned. A file is kept when its name starts with
                // today's yyyyMMdd, which is the prefix the query methods give their daily logs,
                // and any earlier day's file is deleted. .hb snapshots are left alone.
                var files = Directory.GetFiles(PublicVar.LogPath, @"*.list", SearchOption.TopDirectoryOnly);
                foreach(var t in files)
                {
                    if (!Path.GetFileName(t).StartsWith(DateTime.Now.ToString("yyyyMMdd"))) File.Delete(t);
                }
                Cert = qysh;
                 // The record looked up by tax number supplies Dqbm. The server version, too,
                 // comes from tokenadmin, so it is shared between callers.
                 qytoken qyxx=tokenadmin.getqyxx(qysh);
                 Dqbm = qyxx.dqbm;
                 SvrVersion = tokenadmin.SvrVersion;
                 // Only an empty cached version leads to a network fetch. Any exception is
                 // swallowed and leaves SvrVersion as it was. An empty result is cached as empty,
                 // so the next Init tries the fetch again.
                 try
                    {
                    if (string.IsNullOrEmpty(SvrVersion))
                         {
                            SvrVersion=getsvrVersion();
                            tokenadmin.SvrVersion = SvrVersion;
                    }
                }
            catch
                {

                }
                IntPtr sj1 = NativeFpdkApi.AnsiToUtf8Charp("hb_authority");
                // Double-checked locking. The outer test skips the lock once initialised, and the
                // inner test stops two threads that both passed the outer test from calling
                // fpdk_init twice.
                if(tokenadmin.fpdk_is_init == false)
                    lock (tokenadmin.initlock)
                    {
                        if (tokenadmin.fpdk_is_init == false)//初始化
                        {
                            NativeFpdkApi.fpdk_init(SvrVersion, "", "");
                            tokenadmin.fpdk_is_init = true;
                        }
                    }
                // Every path that completes returns true; this method has no false result.
                return true;
              }
        /// <summary>
        /// Asks the tax service's test endpoint for its version and returns it without the last
        /// dot-separated part, or an empty string.
        /// </summary>
        public static String getsvrVersion()
        {

            try
            {
                string tax_url = "";
               
                // When no host is registered for Dqbm, a fixed default host is used instead.
                if (!InterfaceModel.JX.fpdkDomain.GetDomain(Dqbm, out tax_url))
                {
                    tax_url = "fpdk.hebei.chinatax.gov.cn";
                }
                string resp = HttpHelper.HttpGet("https://" + tax_url + "/NSbsqWW/test.do?id=testenv");
                var j = JObject.Parse(resp);
                return j["key3"] != null ? j["key3"].ToString().Remove(j["key3"].ToString().LastIndexOf('.')) : "";
            }
            catch (System.Net.WebException ex)
            {

                LogHelper.WriteLine(ex.Message.ToString());
                return "";
            }

        }
        /// <summary>
        /// Pulls the digits-and-dots value assigned to ymbb in page text. For content holding var
        /// ymbb = "3.0.1"; it returns 3.0.1, and without a match the group is empty, so it returns
        /// an empty string.
        /// </summary>
        private static string getZfYmbb(string content)
        {
            try
            {
                string patt = @"var ymbb\s?=\s?""(?<ymbb>[\d\.]+)"";";
                Match m = Regex.Match(content, patt);
                return m.Groups["ymbb"].ToString();
            }
            catch
            {
                return "";
            }
        }
        public static Boolean Login(PublicVar PublicVar,string zskl, ref string errormsg)//登录
        {
                // Token goes by ref, so a successful device login replaces the shared token. When
                // reached through LogionCommon, zskl is PublicVar.CertPwd.
                return JXLogin.device_login(PublicVar.G_Qysh, Dqbm, zskl, ref errormsg, ref Token);
        }
        /// <summary>
        ///  无key登录
        /// </summary>
        /// <param name="PublicVar"></param>
        /// <param name="sh">纳税人识别号</param>
        /// <param name="sfzh">办税人身份证号</param>
        /// <param name="pwd">办税人个税密码</param>
        /// <param name="errormsg"></param>
        /// <returns></returns>
        public static Boolean LoginNoDevice(PublicVar PublicVar, string sh,string sfzh,string pwd, ref string errormsg)
        {
            // The login way and credentials are stored on PublicVar before the attempt, so that
            // LogionCommon can replay this login with the same ID card and password when a token
            // later expires. LoginWays 1 selects that path there.
            PublicVar.LoginWays = 1;
            PublicVar.IDCard = sfzh;
            PublicVar.PassWord = pwd;
            // The DZSWJ_TGC value from PublicVar is passed along, and Token by ref receives the
            // new session token.
            return Jxtd.LoginNoDevice.DoLogin(sh, sfzh, pwd, ref Token, ref errormsg, Dqbm, PublicVar.DZSWJ_TGC);
        }
        
        /// <summary>
        /// Turns a raw login or password-check reply into a message and a code. A JSON reply counts
        /// as success, updates Token, Cert and Qymc, and registers them with tokenadmin.
        /// </summary>
        private static Boolean get_login_errCode(PublicVar PublicVar, string ret_login, ref int code, ref string errormsg)//转换登录错误代码为人们能看懂的提示信息
        {
            // code starts at a fixed default and keeps it unless the reply is a plain integer.
            string Flags = "";
            code = 95113;
            errormsg = ret_login;
            Boolean ret = false;
            // A reply starting with 10 is folded into the 10+N case, and the full reply is kept in
            // Flags. For 103, the message reports 3 retries left. Because ret_login is replaced,
            // the integer check at the end no longer matches, and code keeps its default.
            if (ret_login.Length >= 2)
            {
                if (ret_login.Substring(0, 2) == "10")
                {
                    Flags = ret_login;
                    ret_login = "10+N";
                }
            }

            switch (ret_login)
            {
                case "0":
                    errormsg = "成功"; 
                    break;
                case "10+N":
                    errormsg = string.Format("密码错误,还剩{0}次重试机会", Flags.Remove(0, 2));
                    break;
                // For -1 the reason is taken from the login log file under AppPath, read as
                // gb2312. The text from the first { onward is parsed as JSON, and its msg field
                // becomes the message.
                case "-1":
                     errormsg = ""; 
                
                    string fldlfile=PublicVar.AppPath+"pelteria_login.log";
                    if (File.Exists(fldlfile))
                    {
                        string strContent = File.ReadAllText(fldlfile, Encoding.GetEncoding("gb2312"));
                        if (strContent != "")
                        {
                            strContent = strContent.Substring(strContent.IndexOf("{"));
                            JObject msgobj = JObject.Parse(strContent);
                            errormsg = msgobj["msg"].ToString();
                        }
                    }
                    // Reached when the log file is missing, empty or has an empty msg.
                    if (errormsg == "")
                    errormsg = "未知登录错误类型";

                    break;

                case "-2": errormsg = "无网络连接"; break;
                case "-5":  errormsg = "未插入设备"; break;
                case "-13": errormsg = "税务证书客户端未安装"; break;
                case "-14":  errormsg = "税务证书已安装但服务未启动或启动异常"; break;
                case "1":  errormsg = "税务证书应用客户端服务异常或者ocx未安装"; break;
                case "2":  errormsg = "获取CA信息失败，请检查ukey是否插上"; break;
                case "3": errormsg = "访问综合服务平台失败，请检查网络或者重试"; break;
                case "4": errormsg = "未能成功获取综合服务平台正确信息，请重试"; break;
                case "5": errormsg = "Token获取失败，身份认证失败，身份解析不一致"; break;
                case "-32": errormsg = "授权码服务无法访问"; break; 
                case "-31":  errormsg = "授权码在授权服务器数据库中不存在或者使用期限到期"; break; 
                case "-30":  errormsg = "授权码不等于ukey的税号"; break; 
   
                // Any other reply, including a number missing from the list above, is parsed as a
                // JSON login result. A non-JSON reply makes JObject.Parse throw out of this
                // method. The token, cert and qymc fields are copied into the static fields.
                default:
                    ret = true;
                    JObject jsonjg = JObject.Parse(ret_login);
                    Token = (jsonjg["token"]).ToString();
                    Cert  = (jsonjg["cert"]).ToString(); 
                     Qymc  = jsonjg["qymc"].ToString(); 
                    errormsg = "登录成功";
                
                    break;
            }

            // Only a successful parse registers the cert and token with tokenadmin, which receives
            // errormsg by ref.
            if (ret == true) tokenadmin.add(Cert, ref errormsg, Token);
            // Plain integer replies set code directly: -5 gives -5, 0 gives 0. JSON replies keep
            // the default.
            if (Regex.IsMatch(ret_login, @"^(\-)?\d+$")) { code = Convert.ToInt16(ret_login); }
            return ret;
        }
        /// <summary>
        /// Replays whichever login was used last, based on PublicVar.LoginWays: 0 for the device
        /// login with CertPwd, anything else for the no-device login with the stored ID card and
        /// password. The outcome is discarded, so callers only notice a failed relogin when their
        /// repeated call fails again.
        /// </summary>
        public static void LogionCommon(PublicVar PublicVar) //执行登录的方法 依赖全局变量值执行  CertPwd
        {
            string errormsg = "";
            if (PublicVar.LoginWays == 0)
            {
                Login(PublicVar, PublicVar.CertPwd, ref errormsg);
            }
            else
            {
                LoginNoDevice(PublicVar, Cert, PublicVar.IDCard, PublicVar.PassWord, ref errormsg);
            }
        }
        /// <summary>
        /// Fetches the index message. A code 6 reply leads to one relogin and one more call. On
        /// success errormsg holds the whole reply, and the result is whether key1 is 200.
        /// </summary>
        public static Boolean BaseInfo(PublicVar PublicVar,ref string errormsg)//查询基础信息
        {
            bool relogined = false;
            
            // The loop body runs at most twice: once, plus once more after a relogin.
            while (true)
            {
             
                // The native reply is converted from UTF-8 to an ANSI pointer, marshalled as ANSI
                // text, and URL-decoded with the same default code page. This keeps multibyte
                // characters intact through the three steps.
                IntPtr utf8Reply = NativeFpdkApi.get_index_msg(Dqbm, Token, Cert );
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                LogHelper.WriteLine("ret_fpdkgxcxSs=>" + reply);
                // The .hb file holds only the latest reply and is overwritten each call. The dated
                // .list file gathers every reply of the day, separated by LineSpliter, and is
                // later pruned by Init.
                File.WriteAllText(PublicVar.LogPath+ "BaseInfo.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "BaseInfo.list", LineSpliter + reply);
              
                int code = 0;
                // get_common_errCode treats only 3, 6 and 7 as errors. Everything else reaches the
                // JSON parse here.
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    errormsg = reply;
                    var jsonjg = JObject.Parse(reply);

                    return ((jsonjg["key1"]).ToString()) == "200";
                }
                LogHelper.WriteLine("code=>" + code);
                LogHelper.WriteLine("errormsg=>" + errormsg);
                // Only code 6 leads to a relogin, and only the first time. Codes 3 and 7, or a
                // second 6, end the loop and return false.
                if (code != 6 || relogined)
                {
                    break;
                }
                else
                {
                    relogined = true;
                    LogionCommon(PublicVar);
                }
            }
            return false;
        }
        /// <summary>
        /// Asks the native layer for certificate information without Token or Dqbm. There is a
        /// single attempt and no relogin, and get_envi_errCode decides the result.
        /// </summary>
        public static Boolean CheckEnv(PublicVar PublicVar, ref string errormsg)//检查环境是否正常  检查税务相关的环境是否正常
        {
            IntPtr utf8Reply = NativeFpdkApi.get_cert();
            IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
            string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
            string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
            File.WriteAllText(PublicVar.LogPath + "CheckEnv.hb", reply);
            File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "CheckEnv.list", LineSpliter + reply);
           
            int code = 0;
            return get_envi_errCode(reply, ref code, ref errormsg);
        }
        /// <summary>
        /// Maps environment-check replies. 1, 2, -5 and -14 are failures with fixed messages. Any
        /// other reply counts as success unless it contains jsp, and it is also kept as errormsg. A
        /// reply of 0, for example, gives true.
        /// </summary>
        private static Boolean get_envi_errCode(string content, ref int code, ref string errormsg)
        {
            Boolean ret = false;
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
                    ret = !content.Contains("jsp");

                    break;
            }
            // code is set only for plain integer replies; other text keeps the fixed default.
            if (Regex.IsMatch(content, @"^(\-)?\d+$")) { code = Convert.ToInt16(content); }
            return ret;
        }

        /// <summary>
        /// Same one-relogin pattern as BaseInfo. On success, errormsg is the key3 text of the reply
        /// rather than the whole reply.
        /// </summary>
        public static Boolean IndexInfo(PublicVar PublicVar, ref string errormsg)//首页提示内容
        {

            bool relogined = false;
            while (true)
            {

                IntPtr utf8Reply = NativeFpdkApi.get_index_alert(Dqbm, Token, Cert);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "IndexInfo.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "IndexInfo.list", LineSpliter + reply);
              
                int code = 0;
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    var jsonjg = JObject.Parse(reply);
                    Boolean ret = ((jsonjg["key1"]).ToString()) == "200";
                    errormsg = (jsonjg["key3"]).ToString();
                    return ret;
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Uses the login mapper, so a JSON reply to the password check also refreshes Token, Cert
        /// and Qymc and registers them with tokenadmin, just like a login.
        /// </summary>
        public static Boolean CheckPassword(PublicVar PublicVar, string pwd, ref string errormsg)//证书密码验证
        {
            IntPtr utf8Reply = NativeFpdkApi.checkPassword(pwd);
            IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
            string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
            string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
            File.WriteAllText(PublicVar.LogPath + "CheckPassword.hb", reply);
            File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "CheckPassword.list", LineSpliter + reply);
           
            int code = 0;
            return get_login_errCode(PublicVar, reply, ref code, ref errormsg);

        }
        /// <summary>
        /// 企业档案信息查询
        /// </summary>
        /// <param name="PublicVar"></param>
        /// <param name="errormsg"></param>
        /// <returns></returns>
        public static Boolean QydaInfo(PublicVar PublicVar, ref string errormsg)
        {

            // Same one-relogin pattern as BaseInfo, with QydaInfo log files. On success errormsg
            // carries the full reply JSON for the caller to read.
            bool relogined = false;
            while (true)
            {

                IntPtr utf8Reply = NativeFpdkApi.qydaxx(Dqbm, Token, Cert);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "QydaInfo.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "QydaInfo.list", LineSpliter + reply);
                
                int code = 0;
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    errormsg = reply;
                    var jsonjg = JObject.Parse(reply);
                    return ((jsonjg["key1"]).ToString()) == "200";
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Pages through deductible selection rows between two dates into PublicVar.FpInfoDkList.
        /// Empty strings and -1 defaults are passed as filter values. The return value is the
        /// error-code check of the last reply handled.
        /// </summary>
        public static Boolean QueryUpdatedInvoices(PublicVar PublicVar, DateTime datas, DateTime dataz, String gxzt, ref string errormsg, String fpdm = "", String fphm = "", String xfsbh = "", String fplx = "-1", String glzt = "-1", String fpzt = "0")
        //发票抵扣勾选查询
        {
            bool ret = false;
            // relogin asks the outer do-while for a fresh pass. relogined makes sure that happens
            // at most once per call.
            bool relogin;
            bool relogined = false;
            do
            {
                relogin = false;
                // Clearing at the start of each pass means a relogin in the middle of paging
                // restarts from page 0 without duplicate rows.
                PublicVar.FpInfoDkList.Clear();
                int count = 0;
                // count is the zero-based page index sent as text, and each page asks for 50 rows.
                int countper = 50;
                String qssj = datas.ToString("yyyy-MM-dd");
                String zzsj = dataz.ToString("yyyy-MM-dd");
                while (true)
                {
                    IntPtr utf8Reply = NativeFpdkApi.fpdkgxcx(Dqbm, Token, Cert, count.ToString(), countper, fpdm, fphm, qssj, zzsj, xfsbh, gxzt, fplx, glzt, fpzt, "-1", "-1");
                    IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                    string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                    string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                    int errCode = 0;
                    ret = get_common_errCode(reply, ref errCode, ref errormsg);

                    // A first code 6 logs in again and leaves the page loop. The outer loop then
                    // repeats the whole query from page 0 with the refreshed Token.
                    if (!ret && errCode == 6 && !relogined) //重新登录后重查
                    {

                        LogionCommon(PublicVar);
                        relogin = relogined = true;
                        break;
                    }
                    // A code 3 reply is retried up to four more times, 500 ms apart, so a page
                    // gets at most five calls and about two seconds of waiting.
                    int retry = 1;
                    while (!ret && errCode == 3 && retry < 5) // 短暂接口繁忙
                    {

                        System.Threading.Thread.Sleep(500);
                        utf8Reply = NativeFpdkApi.fpdkgxcx(Dqbm, Token, Cert, count.ToString(), countper, fpdm, fphm, qssj, zzsj, xfsbh, gxzt, fplx, glzt, fpzt, "-1", "-1");
                        ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                        encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                        reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                        ret = get_common_errCode(reply, ref errCode, ref errormsg);
                        retry++;
                    }
                    // Written after the retries, so the .hb file ends up holding the last page
                    // handled. The .list log gets one entry per page.
                    File.WriteAllText(PublicVar.LogPath + "FpdkGxcx.hb", reply);
                    File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "FpdkGxcx.list", LineSpliter + reply);

                    if (!ret)
                    {
                        break;
                    }
                    else
                    {
                        bool over = false;
                        // AnlyzeGxcxResp appends the page's rows. over turns true on an empty
                        // page, which ends paging. With 120 matching rows, pages 0 to 2 return 50,
                        // 50 and 20 rows, and the empty page 3 stops the loop after four requests.
                        if (!AnlyzeGxcxResp(PublicVar, reply, true, false, ref over))
                        {
                            break;
                        }
                        else
                        {
                            if (over)
                                break;
                            else
                            { count++; }
                        }
                    }
                }
            } while (relogin);

            // ret comes from the error-code check alone. A reply whose key1 is not 200 ends paging
            // while ret stays true.
            return ret;
        }
        /// <summary>
        /// Appends the JSON text of each row in key3.aaData to one PublicVar list. yrz true selects
        /// FpInfoYrzList whatever dkgx is; otherwise dkgx chooses FpInfoDkList or FpInfoBdkList. An
        /// empty page sets over. The result is whether key1 is 200.
        /// </summary>
        private static Boolean AnlyzeGxcxResp(PublicVar PublicVar, string content,bool dkgx,bool yrz,ref bool over)
        {
            over = false;
                   JObject jsonjg = JObject.Parse(content);
                    String retstr = (jsonjg["key1"]).ToString();
                    if (retstr == "200")
                    {
                        // The cast expects key3.aaData to be an array whenever key1 is 200.
                        JArray jarrcontr = (JArray)jsonjg["key3"]["aaData"];

                        if (jarrcontr.Count() > 0)
                        {
                            if (!yrz)
                            {
                                if (dkgx)
                                {
                                    foreach (var item in jarrcontr)
                                    {

                                        PublicVar.FpInfoDkList.Add(item.ToString());
                                    }
                                }
                                else
                                {
                                    foreach (var item in jarrcontr)
                                    {

                                        PublicVar.FpInfoBdkList.Add(item.ToString());
                                    }
                                }
                            }
                            else
                            {
                                foreach (var item in jarrcontr)
                                {

                                    PublicVar.FpInfoYrzList.Add(item.ToString());
                                }
                            }

                        }
                        else over = true;
                    }
            // When key1 is not 200, nothing is added and over stays false, so the caller stops
            // through the false result instead.
            return (jsonjg["key1"]).ToString()=="200";
               
        }

        /// <summary>
        /// For each file in invfiles, the bracketed JSON array in content that holds that file's
        /// key is replaced by the file's gb2312 text. Files whose key is absent change nothing.
        /// </summary>
        private static string SpecialDataHandle(string content)
        {
            if (invfiles != null && invfiles.Length > 0)
            {
                //inv20311221.10000000000000000200.txt
                foreach (var item in invfiles)
                {
                    string filename=Path.GetFileName(item);
                    // The file name is split on dots, and its first two parts form the key. For
                    // a.b.txt the key is "a","b", with quotes and trailing comma, matching the
                    // opening of an array row.
                    string[] arr=filename.Split(new string[]{"."},StringSplitOptions.RemoveEmptyEntries);
                    string tym = string.Format("\"{0}\",\"{1}\",",arr[0],arr[1]);
                    if (content.Contains(tym))
                    {
                        // Only the first occurrence is used. The [ nearest before it and the ]
                        // nearest after it mark the span that gets replaced, brackets included.
                        int tymStart = content.IndexOf(tym);
                        int jsonIndexStart = content.LastIndexOf("[", tymStart);
                        int jsonIndexEnd = content.IndexOf("]", tymStart);
                        string str1 = content.Substring(0, jsonIndexStart);
                        string str2 = content.Substring(jsonIndexEnd + 1, content.Length - jsonIndexEnd-1);
                        content = str1 + File.ReadAllText(item,Encoding.GetEncoding("gb2312")) + str2;
                    }

                }

                return content;
            }
            else
                return content;
        }
        /// <summary>
        /// Shared reply classifier. Only 3, 6 and 7 are errors. Every other reply, including an
        /// unlisted bare number such as 5, is reported as success with the generic success text,
        /// and a plain integer still sets code.
        /// </summary>
        private static Boolean get_common_errCode(string content, ref int code, ref string errormsg)
        {
            Boolean ret = false;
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
                default:
                    errormsg = "成功";
                    ret = true;
                    break;
            }
            if (Regex.IsMatch(content, @"^(\-)?\d+$")) { code = Convert.ToInt16(content); }
            return ret;
        }
        /// <summary>
        /// Submits one deduction selection change. Same one-relogin pattern, with Fpdkgx log files.
        /// A relogin repeats the submission with the new token.
        /// </summary>
        public static Boolean UpdateInvoiceStatus(PublicVar PublicVar, string fpdm,string fphm,string kprq,string zt,string yxse, ref string errormsg)//发票抵扣勾选
        {
          
            bool relogined = false;
            while (true)
            {
                IntPtr utf8Reply = NativeFpdkApi.fpdkgxtj(Dqbm, Token, Cert, fpdm, fphm, kprq, zt, yxse);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "Fpdkgx.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "Fpdkgx.list", LineSpliter + reply);
               
                int code = 0;
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    errormsg = reply;
                    var jsonjg = JObject.Parse(reply);
                    return ((jsonjg["key1"]).ToString()) == "200";
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Mirror of QueryUpdatedInvoices for non-deductible selections. It has no fpzt filter,
        /// fills PublicVar.FpInfoBdkList, and logs to FpbdkGxcx files.
        /// </summary>
        public static Boolean QueryUpdatedNonDeductible(PublicVar PublicVar, DateTime datas, DateTime dataz, String gxzt, ref string errormsg, String fpdm = "", String fphm = "", String xfsbh = "", String fplx = "-1", String glzt = "-1")//发票不抵扣勾选查询
        {
            bool ret = false;
            bool relogin;
            bool relogined = false;
            do
            {
                relogin = false;
                PublicVar.FpInfoBdkList.Clear();
                int count = 0;
                int countper = 50;
                String qssj = datas.ToString("yyyy-MM-dd");
                String zzsj = dataz.ToString("yyyy-MM-dd");
                while (true)
                {
                    IntPtr utf8Reply = NativeFpdkApi.fpbdkgxcx(Dqbm, Token, Cert, count.ToString(), countper, fpdm, fphm, qssj, zzsj, xfsbh, gxzt, fplx, glzt, "-1", "-1");
                    IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                    string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                    string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                    int errCode = 0;
                    ret = get_common_errCode(reply, ref  errCode, ref errormsg);
                    // As in the deductible query, a first code 6 restarts the paging from page 0
                    // after a relogin.
                    if (!ret && errCode == 6 && !relogined) //重新登录后重查
                    {
                        LogionCommon(PublicVar);
                        relogin = relogined = true;
                        break;
                    }
                    int retry = 1;
                    while (!ret && errCode == 3 && retry < 5) // 短暂接口繁忙
                    {

                        System.Threading.Thread.Sleep(500);
                        utf8Reply = NativeFpdkApi.fpbdkgxcx(Dqbm, Token, Cert, count.ToString(), countper, fpdm, fphm, qssj, zzsj, xfsbh, gxzt, fplx, glzt, "-1", "-1");
                        ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                        encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                        reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                        ret = get_common_errCode(reply, ref  errCode, ref errormsg);
                        retry++;
                    }

                    File.WriteAllText(PublicVar.LogPath + "FpbdkGxcx.hb", reply);
                    File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "FpbdkGxcx.list", LineSpliter + reply);

                    if (!ret)
                    {
                        break;
                    }
                    else
                    {
                        bool over = false;
                        // dkgx false with yrz false routes the rows into FpInfoBdkList.
                        if (!AnlyzeGxcxResp(PublicVar, reply, false, false, ref over))
                        {
                            break;
                        }
                        else
                        {
                            if (over)
                                break;
                            else
                            { count++; }
                        }
                    }
                }
            } while (relogin);
            return ret;
        }
        /// <summary>
        /// Submits one non-deductible selection change, with Fpbdkgx log files and the same
        /// one-relogin pattern as UpdateInvoiceStatus.
        /// </summary>
        public static Boolean UpdateNonDeductibleStatus(PublicVar PublicVar, string fpdm,string fphm,string kprq,string zt,string yxse, ref string errormsg)//发票不抵扣勾选
        {
           
            bool relogined = false;
            while (true)
            {
                IntPtr utf8Reply = NativeFpdkApi.fpbdkgxtj(Dqbm, Token, Cert, fpdm, fphm, kprq, zt, yxse);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "Fpbdkgx.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "Fpbdkgx.list", LineSpliter + reply);
               
                int code = 0;
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    errormsg = reply;
                    var jsonjg = JObject.Parse(reply);
                    return ((jsonjg["key1"]).ToString()) == "200";
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Reads current-period statistics. Same one-relogin pattern, with Dqtjcx log files. On
        /// success errormsg holds the full reply.
        /// </summary>
        public static Boolean QueryCurrentStatistics(PublicVar PublicVar, ref string errormsg)
        {
           
            bool relogined = false;
            while (true)
            {
                IntPtr utf8Reply = NativeFpdkApi.dkgxtj_dq_cx(Dqbm, Token, Cert);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "Dqtjcx.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "Dqtjcx.list", LineSpliter + reply);
              
                int code = 0;
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    errormsg = reply;
                    var jsonjg = JObject.Parse(reply);
                    return ((jsonjg["key1"]).ToString()) == "200";
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Submits the current-period statistics request with DqSqtj log files. After a code 6
        /// relogin the native call runs a second time.
        /// </summary>
        public static Boolean SubmitCurrentStatistics(PublicVar PublicVar, ref string errormsg)
        {

            bool relogined = false;
            while (true)
            {
                IntPtr utf8Reply = NativeFpdkApi.dq_sqtj(Dqbm, Token, Cert);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "DqSqtj.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "DqSqtj.list", LineSpliter + reply);
               
                int code = 0;
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    errormsg = reply;
                    var jsonjg = JObject.Parse(reply);
                    return ((jsonjg["key1"]).ToString()) == "200";
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Reads the current-period result with DqCxtj log files and the same one-relogin pattern.
        /// errormsg carries the full reply on success.
        /// </summary>
        public static Boolean QueryCurrentDeclaration(PublicVar PublicVar, ref string errormsg)
        {
          
            bool relogined = false;
            while (true)
            {
                IntPtr utf8Reply = NativeFpdkApi.dq_cxtj(Dqbm, Token, Cert);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "DqCxtj.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "DqCxtj.list", LineSpliter + reply);
                
                int code = 0;
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    errormsg = reply;
                    var jsonjg = JObject.Parse(reply);
                    return ((jsonjg["key1"]).ToString()) == "200";
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Confirms the selections with the certificate password zskl. Replies are classified by
        /// get_qrqm_errCode, which knows more failure codes. Among those codes, only 6 leads to a
        /// relogin.
        /// </summary>
        public static Boolean ConfirmSignature(PublicVar PublicVar, string zskl, ref string errormsg)//支持发票勾选确认
        {
           
            bool relogined = false;
            while (true)
            {
                IntPtr utf8Reply = NativeFpdkApi.qrqm(Dqbm, Token, Cert, zskl);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "QrQm.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "QrQm.list", LineSpliter + reply);
                
                int code = 0;
                if (get_qrqm_errCode(reply, ref code, ref errormsg) == true)
                {
                    errormsg = reply;
                    var jsonjg = JObject.Parse(reply);
                    return ((jsonjg["key1"]).ToString()) == "200";
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Confirmation through the call without a device, classified by the shared mapper. finish
        /// tells the caller that a parseable reply came back, even when the confirmation itself was
        /// not accepted.
        /// </summary>
        public static Boolean QrQmCommon(PublicVar PublicVar, string zskl, ref bool finish, ref string errormsg)//支持发票勾选确认
        {
            finish = false;
           
            bool relogined = false;
            while (true)
            {
                IntPtr utf8Reply = NativeFpdkApi.qrqm_no_ukey(Dqbm, Token, Cert, zskl);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "QrQmCommon.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "QrQmCommon.list", LineSpliter + reply);
                
                int code = 0;
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    finish = true;
                    errormsg = reply;
                    var jsonjg = JObject.Parse(reply);
                    // Success requires key4 to be 1 and key3 to be anything but 0. Either check
                    // failing gives false while finish stays true.
                    return jsonjg["key4"].ToString() == "1" && jsonjg["key3"].ToString() != "0";
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Classifier for confirmation replies. -1, 1, 2, 3, 4, 6 and 7 carry fixed messages.
        /// Anything else counts as success, and plain integers set code.
        /// </summary>
        private static Boolean get_qrqm_errCode(string content, ref int code, ref string errormsg)
        {
            Boolean ret = false;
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
                    ret = true;
                    break;
            }
            if (Regex.IsMatch(content, @"^(\-)?\d+$")) { code = Convert.ToInt16(content); }
            return ret;
        }
        /// <summary>
        /// Resets the confirmation password with ResetQrpwd log files. On success errormsg is the
        /// key2 text of the reply, not the whole reply.
        /// </summary>
        public static Boolean ResetQrpwd(PublicVar PublicVar, ref string errormsg)
        {
          
            bool relogined = false;
            while (true)
            {
                IntPtr utf8Reply = NativeFpdkApi.czqrmm(Dqbm, Token, Cert);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "ResetQrpwd.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "ResetQrpwd.list", LineSpliter + reply);
              
                int code = 0;
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    var jsonjg = JObject.Parse(reply);
                    errormsg = (jsonjg["key2"]).ToString();
                    return ((jsonjg["key1"]).ToString()) == "200";
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
           
            return false;
        }
        /// <summary>
        /// Sets the confirmation password for the first time. On success errormsg is the reply's
        /// key2 text.
        /// </summary>
        public static Boolean InitQrpwd(PublicVar PublicVar, string mima,string question,string answer, ref string errormsg)
        {
         
            // The question and answer are converted to UTF-8 pointers once, before the loop, so a
            // relogin repeat reuses the same pointers.
            IntPtr questionUtf8 = NativeFpdkApi.AnsiToUtf8Charp(question);
            IntPtr answerUtf8 = NativeFpdkApi.AnsiToUtf8Charp(answer);

           
            bool relogined = false;
            while (true)
            {
                
                // The first two password arguments are empty, and mima fills the sixth and seventh
                // positions. ModifyQrpwd fills these positions differently.
                IntPtr utf8Reply = NativeFpdkApi.szqrmm(Dqbm, Token, Cert, "", "", mima, mima, questionUtf8, answerUtf8);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "InitQrpwd.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "InitQrpwd.list", LineSpliter + reply);
                
                int code = 0;
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    var jsonjg = JObject.Parse(reply);
                    errormsg = (jsonjg["key2"]).ToString();
                    return ((jsonjg["key1"]).ToString()) == "200";
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Changes the confirmation password using the old one. Conversion, log handling and
        /// relogin follow InitQrpwd, with ModifyQrpwd log files.
        /// </summary>
        public static Boolean ModifyQrpwd(PublicVar PublicVar, string oldmima, string mima, string question, string answer, ref string errormsg)
        {
           
            IntPtr questionUtf8 = NativeFpdkApi.AnsiToUtf8Charp(question);
            IntPtr answerUtf8 = NativeFpdkApi.AnsiToUtf8Charp(answer);


            bool relogined = false;
            while (true)
            {
                // Here oldmima and mima take the first two password positions, the sixth is empty
                // and mima goes in the seventh.
                IntPtr utf8Reply = NativeFpdkApi.szqrmm(Dqbm, Token, Cert, oldmima, mima, "", mima, questionUtf8, answerUtf8);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "ModifyQrpwd.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "ModifyQrpwd.list", LineSpliter + reply);
               
                int code = 0;
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    var jsonjg = JObject.Parse(reply);
                    errormsg = (jsonjg["key2"]).ToString();
                    return ((jsonjg["key1"]).ToString()) == "200";
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
            return false;

        }
        /// <summary>
        /// Reads statistics for the month tjyf with LsTjcx log files and the same one-relogin
        /// pattern. The full reply is returned through errormsg on success.
        /// </summary>
        public static Boolean QueryHistoryStatistics(PublicVar PublicVar, string tjyf,ref string errormsg)//统计信息查询 query statistics information
        {
            
            bool relogined = false;
            while (true)
            {
              
                IntPtr utf8Reply = NativeFpdkApi.dkgxtj_lssq_tjcx(Dqbm, Token, Cert, tjyf);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "LsTjcx.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "LsTjcx.list", LineSpliter + reply);
               
                int code = 0;
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    errormsg = reply;
                    var jsonjg = JObject.Parse(reply);
                    return ((jsonjg["key1"]).ToString()) == "200";
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Pages through the history invoice list for tjyf into PublicVar.FpInfoYrzList, 50 rows
        /// per page. Paging, code 3 retries and the single relogin work as in QueryUpdatedInvoices.
        /// </summary>
        public static Boolean QueryHistoryInvoiceList(PublicVar PublicVar, string tjyf,ref string errormsg,
           String fpdm = "",
   String fphm = "",
   String qrrzrq_q = "",
   String qrrzrq_z = "",
   String xfsbh = "",
   String fply = "0",
   String qt = "wq",
   String fplb = "01")
        {
            bool ret = false;
            bool relogin;
            bool relogined = false;
            do
            {
                relogin = false;
                LogHelper.WriteLine(PublicVar.G_Qysh + "开始获取进项数据");
                // Cleared on every pass, so a relogin restart from page 0 does not duplicate rows.
                PublicVar.FpInfoYrzList.Clear();
                int count = 0;
                int countper = 50;
                while (true)
                {
                    IntPtr utf8Reply = NativeFpdkApi.dkgxtj_lssq_fpqd_cx(Dqbm, Token, Cert, count.ToString(), countper, tjyf, fpdm, fphm, qrrzrq_q, qrrzrq_z, xfsbh, fply, qt, fplb,"-1");
                    IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                    string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                    string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                    int errCode = 0;
                    ret = get_common_errCode(reply, ref errCode, ref errormsg);

                    if (!ret && errCode == 6 && !relogined) //重新登录后重查
                    {
                        // Before the relogin, the tax number is registered again with tokenadmin,
                        // with an empty token and the DZSWJ user and password taken from
                        // PublicVar.
                        tokenadmin.add(PublicVar.G_Qysh, ref errormsg, "", PublicVar.DZSWJ_User, PublicVar.DZSWJ_Pwd);
                        LogionCommon(PublicVar);
                        relogin = relogined = true;
                        break;
                    }
                    int retry = 1;
                    while (!ret && errCode == 3 && retry < 5)   // 短暂接口繁忙
                    {
                     
                        System.Threading.Thread.Sleep(500);
                        utf8Reply = NativeFpdkApi.dkgxtj_lssq_fpqd_cx(Dqbm, Token, Cert, count.ToString(), countper, tjyf, fpdm, fphm, qrrzrq_q, qrrzrq_z, xfsbh, fply, qt, fplb,"-1");
                        ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                        encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                        reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                        ret = get_common_errCode(reply, ref errCode, ref errormsg);
                        retry++;
                    }
                    
                    // This query writes no .hb or .list files; only the start and end lines go to
                    // LogHelper.
                    if (!ret)
                    {
                        break;
                    }
                    else
                    {
                        bool over = false;
                        // yrz true sends the rows into FpInfoYrzList.
                        if (!AnlyzeGxcxResp(PublicVar, reply, true, true,ref over))
                        {
                            break;
                        }
                        else
                        {
                          
                            if (over)
                                break;
                            else
                            { count++; }
                        }
                    }
                }
            } while (relogin);
            LogHelper.WriteLine(PublicVar.G_Qysh+"获取进项数据完成");
            return ret;
        }
        /// <summary>
        /// Reads abnormal statistics for tjyf with LsYcTjcx log files and the same one-relogin
        /// pattern as the other statistics reads.
        /// </summary>
        public static Boolean QueryHistoryAbnormalStatistics(PublicVar PublicVar, string tjyf, ref string errormsg)//异常统计信息查询
        {

            bool relogined = false;
            while (true)
            {

                IntPtr utf8Reply = NativeFpdkApi.dkgxtj_lssq_yc_tjcx(Dqbm, Token, Cert, tjyf);
                IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                File.WriteAllText(PublicVar.LogPath + "LsYcTjcx.hb", reply);
                File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "LsYcTjcx.list", LineSpliter + reply);

                int code = 0;
                if (get_common_errCode(reply, ref code, ref errormsg) == true)
                {
                    errormsg = reply;
                    var jsonjg = JObject.Parse(reply);
                    return ((jsonjg["key1"]).ToString()) == "200";
                }
                else
                {
                    if (code != 6 || relogined)
                    {
                        break;
                    }
                    else
                    {
                        relogined = true;
                        LogionCommon(PublicVar);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Pages through the abnormal history list for tjyf. The rows go into the same
        /// FpInfoYrzList that QueryHistoryInvoiceList fills.
        /// </summary>
        public static Boolean QueryHistoryAbnormalInvoiceList(PublicVar PublicVar, string tjyf, ref string errormsg, 
            String fpdm = "",
   String fphm = "",
   String kprq_q = "",
   String kprq_z = "",
   String qt = "wq",
   String fplb = "01")
        {
            bool ret = false;
            bool relogin;
            bool relogined = false;
            do
            {
                relogin = false;
                // Unlike the other list queries, this one never clears its target list, so rows
                // are added after whatever FpInfoYrzList already holds, and a relogin restart can
                // add page 0 again.
                int count = 0;
                int countper = 50;
                while (true)
                {
                    IntPtr utf8Reply = NativeFpdkApi.dkgxtj_lssq_fpqd_yc_cx(Dqbm, Token, Cert, count.ToString(), countper, tjyf, fpdm, fphm, kprq_q, kprq_z,  qt, fplb,"-1");
                    IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                    string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                    string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                    int errCode = 0;
                    ret = get_common_errCode(reply, ref errCode, ref errormsg);

                    if (!ret && errCode == 6 && !relogined) //重新登录后重查
                    {

                        LogionCommon(PublicVar);
                        relogin = relogined = true;
                        break;
                    }
                    int retry = 1;
                    while (!ret && errCode == 3 && retry < 5)   // 短暂接口繁忙
                    {
                        System.Threading.Thread.Sleep(500);
                        utf8Reply = NativeFpdkApi.dkgxtj_lssq_fpqd_yc_cx(Dqbm, Token, Cert, count.ToString(), countper, tjyf, fpdm, fphm, kprq_q, kprq_z,   qt, fplb,"-1");
                        ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                        encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                        reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                        ret = get_common_errCode(reply, ref errCode, ref errormsg);
                        retry++;
                    }

                    // The snapshot and daily log go to LsYcQdcx files once per page, after any
                    // code 3 retries.
                    File.WriteAllText(PublicVar.LogPath + "LsYcQdcx.hb", reply);
                    File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "LsYcQdcx.list", LineSpliter + reply);

                    if (!ret)
                    {
                        break;
                    }
                    else
                    {
                        bool over = false;
                        if (!AnlyzeGxcxResp(PublicVar, reply, true, true, ref over))
                        {
                            break;
                        }
                        else
                        {
                            if (over)
                                break;
                            else
                            { count++; }
                        }
                    }
                }
            } while (relogin);


            return ret;
        }


        /// <summary>
        /// Pages through refund selection rows into PublicVar.TS_TsGxcxList. The native call
        /// carries an extra trailing 0; otherwise it works like QueryUpdatedInvoices.
        /// </summary>
        public static Boolean QueryRefundUpdates(PublicVar PublicVar, DateTime datas, DateTime dataz, String gxzt, ref string errormsg, String fpdm = "", String fphm = "", String xfsbh = "", String fplx = "-1", String glzt = "-1", String fpzt = "0")//退税勾选查询
        {
            bool ret = false;
            bool relogin;
            bool relogined = false;
            do
            {
                relogin = false;
                PublicVar.TS_TsGxcxList.Clear();
                int count = 0;
                int countper = 50;
                String qssj = datas.ToString("yyyy-MM-dd");
                String zzsj = dataz.ToString("yyyy-MM-dd");
                while (true)
                {
                    IntPtr utf8Reply = NativeFpdkApi.fptsgxcx(Dqbm, Token, Cert, count.ToString(), countper, fpdm, fphm, qssj, zzsj, xfsbh, gxzt, fplx, glzt, fpzt, "-1", "-1", 0);
                    IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                    string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                    string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                    int errCode = 0;
                    ret = get_common_errCode(reply, ref errCode, ref errormsg);

                    if (!ret && errCode == 6 && !relogined) //重新登录后重查
                    {

                        LogionCommon(PublicVar);
                        relogin = relogined = true;
                        break;
                    }
                    int retry = 1;
                    while (!ret && errCode == 3 && retry < 5) // 短暂接口繁忙
                    {

                        System.Threading.Thread.Sleep(500);
                        utf8Reply = NativeFpdkApi.fptsgxcx(Dqbm, Token, Cert, count.ToString(), countper, fpdm, fphm, qssj, zzsj, xfsbh, gxzt, fplx, glzt, fpzt, "-1", "-1", 0);
                        ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                        encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                        reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                        ret = get_common_errCode(reply, ref errCode, ref errormsg);
                        retry++;
                    }
                    // These are the same file names as in QueryUpdatedInvoices, so the .hb
                    // snapshot holds whichever of the two queries wrote last, and both append to
                    // one daily .list file.
                    File.WriteAllText(PublicVar.LogPath + "FpdkGxcx.hb", reply);
                    File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd") + "FpdkGxcx.list", LineSpliter + reply);

                    if (!ret)
                    {
                        break;
                    }
                    else
                    {
                        bool over = false;
                        // Datatype 0 reads key3.aaData into TS_TsGxcxList.
                        if (!AnlyzeTsGxcxResp(PublicVar, reply, 0, ref over))
                        {
                            break;
                        }
                        else
                        {
                            if (over)
                                break;
                            else
                            { count++; }
                        }
                    }
                }
            } while (relogin);
          
            return ret;
        }
        
        /// <summary>
        /// Refund version of AnlyzeGxcxResp. datatype picks both the JSON path and the target list.
        /// An empty page sets over, and the result is whether key1 is 200.
        /// </summary>
        private static Boolean AnlyzeTsGxcxResp(PublicVar PublicVar, string content, int datatype, ref bool over)
        {
            over = false;
                   JObject jsonjg = JObject.Parse(content);
                    String retstr = (jsonjg["key1"]).ToString();
                   
                    if (retstr == "200")
                    {
                        JArray jarrcontr = null;
                        List<string> templist = null;
                        // 0 reads key3 into TS_TsGxcxList, 1 reads key2 into TS_QrGxcxList, and 2
                        // reads key3 into TS_GxQdcxList. datatype must be one of these, because
                        // any other value leaves jarrcontr null and the Count call then throws.
                        switch (datatype)
                        {
                            case 0:
                                jarrcontr = (JArray)jsonjg["key3"]["aaData"];
                                templist = PublicVar.TS_TsGxcxList;
                                break;
                            case 1:
                                jarrcontr = (JArray)jsonjg["key2"]["aaData"];
                                templist = PublicVar.TS_QrGxcxList;
                                break;
                            case 2:
                                jarrcontr = (JArray)jsonjg["key3"]["aaData"];
                                templist = PublicVar.TS_GxQdcxList;

                                break;
                        }
                        if (jarrcontr.Count() > 0)
                        {
                            foreach (var item in jarrcontr)
                            {
                                templist.Add(item.ToString());
                            }

                        }
                        else over = true;
                    }
            return (jsonjg["key1"]).ToString()=="200";
               
        }

        /// <summary>
        /// Pages through the refund invoice list for tjyf into PublicVar.TS_GxQdcxList. Clearing,
        /// the single relogin with a tokenadmin re-registration, and the code 3 retries follow
        /// QueryHistoryInvoiceList.
        /// </summary>
        public static Boolean QueryRefundInvoiceList(PublicVar PublicVar, string tjyf,  ref string errormsg,
   String fpdm = "",
   String fphm = "",
  String qrrzrq_q = "",
   String qrrzrq_z = "",
  String xfsbh = "")//退税发票清单查询
        {
            bool ret = false;
            bool relogin;
            bool relogined = false;
            do
            {
                relogin = false;
                PublicVar.TS_GxQdcxList.Clear();
                int count = 0;
                int countper = 50;
                LogHelper.WriteLine(PublicVar.G_Qysh + "开始获取退税数据");
                while (true)
                {
                    IntPtr utf8Reply = NativeFpdkApi.tsgxtj_fpqd_cx(Dqbm, Token, Cert, count.ToString(), countper, fpdm, fphm, qrrzrq_q, qrrzrq_z, xfsbh, tjyf,"-1",0);
                    IntPtr ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                    string encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                    string reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                    int errCode = 0;
                    ret = get_common_errCode(reply, ref errCode, ref errormsg);

                    if (!ret && errCode == 6 && !relogined) //重新登录后重查
                    {
                        // As in the history list, the tax number is registered again with
                        // tokenadmin using the DZSWJ credentials before LogionCommon runs.
                        tokenadmin.add(PublicVar.G_Qysh, ref errormsg, "", PublicVar.DZSWJ_User, PublicVar.DZSWJ_Pwd);
                        LogionCommon(PublicVar);
                        relogin = relogined = true;
                        break;
                    }
                    int retry = 1;
                    while (!ret && errCode == 3 && retry < 5)   // 短暂接口繁忙
                    {
                     
                        System.Threading.Thread.Sleep(500);
                        utf8Reply = NativeFpdkApi.tsgxtj_fpqd_cx(Dqbm, Token, Cert, count.ToString(), countper, fpdm, fphm, qrrzrq_q, qrrzrq_z, xfsbh, tjyf,"-1",0);
                        ansiReply = NativeFpdkApi.Utf8ToAnsiCharp(utf8Reply);
                        encodedReply = Marshal.PtrToStringAnsi(ansiReply);
                        reply = HttpUtility.UrlDecode(encodedReply, System.Text.Encoding.Default);
                        ret = get_common_errCode(reply, ref errCode, ref errormsg);
                        retry++;
                    }
                    // Each page's reply goes to LogHelper instead of the .hb and .list files.
                    LogHelper.WriteLine("退税发票查询:"+reply);
                    if (!ret)
                    {
                        break;
                    }
                    else
                    {
                        bool over = false;
                        // Datatype 2 reads key3.aaData into TS_GxQdcxList, and an empty page ends
                        // paging.
                        if (!AnlyzeTsGxcxResp(PublicVar, reply, 2, ref over))
                        {
                            break;
                        }
                        else
                        {
                            if (over)
                                break;
                            else
                            { count++; }
                        }
                    }
                }
            } while (relogin);
            LogHelper.WriteLine(PublicVar.G_Qysh + "已获取退税数据");
            return ret;
        }
    }
}
