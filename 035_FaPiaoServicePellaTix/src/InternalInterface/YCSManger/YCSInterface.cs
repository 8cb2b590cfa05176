using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Compress;
using FaPiaoService.PellaTix.ExternalInterface.HeBei;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;
using FaPiaoService.PellaTix.InternalInterface.QDPT;
using FaPiaoService.PellaTix.InternalInterface.YqdzGS;
using FaPiaoService.PellaTix.StrategyFunction.FaPiao;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace FaPiaoService.PellaTix.InternalInterface.YCSManger
{
    class YCSInterface
    {
        #region 字段声明

        static string LogFileName = "YCSInterface";

        static string sbjt_tool_ = "";

        static string sbjt_ = "";

        #endregion

        #region 相对于软件部署路径的URL

        const string YCSURL = "http://www1.cloud.example/gateway2";

        #endregion

        /// <summary>
        /// 各服务调用接口。无须返回前缀调用，使用func作为调用抬头
        /// </summary>
        /// <param name="reqStr">请求json字符，具体参看服务接口说明书</param>
        /// <param name="respStr">从服务返回的Response节点json内容。</param>
        /// <param name="errMsg">如果返回非0，则此为错误消息，如果返回0，则表示服务业务处理成功失败，对应的失败说明。</param>
        /// <returns>状态码</returns>
        public static string Invoke(string reqStr, out string respStr, out string errMsg)
        {
            respStr = "";
            errMsg = "";
            try
            {
                JObject ReqStr = (JObject)JObject.Parse(reqStr);

                if (ReqStr["func"] == null || string.IsNullOrWhiteSpace(ReqStr["func"].ToString()))
                {
                    respStr = "";
                    errMsg = "方法名不能为空!";
                    return "99";
                }
                if (ReqStr["params"] == null)
                {
                    respStr = "";
                    errMsg = "参数不能为空!";
                    return "99";
                }
                string strFunc = ReqStr["func"].ToString();
                string reData;

                switch (strFunc)
                {
                    case "computer_info":
                        reData = GetComperInfo(JsonConvert.SerializeObject(ReqStr["params"]), out respStr, out errMsg);
                        break;
                    case "browser_screenshot":
                        reData = GetbBrowserScreenshot(JsonConvert.SerializeObject(ReqStr["params"]), out respStr, out errMsg);
                        break;
                    case "ycsid":
                        reData = ycsid(JsonConvert.SerializeObject(ReqStr["params"]), out respStr, out errMsg);
                        break;
                    default:
                        respStr = "";
                        errMsg = "不存在的方法名：" + strFunc;
                        reData = "99";
                        break;
                }
                return reData;
            }
            catch (Exception ex)
            {
                return "5000";
            }
        }

        public static string ycsid()
        {
            try
            {
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "ycsid"))
                {
                    string key = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "ycsid");
                    key = Encoding.UTF8.GetString(Convert.FromBase64String(key));
                    return key;
                }
                return "";
            }
            catch
            {
            }
            return "";

        }

        public static string ycsid(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            try
            {
                JObject Job = (JObject)JObject.Parse(reqStr);
                string userid = Job["userid"].ToString();
                if (!string.IsNullOrEmpty(userid))
                {
                    File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "ycsid", Convert.ToBase64String(Encoding.UTF8.GetBytes(userid)));
                    return "10000";
                }
                else
                {
                    errMsg = "id为空";
                    return "40000";
                }
            }
            catch
            {
                errMsg = "参数错误";
                return "49000";
            }
        }

        #region 获取计算机硬件信息

        /// <summary>
        /// 获取计算机硬件信息
        /// </summary>
        /// <param name="reqStr"></param>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static string GetComperInfo(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";

            try
            {
                JObject Job = (JObject)JObject.Parse(reqStr);

                string ComputerInfoJson = ComputerInfoClass.GetComputerInfo(Job["userid"].ToString());

                if (!string.IsNullOrEmpty(ComputerInfoJson))
                {
                    string rData = "";
                    if (upLoadInfo.httpToken(out errMsg, "/user/info/add", "POST", ComputerInfoJson, out rData, true, upLoadInfo.urlbase_cookie))
                    {
                        if (string.IsNullOrEmpty(rData))
                        {
                            errMsg = "网络发送数据失败";
                            return "40000";
                        }
                        else
                        {
                            errMsg = rData == "1" ? "成功" : "后台数据发送失败";
                            return rData == "1" ? "10000" : "40000";
                        }
                    }
                }
                else
                {
                    errMsg = "获取电脑信息失败";
                }

                return "50000";
            }
            catch
            {
                errMsg = "参数错误";
                return "50000";
            }
        }

        #endregion

        #region 浏览器截图

        /// <summary>
        /// 定时执行js
        /// </summary>
        /// <param name="js"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string timing(string js, int t = 3)
        {
            var number = "_" + DateTime.Now.ToString("ffff");
            var zy = "//alert('timing');\r\nvar tover" + number + ";\r\nwindow.t_once" + number +
                     " = true;\r\nwindow.zdy" + number + "=function () {" + js + "};\r\nwindow.t_over" + number +
                     "=function () {\r\n\twindow.clearInterval(tover" + number + ");\r\n\t//alert('timing_inner');\r\n\tif (window.t_once" + number +
                     ") {\r\n\t\twindow.t_once" + number + " = false;\r\n        window.zdy" + number + "();\r\n\t}\r\n};\r\ntover" + number +
                     " = setInterval('window.t_over" + number + "()', " + t + "000);";
            return zy;
        }

        /// <summary>
        /// 等待url到达执行js
        /// </summary>
        /// <param name="url"></param>
        /// <param name="js"></param>
        /// <returns></returns>
        public static string url_js(string url, string js)
        {
            var number = "_" + DateTime.Now.ToString("ffff");
            var zy = "var urltover;\r\n" +
                "window.url_once" + number + "=true;\r\n" +
                "function urlover" + number + "() {\r\n" +
                "\t//alert(window.location.href);\r\n" +
                "\tif (window.location.href.indexOf('" + url + "') != -1) {\r\n" +
                "\t\twindow.clearInterval(urltover" + number + ");\r\n" +
                "if(window.url_once" + number + "){window.url_once" + number + "=false;" + js + "}\r\n" +
                "\t}\r\n" +
                "}\r\n" +
                "urltover" + number + " = setInterval('urlover" + number + "()', 1000);";
            return zy;
        }


        private static string sbjt_tool
        {
            get
            {
                if (sbjt_tool_ == "")
                    sbjt_tool_ =
                        Encoding.UTF8.GetString(
                        Convert.FromBase64String(
                            Https.http_cul_htxx_config(upLoadInfo.dqbmConfig("urlbase_config") + "/sbjt/sbjt_tool.txt")));
                return sbjt_tool_;
            }
        }
        private static string sbjt
        {
            get
            {
                if (sbjt_ == "")
                    sbjt_ = Https.http_cul_htxx_config(upLoadInfo.dqbmConfig("urlbase_config") + "/sbjt/sbjt.txt");
                return Encoding.UTF8.GetString(Convert.FromBase64String(sbjt_));
            }
        }
        private static bool IsInsideFolder(string folder, string file)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(file).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        private static Newtonsoft.Json.Linq.JObject js_list(string url)
        {
            Newtonsoft.Json.Linq.JToken token = Newtonsoft.Json.Linq.JToken.Parse(sbjt);

            foreach (JObject row in token)
            {
                if (url.Contains(row["url"].ToString()))
                    return row;
            }
            return null;

        }
        /// <summary>
        ///     浏览器截图(新版)
        /// </summary>
        /// <param name="reqStr">{"qysh":"000000000000000000","sbny":"2022-09","picList":[{"url":"https://etax.hebei.chinatax.gov.cn/cas/login","FileName":"1"}]}</param>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static string GetbBrowserScreenshot(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            try
            {
                JObject Job = JObject.Parse(reqStr);
                ScreenshotWorker worker = new ScreenshotWorker { Job = Job, JArr = (JArray)Job["picList"] };
                Task.Factory.StartNew(worker.RunCapture);
                return "10000";
            }
            catch
            {
                errMsg = "其他错误";
                return "90000";
            }
        }
        public static string GetbBrowserScreenshot_old(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            try
            {
                JObject Job = (JObject)JObject.Parse(reqStr);
                JArray JArr = JArray.Parse(Job["picList"].ToString());
                Task.Factory.StartNew((() =>
                {
                    try
                    {
                        #region 安装并更新浏览器

                        var sss = new FaPiaoService.PellaTix.StrategyFunction.FaPiao.Browser();
                        progress da = new progress("0");
                        Browser.install(sss, ref da);

                        Browser.browser browser = new Browser.browser();
                        if (browser.IsNeedUpdata1())
                        {
                            Browser.upver();
                        }
                        #endregion
                        Browser.KillProInstall();

                        string sj = AppDomain.CurrentDomain.BaseDirectory + "plug\\365WebBrowser\\BrowserServer.exe";

                        if (Process.GetProcessesByName("BrowserServer").ToList().Count == 0)
                        {
                            // 如果目的路径下面不包含对应的文件则返回
                            if (!File.Exists(sj)) return;
                            ProcessHelper.RunWithAdministrator(sj, "");
                        }

                        string path = AppDomain.CurrentDomain.BaseDirectory + "plug\\365WebBrowser\\" +
                                         UuidHelper.NewUuid();

                        //开始生成截图
                        bool once = true;
                        string Err = "";
                        List<string> FileName = new List<string>();
                        List<string> ImageBase64 = new List<string>();
                        foreach (JToken arry in JArr)
                        {

                            string ParamsStr = "{\"func\":\"sbjt\",\"datagram\":" + JsonConvert.SerializeObject(arry) + "}";

                            string datagram;

                            if (HTTPHelper.NamedPipeRequest(ParamsStr, out datagram, ".", "pipe"))
                            {

                                JObject gramm = (JObject)JObject.Parse(datagram);
                                string code = gramm["code"].ToString();
                                if (gramm["code"].ToString() == "200")
                                {
                                    string pngFile = Path.Combine(path, arry["FileName"] + ".png");
                                    if (!IsInsideFolder(path, pngFile))
                                    {
                                        once = false;
                                        Err = "文件名无效：" + arry["FileName"];
                                        break;
                                    }
                                    string ImgBase64 = gramm["datagram"].ToString();
                                    ImageBase64.Add(ImgBase64);//图片base64
                                    FileName.Add(arry["FileName"].ToString());//图片name
                                    if (!Directory.Exists(path))
                                        Directory.CreateDirectory(path);
                                    File.WriteAllBytes(pngFile, Convert.FromBase64String(ImgBase64));
                                }
                                else
                                {
                                    once = false;
                                    Err = datagram;
                                    break;
                                }
                            }
                            else
                            {
                                once = false;
                                Err = datagram;
                                break;
                            }
                        }
                        LogHelper.Log(LogFileName, "文件生成结果" + once + (once ? "" : "," + Err));
                        if (once)
                        {
                            string msg = "";
                            string upurl = "";
                            if (Job["upload_url"] != null && !string.IsNullOrEmpty(Job["upload_url"].ToString()))
                            {
                                upurl = Job["upload_url"].ToString();
                                if (upurl.Contains("https://api2.cloud.example") || upurl.Contains("http://192.168.12.76:10081"))
                                {
                                    string paramsStr = "";

                                    for (int i = 0; i < ImageBase64.Count(); i++)
                                    {
                                        paramsStr += "{\"name\":\"" + FileName[i] + "\",\"picture4base64\":\"" + ImageBase64[i] + "\"},";
                                    }
                                    paramsStr = "{\"qysh\":\"" + Job["qysh"].ToString() + "\",\"sbbw\":\"\",\"pictureList\":[" + paramsStr.TrimEnd(',') + "],\"type\":\"1\"}";

                                    if (YQDZQYHttp.SB_HttpPost(out Err, Job["upload_func"].ToString(), paramsStr, upurl))
                                    {
                                        LogHelper.Log(LogFileName, "上传截图文件成功,返回数据：" + Err);
                                    }
                                    else
                                        LogHelper.Log(LogFileName, "上传截图文件失败,返回数据：" + Err);
                                }
                            }
                            else
                            {
                                //生成压缩包
                                string zip = path + ".zip";
                                if (ZipHelper.ZipFile(path, zip, out msg, true))
                                {
                                    upurl = upLoadInfo.Isdebug ? "http://192.168.12.16:10010/gateway2/user/ycs/sb/screenshot/uploadZip" : "/user/ycs/sb/screenshot/uploadZip";
                                    string formStr = "{\"qysh\":\"" + Job["qysh"].ToString() + "\",\"agencyEnterpriseId\":\"" + Job["agencyEnterpriseId"].ToString() +
                                        "\",\"agencyId\":\"" + Job["agencyId"].ToString() + "\",\"createBy\":\"" + Job["createBy"].ToString() + "\",\"sbny\":\"" + Job["sbny"].ToString() + "\"}";
                                    List<FormItemModel> FormItemModels = new List<FormItemModel>();
                                    FormItemModels.Add(new FormItemModel()
                                    {
                                        Key = "file",
                                        Value = "",
                                        FileName = Path.GetFileName(zip),
                                        FileContent = File.OpenRead(zip)
                                    });
                                    FormItemModels.Add(new FormItemModel()
                                    {
                                        Key = "paramsStr",
                                        Value = formStr
                                    });

                                    string rData = "";
                                    once = upLoadInfo.PostForm(upurl, FormItemModels, out rData, out msg, true, null, null, null, 20000);

                                    LogHelper.Log(LogFileName, "上传截图文件结果" + once + ",返回数据：" + rData);

                                    //删除压缩包
                                    DirectoryHelp.DeleteDirectoryFile(zip);
                                }
                            }

                            //删除文件夹
                            DirectoryHelp.DeleteDirectoryFile(path);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Log(LogFileName, "YCSInterface.cs-GetbBrowserScreenshot" + ex.Message);
                    }
                }));

                errMsg = "请求成功";
                respStr = "{}";
                return "10000";
            }
            catch
            {
                errMsg = "其他错误";
                return "90000";
            }
        }

        /// <summary>
        /// 通过内置浏览器逐个打开页面截图，打包后上传
        /// </summary>
        private sealed class ScreenshotWorker
        {
            public JObject Job;

            public JArray JArr;

            internal void RunCapture()
            {
                try
                {
                    string path = AppDomain.CurrentDomain.BaseDirectory + "plugQT\\sbjt\\" + UuidHelper.NewUuid();
                    if (!Directory.Exists(path))
                        Directory.CreateDirectory(path);

                    bool hasFile = false;
                    string dqbm = Job["dqbm"].ToString();
                    LoginCache cache = new LoginCache();
                    QDPTIterface.ApplyRegionSettings(dqbm, ref cache);

                    foreach (JToken item in JArr)
                    {
                        string fileName = item["FileName"].ToString();
                        string filePath = path + "\\" + fileName + ".png";
                        if (!IsInsideFolder(path, filePath))
                        {
                            LogHelper.Log(LogFileName, "文件名无效" + filePath);
                            continue;
                        }
                        string title = item["_title_"].ToString();
                        string url = item["url"].ToString();

                        //拼接cookie
                        string cookie = "";
                        foreach (JToken ck in item["cookie"])
                        {
                            cookie += "{\"domain\":\".chinatax.gov.cn\",\"name\":\"" + ck["name"].ToString() + "\",\"value\":\"" + ck["value"].ToString() + "\"},";
                        }
                        cookie = cookie.TrimEnd(',');

                        JObject config = js_list(url);
                        string sizeW = item["size_w"] == null ? config["size_w"].ToString() : item["size_w"].ToString();
                        string sizeH = item["size_h"] == null ? config["size_h"].ToString() : item["size_h"].ToString();

                        string jsHtml = config["js_html"].ToString();
                        jsHtml = jsHtml.Replace("_title_", title);
                        string jsShot = config["js_jt"].ToString();
                        jsShot = sbjt_tool + jsShot.Replace("FileName", fileName);

                        string script = timing(jsHtml + jsShot, 10);
                        foreach (JObject click in config["js_click"])
                        {
                            int time = int.Parse(click["time"].ToString());
                            script = timing(click["js"].ToString() + script, time);
                        }
                        foreach (JProperty prop in JObject.Parse(item["html"].ToString()).Properties())
                        {
                            script = script.Replace(prop.Name, prop.Value.ToString());
                        }

                        string pageJs = script;
                        pageJs = timing(pageJs, 3);
                        pageJs = url_js(url, pageJs);

                        url = "https://" + cache.etax_host + url;
                        string jsItem = "{\"url\":\".chinatax.gov.cn\",\"js\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(pageJs)) + "\",\"state\":\"1\"}";

                        bool created = false;
                        string browserParams = "{\"not_admin\":\"1\",\"id\":\"0\",\"filepath\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(path)) +
                            "\",\"size_w\":\"" + sizeW + "\",\"size_h\":\"" + sizeH + "\",\"js\":\"\",\"jslist\":[" + jsItem + "],\"url\":\"" + url +
                            "\",\"open\":true,\"setting\":{\"titletext\":\"浏览器左上角标题\",\"offset_y\":\"0\",\"offset_x\":\"0\",\"formtext\":\"任务栏鼠标滑过窗体标题\",\"cpname\":\"浏览器左上角大写加粗标题\"},\"cookie\":[" + cookie + "]}";

                        string respStr = "";
                        string errMsg = "";
                        string code = BrowserQT.main(browserParams, out respStr, out errMsg);
                        if (code == "10000")
                        {
                            //等待截图文件生成，最多10分钟
                            for (int i = 0; i < 60; i++)
                            {
                                Thread.Sleep(10000);
                                if (File.Exists(filePath))
                                {
                                    hasFile = true;
                                    created = true;
                                    LogHelper.Log(LogFileName, "文件生成成功" + filePath);
                                    break;
                                }
                            }
                            if (!created)
                            {
                                LogHelper.Log(LogFileName, "文件生成失败" + filePath);
                            }
                        }
                        else
                            LogHelper.Log(LogFileName, "打开exe失败" + filePath);
                    }

                    LogHelper.Log(LogFileName, "文件夹中是否有文件" + hasFile);
                    if (hasFile)
                    {
                        string msg = "";
                        string upurl = "";
                        //生成压缩包
                        string zip = path + ".zip";
                        if (ZipHelper.ZipFile(path, zip, out msg, true))
                        {
                            upurl = upLoadInfo.Isdebug ? "http://192.168.12.16:10010/gateway2/user/ycs/sb/screenshot/uploadZip" : "/user/ycs/sb/screenshot/uploadZip";
                            string formStr = "{\"qysh\":\"" + Job["qysh"].ToString() + "\",\"agencyEnterpriseId\":\"" + Job["agencyEnterpriseId"].ToString() +
                                "\",\"agencyId\":\"" + Job["agencyId"].ToString() + "\",\"createBy\":\"" + Job["createBy"].ToString() + "\",\"sbny\":\"" + Job["sbny"].ToString() + "\"}";
                            List<FormItemModel> FormItemModels = new List<FormItemModel>();
                            FormItemModels.Add(new FormItemModel()
                            {
                                Key = "file",
                                Value = "",
                                FileName = Path.GetFileName(zip),
                                FileContent = File.OpenRead(zip)
                            });
                            FormItemModels.Add(new FormItemModel()
                            {
                                Key = "paramsStr",
                                Value = formStr
                            });

                            string rData = "";
                            hasFile = upLoadInfo.PostForm(upurl, FormItemModels, out rData, out msg, true, null, null, null, 20000);

                            LogHelper.Log(LogFileName, "上传截图文件结果" + hasFile + ",返回数据：" + rData);

                            //删除压缩包
                            DirectoryHelp.DeleteDirectoryFile(zip);
                        }
                    }

                    //删除文件夹
                    DirectoryHelp.DeleteDirectoryFile(path);
                }
                catch (Exception ex)
                {
                    LogHelper.Log(LogFileName, "YCSInterface.cs-GetbBrowserScreenshot" + ex.Message);
                }
            }
        }

        #endregion
    }
}
