using System;
using System.IO;
using System.Linq;
using System.Net;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using FaPiaoService.PellaTix.InternalInterface.QDPT;
using FaPiaoService.PellaTix.StrategyFunction.FaPiao;
using ICSharpCode.SharpZipLib.Zip;
using FaPiaoService;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // 035's declaration routes (ShenBao, ShenBao_hlj, df_dwsbf) against the portals' stand-in, and
    // the ycs route.
    public partial class FaPiaoServiceTests
    {
        static JObject YcsRoute(string route, string data)
        {
            return JObject.Parse(analys.funcSelect_("/" + route, data, analys.not_need_token, "", false));
        }

        // The portal stand-in with one session, named for each portal host in etax_portal.ini.
        static EtaxPortal.Portal StartPortal(string session, string qysh)
        {
            EtaxPortal.Portal portal = new EtaxPortal.Portal(0);
            portal.Sessions[session] = qysh;
            portal.Start();
            string url = "http://127.0.0.1:" + portal.Port;
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "etax_portal.ini", "[portal]\r\netax.hebei.chinatax.gov.cn=" + url
                + "\r\netax.tianjin.chinatax.gov.cn=" + url + "\r\netax.heilongjiang.chinatax.gov.cn=" + url + "\r\n");
            return portal;
        }

        [Fact]
        public void ShenBaoHljSubmitsAndQueriesOnTheSessionOfItsCookie()
        {
            EtaxPortal.Portal portal = StartPortal("HLJ-S1", "91230000TEST0001X");
            try
            {
                string head = "{\"headers\":{\"Method\":\"POST\"},\"cookies\":{\"SESSION\":\"HLJ-S1\"},";
                JObject submit = YcsRoute("ShenBao_hlj", head + "\"func\":\"/sbzx/sb/submit\",\"body\":{\"sbzlDm\":\"10101\",\"skssqq\":\"2026-11-01\"}}");
                Assert.True((string)submit["code"] == "10000", submit.ToString());
                Assert.Equal("0000000001", (string)JObject.Parse((string)submit["data"])["data"]["pzxh"]);
                JArray held = (JArray)JObject.Parse((string)YcsRoute("ShenBao_hlj", head + "\"func\":\"/sbzx/sb/query\",\"body\":{\"sbzlDm\":\"10101\"}}")["data"])["data"];
                Assert.Equal("91230000TEST0001X", (string)held.Single()["qysh"]);
                // a session the portal doesn't know: its login page, the code's expired login
                JObject expired = YcsRoute("ShenBao_hlj", "{\"headers\":{\"Method\":\"POST\"},\"cookies\":{\"SESSION\":\"old\"},\"func\":\"/sbzx/sb/query\",\"body\":{}}");
                Assert.Equal("40001", (string)expired["code"]);
                Assert.Equal("49000", (string)YcsRoute("ShenBao_hlj", "{\"body\":{}}")["code"]);
            }
            finally
            {
                portal.Stop();
            }
        }

        // Waits up to 60 s for a file the background work writes.
        static bool Appears(string path)
        {
            for (int i = 0; i < 120 && !File.Exists(path); i++) System.Threading.Thread.Sleep(500);
            return File.Exists(path);
        }

        [Fact]
        public void BrowserQtInstallsAndStagesItsUpdateFromTheUpgradeServer()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string root = Path.Combine(Path.GetTempPath(), "ycs-" + Guid.NewGuid().ToString("N"));
            string dir = root + "/rjxz/APP365/YCSFW/365WebBrowser/", pkg = root + "/pkg";
            Directory.CreateDirectory(dir);
            Directory.CreateDirectory(pkg);
            File.Copy(Path.Combine(bin, "365WebBrowserQT.exe"), pkg + "/365WebBrowserQT.exe");
            File.WriteAllText(pkg + "/libcef.dll", "");
            File.WriteAllText(pkg + "/Version.txt", "1.00");
            new FastZip().CreateZip(dir + "BrowserQT.zip", pkg, false, null);
            File.WriteAllText(pkg + "/Version.txt", "1.01");
            new FastZip().CreateZip(dir + "BrowserUpQT.zip", pkg, false, null);
            File.WriteAllText(dir + "dataQT.txt", "{\"ver\":\"1.01\",\"ZIPmd5\":\"" + MD5Helper.ComputeFileHashHex(dir + "BrowserQT.zip")
                + "\",\"UPmd5\":\"" + MD5Helper.ComputeFileHashHex(dir + "BrowserUpQT.zip") + "\"}");
            foreach (string old in new[] { bin + "plugQT", bin + "temp" })
                if (Directory.Exists(old)) Directory.Delete(old, true);
            UpgradeServer.Server server = new UpgradeServer.Server(root, 0);
            server.Start();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // the download host named in the code reaches the stand-in as a proxy, as http_proxy does for the program
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + server.Port, true);
            try
            {
                string respStr, errMsg;
                Assert.Equal("10000", BrowserQT.main("{\"not_admin\":\"1\",\"url\":\"https://etax.example/home\",\"open\":false}", out respStr, out errMsg));
                Assert.True(Appears(bin + "temp/365WebBrowserQT/Version.txt"), Newtonsoft.Json.JsonConvert.SerializeObject(FaPiaoService.PellaTix.InternalInterface.ProgressAdmin.progressAdmin.FindProgress((string)JObject.Parse(respStr)["progress_id"])));
                Assert.Equal("1.00", File.ReadAllText(bin + "plugQT/365WebBrowserQT/Version.txt"));
                Assert.Equal("1.01", File.ReadAllText(bin + "temp/365WebBrowserQT/Version.txt"));
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
                server.Stop();
                Directory.Delete(root, true);
            }
        }
        [Fact]
        public void ServerMainUpdateUnpacksOnlyAPackageWhoseHashItWasGiven()
        {
            string version = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server_main", "Version.txt");
            string root = Path.Combine(Path.GetTempPath(), "sm-" + Guid.NewGuid().ToString("N"));
            string dir = root + "/rjxz/BDFW/server_main/server_main_2_00/", pkg = root + "/pkg";
            Directory.CreateDirectory(dir);
            Directory.CreateDirectory(pkg);
            File.WriteAllText(pkg + "/Version.txt", "2.00");
            new FastZip().CreateZip(dir + "server_main.zip", pkg, false, null);
            UpgradeServer.Server server = new UpgradeServer.Server(root, 0);
            server.Start();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + server.Port, true);
            try
            {
                // the package's data.txt without its ZIPmd5: the package is not unpacked
                File.WriteAllText(dir + "data.txt", "{}");
                server_main.update();
                for (int i = 0; i < 120 && server_main.progress < 1; i++) System.Threading.Thread.Sleep(500);
                Assert.False(File.Exists(version));
                File.WriteAllText(dir + "data.txt", "{\"ZIPmd5\":\"" + MD5Helper.ComputeFileHashHex(dir + "server_main.zip") + "\"}");
                server_main.update();
                Assert.True(Appears(version));
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
                server.Stop();
                Directory.Delete(root, true);
                if (File.Exists(version)) Directory.Delete(Path.GetDirectoryName(version), true);
            }
        }

        [Fact]
        public void YcsKeepsTheUserIdAndAnswersItsMistakes()
        {
            Assert.Equal("10000", (string)YcsRoute("ycs", "{\"func\":\"ycsid\",\"params\":{\"userid\":\"user-7\"}}")["code"]);
            Assert.Equal("user-7", FaPiaoService.PellaTix.InternalInterface.YCSManger.YCSInterface.ycsid());
            Assert.Equal("40000", (string)YcsRoute("ycs", "{\"func\":\"ycsid\",\"params\":{\"userid\":\"\"}}")["code"]);
            Assert.Equal("99", (string)YcsRoute("ycs", "{\"params\":{}}")["code"]);
            Assert.Equal("99", (string)YcsRoute("ycs", "{\"func\":\"nosuch\",\"params\":{}}")["code"]);
            // no platform address set: the computer record can't be sent
            string config = AppDomain.CurrentDomain.BaseDirectory + "config.ini";
            JObject info = YcsRoute("ycs", "{\"func\":\"computer_info\",\"params\":{\"userid\":\"user-7\"}}");
            Assert.Equal("未配置平台地址", (string)info["msg"]);
            EtaxPortal.Portal platform = StartPortal("", "");
            File.WriteAllText(config, "[dqbm]\r\nurlbase_cookie=http://127.0.0.1:" + platform.Port + "\r\n");
            try
            {
                info = YcsRoute("ycs", "{\"func\":\"computer_info\",\"params\":{\"userid\":\"user-7\"}}");
                Assert.True((string)info["code"] == "10000", info.ToString());
                Assert.Equal(Environment.MachineName, (string)JObject.Parse(platform.ComputerRecords["user-7"])["computerName"]);
            }
            finally
            {
                File.Delete(config);
                platform.Stop();
            }
        }

        [Fact]
        public void ShenBaoDeclaresOnTheTicketItIsGivenOrHasCached()
        {
            EtaxPortal.Portal portal = StartPortal("TGC-HB1", "91130000TEST0002X");
            portal.Sessions["TJ-S1"] = "91120000TEST0002X";
            try
            {
                string head = "{\"headers\":{\"Method\":\"POST\"},";
                JObject submit = YcsRoute("ShenBao", head + "\"qysh\":\"91130000TEST0002X\",\"cookies\":{\"DZSWJ_TGC\":\"TGC-HB1\"},\"func\":\"/sbzx/sb/submit\","
                    + "\"config\":{\"sbformdata\":\"true\",\"formulaData\":\"true\"},\"body\":{\"sbzlDm\":\"29891\",\"sbformdata\":{\"002\":{\"hj\":\"1\"}}}}");
                Assert.True((string)submit["code"] == "10000", submit.ToString());
                Assert.Equal("申报成功", (string)submit["msg"]);
                // the ticket cached by the e-tax login stands in for a missing cookie
                ETaxLogin.addTGC("91130000TEST0002X", "acc", "pwd", "98", "TGC-HB1", new System.Net.CookieCollection(), "", "");
                JObject query = YcsRoute("ShenBao", head + "\"qysh\":\"91130000TEST0002X\",\"func\":\"/sbzx/sb/query\",\"body\":{\"sbzlDm\":\"29891\"}}");
                Assert.True((string)query["code"] == "10000", query.ToString());
                Assert.Equal("91130000TEST0002X", (string)((JArray)JObject.Parse((string)query["data"])["data"]).Single()["qysh"]);
                // Tianjin's portal through the same route
                Assert.Equal("10000", (string)YcsRoute("ShenBao", head + "\"dqbm\":\"12\",\"cookies\":{\"SESSION\":\"TJ-S1\"},\"func\":\"/sbzx/sb/query\",\"body\":{}}")["code"]);
                // the portal's page compression, answered here
                Assert.Equal("N4IghiBcKLRyjhpoaVtCr0SANCARlA2gRlQEyoDMAugL5A==", (string)JObject.Parse((string)YcsRoute("ShenBao", "{\"func\":\"LZString\",\"body\":\"{\\\"a\\\":\\\"中文测试\\\",\\\"b\\\":[1,2,3]}\"}")["data"])["value"]);
                // mistakes the code checks: a region it doesn't serve, no ticket, a declaration without its forms
                Assert.Equal("40000", (string)YcsRoute("ShenBao", "{\"dqbm\":\"13\",\"func\":\"/sbzx/sb/query\"}")["code"]);
                JObject noTicket = YcsRoute("ShenBao", head + "\"qysh\":\"91130000NOLOGIN0X\",\"func\":\"/sbzx/sb/query\",\"body\":{}}");
                Assert.Equal("40003", (string)noTicket["code"]);
                Assert.Equal("请先登陆", (string)noTicket["msg"]);
                JObject noForms = YcsRoute("ShenBao", head + "\"qysh\":\"91130000TEST0002X\",\"func\":\"/sbzx/sb/submit\",\"config\":{\"sbformdata\":\"true\"},\"body\":{\"sbzlDm\":\"29891\"}}");
                Assert.Equal("40003", (string)noForms["code"]);
                Assert.Equal(1, portal.Declarations.Count);
            }
            finally
            {
                portal.Stop();
            }
        }

        [Fact]
        public void ShenBaoSendsTheFormulaDataItAdds()
        {
            EtaxPortal.Portal portal = StartPortal("TGC-HB4", "91130000TEST0004X");
            try
            {
                JObject submit = YcsRoute("ShenBao", "{\"headers\":{\"Method\":\"POST\"},\"qysh\":\"91130000TEST0004X\",\"cookies\":{\"DZSWJ_TGC\":\"TGC-HB4\"},\"func\":\"/sbzx/sb/submit\","
                    + "\"config\":{\"sbformdata\":\"true\",\"formulaData\":\"true\"},\"body\":{\"sbzlDm\":\"29891\",\"sbformdata\":{\"002\":{\"hj\":\"1\"}}}}");
                Assert.True((string)submit["code"] == "10000", submit.ToString());
                Assert.StartsWith("{\"002\":", (string)portal.Declarations.Single()["formulaData"]);
            }
            finally
            {
                portal.Stop();
            }
        }

        [Fact]
        public void DfDwsbfSendsOnTheFeeSessionThatTheSessionCentreLoginGave()
        {
            EtaxPortal.Portal portal = StartPortal("DW-S1", "91120000TEST0003X");
            portal.Key = "0123456789abcdef";
            string config = AppDomain.CurrentDomain.BaseDirectory + "config.ini", hhzx = QDPTIterface.hhzxSetting;
            File.WriteAllText(config, "[dqbm]\r\nurlbase_cookie=http://127.0.0.1:" + portal.Port + "\r\nwg_jiami_cookie=0123456789abcdef\r\n");
            // the session-centre mode, as the web config's hhzx "1" sets it
            QDPTIterface.hhzxSetting = "1";
            try
            {
                // the login check that comes first: in this mode the company's login comes from the session centre (hhbz DWSB)
                YcsRoute("DengLu", "{\"func\":\"userinfo\",\"dlfs\":\"1\",\"params\":{\"id\":\"91120000TEST0003X1380000000398\",\"qysh\":\"91120000TEST0003X\","
                    + "\"account\":\"13800000003\",\"pwd\":\"pw-3\",\"type\":\"98\",\"RegionCode\":\"12\",\"hhbz\":\"DWSB\"}}");
                string req = "{\"type\":\"98\",\"headers\":{\"Method\":\"POST\"},\"func\":\"/sbzx/sb/submit\",\"body\":{\"sbzlDm\":\"10201\"},\"qysh\":\"91120000TEST0003X\"";
                JObject sent = YcsRoute("df_dwsbf", req + ",\"account\":\"13800000003\"}");
                Assert.True((string)sent["code"] == "10000", sent.ToString());
                Assert.Equal("91120000TEST0003X", (string)portal.Declarations.Single()["qysh"]);
                Assert.Equal("49004", (string)YcsRoute("df_dwsbf", req + "}")["code"]);
            }
            finally
            {
                QDPTIterface.hhzxSetting = hhzx;
                QDPTIterface.logDic.Remove("91120000TEST0003X" + "13800000003" + "98");
                File.Delete(config);
                portal.Stop();
            }
        }
    }
}
