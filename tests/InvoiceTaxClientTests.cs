using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using InvoiceTaxClient;
using Xunit;

namespace Tests
{
    [Collection("TaxCloudCfg.ini")]
    public class InvoiceTaxClientTests
    {
        [Fact]
        public void TokenFetchOrdersMissingItemsAndGetsATokenOnlyOncePaid()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new TaxCloudServer.Server();
            server.Start(port);
            try
            {
                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "TaxCloudCfg.ini", "[taxcloud]\r\nurl=" + server.Url + "\r\n");
                string token, err;
                Assert.False(GetQyToken.getQyTokenFun("91130000TOK" + port, "20190010", "测试企业", "1300", out token, out err));
                Assert.Equal("", token);
                Assert.Equal("项目未开通", err);

                TaxCloudServer.Server.Paid = true;
                Assert.True(GetQyToken.getQyTokenFun("91130000TOKP" + port, "20190010", "测试企业", "1300", out token, out err));
                Assert.Equal(32, token.Length);
            }
            finally
            {
                TaxCloudServer.Server.Paid = false;
                server.Stop();
            }
        }
    }
}
