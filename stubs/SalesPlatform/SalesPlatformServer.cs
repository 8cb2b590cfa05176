/*
 * Stand-in for the remote sales platform (Nuonuo) that 023 NuoNuoClass and 029 nuonuo call. It
 * listens on 127.0.0.1 only (the client's nuonuo.Model.url settings point at it) and answers from
 * what it holds: the companies of its data file (tax number, account and password, the device with
 * its extension number and online state, the invoice stock per invoice line), the sessions it hands
 * out at login, and the invoices it is sent. An issued invoice takes the next number of its line's
 * stock and is found again by its serial; the invoice check platform's verify call (022 FPCY, its
 * address FPCY.ini [FPCY] url) is answered here too, from the invoices issued. A login with an account it does not hold answers that the
 * company is not registered; Register adds a company, and only the tests call it.
 * Start: mono SalesPlatformServer.exe <port> [companies.json]
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SalesPlatform
{
    public class SalesPlatformServer
    {
        public class Stock
        {
            public string invoiceLine;
            public string typeCode;
            public string invoiceNumStart;
            public int invoiceRemainNum;
        }

        public class Company
        {
            public string taxNum;
            public string name;
            public string account;
            public string password;
            public string machineCode;
            public string extNum;
            public string online = "1";
            public string singleBillingLimit = "99999.99";
            public List<Stock> stock = new List<Stock>();
        }

        private class Invoice
        {
            public string id;
            public string taxNum;
            public string invoiceLine;
            public string fpdm;
            public string fphm;
            public string buyerName;
            public string amount;
            public string addTime;
        }

        private readonly TcpListener listener;
        private readonly List<Company> companies = new List<Company>();
        private readonly Dictionary<string, Company> sessions = new Dictionary<string, Company>();
        private readonly List<Invoice> invoices = new List<Invoice>();
        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }

        public SalesPlatformServer(int port, string companiesFile)
        {
            Port = port;
            if (!string.IsNullOrEmpty(companiesFile))
                companies.AddRange(JsonConvert.DeserializeObject<List<Company>>(File.ReadAllText(companiesFile)));
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Register(Company company)
        {
            lock (companies) companies.Add(company);
        }

        public void Start()
        {
            listener.Start();
            listener.BeginAcceptTcpClient(OnClient, null);
        }

        public void Stop()
        {
            listener.Stop();
        }

        /// <summary>
        /// One HTTP request a connection. A plain socket rather than HttpListener: the client names
        /// the platform's own host in its Host header, which an HttpListener on 127.0.0.1 refuses.
        /// </summary>
        private void OnClient(IAsyncResult ar)
        {
            TcpClient client;
            try
            {
                client = listener.EndAcceptTcpClient(ar);
                listener.BeginAcceptTcpClient(OnClient, null);
            }
            catch (Exception)
            {
                return;
            }
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                string reply, session = null;
                try
                {
                    string[] request = ReadLine(stream).Split(' ');
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string line = ReadLine(stream); line != ""; line = ReadLine(stream))
                        headers[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();
                    string length;
                    byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
                    for (int read = 0; read < body.Length;)
                        read += stream.Read(body, read, body.Length - read);
                    var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                    string path = request[1].Split('?')[0];
                    if (request[1].Contains("?"))
                        form.Add(HttpUtility.ParseQueryString(request[1].Substring(request[1].IndexOf('?') + 1)));
                    string cookie;
                    headers.TryGetValue("Cookie", out cookie);
                    cookie = (cookie ?? "").Split(';').Select(c => c.Trim()).Where(c => c.StartsWith("SCSESSIONID=")).Select(c => c.Substring(12)).FirstOrDefault();
                    reply = path.StartsWith("/middleground/") ? Check(path, Encoding.UTF8.GetString(body)) : Handle(path, form, cookie, out session);
                }
                catch (Exception err)
                {
                    reply = Answer("9999", err.Message);
                }
                byte[] data = Encoding.UTF8.GetBytes(reply);
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json;charset=UTF-8\r\nContent-Length: " + data.Length
                    + (session == null ? "" : "\r\nSet-Cookie: SCSESSIONID=" + session + "; Path=/") + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(data, 0, data.Length);
            }
        }

        private static string ReadLine(Stream stream)
        {
            var line = new List<byte>();
            for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
                if (b != '\r') line.Add((byte)b);
            return Encoding.UTF8.GetString(line.ToArray());
        }

        private static string Answer(string status, string message, object data = null)
        {
            return JsonConvert.SerializeObject(new { status, message, data });
        }

        public string Handle(string path, System.Collections.Specialized.NameValueCollection form, string cookie, out string session)
        {
            session = null;
            lock (companies)
            {
                if (path == "/login.do")
                {
                    Company c = companies.FirstOrDefault(t => t.taxNum == form["taxNum"] && t.account == form["account"]);
                    if (c == null)
                        return Answer("9999", "该企业未在平台注册");
                    if (Md5(c.password) != form["password"])
                        return Answer("9999", "账号或密码错误");
                    session = Guid.NewGuid().ToString("N");
                    sessions[session] = c;
                    return Answer("200", "");
                }
                Company company;
                if (!sessions.TryGetValue(cookie ?? "", out company))
                    return Answer("302", "请重新登录");
                switch (path)
                {
                    case "/api/invoice/webKp/index.do":
                        return Answer("200", "", new { underPoint = "0", allowTaxRateList = new[] { "0.13", "0.09", "0.06", "0.03" } });
                    case "/api/invoice/env/monitor.do":
                        return Answer("200", "", new
                        {
                            list = new[] { new { machineCode = company.machineCode, extNum = company.extNum, onlineStatus = company.online,
                                reportTaxClearCardVoList = company.stock.Select(s => new { invoiceLine = s.invoiceLine, lockDate = DateTime.Now.AddMonths(1).ToString("yyyy-MM-15"),
                                    reportTaxStatus = "0", clearCardStatus = "0", singleBillingLimit = company.singleBillingLimit, offlineTime = "72", offlineAmount = company.singleBillingLimit }) } }
                        });
                    case "/api/invoice/env/stock.do":
                        return Answer("200", "", new
                        {
                            list = new[] { new { machineCode = company.machineCode, extNum = company.extNum,
                                invoiceStockVos = company.stock.Select(s => new { invoiceLine = s.invoiceLine, typeCode = s.typeCode, invoiceNumStart = s.invoiceNumStart,
                                    invoiceNumEnd = (long.Parse(s.invoiceNumStart) + s.invoiceRemainNum - 1).ToString("00000000"), invoiceRemainNum = s.invoiceRemainNum.ToString() }) } }
                        });
                    case "/api/invoice/webKp/manualKp.do":
                        return Issue(company, JObject.Parse(form["order"]));
                    case "/api/invoice/webKp/queryKpInvoiceResult.do":
                        {
                            Invoice i = Find(company, form["invoiceId"]);
                            return i == null ? Answer("9999", "未找到该发票") : Answer("200", "", new { status = "开票完成", fpdm = i.fpdm, fphm = i.fphm, fpqqlsh = i.id });
                        }
                    case "/api/invoice/webkp/invoiceList/getGoodsdetail.do":
                        {
                            Invoice i = Find(company, form["fpqqlsh"]);
                            return i == null ? Answer("9999", "未找到该发票") : Answer("200", "", new
                            {
                                invoice = new { invoiceType = "1", invoiceLine = i.invoiceLine, buyerName = i.buyerName, addTime = i.addTime, updateTime = i.addTime,
                                    invoiceDate = i.addTime, pdfUrl = Url + "/pdf/" + i.id }
                            });
                        }
                    case "/api/invoice/webkp/invoiceList/queryInvoiceList.do":
                        {
                            List<Invoice> list = invoices.Where(t => t.taxNum == company.taxNum && (string.IsNullOrEmpty(form["invoiceLine"]) || t.invoiceLine == form["invoiceLine"])).ToList();
                            return Answer("200", "", new
                            {
                                aCount = list.Count.ToString(),
                                list = list.Select(i => new { c_fpqqlsh = i.id, fpdm = i.fpdm, fphm = i.fphm, c_status = "开票完成", invoiceLine = i.invoiceLine, c_buyername = i.buyerName, invoice_exception = "" })
                            });
                        }
                    case "/api/invoice/webkp/invoiceList/printInvoiceDecrypt.do":
                        {
                            Invoice i = Find(company, form["fpqqlsh"]);
                            return i == null ? Answer("9999", "未找到该发票") : Answer("200", "", new { invoiceId = i.id });
                        }
                }
                return Answer("404", "不支持的接口：" + path);
            }
        }

        private Invoice Find(Company company, string id)
        {
            return invoices.FirstOrDefault(t => t.taxNum == company.taxNum && t.id == id);
        }

        /// <summary>
        /// 开票：销方须是登录的企业，票种须有库存，取下一个号码
        /// </summary>
        private string Issue(Company company, JObject order)
        {
            if ((string)order["saletaxnum"] != company.taxNum)
                return Answer("9999", "销方税号与登录企业不一致");
            if (order["detail"] == null || !order["detail"].Any())
                return Answer("9999", "发票明细不能为空");
            Stock stock = company.stock.FirstOrDefault(s => s.invoiceLine == (string)order["invoiceLine"]);
            if (stock == null || stock.invoiceRemainNum <= 0)
                return Answer("9999", "该票种无可用库存");
            var invoice = new Invoice
            {
                id = DateTime.Now.ToString("yyMMddHHmmss") + (invoices.Count + 1).ToString("0000"),
                taxNum = company.taxNum,
                invoiceLine = stock.invoiceLine,
                fpdm = stock.typeCode,
                fphm = stock.invoiceNumStart,
                buyerName = (string)order["buyername"],
                amount = (string)order["bhtaxtotal"] ?? "0",
                addTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            };
            stock.invoiceNumStart = (long.Parse(stock.invoiceNumStart) + 1).ToString("00000000");
            stock.invoiceRemainNum--;
            invoices.Add(invoice);
            return Answer("200", "", invoice.id);
        }

        /// <summary>
        /// 发票查验（查验平台）：请求与答复都是 AES 报文；查验的是本平台开出的发票，代码、号码和金额都对上才是真票
        /// </summary>
        private string Check(string path, string body)
        {
            JObject req = JObject.Parse(Aes(false, (string)JObject.Parse(body)["params"]));
            object data;
            lock (companies)
            {
                Invoice i = invoices.FirstOrDefault(t => t.fpdm == (string)req["fpdm"] && t.fphm == (string)req["fphm"] && decimal.Parse(t.amount) == decimal.Parse((string)req["je"] ?? "0"));
                var info = i == null ? (object)new { resultCode = "0006", resultTip = "发票信息不一致" }
                    : new { resultCode = "0001", resultTip = "查验成功", invoiceCode = i.fpdm, invoiceNo = i.fphm, salerTaxNo = i.taxNum, buyerName = i.buyerName, invoiceAmount = i.amount, invoiceDate = i.addTime };
                data = new { code = "1000", datagram = new { invoiceList = new[] { new { invoiceInfo = info } } } };
            }
            return Aes(true, JsonConvert.SerializeObject(path.EndsWith("/invoiceVerify") ? new { code = "200", data } : (object)new { code = "404", msg = "不支持的接口" }));
        }

        private static string Aes(bool encrypt, string text)
        {
            using (var aes = new RijndaelManaged { Key = Encoding.UTF8.GetBytes("AES_KEY_16_BYTES"), IV = Encoding.UTF8.GetBytes("AES_IV_16_BYTES_"), Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
            {
                if (encrypt)
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
                }
                byte[] cipher = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")).Select(b => b.ToString("x2")));
        }

        public static void Main(string[] args)
        {
            var server = new SalesPlatformServer(args.Length > 0 ? int.Parse(args[0]) : 51620,
                args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "companies.json"));
            server.Start();
            Console.WriteLine("NuonuoUrl=" + server.Url);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
