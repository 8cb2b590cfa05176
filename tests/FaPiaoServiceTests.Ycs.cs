using System;
using System.IO;
using System.Linq;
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
    }
}
