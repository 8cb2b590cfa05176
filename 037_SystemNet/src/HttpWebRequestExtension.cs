/*
 * Builds HttpWebRequest objects, first rewriting URLs that start with one fixed http host prefix
 * to https. For https URLs, Create sets process-wide ServicePointManager state (the certificate
 * callback and the allowed TLS versions), so later requests in the process are affected too. If
 * any of that setup throws, Create falls back to a plain WebRequest.Create.
 */
using System;

namespace System.Net
{
    /// <summary>
    /// 对HttpWebRequest扩展，支持https。
    /// </summary>
    class HttpWebRequestExtension
    {
        /// <summary>
        /// url修正 为http加https支持
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string tohttps(string url)
        {
            if (url.StartsWith("http://download.updates.example", StringComparison.OrdinalIgnoreCase))
            {
                url = url.Replace("http://", "https://").Replace("HTTP://", "HTTPS://");
            }
            return url;
        }

        /// <summary>
        /// 仅在证书无错误时接受
        /// </summary>
        private static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // Any error flag, such as a name mismatch or an untrusted chain, rejects the
            // connection.
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// 带https支持
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static HttpWebRequest Create(string url)
        {
            url = tohttps(url);

            HttpWebRequest req = null;
            if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    req = WebRequest.Create(url) as HttpWebRequest;
                    // Only requests that get through the try block are downgraded to HTTP/1.0.
                    req.ProtocolVersion = HttpVersion.Version10;
                }
                catch
                {
                    req = WebRequest.Create(url) as HttpWebRequest;
                }
            }
            else
            {
                // For a non-HTTP scheme such as ftp, the as cast yields null, which is returned to
                // the caller.
                req = WebRequest.Create(url) as HttpWebRequest;
            }
            return req;
        }
    }
}
