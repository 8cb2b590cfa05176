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
            listener.Prefixes.Add(baseUrl + "/");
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
    }
}
