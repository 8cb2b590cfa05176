using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class RenleDexTests
    {
        [Fact]
        public void ResponseStringIsUnzippedAndReadInItsCharset()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                var serve = Task.Run(() =>
                {
                    var ctx = listener.GetContext();
                    var ms = new MemoryStream();
                    using (var gz = new GZipStream(ms, CompressionMode.Compress, true))
                    {
                        byte[] text = Encoding.GetEncoding("GB18030").GetBytes("企业列表");
                        gz.Write(text, 0, text.Length);
                    }
                    ctx.Response.AddHeader("Content-Type", "text/plain; charset=GB18030; x=1");
                    ctx.Response.AddHeader("Content-Encoding", "gzip");
                    ctx.Response.OutputStream.Write(ms.ToArray(), 0, (int)ms.Length);
                    ctx.Response.Close();
                });
                var req = (HttpWebRequest)WebRequest.Create(prefix + "qy");
                using (var resp = (HttpWebResponse)req.GetResponse())
                {
                    Assert.Equal("企业列表", resp.GetResponseStringQY());
                }
                serve.Wait();
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
