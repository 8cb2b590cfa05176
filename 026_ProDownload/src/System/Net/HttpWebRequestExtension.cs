/*
 * Create runs every address through tohttps, then, for https addresses, sets global
 * ServicePointManager options before it creates the request.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace System.Net
{
    class HttpWebRequestExtension
    {
	/// <summary> 
    /// 兼容https的请求 
    /// </summary> 

        public static string tohttps(string url)
        {
                    // The prefix test ignores case, so addresses on other hosts and addresses that
                    // already use https pass through unchanged.
                    if (url.StartsWith("http://download.vendor.example", StringComparison.OrdinalIgnoreCase))
                    {
                        url = url.Replace("http://", "https://").Replace("HTTP://", "HTTPS://");
                    }  
           return url;
        }

        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Any chain or name error rejects the certificate, and the request then fails.
            return errors == SslPolicyErrors.None;
        }

        public static HttpWebRequest Create(string url)
        {
            url = tohttps(url);

            HttpWebRequest result = null;

            if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    // These settings are static, so they apply to every later request in the
                    // process, not only this one.
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                    result = WebRequest.Create(url) as HttpWebRequest;
                    // Only the secure request is forced to HTTP 1.0.
                    result.ProtocolVersion = HttpVersion.Version10;
                }
                catch
                {
                    // The fallback request keeps the default HTTP version.
                    result = WebRequest.Create(url) as HttpWebRequest; 
                }
            }
            else
            {
                result = WebRequest.Create(url) as HttpWebRequest;
            }

            return result;
        }
    }
}
