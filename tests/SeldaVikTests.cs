using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // 025 SeldaVik as CylaTix runs it: Main(args, ref txtmsg) with the base64 request, the device from
    // the stand-in (stubs/Devices) through TAXDEVICE_FILE.
    [Collection("TAXDEVICE_FILE")]
    public class SeldaVikTests : IDisposable
    {
        readonly string file = Path.GetTempFileName();

        [DllImport("libdl.so.2")]
        static extern IntPtr dlopen(string path, int flags);

        public SeldaVikTests()
        {
            dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libtaxdevice.so"), 0x102);
            Environment.SetEnvironmentVariable("TAXDEVICE_FILE", file);
        }

        public void Dispose()
        {
            File.Delete(file);
            Environment.SetEnvironmentVariable("TAXDEVICE_FILE", null);
        }

        // a device of this kind whose last copy-report and clear-card fell on these dates
        void PlugIn(string kind, DateTime reported, DateTime deadline)
        {
            string sample = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxdevice.txt"));
            File.WriteAllText(file, sample.Replace("kind=SWUKEY", "kind=" + kind).Replace("sbkl=12345678", "sbkl=88888888")
                .Replace("zxbsrq=20261201", "zxbsrq=" + reported.ToString("yyyyMMdd")).Replace("kpjzsj=20270115", "kpjzsj=" + deadline.ToString("yyyyMMdd")));
        }

        static JObject Run(string sblx)
        {
            string req = "{\"qymc\":\"Test Trading Co., Ltd.\",\"qysh\":\"91130100MA0TEST01X\",\"fjh\":\"0\",\"zskl\":\"88888888\",\"dqbm\":\"1300\",\"sblx\":\"" + sblx + "\"}";
            string txtmsg = "";
            SeldaVik.Program.Main(new[] { "CylaTix", Convert.ToBase64String(Encoding.UTF8.GetBytes(req)) }, ref txtmsg);
            return JObject.Parse(txtmsg);
        }

        [Theory]
        [InlineData("0", "JSP")]
        [InlineData("2", "SKP")]
        [InlineData("4", "SWUKEY")]
        public void CopyReportAndClearCardStateFromTheDevice(string sblx, string kind)
        {
            DateTime now = DateTime.Now;
            PlugIn(kind, now, now.AddMonths(1));
            JObject answer = Run(sblx);
            Assert.Equal("200", (string)answer["code"]);
            Assert.Equal("1", (string)answer["data"]["cbzt"]);
            Assert.Equal("1", (string)answer["data"]["qkzt"]);

            PlugIn(kind, new DateTime(now.Year, now.Month, 1).AddMonths(-1), now);
            answer = Run(sblx);
            Assert.Equal("0", (string)answer["data"]["cbzt"]);
            Assert.Equal("0", (string)answer["data"]["qkzt"]);
        }

        [Fact]
        public void ATaxDiskThatRefusesThePasswordFailsTheQuery()
        {
            // the tax disk keeps a password of its own (12345678 in the sample), not the one the query sends
            File.WriteAllText(file, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxdevice.txt")).Replace("kind=SWUKEY", "kind=SKP"));
            JObject answer = Run("2");
            Assert.Equal("400", (string)answer["code"]);
            Assert.Equal("税控盘口令错误", (string)answer["message"]);
        }

        [Fact]
        public void NoDeviceFailsTheQuery()
        {
            File.Delete(file);
            JObject answer = Run("4");
            Assert.Equal("400", (string)answer["code"]);
            Assert.Equal("税控设备信息查询", (string)answer["message"]);
            Assert.Equal("400", (string)Run("0")["code"]);
        }
    }
}
