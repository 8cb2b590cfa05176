/*
 * Hosts the local HTTP entry point and the main window. StartHttpService starts a server on port
 * 61617 in a background task, then runs the WinForms message loop on the calling thread. Requests
 * are routed by their first URL path segment. funcSelect reads data, token and callbackurl through
 * getParams, decrypts data with an AES key derived from the token, and dispatches to the matching
 * interface. It optionally posts the result to the callback URL and returns a JSON ModelBase whose
 * data is Base64-encoded. ListenerCallback adds CORS headers and writes that JSON, but hands
 * http_tool requests to a forwarder.
 */
using FaPiaoService.PellaTix.StrategyFunction.Function;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using FaPiaoService.PellaTix.CommonBase;
using System.IO;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using System.Security.Cryptography;
using FaPiaoService.PellaTix.InternalInterface.FPDK;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using FaPiaoService.PellaTix.ExternalInterface.HeBei;

namespace FaPiaoService
{
    public class Service
    {
        private static string LogFileName = "Service";
        /// <summary>
        /// 启动网络服务。
        /// </summary>
        public static void StartHttpService()
        {
            Task.Factory.StartNew(()=>
            {
                // Within the task, closeall runs on the port before the server is created and
                // starts listening.
                ServiceHelp.closeall("61617");
                LogHelper.Log("MainHttpServer", "closeall");

                MainHttpServer hserver = new MainHttpServer(61617);
                hserver.listen();
            });
            ///打开窗体-开始
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            MainForm _mainform = MainForm.Ins;
            FaPiaoService.PellaTix.CommonBase.MyWebBrowser.Father = (System.Windows.Forms.Form)_mainform;
            // Blocks this thread until the form closes, so StartHttpService does not return while
            // the window is open.
            System.Windows.Forms.Application.Run(_mainform);//运行带窗体
        }

        private static void ListenerCallback(IAsyncResult result)
        {
            // Calling BeginGetContext again before EndGetContext lets the listener accept the next
            // request while this one is handled; without it only one request would ever be served.
            HttpListener listener = result.AsyncState as HttpListener;
            //重新调用BeginGetContext异步接收请求，实现反复接收请求
            listener.BeginGetContext(new AsyncCallback(ListenerCallback), listener);
            //获取当前线程处理的连接
            HttpListenerContext context = listener.EndGetContext(result);
            HttpListenerRequest request = context.Request; //请求
            HttpListenerResponse response = context.Response; //返回
            string url = request.Url.ToString();
            if (request.Url.ToString().Contains("?")) url = request.Url.ToString().Split('?')[0];
            string[] useurl = url.Split('/');
            if (useurl.Count() > 3)
            {
                switch (useurl[3])
                {
                    // http_tool requests skip the CORS headers and the JSON wrapper; the forwarder
                    // fills the response, which is closed here.
                    case "http_tool":
                        new http_tool().ForwardRequest(request, ref response);
                        response.Close();
                        return;
                        
                }
            }
            try
            {
                
                response.StatusCode = (int)HttpStatusCode.OK;
                response.ContentType = "application/json;charset=UTF-8";
                   //header 配置项
                response.ContentEncoding = Encoding.UTF8;
                response.AppendHeader("Access-Control-Allow-Origin", "*"); //允许所有域名访问
                response.AppendHeader("Access-Control-Allow-Credentials", "true"); //允许cookie跨域设置
                response.AppendHeader("Access-Control-Allow-Methods", "*"); //允许所有方法
                response.AppendHeader("Access-Control-Allow-Headers", "Content-Type,Access-Token");
                response.AppendHeader("Access-Control-Expose-Headers", "*");

                using (StreamWriter writer = new StreamWriter(response.OutputStream, response.ContentEncoding))
                {
                    writer.Write( funcSelect(request) );
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log<Service>(LogFileName, ex.ToString());
            }
            // Closed after the catch, so the connection is finished even when writing fails.
            response.Close();
        }

        public static string funcSelect(HttpListenerRequest request)
        {
            string data = "";
            string token = "";
            string callbackurl = "";
            string url = request.Url.ToString();
            if (request.Url.ToString().Contains("?")) url = request.Url.ToString().Split('?')[0];
            // Stays 20000 "不支持此功能" for unknown segments and for the empty, sksb, EtaxGS and nuonuo
            // cases, which set nothing.
            ModelBase rdata = new ModelBase();
            rdata.code = "20000";
            rdata.msg = "不支持此功能";
            string[] useurl = url.Split('/');
            LogHelper.Log(LogFileName, url);
            if (useurl.Count() > 3)
            {
                try
                {
                    string stype = useurl[3];
                    LogHelper.Debug<Service>(LogFileName, "data=>" + data);
                    // When getParams fails, it has already put its error code into rdata, and no
                    // interface is called.
                    if (getParams(request, ref data, ref token, ref callbackurl, ref rdata))
                    {
                        switch (stype)
                        {
                            case "":

                                break;
                            case "sksb":

                                break;
                            case "hb_etax_ex"://河北扩展接口
                                rdata.code = HeBeiETaxExt.Invoke(data, out rdata.data, out rdata.msg);
                                break;
                            case "fpdk_ex":
                                rdata.code = FpdkExt.Invoke(data, out rdata.data, out rdata.msg);
                                break;
                            case "fpdk":
                                rdata.code = pelteria_fpdk.InvokeFun(data, out rdata.data, out rdata.msg);
                                break;
                            case "server_main":
                                rdata.code = server_main.main(data, out rdata.data, out rdata.msg);
                                break;
                            case "EtaxGS":
                                //(unsupported) rdata.code = EtaxGS.HandleRequest(data, out rdata.data, out rdata.msg);
                                break;
                            case "init_progress":
                                rdata.code = init.main(data, out rdata.data, out rdata.msg);
                                break;
                            case "nuonuo":
                                //(unsupported) rdata.code = FaPiaoService.PellaTix.ExternalInterface.HeBei.nuonuo.main(data, out rdata.data, out rdata.msg);
                                break;
                        }
                    }

                    // The callback is sent only on success; sendCallback runs on its own task, so
                    // the reply does not wait for it.
                    if(rdata.code == "10000")
                    {
                        sendCallback(callbackurl, data, rdata.data);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Log<Service>(LogFileName, ex.ToString());
                    // 90000 carries the full exception text in msg.
                    rdata.code = "90000";
                    rdata.msg = ex.ToString();
                }
              
            }
            // data always goes out as Base64 of its UTF-8 bytes, including the empty default; e.g.
            // "ok" becomes "b2s=".
            rdata.data = Convert.ToBase64String(Encoding.UTF8.GetBytes(rdata.data));
            return JsonConvert.SerializeObject(rdata);
        }

        public static bool getParams(HttpListenerRequest request,ref string data, ref string token,ref string callbackurl, ref ModelBase ModelBase)
        {
            try
            {
                // POST takes the fields from a JSON body, treating an empty body as "{}"; GET
                // takes them from the query string. Any other method sets data to "Illegal
                // Access", which then goes through checkToken like any other non-empty data.
                switch (request.HttpMethod)
                {
                    case "POST":
                        using (StreamReader sr = new StreamReader(request.InputStream, Encoding.UTF8))
                        {
                            data = sr.ReadToEnd();
                        }
                        if (string.IsNullOrEmpty(data))
                        {
                            data = "{}";
                        }
                        var drequest = JObject.Parse(data);
                        // Only these three top-level fields are kept. A missing data field gives
                        // "", which skips decryption below.
                        data = drequest["data"] == null ? "" : drequest["data"].ToString();
                        token = drequest["token"] == null ? "" : drequest["token"].ToString();
                        callbackurl = drequest["callbackurl"] == null ? "" : drequest["callbackurl"].ToString();
                        break;
                    case "GET":
                        data = request.QueryString["data"] == null ? "" : request.QueryString["data"].ToString();
                        token = request.QueryString["token"] == null ? "" : request.QueryString["token"].ToString();
                        callbackurl = request.QueryString["callbackurl"] == null ? "" : request.QueryString["callbackurl"].ToString();
                        break;
                    default:
                        data = "Illegal Access";
                        break;
                }

                LogHelper.Log(LogFileName, "{\"token\":\"***\",\"data\":\"" + data + "\"}");

                // Non-empty data must always decrypt with the token, and an empty token is not
                // special-cased. Empty data skips decryption and still returns true.
                if (data != "")
                {
                    if (!checkToken(token, ref data)) //token!= "" 采用token解密
                    {
                        ModelBase.code = "20002";
                        ModelBase.msg = "解密失败";
                        return false;
                    }
                }
                LogHelper.Debug(LogFileName, "{\"token\":\"***\",\"data\":\"" + data + "\"}");

                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Log<Service>(LogFileName, ex.ToString());
                // Failures reading the body or parsing its JSON give 90003.
                ModelBase.code = "90003";
                ModelBase.msg = "获取参数失败";
                return false;
            }
        }

        
        private static void sendCallback(string callbackurl, string req_data,string res_data)
        {
            if (string.IsNullOrEmpty(callbackurl)) return;
            Task.Factory.StartNew( () =>
            {
                try
                {
                    // The body wraps the decrypted request and the result, each as Base64 of
                    // UTF-8, as {"req":"...","resp":"..."}. The timeout is 3 minutes, and the
                    // reply is only logged.
                    string out_data = "{\"req\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(req_data)) + "\",\"resp\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(res_data)) + "\"}";

                    HttpWebRequest request;
                    request = (HttpWebRequest)WebRequest.Create(callbackurl);
                    request.Method = "POST";
                    request.Timeout = 180000;
                    request.ContentType = "application/json;charset=UTF-8";

                    request.WriteRequestStreamString(out_data, "UTF-8");
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponseSwitch())
                    using (StreamReader SR = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(string.IsNullOrEmpty(response.CharacterSet) ? "utf-8" : response.CharacterSet)))
                    {
                        string tmsg = SR.ReadToEnd();
                        LogHelper.Debug<Service>(LogFileName, tmsg);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Log<Service>(LogFileName, ex.ToString());
                }
            });
        }

        private static bool checkToken(string token, ref string data)
        {
            try
            {
                // Key and IV come from the token's MD5 hex text: characters 0-15 become the
                // 16-byte AES key and characters 16-31 the IV, as UTF-8 bytes. data is expected as
                // Base64 ciphertext, decrypted in CBC mode with PKCS7 padding.
                string keyIv = MD5Helper.ComputeUTF8HashHex(token);
                byte[] dba = AESHelper.DecryptWithBase64(data, Encoding.UTF8.GetBytes(keyIv.Substring(0, 16)), Encoding.UTF8.GetBytes(keyIv.Substring(16, 16)), CipherMode.CBC, PaddingMode.PKCS7);
                data = Encoding.UTF8.GetString(dba);
                // Decrypting to an empty string also counts as failure.
                return data != "";
            }
            catch (Exception ex)
            {
                LogHelper.Log<Service>(LogFileName, ex.ToString());
                return false;
            }
        }

        private static string gettoken(string token,string data)
        {
            // Inverse of checkToken: encrypts with the same token-derived key and IV and returns
            // Base64.
            string keyIv = MD5Helper.ComputeUTF8HashHex(token);
            byte[] dba = AESHelper.Encrypt(Encoding.UTF8.GetBytes(data), Encoding.UTF8.GetBytes(keyIv.Substring(0, 16)), Encoding.UTF8.GetBytes(keyIv.Substring(16, 16)), CipherMode.CBC, PaddingMode.PKCS7);
            return Convert.ToBase64String(dba, 0, dba.Length);
        }


    }
}
