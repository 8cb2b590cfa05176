/*
 * The service's link to its own platform: the platform settings (base URLs, province, switches)
 * read from config.ini [dqbm], token requests to a gateway, optionally AES-wrapped (wg_jiami), a
 * multipart upload, and the run records (upload*) posted to the URL set as [dqbm] upload_url.
 * Nothing is sent where no URL is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using FaPiaoService.PellaTix.CommonBase.Config;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.CommonBase
{
    public class FormItemModel
    {
        public string Key;
        public string Value;
        public string FileName;
        public Stream FileContent;
        public bool IsFile { get { return FileContent != null; } }
    }

    public static class upLoadInfo
    {
        private const string LogFileName = "upLoadInfo";
        private static string token = "";
        private static bool upload_open = dqbmConfig("upload") != "0";

        public static bool Isdebug { get { return dqbmConfig("Isdebug") == "1"; } }
        public static string urlbase_cookie { get { return dqbmConfig("urlbase_cookie"); } }
        public static string wg_jiami_cookie { get { return dqbmConfig("wg_jiami_cookie"); } }

        /// <summary>
        /// Wraps a gateway's request and reply texts in AES (ECB, PKCS7, base64) with key; an empty
        /// key leaves them as they are.
        /// </summary>
        public class wg_jiami
        {
            private readonly string key;

            public wg_jiami(string key)
            {
                this.key = key ?? "";
            }

            public string Encrypt(string text)
            {
                return key == "" ? text : AESHelper.EncryptWithBase64(text, key, key, "UTF-8", CipherMode.ECB);
            }

            public string Decrypt(string text)
            {
                return key == "" || string.IsNullOrEmpty(text) ? text : AESHelper.DecryptWithBase64(text, key, key, "UTF-8", CipherMode.ECB);
            }
        }

        /// <summary>
        /// A platform setting from config.ini [dqbm]; "" when it is not set.
        /// </summary>
        public static string dqbmConfig(string key)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "config.ini";
            return File.Exists(path) ? new IniFile(path).ReadString("dqbm", key, "") : "";
        }

        public static string dqbmConfig_province()
        {
            return dqbmConfig("province");
        }

        public static string get_ver()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Takes the gateway token from the settings; false when none is set.
        /// </summary>
        public static bool setToken(out string msg, string host)
        {
            token = dqbmConfig("token");
            msg = token == "" ? "未配置token:" + host : "";
            return token != "";
        }

        /// <summary>
        /// Sends data to host + path with the token; respStr is the reply's text.
        /// </summary>
        public static bool httpToken(out string errmsg, string path, string method, string data, out string respStr, bool json, string host)
        {
            return wg_httpToken(new wg_jiami(""), out errmsg, path, method, data, out respStr, json, host);
        }

        public static bool wg_httpToken(wg_jiami jm, out string errmsg, string path, string method, string data, out string respStr, bool json, string host)
        {
            errmsg = "";
            respStr = "";
            if (string.IsNullOrEmpty(host))
            {
                errmsg = "未配置平台地址";
                return false;
            }
            HttpWebResponseEx resp = new HttpWebResponseEx();
            Dictionary<string, string> headers = new Dictionary<string, string> { { "token", token } };
            if (json) headers["Content-Type"] = "application/json;charset=UTF-8";
            if (!Https.http(host.TrimEnd('/') + path, method.ToUpper() == "POST", headers, jm.Encrypt(data), ref resp, ref errmsg))
                return false;
            respStr = jm.Decrypt(resp.body);
            return true;
        }

        /// <summary>
        /// Posts items as multipart/form-data; a url starting with / goes to urlbase_cookie.
        /// </summary>
        public static bool PostForm(string url, List<FormItemModel> items, out string rData, out string msg, bool useToken, Dictionary<string, string> headers = null, CookieCollection cookies = null, Encoding encoding = null, int timeout = 120000)
        {
            rData = "";
            msg = "";
            try
            {
                if (url.StartsWith("/")) url = urlbase_cookie.TrimEnd('/') + url;
                string boundary = "----" + Guid.NewGuid().ToString("N");
                HttpWebRequest req = HttpWebRequestExtension.Create(url);
                req.Method = "POST";
                req.Timeout = timeout;
                req.ContentType = "multipart/form-data; boundary=" + boundary;
                if (useToken) req.Headers["token"] = token;
                req.set_header(headers);
                if (cookies != null) req.setCookies(cookies);
                encoding = encoding ?? Encoding.UTF8;
                using (Stream s = req.GetRequestStream())
                {
                    foreach (FormItemModel item in items)
                    {
                        string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + item.Key + "\"" + (item.IsFile ? "; filename=\"" + item.FileName + "\"\r\nContent-Type: application/octet-stream" : "") + "\r\n\r\n";
                        byte[] h = encoding.GetBytes(head);
                        s.Write(h, 0, h.Length);
                        if (item.IsFile)
                        {
                            item.FileContent.CopyTo(s);
                            item.FileContent.Close();
                        }
                        else
                        {
                            byte[] v = encoding.GetBytes(item.Value ?? "");
                            s.Write(v, 0, v.Length);
                        }
                        s.Write(new byte[] { 13, 10 }, 0, 2);
                    }
                    byte[] end = encoding.GetBytes("--" + boundary + "--\r\n");
                    s.Write(end, 0, end.Length);
                }
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    rData = resp.GetResponseString();
                }
                return true;
            }
            catch (Exception e)
            {
                msg = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Records one run of a function or call: type, name, start, outcome, error, end, code,
        /// request and reply.
        /// </summary>
        public static void upload(int type, string name, DateTime begin, bool success, string error, DateTime end, string code, string req, string resp)
        {
            send(new { type, name, begin, success, error, end, code, req, resp });
        }

        public static void upload_outin(string guid, DateTime begin, bool success, string msg, DateTime end, string code, string data, string kind)
        {
            send(new { type = "outin", guid, begin, success, msg, end, code, data, kind });
        }

        public static void upload_htxx(string url, DateTime begin, bool success, string error, DateTime end, string code, string req, string resp)
        {
            send(new { type = "htxx", url, begin, success, error, end, code, req, resp });
        }

        public static void upload_base_info(string msg)
        {
            send(new { type = "base_info", msg, os = Environment.OSVersion.ToString(), clr = Environment.Version.ToString(), ver = get_ver() });
        }

        /// <summary>
        /// Reads the upload switch ([dqbm] upload, "0" is off) again.
        /// </summary>
        public static void open_close()
        {
            upload_open = dqbmConfig("upload") != "0";
        }

        /// <summary>
        /// Takes the settings again: the switch and the token.
        /// </summary>
        public static void upload_model_ctrl()
        {
            open_close();
            string msg;
            setToken(out msg, urlbase_cookie);
        }

        private static void send(object record)
        {
            string url = dqbmConfig("upload_url");
            if (!upload_open || url == "") return;
            string data = JsonConvert.SerializeObject(record);
            Task.Factory.StartNew(() =>
            {
                string result = "", error = "";
                if (!Https.post(url, data, ref result, ref error))
                    LogHelper.Log(LogFileName, "upload=>" + error);
            });
        }
    }
}
