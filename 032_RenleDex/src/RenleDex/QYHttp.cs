/*
 * Uploads one migration result to the migration platform (PublicVar.QyUploadUrl, not rebuilt
 * here): the JSON goes as a file of the given name in a multipart form; code is the reply text,
 * or the error when there is no reply.
 */
using RenleDex.CommonBase;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace RenleDex
{
    class QYHttp
    {
        public static bool BaseUpload(string path, string fileName, string json, out string code)
        {
            try
            {
                string boundary = "----" + Guid.NewGuid().ToString("N");
                var req = WebRequest.CreateHttp(PublicVar.QyUploadUrl.TrimEnd('/') + path);
                req.Method = "POST";
                req.ContentType = "multipart/form-data; boundary=" + boundary;
                byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + fileName + "\"\r\nContent-Type: application/json\r\n\r\n");
                byte[] data = Encoding.UTF8.GetBytes(json);
                byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                using (Stream s = req.GetRequestStream())
                {
                    s.Write(head, 0, head.Length);
                    s.Write(data, 0, data.Length);
                    s.Write(tail, 0, tail.Length);
                }
                using (var resp = (HttpWebResponse)req.GetResponse())
                using (var reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                    code = reader.ReadToEnd();
                LogHelper.Log(fileName + " 上传: " + code);
                return true;
            }
            catch (Exception ex)
            {
                code = ex.Message;
                LogHelper.Log(fileName + " 上传失败: " + code);
                return false;
            }
        }
    }
}
