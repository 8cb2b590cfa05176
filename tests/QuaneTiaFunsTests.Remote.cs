using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public partial class QuaneTiaFunsTests
    {
        // 51617 getfpxx through Funs.main with the remote platforms of 017 RemotePlatforms.cs (the HB registration,
        // the postal tax platform, the SaaS full ledger, BaiWan) at the deduction platform stand-in.
        [Collection("Deduction")]
        public class Remote : IDisposable
        {
            // the deduction tests' set-up: the stand-in device plugged in, the stand-in at EtaxHost and the deduction platform
            readonly Deduction setup = new Deduction();
            // a second stand-in for the remote platforms (the HB registration at JxConfig.ini HbServiceUrl too), whose records tell what they were asked
            readonly DeductionPlatform.Server remote = new DeductionPlatform.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "platform.txt"));

            public Remote()
            {
                remote.Start(StartTests.FreePort());
                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "JxFile/JxConfig.ini", "[JxHBToken]\nHbServiceUrl=" + remote.Url + "\n");
                WinService.skytb.Url = remote.Url + "skytb/";
                WinService.isv_saas.Url = remote.Url + "saas/";
                WinService.Funs.BaiWanUrl = remote.Url + "baiwan";
            }

            public void Dispose()
            {
                remote.Stop();
                WinService.skytb.Url = WinService.isv_saas.Url = WinService.Funs.BaiWanUrl = "";
                setup.Dispose();
            }

            /// <summary>getfpxx for one company (its fields, then params), run to its end (runmodel 1): the answer and the invoices it backed up</summary>
            (JObject answer, string invoices) Getfpxx(string qysh, string fields, string book)
            {
                string backup = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "backup", book + ".json");
                File.Delete(backup);
                string qy = "{\"qy\":[{" + fields + ",\"dayonly\":\"0\",\"params\":{\"qysh\":\"" + qysh + "\",\"kssj\":\"2026-10\",\"jssj\":\"2026-11\",\"fjh\":\"0\",\"bookId\":\"" + book + "\"}}]}";
                JObject answer = setup.Main("getfpxx", "{\"runmodel\":\"1\",\"openkey\":\"" + Deduction.B64(qy) + "\"}");
                for (int i = 0; i < 50 && !File.Exists(backup); i++) System.Threading.Thread.Sleep(100);
                return (answer, File.Exists(backup) ? File.ReadAllText(backup) : "");
            }

            [Fact]
            public void GetfpxxGetmodel4AsksTheHbRegistration_RefusedNoPostalInvoices()
            {
                // getmodel 4 runs the tool first (laid out as the getmodel 1 test does), then asks the HB registration
                string dir = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION/CylaTix";
                Directory.CreateDirectory(dir);
                foreach (string dll in new[] { "CylaTix.dll", "InvoiceTaxClient.dll" })
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), Path.Combine(dir, dll), true);
                var (answer, _) = Getfpxx("91130100MA0TEST01X", "\"OptID\":\"jx\",\"getmodel\":\"4\",\"dqbm\":\"1301\",\"Equip_Pwd\":\"12345678\"", "h22a4");
                Assert.True(remote.Records.Any(r => r.StartsWith("hbRegisterVerify") && r.Contains("91130100MA0TEST01X")), answer.ToString());
                // the platform refuses, so the postal tax platform holding the company's invoices is not asked
                Assert.DoesNotContain(remote.Records, r => r.StartsWith("skytb/"));
            }

            [Fact]
            public void GetfpxxGetmodel2FullListBringsTheSaasLedgerAndPostalInvoices()
            {
                // a Shenzhen company: the SaaS full ledger gives its bought roll (40000001) and plain (40000002) invoices, the postal platform its sold roll invoice
                string qy = "\"OptID\":\"jx,xx\",\"getmodel\":\"2\",\"dqbm\":\"4403\",\"jxpp\":\"0\",\"xxdk\":\"0\",\"EtaxCardId\":\"440300199303030044\",\"EtaxPwd\":\"Etax4403\"";
                var (answer, invoices) = Getfpxx("91440300MA0CUST02X", qy, "h22a2");
                Assert.True(invoices.Contains("40000001") && invoices.Contains("40000002") && invoices.Contains("40000003"), answer + invoices);
            }
        }
    }
}
