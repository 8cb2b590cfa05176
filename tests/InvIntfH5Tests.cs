using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using InvIntf_H5;
using Xunit;

namespace Tests
{
    public class InvIntfH5Tests
    {
        /// <summary>
        /// The COM token class asks the 365 centre (system.ini [LANVIREX] url, here this machine) for
        /// the silent-login page: the request names the method and carries a checksum, and the reply's
        /// data.url comes back with the reply's code.
        /// </summary>
        [Fact]
        public void SilentLoginPageUrlIsAskedOfTheCentreAndReadFromItsReply()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = "http://127.0.0.1:" + port + "/";
            new FaPiaoService.PellaTix.CommonBase.Config.IniFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini")).WriteString("LANVIREX", "url", prefix + "teltavanCenter");
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                string body = null;
                var serve = Task.Run(() =>
                {
                    var ctx = listener.GetContext();
                    body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    byte[] reply = Encoding.UTF8.GetBytes("{\"code\":\"0\",\"msg\":\"success\",\"data\":{\"url\":\"http://127.0.0.1/h5?t=1\"}}");
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                    ctx.Response.Close();
                });
                string dataMsg = "", code = "";
                Assert.True(new Inv_51_Token().getZbPtsH5PageUrl("91130100TEST00001", "fpkj", ref dataMsg, ref code));
                serve.Wait();
                Assert.Equal("http://127.0.0.1/h5?t=1", dataMsg);
                Assert.Equal("0", code);
                Assert.Contains("method=getZbPtsH5PageUrl", body);
                Assert.Matches("checkSum=[0-9A-F]{32}&", body);
            }
            finally
            {
                listener.Stop();
            }
        }

        public class Platform : MarshalByRefObject
        {
            public string SignatureVerifyFailureInvoiceQuery(string nsrsbh, string fjh)
            {
                string returnMsg = "";
                bool ok = new Inv_51_Intf().lanvirex_signatureVerifyFailureInvoice_query(nsrsbh, fjh, ref returnMsg);
                return ok + ":" + returnMsg;
            }
        }

        /// <summary>
        /// A platform that refuses the query of failed invoices (the 365 centre's stand-in, at appSettings
        /// UrlquanoVan, knows no h5.signatureVerifyFailureInvoice.query) leaves its message with the caller.
        /// The token library reads its address once: run it in its own domain.
        /// </summary>
        [Fact]
        public void FailedInvoiceQueryRefusedByThePlatformHandsBackItsMessage()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var centre = new Center365.Center365Server(StartTests.FreePort(), "local", "<AXH_HMAC_PASSWORD>");
            centre.Start();
            string config = Path.Combine(baseDir, "InvIntfH5Tests.config");
            File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"UrlquanoVan\" value=\"" + centre.Url + "w/\"/></appSettings></configuration>");
            AppDomain domain = AppDomain.CreateDomain("InvIntfH5Tests", null, new AppDomainSetup { ApplicationBase = baseDir, ConfigurationFile = config });
            try
            {
                string ca = domain.BaseDirectory + "ca";
                Directory.CreateDirectory(ca);
                foreach (string name in new[] { "trust.txt", "quanovan.cer", "AXHPT001.pfx" })
                    if (!File.Exists(Path.Combine(ca, name)))
                        File.Copy(Path.Combine(baseDir, "ca", name), Path.Combine(ca, name));
                var platform = (Platform)domain.CreateInstanceAndUnwrap(typeof(Platform).Assembly.FullName, typeof(Platform).FullName);
                Assert.Equal("False:不支持的接口: h5.signatureVerifyFailureInvoice.query", platform.SignatureVerifyFailureInvoiceQuery("91130100MA0TEST01X", "0"));
            }
            finally
            {
                AppDomain.Unload(domain);
                centre.Stop();
            }
        }
    }
}
