/*
 * Stand-in for the remote deduction platform that the native client (stubs/Devices/fpdk.c, in place
 * of pelteria_fpdk_x86.dll) posts each call to, for the e-tax login (EtaxHost login) and for the
 * deduction records the invoice centre (SelteNia FPCService) is sent. It answers on 127.0.0.1 only and
 * keeps in memory, per taxpayer, the e-tax tickets it gave and the staff registered (platform.txt bsry,
 * which /nsrxx/query/bsry lists for a ticket; /fpdk/goto turns a ticket into a platform token), the
 * purchase invoices of platform.txt, their selection, the period
 * (the month before the current one), the statistics and the signature, changed by what it is sent;
 * Invoices.cs answers the invoice lists and details of those invoices (swszzh_cx, fpxz_fpcx) and, for a
 * ticket, the e-tax ledgers (nsrfp/query/fplbxx, fpdk/query/dkxx, fpdk/query/dkxxmx, nsrxx/query/pzhd, sbjk/query/jkzt: the VAT paid on the invoices the tax office issued).
 * Remote.cs answers the remote platforms of 017 RemotePlatforms.cs (HB registration, postal tax platform, SaaS ledger, BaiWan).
 * Run: mono DeductionPlatform.exe [port] [data file]; then point JxFile/JxConfig.ini [JxHBToken]
 * HbServiceUrl at http://127.0.0.1:port/, EtaxHost (QuaneTia.exe.config) at the same address and
 * SelteNia.ini [config] fpcurl at http://127.0.0.1:port/fpc/ (it keeps what it is sent and answers the detail state of invoices asked). For the invoice centre's company look-up
 * (SelteNia FPCService.khmhcx, jzkpurl = http://127.0.0.1:port/) it lists the companies of platform.txt qy
 * whose name or tax number contains the text asked. It also stands in for the licence server of 035
 * Register.is_sq (config.ini [register] url = http://127.0.0.1:port/register), which always refuses.
 * Over TLS on a second port (third argument, else 18391; FpdkHost = 127.0.0.1:<that port>) it answers the device's web login of
 * 035 deviceLogin (/NSbsqWW/test.do, /NSbsqWW/login.do) for the devices of platform.txt, with the certificate
 * tls.pem / tls.pvk (for 127.0.0.1 alone), which the client trusts once it is in Mono's store (cert-sync --user tls.pem).
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;

namespace DeductionPlatform
{
    public partial class Server
    {
        class Invoice
        {
            public string fpdm, fphm, kprq, xfmc, xfsh, je, se, fplx, gxzt = "0", gxsj = "", yxse = "";
            /// <summary>bdk: selected as not deductible; dk: issued by the tax office on the seller's behalf</summary>
            public bool bdk, dk;
            /// <summary>the amount with tax</summary>
            public string Jshj() { return (decimal.Parse(je) + decimal.Parse(se)).ToString("0.00"); }
        }

        class Taxpayer
        {
            public string qrmm = "", tjzt = "", tjjg = "", qrqmtjjg = "", sqsj = "", qmsj = "";
            public List<Invoice> invoices = new List<Invoice>();
            /// <summary>the invoice kinds approved (platform.txt pzhd: tax number, fplx, date, single-invoice limit)</summary>
            public List<string[]> pzhd = new List<string[]>();
        }

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Taxpayer> taxpayers = new Dictionary<string, Taxpayer>();
        readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        /// <summary>e-tax tickets (DZSWJ_TGC) and their taxpayer; the staff each taxpayer registered</summary>
        readonly Dictionary<string, string> tickets = new Dictionary<string, string>();
        readonly Dictionary<string, JArray> staff = new Dictionary<string, JArray>();
        /// <summary>the companies the look-up knows (platform.txt qy: tax number, name, address and phone, bank and account)</summary>
        readonly List<string[]> companies = new List<string[]>();
        /// <summary>the key (and IV) under which the invoice centre's client encrypts its look-up</summary>
        const string JzkpKey = "YOUR_16_CHAR_KEY";
        /// <summary>what the invoice centre and the licence server were sent: path, then body</summary>
        public readonly List<string> Records = new List<string>();
        /// <summary>the invoices (fpdm + fphm) whose details the invoice centre has been sent</summary>
        readonly HashSet<string> detailed = new HashSet<string>();
        /// <summary>the registered devices (device number to tax number) and the server packets given to their CLIENT-HELLO, by serverRandom</summary>
        readonly Dictionary<string, string> devices = new Dictionary<string, string>();
        readonly Dictionary<string, string> packets = new Dictionary<string, string>();
        /// <summary>the login page's version (test.do key3); a login must name it without its last part</summary>
        const string PageVersion = "80.0000493.1";

        public string Url { get; private set; }
        public string TlsHost { get; private set; }

        public static void Main(string[] args)
        {
            Server s = new Server(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "platform.txt"));
            int port = args.Length > 0 ? int.Parse(args[0]) : 18390;
            s.Start(port, args.Length > 2 ? int.Parse(args[2]) : 18391);
            Console.WriteLine("listening on " + s.Url + " and https://" + s.TlsHost + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public Server(string dataFile)
        {
            foreach (string line in File.ReadAllLines(dataFile).Where(l => !l.StartsWith("#") && l.Contains("=")))
            {
                string key = line.Substring(0, line.IndexOf('='));
                string[] v = line.Substring(key.Length + 1).Split('|');
                if (key == "account")
                    accounts[v[0] + "|" + v[1]] = v[2];
                else if (key == "bsry")
                {
                    if (!staff.ContainsKey(v[0])) staff[v[0]] = new JArray();
                    staff[v[0]].Add(new JObject { ["bsrType"] = v[1], ["xm"] = v[2], ["sfzjhm"] = v[3], ["mobile"] = v[4], ["bdgxId"] = v[0] + v[3], ["showInfo"] = v[2] });
                }
                else if (key == "device")
                    devices[v[1]] = v[0];
                else if (key == "qrmm")
                    Of(v[0]).qrmm = v[1];
                else if (key == "invoice")
                    Of(v[0]).invoices.Add(new Invoice { fpdm = v[1], fphm = v[2], kprq = v[3], xfmc = v[4], xfsh = v[5], je = v[6], se = v[7], fplx = v[8], dk = v.Length > 9 && v[9] == "1" });
                else if (key == "pzhd")
                    Of(v[0]).pzhd.Add(v);
                else if (key == "qy")
                    companies.Add(v);
            }
        }

        public void Start(int port, int tlsPort = 0)
        {
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            if (tlsPort > 0)
            {
                // Mono's HttpListener serves an https port with the certificate and key it finds as ~/.config/.mono/httplistener/<port>.cer and .pvk
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
                Directory.CreateDirectory(dir);
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tls.pem"), Path.Combine(dir, tlsPort + ".cer"), true);
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tls.pvk"), Path.Combine(dir, tlsPort + ".pvk"), true);
                TlsHost = "127.0.0.1:" + tlsPort;
                listener.Prefixes.Add("https://127.0.0.1:" + tlsPort + "/");
            }
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    MemoryStream body = new MemoryStream();
                    ctx.Request.InputStream.CopyTo(body);
                    string reply, path = ctx.Request.Url.AbsolutePath;
                    lock (taxpayers)
                        reply = path == "/upload" ? Upload(ctx.Request, body.ToArray()) : path == "/NSbsqWW/login.do" ? DeviceLogin(ctx.Request.QueryString["callback"], HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body.ToArray())))
                            : Answer(path, Encoding.UTF8.GetString(body.ToArray()), ctx.Request.Cookies["DZSWJ_TGC"]?.Value ?? "");
                    // the device login's pages are read as GB18030
                    byte[] b = Encoding.GetEncoding(path.StartsWith("/NSbsqWW/") ? "GB18030" : "UTF-8").GetBytes(reply);
                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        Taxpayer Of(string nsrsbh)
        {
            if (!taxpayers.TryGetValue(nsrsbh, out Taxpayer t))
                taxpayers[nsrsbh] = t = new Taxpayer();
            return t;
        }

        static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        string Answer(string path, string body, string tgc)
        {
            if (RemoteCalls.Contains(path))
                return Remote(path, body);
            if (path == "/register")
            {
                Records.Add("register " + body);
                return "{\"code\":\"1\",\"sq\":false,\"msg\":\"未授权\"}";
            }
            if (path == "/fpdk/goto" || path == "/nsrxx/query/bsry" || Ledgers.Contains(path))
            {
                // the e-tax calls with a ticket of /login: the jump into this platform, the taxpayer's staff, its ledgers
                if (!tickets.TryGetValue(tgc, out string owner))
                    return "{\"success\":false,\"message\":\"TimeOut\"}";
                if (Ledgers.Contains(path))
                    return Ledger(path, owner, body.StartsWith("{") ? JObject.Parse(body) : new JObject()).ToString();
                if (path == "/nsrxx/query/bsry")
                    return new JObject { ["success"] = true, ["value"] = staff.TryGetValue(owner, out JArray s) ? s : new JArray() }.ToString();
                string token = Guid.NewGuid().ToString("N");
                sessions[token] = owner;
                return new JObject { ["success"] = true, ["value"] = new JObject { ["token"] = token } }.ToString();
            }
            if (path == "/login")
            {
                // the e-tax login: JSON {nsrsbh, account, password}, a ticket for the right password
                JObject req = JObject.Parse(body);
                accounts.TryGetValue(req["nsrsbh"] + "|" + req["account"], out string password);
                if (password == null || password != (string)req["password"])
                    return "{\"success\":false,\"message\":\"用户名或密码错误\"}";
                string ticket = "TGC-" + Guid.NewGuid().ToString("N");
                tickets[ticket] = (string)req["nsrsbh"];
                return new JObject { ["success"] = true, ["value"] = new JObject { ["DZSWJ_TGC"] = ticket } }.ToString();
            }
            if (path == "/jzkp/appXxkp/bdEntMessage")
                return Companies(body);
            if (path.StartsWith("/fpc/"))
            {
                // the invoice centre keeps the deduction records it is sent
                Records.Add(path.Substring(5) + " " + body);
                JToken sent = body.StartsWith("{") ? JObject.Parse(body)["fpxx"] : null;
                // the detail state of the invoices asked: 1 when their details have been sent here before
                if (path.EndsWith("/searchMxztByFpdmAndFphm"))
                    return new JObject { ["code"] = "200", ["msg"] = "", ["data"] = new JArray((sent ?? new JArray()).Select(f => new JObject
                    {
                        ["fpdm"] = f["fpdm"], ["fphm"] = f["fphm"], ["mxzt"] = detailed.Contains((string)f["fpdm"] + (string)f["fphm"]) ? "1" : "0"
                    })) }.ToString();
                foreach (JToken f in (sent ?? new JArray()).Where(f => f["mxs"] != null && f["mxs"].HasValues))
                    detailed.Add((string)f["fpdm"] + (string)f["fphm"]);
                return new JObject { ["code"] = "200", ["msg"] = "", ["data"] = new JObject { ["cgzs"] = (sent?.Count() ?? 0).ToString(), ["sbzs"] = "0" } }.ToString();
            }
            NameValueCollection p = HttpUtility.ParseQueryString(body);
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (name == "get_login")
            {
                string token = Guid.NewGuid().ToString("N");
                sessions[token] = p["nsrsbh"];
                return Encode(new JObject { ["token"] = token, ["cert"] = p["nsrsbh"], ["qymc"] = p["nsrmc"] });
            }
            if (name == "test.do")
                return new JObject { ["key1"] = "200", ["key3"] = PageVersion, ["key7"] = Now() }.ToString();
            // every other call works on the session's taxpayer: an unknown token has timed out
            if (!sessions.TryGetValue(p["token"] ?? "", out string nsrsbh) || nsrsbh != p["cert"])
                return "6";
            Taxpayer t = Of(nsrsbh);
            DateTime period = DateTime.Today.AddMonths(-1);
            string ssq = period.ToString("yyyyMM");
            switch (name)
            {
                case "get_index_msg":
                    return Encode(Ok("key5", ssq + ";" + DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(1).AddDays(-1).ToString("yyyyMMdd"),
                        "key6", "20170101-" + period.AddDays(1 - period.Day).AddMonths(1).AddDays(-1).ToString("yyyyMMdd")));
                case "dkgxtj_dq_cx":
                    return Encode(Ok("key3", t.tjjg, "key4", t.qrqmtjjg, "key5", t.sqsj, "key6", t.tjzt, "key7", t.qmsj, "key8", "", "key9", ssq,
                        "key10", t.sqsj, "key11", t.qmsj, "key12", "", "key13", ""));
                case "fpdkgxcx":
                case "fpbdkgxcx":
                    return Encode(Query(t, name == "fpbdkgxcx", p));
                case "fpdkgxtj":
                case "fpbdkgxtj":
                    return Encode(Select(t, name == "fpbdkgxtj", p));
                case "dq_sqtj":
                    // statistics of the selected invoices by kind: deductible and not
                    if (t.tjzt == "02")
                        return Encode(Refuse("已确认签名"));
                    t.tjjg = t.qrqmtjjg = "";
                    foreach (var kind in t.invoices.Where(i => i.gxzt == "1").GroupBy(i => i.fplx))
                    {
                        var dk = kind.Where(i => !i.bdk).ToList();
                        var bdk = kind.Where(i => i.bdk).ToList();
                        t.tjjg += string.Join("=", kind.Key, dk.Count, Sum(dk, i => i.je), Sum(dk, i => i.yxse), bdk.Count, Sum(bdk, i => i.je), Sum(bdk, i => i.yxse)) + ";";
                        t.qrqmtjjg += string.Join("=", kind.Key, dk.Count, Sum(dk, i => i.je), Sum(dk, i => i.yxse)) + ";";
                    }
                    t.tjzt = "01";
                    t.sqsj = Now();
                    return Encode(Ok("key3", t.sqsj));
                case "dq_cxtj":
                    // withdraws the statistics, unless they are signed
                    if (t.tjzt == "02")
                        return Encode(Refuse("已确认签名，不能撤销统计"));
                    t.tjzt = t.tjjg = t.qrqmtjjg = t.sqsj = "";
                    return Encode(Ok());
                case "qrqm":
                    // the signature of the statistics under the confirmation password
                    if (p["password"] != t.qrmm)
                        return Encode(Ok("key3", "0", "key4", "0"));
                    if (t.tjzt != "01")
                        return Encode(Ok("key3", "0", "key4", "1"));
                    t.tjzt = "02";
                    t.qmsj = Now();
                    return Encode(Ok("key3", "1", "key4", "1"));
                case "dkgxtj_lssq_tjcx":
                    // a period's statistics: result and time of the application, known for the current period only
                    return Encode(p["tjyf"] == ssq ? Ok("key4", t.tjjg, "key5", t.sqsj) : Ok("key4", "", "key5", ""));
                case "fppldkgxsc":
                    // where the batch selection workbook goes
                    return HttpUtility.UrlEncode(Url + "upload?token=" + p["token"]);
                case "qydaxx":
                    return Encode(Ok("key6", t.qrmm == "" ? "0" : "1"));
                case "swszzh_cx":
                case "fpxz_fpcx":
                    return Encode(Invoices(name, nsrsbh, p));
            }
            return Encode(Refuse("不支持的功能:" + name));
        }

        /// <summary>
        /// The company look-up: {"data": percent-encoded AES (CBC, PKCS7) of {"qysh": the asker's tax number, "qymc": the text}},
        /// answered with the companies whose name or tax number contains the text (all for none), as a list of dzdh, qymc, qysh, yhzh.
        /// </summary>
        string Companies(string body)
        {
            JObject req;
            try
            {
                byte[] data = Convert.FromBase64String(HttpUtility.UrlDecode((string)JObject.Parse(body)["data"], Encoding.UTF8));
                using (RijndaelManaged aes = new RijndaelManaged { Key = Encoding.UTF8.GetBytes(JzkpKey), IV = Encoding.UTF8.GetBytes(JzkpKey), Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
                    req = JObject.Parse(Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length)));
            }
            catch (Exception)
            {
                return "{\"code\":\"400\",\"message\":\"请求数据有误\"}";
            }
            Records.Add("jzkp/appXxkp/bdEntMessage " + req.ToString(Newtonsoft.Json.Formatting.None));
            string text = ((string)req["qymc"] ?? "").Trim();
            JArray found = new JArray();
            foreach (string[] c in companies.Where(c => c[0].IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 || c[1].IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
                found.Add(new JObject { ["dzdh"] = c[2], ["qymc"] = c[1], ["qysh"] = c[0], ["yhzh"] = c[3] });
            return found.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// The device's web login, answered as JSONP under callback. CLIENT-HELLO (the device's hex hello "HELLO|device number|nonce")
        /// of a registered device under the page version gets a fresh server packet (key2) kept under a serverRandom (key3).
        /// CLIENT-AUTH must bring that serverRandom, the device's answer to the packet (the stand-in device's "AUTH|device number|"
        /// and the packet's hash) and the device's tax number as cert; it gets a session token "tax number~id" (key2).
        /// </summary>
        string DeviceLogin(string callback, NameValueCollection p)
        {
            JObject reply = new JObject { ["key1"] = "00", ["key2"] = "不支持的请求" };
            if (p["type"] == "CLIENT-HELLO")
            {
                string[] hello = Text(p["clientHello"]).Split('|');
                if (p["ymbb"] != PageVersion.Remove(PageVersion.LastIndexOf('.')))
                    reply["key2"] = "页面版本已更新，请刷新页面";
                else if (hello[0] != "HELLO" || hello.Length < 3 || !devices.ContainsKey(hello[1]))
                    reply["key2"] = "证书未在本平台登记";
                else
                {
                    string packet = Guid.NewGuid().ToString("N").ToUpper(), random = Guid.NewGuid().ToString("N");
                    packets[random] = hello[1] + "|" + packet;
                    reply = new JObject { ["key1"] = "01", ["key2"] = packet, ["key3"] = random };
                }
            }
            else if (p["type"] == "CLIENT-AUTH")
            {
                if (!packets.TryGetValue(p["serverRandom"] ?? "", out string sent))
                    reply["key2"] = "身份认证失败！原因：验证随机数有误";
                else
                {
                    packets.Remove(p["serverRandom"]);
                    string sbbh = sent.Substring(0, sent.IndexOf('|'));
                    uint sum = 0;
                    foreach (byte b in Bytes(sent.Substring(sbbh.Length + 1)))
                        sum = unchecked(sum * 31 + b);
                    if (Text(p["clientAuthCode"]) != "AUTH|" + sbbh + "|" + sum.ToString("x8"))
                        reply["key2"] = "身份认证失败！原因：签名验证失败";
                    else if (devices[sbbh] != p["cert"])
                        reply["key2"] = "证书与税号不符";
                    else
                    {
                        string token = devices[sbbh] + "~" + Guid.NewGuid().ToString("N");
                        sessions[token] = devices[sbbh];
                        reply = new JObject { ["key1"] = "03", ["key2"] = token, ["key3"] = null };
                    }
                }
            }
            return callback + "(" + reply.ToString(Newtonsoft.Json.Formatting.None) + ")";
        }

        static byte[] Bytes(string hex)
        {
            hex = hex ?? "";
            return Enumerable.Range(0, hex.Length / 2).Select(n => Convert.ToByte(hex.Substring(n * 2, 2), 16)).ToArray();
        }

        static string Text(string hex)
        {
            return Encoding.ASCII.GetString(Bytes(hex));
        }

        /// <summary>
        /// The batch selection: a workbook (multipart upload) whose rows are 是否勾选, 发票代码, 发票号码,
        /// 开票日期, 税额, 有效税额 under a header row, applied as fpdkgxtj applies a list.
        /// </summary>
        string Upload(HttpListenerRequest request, byte[] body)
        {
            if (!sessions.TryGetValue(request.QueryString["token"] ?? "", out string nsrsbh) || nsrsbh != request.Headers["nsrsbh"])
                return Ok("key1", "6", "key2", "登录超时").ToString();
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(body);
            string boundary = "--" + request.ContentType.Substring(request.ContentType.IndexOf("boundary=") + 9);
            int start = text.IndexOf("\r\n\r\n") + 4, end = text.IndexOf("\r\n" + boundary, start);
            var sheet = new HSSFWorkbook(new MemoryStream(body, start, end - start)).GetSheetAt(0);
            NameValueCollection list = new NameValueCollection();
            for (int r = 1; r <= sheet.LastRowNum; r++)
            {
                var row = sheet.GetRow(r);
                list.Add("zt", row.GetCell(0).StringCellValue);
                list.Add("fpdm", row.GetCell(1).StringCellValue);
                list.Add("fphm", row.GetCell(2).StringCellValue);
                list.Add("yxse", row.GetCell(5).StringCellValue);
            }
            if (list.Count == 0)
                return Ok("key1", "000").ToString();
            foreach (string key in list.AllKeys)
                list[key] = list[key].Replace(',', '=');
            return Select(Of(nsrsbh), false, list).ToString();
        }

        static string Sum(List<Invoice> invoices, Func<Invoice, string> amount)
        {
            return invoices.Sum(i => decimal.Parse(amount(i))).ToString("0.00");
        }

        /// <summary>one page (zero-based) of the taxpayer's invoices by selection state, dates, code and number</summary>
        JObject Query(Taxpayer t, bool bdk, NameValueCollection p)
        {
            string rzzt = p["rzzt"], rq_q = p["rq_q"] ?? "", rq_z = p["rq_z"] ?? "";
            var found = t.invoices.Where(i => (bdk ? rzzt != "1" || (i.gxzt == "1" && i.bdk) : rzzt == "1" ? i.gxzt == "1" && !i.bdk : rzzt != "0" || i.gxzt == "0")
                && (rq_q == "" || string.CompareOrdinal(i.kprq, rq_q) >= 0) && (rq_z == "" || string.CompareOrdinal(i.kprq, rq_z) <= 0)
                && (string.IsNullOrEmpty(p["fpdm"]) || i.fpdm == p["fpdm"]) && (string.IsNullOrEmpty(p["fphm"]) || i.fphm == p["fphm"])).ToList();
            int size = int.Parse(p["pagNums"]), page = int.Parse(p["page"]);
            JArray rows = new JArray();
            foreach (Invoice i in found.Skip(page * size).Take(size))
            {
                JArray row = new JArray(rows.Count + 1, i.fpdm, i.fphm, i.kprq, i.xfmc, i.je, i.se);
                if (!bdk)
                    row.Add(i.xfsh + "=" + (i.gxzt == "1" ? i.yxse : i.se));
                foreach (string v in new[] { "0", i.fplx, "0", i.gxzt, i.gxsj, "0" })
                    row.Add(v);
                rows.Add(row);
            }
            return Ok("key3", new JObject { ["aaData"] = rows }, "key4", found.Count.ToString());
        }

        /// <summary>selects (zt 1) or deselects (zt 0) the invoices listed '='-separated, before the statistics</summary>
        JObject Select(Taxpayer t, bool bdk, NameValueCollection p)
        {
            if (t.tjzt != "")
                return Refuse("已申请统计，不能勾选");
            string[] fpdm = p["fpdm"].Split('='), fphm = p["fphm"].Split('='), zt = p["zt"].Split('='), yxse = (p["yxse"] ?? "").Split('=');
            for (int n = 0; n < fpdm.Length; n++)
            {
                Invoice i = t.invoices.FirstOrDefault(o => o.fpdm == fpdm[n] && o.fphm == fphm[n]);
                if (i == null)
                    return Refuse("发票不存在:" + fpdm[n] + " " + fphm[n]);
                i.gxzt = zt[n] == "1" ? "1" : "0";
                i.bdk = bdk && i.gxzt == "1";
                i.gxsj = i.gxzt == "1" ? Now() : "";
                i.yxse = i.gxzt == "1" ? (n < yxse.Length && yxse[n] != "" ? yxse[n] : i.se) : "";
            }
            return Ok();
        }

        static JObject Ok(params object[] pairs)
        {
            JObject o = new JObject { ["key1"] = "200", ["key2"] = "" };
            for (int n = 0; n < pairs.Length; n += 2)
                o[(string)pairs[n]] = JToken.FromObject(pairs[n + 1]);
            return o;
        }

        static JObject Refuse(string message)
        {
            return new JObject { ["key1"] = "400", ["key2"] = message };
        }

        static string Encode(JObject o)
        {
            return HttpUtility.UrlEncode(o.ToString(Newtonsoft.Json.Formatting.None), Encoding.UTF8);
        }
    }
}
