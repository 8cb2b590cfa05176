/*
 * The portals' stand-in as the service platform's session centre and cookie store (config.ini
 * [dqbm] urlbase_cookie), as 035's session-centre login (hhzx_login) and the cookie fetch after it
 * speak to them. With Key set ([dqbm] wg_jiami_cookie) the request and reply texts are AES-wrapped
 * (ECB, PKCS7, base64, the key's UTF-8 bytes), as the gateway's are.
 *   POST /V1.0/jszt/sessionCenter/getSessionInfo  hhbz DWSB: the fee portal session it holds for the
 *        company (qysh), code 0000; the company's login (kxzh, kxmm, AgentType) is kept with it
 *   POST /user/enterpriseInfoOpen/queryCookie     the kept login of the company (replaceQysh), code 200
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace EtaxPortal
{
    public partial class Portal
    {
        public string Key = "";
        public readonly Dictionary<string, JObject> Logins = new Dictionary<string, JObject>();

        private string SessionCenter(string path, string body)
        {
            JObject request = JObject.Parse(Cipher(body, false)), reply;
            string qysh = (string)request["qysh"];
            if (path == "/user/enterpriseInfoOpen/queryCookie")
            {
                qysh = (string)request["replaceQysh"];
                reply = Logins.ContainsKey(qysh) ? new JObject { { "code", "200" }, { "msg", "" }, { "data", Logins[qysh] } }
                    : new JObject { { "code", "500" }, { "msg", "未查询到企业的登录信息" } };
                return Cipher(reply.ToString(), true);
            }
            string session = Sessions.Where(s => s.Value == qysh).Select(s => s.Key).FirstOrDefault();
            if ((string)request["hhbz"] != "DWSB" || session == null)
                return Cipher(new JObject { { "code", "9999" }, { "msg", "会话中心无该企业的会话" } }.ToString(), true);
            JObject dwsb = new JObject { { "JSESSIONID", session }, { "route", "1" } };
            // the fee portal's login is a unit's: type 98
            Logins[qysh] = new JObject { { "qysh", qysh }, { "account", request["kxzh"] }, { "pwd", request["kxmm"] }, { "type", "98" },
                { "RegionCode", request["AgentType"] }, { "kxtxcatch", new JObject() }, { "DwsbfSession", dwsb } };
            reply = new JObject { { "code", "0000" }, { "msg", "" }, { "data", new JObject { { "dqbm", request["AgentType"] },
                { "hhsxx", new JObject { { "hhskey", Guid.NewGuid().ToString("N") } } }, { "hhxx", new JObject { { "dwsb", dwsb } } } } } };
            return Cipher(reply.ToString(), true);
        }

        private string Cipher(string text, bool encrypt)
        {
            if (Key == "") return text;
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(Key);
                aes.Mode = CipherMode.ECB;
                byte[] data = encrypt ? Encoding.UTF8.GetBytes(text) : Convert.FromBase64String(text);
                byte[] done = (encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor()).TransformFinalBlock(data, 0, data.Length);
                return encrypt ? Convert.ToBase64String(done) : Encoding.UTF8.GetString(done);
            }
        }
    }
}
