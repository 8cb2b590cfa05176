/*
 * Stand-in for the remote token and registration platforms that PublicInterface._51CaToken calls
 * (the HB provider API and the ZB PTS API). It listens on 127.0.0.1 only and answers from what it
 * is sent: a company must first register (regist51CloudProduct) and order its service items
 * (platformItem / ptsxdfwBatch); a token request for a company or item not ordered is refused.
 * HB bodies are {"data": urlencoded AES-CBC text} with the shared key (setting HbPtsKey); ZB bodies
 * are {"pd": AES text, "pk": RSA(aes key)} under this server's own RSA key, whose public half the
 * client is given through the setting ZbPtsPublicKey.
 * Start: mono CaTokenServer.exe <port> <hbKey>; it prints the three settings to give the client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CaToken
{
    public class CaTokenServer
    {
        private class Company
        {
            public string name;
            public string token;
            public HashSet<string> items = new HashSet<string>();
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Company> companies = new Dictionary<string, Company>();
        private readonly string hbKey;
        private readonly RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);
        private const string zbIV = "2624750004598718";
        public int Port { get; private set; }

        public CaTokenServer(int port, string hbKey)
        {
            Port = port;
            this.hbKey = hbKey;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public string HbUrl { get { return "http://127.0.0.1:" + Port + "/hb/"; } }
        public string ZbUrl { get { return "http://127.0.0.1:" + Port + "/zb/"; } }

        /// <summary>
        /// The public half of this server's RSA key as Base64 SubjectPublicKeyInfo (the form the
        /// client's openssl wrapper reads).
        /// </summary>
        public string PublicKey
        {
            get
            {
                RSAParameters p = rsa.ExportParameters(false);
                byte[] rsaKey = Der(0x30, Der(0x02, UnsignedInt(p.Modulus)).Concat(Der(0x02, UnsignedInt(p.Exponent))).ToArray());
                byte[] algId = Der(0x30, new byte[] { 0x06, 0x09, 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x01, 0x01, 0x01, 0x05, 0x00 });
                byte[] bits = Der(0x03, new byte[] { 0 }.Concat(rsaKey).ToArray());
                return Convert.ToBase64String(Der(0x30, algId.Concat(bits).ToArray()));
            }
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnContext, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        private void OnContext(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = listener.EndGetContext(ar);
                listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return;
            }
            string reply;
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                reply = Handle(ctx.Request.Url.AbsolutePath, body);
            }
            catch (Exception err)
            {
                ctx.Response.StatusCode = 400;
                reply = JsonConvert.SerializeObject(new { code = "9999", msg = err.Message, message = err.Message });
            }
            byte[] data = Encoding.UTF8.GetBytes(reply ?? "");
            if (reply == null) ctx.Response.StatusCode = 404;
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }

        public string Handle(string path, string body)
        {
            lock (companies)
            {
                if (path.StartsWith("/hb/"))
                {
                    string data = JObject.Parse(body)["data"].ToString();
                    JObject req = JObject.Parse(Aes(false, HttpUtility.UrlDecode(data, Encoding.UTF8), hbKey, hbKey));
                    switch (path.Substring(4))
                    {
                        case "ent/regist51CloudProduct": return HbRegist(req);
                        case "ent/platformItem": return HbPlatformItem(req);
                        case "token/get/api": return HbToken(req);
                    }
                }
                else if (path.StartsWith("/zb/"))
                {
                    JObject env = JObject.Parse(body);
                    string aeskey = Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(env["pk"].ToString()), false));
                    JObject req = JObject.Parse(Aes(false, env["pd"].ToString(), aeskey, zbIV));
                    switch (path.Substring(4))
                    {
                        case "ptsxdfwBatch": return ZbRegist(req);
                        case "getAccessToken": return ZbToken(req, req["xmdms"].ToString(), aeskey);
                        case "ykptoken": return ZbToken(req, "25100016", aeskey);
                    }
                }
            }
            return null;
        }

        private string HbRegist(JObject req)
        {
            string qysh = (string)req["ratepayersCode"];
            if (string.IsNullOrEmpty(qysh) || string.IsNullOrEmpty((string)req["corpName"]))
                return JsonConvert.SerializeObject(new { code = "9999", message = "企业税号、名称不能为空" });
            if (companies.ContainsKey(qysh))
                return JsonConvert.SerializeObject(new { code = "0001", message = "资质已存在" });
            companies[qysh] = new Company { name = (string)req["corpName"] };
            return JsonConvert.SerializeObject(new { code = "0000", message = "资质注册成功" });
        }

        private string HbPlatformItem(JObject req)
        {
            Company c;
            if (!companies.TryGetValue((string)req["qysh"] ?? "", out c))
                return JsonConvert.SerializeObject(new { code = "4001", message = "企业未注册" });
            var data = new List<object>();
            foreach (string xm in req["xmbm"].ToString().Split(','))
                data.Add(c.items.Add(xm) ? new { code = "0000", message = "订购成功" } : new { code = "0100", message = "已订购" });
            return JsonConvert.SerializeObject(new { code = "200", data = data });
        }

        private string HbToken(JObject req)
        {
            string token;
            string err = Token((string)req["qysh"], req["xmbm"].ToString(), out token);
            if (err != null)
                return JsonConvert.SerializeObject(new { code = "4001", msg = err });
            return JsonConvert.SerializeObject(new { code = "200", token = token });
        }

        private string ZbRegist(JObject req)
        {
            string qysh = (string)req["nsrsbh"];
            if (string.IsNullOrEmpty(qysh))
                return JsonConvert.SerializeObject(new { code = "001", msg = "企业税号不能为空" });
            Company c;
            bool existed = companies.TryGetValue(qysh, out c);
            if (!existed) companies[qysh] = c = new Company { name = (string)req["nsrmc"] };
            var results = new List<object>();
            foreach (JToken p in req["registProjectInfo"])
                results.Add(new { applyCode = c.items.Add(p["projectId"].ToString()) ? "0000" : "0100", applyMsg = p["projectName"].ToString() });
            return JsonConvert.SerializeObject(new { code = "000", result = new { registCode = existed ? "0100" : "0000", registMsg = "", applyResults = results } });
        }

        private string ZbToken(JObject req, string xmbm, string aeskey)
        {
            string token;
            string err = Token((string)req["nsrsbh"], xmbm, out token);
            if (err != null)
                return JsonConvert.SerializeObject(new { code = "100", msg = err });
            return JsonConvert.SerializeObject(new { code = "000", result = new { accesstoken = Aes(true, token, aeskey, zbIV) } });
        }

        /// <summary>
        /// A company gets one token once it is registered and has ordered every item asked for.
        /// </summary>
        private string Token(string qysh, string xmbm, out string token)
        {
            token = null;
            Company c;
            if (!companies.TryGetValue(qysh ?? "", out c))
                return "未查询到该企业的云开票注册信息！";
            if (xmbm.Split(',').Any(t => !c.items.Contains(t)))
                return "未订购该服务";
            if (c.token == null) c.token = Guid.NewGuid().ToString("N");
            token = c.token;
            return null;
        }

        private static string Aes(bool encrypt, string text, string key, string iv)
        {
            using (var rm = new RijndaelManaged { Key = Encoding.UTF8.GetBytes(key), IV = Encoding.UTF8.GetBytes(iv), Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
            {
                if (encrypt)
                {
                    byte[] b = Encoding.UTF8.GetBytes(text);
                    return Convert.ToBase64String(rm.CreateEncryptor().TransformFinalBlock(b, 0, b.Length));
                }
                byte[] c = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(rm.CreateDecryptor().TransformFinalBlock(c, 0, c.Length));
            }
        }

        private static byte[] UnsignedInt(byte[] v)
        {
            return (v[0] & 0x80) != 0 ? new byte[] { 0 }.Concat(v).ToArray() : v;
        }

        private static byte[] Der(byte tag, byte[] content)
        {
            int n = content.Length;
            byte[] len = n < 0x80 ? new[] { (byte)n } : n < 0x100 ? new byte[] { 0x81, (byte)n } : new byte[] { 0x82, (byte)(n >> 8), (byte)n };
            return new[] { tag }.Concat(len).Concat(content).ToArray();
        }

        public static void Main(string[] args)
        {
            var server = new CaTokenServer(args.Length > 0 ? int.Parse(args[0]) : 51619, args.Length > 1 ? args[1] : "0123456789abcdef");
            server.Start();
            Console.WriteLine("HbPtsUrl=" + server.HbUrl);
            Console.WriteLine("ZbPtsUrl=" + server.ZbUrl);
            Console.WriteLine("ZbPtsPublicKey=" + server.PublicKey);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
