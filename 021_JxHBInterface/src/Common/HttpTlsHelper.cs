/*
 * Upload of the batch-selection workbook to the address the fpdk library hands out; the reply
 * text (JSON with key1/key2) is returned, "" when the upload fails.
 */
using System;
using System.Net;
using System.Text;

namespace Common
{
    class HttpTlsHelper
    {
        public static string UploadFile(string url, string filename, string qysh, string token, string ymbb)
        {
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                using (WebClient client = new WebClient())
                {
                    client.Headers.Add("nsrsbh", qysh);
                    client.Headers.Add("token", token);
                    client.Headers.Add("ymbb", ymbb);
                    return Encoding.UTF8.GetString(client.UploadFile(url, "POST", filename));
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("UploadFile:" + url + "," + ex.Message);
                return "";
            }
        }
    }
}
