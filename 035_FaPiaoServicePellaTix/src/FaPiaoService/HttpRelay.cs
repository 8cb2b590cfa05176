/*
 * Relays an HTTP request described in JSON and returns the response as JSON, along with a numeric
 * status string. ForwardRequest deserializes a postdemo and picks one of two HttpPost overloads:
 * multipart upload when forms or files are present, plain body otherwise. Before an upload, files
 * arrive as base64 and are written to a per-call temp directory, which is removed afterwards. Both
 * overloads seed cookies from the request's "cookie" header through tiqu_cookie and fill a retdemo
 * with a base64 body, a header list and a cookie list. Errors go to the "DaiLi" log.
 */
using FaPiaoService.PellaTix.CommonBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

using System.IO;

namespace FaPiaoService
{
    class HttpRelay
    {
        private static string LogFileName = "DaiLi";

        /// <summary>
        /// Returns "10000" when HttpPost reports success, "40000" when it reports failure, and
        /// "49000" on any exception. Malformed JSON, a null forms or files, a non-numeric timeout
        /// or a missing "Method" header all lead to "49000". out_data is written only after
        /// HttpPost returns.
        /// </summary>
        public static string ForwardRequest(string data, out string out_data, out string errMsg)
        {
            errMsg = "";
            out_data = "";
            try
            {
                postdemo postdemo = Newtonsoft.Json.JsonConvert.DeserializeObject<postdemo>(data);
                retdemo retdemo;
                bool haveOk = false;
                // Either collection being non-empty is enough for the upload path, so forms with
                // no files still go multipart.
                if (postdemo.forms.Count > 0 || postdemo.files.Count > 0) //带文件，带参数的上传
                {
                    //创建一个临时目录，存放base64转回来的文件，上传完成之后在删除目录
                    var path_temp = AppDomain.CurrentDomain.BaseDirectory + "uptemp\\" + "temp" + UuidHelper.NewUuidString() + "\\";
                    // The name contains a fresh UUID, so this directory is new on each call, and
                    // parallel calls do not share temp files.
                    if (!Directory.Exists(path_temp))
                        Directory.CreateDirectory(path_temp);
                    //base64    转换文件
                    Dictionary<string, string> files_ = new Dictionary<string, string>(); ;
                    // The finally block below runs even if decoding or the upload throws. The
                    // exception still reaches the outer catch and yields "49000".
                    try
                    {
                    foreach (var item in postdemo.files)
                    {
                        // Each file value is split on ';': segment 0 is the file name, segment 1
                        // the base64 content and segment 2 is carried forward. A value with fewer
                        // than three segments throws IndexOutOfRangeException.
                        var file_path = TempFilePath(path_temp, item.Value.Split(';')[0]);
                        File.WriteAllBytes(file_path, Convert.FromBase64String(item.Value.Split(';')[1]));
                        // The upload overload receives "fullpath;segment2", so the path replaces
                        // the name and content in the value.
                        files_.Add(item.Key, file_path + ";" + item.Value.Split(';')[2]);
                    }

                    haveOk = HttpRelay.HttpPost(out retdemo, out errMsg, postdemo.url, postdemo.headers, postdemo.forms, files_, postdemo.AllowAutoRedirect, int.Parse(postdemo.timeout), postdemo.ver);
                    }
                    finally
                    {
                    //删除本地临时文件  
                    foreach (var item in files_)
                    {
                        // Only files that were added to files_ are deleted here; a file written
                        // just before a failing Add is removed by the recursive directory delete.
                        File.Delete(item.Value.Split(';')[0]);
                    }
                    Directory.Delete(path_temp, true);
                    }
                }
                else
                {
                    haveOk = HttpRelay.HttpPost(out retdemo, out errMsg, postdemo.url, postdemo.headers, postdemo.body, postdemo.AllowAutoRedirect, int.Parse(postdemo.timeout), postdemo.ver);
                }
                // On the failure path, retdemo may hold only partial fields, and it is serialized
                // anyway.
                out_data = Newtonsoft.Json.JsonConvert.SerializeObject(retdemo);
                if (haveOk)
                    return "10000";
                else
                    return "40000";
            }
            catch (Exception ex)
            {
                errMsg = ex.ToString();
                LogHelper.Log(LogFileName, ex.ToString());
                return "49000";
            }
        }

        /// <summary>
        /// Probes a fixed URL through the body overload and returns "10000" or "40000" in the same
        /// way as ForwardRequest. It uses the postdemo defaults: a timeout of 30000 and no
        /// redirects.
        /// </summary>
        public static string RunSelfTest()
        {
            string out_data;
            string errMsg;
            postdemo postdemo = new postdemo();
            postdemo.url = "http://www.baidu.com";
            postdemo.headers.Add("Method", "get");
            postdemo.headers.Add("Content-Type", "text/html");
            var dex = Newtonsoft.Json.JsonConvert.SerializeObject(postdemo);
            retdemo retdemo;
            bool haveOk = HttpRelay.HttpPost(out retdemo, out errMsg,postdemo.url, postdemo.headers, postdemo.body,postdemo.AllowAutoRedirect,int.Parse(postdemo.timeout), postdemo.ver);
            out_data = Newtonsoft.Json.JsonConvert.SerializeObject(retdemo);

            if (haveOk)
                return "10000";
            else
                return "40000";
        }


        /// <summary>
        /// http post请求
        /// </summary>
        public static bool HttpPost(out retdemo retdemo,out string errMsg, string url, Dictionary<string,string> headers, string postData, bool AllowAutoRedirect = false, int Timeout = 5000,string ver = "1.1")
        {
            // The caller's headers dictionary must contain a "Method" key. Otherwise the indexer
            // below throws KeyNotFoundException, and that happens outside any try block.
            retdemo = new retdemo();
            errMsg = "";
            var cookie = tiqu_cookie(headers, url);
            // When HttpBase.Net4_5 is false, the request goes through Https.http_cul instead of
            // HttpWebRequest, and the two paths fill retdemo in different ways.
            if (!HttpBase.Net4_5())
            {
                HttpWebResponse_cul webresp = new HttpWebResponse_cul();
                webresp.Cookies = cookie;
                // The method argument is a bool, so any method other than POST (case-insensitive)
                // is sent as the non-POST form.
                if (Https.http_cul(url, headers["Method"].ToUpper() == "POST", postData, ref webresp, headers, null, Timeout, AllowAutoRedirect, 50))
                {
                    if (webresp.success)
                    {
                        retdemo.body = Convert.ToBase64String(webresp.bytes);
                        retdemo.httpcode = webresp.StatusCode;
                        // Each header becomes its own one-entry dictionary, so repeated header
                        // names can coexist in the list.
                        foreach (var item in webresp.Headers)
                        {
                            Dictionary<string, string> test = new Dictionary<string, string>();
                            test.Add(item.Key, item.Value);
                            retdemo.headers.Add(test);
                        }
                        foreach (Cookie item in webresp.Cookies)
                        {
                            Dictionary<string, Cookie> test1 = new Dictionary<string, Cookie>();
                            test1.Add(item.Name, item);
                            retdemo.cookies.Add(test1);
                        }
                    }
                    else
                    {
                        errMsg = webresp.error_msg;
                        return false;
                    }
                    return webresp.success;
                }
                else
                {
                    errMsg = webresp.error_msg;
                    return false;
                }
            }
            // This path needs both locals outside the try, so the finally block can close the
            // response and abort the request on every exit.
            HttpWebResponse webResponse = null;
            HttpWebRequest webRequest = null;
            try
            {
                LogHelper.Log(LogFileName, "urlFun=>" + url);
                webRequest = HttpWebRequestExtension.Create(url, ver);
                webRequest = webRequest.set_header(headers);
                webRequest.AllowAutoRedirect = AllowAutoRedirect;
                webRequest.Timeout = Timeout;
                webRequest.setCookies(cookie);
                if (webRequest.Method.ToUpper() == "POST")
                {
                    // An empty string is written when postData is null, so a POST always has a
                    // request stream.
                    if (string.IsNullOrEmpty(postData))
                        postData = "";
                    //打开Post数据写入流
                    HttpWebRequestExtension.WriteRequestStreamString(webRequest, postData, "UTF-8", true);
                }

                webResponse = webRequest.GetResponseSwitch_qdpt() as HttpWebResponse;
                retdemo.body = Convert.ToBase64String(webResponse.GetResponseBytes());
                retdemo.httpcode = ((int)webResponse.StatusCode).ToString();
                // Set-Cookie is left out here because cookies are reported separately, through the
                // cookie collection that getCookies updates.
                foreach (string item in webResponse.Headers.AllKeys)
                {
                    if (item != "Set-Cookie")
                    {
                        string key = item;
                        string value = webResponse.Headers[item];
                        Dictionary<string, string> test = new Dictionary<string, string>();
                        test.Add(key, value);
                        retdemo.headers.Add(test);
                    }
                }
                webResponse.getCookies(ref cookie);
                foreach (Cookie item in cookie)
                {
                    Dictionary<string, Cookie> test1 = new Dictionary<string, Cookie>();
                    test1.Add(item.Name, item);
                    retdemo.cookies.Add(test1);
                }
                return true;
            }
            catch (WebException ex)
            {
                // With no response, as with a DNS failure or a timeout, the method returns false.
                // httpcode stays empty.
                if (ex.Response == null)
                {
                    errMsg = "ex.Response==null";
                    return false;
                }
                // A response with an error status, such as 404, still returns true. Only httpcode
                // is set, and body stays empty.
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    var statuscode = httpResponse.StatusCode;
                    retdemo.httpcode = ((int)httpResponse.StatusCode).ToString();
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                // Non-web exceptions are reported with httpcode "417" and false.
                retdemo.httpcode = "417";
                errMsg = ex.ToString();
                LogHelper.Log(LogFileName, "HttpPost异常=>" + ex.ToString());
                return false;
            }
            finally
            {
                if (webResponse != null)
                    webResponse.Close();
                if (webRequest != null)
                    webRequest.Abort();
            }
        }

        /// <summary>
        /// http post请求上传文件
        /// </summary>
        public static bool HttpPost(out retdemo retdemo, out string errMsg, string url, Dictionary<string, string> headers, Dictionary<string, string> forms = null, Dictionary<string, string> files = null, bool AllowAutoRedirect = false, int Timeout = 5000, string ver = "1.1")
        {
            // Unlike the body overload, this one has no HttpBase.Net4_5 branch, no try block, and
            // no httpcode assignment. retdemo.httpcode therefore stays "".
            errMsg = "";
            retdemo = new retdemo();
            errMsg = "";
            HttpWebResponseEx webresp = new HttpWebResponseEx();
            webresp.Cookies = tiqu_cookie(headers, url);
            var haveok= Https.upload(url, headers["Method"].ToUpper() == "POST", headers,ref webresp,ref errMsg, forms, files,"UTF-8", Timeout);
            // The upload response body is a string, so it is re-encoded as UTF-8 before base64.
            // Both overloads then return body in the same form.
            retdemo.body = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(webresp.body));
            foreach (Cookie item in webresp.Cookies)
            {
                Dictionary<string, Cookie> test1 = new Dictionary<string, Cookie>();
                test1.Add(item.Name, item);
                retdemo.cookies.Add(test1);
            }
            foreach (string item in webresp.Headers.AllKeys)
            {
                if (item != "Set-Cookie")
                {
                    string key = item;
                    string value = webresp.Headers[item];
                    Dictionary<string, string> test = new Dictionary<string, string>();
                    test.Add(key, value);
                    retdemo.headers.Add(test);
                }
            }
            return haveok;
        }

        private static string TempFilePath(string dir, string name)
        {
            var baseDir = Path.GetFullPath(dir);
            var full = Path.GetFullPath(Path.Combine(baseDir, name));
            if (!full.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) || full.Length == baseDir.Length)
                throw new ArgumentException("Invalid file name: " + name);
            return full;
        }

        /// <summary>
        /// Builds a CookieCollection from the request's "cookie" header. The key is matched
        /// case-sensitively, so a "Cookie" key is ignored. Each cookie's Domain is set to the URL's
        /// host.
        /// </summary>
        private static CookieCollection tiqu_cookie(Dictionary<string, string> headers,string url)
        {
            var backurl = url.Split('/')[2].Split(':')[0];
            CookieCollection Cookies = new CookieCollection();
            if (headers.Keys.Contains("cookie"))
            {
                // Pairs are expected to be separated by exactly "; ". Pairs joined by ";" alone
                // stay merged into one item.
                var cookies = headers["cookie"].Split("; ");
                foreach (string item in cookies)
                {
                    if (item.Contains("="))
                    {
                        // The split is at the first '=', so "a=b=c" gives name "a" and value
                        // "b=c". Items without '=' are skipped.
                        int index = item.IndexOf('=');
                        var name = item.Substring(0, index);
                        var value = item.Substring(index + 1, item.Length - index - 1);

                        Cookies.Add(new Cookie
                        {
                            Name = name,
                            Value = value,
                            Domain = backurl
                        });
                    }
                }
            }
            return Cookies;
        }
    }

    /// <summary>
    /// 传入用的类
    /// </summary>
    public class postdemo
    {
        public string url = "";
        public string ver = "1.1";
        /// <summary>
        /// headers must include "Method", and HttpPost reads it case-sensitively. A lowercase
        /// "cookie" entry, if present, seeds the request cookies.
        /// </summary>
        public Dictionary<string, string> headers = new Dictionary<string, string>();
        public Dictionary<string, string> forms = new Dictionary<string, string>();
        /// <summary>
        /// Each value is "filename;base64content;third segment", as split in ForwardRequest.
        /// </summary>
        public Dictionary<string, string> files = new Dictionary<string, string>();
        /// <summary>
        /// 请求方式必须为POST方式
        /// </summary>
        public string body = "";
        public bool AllowAutoRedirect = false;
        /// <summary>
        /// This is kept as a string and parsed with int.Parse in ForwardRequest. It is passed as
        /// HttpWebRequest.Timeout on the HttpWebRequest path, so the default is 30000 ms.
        /// </summary>
        public string timeout = "30000";
    }

    /// <summary>
    /// 接受返回的类
    /// </summary>
    class retdemo
    {
        /// <summary>
        /// Holds the numeric status as text, "417" for a non-web exception, or "" when no status
        /// was obtained.
        /// </summary>
        public string httpcode = "";
        /// <summary>
        /// A list of one-pair dictionaries rather than a single dictionary, so repeated header
        /// names are kept.
        /// </summary>
        public List<Dictionary<string, string>> headers = new List<Dictionary<string, string>>();
        public List<Dictionary<string, Cookie>> cookies = new List<Dictionary<string, Cookie>>();
        /// <summary>
        /// Always base64, whichever overload produced it.
        /// </summary>
        public string body = "";
    }

}
