using System;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // 035's digital-invoice platform routes (DengLu, PingTai, loginxx, jm) against the platform
    // stand-in, its address in config.ini [dqbm] qdpt_host.
    [Collection("config.ini")]
    public partial class QdptTests
    {
        const string Q1 = "91120000MA0QDPT01X", Q2 = "91120000MA0QDPT02X", Account = "13800000001", Password = "Qdpt1234";

        static QdptPlatform.Platform StartPlatform()
        {
            QdptPlatform.Platform platform = new QdptPlatform.Platform(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qdpt.txt"));
            platform.Start(0);
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "config.ini", "[dqbm]\r\nqdpt_host=" + platform.Url + "\r\n");
            return platform;
        }

        static void StopPlatform(QdptPlatform.Platform platform)
        {
            platform.Stop();
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "config.ini");
        }

        // a DengLu call: func, dlfs, the login params of the company in region dqbm, more params, the body
        static JObject DengLu(string func, string qysh, string pwd, string dqbm = "12", object more = null, string body = null)
        {
            JObject p = JObject.FromObject(new { id = qysh + Account + "98", qysh, account = Account, pwd, type = "98", tpass = "tpass", RegionCode = dqbm });
            if (more != null) p.Merge(JObject.FromObject(more));
            JObject req = new JObject { ["func"] = func, ["dlfs"] = "1", ["params"] = p };
            if (body != null) req["body"] = body;
            return Route("DengLu", req.ToString());
        }

        static JObject PingTaiPeriod(string qysh)
        {
            return Route("PingTai", JsonConvert.SerializeObject(new { func = "/ypfw/bgskssq/v1/cxDqSkssq", qysh, account = Account, type = "98", body = "{}", Headers = new { Method = "GET" } }));
        }

        static string Get(string url)
        {
            using (WebClient client = new WebClient()) return client.DownloadString(url);
        }

        [Fact]
        public void DengLuLogsInWithTheRightPasswordAndRefusesAWrongOne()
        {
            QdptPlatform.Platform platform = StartPlatform();
            try
            {
                JObject wrong = DengLu("Login", Q1, "wrong");
                Assert.Equal("49006", (string)wrong["code"]);
                Assert.Equal("账号或密码错误", (string)wrong["msg"]);
                JObject right = DengLu("Login", Q1, Password);
                Assert.True((string)right["code"] == "10000", right.ToString());
                Assert.Contains(Q1, (string)right["data"]);
            }
            finally { StopPlatform(platform); }
        }

        [Fact]
        public void PingTaiQueriesWithTheCachedLoginAndIsRefusedAfterLogout()
        {
            QdptPlatform.Platform platform = StartPlatform();
            try
            {
                Assert.Equal("10000", (string)DengLu("Login", Q1, Password)["code"]);
                JObject query = PingTaiPeriod(Q1);
                Assert.True((string)query["code"] == "10000", query.ToString());
                JToken data = JObject.Parse((string)query["data"])["Response"]["Data"];
                Assert.Equal(Q1, (string)data["Nsrsbh"]);
                Assert.Equal(DateTime.Now.ToString("yyyyMM"), (string)data["Skssq"]);

                Assert.Equal("10000", (string)DengLu("interfaceHideLogout", Q1, Password)["code"]);
                JObject refused = PingTaiPeriod(Q1);
                Assert.Equal("49001", (string)refused["code"]);
                Assert.Equal("企业未登录", (string)refused["msg"]);
            }
            finally { StopPlatform(platform); }
        }

        [Fact]
        public void SmsLoginTakesOnlyTheCodeSentToThePhone()
        {
            QdptPlatform.Platform platform = StartPlatform();
            try
            {
                // Beijing logs in by password, then by SMS
                JObject first = DengLu("Login", Q1, Password, "11");
                Assert.Equal("30001", (string)first["code"]);
                string uuid = (string)first["msg"];
                Assert.Equal("30002", (string)DengLu("sendSms", Q1, Password, "11")["code"]);
                string code = Get(platform.Url + "/stub/sms?uuid=" + uuid);
                JObject wrong = DengLu("SmsLogin", Q1, Password, "11", new { yzm = code == "000000" ? "111111" : "000000" });
                Assert.Equal("49002", (string)wrong["code"]);
                Assert.Equal("短信验证码错误", (string)wrong["msg"]);
                JObject right = DengLu("SmsLogin", Q1, Password, "11", new { yzm = code });
                Assert.True((string)right["code"] == "10000", right.ToString());
                Assert.Equal("10000", (string)PingTaiPeriod(Q1)["code"]);
            }
            finally { StopPlatform(platform); }
        }

        [Fact]
        public void QrCodeLoginStandsOnceThePhoneScannedIt()
        {
            QdptPlatform.Platform platform = StartPlatform();
            try
            {
                JObject created = DengLu("createQRCode", Q2, "", body: "{\"creditCode\":\"" + Q2 + "\"}");
                Assert.Equal("10000", (string)created["code"]);
                string id = (string)JObject.Parse((string)JObject.Parse((string)created["data"])["datagram"])["qrcodeId"];
                string verify = "{\"qrcodeId\":\"" + id + "\"}";
                Assert.Equal("30004", (string)DengLu("verifyQRCode", Q2, "", body: verify)["code"]);
                Get(platform.Url + "/stub/scan?qrcodeId=" + id + "&account=" + Account);
                JObject scanned = DengLu("verifyQRCode", Q2, "", body: verify);
                Assert.True((string)scanned["code"] == "10000", scanned.ToString());
                Assert.Equal(Q2, (string)JObject.Parse((string)PingTaiPeriod(Q2)["data"])["Response"]["Data"]["Nsrsbh"]);
            }
            finally { StopPlatform(platform); }
        }

        [Fact]
        public void UserSwitchMovesTheLoginToARelatedCompanyOnly()
        {
            QdptPlatform.Platform platform = StartPlatform();
            try
            {
                Assert.Equal("10000", (string)DengLu("Login", Q1, Password)["code"]);
                JObject unrelated = DengLu("changeUser", Q1, Password, more: new { daili_qysh = "91120000MA0NOREL9X" });
                Assert.Equal("49002", (string)unrelated["code"]);
                Assert.Equal("账户未开通此企业", (string)unrelated["msg"]);
                Assert.Equal("10000", (string)DengLu("Login", Q1, Password)["code"]);
                JObject switched = DengLu("changeUser", Q1, Password, more: new { daili_qysh = Q2 });
                Assert.True((string)switched["code"] == "10000", switched.ToString());
                Assert.Equal(Q2, (string)JObject.Parse((string)PingTaiPeriod(Q2)["data"])["Response"]["Data"]["Nsrsbh"]);
            }
            finally { StopPlatform(platform); }
        }

        [Fact]
        public void LoginxxStoresTheBrowserLoginThatTheNextPingTaiUses()
        {
            QdptPlatform.Platform platform = StartPlatform();
            try
            {
                JObject browser = JObject.Parse(Get(platform.Url + "/stub/browserLogin?account=" + Account + "&password=" + Password + "&creditCode=" + Q2));
                Route("loginxx", JsonConvert.SerializeObject(new
                {
                    qysh = Q2, account = Account, pwd = Password, type = "98", RegionCode = "12", tpass = "tpass",
                    kxtxcatch = new { access_token = (string)browser["access_token"] },
                    qdcatch = new { dzfp_ssotoken = (string)browser["dzfp_ssotoken"], tokenKey = (string)browser["tokenKey"] }
                }));
                JObject query = PingTaiPeriod(Q2);
                Assert.True((string)query["code"] == "10000", query.ToString());
                Assert.Equal(Q2, (string)JObject.Parse((string)query["data"])["Response"]["Data"]["Nsrsbh"]);
            }
            finally { StopPlatform(platform); }
        }

        [Fact]
        public void JmCiphersAndDeciphersWithTheHexKey()
        {
            const string key = "00112233445566778899aabbccddeeff";
            JObject e = Route("jm", JsonConvert.SerializeObject(new { type = "E", data = "发票平台", key }));
            Assert.Equal("10000", (string)e["code"]);
            Assert.NotEqual("发票平台", (string)e["data"]);
            Assert.Equal("发票平台", (string)Route("jm", JsonConvert.SerializeObject(new { type = "D", data = (string)e["data"], key }))["data"]);
            Assert.Equal("40000", (string)Route("jm", JsonConvert.SerializeObject(new { type = "E", data = "x", key = "short" }))["code"]);
        }
    }
}
