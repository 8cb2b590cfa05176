using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using FaPiaoService;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public partial class FaPiaoServiceTests
    {
        // The 61617 FPDK routes (hb_etax_ex, fpdk, fpdk_ex) against the deduction platform stand-in, which
        // also answers the e-tax login (EtaxHost) and the licence server (config.ini [register] url).
        // They share the native client's address and config.ini, so they run with the Deduction collection.
        [Collection("Deduction")]
        public partial class Fpdk : IDisposable
        {
            const string Qysh = "91130100MA0TEST01X";
            const string Login = "{\"nsrsbh\":\"" + Qysh + "\",\"username\":\"130100199001010011\",\"password\":\"Etax1234\"}";
            readonly DeductionPlatform.Server platform;
            readonly string configIni = AppDomain.CurrentDomain.BaseDirectory + "config.ini";
            readonly string device = Path.GetTempFileName();

            [DllImport("libdl.so.2")]
            internal static extern IntPtr dlopen(string path, int flags);

            public Fpdk()
            {
                platform = new DeductionPlatform.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "platform.txt"));
                platform.Start(StartTests.FreePort(), StartTests.FreePort());
                InterfaceModel.tokenadmin.EtaxHost = platform.Url;
                // the native client's address, as 021 gives it (JxConfig.ini HbServiceUrl); 035 gives none
                dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libpelteria_fpdk.so"), 0x102);
                Type.GetType("Jx_HB_Interface.PublicVar, Jx_HB_Interface", true).GetField("HbServiceUrl").SetValue(null, platform.Url);
                InterfaceModel.tokenadmin.fpdk_is_init = false;
                Type.GetType("Jx_HB_Interface.Jx_HB.HB_Login, Jx_HB_Interface", true).GetMethod("InitProgram").Invoke(null, new object[] { Qysh, null });
                File.WriteAllText(configIni, "[register]\r\nurl=" + platform.Url + "register\r\n");
                // the template of each company's local database
                string template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Local.dll");
                if (!File.Exists(template)) File.WriteAllBytes(template, new byte[0]);
            }

            public void Dispose()
            {
                platform.Stop();
                File.Delete(configIni);
                File.Delete(device);
                Environment.SetEnvironmentVariable("TAXDEVICE_FILE", null);
                InterfaceModel.JX.fpdkDomain.FpdkHost = "";
                // the e-tax tickets of this platform mean nothing to the next one
                ((System.Collections.IList)typeof(FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax.ETaxLogin)
                    .GetField("tgcs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            }

            static JObject Route(string route, string data)
            {
                return JObject.Parse(analys.funcSelect_("/" + route, data, analys.not_need_token, "", false));
            }

            [Fact]
            public void HbEtaxExLogsInToTheEtaxAndListsItsStaff()
            {
                JObject login = Route("hb_etax_ex", "{\"func\":\"login_etax\",\"params\":" + Login + "}");
                Assert.Equal("10000", (string)login["code"]);
                Assert.StartsWith("TGC-", (string)JObject.Parse((string)login["data"])["dzswj_cookie"]);

                JObject users = Route("hb_etax_ex", "{\"func\":\"get_user\",\"params\":{\"nsrsbh\":\"" + Qysh + "\"}}");
                Assert.Equal("10000", (string)users["code"]);
                JArray bsrs = (JArray)JObject.Parse((string)users["data"])["value"]["bsrs"];
                Assert.Equal(new[] { "测试法人", "测试办税员" }, bsrs.Select(b => (string)b["xm"]));

                JObject wrong = Route("hb_etax_ex", "{\"func\":\"login_etax\",\"params\":{\"nsrsbh\":\"" + Qysh + "\",\"username\":\"130100199001010011\",\"password\":\"wrong\"}}");
                Assert.Equal("40000", (string)wrong["code"]);
            }

            [Fact]
            public void FpdkQueriesThePlatformWithTheTokenOfTheEtaxJumpAndTheLicenceServerRefuses()
            {
                JObject jump = Route("hb_etax_ex", "{\"func\":\"login_fpdk\",\"params\":" + Login + "}");
                Assert.Equal("10000", (string)jump["code"]);
                string token = (string)JObject.Parse((string)jump["data"])["token"];

                JObject query = Route("fpdk", "{\"func\":\"fpdkgxcx\",\"params\":{\"Cert\":\"" + Qysh + "\",\"Token\":\"" + token + "\",\"dqbm\":\"1300\",\"page\":\"0\",\"pagNums\":10,\"fpdm\":\"\",\"fphm\":\"20000002\",\"rq_q\":\"2026-01-01\",\"rq_z\":\"2026-12-31\",\"xfsbh\":\"\",\"rzzt\":\"0\",\"fplx\":\"-1\",\"glzt\":\"-1\",\"fpzt\":\"-1\",\"sjly\":\"-1\",\"fply\":\"-1\"}}");
                Assert.Equal("10000", (string)query["code"]);
                JArray rows = (JArray)JObject.Parse((string)query["data"])["key3"]["aaData"];
                Assert.Equal("20000002", (string)Assert.Single(rows)[2]);
                // the answer was put to the licence check of its device, and refused
                Assert.Contains("register {\"sq\":\"" + Qysh + "\"}", platform.Records);
            }

            [Fact]
            public void FpdkExLogsTheDeviceInOverTlsAndFpdkQueriesWithItsToken()
            {
                // the stand-in device plugged in (its SM2 key's driver counted as installed); the platform's
                // certificate trusted as a machine trusts the real one's, and FpdkHost at its TLS port
                dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libtaxdevice.so"), 0x102);
                Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\SWUKey_SafeToolkit").Close();
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxdevice.txt"), device, true);
                Environment.SetEnvironmentVariable("TAXDEVICE_FILE", device);
                Process.Start("cert-sync", "--user \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tls.pem") + "\"").WaitForExit();
                InterfaceModel.JX.fpdkDomain.FpdkHost = platform.TlsHost;

                JObject login = Route("fpdk_ex", "{\"func\":\"login\",\"params\":{\"dqbm\":\"1300\",\"cert\":\"" + Qysh + "\",\"password\":\"88888888\"}}");
                Assert.Equal("10000", (string)login["code"]);
                JObject reply = JObject.Parse((string)login["data"]);
                Assert.True((string)reply["code"] == "0", (string)reply["msg"]);
                Assert.StartsWith(Qysh + "~", (string)reply["token"]);

                // fpdk without a token takes the one fpdk_ex kept for the company
                JObject query = Route("fpdk", "{\"func\":\"fpdkgxcx\",\"params\":{\"Cert\":\"" + Qysh + "\",\"dqbm\":\"1300\",\"page\":\"0\",\"pagNums\":10,\"fpdm\":\"\",\"fphm\":\"20000003\",\"rq_q\":\"2026-01-01\",\"rq_z\":\"2026-12-31\",\"xfsbh\":\"\",\"rzzt\":\"0\",\"fplx\":\"-1\",\"glzt\":\"-1\",\"fpzt\":\"-1\",\"sjly\":\"-1\",\"fply\":\"-1\"}}");
                Assert.Equal("10000", (string)query["code"]);
                Assert.Equal("20000003", (string)Assert.Single((JArray)JObject.Parse((string)query["data"])["key3"]["aaData"])[2]);
                Assert.Contains("register {\"sq\":\"" + Qysh + "\"}", platform.Records);
            }

            [Fact]
            public void FpdkExChecksTheDeviceLoginRequestAndItsFunction()
            {
                Assert.Equal("30001", (string)Route("fpdk_ex", "{\"func\":\"login\",\"params\":{\"dqbm\":\"1300\",\"cert\":\"" + Qysh + "\",\"password\":\"\"}}")["code"]);
                Assert.Equal("99", (string)Route("fpdk_ex", "{\"func\":\"logout\",\"params\":{}}")["code"]);
            }
        }
    }
}
