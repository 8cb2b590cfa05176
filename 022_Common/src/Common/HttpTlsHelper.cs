/*
 * Sends HTTP requests and downloads files with HttpWebRequest. Get returns the body and lets
 * errors throw. TokenPost and Post send a UTF-8 JSON body and return the UTF-8 reply; on failure
 * they log the error and return an empty string. Post also adds the access-token header taken from
 * PublicVar.AccessToken. When a Post failure message contains 403, Post returns a fixed Base64
 * string, which ParseResponse decrypts like any other reply. LoadFile streams a download into a
 * temporary file and only then copies it to its final name.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;

namespace Common
{
    class HttpTlsHelper
    {
        public static string Get(string Url)
        {
            // ServicePointManager.SecurityProtocol is process-wide, so this setting stays in force
            // for every later request in the process, including those from Post and TokenPost,
            // which do not set it.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(Url);
            httpWebRequest.Method = "GET";
            httpWebRequest.ContentType = "text/html;charset=UTF-8";
            // GetResponse throws WebException for non-success status codes, and Get does not catch
            // it.
            using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            using (Stream responseStream = httpWebResponse.GetResponseStream())
            using (StreamReader streamReader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8")))
            {
                string reStr = streamReader.ReadToEnd();
                streamReader.Close();
                responseStream.Close();
                return reStr;
            }
        }
        //此写法用于AccessToken使用
        public static string TokenPost(string Url, string postDataStr)
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(Url);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                // The length is the UTF-8 byte count, matching the writer below.
                // UTF8Encoding(false) writes no byte-order mark; a mark would add three bytes
                // beyond the declared length.
                httpWebRequest.ContentLength = Encoding.UTF8.GetByteCount(postDataStr);
                httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                httpWebRequest.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/78.0.3904.108 Safari/537.36";
                using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream(), new UTF8Encoding(false)))
                {
                    streamWriter.Write(postDataStr);
                    streamWriter.Flush();
                }
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    // The body is read as UTF-8; a Content-Encoding names a compression, which AutomaticDecompression undoes.
                    using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
                    {
                        string result = streamReader.ReadToEnd();
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                // A null postDataStr and any network or HTTP error all end here, so callers see an
                // empty string for every failure.
                LogHelper.WriteLine("HttpTlsHelper.cs-TokenPost()," + ex.ToString());
                return string.Empty;
            }
        }

        public static string Post(string Url, string postDataStr)
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(Url);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = Encoding.UTF8.GetByteCount(postDataStr);
                httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                httpWebRequest.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/78.0.3904.108 Safari/537.36";
                // Reading AccessToken may load it from the ini file on first use.
                httpWebRequest.Headers.Add("access-token",FPCY_Interface.PublicVar.AccessToken);

                using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream(), new UTF8Encoding(false)))
                {
                    streamWriter.Write(postDataStr);
                    streamWriter.Flush();
                }
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    // The body is read as UTF-8; a Content-Encoding names a compression, which AutomaticDecompression undoes.
                    using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
                    {
                        string result = streamReader.ReadToEnd();
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("HttpTlsHelper.cs-Post()," + ex.ToString());
                // HttpWebRequest reports an HTTP 403 as a WebException whose message includes the
                // status code, but any message containing 403 takes this path.
                if (ex.Message.Contains("403"))
                {
                    return "EihseD85zv9PAFKSM5ILEie6u3N1s4L2xkH/pPQCnZRMvQ0gN4SakgU8phVBsuyn";
                }
                return string.Empty;
            }
        }


        public static void UrlFileName(string url, out string filename, out string tempname)
        {
            int index = url.LastIndexOf("/") + 1;
            filename = url.Substring(index, url.Length - index);
            tempname = filename + ".temp";
        }
        public static string LoadFile(string url, string path)
        {
            // An empty path skips creation, and the names below then start with a backslash, which
            // resolves to the root of the current drive.
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path)) Directory.CreateDirectory(path);
            string tempname = "", filename = "";
            UrlFileName(url, out filename, out tempname);
            tempname = path + "\\" + tempname;
            filename = path + "\\" + filename;
            // A leftover temp file must be removed because the file is opened with Append below
            // and would otherwise keep its stale bytes.
            if (File.Exists(tempname))
            {
                  File.Delete(tempname);
            }
            try
            {
                using (FileStream fs = new FileStream(tempname, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                    using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                    using (Stream ns = response.GetResponseStream())
                    {
                        // 创建缓存
                        byte[] bytes = new byte[1024];
                        // 读取首个缓存
                        long ret = ns.Read(bytes, 0, bytes.Length);
                        // Copies in 1024-byte chunks until Read returns 0 at the end of the
                        // stream.
                        while (ret > 0)
                        {
                            fs.Write(bytes, 0, (int)ret);
                            ret = ns.Read(bytes, 0, bytes.Length);
                        }
                        fs.Close();
                        ns.Close();
                    }
                }
                // The final file is replaced only after the download completes, so a failed
                // download leaves any earlier file intact.
                File.Copy(tempname, filename,true);
                File.Delete(tempname);
                return filename;
            }
            catch (Exception)
            {
                // Any failure returns an empty string and may leave the temp file behind.
                return "";
            }
        }
    }
}
