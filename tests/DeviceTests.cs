using System;
using System.IO;
using System.Runtime.InteropServices;
using FaPiaoService;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // 035's device and certificate routes over the stand-in device (stubs/Devices), one plugged in
    // per test through a copy of its description file.
    [Collection("TAXDEVICE_FILE")]
    public class DeviceTests : IDisposable
    {
        readonly string file = Path.GetTempFileName();

        [DllImport("libdl.so.2")]
        static extern IntPtr dlopen(string path, int flags);

        public DeviceTests()
        {
            // xunit runs a shadow copy of FaPiaoService.dll: load the stand-in from the test folder first
            dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libtaxdevice.so"), 0x102);
            // the installed drivers' marks, so no driver is fetched
            foreach (string key in new[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\szzskey.exe", @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\NISEC_Tool.exe", @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\SWUKey_SafeToolkit" })
                Registry.LocalMachine.CreateSubKey(key).Close();
            Environment.SetEnvironmentVariable("TAXDEVICE_FILE", file);
        }

        public void Dispose()
        {
            File.Delete(file);
        }

        void PlugIn(string kind)
        {
            string sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxdevice.txt");
            File.WriteAllText(file, File.ReadAllText(sample).Replace("kind=SWUKEY", "kind=" + kind));
        }

        // one request to the 61617 server's route table, as the program answers it
        static JObject Route(string route, string data)
        {
            return JObject.Parse(analys.funcSelect_("/" + route, data, analys.not_need_token, "", false));
        }

        static JToken Ok(string route, string data)
        {
            JObject answer = Route(route, data);
            Assert.True((string)answer["code"] == "10000", answer.ToString());
            return JToken.Parse((string)answer["data"]);
        }

        [Fact]
        public void SbpdListsThePluggedDevice()
        {
            PlugIn("SKP");
            Assert.Equal(2, (int)Ok("SBPD", "{\"func\":\"SBSB\"}")[0]["type"]);
            File.Delete(file);
            Assert.Empty(Ok("SBPD", "{\"func\":\"SBSB\"}"));
        }

        [Fact]
        public void SbxxChecksAndChangesTheDevicePassword()
        {
            PlugIn("SWUKEY");
            JToken info = Ok("SBXX", "{\"func\":\"SBXXCX\",\"params\":{\"sblx\":\"3\",\"sbkl\":\"12345678\"}}");
            Assert.Equal("539912345678", (string)JObject.Parse((string)info["data"])["sbbh"]);
            string check = "{\"func\":\"SBKLJY\",\"params\":{\"sblx\":\"3\",\"sbkl\":\"{0}\",\"sbbh\":\"539912345678\",\"qysh\":\"91130100MA0TEST01X\"}}";
            Assert.Equal("400", (string)Ok("SBXX", check.Replace("{0}", "11111111"))["code"]);
            Assert.Equal("200", (string)Ok("SBXX", check.Replace("{0}", "12345678"))["code"]);
            Assert.Equal("200", (string)Ok("SBXX", "{\"func\":\"SBKLBG\",\"params\":{\"sblx\":\"3\",\"ysbkl\":\"12345678\",\"xsbkl\":\"87654321\",\"sbbh\":\"539912345678\",\"qysh\":\"91130100MA0TEST01X\"}}")["code"]);
            Assert.Equal("200", (string)Ok("SBXX", check.Replace("{0}", "87654321"))["code"]);
            Assert.Equal("400", (string)Ok("SBXX", check.Replace("{0}", "12345678"))["code"]);
        }

        [Fact]
        public void SbxxWrongDeviceTypeAndNoDevice()
        {
            PlugIn("SWUKEY");
            Assert.Equal("40099", (string)Route("SBXX", "{\"func\":\"SBXXCX\",\"params\":{\"sblx\":\"9\"}}")["code"]);
            File.Delete(file);
            Assert.Equal("400", (string)Ok("SBXX", "{\"func\":\"SBXXCX\",\"params\":{\"sblx\":\"3\",\"sbkl\":\"12345678\"}}")["code"]);
        }

        [Fact]
        public void CertReadsVerifiesAndChangesTheCertificatePassword()
        {
            PlugIn("JSP");
            Assert.Equal("91130100MA0TEST01X", (string)Ok("Cert", "{\"func\":\"HQZSXX\",\"params\":{\"sblx\":\"1\"}}")["data"]["qysh"]);
            string check = "{\"func\":\"JYZSKL\",\"params\":{\"sblx\":\"1\",\"zskl\":\"{0}\",\"qysh\":\"91130100MA0TEST01X\"}}";
            Assert.Equal("200", (string)Ok("Cert", check.Replace("{0}", "88888888"))["code"]);
            Assert.Equal("200", (string)Ok("Cert", "{\"func\":\"XGZSKL\",\"params\":{\"sblx\":\"1\",\"yzskl\":\"88888888\",\"xzskl\":\"66667777\",\"qysh\":\"91130100MA0TEST01X\"}}")["code"]);
            Assert.Equal("300", (string)Ok("Cert", check.Replace("{0}", "88888888"))["code"]);
            Assert.Equal("200", (string)Ok("Cert", check.Replace("{0}", "66667777"))["code"]);
            Assert.Equal("400", (string)Ok("Cert", "{\"func\":\"HQZSXX\",\"params\":{\"sblx\":\"2\"}}")["code"]);
        }

        [Fact]
        public void KprjdbSumsTheInvoicesOfTheDays()
        {
            PlugIn("JSP");
            Assert.Equal("339.00", (string)Ok("KPRJDB", "{\"sblx\":\"1\",\"nsrsbh\":\"91130100MA0TEST01X\",\"rqq\":\"2026-12-01\",\"rqz\":\"2026-12-02\"}")["JSHJ"]);
            PlugIn("SWUKEY");
            Assert.Equal("50.00", (string)Ok("KPRJDB", "{\"sblx\":\"3\",\"nsrsbh\":\"91130100MA0TEST01X\",\"rqq\":\"2026-12-02\",\"rqz\":\"2026-12-31\"}")["HJJE"]);
        }

        [Fact]
        public void DeviceRoutesPassTheRequestThrough()
        {
            PlugIn("JSP");
            Assert.Equal("00000002", (string)Ok("JSPDB", "{\"business\":\"SJKCX\",\"sql\":\"select FPHM from XXFP where HJJE > 60 order by FPHM\"}")["table"][1]["FPHM"]);
            Assert.Equal("539912345678", (string)Ok("JSP", "{\"business\":\"SKSBXXCX\"}")["sksbbh"]);
            Assert.Equal("-1", (string)Ok("SWUKEY", "{\"business\":\"SKSBXXCX\"}")["returncode"]);
            PlugIn("SKP");
            JObject skp = Route("SKP", "<?xml version=\"1.0\" encoding=\"gbk\"?><business id=\"SKPXXCX\"><body yylxdm=\"1\"><input><skpkl>12345678</skpkl></input></body></business>");
            Assert.Contains("<skpbh>539912345678</skpbh>", (string)skp["data"]);
        }
    }
}
