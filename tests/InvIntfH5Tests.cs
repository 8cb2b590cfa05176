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
    }
}
