/*
 * Stand-in for the remote tax-cloud service that FenteRio (008) registers a company with and that
 * HeTaxCloudToken.TokenMgr (020) asks for tokens: it answers on 127.0.0.1 only, keeps the orders it
 * is sent in memory, and answers every order as unpaid (Paid is set only by the tests).
 * Run: mono TaxCloudServer.exe [port]; point TaxCloudCfg.ini [taxcloud] url=http://127.0.0.1:port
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

namespace TaxCloudServer
{
    public class Server
    {
        /// <summary>the service's answer to payment; only tests set it</summary>
        public static bool Paid = false;
        public const string AesKey = "YOUR_AES_KEY_16B";
        readonly HttpListener listener = new HttpListener();
        // qysh -> itemCode -> "0" ordered, "1" opened
        readonly Dictionary<string, Dictionary<string, string>> items = new Dictionary<string, Dictionary<string, string>>();
        readonly Dictionary<string, List<JObject>> orders = new Dictionary<string, List<JObject>>();

        public string Url { get; private set; }

        public static void Main(string[] args)
        {
            Server s = new Server();
            s.Start(args.Length > 0 ? int.Parse(args[0]) : 18380);
            Console.WriteLine("listening on " + s.Url);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public void Start(int port)
        {
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = listener.EndGetContext(ar); listener.BeginGetContext(OnRequest, null); }
            catch { return; }
            string answer;
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (items) answer = Handle(ctx.Request.Url.AbsolutePath, ctx.Request.QueryString, body);
            }
            catch (Exception ex)
            {
                answer = JsonConvert.SerializeObject(new { code = "500", msg = ex.Message });
            }
            byte[] b = Encoding.UTF8.GetBytes(answer);
            ctx.Response.ContentType = "application/json;charset=UTF-8";
            ctx.Response.OutputStream.Write(b, 0, b.Length);
            ctx.Response.Close();
        }

        Dictionary<string, string> Items(string qysh)
        {
            if (!items.ContainsKey(qysh)) items[qysh] = new Dictionary<string, string>();
            return items[qysh];
        }

        string Handle(string path, System.Collections.Specialized.NameValueCollection q, string body)
        {
            string method = path.Substring(path.LastIndexOf('/'));
            switch (method)
            {
                case "/getAccessToken":
                    {
                        JObject req = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(body)));
                        Dictionary<string, string> own = Items((string)req["qysh"]);
                        string[] codes = (q["itemCodes"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        var result = codes.Select(c => new { itemCode = c, itemEndTime = "", itemResCode = !own.ContainsKey(c) ? "4000" : own[c] == "1" ? "1000" : "3000", itemMsg = "" }).ToList();
                        bool ok = codes.Length == 0 ? own.ContainsValue("1") : result.All(r => r.itemResCode == "1000");
                        string resp = JsonConvert.SerializeObject(new { code = ok ? "200" : "300", msg = ok ? "成功" : "项目未开通", token = ok ? Guid.NewGuid().ToString("N") : "", itemResult = result });
                        return Convert.ToBase64String(Encoding.UTF8.GetBytes(resp));
                    }
                case "/onlineOrdering":
                    {
                        JObject req = JObject.Parse(body);
                        Dictionary<string, string> own = Items((string)req["taxpayerId"]);
                        if (!own.ContainsKey((string)req["itemCode"])) own[(string)req["itemCode"]] = Paid ? "1" : "0";
                        return JsonConvert.SerializeObject(new { code = "200", msg = "已下单", pdfUrl = "" });
                    }
                case "/onlineRenewal":
                    {
                        JObject req = JObject.Parse(body);
                        if (!Paid) return JsonConvert.SerializeObject(new { code = "400", msg = "续期订单未支付" });
                        Items((string)req["taxpayerId"])[(string)req["itemCode"]] = "1";
                        return JsonConvert.SerializeObject(new { code = "200", msg = "已续期" });
                    }
            }
            // the order interfaces: p is the AES-encrypted {ptType, datagram}
            string p = Decrypt(q["p"]);
            JToken datagram = JObject.Parse(p)["datagram"];
            object inner;
            switch (method)
            {
                case "/orderBookingOnline":
                    {
                        string no = DateTime.Now.ToString("yyyyMMddHHmmssfff") + orders.Count;
                        orders[no] = datagram.Select(t => (JObject)t).ToList();
                        foreach (JObject o in orders[no])
                        {
                            Dictionary<string, string> own = Items((string)o["ratepayersCode"]);
                            if (!own.ContainsKey((string)o["itemCode"]) || Paid) own[(string)o["itemCode"]] = Paid ? "1" : "0";
                        }
                        inner = new { cOrderNo = no };
                        break;
                    }
                case "/orderBookingOnlineQuery":
                    {
                        List<JObject> list = orders[(string)datagram["cOrderNo"]];
                        var results = list.Select(o => new
                        {
                            cCode = Items((string)o["ratepayersCode"])[(string)o["itemCode"]] == "1" ? "1000" : "2000",
                            cMessage = Items((string)o["ratepayersCode"])[(string)o["itemCode"]] == "1" ? "成功" : "订单未支付",
                            cBusinessTaxNo = (string)o["ratepayersCode"],
                            iMachineNo = (string)o["machineNumber"],
                            cItemCode = (string)o["itemCode"]
                        }).ToList();
                        int ok = results.Count(r => r.cCode == "1000");
                        inner = new { successNum = ok.ToString(), failureNum = (results.Count - ok).ToString(), results };
                        break;
                    }
                case "/orderInfoQuery":
                    inner = new
                    {
                        authCode = "",
                        items = Items((string)datagram["ratepayersCode"]).Select(kv => new { itemCode = kv.Key, machineNo = (string)datagram["machineNumber"], authStatus = kv.Value }).ToList()
                    };
                    break;
                default:
                    return JsonConvert.SerializeObject(new { code = "404", msg = "no such method " + method });
            }
            var result2 = new { code = "1000", msg = "成功", datagram = JsonConvert.SerializeObject(inner) };
            return JsonConvert.SerializeObject(new { code = "0", msg = "成功", data = new { result = result2 } });
        }

        static string Decrypt(string p)
        {
            byte[] data = Convert.FromBase64String(p);
            using (RijndaelManaged aes = new RijndaelManaged { Key = Encoding.UTF8.GetBytes(AesKey), IV = Encoding.UTF8.GetBytes(AesKey), Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
        }
    }
}
