using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using InterfaceModel.nono;
using nuonuo.Business;
using nuonuo.Model;
using Xunit;

namespace Tests
{
    // The platform's base addresses are settings (nuonuo.Model.url); here they point at a listener on 127.0.0.1.
    [Collection("nuonuo")]
    public class nuonuoTests
    {
        private static HttpListener Serve(Func<HttpListenerRequest, HttpListenerResponse, string> answer, out string baseUrl)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            baseUrl = "http://127.0.0.1:" + port;
            var listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/"); // any Host: the list and detail calls name the platform's host
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    byte[] body = Encoding.UTF8.GetBytes(answer(ctx.Request, ctx.Response));
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void StockQuerySendsTheSessionAndReadsTheReply()
        {
            var seen = new List<string>();
            string baseUrl;
            using (var server = Serve((req, resp) =>
            {
                seen.Add(req.HttpMethod + " " + req.Url.AbsolutePath + " " + req.Headers["Cookie"]);
                return "{\"status\":\"200\",\"message\":\"\",\"data\":{\"list\":[{\"machineCode\":\"661234\",\"extNum\":\"0\",\"invoiceStockVos\":[{\"invoiceLine\":\"c\",\"invoiceRemainNum\":\"25\"}]}]}}";
            }, out baseUrl))
            {
                url.nuonuo_url = baseUrl;
                string error = "";
                var data = new kcxxdata();
                Assert.True(DeviceMonitorApi.QueryStockInfo("91130100STOCK0001", ref error, ref data, SCSESSIONID: "sess1"));
                Assert.Equal("", error);
                Assert.Equal("91130100STOCK0001", data.qysh);
                Assert.Equal("661234", data.list[0].machineCode);
                Assert.Equal("25", data.list[0].invoiceStockVos[0].invoiceRemainNum);
                Assert.Equal(new[] { "POST /api/invoice/env/stock.do SCSESSIONID=sess1" }, seen);
            }
        }

        [Fact]
        public void ExpiredSessionLogsInAgainAndRetries()
        {
            var seen = new List<string>();
            int logins = 0;
            string baseUrl;
            using (var server = Serve((req, resp) =>
            {
                string body = new StreamReader(req.InputStream).ReadToEnd();
                seen.Add(req.Url.AbsolutePath + " " + req.Headers["Cookie"]);
                if (req.Url.AbsolutePath == "/login.do")
                {
                    if (!body.Contains("account=acc") || !body.Contains("password=e10adc3949ba59abbe56e057f20f883e"))
                        return "{\"status\":\"500\",\"message\":\"账号或密码错误\"}";
                    resp.AppendCookie(new Cookie("SCSESSIONID", "s" + (++logins)));
                    return "{\"status\":\"200\",\"message\":\"\"}";
                }
                if (req.Headers["Cookie"] == "SCSESSIONID=s1")
                    return "{\"status\":\"302\",\"message\":\"请重新登录\"}";
                return "{\"status\":\"200\",\"message\":\"\",\"data\":{\"list\":[]}}";
            }, out baseUrl))
            {
                url.nuonuo_url = baseUrl;
                url.plant_url = baseUrl;
                string error = "";
                var data = new kcxxdata();
                Assert.True(DeviceMonitorApi.QueryStockInfo("91130100RELOGIN01", ref error, ref data, "acc", "123456"), error);
                Assert.Equal(new[] { "/login.do ", "/api/invoice/env/stock.do SCSESSIONID=s1", "/login.do ", "/api/invoice/env/stock.do SCSESSIONID=s2" }, seen);

                error = "";
                Assert.False(DeviceMonitorApi.QueryStockInfo("91130100BADPWD001", ref error, ref data, "acc", "wrong"));
                Assert.Equal("账号或密码错误", error);
            }
        }

        [Fact]
        public void SurplusStockQueryFailsWhenTheStockQueryFails()
        {
            List<PublicInterface.InterfaceModel.SurplusStockInvoiceInfo> stock;
            string error;
            Assert.False(new NuoNuo_Http_Interface.NuoNuoClass().SurplusStockQuery("91130100NOLOGIN01", "0", "", out stock, out error));
            Assert.Equal("未查询到账号密码，登录失败", error);
        }

        [Fact]
        public void ProductAddSendsEachFieldAsAFormValue()
        {
            System.Collections.Specialized.NameValueCollection form = null;
            string baseUrl;
            using (var server = Serve((req, resp) =>
            {
                form = System.Web.HttpUtility.ParseQueryString(new StreamReader(req.InputStream).ReadToEnd());
                return "{\"status\":\"200\",\"message\":\"\",\"data\":{\"id\":\"p1\"}}";
            }, out baseUrl))
            {
                url.nuonuo_url = baseUrl;
                string error = "";
                var data = new tax_kind_adddata();
                var add = new tax_kind_add { shopname = "办公用品", onepr = "12.5", taxcode = "1060201070000000000", taxname = "文具", unit = "个", taxrate = "13", taxst = "0", taxshow = "0", good = "1", djReviseStatus = "1" };
                Assert.True(ProductApi.tax_kind_add("91130100PRODUCT01", ref error, add, ref data, SCSESSIONID: "sess1"), error);
                Assert.Equal("办公用品", form["add-shopname"]);
                Assert.Equal("12.5", form["add-onepr"]);
                Assert.Equal("1060201070000000000", form["add-taxcode"]);
                Assert.Equal("13", form["add-taxrate"]);
                Assert.Equal("是,否,13%,否,是,", form["textname"]);
            }
        }

        // Points the client at the test platform and loads the taxpayer's device configuration from it.
        private static void LoadConfig(string baseUrl, string nsrsbh)
        {
            url.nuonuo_url = baseUrl;
            string error = "";
            var config = new pzxxdata();
            Assert.True(DeviceMonitorApi.QueryConfigInfo(nsrsbh, ref error, ref config, SCSESSIONID: "sess1"));
        }

        // The platform's answers for the configuration and statistics calls: one device on extension 0 whose electronic line has no lock date.
        private static HttpListener ServeConfig(out string baseUrl)
        {
            return Serve((req, resp) =>
            {
                if (req.Url.AbsolutePath == "/api/invoice/webKp/index.do")
                    return "{\"status\":\"200\",\"message\":\"\",\"data\":{\"underPoint\":\"0\",\"allowTaxRateList\":[\"0.13\",\"0.06\"]}}";
                if (req.Url.AbsolutePath == "/api/invoice/statistics/taxRate.do")
                    return "{\"status\":\"200\",\"message\":\"\",\"data\":{\"positiveInvoiceNum\":\"3\"}}";
                return "{\"status\":\"200\",\"message\":\"\",\"data\":{\"list\":[{\"machineCode\":\"661234567890\",\"extNum\":\"0\",\"kpServerOs\":\"1301\",\"reportTaxClearCardVoList\":["
                    + "{\"invoiceLine\":\"c\",\"lockDate\":\"2025-01-15\",\"reportTaxStatus\":\"1\",\"clearCardStatus\":\"0\",\"singleBillingLimit\":\"99999.99\"},"
                    + "{\"invoiceLine\":\"p\",\"lockDate\":\"\",\"reportTaxStatus\":\"1\",\"clearCardStatus\":\"0\",\"singleBillingLimit\":\"99999.99\"}]}]}}";
            }, out baseUrl);
        }

        [Fact]
        public void TaxControlInfoKeepsALineWithoutALockDate()
        {
            string baseUrl;
            using (var server = ServeConfig(out baseUrl))
            {
                LoadConfig(baseUrl, "91130100LOCKDATE1");
                string error;
                PublicInterface.InterfaceModel.TaxControlInfo tax;
                Assert.True(new NuoNuo_Http_Interface.NuoNuoClass().Tax_ControlInfo("91130100LOCKDATE1", out tax, out error), error);
                Assert.Equal("0", tax.skxx[0].fjh);
                Assert.Equal(new[] { "2:20250115", "51:" }, tax.skxx[0].pzsqxx.ConvertAll(x => x.fpzl_dm + ":" + x.ssrq));
            }
        }

        [Fact]
        public void CallsForAnUnconfiguredExtensionFailWithAMessage()
        {
            string baseUrl;
            using (var server = ServeConfig(out baseUrl))
            {
                LoadConfig(baseUrl, "91130100VOIDBLK01");
                string error;
                PublicInterface.InterfaceModel.TaxControlInfo tax;
                new NuoNuo_Http_Interface.NuoNuoClass().Tax_ControlInfo("91130100VOIDBLK01", out tax, out error);
                string kplx, zfsj, code, msg;
                var zf = new PublicInterface.InterfaceModel.FPZFXX { nsrsbh = "91130100VOIDBLK01", fjh = "1", kplx = "3", fpzl_dm = "2" };
                Assert.False(new NuoNuo_Http_Interface.NuoNuoClass().FPZF_Submit(zf, out kplx, out zfsj, out code, out msg));
                Assert.Equal("未找到对应的开票机号配置", msg);
                List<PublicInterface.InterfaceModel.CBQKInfo> cbqk;
                Assert.False(new NuoNuo_Http_Interface.NuoNuoClass().TaxSummaryDeviceClear_Submit("91130100VOIDBLK01", "1", out cbqk, out error));
                Assert.Equal("未找到对应的开票机号配置", error);
                List<PublicInterface.InterfaceModel.SummaryReport> report;
                Assert.False(new NuoNuo_Http_Interface.NuoNuoClass().SummaryReport_Query("91130100VOIDBLK01", "1", "0", new DateTime(2024, 3, 1), new DateTime(2024, 3, 1), out report, out error));
                Assert.Equal("未找到对应的开票机号配置", error);
            }
        }

        // The invoice list holds 22 invoices of line c, numbered 10000001 on, their codes alternating between ...111 and ...222;
        // a query with pCount 1 asks for the count of one line. failDetail names an invoice whose detail lookup fails, failPage a page whose query fails.
        private static HttpListener ServeInvoices(List<string> pages, string failDetail, string failPage, out string baseUrl)
        {
            return Serve((req, resp) =>
            {
                var form = System.Web.HttpUtility.ParseQueryString(new StreamReader(req.InputStream).ReadToEnd());
                if (req.Url.AbsolutePath == "/api/invoice/env/monitor.do")
                    return "{\"status\":\"200\",\"message\":\"\",\"data\":{\"list\":[]}}";
                if (req.Url.AbsolutePath == "/api/invoice/webkp/invoiceList/getGoodsdetail.do")
                {
                    string n = form["fpqqlsh"];
                    if (n == failDetail)
                        return "{\"status\":\"9999\",\"message\":\"未找到该发票\"}";
                    return "{\"status\":\"200\",\"message\":\"\",\"data\":{\"invoice\":{\"invoiceType\":\"1\",\"invoiceLine\":\"c\",\"invoiceCode\":\"0130019001" + (int.Parse(n) % 2 == 1 ? "11" : "22")
                        + "\",\"invoiceNumber\":\"" + (10000000 + int.Parse(n)) + "\"}}}";
                }
                if (form["pCount"] == "1")
                    return "{\"status\":\"200\",\"message\":\"\",\"data\":{\"aCount\":\"" + (form["invoiceLine"] == "c" ? 22 : 0) + "\",\"list\":[]}}";
                pages.Add(form["current"]);
                if (form["current"] == failPage)
                    return "{\"status\":\"500\",\"message\":\"系统繁忙\"}";
                int first = (int.Parse(form["current"]) - 1) * 20 + 1;
                var rows = new List<string>();
                for (int i = first; i <= 22 && i < first + 20; i++)
                    rows.Add("{\"c_fpqqlsh\":\"" + i + "\",\"invoiceLine\":\"c\",\"c_status\":\"开票完成\"}");
                return "{\"status\":\"200\",\"message\":\"\",\"data\":{\"aCount\":\"22\",\"list\":[" + string.Join(",", rows) + "]}}";
            }, out baseUrl);
        }

        [Fact]
        public void InvoiceRecoveryReadsEveryPageAndEveryInvoiceOfTheCode()
        {
            var pages = new List<string>();
            string baseUrl;
            using (var server = ServeInvoices(pages, "20", null, out baseUrl))
            {
                LoadConfig(baseUrl, "91130100RECOVER01");
                string error;
                var got = new List<string>();
                Assert.True(new NuoNuo_Http_Interface.NuoNuoClass().InvoiceRecovery_Submit("91130100RECOVER01", "0", new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), "013001900111", "", "",
                    (total, done, list) => { list.ForEach(x => got.Add(x.fp_hm)); return 0; }, out error));
                Assert.Equal(new[] { "1", "2" }, pages);
                Assert.Equal(new[] { "10000001", "10000003", "10000005", "10000007", "10000009", "10000011", "10000013", "10000015", "10000017", "10000019", "10000021" }, got);
            }
        }

        [Fact]
        public void InvoiceRecoveryFailsWhenAPageQueryFails()
        {
            var pages = new List<string>();
            string baseUrl;
            using (var server = ServeInvoices(pages, null, "2", out baseUrl))
            {
                LoadConfig(baseUrl, "91130100RECOVER02");
                string error;
                int received = 0;
                Assert.False(new NuoNuo_Http_Interface.NuoNuoClass().InvoiceRecovery_Submit("91130100RECOVER02", "0", new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), "", "", "",
                    (total, done, list) => { received = done; return 0; }, out error));
                Assert.Equal("系统繁忙", error);
                Assert.Equal(20, received);
                Assert.Equal(new[] { "1", "2" }, pages);
            }
        }
    }
}
