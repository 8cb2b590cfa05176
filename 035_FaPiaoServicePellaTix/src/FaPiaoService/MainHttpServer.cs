/*
 * Serves a local HTTP API. The GET and POST handlers pull data, token and callbackurl out of the
 * query string or the JSON body, then pass them with the decoded path to analys.funcSelect. That
 * method checks or decrypts the data, dispatches on the first path segment to a handler, and
 * serializes a ModelBase reply as JSON, with the handler's data base64-encoded and a successful
 * call able to trigger a background POST to the caller's callback URL. Helpers parse and
 * URL-decode query strings, guessing between UTF-8 and GB2312 when no encoding is given.
 * analys.SBXXinit prepares device libraries and network settings at startup, then waits for
 * connectivity before starting otherPro.
 */
using FaPiaoService;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.StrategyFunction.Function;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace FaPiaoService
{
    /// <summary>
    /// Both HTTP verbs end in writeSuccess followed by send, whether the call succeeded or threw,
    /// so errors reach the caller only as the code inside the JSON body.
    /// </summary>
    public class MainHttpServer : HttpServer_V2
    {
        static readonly String LogFileName = "MainHttpServer";
        public MainHttpServer(int port_v2) : base(port_v2)
        {

        }

        /// <summary>
        /// The decoded URL keeps its query, so fileName is for example
        /// "/getFP?data=...&amp;token=..." and funcSelect cuts it at the '?'. The parameters
        /// themselves come from the raw, still-encoded query, which GetQueryString decodes.
        /// </summary>
        public override void handleGETRequest(HttpProcessor_V2 p)

        {
            String result = "";
            String data = "";
            String token = "";
            String callbackurl = "";
            try
            {
                string fileName = p.http_url_v2;
                fileName = ManualUrlEncoding.UrlDecode(p.http_url_v2);


                // Uri accepts only an absolute address, so a dummy host is put before the request
                // path just to split off the query part, leading '?' included.
                Uri uri = new Uri("http://0.0.0.0" + p.http_url_v2);

                string myquery = uri.Query;


                System.Collections.Specialized.NameValueCollection mycollection = MainHttpServer.GetQueryString(myquery);



                // A parameter missing from the query is null here, whereas the POST path uses an
                // empty string.
                data = mycollection["data"];
                token = mycollection["token"];
                callbackurl = mycollection["callbackurl"];




                // The comparison is against the whole decoded URL, so only this exact path and
                // query, with nothing appended, gets the fixed code-200 reply without going
                // through funcSelect.
                if (fileName == "/?func=upversionAll")
                {
                    result = "{\"state\":{\"code\":200,\"detail\":\"\"}}";
                }
                else
                    result = analys.funcSelect(fileName, data, token, callbackurl);


            }
            catch (Exception err)
            {
                // Any failure, such as a malformed percent escape that makes Convert.ToByte throw
                // during decoding, is logged and answered with the 99999 reply.
                LogHelper.Log(LogFileName, err.ToString());
                result = analys.error();
            }
            p.writeSuccess();
            p.send(p, result);



        }

        /// <summary>
        /// Same flow as the GET handler, except that the three parameters come from a JSON object
        /// in the request body.
        /// </summary>
        public override void handlePOSTRequest(HttpProcessor_V2 p, StreamReader inputData)
        {
            String result = "";
            String data = "";
            String token = "";
            String callbackurl = "";
            try
            {
                string fileName = p.http_url_v2;
                fileName = ManualUrlEncoding.UrlDecode(p.http_url_v2);
                string msg = inputData.ReadToEnd();
                // An empty body is treated as an empty object, so every field falls back to an
                // empty string; a body that is not a JSON object makes JObject.Parse throw and
                // produces the 99999 reply.
                if (string.IsNullOrEmpty(msg)) msg = "{}";
                JObject request = JObject.Parse(msg);
                // ToString on a JSON string value gives its raw text, while a nested object or
                // array arrives as its JSON text.
                data = request["data"] == null ? "" : request["data"].ToString();
                token = request["token"] == null ? "" : request["token"].ToString();
                callbackurl = request["callbackurl"] == null ? "" : request["callbackurl"].ToString();
                result = analys.funcSelect(fileName, data, token, callbackurl);
            }
            catch (Exception err)
            {
                LogHelper.Log(LogFileName, err.ToString());
                result = analys.error();
            }
            p.writeSuccess();
            p.send(p, result);

        }


        /// <summary>
        /// Needs an absolute URL, because new Uri throws on a relative one, and empty or whitespace
        /// input throws ArgumentNullException. Values are not URL-decoded and repeated keys are
        /// merged, so "?a=1&amp;a=2&amp;b" gives a="1,2" and b="".
        /// </summary>
        public Dictionary<string, string> ParseQueryString(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                throw new ArgumentNullException("url");

            var uri = new Uri(url);
            if (string.IsNullOrWhiteSpace(uri.Query))
                return new Dictionary<string, string>();

            // this could be further improved by escaping and whatnot, as necessary
            var parameters = uri.Query.Substring(1)
                .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(param => param.Split(new[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries))
                .GroupBy(part => part[0], part => part.Length > 1 ? part[1] : String.Empty)
                .ToDictionary(group => group.Key, group => string.Join(",", group));

            return parameters;
        }


        /// <summary>
        /// Passes no fixed encoding and turns decoding on, so each key and value goes through
        /// MyUrlDeCode's UTF-8/GB2312 detection.
        /// </summary>
        public static NameValueCollection GetQueryString(String queryString)
        {

            return GetQueryString(queryString, null, true);
        }

        /// <summary>
        /// 将url参数转换成NameValueCollection参数
        /// </summary>
        /// <param name="queryString">URL参数</param>
        /// <param name="encoding">指定的编码类型</param>
        /// <param name="isEncoded">传入的URL参数值是否在之前进行URLEncode编码</param>
        /// <returns></returns>
        public static NameValueCollection GetQueryString(String queryString, Encoding encoding, Boolean isEncoded)
        {
            // Every '?' is removed, not only the leading one, so a '?' inside a value disappears
            // too.
            queryString = queryString.Replace("?", "");
            // Keys compare case-insensitively, so "Data" and "data" share one entry.
            NameValueCollection result = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(queryString))
            {
                int count = queryString.Length;
                // Each outer pass reads one pair: the inner loop moves i to the next '&' or to the
                // end, remembering only the first '='. For "a=1&b=2" the first pass stops at i=3
                // with the '=' at 1, giving key "a" and value "1"; the for-loop's i++ then starts
                // the next pair at 4.
                for (int i = 0; i < count; i++)
                {
                    int startIndex = i;
                    int index = -1;
                    while (i < count)
                    {
                        char item = queryString[i];
                        if (item == '=')
                        {
                            // Later '=' signs stay in the value, so "k=a=b" yields key "k" and
                            // value "a=b".
                            if (index < 0)
                            {
                                index = i;
                            }
                        }
                        else if (item == '&')
                        {
                            break;
                        }
                        i++;
                    }
                    string key = null;
                    string value = null;
                    if (index >= 0)
                    {
                        key = queryString.Substring(startIndex, index - startIndex);
                        // The value spans from after '=' to the stop position: for "a=1&", (3 - 1)
                        // - 1 = 1 character.
                        value = queryString.Substring(index + 1, (i - index) - 1);
                    }
                    else
                    {
                        // A pair without '=' becomes a key with a null value, and MyUrlDeCode
                        // passes that null straight through.
                        key = queryString.Substring(startIndex, i - startIndex);
                    }

                    if (isEncoded)
                    {
                        // Assigning through the indexer replaces any earlier value, so for a
                        // repeated key only the last occurrence is kept.
                        result[MyUrlDeCode(key, encoding)] = MyUrlDeCode(value, encoding);
                    }
                    else
                    {
                        result[key] = value;  //防止出现Key重复的情况
                    }

                    // A '&' as the very last character adds an entry with an empty key and an
                    // empty value; for "a=1&" the first pass stops at i=3, which is count-1.
                    if (i == count - 1)
                    {
                        if (queryString[i] == '&')
                        {
                            result[string.Empty] = string.Empty;
                        }
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// With no encoding given, the string is trial-decoded as UTF-8, re-encoded, and compared
        /// with the input, both upper-cased so case does not matter. If the round trip matches, or
        /// the decode produced no U+FFFD replacement character, UTF-8 is chosen; otherwise GB2312
        /// is used.
        /// </summary>
        public static string MyUrlDeCode(string str, Encoding encoding)
        {
            if (encoding == null && str != null)
            {
                Encoding utf8 = Encoding.UTF8;
                //首先用utf-8进行解码                     
                string code = ManualUrlEncoding.UrlDecode(str.ToUpper());
                //将已经解码的字符再次进行编码.
                string encode = ManualUrlEncoding.UrlEncode(code).ToUpper();
                if (str.ToUpper() == encode || code.IndexOf('\uFFFD') < 0)
                    encoding = Encoding.UTF8;
                else
                    encoding = Encoding.GetEncoding("gb2312");
            }
            // UTF-8 text is decoded from the original string rather than the upper-cased copy, and
            // null comes back as null, which is how keys without a value stay null.
            if (str == null || encoding == null || encoding.CodePage == Encoding.UTF8.CodePage)
                return ManualUrlEncoding.UrlDecode(str);
            return UrlDecodeWith(str, encoding);
        }

        /// <summary>
        /// Builds the raw byte sequence and decodes it in one pass with the given code page, so a
        /// character spread over several %XX escapes comes out whole. '+' becomes a space byte, and
        /// other literal characters are re-encoded in the same code page.
        /// </summary>
        private static string UrlDecodeWith(string str, Encoding encoding)
        {
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];
                if (ch == '+')
                    bytes.Add((byte)' ');
                else if (ch == '%' && i + 2 < str.Length)
                {
                    bytes.Add(Convert.ToByte(str.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                    bytes.AddRange(encoding.GetBytes(ch.ToString()));
            }
            return encoding.GetString(bytes.ToArray());
        }
    }




    public static class analys
    {
        static readonly String LogFileName = "analys";
        /// <summary>
        /// Held only on the PingTai branch where HttpBase.Net4_5() is false, so those calls run one
        /// at a time across all request threads.
        /// </summary>
        static object lock_net = new object();
        /// <summary>
        /// A request carrying exactly this token skips token checking and decryption in getParams,
        /// and its reply data is neither logged nor base64-encoded.
        /// </summary>
        static public String not_need_token = "YOUR_NOT_NEED_TOKEN";

        static public String funcSelect(String URI, String data, String token, String callbackurl)
        {
            // Passing false means messages go through jing_hua, code 49000 is masked, and no
            // diagnostic suffix is added.
            return funcSelect_(URI, data, token, callbackurl, false);
        }

        /// <summary>
        /// The result is always a serialized ModelBase. The steps are: strip the query, take the
        /// first path segment as the method name, validate or decrypt via getParams, dispatch,
        /// record request and response when a token is present, post the callback on code 10000,
        /// and base64-encode the data. qunkong=true skips message cleaning and masking and adds a
        /// suffix with time, version, path and data.
        /// </summary>
        static public String funcSelect_(String URI, String data, String token, String callbackurl, bool qunkong)
        {

            // Only the path is kept, so "/getFP?x=1" becomes "/getFP".
            if (URI.Contains("?"))
            {
                URI = URI.Split('?')[0];
            }

            // Code 20000 with this default message is what a caller gets for a path without '/',
            // an unknown method name, or a case that never sets the code.
            ModelBase ModelBase = new ModelBase();
            ModelBase.code = "20000";
            ModelBase.msg = "不支持此功能";
            string[] strs = URI.Split('/');
            String GUID = "";

            // Splitting "/getFP" gives ["", "getFP"], so the method name is at index 1, and for
            // "/a/b" only "a" is used. A path with no '/' goes straight to the final encoding
            // step.
            if (strs.Count() > 1)

            {

                try
                {
                    string methodname = strs[1];
                    try
                    {
                        // The logged URL masks the token, and the empty catch keeps a logging
                        // failure from affecting the request.
                        LogHelper.Debug<Service>(LogFileName, "http://127.0.0.1:61617" + URI + "?data=" + ManualUrlEncoding.UrlEncode(data) + "&token=***" + "&callbackurl=" + ManualUrlEncoding.UrlEncode(callbackurl));
                    }
                    catch { }

                    // getParams may replace data with its decrypted plaintext, so everything after
                    // this, the callback included, sees the decrypted value.
                    if (getParams(URI, ref data, ref token, ref callbackurl, ref ModelBase))
                    {
                        if (!String.IsNullOrEmpty(token))
                        {
                            // The millisecond timestamp links the request record uploaded here
                            // with the response record uploaded after the dispatch.
                            GUID = DateTime.Now.ToTimeStampMillisecond();
                            LogHelper.Log(LogFileName, GUID + URI + "=>" + data);
                            upLoadInfo.upload_outin(GUID, DateTime.Now, true, "", DateTime.Now, methodname, data, "请求报文");
                        }

                        DateTime begin_time = DateTime.Now;
                        // Each handler returns the result code and fills ModelBase.data and
                        // ModelBase.msg through out parameters, and code 10000 counts as success
                        // below. Cases whose body is only a comment, plus uninstall, test and
                        // loginxx, leave the code at 20000.
                        switch (methodname)
                        {
                            case "getFP":
                                ModelBase.code = FaPiaoService.PellaTix.StrategyFunction.FaPiao.getFP.Invoke(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "sql":
                                ModelBase.code = FaPiaoService.PellaTix.ExternalInterface.HeBei.LocalDataBase.SQLAdmin.Invoke(data, out ModelBase.data, out ModelBase.msg);
                                break;

                            case "hb_etax_ex":
                                ModelBase.code = FaPiaoService.PellaTix.InternalInterface.FPDK.HeBeiETaxExt.Invoke(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "cq_etax_ex":
                                //(unsupported) ModelBase.code = FaPiaoService.PellaTix.InternalInterface.FPDK.ChongQingEtaxExt.Invoke(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "fpdk_ex":
                                ModelBase.code = FaPiaoService.PellaTix.InternalInterface.FPDK.FpdkExt.Invoke(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "fpdk":
                                ModelBase.code = FaPiaoService.PellaTix.InternalInterface.FPDK.pelteria_fpdk.InvokeFun(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "server_main":
                                ModelBase.code = FaPiaoService.PellaTix.ExternalInterface.HuBei.server_main.main(data, out ModelBase.data, out ModelBase.msg);
                                break;

                            case "server_main_new":
                                //(unsupported) ModelBase.code = FaPiaoService.PellaTix.ExternalInterface.HuBei.server_main_new.main(data, out ModelBase.data, out ModelBase.msg);
                                break;

                            case "EtaxGS":
                                //(unsupported) ModelBase.code = FaPiaoService.PellaTix.ExternalInterface.HeBei.Sqlite.EtaxGS.main(data, out ModelBase.data, out ModelBase.msg);
                                break;

                            case "GeShui":
                                //(unsupported) ModelBase.code = FaPiaoService.PellaTix.ExternalInterface.HeBei.Sqlite.GeShui.main(data, out ModelBase.data, out ModelBase.msg);
                                break;

                            case "ShenBao":
                                ModelBase.code = FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax.ShenBao.main(data, out ModelBase.data, out ModelBase.msg);
                                break;

                            case "ShenBaoQG":
                                if (!HttpBase.Net4_5())
                                {
                                    //(unsupported) lock (lock_net) { ModelBase.code = FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax.ShenBaoQG.main(data, out ModelBase.data, out ModelBase.msg); }
                                }
                                //(unsupported) else
                                    //(unsupported) ModelBase.code = FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax.ShenBaoQG.main(data, out ModelBase.data, out ModelBase.msg);

                                break;

                            case "ShenBao_hlj":
                                ModelBase.code = FaPiaoService.PellaTix.ExternalInterface.HeiLongJiang.hlj_etax_http.main(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "df_dwsbf":
                                ModelBase.code = FaPiaoService.PellaTix.ExternalInterface.dwsbf.df_dwsbf.main(data, out ModelBase.data, out ModelBase.msg);
                                break;

                            case "nuonuo":
                                //(unsupported) ModelBase.code = FaPiaoService.PellaTix.ExternalInterface.HeBei.nuonuo.main(data, out ModelBase.data, out ModelBase.msg);
                                break;

                            case "Cert":
                                ModelBase.code = FaPiaoService.PellaTix.ExternalUse.Device.Cert.Invoke(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "JSP":
                                ModelBase.code = FaPiaoService.PellaTix.ExternalUse.Device.DEVICE.JSP(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "SWUKEY":
                                ModelBase.code = FaPiaoService.PellaTix.ExternalUse.Device.DEVICE.SWUKEY(data, out ModelBase.data, out ModelBase.msg);
                                break;

                            case "SKP":
                                ModelBase.code = FaPiaoService.PellaTix.ExternalUse.Device.DEVICE.SKP(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "JSPDB":
                                ModelBase.code = FaPiaoService.PellaTix.ExternalUse.Device.DEVICE.JSPDB(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "SBPD":
                                ModelBase.code = FaPiaoService.PellaTix.ExternalUse.Device.SBPD.Invoke(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "SBXX":
                                ModelBase.code = FaPiaoService.PellaTix.ExternalUse.Device.DeviceRequestDispatcher.Invoke(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "KPRJDB":
                                ModelBase.code = FaPiaoService.PellaTix.ExternalUse.Device.DeviceRequestDispatcher.QueryInvoiceTotals(data, out ModelBase.data, out ModelBase.msg);
                                break;

                            case "ycs":
                                ModelBase.code = FaPiaoService.PellaTix.InternalInterface.YCSManger.YCSInterface.Invoke(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "DengLu":
                                ModelBase.code = FaPiaoService.PellaTix.InternalInterface.QDPT.QDPTAPI.InvokeLogin(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "PingTai":
                                // Both branches call the same handler; only the branch where
                                // Net4_5() is false holds lock_net.
                                if (!HttpBase.Net4_5())
                                {
                                    lock (lock_net) { ModelBase.code = FaPiaoService.PellaTix.InternalInterface.QDPT.QDPTAPI.Invoke(data, out ModelBase.data, out ModelBase.msg); }
                                }
                                else
                                    ModelBase.code = FaPiaoService.PellaTix.InternalInterface.QDPT.QDPTAPI.Invoke(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "get_fp_xq":
                                ModelBase.code = FaPiaoService.PellaTix.StrategyFunction.FaPiaoProgress.YGetFPXQ.Invoke(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "yqdz_norderex":
                                ModelBase.code = FaPiaoService.PellaTix.InternalInterface.YqdzGS.YQDZGSSJQY.Invoke(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "Download":
                                //(unsupported) ModelBase.code = FaPiaoService.PellaTix.InternalInterface.CommonDownloadClass.FileDownloadFun(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "TopMost":
                                //其他程序窗口置顶服务
                                ModelBase.msg = "";
                                ModelBase.code = FaPiaoService.PellaTix.CommonBase.TopMostTool.setTopCustomBar(data) ? "10000" : "40000";
                                break;

                            case "gsxt":
                                //(unsupported) ModelBase.code = FaPiaoService.PellaTix.InternalInterface.gsxt.main(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "openrun":
                                ModelBase.code = FaPiaoService.PellaTix.InternalInterface.openrun_new.main(data, out ModelBase.data, out ModelBase.msg);
                                break;
                            case "uninstall":
                                otherPro.uninstall();
                                break;

                            case "jm":
                                ModelBase.code = JkkBridge.main(data, out ModelBase.data, out ModelBase.msg);
                                break;

                            case "DaiLi":
                                ModelBase.code = HttpRelay.ForwardRequest(data, out ModelBase.data, out ModelBase.msg);
                                break;

                            case "ClearChche":
                                //给清楚浏览器缓存
                                ModelBase.code = ClearBrowser.main(data, out ModelBase.data, out ModelBase.msg);
                                break;

                            case "test":
                                DomainCheck2.test();
                                break;

                            // The raw request data is logged and appended to a list shared with
                            // QDPTIterface, under that class's own lock.
                            case "loginxx":
                                LogHelper.Log(LogFileName, data);
                                lock (FaPiaoService.PellaTix.InternalInterface.QDPT.QDPTIterface.lock_local_llq_xx)
                                {
                                    FaPiaoService.PellaTix.InternalInterface.QDPT.QDPTIterface.local_llq_xx.Add(data);
                                }
                                break;
                            default:
                                break;
                        }

                        // Device methods get a usage record carrying the start and end times,
                        // success as code 10000, and the request and response data.
                        switch (methodname)
                        {

                            case "Cert":
                            case "JSP":
                            case "SWUKEY":
                            case "SKP":
                            case "JSPDB":
                            case "SBPD":
                            case "SBXX":
                            case "KPRJDB":
                                upLoadInfo.upload(5, methodname, begin_time, ModelBase.code == "10000", ModelBase.msg, DateTime.Now, "200", data, ModelBase.data);
                                break;
                            default:
                                break;
                        }


                        // Uploaded under the same GUID as the request record above.
                        if (!String.IsNullOrEmpty(token)) upLoadInfo.upload_outin(GUID, DateTime.Now, true, ModelBase.msg, DateTime.Now, ModelBase.code, ModelBase.data, "返回报文");
                    }

                    // Runs whether or not getParams succeeded, so validation messages also pass
                    // through jing_hua.
                    if (qunkong == false) ModelBase.msg = ModelBase.msg.jing_hua();

                    // The callback does not delay the reply, because sendCallback posts from a
                    // background task.
                    if (ModelBase.code == "10000")
                    {
                        sendCallback(callbackurl, data, ModelBase.data);
                    }
                    // For 49000 the handler's message is logged and the caller sees a generic
                    // message instead, unless qunkong is set.
                    if (ModelBase.code == "49000")
                    {
                        if (qunkong == false)
                        {
                            LogHelper.Log<Service>(LogFileName, ModelBase.msg);
                            ModelBase.msg = "服务发生异常";
                        }
                    }
                }
                catch (Exception err)
                {
                    LogHelper.Log<Service>(LogFileName, err.ToString());
                    // An exception from validation or from any handler becomes code 90000.
                    ModelBase.code = "90000";
                    ModelBase.msg = "服务解析异常";
                }
            }
            // Result logging skips calls without a token and calls using not_need_token.
            if (token != not_need_token) if (!String.IsNullOrEmpty(token)) LogHelper.Log(LogFileName, GUID + URI + "code=>" + ModelBase.code + "msg=>" + ModelBase.msg + "\n" + ModelBase.data);
            // Even error replies are base64-encoded from their UTF-8 bytes; only not_need_token
            // callers receive the data as plain text.
            if (token != not_need_token) ModelBase.data = Convert.ToBase64String(Encoding.UTF8.GetBytes(ModelBase.data));
            // With test1399 set, every message gets an environment marker appended.
            if (otherPro.test1399) ModelBase.msg = ModelBase.msg + "(预生产环境版本)";

            if (qunkong == true) ModelBase.msg = ModelBase.msg + "(" + DateTime.Now.ToString("HHmmss") + " ver:" + upLoadInfo.get_ver() + URI + data + ")";
            return JsonConvert.SerializeObject(ModelBase);
        }


        /// <summary>
        /// 获取并校验
        /// </summary>
        /// <param name="URI"></param>
        /// <param name="data"></param>
        /// <param name="token"></param>
        /// <param name="ModelBase"></param>
        /// <returns></returns>
        static private bool getParams(String URI, ref String data, ref String token, ref String callbackurl, ref ModelBase ModelBase)

        {
            // True lets the dispatch go ahead; on false, ModelBase's code and message have been
            // set here. "/test" and not_need_token skip every check. Non-empty data must decrypt
            // with the token (20002 on failure). With empty data, a non-empty token only has to be
            // listed in otherPro.yx_token() (20003 otherwise). An empty token is rejected with
            // 20003 in every remaining case, so empty data and empty token give 20003.
            try
            {

                // The exact path "/test" passes with data and token untouched.
                if (URI == "/test") return true;
                if (token == not_need_token) return true;

                if (data != "")
                {
                    if (!checkToken(token, ref data))
                    {
                        ModelBase.code = "20002";
                        ModelBase.msg = "解密失败";

                        return false;
                    }
                }
                else if (token != "" && !otherPro.yx_token().Contains("," + token + ","))
                {
                    // Reached only when data is empty and the token is not listed.
                    ModelBase.code = "20003";
                    ModelBase.msg = "token不正确";
                    return false;
                }
                // Also stops an empty token after a successful decrypt, so every accepted request
                // except the two bypasses carries a token.
                if (token == "")
                {
                    ModelBase.code = "20003";
                    ModelBase.msg = "token不正确";
                    return false;
                }


                // The token is masked, and data here is already the plaintext if it arrived
                // encrypted.
                LogHelper.Debug(LogFileName, "{\"token\":\"***\",\"data\":\"" + data + "\"}");


                return true;
            }
            catch (Exception err)
            {
                LogHelper.Log<Service>(LogFileName, err.ToString());

                // 90003 marks an exception thrown inside validation itself.
                ModelBase.code = "90003";
                ModelBase.msg = "获取参数失败";

                return false;
            }
        }


        /// <summary>
        /// Posts {"req": base64 of the request data, "resp": base64 of the response data} to the
        /// callback URL on a thread-pool task and returns at once; a null or empty URL means no
        /// callback. The response body is only logged, and any failure is logged and dropped.
        /// </summary>
        static private void sendCallback(String callbackurl, String req_data, String res_data)
        {
            if (!String.IsNullOrEmpty(callbackurl))
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    System.Net.HttpWebRequest hr = null;
                    System.Net.HttpWebResponse hwp = null;
                    try
                    {
                        string reqdata = "{\"req\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(req_data)) + "\",\"resp\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(res_data)) + "\"}";

                        hr = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(callbackurl);
                        hr.Method = "POST";
                        // 180000 ms is three minutes.
                        hr.Timeout = 180000;
                        hr.ContentType = "application/json;charset=UTF-8";

                        hr.WriteRequestStreamString(reqdata, "UTF-8", true);
                        hwp = (System.Net.HttpWebResponse)hr.GetResponseSwitch();
                        // Decodes with the charset the server declared, or UTF-8 when none is
                        // given.
                        String result = new StreamReader(hwp.GetResponseStream(), Encoding.GetEncoding(string.IsNullOrEmpty(hwp.CharacterSet) ? "utf-8" : hwp.CharacterSet)).ReadToEnd();



                        LogHelper.Debug<Service>(LogFileName, result);
                    }
                    catch (Exception err)
                    {
                        LogHelper.Log<Service>(LogFileName, err.ToString());
                    }
                    finally
                    {
                        // Both run on success and failure alike, and the null checks cover a
                        // failure before the request or response object exists.
                        if (hr != null) hr.Abort();
                        if (hwp != null) hwp.Close();
                    }
                });

            }
        }

        /// <summary>
        /// The token must be listed in otherPro.yx_token(). Its MD5 hex digest then supplies the
        /// AES key (first 16 characters as UTF-8 bytes) and the IV (next 16), and data is read as
        /// base64 ciphertext in CBC mode with PKCS7 padding. On success data is replaced by the
        /// UTF-8 plaintext; an empty plaintext or any exception returns false.
        /// </summary>
        static private bool checkToken(String token, ref String data)
        {
            try
            {
                // This is a substring match on a comma-delimited string, so token "ab" is found as
                // ",ab," but not inside ",abc,".
                if (!otherPro.yx_token().Contains("," + token + ","))
                {
                    LogHelper.Debug(LogFileName, "有效token不包含");
                    return false;
                }
                string keyHex = FaPiaoService.PellaTix.CommonBase.Crypto.MD5Helper.ComputeUTF8HashHex(token);
                byte[] plain = FaPiaoService.PellaTix.CommonBase.Crypto.AESHelper.DecryptWithBase64(data, Encoding.UTF8.GetBytes(keyHex.Substring(0, 16)), Encoding.UTF8.GetBytes(keyHex.Substring(16, 16)), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7);
                data = Encoding.UTF8.GetString(plain);
                return data != "";
            }
            catch (Exception err)
            {
                LogHelper.Log<Service>(LogFileName, err.ToString());
                return false;
            }
        }

        /// <summary>
        /// Fixed 99999 reply used by the HTTP handlers when parsing or dispatch throws; unlike
        /// funcSelect_, it has no base64 step and leaves data at ModelBase's default.
        /// </summary>
        static public String error()
        {
            ModelBase ModelBase = new ModelBase();
            ModelBase.code = "99999";
            ModelBase.msg = "外部参数异常";

            return JsonConvert.SerializeObject(ModelBase);
        }


        /// <summary>
        /// Runs in two phases. First, device DLLs are copied synchronously from FUNCTION\Device\
        /// into the application folder when missing there, and any error is swallowed. Then a
        /// background task sets process-wide network defaults, waits for connectivity, runs
        /// DomainCheck2's download and checks, and finally calls otherPro.Start(). The method
        /// returns before that background phase finishes.
        /// </summary>
        static public void SBXXinit()
        {


            LogHelper.Log(LogFileName, "1");
            try
            {


                string Base = AppDomain.CurrentDomain.BaseDirectory;
                String DevicePath = Base + "FUNCTION\\Device\\";

                copy(Base, DevicePath, "JSPC.dll");
                copy(Base, DevicePath, "JSPTool.dll");
                copy(Base, DevicePath, "NISEC_SKP.dll");
                copy(Base, DevicePath, "skpc.dll");
                copy(Base, DevicePath, "ZLib_Tools.dll");


                // SWUkeyC.dll is produced by copying UKEYC.dll into the base folder and renaming
                // it, and once SWUkeyC.dll exists this block is skipped.
                if (!File.Exists(Base + "SWUkeyC.dll"))
                {
                    copy(Base, DevicePath, "UKEYC.dll");
                    if (File.Exists(Base + "UKEYC.dll"))
                    {
                        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(Base + "UKEYC.dll", "SWUkeyC.dll");
                    }

                }

            }
            catch
            {

            }

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // A file named DNS in the application folder sets DnsRefreshTimeout to -1, an
                    // infinite period, so resolved addresses stay cached.
                    if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "DNS")) System.Net.ServicePointManager.DnsRefreshTimeout = -1;
                    // These ServicePointManager settings affect outgoing HttpWebRequest
                    // connections made later in the process, sendCallback's included.
                    System.Net.ServicePointManager.DefaultConnectionLimit = 500;
                    // A server certificate is accepted only when validation reported no errors.
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None;
                    // TLS 1.0, 1.1 and 1.2 are enabled only when HttpBase.Net4_5() is true.
                    if (HttpBase.Net4_5()) System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;


                    // Polls every 30 seconds for at most 120 tries, so up to one hour of waiting
                    // before going on.
                    int times = 0;
                    while (times < 120 && DomainCheck2.IsNetWorkConnect() == false)
                    {
                        System.Threading.Thread.Sleep(30 * 1000);
                        times++;
                    }

                    LogHelper.Log(LogFileName, "IsNetWorkConnect end");
                    // Checked once more after the loop; if the network is still down, the download
                    // and checks are skipped.
                    if (DomainCheck2.IsNetWorkConnect())
                    {
                        DomainCheck2.download_to_www();
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {

                            DomainCheck2.just_check_all();
                        });
                    }
                }
                catch (Exception err)
                {
                    LogHelper.Log(LogFileName, err.ToString());
                }


                LogHelper.Log("QDPTIterface", "##################################  启动16  ##########################################");



                // Placed outside the try, so otherPro.Start() runs even when the network never
                // came up or the setup above threw.
                otherPro.Start();
            });



        }

        /// <summary>
        /// Copies one DLL into the target folder only when it is absent there and present in the
        /// device folder; with overwrite false, File.Copy never replaces an existing file.
        /// </summary>
        static private void copy(String Path, String DevicePath, String dll)
        {
            if (!File.Exists(Path + dll))
            {
                if (File.Exists(DevicePath + dll))
                {
                    File.Copy(DevicePath + dll, Path + dll, false);
                }
            }
        }
    }

    /// <summary>
    /// Manual URLEncoding / URLDecoding
    /// 
    /// 
    /// In the .NET framework, the same encoding is done with HttpUtility.UrlEncode and HttpUtility.UrlDecode, 
    /// both these methods live under System.Web.
    /// </summary>
    public class ManualUrlEncoding
    {

        /// <summary>
        /// UTF-8 URLEncoding
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string UrlEncode(string input)
        {
            // Null and empty strings come back unchanged.
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            StringBuilder builder = new StringBuilder();
            for (int j = 0; j < input.Length; j++)
            {
                char ch = input[j];
                // Letters, digits and - _ . ~ pass through, a space becomes '+', and anything else
                // becomes its UTF-8 bytes as upper-case %XX escapes, so "a é" encodes to
                // "a+%C3%A9".
                if (
                    (ch >= '0' && ch <= '9')
                    || (ch >= 'a' && ch <= 'z')
                    || (ch >= 'A' && ch <= 'Z')
                    || ch == '-' || ch == '_' || ch == '.' || ch == '~'
                    )
                {
                    builder.Append(ch);
                }
                else if (ch == ' ')
                {
                    builder.Append('+');
                }
                else
                {
                    // A high surrogate followed by its low surrogate is encoded as one four-byte
                    // character, with ++j consuming the second half; a lone surrogate is encoded
                    // on its own.
                    byte[] bytes = (char.IsHighSurrogate(ch) && j + 1 < input.Length && char.IsLowSurrogate(input[j + 1]))
                        ? Encoding.UTF8.GetBytes(new char[] { ch, input[++j] })
                        : Encoding.UTF8.GetBytes(new char[] { ch });
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        builder.Append('%');
                        builder.Append(bytes[i].ToString("X2"));
                    }
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// UTF-8 URLDecoding
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string UrlDecode(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            StringBuilder sb = new StringBuilder();

            using (var s = new StringReader(input))
            {
                while (s.Peek() > -1)
                {
                    char ch = (char)s.Read();

                    // '+' turns into a space, and a %XX below 0x80 becomes that ASCII character
                    // directly.
                    if (ch == '+')
                    {
                        sb.Append(' ');
                    }
                    else if (ch == '%')
                    {
                        char c1 = (char)s.Read();
                        char c2 = (char)s.Read();
                        string hex = new string(new char[] { c1, c2 });
                        byte b = Convert.ToByte(hex, 16);
                        // A byte at or above 0x80 starts a run: every directly following %XX is
                        // collected and the run is decoded as UTF-8 together, so "%C3%A9" gives
                        // "é".
                        if (b >= 0x80)
                        {
                            List<byte> bytes = new List<byte>() { b };
                            // The run also absorbs ASCII escapes that follow, which UTF-8 decodes
                            // to the same characters.
                            while (s.Peek() == '%')
                            {
                                s.Read();
                                c1 = (char)s.Read();
                                c2 = (char)s.Read();
                                hex = new string(new char[] { c1, c2 });
                                bytes.Add(Convert.ToByte(hex, 16));
                            }
                            string s2 = Encoding.UTF8.GetString(bytes.ToArray());
                            sb.Append(s2);
                        }
                        else
                        {
                            sb.Append((char)b);
                        }
                    }
                    else
                    {
                        sb.Append(ch);
                    }
                }
            }
            return sb.ToString();
        }
    }
}
