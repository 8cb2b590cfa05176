/*
 * Calls a route of this program's own 61617 server (FaPiaoService analys) the way its callers do:
 * the JSON is AES-CBC encrypted with the MD5 hex of the token (key its first 16 characters, IV the
 * next 16) and posted as {"data","token"}; the reply comes back as the server sends it.
 */
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using QuaneTia.Tool;

namespace Common
{
    class cntaxHttp
    {
        public static string postTo2_0(string url, string token, string json)
        {
            string keyHex;
            using (MD5 md5 = MD5.Create()) keyHex = md5.ComputeHashHex(Encoding.UTF8.GetBytes(token));
            string data = AESEncrypt.AesEncrypt(json, keyHex.Substring(0, 16), keyHex.Substring(16, 16));
            return WinService.HttpHelper.HttpPost(url, JsonConvert.SerializeObject(new { data = data, token = token }));
        }
    }
}
