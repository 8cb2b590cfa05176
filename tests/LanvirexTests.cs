using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using LANVIREX;
using PublicInterface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The buyer look-up of the invoice screen (QuaneTia LANVIREX, model 3): names from the
    /// enterprise search served on 127.0.0.1, details from what the search cached per seller.
    /// </summary>
    public class LanvirexTests
    {
        private const string Reply = "{\"data\":{\"code\":\"0000\",\"dataMsg\":\"success\",\"content\":{\"data\":["
            + "{\"qymc\":\"甲公司\",\"qysh\":\"911301000000000001\",\"dzdh\":\"石家庄 0311-1\",\"yhzh\":\"工行 6222\"}]}}}";

        [Fact]
        public void BuyerDetailsComeFromTheSellersCachedSearch()
        {
            using (var server = new LocalServer(new Dictionary<string, byte[]> { { "/get", Encoding.UTF8.GetBytes(Reply) } }))
            {
                PublicShare.GSXXWebAddress = server.Url + "get?";
                var query = new CachedTaxpayerQuery();
                List<Qyxx> qyxxs;
                string error;
                Assert.True(query.GetQyxxList("SELLER1", "甲公司", out qyxxs, out error));
                Assert.Equal("911301000000000001", Assert.Single(qyxxs).qysh);
                Assert.False(qyxxs[0].local);

                QyxxMx mx;
                Assert.True(query.GetQyxxMx("SELLER1", qyxxs[0], out mx, out error));
                Assert.Equal("工行 6222", mx.yhzh);
                Assert.Equal("石家庄 0311-1", mx.dzdh);

                Assert.False(query.GetQyxxMx("SELLER2", qyxxs[0], out mx, out error));
                Assert.Contains("SELLER2", error);
                Assert.False(query.GetQyxxMx("SELLER1", new Qyxx { qysh = "OTHER" }, out mx, out error));
                Assert.Contains("OTHER", error);
            }
        }

        /// <summary>
        /// changeKHXX's call to the 365 centre (system.ini [LANVIREX] url, here this machine) when the
        /// centre answers gzip-compressed: the reply is decompressed and read, not lost.
        /// </summary>
        [Fact]
        public void CentreReplyCompressedWithGzipIsRead()
        {
            string prefix = "http://127.0.0.1:" + StartTests.FreePort() + "/";
            new FaPiaoService.PellaTix.CommonBase.Config.IniFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini")).WriteString("LANVIREX", "url", prefix + "center");
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                var serve = Task.Run(() =>
                {
                    var ctx = listener.GetContext();
                    var zipped = new MemoryStream();
                    using (var gzip = new GZipStream(zipped, CompressionMode.Compress, true))
                    {
                        byte[] reply = Encoding.UTF8.GetBytes("{\"code\":\"0\",\"msg\":\"success\"}");
                        gzip.Write(reply, 0, reply.Length);
                    }
                    ctx.Response.AddHeader("Content-Encoding", "gzip");
                    ctx.Response.OutputStream.Write(zipped.ToArray(), 0, (int)zipped.Length);
                    ctx.Response.Close();
                });
                string dataMsg = "";
                Assert.True(CallTeltavanInterface.UpdateYDSJ_SPKH("khxxs", "updateKhxxList",
                    "[{\"qysh\":\"91130100MA0TEST01X\",\"khmc\":\"甲公司\"}]", ref dataMsg));
                Assert.Equal("success", dataMsg);
                serve.Wait();
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
