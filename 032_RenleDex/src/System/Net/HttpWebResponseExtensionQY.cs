/*
 * Extension helpers for HttpWebRequest and HttpWebResponse. They provide body readers that decode
 * gzip, a text reader that takes its encoding from the Content-Type charset, a process-wide TLS
 * setup, a background file download whose progress is kept in a static list, and cookie handling
 * that parses the raw Set-Cookie header and merges cookies into CookieCollections. Every reader
 * except GetResponseBytes_yuanshiQY goes through GetResponseStreamNewQY. downloadQY registers a
 * progressQY entry that getprogressQY later finds by response reference. The two getCookies
 * methods rely on the private header parser, and the two setCookies methods move the collected
 * cookies onto the next request.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Linq;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.IO.Compression;
using RenleDex.CommonBase.Extension;

namespace System.Net
{
    public static class HttpWebResponseExtensionQY
    {
        /// <summary>
        /// 获取数据流
        /// </summary>
        public static Stream GetResponseStreamNewQY(this HttpWebResponse response)
        {
            // Only a Content-Encoding of gzip, in any letter case, is decoded; any other value,
            // such as deflate, returns the raw stream. The caller owns the returned stream and
            // must dispose it.
            if (response.ContentEncoding != null && response.ContentEncoding.ToLower() == "gzip")
            {
                return new GZipStream(response.GetResponseStream(), CompressionMode.Decompress);
            }
            else
            {
                return response.GetResponseStream();
            }            
        }
        /// <summary>
        /// 写响应数据流
        /// </summary>
        public static void WriteResponseStreamQY(this HttpWebResponse response, Stream retStream)
        {
            // Copies the decoded body into retStream in 4 KB chunks until Read returns 0. The
            // response stream is disposed here; retStream is left open and positioned after the
            // written data.
            using (Stream bodystream = response.GetResponseStreamNewQY())
            {
                while (true)
                {
                    int buffersize2 = 1024 * 4;
                    byte[] buffer2 = new byte[buffersize2];
                    int readed2 = bodystream.Read(buffer2, 0, buffersize2);
                    if (readed2 <= 0)
                        break;
                    retStream.Write(buffer2, 0, readed2);
                }
            }
        }

        /// <summary>
        /// 获取响应中的字节数据
        /// </summary>
        public static byte[] GetResponseBytesQY(this HttpWebResponse response)
        {
            // Uses the same 4 KB loop, but collects into a list. Only the first readed2 bytes of
            // each buffer are kept, because Read may fill the buffer only partly.
            using (Stream bodystream = response.GetResponseStreamNewQY())
            {
                List<byte> bytelist = new List<byte>();
                while (true)
                {
                    int buffersize2 = 1024 * 4;
                    byte[] buffer2 = new byte[buffersize2];
                    int readed2 = bodystream.Read(buffer2, 0, buffersize2);
                    if (readed2 <= 0)
                        break;
                    bytelist.AddRange(buffer2.Take( readed2));
                }
                return bytelist.ToArray();
            }
        }

        /// <summary>
        /// Reads GetResponseStream directly, so a gzip body comes back still compressed.
        /// </summary>
        public static byte[] GetResponseBytes_yuanshiQY(this HttpWebResponse response)
        {
            using (Stream bodystream = response.GetResponseStream())
            {
                List<byte> bytelist = new List<byte>();
                while (true)
                {
                    int buffersize2 = 1024 * 4;
                    byte[] buffer2 = new byte[buffersize2];
                    int readed2 = bodystream.Read(buffer2, 0, buffersize2);
                    if (readed2 <= 0)
                        break;
                    bytelist.AddRange(buffer2.Take(readed2));
                }
                return bytelist.ToArray();
            }
        }

        /// <summary>
        /// 获取响应的字符数据(根据返回的Content-Type，自动识别)
        /// </summary>
        public static string GetResponseStringQY(this HttpWebResponse response)
        {
            // Falls back to UTF-8 when there is no Content-Type or no charset part. The charset is
            // taken from after "charset=" and then cut before ";" by SubstringQY; if that second
            // cut is empty, the first cut is used whole. Encoding.GetEncoding throws for a name it
            // does not know.
            string encodingName = "UTF-8";
            var ContentType = response.Headers["Content-Type"];
            if (!string.IsNullOrWhiteSpace(ContentType))
            {
                var cs = ContentType.SubstringQY("charset=", "");
                if (!string.IsNullOrWhiteSpace(cs))
                {
                    var cs2 = cs.SubstringQY("", ";");
                    if (!string.IsNullOrWhiteSpace(cs2))
                    {
                        cs = cs2;
                    }
                    encodingName = cs;
                }
            }
            // Bytes are read through GetResponseBytesQY, so gzip is undone before the text is
            // decoded.
            var data = response.GetResponseBytesQY();
            return Encoding.GetEncoding(encodingName).GetString(data);
        }




        private static string LogFileName = "HttpExtension";
        /// <summary>
        ///  IIS6.0：需要在Gloabl中指定ServicePointManager.SecurityProtocol = (SecurityProtocolType) 0xc0 | (SecurityProtocolType) 0x300 | (SecurityProtocolType) 0xc00
        ///  IIS7.0: config里对应service.指定security->ssl->sslv2,sslv3,tls
        /// </summary>
        public static void initHttpsQY()
        {
            //new SSL connections are still being affected by the default setting. Only install this callback once for the lifetime of the application.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12; // TLS 1.2
            // Both settings are global for the process and affect every later HTTPS request. The
            // callback accepts a certificate only when there are no SSL policy errors.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;
        }

        #region 下载扩展

        /// <summary>
        /// Pairs a response with the fraction of its download written so far, from 0 to 1.
        /// </summary>
        class progressQY
        {
            public HttpWebResponse resp;
            public double downloadprgs = 0.0000000000;
        }
        /// <summary>
        /// Shared by all downloads: downloadQY adds entries, and getprogressQY looks them up by
        /// response reference.
        /// </summary>
        static List<progressQY> HttpLoadsQY = new List<progressQY>();
        /// <summary>
        /// 获取请求的下载进度
        /// </summary>
        /// <param name="resp"></param>
        /// <returns></returns>
        public static double getprogressQY(this HttpWebResponse resp)
        {
            // Returns the progress of the first entry for this exact response object, or 0 if the
            // response was never passed to downloadQY. A value of 1 means the download finished,
            // whether it succeeded or failed.
            var httpload = HttpLoadsQY.Where(p => p.resp == resp).ToList();
            while (httpload.Count > 0)
                return httpload[0].downloadprgs;
            return 0.00;
        }

        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="resp"></param>
        /// <param name="filePath">保存路径（可以是文件夹或文件，如果是文件夹则文件名用请求中的，如果是文件则用文件名）</param>
        /// <returns></returns>
        public static string downloadQY(this HttpWebResponse resp, string filePath)
        {
            var download_progress = new progressQY();
            download_progress.resp = resp;
            HttpLoadsQY.Add(download_progress);
            var downName = Path.GetFileName(filePath);
            // If the last path segment contains a dot, it is taken as the file name and removed
            // from the path. Otherwise the path is treated as a folder, and the name comes from
            // the response URL, or from a new GUID if the URL has none. For example, D:\out\a.zip
            // saves as a.zip in D:\out, while D:\out saves under the URL's file name.
            if (string.IsNullOrEmpty(downName) || !downName.Contains("."))//没有文件名后缀，认为用服务端的
            {
                downName = Path.GetFileName(resp.ResponseUri.LocalPath);
                if (string.IsNullOrEmpty(downName))
                    downName = Guid.NewGuid().ToString();
            }
            else
            {
                filePath = filePath.Replace(downName, "");
            }
            filePath=filePath.TrimEnd('/').TrimEnd('\\');
            // Data goes first to a uniquely suffixed .temp file and is copied to the final name
            // only after the whole body has been read.
            var tempfile = filePath + "\\" + downName + $"{UuidHelperQY.NewUuidQY()}.temp";
            var filepath = filePath + "\\" + downName;
            // The download runs in the background, so the returned path may not exist yet; callers
            // poll getprogressQY until it reaches 1.
            Task.Factory.StartNew(()=>{
            try
            {

                long fileLength = resp.ContentLength;
                if (!Directory.Exists(filePath))
                    Directory.CreateDirectory(filePath);
                // The temp file is freshly named, so FileMode.Append starts it empty.
                // FileShare.ReadWrite lets other handles open it during the download.
                FileStream fs = new FileStream(tempfile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);

                //类似java inputStream
                download_progress.downloadprgs = 0.0000000000;
                System.IO.Stream stream = resp.GetResponseStream();
                Int64 current = 0;
                byte[] by = new byte[1024];
                int osize = stream.Read(by, 0, by.Length);
                while (osize > 0)
                {
                    current = osize + current;
                    fs.Write(by, 0, osize);
                    osize = stream.Read(by, 0, by.Length);
                    // Progress is the fraction of ContentLength written so far; for example, 1024
                    // of 2048 bytes gives 0.5. An exact 1 is held at 0.9999999, so 1 is reported
                    // only after the copy and cleanup.
                    download_progress.downloadprgs = (double)current / (double)fileLength;
                    if (download_progress.downloadprgs == 1.0000000000)
                        download_progress.downloadprgs = 0.9999999;//下载未完成返回结果趋近1
                }

                fs.Close();
                stream.Close();

                // An empty body leaves no final file; the temp file is only deleted.
                if (current > 0)
                {
                    #region 解除文件占用
                    tempfile.not_ReadOnlyQY();
                    filepath.not_ReadOnlyQY();
                    #endregion

                    System.IO.File.Copy(tempfile, filepath, true);
                }
                System.IO.File.Delete(tempfile);
                // This is the completion signal. The catch also sets 1, so reaching 1 does not
                // mean the file exists.
                download_progress.downloadprgs = 1.0000000000;
            }
            catch (Exception ex)
            {
                download_progress.downloadprgs = 1.0000000000;
                if (File.Exists(filePath))
                    File.Delete(filePath);
            }
            });
            return filepath;
        }
        #endregion

        #region Cookie扩展
        /// <summary>
        /// Splits the combined Set-Cookie header into one match per cookie. Each match must start
        /// with a non-comma, contain at least one ';', and end just before a comma followed by a
        /// non-space. A comma inside an Expires date, as in ", 21 Oct", is followed by a space and
        /// so does not split.
        /// </summary>
        static readonly  Regex RegexSplitCookie2QY = new Regex(@"[^,][\S\s]+?;+[\S\s]+?(?=,\S)");

        /// <summary>
        /// 获取请求的Cookie
        /// </summary>
        /// <param name="resp"></param>
        /// <returns></returns>
        static CookieCollection GetCookiesByHeaderQY(this HttpWebResponse resp)
        {

            CookieCollection cookies = new CookieCollection();
            string setCookieHeader = resp.Headers["set-cookie"];
            // The ",T" sentinel gives the last cookie a following ",\S" for the lookahead. For
            // example, "a=1; Path=/,b=2; Path=/" plus ",T" yields "a=1; Path=/" and "b=2; Path=/".
            // A cookie with no ';' produces no match, and a missing header becomes ",T", which
            // yields an empty collection.
            setCookieHeader += ",T";
            var mth = RegexSplitCookie2QY.Matches(setCookieHeader);
            foreach (Match mt in mth)
            {

                // The first name=value pair is the cookie itself. Later pairs set Domain, Expires,
                // Path or Version, matched by case-insensitive name; other attributes are ignored.
                // Names are trimmed but values are not.
                string[] cookieStrs = mt.Value.Split(';');
                Cookie ck = new Cookie();
                for (int i = 0; i < cookieStrs.Length; i++)
                {
                    string cookieStr = cookieStrs[i];
                    if (cookieStr.Contains("="))
                    {
                        int eqIndex = cookieStr.IndexOf('=');
                        string name = cookieStr.Substring(0, eqIndex).Trim();
                        string val = cookieStr.Substring(eqIndex + 1);
                        if (i == 0)
                        {
                            ck.Name = name;
                            ck.Value = val;
                        }
                        else if (name.Equals("Domain", StringComparison.OrdinalIgnoreCase))
                        {
                            ck.Domain = val;
                        }
                        else if (name.Equals("Expires", StringComparison.OrdinalIgnoreCase))
                        {
                            DateTime exp = DateTime.Now;
                            // An Expires value that cannot be parsed is ignored, and the cookie
                            // keeps its default expiry.
                            if (DateTime.TryParse(val, out exp))
                                ck.Expires = exp;
                        }
                        else if (name.Equals("Path", StringComparison.OrdinalIgnoreCase))
                        {
                            ck.Path = val;
                        }
                        else if (name.Equals("Version", StringComparison.OrdinalIgnoreCase))
                        {
                            // Convert.ToInt32 throws on a non-numeric Version, which aborts the
                            // whole parse.
                            ck.Version = Convert.ToInt32(val);
                        }
                    }
                    else
                    {
                        if (cookieStr.Trim().Equals("HttpOnly", StringComparison.OrdinalIgnoreCase))
                        {
                            ck.HttpOnly = true;
                        }
                    }
                }
                cookies.Add(ck);
            }
            return cookies;
        }

        /// <summary>
        /// 将cookies填充到request中
        /// </summary>
        /// <param name="req"></param>
        /// <param name="cookies"></param>
        public static void setCookiesQY(this HttpWebRequest req, CookieCollection cookies)
        {
            // Replaces any existing container, so cookies set on req earlier are dropped. The
            // Cookie objects passed in are modified in place.
            req.CookieContainer = new CookieContainer();
            foreach (Cookie c in cookies)
            {
                if (string.IsNullOrEmpty(c.Domain))
                    c.Domain = req.Host.SplitQY(":")[0];
                // Commas are percent-encoded as %2c because CookieContainer rejects an unquoted
                // comma in a cookie value.
                if (c.Value.Contains(","))
                    c.Value = c.Value.Replace(",", "%2c");

                // Unnamed cookies are skipped.
                if (c.Name != "")
                    req.CookieContainer.Add(c);
            }            
        }

        /// <summary>
        /// 将cookie 封装到cookieContainer
        /// </summary>
        /// <param name="req"></param>
        /// <param name="cookies"></param>
        public static void setCookies_newQY(this HttpWebRequest req, CookieCollection cookies)
        {
                // Unlike setCookiesQY, this adds to the container req already has, which must be
                // set beforehand. The cookies are normalised in the same way.
                foreach (Cookie c in cookies)
                {
                    if (string.IsNullOrEmpty(c.Domain))
                        c.Domain = req.Host.SplitQY(":")[0];
                    if (c.Value.Contains(","))
                        c.Value = c.Value.Replace(",", "%2c");
                    if (c.Name != "")
                        req.CookieContainer.Add(c);
                }            
        }

        /// <summary>
        /// 删除CookieCollection的指定值
        /// </summary>
        /// <param name="c"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static CookieCollection cookie_delQY(CookieCollection c, string t)
        {
            // Builds a new collection of every cookie except those named exactly t, compared
            // case-sensitively; c itself is left unchanged.
            CookieCollection tempCookie = new System.Net.CookieCollection();
            foreach (Cookie cookie in c)
            {
                if (cookie.Name != t)
                {
                    tempCookie.Add(cookie);
                }
            }
            return tempCookie;
        }

        /// <summary>
        /// 将c中的cookie加载到src中(同名的会被覆盖)
        /// </summary>
        /// <param name="src"></param>
        /// <param name="c"></param>
        public static CookieCollection cookie_addQY(CookieCollection src, CookieCollection c)
        {
            // Changes and returns src itself. When a cookie's name is already present, only Value
            // and Domain are overwritten; Path and Expires stay as they were in src.
            foreach (Cookie item in c)
            {
                if (src[item.Name] != null)
                {
                    src[item.Name].Value = item.Value;
                    src[item.Name].Domain = item.Domain;
                }
                else
                    src.Add(item);
            }
            return src;
        }

        /// <summary>
        /// 获取cookie
        /// </summary>
        /// <param name="resp"></param>
        /// <param name="cookies"></param>
        public static void getCookiesQY(this HttpWebResponse resp, ref CookieCollection cookies)
        {
            // A cookie without a Domain takes the host of the final response URI. An existing
            // cookie of the same name gets the new Value and Domain; otherwise the cookie is
            // added.
            foreach (Cookie ck in resp.GetCookiesByHeaderQY())
            {
                if (string.IsNullOrEmpty(ck.Domain))
                    ck.Domain=resp.ResponseUri.Host;
                if (ck.Value.Contains(","))
                    ck.Value = ck.Value.Replace(",", "%2c");
                if (cookies[ck.Name] != null)
                {
                    cookies[ck.Name].Value = ck.Value;
                    cookies[ck.Name].Domain = ck.Domain;
                }
                else
                    cookies.Add(ck);
            }
        }
        /// <summary>
        /// Like getCookiesQY, except that an existing cookie keeps its Domain and only its Value is
        /// updated.
        /// </summary>
        public static void getCookies_bynameQY(this HttpWebResponse resp, ref CookieCollection cookies)
        {
            foreach (Cookie ck in resp.GetCookiesByHeaderQY())
            {
                if (string.IsNullOrEmpty(ck.Domain))
                    ck.Domain = resp.ResponseUri.Host;

                if (ck.Value.Contains(","))
                    ck.Value = ck.Value.Replace(",", "%2c");
                if (cookies[ck.Name] == null)
                    cookies.Add(ck);
                else
                    cookies[ck.Name].Value = ck.Value;
            }
        }
        /// <summary>
        /// 查找Cookie指定名称的
        /// </summary>
        /// <param name="cookies"></param>
        /// <param name="Name"></param>
        /// <returns></returns>
        public static  string FindCookiesQY(CookieCollection cookies,string Name)
        {
            // Returns the value of the first cookie whose name matches exactly, or "" when none
            // does, so a missing cookie looks the same as an empty value.
            foreach (Cookie cookie in cookies)
            {
                if (cookie.Name== Name)
                    return cookie.Value;
            }
            return "";
        }
        #endregion




    }





}
