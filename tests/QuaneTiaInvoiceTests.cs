using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using InterfaceModel;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // QuaneTia's invoice commands of Funs.InvoiceFetch.cs, Funs.InvoiceFetchList.cs and Funs.C51AndInvoiceKinds.cs through Funs.main, and ModelFunc's invoice matching.
    [Collection("EtaxHost")]
    public class QuaneTiaInvoiceTests
    {
        [Fact]
        public void GetfpxxAsksEtaxLedgerWithTicket_FailedLedgerAnswers901()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            // the e-tax stand-in: every query is refused as a timed-out session
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var seen = new List<string>();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    lock (seen) seen.Add(ctx.Request.Url.AbsolutePath + " " + ctx.Request.Headers["Cookie"]);
                    byte[] b = Encoding.UTF8.GetBytes("{\"success\":false,\"message\":\"登录超时\"}");
                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                    ctx.Response.Close();
                }
            });
            try
            {
                Type.GetType("ChinaTax.Business.EtaxPost, ChinaTax", true).GetField("Host").SetValue(null, url);
                Type type = Assembly.Load("QuaneTia").GetType("WinService.Funs");
                object funs = Activator.CreateInstance(type, true);
                string qy = "{\"qy\":[{\"OptID\":\"xx\",\"getmodel\":\"2\",\"datamodel\":\"2\",\"dayonly\":\"0\",\"EtaxCardId\":\"130100199001010011\",\"EtaxPwd\":\"p\","
                    + "\"DZSWJ_TGC\":\"tgc-inv\",\"params\":{\"qysh\":\"91130100INV\",\"kssj\":\"2024-01\",\"jssj\":\"2024-01\",\"fjh\":\"0\"}}]}";
                string data = "{\"runmodel\":\"1\",\"openkey\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(qy)) + "\"}";

                JObject res = JObject.Parse((string)type.GetMethod("main").Invoke(funs, new object[] { "getfpxx", data }));
                Assert.Equal(901, (int)res["state"]["code"]);
                Assert.StartsWith("销项获取失败", res["state"]["detail"].ToString());
                lock (seen) Assert.Contains("/nsrfp/query/fplbxx DZSWJ_TGC=tgc-inv", seen);
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void GetpzxxReadsInvoiceKindsFromEtaxAndSendsThemToFpc()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            // e-tax stand-in answers the approved invoice kinds; the FPC stand-in takes the device record
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var sent = new TaskCompletionSource<string>();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    string reply = "{\"success\":false,\"message\":\"查询失败\"}";
                    if (ctx.Request.Url.AbsolutePath == "/nsrxx/query/pzhd")
                        reply = "{\"success\":true,\"value\":[{\"fpzlmc\":\"增值税专用发票\",\"pzrq\":\"2024-01-01\",\"dffpzgkpxe\":\"100000\"}]}";
                    else if (ctx.Request.Url.AbsolutePath == "/fpc/sbxxSkxx/saveOrUpdateInfo")
                    {
                        reply = "{\"code\":\"200\",\"message\":\"\"}";
                        sent.TrySetResult(body);
                    }
                    byte[] b = Encoding.UTF8.GetBytes(reply);
                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                    ctx.Response.Close();
                }
            });
            try
            {
                Type.GetType("ChinaTax.Business.EtaxPost, ChinaTax", true).GetField("Host").SetValue(null, url);
                SelteNia.FPCService.urlbase = url + "fpc/";
                tokenadmin.setDZSWJ_TGC("91130100PZ", "tgc-pz");
                Type type = Assembly.Load("QuaneTia").GetType("WinService.Funs");
                object funs = Activator.CreateInstance(type, true);
                string qy = "{\"qy\":[{\"progress\":\"pz1\",\"qysh\":\"91130100PZ\",\"sksb\":[{\"fjh\":\"0\",\"sbbh\":\"661234567890\",\"sblx\":\"1\"}]}]}";

                JObject res = JObject.Parse((string)type.GetMethod("main").Invoke(funs, new object[] { "getpzxx", Convert.ToBase64String(Encoding.UTF8.GetBytes(qy)) }));
                Assert.Equal(200, (int)res["state"]["code"]);
                Assert.True(sent.Task.Wait(30000));
                JObject sbxx = (JObject)JArray.Parse(sent.Task.Result)[0];
                Assert.Equal("91130100PZ", sbxx["nsrsbh"].ToString());
                Assert.Equal("661234567890", sbxx["sbbh"].ToString());
                Assert.Equal("100000", sbxx["pzsqxx"][0]["dzkpxe"].ToString());
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void PutConfirmsInvoiceAndKeepsIt_MatchAndAddCarryKeptValues()
        {
            FPXX set = new FPXX();
            set.FPC.fpxx.Add(new fpxx { fpdm = "1300241130", fphm = "00000001", jxxbs = "1", fpzl = "01", hjje = "100.00", gfsh = "91130100A" });
            set.FPC.fpxx.Add(new fpxx { fpdm = "1300241130", fphm = "00000002", jxxbs = "2", fpzl = "01" });

            // put: confirmed values go onto the invoice of the same code and number, the rest is kept
            ModelFunc.put(set, new FPXX { fpxx = new List<fpxx> { new fpxx { fpdm = "1300241130", fphm = "00000001", cpybs = "0", djh = "d1", fpztdm = "2", gfsbh = "91130100A" } } });
            Assert.Equal(2, set.FPC.fpxx.Count);
            Assert.Equal("2", set.FPC.fpxx[0].fpztdm);
            Assert.Equal("d1", set.FPC.fpxx[0].djh);
            Assert.Equal("100.00", set.FPC.fpxx[0].je);
            Assert.Equal("1", set.FPC.fpxx[0].fptype);
            // an invoice not in the set is added
            ModelFunc.put(set, new FPXX { fpxx = new List<fpxx> { new fpxx { fpdm = "1300241130", fphm = "00000003", jxxbs = "2", fpztdm = "1", djh = "d3" } } });
            Assert.Equal(3, set.FPC.fpxx.Count);

            // kept invoices: input ones through getPP, output ones through getPPXX
            Assert.Contains(ModelFunc.getPP(), f => f.fphm == "00000001" && f.djh == "d1");
            Assert.DoesNotContain(ModelFunc.getPP(), f => f.fphm == "00000003");
            Assert.Contains(ModelFunc.getPPXX(), f => f.fphm == "00000003");

            // match carries kept values onto a fresh set; other invoices stay as they are
            FPXX fresh = new FPXX();
            fresh.FPC.fpxx.Add(new fpxx { fpdm = "1300241130", fphm = "00000001", jxxbs = "1" });
            fresh.FPC.fpxx.Add(new fpxx { fpdm = "1300241130", fphm = "00000009", jxxbs = "1" });
            ModelFunc.match(fresh, new FPXX { fpxx = ModelFunc.getPP() });
            Assert.Equal("d1", fresh.FPC.fpxx[0].djh);
            Assert.Equal("2", fresh.FPC.fpxx[0].fpztdm);
            Assert.Equal("", fresh.FPC.fpxx[1].fpztdm);

            // add does the same with the kept output invoices
            FPXX xx = new FPXX();
            xx.FPC.fpxx.Add(new fpxx { fpdm = "1300241130", fphm = "00000003", jxxbs = "2" });
            ModelFunc.add(xx, new FPXX { fpxx = ModelFunc.getPPXX() });
            Assert.Equal("d3", xx.FPC.fpxx[0].djh);
        }
    }
}
