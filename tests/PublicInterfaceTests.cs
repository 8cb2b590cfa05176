using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CaToken;
using PublicInterface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// _51CaToken against the platform stand-in (stubs/CaToken) on 127.0.0.1. The calls run in an
    /// application domain whose configuration file holds the settings the class reads (platform
    /// URLs, HB key, ZB public key), as the program's own .config would.
    /// </summary>
    public class PublicInterfaceTests : IDisposable
    {
        private const string HbKey = "0123456789abcdef";
        private readonly CaTokenServer server;
        private readonly AppDomain domain;
        private readonly Client client;

        public class Client : MarshalByRefObject
        {
            public bool QyRegister(out string errMsg, string nsrsbh, string dqbm = "130100", string customerid = "", string token = "")
            {
                return _51CaToken.QyRegister(out errMsg, nsrsbh, "测试企业", "a@b.cn", "13800000000", dqbm, customerid, token);
            }

            public int GetToken(out string tokenOrErr, string qysh, bool local = true, string dqbm = "130100")
            {
                return _51CaToken.GetToken(out tokenOrErr, qysh, local, dqbm);
            }

            public bool RefreshToken(out string tokenOrErr) { return _51CaToken.RefreshToken(out tokenOrErr); }
            public bool SetCurrentQysh(string qysh) { return _51CaToken.SetCurrentQysh(qysh); }
            public string Token { get { return _51CaToken.Token; } }
            public string CurrentQysh { get { return _51CaToken.CurrentQysh; } }
        }

        public PublicInterfaceTests()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            server = new CaTokenServer(port, HbKey);
            server.Start();
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string config = Path.Combine(baseDir, "PublicInterfaceTests.config");
            File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><appSettings>"
                + "<add key=\"HbPtsUrl\" value=\"" + server.HbUrl + "\"/><add key=\"HbPtsKey\" value=\"" + HbKey + "\"/>"
                + "<add key=\"ZbPtsUrl\" value=\"" + server.ZbUrl + "\"/><add key=\"ZbPtsPublicKey\" value=\"" + server.PublicKey + "\"/>"
                + "</appSettings></configuration>");
            domain = AppDomain.CreateDomain("PublicInterfaceTests", null, new AppDomainSetup { ApplicationBase = baseDir, ConfigurationFile = config });
            client = (Client)domain.CreateInstanceAndUnwrap(typeof(Client).Assembly.FullName, typeof(Client).FullName);
        }

        public void Dispose()
        {
            AppDomain.Unload(domain);
            server.Stop();
        }

        [Fact]
        public void GetToken_RegisteredCompanyGetsToken_UnregisteredIsRefused()
        {
            string err, token, again;
            Assert.True(client.QyRegister(out err, "911301000000000HB1"), err);
            Assert.Equal(1, client.GetToken(out token, "911301000000000HB1"));
            Assert.Equal(token, client.Token);
            Assert.Equal("911301000000000HB1", client.CurrentQysh);
            Assert.True(client.RefreshToken(out again));
            Assert.Equal(token, again);

            Assert.Equal(0, client.GetToken(out err, "911301000000000NO1"));
            Assert.Contains("注册", err);
        }

        [Fact]
        public void GetToken_OtherRegionGoesThroughZbPtsWithEncryptedToken()
        {
            string err, token;
            Assert.True(client.QyRegister(out err, "915100000000000ZB1", "510000", "1029579", "123"), err);
            Assert.Equal(1, client.GetToken(out token, "915100000000000ZB1", false, "510000"));
            Assert.Equal(32, token.Length);
            Assert.True(client.SetCurrentQysh("915100000000000ZB1"));
            Assert.False(client.SetCurrentQysh("915100000000000ZB2"));
        }
    }
}
