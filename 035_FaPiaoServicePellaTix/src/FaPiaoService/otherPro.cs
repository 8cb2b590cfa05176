using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Config;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using FaPiaoService.PellaTix.InternalInterface;
using FaPiaoService.PellaTix.StrategyFunction.FaPiao;
using Microsoft.Win32.TaskScheduler;
using Task = System.Threading.Tasks.Task;

namespace FaPiaoService
{
    public partial class otherPro
    {
        private static string LogFileName = "otherPro";

        public static bool test1399 = false;
        public static bool test_dali = false;
        private static JObject web_config_obj;
        private static string web_config_ = "";
        private static Object lock_web_config = new Object();
        private static JObject kxdqbm_config_obj;
        private static string kxdqbm_config_ = "";
        private static Object lock_kxdqbm_config = new Object();
        
        private static string yx_token_ = "";

        /// <summary>
        /// 启动
        /// </summary>
        public static void Start()
        {
            //关闭老的控件
            kill_nqf();
            //检查程序图标
            icon_check();
            //代理
            ProxyHelper.dl_init();
            //代理还可以用吗
            ProxyHelper.test_baidu();
            if (test_dali)
            {
                ProxyHelper.daili_use = true;
                LogHelper.Log(ProxyHelper.LogFileName_ip, "=====================================================================");
                LogHelper.Log(ProxyHelper.LogFileName_yw, "=====================================================================");
                LogHelper.Log(ProxyHelper.LogFileName, "=====================================================================");
                LogHelper.Log(ProxyHelper.LogFileName, "=====================================================================");
                ProxyHelper.AddHostProxy("tpass.hebei.chinatax.gov.cn:8443");
                ProxyHelper.AddHostProxy("etax.hebei.chinatax.gov.cn:8443");
                ProxyHelper.AddHostProxy("dppt.hebei.chinatax.gov.cn:8443");
            }
            
            //检查功能文件正确性
            function_check();
            LogHelper.Log(LogFileName, "function_check");

            //检查接口文件
            file_check();
            LogHelper.Log(LogFileName, "file_check");

            //jkk_up升级或启动（紧急）
            jkk_up_open();
            LogHelper.Log(LogFileName, "jkk_up_open");

            //StartCaiShui主程序的启动或升级
            StartProMain();
            LogHelper.Log(LogFileName, "StartProMain");

            server_main.del_server_main_temp();
            LogHelper.Log(LogFileName, "del_server_main_temp");

            //365浏览器的启动或升级
            _365WebBrowser_up();
            LogHelper.Log(LogFileName, "_365WebBrowser_up");


            if (upLoadInfo.dqbmConfig_province() == "test1399")
            {
                test1399 = true;
            }

            //修改配置文件
            timer_upload_web_config();

            //流程提醒启动
            if(!test1399)
                SslTcpClient.star();
            getFP.clear();
        }

        /// <summary>
        /// 重启
        /// </summary>
        private static void re_open()
        {
            string redll = System.AppDomain.CurrentDomain.BaseDirectory + "Reset_" + DateTime.Now.ToString("yyyyMMddHH") + ".txt";
            if (!System.IO.File.Exists(redll))
            {
                LogHelper.Log(LogFileName, "不存在" + redll);
                LogHelper.Log(LogFileName, "准备重启");
                File.WriteAllText(redll, "");
                if (System.IO.File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "Reset.exe"))
                {
                    LogHelper.Log(LogFileName, "Reset.exe存在");
                    ProcessHelper.RunAsync(System.AppDomain.CurrentDomain.BaseDirectory + "Reset.exe", "");
                }
                else
                {
                    LogHelper.Log(LogFileName, "Reset.exe不存在=>" + System.AppDomain.CurrentDomain.BaseDirectory + "Reset.exe");
                }
                Environment.Exit(0);
            }
            else
            {
                LogHelper.Log(LogFileName, "存在" + redll);
                LogHelper.Log(LogFileName, "不重复重启");
            }
        }

        /// <summary>
        /// 卸载
        /// </summary>
        public static void uninstall()
        {
            string filepath = System.AppDomain.CurrentDomain.BaseDirectory + "uninsts.exe";
            if (File.Exists(filepath))
                ProcessHelper.RunAsync(filepath, " /S arg=quiet", true);
            else
            {
                filepath = System.AppDomain.CurrentDomain.BaseDirectory + "UninstallSoldeRioServer.exe";
                if (File.Exists(filepath))
                    ProcessHelper.RunAsync(filepath, "", true);
            }
        }

        /// <summary>
        /// 关闭老的控件
        /// </summary>
        public static void kill_nqf()
        {
            ProcessHelper.Kill("nqfdlb");
            ProcessHelper.Kill("nqfbrowser");
        }

        /// <summary>
        /// 检查程序图标
        /// </summary>
        public static void icon_check()
        {
            string toasticonbas64 = "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAYAAACp8Z5+AAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAABDSURBVBhXY/gPBBMP//g/7dgPEPM/Q9Lqr2AGCLjO/vyfwXzy5/+qXZ/AAjp9n/4z/P33///1l3/+p639+v/br3//AVSVNw0GadIkAAAAAElFTkSuQmCC";
            if (!File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "\\YCS.ico"))
            {
                File.WriteAllBytes(System.AppDomain.CurrentDomain.BaseDirectory + "\\YCS.ico", Convert.FromBase64String(toasticonbas64));
            }
            if (!File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "\\YCSHD.ico"))
            {
                File.WriteAllBytes(System.AppDomain.CurrentDomain.BaseDirectory + "\\YCSHD.ico", Convert.FromBase64String(toasticonbas64));
            }
        }

        public static void file_check()
        {
            try
            {
                string f_1 = System.AppDomain.CurrentDomain.BaseDirectory + "Upgrade\\Log";
                if (!Directory.Exists(f_1)) { Directory.CreateDirectory(f_1); }
            }
            catch
            {
            }
            Task.Factory.StartNew(() =>
            {
                try
                {
                    string baseurl = "https://download.vendor.example/rjxz/app365/YCSFW/filecheck";

                    string msg = "";
                    if (net_check.need_up(ref msg))
                    {
                        LogHelper.Log("net_error", ".net环境需要升级");
                        baseurl = "http://www.vendor.example:80/rjxz/app365/YCSFW/filecheck";
                    }
                    upLoadInfo.upload_base_info(msg);

                    //公参限制
                    if (upLoadInfo.dqbmConfig_province() == "hebei")
                    {
                        //XP系统不更新
                        if (!ConfigAdmin.systemisXP())
                        {
                            LogHelper.Log("file_check", "开启环境检测");
                            string file_dir = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\filecheck";
                            string runpath = file_dir + "\\365YCStool.exe";

                            if (!Directory.Exists(file_dir)) Directory.CreateDirectory(file_dir);

                            //图形化工具正在运行，等待10分钟
                            for (int j = 0; j < 600; j++)
                            {
                                if (!ProcessHelper.AppExists("365YCStool"))
                                {
                                    break;
                                }
                                Thread.Sleep(1000);
                            }

                            if (!ProcessHelper.AppExists("365YCStool"))
                            {
                                //下载'filecheck.txt'
                                string filecheck = "";
                                for (int j = 0; j < 3; j++)
                                {
                                    DateTime down_htxx_time = DateTime.Now;
                                    HttpWebRequest request = null;
                                    HttpWebResponse res = null;
                                    try
                                    {
                                        LogHelper.Log("file_check", baseurl + "/filecheck.txt");
                                        if (filecheck == "" && HttpBase.use_gs_ip)
                                        {
                                            try
                                            {
                                                HttpWebResponse_cul t = Https.http_cul_htxx(baseurl + "/filecheck.txt");
                                                if (t.success)
                                                {
                                                    if (t.body != null)
                                                        filecheck = t.body;
                                                }
                                                else
                                                {
                                                    filecheck = "";
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                LogHelper.Log("file_check", "Exception cul=>" + e.ToString());
                                                filecheck = "";
                                            }
                                        }
                                        if (filecheck == "")
                                        {
                                            try
                                            {
                                                request = HttpWebRequestExtension.Create(baseurl + "/filecheck.txt");
                                                request.Method = "GET";
                                                res = request.GetResponseSwitch_qdpt() as HttpWebResponse;
                                                filecheck = res.GetResponseString();
                                                upLoadInfo.upload_htxx(baseurl + "/filecheck.txt", down_htxx_time, true, "", DateTime.Now, "200", "", filecheck);
                                            }
                                            catch (Exception e)
                                            {
                                                LogHelper.Log("file_check", "Exception net=>" + e.ToString());
                                                filecheck = "";
                                            }
                                        }
                                        //网络请求成功
                                        if (filecheck.StartsWith("["))
                                        {
                                            break;
                                        }
                                        filecheck = "";
                                    }
                                    catch (Exception e)
                                    {
                                        LogHelper.Log("file_check", "Exception=>" + e.ToString());
                                        upLoadInfo.upload_htxx(baseurl + "/filecheck.txt", down_htxx_time, false, e.ToString(), DateTime.Now, "500", "", "");
                                    }
                                    finally
                                    {
                                        if (request != null)
                                            request.Abort();
                                        if (res != null)
                                            res.Close();
                                    }
                                }
                                //验证文件
                                if (!string.IsNullOrEmpty(filecheck))
                                {
                                    JToken list_j = JToken.Parse(filecheck);
                                    foreach (JToken j in (from p in list_j select p))
                                    {
                                        string file_path = file_dir + "\\" + j["file"].ToString();
                                        if (!IsInsideDirectory(file_dir, file_path))
                                        {
                                            LogHelper.Log("file_check", "文件路径不在目录内=>" + file_path);
                                            continue;
                                        }
                                        file_path.not_ReadOnly();
                                        if (!File.Exists(file_path) || MD5Helper.ComputeFileHashHex(file_path).ToUpper() != j["md5"].ToString().ToUpper())
                                        {
                                            //重试次数
                                            for (int i_3 = 0; i_3 < 3; i_3++)
                                            {
                                                string newpath = System.AppDomain.CurrentDomain.BaseDirectory + Guid.NewGuid().ToString() + "\\";
                                                if (!Directory.Exists(newpath)) Directory.CreateDirectory(newpath);
                                                DateTime down_htxx_time = DateTime.Now;
                                                HttpWebRequest request = null;
                                                HttpWebResponse res = null;
                                                try
                                                {
                                                    string download_url = baseurl + "/" + j["downfile"].ToString();
                                                    //下载新文件
                                                    string down_file_path = "";
                                                    if (down_file_path == "" && HttpBase.use_gs_ip)
                                                    {
                                                        try
                                                        {
                                                            LogHelper.Log("file_check", "cul " + download_url);
                                                            string downPr_key = "";
                                                            if (Https.download(download_url, false, null, "", null, newpath.TrimEnd('\\'), ref downPr_key, ""))
                                                            {
                                                                HttpLoads hl = new HttpLoads();
                                                                do
                                                                {
                                                                    Https.gerPrgs(downPr_key, ref hl);
                                                                } while (hl.downloadprgs < 1);
                                                                down_file_path = hl.filepath;
                                                                LogHelper.Log("file_check", "down_file_path cul" + down_file_path);
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            LogHelper.Log("file_check", "Exception cul=>" + e.ToString());
                                                            down_file_path = "";
                                                        }
                                                    }
                                                    if (down_file_path == "")
                                                    {
                                                        try
                                                        {
                                                            LogHelper.Log("file_check", "net " + download_url);
                                                            request = WebRequest.Create(download_url) as HttpWebRequest;
                                                            request.Method = "GET";
                                                            res = request.GetResponse() as HttpWebResponse;
                                                            down_file_path = res.download(newpath);
                                                            double d = res.getprogress();
                                                            while (d < 1)
                                                            {
                                                                Thread.Sleep(500);
                                                                d = res.getprogress();
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            LogHelper.Log("file_check", "Exception cul=>" + e.ToString());
                                                            down_file_path = "";
                                                        }
                                                    }
                                                    upLoadInfo.upload_htxx(baseurl + "/" + j["downfile"].ToString(), down_htxx_time, File.Exists(down_file_path), "", DateTime.Now, "", "", "file");
                                                    //验证
                                                    LogHelper.Log("file_check", "down_file_path " + down_file_path);
                                                    if (File.Exists(down_file_path))
                                                    {
                                                        if (MD5Helper.ComputeFileHashHex(down_file_path).ToUpper() == j["md5"].ToString().ToUpper())
                                                        {
                                                            //上一个实例在运行则等待5分钟继续
                                                            if (ProcessHelper.AppExists("365YCStool"))
                                                                Thread.Sleep(5 * 60 * 1000);

                                                            if (!ProcessHelper.AppExists("365YCStool"))
                                                            {
                                                                down_file_path.not_ReadOnly();
                                                                file_path.not_ReadOnly();
                                                                File.Copy(down_file_path, file_path, true);
                                                                LogHelper.Log("file_check", "文件替换完成=>" + file_path);
                                                                File.Delete(down_file_path);
                                                            }
                                                            else
                                                            {
                                                                LogHelper.Log("file_check", "文件替换失败，365YCStool正在运行=>" + file_path);
                                                                return;
                                                            }
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            LogHelper.Log("file_check", "下载的文件MD5校验不通过=>" + down_file_path);
                                                        }

                                                    }
                                                }
                                                finally
                                                {
                                                    Directory.Delete(newpath, true);
                                                    if (request != null)
                                                        request.Abort();
                                                    if (res != null)
                                                        res.Close();
                                                }
                                            }
                                        }
                                    }
                                }
                                if (File.Exists(runpath))
                                {
                                    //关闭主程序，等待别的脚本关闭，否则会影响别的脚本使用
                                    ProcessHelper.Kill("365yuncaishui");

                                    ProcessHelper.RunAsync(runpath);
                                    LogHelper.Log("file_check", "365YCStool 已启动");
                                }
                                else
                                    LogHelper.Log("file_check", "365YCStool 文件不存在");
                            }
                            else
                            {
                                LogHelper.Log("file_check", "365YCStool 正在运行");
                            }
                        }
                    }

                }
                catch (Exception e)
                {
                    LogHelper.Log("file_check", "Exception end=>" + e.ToString());
                }
            });
        }

        private static bool IsInsideDirectory(string baseDir, string path)
        {
            try
            {
                string basePath = Path.GetFullPath(baseDir).TrimEnd('\\', '/') + "\\";
                string fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 读取服务器配置，返回JObject格式
        /// </summary>
        /// <returns></returns>
        public static JObject web_config()
        {
            lock (lock_web_config)
            {
                if (web_config_ != "") return web_config_obj;
                string url = upLoadInfo.dqbmConfig("urlbase_config") + "/config241104.txt";
                String config_str = "{\"up\":\"0\",\"using_qd_fwq\":\"true\",\"using_rs_fwq\":\"true\",\"13\":{\"APP_login\":\"365\",\"APP_Login_51\":\"https://jsyy.vendor.example/jzkp-project-overbooking\",\"APP_Login_365\":\"https://api2.vendor.example\"},\"23\":{\"APP_login\":\"365\",\"APP_Login_51\":\"https://jsyyhlj.vendor.example/jzkp-project-overbooking\",\"APP_Login_365\":\"https://api2.vendor.example\"},\"32\":{\"APP_login\":\"365\",\"APP_Login_51\":\"https://jsyy.vendor.example/jzkp-3200\",\"APP_Login_365\":\"https://api2.vendor.example\"},\"11\":{\"APP_login\":\"local_factorAccountLogin\",\"APP_Login_365\":\"https://api2.vendor.example\"},\"1399\":{\"huakuai\":\"1\",\"APP_login\":\"local_factorAccountLogin\",\"APP_Login_365\":\"https://api2.vendor.example\"},\"12\":{\"APP_login\":\"local_accountLogin\",\"APP_Login_365\":\"https://api2.vendor.example\"},\"hebei\":{\"urlbase_rs\":\"https://pt.vendor.example/jszt/rschannel/api/rs\",\"urlbase_sd\":\"https://pt.vendor.example/jszt/sdchannel/api/sd\"},\"heilongjiang\":{\"urlbase_rs\":\"https://pt.vendor.example/jszt/rschannel/api/rs\",\"urlbase_sd\":\"https://pt.vendor.example/jszt/sdchannel/api/sd\"}}";
                if (!HttpBase.Net4_5() || HttpBase.use_gs_ip)
                {
                    HttpWebResponse_cul t = Https.http_cul_htxx(url);
                    if (t.success)
                    {
                        if (t.body != null && t.body.StartsWith("{\""))
                            web_config_ = t.body;
                        else
                            web_config_ = config_str;
                    }
                    else
                    {
                        LogHelper.Log(LogFileName, "cul报错了，使用本地");
                        web_config_ = config_str;
                    }
                }
                else
                {
                    DateTime down_htxx_time = DateTime.Now;
                    HttpWebRequest request = null;
                    HttpWebResponse res = null;
                    try
                    {
                        request = HttpWebRequestExtension.Create(url);
                        request.Method = "GET";

                        res = request.GetResponseSwitch() as HttpWebResponse;
                        String data_html = res.GetResponseString();
                        upLoadInfo.upload_htxx(url, down_htxx_time, true, "", DateTime.Now, "200", "", data_html);
                        if (data_html != "" && data_html.StartsWith("{\""))
                        {
                            web_config_ = data_html;
                        }
                        else
                            web_config_ = config_str;
                    }
                    catch (Exception e)
                    {
                        LogHelper.Log(LogFileName, "Exception=>" + e.ToString());
                        LogHelper.Log(LogFileName, "报错了，使用本地");
                        upLoadInfo.upload_htxx(url, down_htxx_time, false, e.ToString(), DateTime.Now, "500", "", "");
                        web_config_ = config_str;
                    }
                    finally
                    {
                        if (request != null)
                            request.Abort();
                        if (res != null)
                            res.Close();
                    }
                }
                if (test1399)
                    web_config_ = config_str;
                if (System.IO.File.Exists("F:\\1\\upload\\config\\config241104.txt"))
                    web_config_ = System.IO.File.ReadAllText("F:\\1\\upload\\config\\config241104.txt");
                web_config_obj = JObject.Parse(web_config_);
            }
            return web_config_obj;
        }

        /// <summary>
        /// 读取服务器配置，返回JObject格式
        /// </summary>
        /// <returns></returns>
        public static JObject kxdqbm_config()
        {
            lock (lock_kxdqbm_config)
            {
                if (kxdqbm_config_ != "") return kxdqbm_config_obj;
                string url = upLoadInfo.dqbmConfig("urlbase_config") + "/kxdqbm.txt";
                string config_str = "{\"50\":{\"dqmc\":\"重庆市\",\"dqbm\":\"chongqing\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.chongqing.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.chongqing.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"51\":{\"dqmc\":\"四川省\",\"dqbm\":\"sichuan\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.sichuan.chinatax.gov.cn\",\"etax_old_host\":\"etax.sichuan.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"52\":{\"dqmc\":\"贵州省\",\"dqbm\":\"guizhou\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.guizhou.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.guizhou.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"53\":{\"dqmc\":\"云南省\",\"dqbm\":\"yunnan\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.yunnan.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.yunnan.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"54\":{\"dqmc\":\"西藏自治区\",\"dqbm\":\"xizang\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.xizang.chinatax.gov.cn:5100\",\"etax_old_host\":\"etax.xizang.chinatax.gov.cn\",\"ds\":\"0\"},"
                    + "\"32\":{\"dqmc\":\"江苏省\",\"dqbm\":\"jiangsu\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.jiangsu.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.jiangsu.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"31\":{\"dqmc\":\"上海市\",\"dqbm\":\"shanghai\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.shanghai.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.shanghai.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"23\":{\"dqmc\":\"黑龙江省\",\"dqbm\":\"heilongjiang\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.heilongjiang.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.heilongjiang.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"2102\":{\"dqmc\":\"大连市\",\"dqbm\":\"dalian\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.dalian.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.dalian.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"22\":{\"dqmc\":\"吉林省\",\"dqbm\":\"jilin\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.jilin.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.jilin.chinatax.gov.cn\",\"ds\":\"0\"},"
                    + "\"44\":{\"dqmc\":\"广东省\",\"dqbm\":\"guangdong\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.guangdong.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.guangdong.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"45\":{\"dqmc\":\"广西壮族自治区\",\"dqbm\":\"guangxi\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.guangxi.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.guangxi.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"46\":{\"dqmc\":\"海南省\",\"dqbm\":\"hainan\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.hainan.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.hainan.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"4403\":{\"dqmc\":\"深圳市\",\"dqbm\":\"shenzhen\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.shenzhen.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.shenzhen.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"61\":{\"dqmc\":\"陕西省\",\"dqbm\":\"shaanxi\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.shaanxi.chinatax.gov.cn\",\"etax_old_host\":\"etax.shaanxi.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"63\":{\"dqmc\":\"青海省\",\"dqbm\":\"qinghai\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.qinghai.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.qinghai.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"62\":{\"dqmc\":\"甘肃省\",\"dqbm\":\"gansu\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.gansu.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.gansu.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"41\":{\"dqmc\":\"河南省\",\"dqbm\":\"henan\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.henan.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.henan.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"65\":{\"dqmc\":\"新疆维吾尔自治区\",\"dqbm\":\"xinjiang\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.xinjiang.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.xinjiang.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"42\":{\"dqmc\":\"湖北省\",\"dqbm\":\"hubei\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.hubei.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.hubei.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"64\":{\"dqmc\":\"宁夏回族自治区\",\"dqbm\":\"ningxia\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.ningxia.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.ningxia.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"43\":{\"dqmc\":\"湖南省\",\"dqbm\":\"hunan\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.hunan.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.hunan.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"21\":{\"dqmc\":\"辽宁省\",\"dqbm\":\"liaoning\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.liaoning.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.liaoning.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"3502\":{\"dqmc\":\"厦门市\",\"dqbm\":\"xiamen\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.xiamen.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.xiamen.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"15\":{\"dqmc\":\"内蒙古自治区\",\"dqbm\":\"neimenggu\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.neimenggu.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.neimenggu.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"36\":{\"dqmc\":\"江西省\",\"dqbm\":\"jiangxi\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.jiangxi.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.jiangxi.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"14\":{\"dqmc\":\"山西省\",\"dqbm\":\"shanxi\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.shanxi.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.shanxi.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"35\":{\"dqmc\":\"福建省\",\"dqbm\":\"fujian\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.fujian.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.fujian.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"3302\":{\"dqmc\":\"宁波市\",\"dqbm\":\"ningbo\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.ningbo.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.ningbo.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"13\":{\"dqmc\":\"河北省\",\"dqbm\":\"hebei\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.hebei.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.hebei.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"34\":{\"dqmc\":\"安徽省\",\"dqbm\":\"anhui\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.anhui.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.anhui.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"12\":{\"dqmc\":\"天津市\",\"dqbm\":\"tianjin\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.tianjin.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.tianjin.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"33\":{\"dqmc\":\"浙江省\",\"dqbm\":\"zhejiang\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.zhejiang.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.zhejiang.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"11\":{\"dqmc\":\"北京市\",\"dqbm\":\"beijing\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.beijing.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.beijing.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"37\":{\"dqmc\":\"山东省\",\"dqbm\":\"shandong\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.shandong.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.shandong.chinatax.gov.cn\",\"ds\":\"1\"},"
                    + "\"3702\":{\"dqmc\":\"青岛市\",\"dqbm\":\"qingdao\",\"etax_client_id\":\"<ETAX_CLIENT_ID>\",\"sbxx_client_id\":\"<SBXX_CLIENT_ID>\",\"dppt_client_id\":\"<DPPT_CLIENT_ID>\",\"znhd_client_id\":\"<ZNHD_CLIENT_ID>\",\"etax_host\":\"etax.qingdao.chinatax.gov.cn:8443\",\"etax_old_host\":\"etax.qingdao.chinatax.gov.cn\",\"ds\":\"1\"}}";
                if (!HttpBase.Net4_5() || HttpBase.use_gs_ip)
                {
                    HttpWebResponse_cul t = Https.http_cul_htxx(url);
                    if (t.success)
                    {
                        if (t.body != null && t.body.StartsWith("{\""))
                            kxdqbm_config_ = t.body;
                        else
                            kxdqbm_config_ = config_str;
                    }
                    else
                    {
                        LogHelper.Log(LogFileName, "cul报错了，使用本地");
                        kxdqbm_config_ = config_str;
                    }
                }
                else
                {
                    DateTime down_htxx_time = DateTime.Now;
                    HttpWebRequest request = null;
                    HttpWebResponse res = null;
                    try
                    {
                        request = HttpWebRequestExtension.Create(url);
                        request.Method = "GET";

                        res = request.GetResponseSwitch() as HttpWebResponse;
                        String data_html = res.GetResponseString();
                        upLoadInfo.upload_htxx(url, down_htxx_time, true, "", DateTime.Now, "200", "", data_html);
                        if (data_html != "" && data_html.StartsWith("{\""))
                        {
                            kxdqbm_config_ = data_html;
                        }
                        else
                            kxdqbm_config_ = config_str;
                    }
                    catch (Exception e)
                    {
                        LogHelper.Log(LogFileName, "Exception=>" + e.ToString());
                        LogHelper.Log(LogFileName, "报错了，使用本地");
                        upLoadInfo.upload_htxx(url, down_htxx_time, false, e.ToString(), DateTime.Now, "500", "", "");
                        kxdqbm_config_ = config_str;
                    }
                    finally
                    {
                        if (request != null)
                            request.Abort();
                        if (res != null)
                            res.Close();
                    }
                }
                if (test1399)
                    kxdqbm_config_ = config_str;
                kxdqbm_config_obj = JObject.Parse(kxdqbm_config_);
            }
            return kxdqbm_config_obj;
        }


        /// <summary>
        /// 修改配置文件
        /// </summary>
        public static void timer_upload_web_config()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    LogHelper.Log(LogFileName, "timer_upload_web_config");
                    ProxyHelper.daili_use = (Https.http_cul_htxx_config(upLoadInfo.dqbmConfig("urlbase_config") + "/dl.txt") == "2") || test_dali;
                    yx_token();
                    kxdqbm_config();
                    string m = "";
                    upLoadInfo.setToken(out m,upLoadInfo.urlbase_cookie);
                    web_config();
                    int i = 0;
                    int j = 0;
                    int x = 0;
                    while (true)
                    {
                        Thread.Sleep(10 * 60 * 1000);
                        try
                        {
                        i++;
                        j++;
                        x++;
                        web_config_ = "";
                        web_config();
                        Https.clear_ip();
                        upLoadInfo.upload_model_ctrl();
                        dqbm_save();
                        if (i == 144) { i = 0; }
                        if (j == 6)
                        {
                            j = 0;
                            upLoadInfo.open_close();
                        }
                        if (x % 6 == 0)
                        {
                            Browser.aout_login_ = "";
                        }
                        JObject web_j = otherPro.web_config();
                        bool web_up = web_j["up"] != null && web_j["up"].ToString() == "1";
                        if (x == 144 | web_up)
                        {
                            RuiShuGateway.clear_rs_allurls();
                            x = 0;
                            try
                            {
                                string filepath = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\filecheck\\Log\\once_" + DateTime.Now.ToString("yyyyMMdd") + "4.log";
                                if (System.IO.File.Exists(filepath)) System.IO.File.Delete(filepath);


                            }
                            catch
                            {
                            }
                            file_check();
                        }
                        }
                        catch (Exception e)
                        {
                            LogHelper.Log(LogFileName, "Exception=>" + e.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, "Exception=>" + e.ToString());
                }
            });
        }

        public static string yx_token()
        {
            if (yx_token_ != "") return yx_token_;
            string outdata = ",123,";
            string url = upLoadInfo.dqbmConfig("urlbase_config") + "/yxtoken.txt";
            if (!HttpBase.Net4_5() || HttpBase.use_gs_ip)
            {
                HttpWebResponse_cul t = Https.http_cul_htxx(url);
                if (t.success)
                {
                    outdata = t.body;
                    LogHelper.Log(LogFileName, "outdata=>" + outdata);
                    if (outdata != null && outdata.StartsWith(","))
                    {
                        yx_token_ = outdata;
                    }
                    else
                        yx_token_ = ",123,";

                }
                else
                {
                    LogHelper.Log(LogFileName, "cul报错了，使用本地");
                    yx_token_ = outdata;
                }
            }
            else
            {
                DateTime down_htxx_time = DateTime.Now;
                HttpWebRequest request = null;
                HttpWebResponse res = null;
                try
                {
                    request = HttpWebRequestExtension.Create(url);
                    request.Method = "GET";
                    res = request.GetResponseSwitch_qdpt() as HttpWebResponse;
                    String data_html = res.GetResponseString();

                    upLoadInfo.upload_htxx(url, down_htxx_time, true, "", DateTime.Now, "200", "", data_html);
                    LogHelper.Log(LogFileName, "outdata=>" + data_html);
                    if (data_html != "" && data_html.StartsWith(","))
                    {
                        yx_token_ = data_html;
                    }
                    else
                        yx_token_ = ",123,";
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, "Exception=>" + e.ToString());
                    upLoadInfo.upload_htxx(url, down_htxx_time, false, e.ToString(), DateTime.Now, "500", "", "");
                    yx_token_ = ",123,";
                }
                finally
                {
                    if (request != null)
                        request.Abort();
                    if (res != null)
                        res.Close();
                }
            }
            return yx_token_;
        }

        public static void dqbm_huancun(string dqbm)
        {
            try
            {
                if (!dqbm_close)
                {
                    if (main_dqbms == null)
                        main_dqbms = new List<main_dqbm>();
                    var m = (from p in main_dqbms where p.dqbm == dqbm select p).ToList();
                    if (m.Count > 0)
                        m[0].cont = m[0].cont + 1;
                    else
                    {
                        main_dqbms.Add(new main_dqbm { dqbm = dqbm, cont = 1 });
                    }
                }
            }
            catch
            {

            }
        }


        public static void dqbm_save()
        {
            try
            {
                if (!dqbm_close)
                {
                    if (main_dqbms != null)
                    {
                        string filepath = System.AppDomain.CurrentDomain.BaseDirectory + "dqbm_main";
                        File.WriteAllText(filepath, JsonConvert.SerializeObject(main_dqbms));
                    }
                }
            }
            catch
            {

            }
        }

        static bool dqbm_close = false;
        static List<main_dqbm> main_dqbms = null;
        public static string dqbm_main()
        {
            string filepath = System.AppDomain.CurrentDomain.BaseDirectory + "dqbm_main";
            try
            {
                if (main_dqbms == null)
                {
                    if (File.Exists(filepath))
                    {
                        main_dqbms = JsonConvert.DeserializeObject<List<main_dqbm>>(File.ReadAllText(filepath));
                    }
                    else
                        main_dqbms = new List<main_dqbm>();
                }
                if (main_dqbms != null && main_dqbms.Count > 0)
                {
                    main_dqbm mdm = (from p in main_dqbms orderby p.cont descending select p).ToList()[0];
                    if (mdm.cont > 50)
                        dqbm_close = true;
                    return mdm.dqbm;

                }
                else
                    return "13";
            }
            catch { return "";}
        }

        class main_dqbm
        {
            public string dqbm = "";
            public int cont = 0;
        }


        public static void _365WebBrowserQT_huan_cun()
        {
            try
            {
                string once_Browser = System.AppDomain.CurrentDomain.BaseDirectory + "plugQT\\365WebBrowserQT\\once_Browser_QT";
                DateTime once_DateTime = DateTime.Now.AddDays(-3);
                if (File.Exists(once_Browser))
                {
                    try
                    {
                        once_DateTime = DateTime.Parse(File.ReadAllText(once_Browser));
                    }
                    catch (Exception e)
                    {
                        LogHelper.Log(LogFileName, e.ToString());
                        File.Delete(once_Browser);
                    }
                }
                string runpath = System.AppDomain.CurrentDomain.BaseDirectory + "plugQT\\365WebBrowserQT";
                if (!File.Exists(runpath + "\\365WebBrowserQT.exe") || !File.Exists(runpath + "\\Version.txt"))
                {
                    if (File.Exists(runpath + "\\libcef.dll"))
                        File.Delete(runpath + "\\libcef.dll");
                }
                string clearpath = runpath + "\\LocalStorage\\Common\\";
                //允许清理的地区
                string[] list_clear = new string[] { dqbm_main() };
                //网站升级清理
                if (once_DateTime.AddDays(1) < DateTime.Now && DateTime.Now.Hour > 6)
                {
                    File.WriteAllText(once_Browser, DateTime.Now.ToString("yyyy-MM-dd"));
                    if (System.IO.Directory.Exists(runpath + "\\LocalStorage\\Common"))
                        System.IO.Directory.Delete(runpath + "\\LocalStorage\\Common", true);
                    //网站启动
                    string jj = @"{""id"":""2"",""jslist"":[],""exe"":""QT"",""dqbm"":""1000"",""url"":""about:blank"",""open"":true,""setting"":{""titletext"":"""",""offset_y"":""0"",""offset_x"":""0"",""formtext"":"""",""cpname"":""""},""cookie"":[]}";
                    jj = Convert.ToBase64String(Encoding.UTF8.GetBytes(jj));
                    ProcessHelper.RunAsync(runpath + "\\365WebBrowserQT.exe", jj);
                    return;
                }
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
        }
        public static void _365WebBrowser_huan_cun()
        {
            try
            {
                string once_Browser = System.AppDomain.CurrentDomain.BaseDirectory + "plug\\365WebBrowser\\once_Browser";
                DateTime once_DateTime = DateTime.Now.AddDays(-3);
                if (File.Exists(once_Browser))
                {
                    try
                    {
                        once_DateTime = DateTime.Parse(File.ReadAllText(once_Browser));
                    }
                    catch (Exception e)
                    {
                        LogHelper.Log(LogFileName, e.ToString());
                        File.Delete(once_Browser);
                    }
                }
                string runpath = System.AppDomain.CurrentDomain.BaseDirectory + "plug\\365WebBrowser";
                if (!File.Exists(runpath + "\\365WebBrowser.exe") || !File.Exists(runpath + "\\Version.txt"))
                {
                    if (File.Exists(runpath + "\\libcef.dll"))
                        File.Delete(runpath + "\\libcef.dll");
                }
                string clearpath = "";
                
                //网站升级清理
                if (once_DateTime.AddDays(1) < DateTime.Now && DateTime.Now.Hour > 3)
                {
                    if (File.Exists(runpath + "\\365WebBrowser.exe") && File.Exists(runpath + "\\Version.txt"))
                    {
                        //清缓存
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                List<string> list_kxdqbm = new List<string>();
                                string cefcatch = runpath + "\\cefcatch\\";
                                DirectoryInfo root = new DirectoryInfo(cefcatch + "kx");
                                var files = root.GetDirectories().OrderByDescending(p => p.CreationTime).ToArray();
                                foreach (var f in files)
                                {
                                    if (f.Name.Contains("_"))
                                    {
                                        string[] s = f.Name.Split('_');
                                        string fy = s[1];
                                        if (fy == "51" && !list_kxdqbm.Contains(fy))
                                        {
                                            copyDirectory(f.FullName, cefcatch + "51temp");
                                            list_kxdqbm.Add(fy);
                                        }
                                    }
                                }
                                string[] ll = new string[] { "51temp", "nuonuotemp" };
                                foreach(var l in ll)
                                {
                                    if (Directory.Exists(cefcatch + l + "\\Cache"))
                                        Directory.Delete(cefcatch + l + "\\Cache", true);
                                    if (File.Exists(cefcatch + l + "\\000003.log"))
                                        File.Delete(cefcatch + l + "\\000003.log");
                                }
                            }
                            catch
                            {

                            }
                        });

                        //清理刷新信息
                        File.WriteAllText(once_Browser, DateTime.Now.ToString("yyyy-MM-dd"));
                        return;
                    }
                }

            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
        }

        public static void _365WebBrowser_up()
        {
            try
            {
                //清理存储空间
                _365WebBrowserQT_huan_cun();
                _365WebBrowser_huan_cun();
                string runpath = System.AppDomain.CurrentDomain.BaseDirectory + "plug\\365WebBrowser";
                string downpath = System.AppDomain.CurrentDomain.BaseDirectory + "plug\\365WebBrowser\\download";


                try
                {
                    //启动文件存在
                    if (File.Exists(runpath + "\\365WebBrowser.exe"))
                    {
                        //有更新文件
                        if (Directory.Exists(downpath))
                        {
                            //等待运行结束
                            for (int i = 0; i < 3; i++)
                            {
                                if (ProcessHelper.AppExists("365WebBrowser"))
                                {
                                    ProcessHelper.Kill("365WebBrowser");
                                    Thread.Sleep(500);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            if (!ProcessHelper.AppExists("365WebBrowser"))
                            {
                                //复制并删除
                                copyDirectory(downpath, runpath);
                                Directory.Delete(downpath, true);
                            }
                        }

                        string filepath = System.AppDomain.CurrentDomain.BaseDirectory + "Log\\once_Browser_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
                        if (!File.Exists(filepath))
                        {
                        }
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, e.ToString());
                }
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
        }

        public static void run_fpdkWeb(bool rset = false)
        {
            try
            {
                string runpath = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\rs";
                string downpath = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\rs\\download";
                try
                {
                    //强制重启
                    if (rset)
                    {
                        ProcessHelper.Kill("fpdkWeb");
                        Thread.Sleep(100);
                        ProcessHelper.RunAsync(runpath + "\\fpdkWeb.exe", "");
                        return;
                    }
                    //有更新文件
                    if (File.Exists(downpath + "\\fpdkWeb.exe"))
                    {
                        if (ProcessHelper.AppExists("fpdkWeb"))
                        {
                            ProcessHelper.Kill("fpdkWeb");
                            Thread.Sleep(1000);
                        }
                        copyDirectory(downpath, runpath);
                        Directory.Delete(downpath, true);
                        Thread.Sleep(1000);
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, e.ToString());
                }
                if (File.Exists(runpath + "\\fpdkWeb.exe"))
                {
                    if (!ProcessHelper.AppExists("fpdkWeb"))
                        ProcessHelper.RunAsync(runpath + "\\fpdkWeb.exe", "");
                }
                Thread.Sleep(1000);
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
        }

        private static void run_fpdkWebZF()
        {
            try
            {
                string runpath = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\rszf";
                string downpath = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\rszf\\download";
                try
                {
                    //有更新文件
                    if (File.Exists(downpath + "\\fpdkWebZF.exe"))
                    {
                        if (ProcessHelper.AppExists("fpdkWebZF"))
                        {
                            ProcessHelper.Kill("fpdkWebZF");
                            Thread.Sleep(1000);
                        }
                        copyDirectory(downpath, runpath);
                        Directory.Delete(downpath, true);
                        Thread.Sleep(1000);
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, e.ToString());
                }
                if (File.Exists(runpath + "\\fpdkWebZF.exe"))
                {
                    if (!ProcessHelper.AppExists("fpdkWebZF"))
                        ProcessHelper.RunAsync(runpath + "\\fpdkWebZF.exe", "");
                }
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
        }

        /// <summary>
        /// 检查功能文件正确性
        /// </summary>
        private static void function_check()
        {
            bool need_reopen = false;
            try
            {
                string software = "Software\\\\Alritec\\\\AlritecService";
                string functionPath = RegEditHelper.ReadValue(Registry.LocalMachine, software, "functionPath");
                if (!Directory.Exists(functionPath + "FUNCTION"))
                {
                    RegEditHelper.WriteValue(Registry.LocalMachine, software, "functionPath", System.AppDomain.CurrentDomain.BaseDirectory);
                }
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
            //服务路径
            try
            {
                string service = "SYSTEM\\CurrentControlSet\\Services\\SoldeRioService";
                if (RegEditHelper.KeyExist(Registry.LocalMachine, service))
                {
                    string imagePath = RegEditHelper.ReadValue(Registry.LocalMachine, service, "ImagePath");
                    string exePath = System.AppDomain.CurrentDomain.BaseDirectory + "SoldeRioService.exe";
                    if (File.Exists(exePath))
                    {
                        exePath = "\"" + exePath + "\"";
                        if (imagePath != exePath)
                        {
                            RegEditHelper.WriteValue(Registry.LocalMachine, service, "ImagePath", exePath);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
            //加密问题
            try
            {
                if (!ConfigAdmin.systemisXP())
                {
                    string fips = "System\\CurrentControlSet\\Control\\Lsa\\FIPSAlgorithmPolicy";
                    if (RegEditHelper.KeyExist(Registry.LocalMachine, fips))
                    {
                        string enabled = RegEditHelper.ReadValue(Registry.LocalMachine, fips, "Enabled");
                        if (enabled == "1")
                        {
                            RegEditHelper.WriteValue(Registry.LocalMachine, fips, "Enabled", 0);
                            LogHelper.Log(LogFileName, "已修改加密问题=》" + fips);
                            need_reopen = true;
                        }
                    }
                }
                else
                {
                    string lsa = "System\\CurrentControlSet\\Control\\Lsa";
                    if (RegEditHelper.KeyExist(Registry.LocalMachine, lsa))
                    {
                        string policy = RegEditHelper.ReadValue(Registry.LocalMachine, lsa, "fipsalgorithmpolicy");
                        if (policy == "1")
                        {
                            RegEditHelper.WriteValue(Registry.LocalMachine, lsa, "fipsalgorithmpolicy", 0);
                            LogHelper.Log(LogFileName, "已修改加密问题=》" + lsa);
                            need_reopen = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
            //CMD禁用问题
            try
            {
                string system = "Software\\Policies\\Microsoft\\Windows\\System";
                if (RegEditHelper.KeyExist(Registry.CurrentUser, system))
                {
                    string disableCmd = RegEditHelper.ReadValue(Registry.CurrentUser, system, "DisableCMD");
                    if (disableCmd == "1")
                    {
                        RegEditHelper.WriteValue(Registry.CurrentUser, system, "DisableCMD", 0);
                        LogHelper.Log(LogFileName, "已修改CMD禁用问题=》" + system);
                        need_reopen = true;
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
            if (need_reopen)
                re_open();
            try
            {
                string name = "EditDomain";
                ProcessHelper.Kill(name);
                LogHelper.Log(LogFileName, "已关闭=》" + name);
                if (File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + name + ".exe"))
                    ProcessHelper.RunAsync(System.AppDomain.CurrentDomain.BaseDirectory + name + ".exe", "");
                LogHelper.Log(LogFileName, "已启动=》" + name);
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
        }

public static bool server_main_state(ref string msg)
{
    if (is_xiufu)
    {
        switch (state_)
        {
            case 0: msg = "server_main修复中，请稍等"; break;
            case 1: return true;
            case 2: msg = "修复完成，端口占用，需要重启电脑生效"; break;
            case 3: msg = "修复完成，需要重启电脑生效"; break;
            case 41: msg = "修复失败，node安装失败"; break;
            case 42: msg = "修复失败，Windows补丁安装失败"; break;
            case 43: msg = "server_main不支持XP系统"; break;
        }
        return false;
    }
    return true;
}

static bool is_xiufu = false;
static int state_ = 000;
private static void server_main_help()
{
    string state = server_main.ini("state", "0");
    state_ = Int32.Parse(state);
    if (state == "0")
    {
        if (!ConfigAdmin.systemisXP())
        {
            string runpath = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\server_main\\server_main.exe";
            if (File.Exists(runpath))
            {
                ProcessHelper.RunAsync(runpath, null, true);
                Thread.Sleep(3000);
                if (ProcessHelper.AppExists("server_main"))
                {
                    //success
                    if (server_main.server_mainisAlive())
                        state_ = 1;
                    else state_ = 2;
                }
                else
                {
                    //run server_main_help
                    is_xiufu = true;
                    if (File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "server_main_help.exe"))
                    {
                        ProcessHelper.RunSync(System.AppDomain.CurrentDomain.BaseDirectory + "server_main_help.exe", null, true);
                        if (File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "server_main_help.txt"))
                        {
                            string jg = File.ReadAllText(System.AppDomain.CurrentDomain.BaseDirectory + "server_main_help.txt");
                            if (jg != "")
                            {
                                var jj = JObject.Parse(jg);
                                state_ = Int32.Parse(jj["code"].ToString());
                                LogHelper.Log(LogFileName, jj["msg"].ToString());
                            }
                        }
                    }
                    is_xiufu = false;
                }
            }
        }
        else state_ = 43;

        if (!server_main.ini_write("state", state_))
            LogHelper.Log(LogFileName, "ini_write失败");
    }
}

/// <summary>
/// 启动StartProMain
/// </summary>
private static void StartProMain()
{
    try
    {
        string outdata = "";
        //"proSerMain 启动
        string runpath = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\proSerMain";
        string downpath = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\proSerMain" + "_Download";

        //"proSerKeep 启动
        string runpath2 = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\proSerKeep";
        string downpath2 = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\proSerKeep" + "_Download";

        string ver_1 = "1.0";
        string ver_2 = "1.0";
        if (File.Exists(runpath + "\\ver.ini"))
            ver_1 = File.ReadAllText(runpath + "\\ver.ini");
        if (File.Exists(downpath + "\\ver.ini"))
            ver_2 = File.ReadAllText(downpath + "\\ver.ini");
        if (Double.Parse(ver_2) > Double.Parse(ver_1))
        {
            LogHelper.Log(LogFileName, "升级proSerMain_down_ver" + ver_2);
            //关闭watch
            if (ProcessHelper.AppExists("proSerKeep"))
                HTTPHelper.NamedPipeRequest("{\"func\":\"watch\",\"data\":\"0\"}", out outdata, pre: "pro_keep");
            LogHelper.Log(LogFileName, "proSerMain关闭看守=>" + outdata);

            ProcessHelper.Kill("proSerMain");
            //等待3s
            Thread.Sleep(3 * 1000);
            List<string> files_1 = new List<string>() {
                "proSerMain.exe",
                "proSerMainfunc.dll",
                "Newtonsoft.Json.dll",
                "ver.ini"
            };
            CopyFile(downpath, runpath, files_1);


            if (ProcessHelper.AppExists("proSerKeep"))
                HTTPHelper.NamedPipeRequest("{\"func\":\"watch\",\"data\":\"1\"}", out outdata, pre: "pro_keep");
            LogHelper.Log(LogFileName, "proSerMain启动=>" + outdata);
        }
        string ver_1_2 = "1.0";
        string ver_2_2 = "1.0";
        if (File.Exists(runpath2 + "\\ver.ini"))
            ver_1_2 = File.ReadAllText(runpath2 + "\\ver.ini").TrimEnd('\n').TrimEnd('\r');
        if (File.Exists(downpath2 + "\\ver.ini"))
            ver_2_2 = File.ReadAllText(downpath2 + "\\ver.ini").TrimEnd('\n').TrimEnd('\r');
        if (Double.Parse(ver_2_2) > Double.Parse(ver_1_2))
        {
            LogHelper.Log(LogFileName, "升级proSerKeep_down_ver" + ver_2_2);
            //关闭watch
            if (ProcessHelper.AppExists("proSerMain"))
                HTTPHelper.NamedPipeRequest("{\"func\":\"watch\",\"data\":\"0\"}", out outdata, pre: "pro_main");
            LogHelper.Log(LogFileName, "proSerKeep关闭看守=>" + outdata);

            ProcessHelper.Kill("proSerKeep");
            //等待3s
            Thread.Sleep(3 * 1000);
            List<string> files_2 = new List<string>() {
                "proSerKeep.exe",
                "proSerKeepfunc.dll",
                "Newtonsoft.Json.dll",
                "ver.ini"
            };
            CopyFile(downpath2, runpath2, files_2);

            if (ProcessHelper.AppExists("proSerMain"))
                HTTPHelper.NamedPipeRequest("{\"func\":\"watch\",\"data\":\"1\"}", out outdata, pre: "pro_main");
            LogHelper.Log(LogFileName, "proSerKeep启动=>" + outdata);
        }

        set_openrun("proSerMain", runpath + "\\proSerMain.exe");
        set_openrun("proSerKeep", runpath2 + "\\proSerKeep.exe");
        renwujihua_del(runpath + "\\proSerMain.exe");
        renwujihua_del_admin();
    }
    catch (Exception e)
    {
        LogHelper.Log(LogFileName, e.ToString());
    }
}


private static void StartSoldeRioAssistant()
{
    try
    {
        string downpath = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\SoldeRioAssistant_Download\\";
        if (!Directory.Exists(downpath)) Directory.CreateDirectory(downpath);
        string runpath = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\SoldeRioAssistant\\";
        if (!Directory.Exists(runpath)) Directory.CreateDirectory(runpath);

        ProcessHelper.Kill("SoldeRioAssistant");
        Thread.Sleep(500);
        if (ProcessHelper.AppExists("SoldeRioAssistant"))
            ProcessHelper.Kill("SoldeRioAssistant");

        copyDirectory(downpath, runpath);

        string exepath = runpath + "SoldeRioAssistant.exe";
        if (File.Exists(exepath))
            ProcessHelper.RunAsync(exepath);

    }
    catch (Exception)
    {
    }
}
/// <summary>
/// 任务计划删除
/// </summary>
public static void renwujihua_del(string path)
{
    try
    {
        LogHelper.Log(LogFileName, "任务计划");
        using (TaskService ts = new TaskService())
        using (Microsoft.Win32.TaskScheduler.Task t = ts.GetTask("365YCS"))
        {
        if (t != null)
        {
            if (t.Enabled == true)
            {
                t.Enabled = false;
            }
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(300000);
                try
                {
                    var list = Process.GetProcessesByName("proSerMain").ToList();

                    if (list.Count > 1)
                    {
                        ProcessHelper.Kill("proSerMain");
                        ProcessHelper.Kill("proSerKeep");
                        ProcessHelper.Kill("365WebBrowserQT");
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, e.ToString());
                }
            });

        }
        }
    }
    catch (Exception e)
    {
        LogHelper.Log(LogFileName, "任务计划异常" + e.ToString());
    }
}
/// <summary>
/// 任务计划删除2
/// </summary>
public static void renwujihua_del_admin()
{
    try
    {
        LogHelper.Log(LogFileName, "任务计划");
        using (TaskService ts = new TaskService())
        using (Microsoft.Win32.TaskScheduler.Task t = ts.GetTask("365YCSadmin"))
        {
        if (t != null)
        {
            if (t.Enabled == true)
            {
                t.Enabled = false;
                Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(5 * 60 * 1000);
                    try
                    {
                        var list = Process.GetProcessesByName("proSerMain").ToList();

                        if (list.Count > 0)
                        {
                            ProcessHelper.Kill("proSerMain");
                            ProcessHelper.Kill("proSerKeep");
                            ProcessHelper.Kill("365WebBrowserQT");
                        }
                    }
                    catch (Exception e)
                    {
                        LogHelper.Log(LogFileName, e.ToString());
                    }
                });
            }

        }
        }
    }
    catch (Exception e)
    {
        LogHelper.Log(LogFileName, "任务计划异常" + e.ToString());
    }
}
/// <summary>
/// 任务计划开启
/// </summary>
public static void renwujihua2(string path)
{
    try
    {
        LogHelper.Log(LogFileName, "任务计划2");
        using (TaskService ts = new TaskService())
        using (Microsoft.Win32.TaskScheduler.Task t = ts.GetTask("365YCS2"))
        {
        if (t == null)
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(600000);
                try
                {
                    var list = Process.GetProcessesByName("proSerMain").ToList();

                    if (list.Count == 0)
                    {
                        TaskSchedulerHelper.add_rw("365YCS2", path);
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, e.ToString());
                }
            });
        }
        }
    }
    catch (Exception e)
    {
        LogHelper.Log(LogFileName, "任务计划异常" + e.ToString());
    }
}
/// <summary>
/// 任务计划开启
/// </summary>
public static void renwujihua_admin(string path)
{
    try
    {
        LogHelper.Log(LogFileName, "任务计划admin");
        using (TaskService ts = new TaskService())
        using (Microsoft.Win32.TaskScheduler.Task t = ts.GetTask("365YCSadmin"))
        {
        if (t == null)
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(600000);
                try
                {
                    var list = Process.GetProcessesByName("proSerMain").ToList();

                    if (list.Count == 0)
                    {
                        TaskSchedulerHelper.add_rw("365YCSadmin", path);
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, e.ToString());
                }
            });
        }
        }
    }
    catch (Exception e)
    {
        LogHelper.Log(LogFileName, "任务计划异常" + e.ToString());
    }
}
/// <summary>
/// 系统文件夹
/// </summary>
public static string architecture = Environment.Is64BitOperatingSystem ? "SOFTWARE\\WOW6432Node\\" : "SOFTWARE\\";
/// <summary>
/// 设置开机启动
/// </summary>
/// <param name="name"></param>
/// <param name="value"></param>
private static void set_openrun(string name, string value)
{
    string software64 = architecture + "Microsoft\\Windows\\CurrentVersion\\Run";
    LogHelper.Log(LogFileName, "set_openrun" + value);
    if (File.Exists(value))
    {
        LogHelper.Log(LogFileName, "ValueExist");
        if (!RegEditHelper.ValueExist(Microsoft.Win32.Registry.LocalMachine, software64, name))
        {
            LogHelper.Log(LogFileName, "WriteValue1");
            RegEditHelper.WriteValue(Registry.LocalMachine, software64, name, value);
        }
        string readvalue = RegEditHelper.ReadValue(Registry.LocalMachine, software64, name);
        LogHelper.Log(LogFileName, "ReadValue=>" + readvalue);
        if (readvalue != value)
        {
            LogHelper.Log(LogFileName, "WriteValue2");
            RegEditHelper.WriteValue(Registry.LocalMachine, software64, name, value);
        }

    }
}

private static void CopyFile(string sPath, string dPath, List<string> filenames)
{
    try
    {
        if (!Directory.Exists(dPath))
            Directory.CreateDirectory(dPath);
        foreach (var s in filenames)
        {
            if (File.Exists(sPath + "\\" + s))
                File.Copy(sPath + "\\" + s, dPath + "\\" + s, true);
        }
    }
    catch (Exception e)
    {
        LogHelper.Log(LogFileName, e.ToString());
    }
}

/// <summary>
/// 复制文件夹 支持子文件夹
/// </summary>
/// <param name="sPath"></param>
/// <param name="dPath"></param>
private static bool copyDirectory(string sPath, string dPath)
{
    string[] directories = Directory.GetDirectories(sPath);
    if (!Directory.Exists(dPath))
    {
        Directory.CreateDirectory(dPath);
    }
    DirectoryInfo sdir = new DirectoryInfo(sPath);
    DirectoryInfo[] fileinfo1 = sdir.GetDirectories();   //源文件
    if (!CopyFile(sdir, dPath))
        return false;
    //搜索当前文件夹，如果还有就递归，把整个文件夹里面所有目录和文件拷贝完
    if (fileinfo1.Length != 0)
    {
        foreach (DirectoryInfo file1 in fileinfo1)
        {
            var file_3 = file1.FullName; //源文件名
                                         //源文件夹路径（当前文件名）
            string file31 = file_3.Replace(sPath, dPath);//目的文件名
                                                         //目的文件夹路径（源文件名替换成目的文件夹）
            if (!Directory.Exists(file31))
            {
                Directory.CreateDirectory(file31);
            }
            if (!CopyFile(file1, file31))
                return false;
            //源文件路径--源文件夹路径--目的文件夹路径--继续递归拷贝
            if (!copyDirectory(file_3, file31))
                return false;
        }
    }
    return true;
}
//截取文件名复制
private static bool CopyFile(DirectoryInfo path, string desPath)
{
    var path1 = path.FullName;//源目录
    FileInfo[] files1 = path.GetFiles();
    foreach (FileInfo file_1 in files1)
    {
        //files是文件所有了FileInfo
        var path2 = file_1.FullName;//源文件名字
        string path22 = path2.Replace(path1, desPath);//替换替
        try
        {
            path2.not_ReadOnly();
            path22.not_ReadOnly();

            file_1.CopyTo(path22, true);
        }
        catch
        {
            return false;
        }
    }
    return true;
}


/// <summary>
/// 读取INI文件
/// </summary>
/// <param name="Key"></param>
/// <param name="Name"></param>
/// <returns></returns>
public static string ini(string key, string name, string defule)
{
    try
    {
        string fileinipath = System.AppDomain.CurrentDomain.BaseDirectory + "config.ini";
        if (System.IO.File.Exists(fileinipath))
        {
            IniFile fileini = new IniFile(fileinipath);
            return fileini.ReadString(key, name, defule);
        }
    }
    catch (Exception e)
    {
        LogHelper.Log(LogFileName, e.ToString());
    }
    return defule;
}




public static HttpWebRequest daili_http(HttpWebRequest req)
{
    return ProxyHelper.daili_http(req);
}

/// <summary>
/// 设置url
/// </summary>
/// <param name="req"></param>
/// <returns></returns>
public static bool daili_set_url(HttpWebRequest req)
{
    return ProxyHelper.daili_set_url(req);
}

/// <summary>
/// 如果是403的url则删除
/// </summary>
/// <param name="req"></param>
public static bool del_403url(HttpWebRequest req)
{
    return ProxyHelper.del_403url(req);
}
}
}
