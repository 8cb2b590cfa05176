/*
 * The HTTP entry points the rest of the part calls. HttpBase tells whether the built-in stack can
 * be used (NetHttp, HttpWebRequest) or libcurl must be (CurlHttp); Https picks one of the two for
 * each call and returns the reply in HttpWebResponseEx (decoded text) or HttpWebResponse_cul
 * (status, headers and raw bytes). Downloads run in the background and are polled by key through
 * gerPrgs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using FaPiaoService.PellaTix.CommonBase.Config;

namespace FaPiaoService.PellaTix.CommonBase
{
    public class HttpWebResponseEx
    {
        public WebHeaderCollection Headers = new WebHeaderCollection();
        public CookieCollection Cookies = new CookieCollection();
        public Uri ResponseUri;
        public Stream stream = new MemoryStream();
        public string body = "";
    }

    public class HttpWebResponse_cul
    {
        public string StatusCode = "";
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
        public CookieCollection Cookies = new CookieCollection();
        /// <summary>
        /// The body as received; bytes holds it unpacked when it came gzip- or deflate-encoded.
        /// </summary>
        public byte[] bytes_yuanshi = new byte[0];
        public byte[] bytes = new byte[0];
        public string body;
        public bool success;
        public string error_msg = "";
    }

    public class HttpLoads
    {
        public double downloadprgs;
        public double uploadprgs;
        public string filepath = "";
        public string loaderror = "";
    }

    public static class HttpBase
    {
        /// <summary>
        /// When on, the calls that can go through libcurl do, with the host addresses set in
        /// config.ini [server_main] gs_ip ("host:port=address;...").
        /// </summary>
        public static bool use_gs_ip = ReadConfig("use_gs_ip") == "1";

        /// <summary>
        /// Whether .NET 4.5 or later runs this program, which the built-in stack needs for TLS 1.2.
        /// </summary>
        public static bool Net4_5()
        {
            return Type.GetType("System.Reflection.ReflectionContext", false) != null;
        }

        /// <summary>
        /// An empty filename becomes the last part of the url's path; tempName is the name to
        /// download to before the file is complete.
        /// </summary>
        public static void UrlFileName(string url, ref string filename, out string tempName)
        {
            if (string.IsNullOrEmpty(filename))
            {
                filename = Path.GetFileName(new Uri(url).AbsolutePath);
                if (string.IsNullOrEmpty(filename)) filename = Guid.NewGuid().ToString("N");
            }
            tempName = filename + ".temp";
        }

        internal static string ReadConfig(string key)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "config.ini";
            return File.Exists(path) ? new IniFile(path).ReadString("server_main", key, "") : "";
        }
    }

    public static class Https
    {
        private static readonly Dictionary<string, CurlHttp> downloads = new Dictionary<string, CurlHttp>();
        private static Dictionary<string, string> gs_ip;

        /// <summary>
        /// Sends a GET or a POST of postDataStr and fills responseEX with the decoded body, headers
        /// and cookies; false with error set when no reply came.
        /// </summary>
        public static bool http(string url, bool post, Dictionary<string, string> listRequestHeader, string postDataStr, ref HttpWebResponseEx responseEX, ref string error, string Encod = "UTF-8", int nTimeout = 120)
        {
            if (HttpBase.Net4_5())
            {
                bool ok = NetHttp.http(url, post, listRequestHeader, postDataStr ?? "", ref responseEX, ref error, Encod, nTimeout);
                if (!ok && string.IsNullOrEmpty(error)) error = "请求失败:" + url;
                return ok;
            }
            return new CurlHttp().SendRequest(url, post, listRequestHeader, postDataStr, ref responseEX, ref error, Encod, nTimeout);
        }

        /// <summary>
        /// POSTs a JSON text and hands back the reply's body in result.
        /// </summary>
        public static bool post(string url, string data, ref string result, ref string error, string Encod = "UTF-8", int nTimeout = 120)
        {
            HttpWebResponseEx resp = new HttpWebResponseEx();
            Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/json;charset=" + Encod } };
            bool ok = http(url, true, headers, data, ref resp, ref error, Encod, nTimeout);
            result = resp.body;
            return ok;
        }

        /// <summary>
        /// Sends forms and files (name to "path;mime") as multipart/form-data.
        /// </summary>
        public static bool upload(string url, bool post, Dictionary<string, string> listRequestHeader, ref HttpWebResponseEx responseEX, ref string error, Dictionary<string, string> forms, Dictionary<string, string> files, string Encod = "UTF-8", int nTimeout = 300)
        {
            if (listRequestHeader != null) listRequestHeader.Remove("Method");
            if (HttpBase.Net4_5())
                return NetHttp.forms(url, post, listRequestHeader, ref responseEX, ref error, forms, files, Encod, nTimeout);
            return new CurlHttp().forms(url, post, listRequestHeader, ref responseEX, ref error, forms, files, Encod, nTimeout);
        }

        /// <summary>
        /// Sends through libcurl and fills response; success is true for any reply, bytes holds
        /// the unpacked body and body its text.
        /// </summary>
        public static bool http_cul(string url, bool post, string postDataStr, ref HttpWebResponse_cul response, Dictionary<string, string> listRequestHeader = null, Dictionary<string, string> listresolves = null, int nTimeout = 120, bool AllowAutoRedirect = true, int MaximumAutomaticRedirections = 50)
        {
            string error = "";
            response.success = new CurlHttp().http_tool(url, post, listRequestHeader, postDataStr, ref response, ref error, listresolves, nTimeout, AllowAutoRedirect, MaximumAutomaticRedirections);
            response.error_msg = error;
            if (response.success)
            {
                string encoding = "";
                foreach (KeyValuePair<string, string> h in response.Headers)
                    if (h.Key.Equals("Content-Encoding", StringComparison.OrdinalIgnoreCase)) encoding = h.Value;
                response.bytes = CurlHttp.GetResponse_bytes(new MemoryStream(response.bytes_yuanshi), encoding, "");
                response.body = Encoding.UTF8.GetString(response.bytes);
            }
            return response.success;
        }

        /// <summary>
        /// A GET through libcurl, to the configured host addresses while HttpBase.use_gs_ip is on;
        /// success only for status 200.
        /// </summary>
        public static HttpWebResponse_cul http_cul_htxx(string url)
        {
            HttpWebResponse_cul response = new HttpWebResponse_cul();
            http_cul(url, false, "", ref response, null, HttpBase.use_gs_ip ? GsIp() : null);
            if (response.success && response.StatusCode != "200")
            {
                response.success = false;
                response.error_msg = "HTTP " + response.StatusCode;
            }
            return response;
        }

        /// <summary>
        /// The text of a settings file on the configuration server; "" when it can't be had.
        /// </summary>
        public static string http_cul_htxx_config(string url)
        {
            HttpWebResponse_cul response = http_cul_htxx(url);
            return response.success ? response.body : "";
        }

        /// <summary>
        /// Starts a background download into DownloadPath; key names it for gerPrgs.
        /// </summary>
        public static bool download(string url, bool post, Dictionary<string, string> listRequestHeader, string postDataStr, CookieCollection Cookies, string DownloadPath, ref string key, string filename = "")
        {
            CurlHttp curl = new CurlHttp();
            key = Guid.NewGuid().ToString("N");
            lock (downloads) downloads[key] = curl;
            return curl.download(url, post, listRequestHeader, postDataStr, Cookies ?? new CookieCollection(), DownloadPath, filename);
        }

        /// <summary>
        /// The progress of the download named key; once it reaches 1 the download is dropped.
        /// </summary>
        public static void gerPrgs(string key, ref HttpLoads loads)
        {
            CurlHttp curl;
            lock (downloads)
            {
                if (!downloads.TryGetValue(key ?? "", out curl))
                {
                    loads.downloadprgs = 1;
                    loads.loaderror = "no such download";
                    return;
                }
                if (curl.downloadprgs >= 1) downloads.Remove(key);
            }
            loads.downloadprgs = curl.downloadprgs;
            loads.uploadprgs = curl.uploadprgs;
            loads.filepath = curl.filepath;
            loads.loaderror = curl.loaderror;
            if (loads.downloadprgs < 1) System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Forgets the host addresses, so the next call reads them from config.ini again.
        /// </summary>
        public static void clear_ip()
        {
            gs_ip = null;
        }

        private static Dictionary<string, string> GsIp()
        {
            if (gs_ip != null) return gs_ip;
            Dictionary<string, string> ips = new Dictionary<string, string>();
            foreach (string entry in HttpBase.ReadConfig("gs_ip").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = entry.Split('=');
                if (kv.Length == 2) ips[kv[0].Trim()] = kv[1].Trim();
            }
            return gs_ip = ips;
        }
    }
}
