/*
 * Stand-in for the remote digital-invoice platform on 127.0.0.1: its login service (the tpass host's
 * /sys-api addresses), the sign-on of its sites (a GET of a site's address with a login code) and
 * the invoice platform's calls (with the dzfp-ssotoken cookie). It keeps in memory the accounts and
 * their companies (qdpt.txt), the request keys it hands out, the SMS codes it "sends" (printed, and
 * read back at /stub/sms?uuid=), the QR codes (scanned by the phone app at /stub/scan), the login
 * codes and the sessions, all from what it is sent. Requests come in the platform's envelope:
 * signed with HMAC-SHA256 and the datagram AES-ECB-enciphered with the key of the request's
 * natureuuid header; replies carry their datagram enciphered the same way.
 * Run: mono QdptPlatform.exe [port] [data file]; then set config.ini [dqbm] qdpt_host to
 * http://127.0.0.1:port beside QuaneTia.exe.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QdptPlatform
{
    public class Platform
    {
        class User { public string password, mobile, name, idcard; }
        class Relation { public string account, qysh, name, zrrlx; }
        /// <summary>a login: the account, the company it stands for, the identity type</summary>
        class Session { public string account, qysh, zrrlx; }
        class Qr { public string qysh, account = ""; }

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, User> users = new Dictionary<string, User>();
        readonly List<Relation> relations = new List<Relation>();
        readonly Dictionary<string, string> keys = new Dictionary<string, string>();
        readonly Dictionary<string, Session> pending = new Dictionary<string, Session>();
        readonly Dictionary<string, string[]> sms = new Dictionary<string, string[]>();
        readonly Dictionary<string, Qr> qrcodes = new Dictionary<string, Qr>();
        readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        readonly Dictionary<string, Session> tokens = new Dictionary<string, Session>();
        /// <summary>site tokens (the invoice platform's ssotoken, the e-tax sites') and the login token they came from</summary>
        readonly Dictionary<string, string> sites = new Dictionary<string, string>();
        readonly Random random = new Random();

        public string Url { get; private set; }

        public static void Main(string[] args)
        {
            Platform p = new Platform(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qdpt.txt"));
            p.Start(args.Length > 0 ? int.Parse(args[0]) : 18400);
            Console.WriteLine("listening on " + p.Url);
            Thread.Sleep(Timeout.Infinite);
        }

        public Platform(string dataFile)
        {
            foreach (string line in File.ReadAllLines(dataFile).Where(l => !l.StartsWith("#") && l.Contains("=")))
            {
                string key = line.Substring(0, line.IndexOf('='));
                string[] v = line.Substring(key.Length + 1).Split('|');
                if (key == "user")
                    users[v[0]] = new User { password = v[1], mobile = v[2], name = v[3], idcard = v[4] };
                else if (key == "relation")
                    relations.Add(new Relation { account = v[0], qysh = v[1], name = v[2], zrrlx = v[3] });
            }
        }

        /// <summary>port 0: a free port</summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    int status = 200;
                    string reply;
                    try
                    {
                        lock (users) reply = Answer(ctx, body, ref status);
                    }
                    catch (Exception e)
                    {
                        status = 500;
                        reply = e.Message;
                    }
                    byte[] b = Encoding.UTF8.GetBytes(reply);
                    ctx.Response.StatusCode = status;
                    ctx.Response.ContentType = "application/json;charset=UTF-8";
                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        string NewId(int n = 32)
        {
            return new string(Enumerable.Range(0, n).Select(i => "0123456789abcdef"[random.Next(16)]).ToArray());
        }

        static byte[] HexKey(string key)
        {
            return Enumerable.Range(0, key.Length / 2).Select(i => Convert.ToByte(key.Substring(i * 2, 2), 16)).ToArray();
        }

        static ICryptoTransform Cipher(string key, bool encrypt)
        {
            Aes aes = Aes.Create();
            aes.Key = HexKey(key);
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            return encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor();
        }

        static string Encrypt(string text, string key)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(Cipher(key, true).TransformFinalBlock(b, 0, b.Length));
        }

        static string Decrypt(string text, string key)
        {
            byte[] b = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(Cipher(key, false).TransformFinalBlock(b, 0, b.Length));
        }

        static string Sign(string text, string key)
        {
            using (HMACSHA256 h = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
                return BitConverter.ToString(h.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }

        static string Fail(string code, string msg)
        {
            return JsonConvert.SerializeObject(new { code, msg, encryptCode = "0", datagram = "" });
        }

        static string Ok(object datagram, string key)
        {
            return JsonConvert.SerializeObject(new { code = "1000", msg = "成功", encryptCode = "2", datagram = Encrypt(JsonConvert.SerializeObject(datagram), key) });
        }

        Session Login(JObject req)
        {
            string account = (string)req["account"] ?? "", qysh = (string)req["creditCode"] ?? "";
            Relation r = relations.FirstOrDefault(x => x.account == account && x.qysh == qysh);
            return new Session { account = account, qysh = qysh, zrrlx = r == null ? "" : r.zrrlx };
        }

        bool PasswordRight(JObject req)
        {
            return users.TryGetValue((string)req["account"] ?? "", out User u) && u.password == (string)req["password"];
        }

        /// <summary>a new login token for the session, with a login code for it</summary>
        object Token(Session s)
        {
            string token = NewId(), code = NewId();
            tokens[token] = s;
            codes[code] = token;
            return new { code, access_token = token };
        }

        /// <summary>a cookie of the request, read from its Cookie header as sent</summary>
        static string Cookie(HttpListenerRequest request, string name)
        {
            foreach (string part in (request.Headers["Cookie"] ?? "").Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim() == name) return part.Substring(eq + 1).Trim();
            }
            return "";
        }

        Session OfCookie(HttpListenerRequest request, string name, out string value)
        {
            value = Cookie(request, name);
            return tokens.TryGetValue(value, out Session s) ? s : null;
        }

        string Answer(HttpListenerContext ctx, string body, ref int status)
        {
            HttpListenerRequest request = ctx.Request;
            string path = request.Url.AbsolutePath;
            if (path.StartsWith("/stub/")) return Stub(path, request);
            if (path.StartsWith("/sys-api/")) return Login(path, request, body);
            if (request.QueryString["code"] != null)
            {
                // a site's sign-on: the login code for the site's token
                if (!codes.TryGetValue(request.QueryString["code"], out string token) || !tokens.ContainsKey(token))
                    return Fail("2101", "登录码无效");
                codes.Remove(request.QueryString["code"]);
                string site = NewId();
                sites[site] = token;
                return JsonConvert.SerializeObject(new { code = "1000", token = site, tokenKey = NewId(16), DZSWJ_TGC = "TGC-" + site });
            }
            // the invoice platform's calls, on the ssotoken of a login still standing
            string sso = Cookie(request, "dzfp-ssotoken");
            if (!sites.TryGetValue(sso, out string login) || !tokens.TryGetValue(login, out Session session))
            {
                status = 401;
                return JsonConvert.SerializeObject(new { Response = new { ResponseMetadata = new { Error = new { Code = "401", Message = "会话已失效" } } } });
            }
            if (path == "/ypfw/bgskssq/v1/cxDqSkssq")
                return JsonConvert.SerializeObject(new { Response = new { ResponseMetadata = new { RequestId = NewId() }, Data = new { Nsrsbh = session.qysh, Skssq = DateTime.Now.ToString("yyyyMM") } } });
            status = 404;
            return JsonConvert.SerializeObject(new { Response = new { ResponseMetadata = new { Error = new { Code = "404", Message = "接口不存在:" + path } } } });
        }

        string Stub(string path, HttpListenerRequest request)
        {
            switch (path)
            {
                case "/stub/sms":
                    // the code the account's phone got
                    return sms.Where(x => x.Value[0] == request.QueryString["uuid"]).Select(x => x.Value[1]).LastOrDefault() ?? "";
                case "/stub/scan":
                    // the phone app scans the QR code with its account
                    if (!qrcodes.TryGetValue(request.QueryString["qrcodeId"] ?? "", out Qr qr) || !users.ContainsKey(request.QueryString["account"] ?? ""))
                        return Fail("1006", "二维码无效");
                    qr.account = request.QueryString["account"];
                    return JsonConvert.SerializeObject(new { code = "1000" });
                case "/stub/browserLogin":
                    // a login at the platform's pages in the browser: the tokens it leaves there
                    JObject req = new JObject { ["account"] = request.QueryString["account"], ["password"] = request.QueryString["password"], ["creditCode"] = request.QueryString["creditCode"] };
                    if (!PasswordRight(req)) return Fail("1001", "账号或密码错误");
                    string token = NewId(), site = NewId();
                    tokens[token] = Login(req);
                    sites[site] = token;
                    return JsonConvert.SerializeObject(new { code = "1000", access_token = token, dzfp_ssotoken = site, tokenKey = NewId(16) });
            }
            return Fail("1404", "接口不存在");
        }

        string Login(string path, HttpListenerRequest request, string body)
        {
            string keyId = request.Headers["natureuuid"] ?? "";
            if (path == "/sys-api/v1.0/auth/white/getKey")
            {
                string id = NewId(), hex = NewId();
                keys[id] = hex;
                return JsonConvert.SerializeObject(new { code = "1000", msg = "成功", encryptCode = "0", datagram = new { hex_code = hex, head_info = id } });
            }
            if (!keys.TryGetValue(keyId, out string key)) return Fail("1002", "密钥已失效");
            JObject envelope = JObject.Parse(body);
            string datagram = (string)envelope["datagram"] ?? "";
            if (!string.Equals(Sign((string)envelope["zipCode"] + (string)envelope["encryptCode"] + datagram + (string)envelope["timestamp"], key), (string)envelope["signature"], StringComparison.OrdinalIgnoreCase))
                return Fail("1002", "密钥已失效");
            if ((string)envelope["encryptCode"] == "2") datagram = Decrypt(datagram, key);
            JObject req = datagram.StartsWith("{") ? JObject.Parse(datagram) : new JObject();
            Session own = OfCookie(request, "token", out string ownToken);
            switch (path)
            {
                case "/sys-api/v1.0/auth/enterprise/quick/accountLogin":
                    if (!PasswordRight(req)) return Fail("1001", "账号或密码错误");
                    if (Login(req).zrrlx == "") return Fail("1004", "账户未开通此企业");
                    return Ok(Token(Login(req)), key);
                case "/sys-api/v1.0/auth/enterprise/quick/factorAccountLogin":
                case "/sys-api/v1.0/auth/agency/quick/factorAccountLogin":
                    if (!PasswordRight(req)) return Fail("1001", "账号或密码错误");
                    if (Login(req).zrrlx == "") return Fail("1004", "账户未开通此企业");
                    string uuid = NewId();
                    pending[uuid] = Login(req);
                    string mobile = users[(string)req["account"]].mobile;
                    return Ok(new { uuid, mobile = mobile.Substring(0, 3) + "****" + mobile.Substring(7) }, key);
                case "/sys-api/v1.0/auth/user/second/sendSmsCodeByUuid":
                    if (!pending.TryGetValue((string)req["uuid"] ?? "", out Session p)) return Fail("1007", "请先登录");
                    string smscode_id = NewId(), smsCode = random.Next(1000000).ToString("D6");
                    sms[smscode_id] = new[] { (string)req["uuid"], smsCode };
                    Console.WriteLine("SMS to " + users[p.account].mobile + ": " + smsCode);
                    return Ok(new { smscode_id, mobile = users[p.account].mobile }, key);
                case "/sys-api/v1.0/auth/enterprise/quick/SmsMessageLogin":
                    if (!sms.TryGetValue((string)req["smscode_id"] ?? "", out string[] sent) || sent[0] != (string)req["uuid"] || sent[1] != (string)req["smsCode"])
                        return Fail("1005", "短信验证码错误");
                    sms.Remove((string)req["smscode_id"]);
                    Session waiting = pending[sent[0]];
                    pending.Remove(sent[0]);
                    return Ok(Token(waiting), key);
                case "/sys-api/v1.0/auth/oauth2/userinfo":
                    if (!tokens.TryGetValue((string)req["access_token"] ?? "", out Session u)) return Fail("1003", "登录已失效");
                    User user = users[u.account];
                    return Ok(new { creditCode = u.qysh, taxpayer_id = u.qysh, tax_file_no = "", trust_code = "", user_id = "U" + u.account, user_name = user.name, id_card = user.idcard, mobile = user.mobile, phone = user.mobile, relatedType = u.zrrlx }, key);
                case "/sys-api/v1.0/auth/oauth2/revokeToken":
                    if (!tokens.Remove((string)req["access_token"] ?? "")) return Fail("1003", "登录已失效");
                    return Ok(new { result = true }, key);
                case "/sys-api/v1.0/auth/oauth2/changeUser":
                    if (own == null) return Fail("1003", "登录已失效");
                    Relation r = relations.FirstOrDefault(x => x.account == own.account && x.qysh == (string)req["creditCode"]);
                    if (r == null) return Fail("1004", "账户未开通此企业");
                    tokens.Remove(ownToken);
                    return Ok(Token(new Session { account = own.account, qysh = r.qysh, zrrlx = r.zrrlx }), key);
                case "/sys-api/v1.0/auth/user/verifyLogin":
                    if (own == null) return Fail("2101", "登录已失效");
                    string code = NewId();
                    codes[code] = ownToken;
                    return Ok(new { code }, key);
                case "/sys-api/v1.0/auth/oauth2/verifyCode":
                    if (!codes.TryGetValue((string)req["code"] ?? "", out string byCode)) return Fail("2101", "登录码无效");
                    return Ok(new { access_token = byCode }, key);
                case "/sys-api/v1.0/idm/internal/relation/selectRelationList":
                    if (own == null) return Fail("1003", "登录已失效");
                    List<Relation> list = relations.Where(x => x.account == own.account).ToList();
                    return Ok(new { total = list.Count, relationList = list.Select(x => new { uniqueIdentity = x.qysh, enterpriseName = x.name, realationStatus = "00", zrrlx = x.zrrlx }) }, key);
                case "/sys-api/v1.0/auth/qrcodeLogin/createQRCode":
                case "/sys-api/v1.0/auth/qrCodeAuthApp/getQrCode":
                    string qrcodeId = NewId();
                    qrcodes[qrcodeId] = new Qr { qysh = (string)req["creditCode"] ?? "" };
                    return Ok(new { qrcodeId, qrcode = "tpass://qrlogin?id=" + qrcodeId }, key);
                case "/sys-api/v1.0/auth/qrcodeLogin/verifyQRCode":
                    if (!qrcodes.TryGetValue((string)req["qrcodeId"] ?? "", out Qr qr)) return Fail("1006", "二维码无效");
                    if (qr.account == "") return Ok(new { status = "0" }, key);
                    qrcodes.Remove((string)req["qrcodeId"]);
                    JObject scanned = new JObject { ["account"] = qr.account, ["creditCode"] = qr.qysh };
                    if (Login(scanned).zrrlx == "") return Fail("1004", "账户未开通此企业");
                    return Ok(Token(Login(scanned)), key);
            }
            return Fail("1404", "接口不存在");
        }
    }
}
