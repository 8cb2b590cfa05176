/*
 * Stand-in for the remote 365 centre that QuaneTia's customer and product commands call, on 127.0.0.1
 * only. It keeps the customers and products it is sent, in memory, and answers from them:
 *   <url>/api/h51ykp/action (system.ini [LANVIREX] url, the requests 027 PackRequset.Pack_EN365 packs:
 *        form fields apiNo, apiUser, checkSum, method, p, time, version; p is AES-CBC text under the
 *        key the client holds, checkSum the MD5 of the fields with the key [LANVIREX] pk):
 *        updateKhxxList {"khxxs":[..]} and updateSpxxList {"spxxs":[..]} add or replace customers
 *        (by qysh and bm) and products (by qysh and id); plDeleteKhxxByQysh {"qysh","khxxtj":[{"bm"}]}
 *        and plDeleteSpxxByIds {"qysh","ids":[{"id"}]} delete them and count what was deleted.
 *   <url>/<interface code> (system.ini [W] Url, the signed envelopes of 010 _51InvPubIntf: datagram a
 *        PKCS#7 signed-and-enveloped message through the SOFC stand-in, signature the HMAC-SHA256 with
 *        [SPKH] p): gartevo.speedBilling.prefixQuery {"qymc"} lists the customers whose khmc holds the
 *        text (qydm = khsh), queryByCode {"qydm"} gives that customer's khmc, khsh, dzdh and yhzh, and
 *        gartevo.smartCoding.batchTaxCode [{"name"}] gives per item the products whose spmc holds the
 *        name, with their spbm and slv; h5.invoicePrintData.query (027 Inv13_51_Intf, the SaaS printing of 017
 *        LANVIREX.Printer, at appSettings UrlquanoVan) {"nsrsbh","fp_dm","fp_hm","kprq",..} gives the print data
 *        of the invoice it names (fpdysj: the Base64 of that invoice's fields); lanvirex.invoiceData.query
 *        (019 H5_Invoice.InvoiceData_Query, getfpxx getmodel 3) {"nsrsbh","fjh","fpzl_dm","kprqq","kprqz","cxys","ts"}
 *        gives {"fpzs","fpxx":[..]}: the invoices of invoices.json (beside the exe, a JSON array of invoices in the
 *        reply's fields; kprq yyyy-MM-dd HH:mm:ss) whose nsrsbh is the company's, kprq within kprqq..kprqz
 *        (yyyyMMddHHmmss) and fjh, fpzl_dm as asked when given, ts of them from the cxys-th; past the last it
 *        answers 1001, which ends the client's paging; lanvirex.invoiceInventory.query (019 H5_Invoice_Operate.SurplusStockQuery,
 *        the stock of getpzxx with a SaaS account) {"nsrsbh","fjh","fpzl_dm"} gives [{"fpzl_dm","dqfpdm","dqfphm","zsyfs"}]
 *        from rolls.json (beside the exe, a JSON array of rolls {"nsrsbh","fjh","fpzl_dm","fpdm","qshm","fs"}: code, first
 *        number, count): the company's rolls of that fjh and, when given, that fpzl_dm, less the invoices of invoices.json in
 *        them (same nsrsbh, fjh, fpzl_dm, fp_dm the roll's code, fp_hm within its numbers). One element per kind, as 016
 *        XxInterfaceChoose.FPZL makes one kind of each element: dqfpdm/dqfphm the lowest unused number of the kind's first roll
 *        not used up ("" when all are), zsyfs what all its rolls have left; no rolls, an empty array.
 *        The reply is enveloped for the certificate that signed the request.
 * Its own certificate and key are ca/center.pfx (password 123456) under the trust ca/ca.pem; the client
 * takes ca/ca.pem, ca/center.pem and ca/client.pfx ([SPKH] Pa=ca TF=ca.pem Pb=center.pem Pr=client.pfx PP=123456);
 * 036 _51CaToken takes the same as ca/trust.txt, ca/quanovan.cer and ca/AXHPT001.pfx, or ca/HBPT0001.pfx for a company
 * whose token comes from the HB platform (each under the password it holds); it signs with that platform's key.
 * Start: mono Center365Server.exe <port> <apiUser> <signKey> (the same signKey as [LANVIREX] pk and [SPKH] p, or the
 * platform key 036 signs with); the invoices.json beside this file holds the stand-in device company's two SaaS invoices,
 * rolls.json its rolls on extension 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Center365
{
    public class Center365Server
    {
        /// <summary>the AES key that the client's PackRequset shares with the centre</summary>
        private const string AesKey = "YOUR_AES_KEY_16B";
        private const string PfxPassword = "123456";

        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_signedAndEnvelopedMulti(string pB64Trusts, string pEncB64Cert
           , byte[] pSigPfx, int iSigPfxLen, string pPasswd, byte[] pInData, int iInDataLen, byte[] pOutData, ref int pIOutDataLen);

        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_unpackMulti(string pB64Trusts, byte[] pDecPfx, int iDecPfxLen, string pPasswd
           , byte[] pInData, int iInDataLen, byte[] pSigCert, ref int pISigCertLen, byte[] pOutData, ref int pIOutDataLen
           , byte[] pSubject, ref int pISubjectLen, byte[] pSerial, ref int pISerialLen);

        private readonly HttpListener listener = new HttpListener();
        private readonly string apiUser, signKey, trust;
        private readonly byte[] pfx;
        // qysh -> bm -> customer, qysh -> id -> product
        private readonly Dictionary<string, Dictionary<string, JObject>> customers = new Dictionary<string, Dictionary<string, JObject>>();
        private readonly Dictionary<string, Dictionary<string, JObject>> products = new Dictionary<string, Dictionary<string, JObject>>();
        private readonly List<JObject> invoices = new List<JObject>();
        private readonly List<JObject> rolls = new List<JObject>();

        public string Url { get; private set; }

        public Center365Server(int port, string apiUser, string signKey)
        {
            this.apiUser = apiUser;
            this.signKey = signKey;
            string ca = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ca");
            trust = File.ReadAllText(Path.Combine(ca, "ca.pem"));
            pfx = File.ReadAllBytes(Path.Combine(ca, "center.pfx"));
            string store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "invoices.json");
            if (File.Exists(store)) invoices = JArray.Parse(File.ReadAllText(store, Encoding.UTF8)).Children<JObject>().ToList();
            store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rolls.json");
            if (File.Exists(store)) rolls = JArray.Parse(File.ReadAllText(store, Encoding.UTF8)).Children<JObject>().ToList();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
        }

        public static void Main(string[] args)
        {
            Center365Server server = new Center365Server(int.Parse(args[0]), args[1], args[2]);
            server.Start();
            Console.WriteLine("listening on " + server.Url);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        private void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = listener.EndGetContext(ar); listener.BeginGetContext(OnRequest, null); }
            catch { return; }
            string answer;
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string path = ctx.Request.Url.AbsolutePath;
                lock (customers)
                    answer = path.EndsWith("/action") ? Center(HttpUtility.ParseQueryString(body.Length > 0 ? body : ctx.Request.Url.Query.TrimStart('?')))
                        : Envelope(path.Substring(path.LastIndexOf('/') + 1), JObject.Parse(body));
            }
            catch (Exception e)
            {
                answer = JsonConvert.SerializeObject(new { code = "1", msg = e.Message });
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            ctx.Response.ContentType = "application/json;charset=UTF-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private static string Reply(string code, string msg, object data)
        {
            return JsonConvert.SerializeObject(new { code, msg, data });
        }

        private string Center(System.Collections.Specialized.NameValueCollection form)
        {
            string method = form["method"];
            string p = Aes(form["p"]);
            string sum = Md5(string.Format("apiNo={0}&apiUser={1}&method={2}&p={3}&time={4}&version={5}&key={6}", form["apiNo"], form["apiUser"], method, p, form["time"], form["version"], signKey));
            if (form["apiUser"] != apiUser || !string.Equals(sum, form["checkSum"], StringComparison.OrdinalIgnoreCase))
                return Reply("1", "验签失败", null);
            JObject req = JObject.Parse(p);
            switch (method)
            {
                case "updateKhxxList": return Reply("0", "success", new { successCount = Keep(customers, req["khxxs"], "bm") });
                case "updateSpxxList": return Reply("0", "success", new { successCount = Keep(products, req["spxxs"], "id") });
                case "plDeleteKhxxByQysh": return Reply("0", "success", new { successCount = Delete(customers, req, "khxxtj", "bm") });
                case "plDeleteSpxxByIds": return Reply("0", "success", new { successCount = Delete(products, req, "ids", "id") });
                default: return Reply("1", "不支持的方法: " + method, null);
            }
        }

        private static int Keep(Dictionary<string, Dictionary<string, JObject>> store, JToken items, string key)
        {
            int n = 0;
            foreach (JObject item in items.Children<JObject>())
            {
                string qysh = (string)item["qysh"] ?? "";
                if (!store.ContainsKey(qysh)) store[qysh] = new Dictionary<string, JObject>();
                store[qysh][(string)item[key]] = item;
                n++;
            }
            return n;
        }

        private static int Delete(Dictionary<string, Dictionary<string, JObject>> store, JObject req, string list, string key)
        {
            Dictionary<string, JObject> own;
            if (!store.TryGetValue((string)req["qysh"] ?? "", out own)) return 0;
            return req[list].Count(item => own.Remove((string)item[key]));
        }

        private string Envelope(string interfaceCode, JObject env)
        {
            string fields = (string)env["interfaceCode"] + (string)env["zipCode"] + (string)env["encryptCode"] + (string)env["access_token"] + (string)env["datagram"] + (string)env["signtype"];
            string signature;
            using (HMACSHA256 mac = new HMACSHA256(Encoding.UTF8.GetBytes(signKey)))
                signature = BitConverter.ToString(mac.ComputeHash(Encoding.UTF8.GetBytes(fields))).Replace("-", "");
            if (!string.Equals(signature, (string)env["signature"], StringComparison.OrdinalIgnoreCase))
                return JsonConvert.SerializeObject(new { code = "1001", msg = "签名错误", datagram = (string)null, zipCode = "0" });
            string datagram = (string)env["datagram"];
            if ((string)env["zipCode"] == "1")
                using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(datagram)), CompressionMode.Decompress))
                    datagram = new StreamReader(zip, Encoding.UTF8).ReadToEnd();
            byte[] signer;
            JToken req = JToken.Parse(Unpack(Convert.FromBase64String(datagram), out signer));
            IEnumerable<JObject> all = customers.Values.SelectMany(c => c.Values);
            object answer;
            switch (interfaceCode)
            {
                case "gartevo.speedBilling.prefixQuery":
                    answer = all.Where(c => ((string)c["khmc"] ?? "").Contains((string)req["qymc"])).Select(c => new { qymc = (string)c["khmc"], qydm = (string)c["khsh"] }).ToList();
                    break;
                case "gartevo.speedBilling.queryByCode":
                    JObject found = all.FirstOrDefault(c => (string)c["khsh"] == (string)req["qydm"]);
                    if (found == null) return JsonConvert.SerializeObject(new { code = "1001", msg = "未找到企业", datagram = (string)null, zipCode = "0" });
                    answer = new { qymc = (string)found["khmc"], qysh = (string)found["khsh"], dzdh = (string)found["dzdh"], yhzh = (string)found["yhzh"] };
                    break;
                case "gartevo.smartCoding.batchTaxCode":
                    answer = req.Select(item => new
                    {
                        name = (string)item["name"], dw = (string)item["dw"], ggxh = (string)item["ggxh"],
                        codeList = products.Values.SelectMany(s => s.Values).Where(s => ((string)s["spmc"] ?? "").Contains((string)item["name"] ?? ""))
                            .Select(s => new { code = (string)s["spbm"], name = (string)s["spmc"], slv = (string)s["slv"], percent = "100" }).ToList()
                    }).ToList();
                    break;
                case "h5.invoicePrintData.query":
                    if (string.IsNullOrEmpty((string)req["fp_dm"]) || string.IsNullOrEmpty((string)req["fp_hm"]))
                        return JsonConvert.SerializeObject(new { code = "1001", msg = "发票代码号码不能为空", datagram = (string)null, zipCode = "0" });
                    answer = new { sjlx = "1", fpdysj = Convert.ToBase64String(Encoding.UTF8.GetBytes(req.ToString(Formatting.None))) };
                    break;
                case "lanvirex.invoiceData.query":
                    List<JObject> held = invoices.Where(f => (string)f["nsrsbh"] == (string)req["nsrsbh"]
                        && string.Compare(Digits(f["kprq"]), Digits(req["kprqq"])) >= 0 && string.Compare(Digits(f["kprq"]), Digits(req["kprqz"])) <= 0
                        && (string.IsNullOrEmpty((string)req["fjh"]) || (string)f["fjh"] == (string)req["fjh"])
                        && (string.IsNullOrEmpty((string)req["fpzl_dm"]) || (string)f["fpzl_dm"] == (string)req["fpzl_dm"])).ToList();
                    int from = (int?)req["cxys"] ?? 0, size = (int?)req["ts"] ?? 50;
                    if (from >= held.Count)
                        return JsonConvert.SerializeObject(new { code = "1001", msg = "查询条件下无发票数据", datagram = (string)null, zipCode = "0" });
                    answer = new { fpzs = held.Count.ToString(), fpxx = held.Skip(from).Take(size).ToList() };
                    break;
                case "lanvirex.invoiceInventory.query":
                    answer = rolls.Where(r => (string)r["nsrsbh"] == (string)req["nsrsbh"] && (string)r["fjh"] == (string)req["fjh"]
                        && (string.IsNullOrEmpty((string)req["fpzl_dm"]) || (string)r["fpzl_dm"] == (string)req["fpzl_dm"]))
                        .GroupBy(r => (string)r["fpzl_dm"]).Select(kind =>
                        {
                            List<string[]> left = kind.SelectMany(r => Unused(r).Select(n => new[] { (string)r["fpdm"], n })).ToList();
                            return new { fpzl_dm = kind.Key, dqfpdm = left.Count > 0 ? left[0][0] : "", dqfphm = left.Count > 0 ? left[0][1] : "", zsyfs = left.Count.ToString() };
                        }).ToList();
                    break;
                default:
                    return JsonConvert.SerializeObject(new { code = "1001", msg = "不支持的接口: " + interfaceCode, datagram = (string)null, zipCode = "0" });
            }
            return JsonConvert.SerializeObject(new { code = "0000", msg = "success", zipCode = "0", datagram = Pack(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer)), signer) });
        }

        /// <summary>the numbers of a roll that no invoice of invoices.json holds, in order, as many digits as its first number</summary>
        private IEnumerable<string> Unused(JObject roll)
        {
            string first = (string)roll["qshm"];
            HashSet<long> used = new HashSet<long>(invoices.Where(f => (string)f["nsrsbh"] == (string)roll["nsrsbh"] && (string)f["fjh"] == (string)roll["fjh"]
                && (string)f["fpzl_dm"] == (string)roll["fpzl_dm"] && (string)f["fp_dm"] == (string)roll["fpdm"]).Select(f => long.Parse((string)f["fp_hm"])));
            for (long n = long.Parse(first), end = n + long.Parse((string)roll["fs"]); n < end; n++)
                if (!used.Contains(n)) yield return n.ToString().PadLeft(first.Length, '0');
        }

        private static string Digits(JToken date)
        {
            string d = new string(((string)date ?? "").Where(char.IsDigit).ToArray());
            return d.Length >= 14 ? d.Substring(0, 14) : d.PadRight(14, '0');
        }

        private string Unpack(byte[] data, out byte[] signer)
        {
            byte[] cert = new byte[20480], subject = new byte[20480], serial = new byte[20480], plain = new byte[data.Length];
            int certLen = cert.Length, subjectLen = subject.Length, serialLen = serial.Length, outLen = plain.Length;
            if (alritec_PKCS7_unpackMulti(trust, pfx, pfx.Length, PfxPassword, data, data.Length, cert, ref certLen, plain, ref outLen, subject, ref subjectLen, serial, ref serialLen) != 0)
                throw new CryptographicException("数字信封错误");
            signer = cert.Take(certLen).ToArray();
            return Encoding.UTF8.GetString(plain, 0, outLen);
        }

        private string Pack(byte[] data, byte[] recipient)
        {
            string cert = Convert.ToBase64String(recipient);
            int len = 0;
            alritec_PKCS7_signedAndEnvelopedMulti(trust, cert, pfx, pfx.Length, PfxPassword, data, data.Length, null, ref len);
            byte[] outData = new byte[len];
            if (alritec_PKCS7_signedAndEnvelopedMulti(trust, cert, pfx, pfx.Length, PfxPassword, data, data.Length, outData, ref len) != 0)
                throw new CryptographicException("加密错误");
            return Convert.ToBase64String(outData, 0, len);
        }

        private static string Aes(string text)
        {
            using (RijndaelManaged aes = new RijndaelManaged { Key = Encoding.UTF8.GetBytes(AesKey), IV = Encoding.UTF8.GetBytes(AesKey), Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
            {
                byte[] data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }
    }
}
