using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // 006 CylaTix as 017 calls it: Program.Main with the base64 request, plug-ins from FUNCTION\CylaTix\,
    // the device from the stand-in (stubs/Devices) through TAXDEVICE_FILE.
    [Collection("TAXDEVICE_FILE")]
    public class CylaTixTests : IDisposable
    {
        readonly string file = Path.GetTempFileName();
        // where the plug-in puts it: BaseDirectory + "FUNCTION\\CylaTix\\", whatever the host's BaseDirectory ends with
        readonly string dir = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION/CylaTix";

        [DllImport("libdl.so.2")]
        static extern IntPtr dlopen(string path, int flags);

        public CylaTixTests()
        {
            dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libtaxdevice.so"), 0x102);
            Environment.SetEnvironmentVariable("TAXDEVICE_FILE", file);
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            File.Delete(file);
            Environment.SetEnvironmentVariable("TAXDEVICE_FILE", null);
        }

        static string Run(string optId, string findDevice)
        {
            JObject data = new JObject { ["runmodel"] = "", ["datamodel"] = "", ["DZSWJ_TGC"] = "tgc" };
            if (findDevice != null) data["findDevice"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(findDevice));
            JObject req = new JObject
            {
                ["OptID"] = optId,
                ["data"] = data.ToString(),
                ["params"] = "{\"qysh\":\"91130100MA0TEST01X\",\"fjh\":\"\",\"kssj\":\"2026-11\",\"jssj\":\"2026-11\"}"
            };
            return CylaTix.Program.Main(new[] { "", Convert.ToBase64String(Encoding.UTF8.GetBytes(req.ToString())) });
        }

        [Fact]
        public void RunsCopyReportForOneTaxpayerThroughItsPlugin()
        {
            string sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxdevice.txt");
            File.WriteAllText(file, File.ReadAllText(sample).Replace("kind=SWUKEY", "kind=SKP"));
            // the device answer the host hands in as findDevice (GetDeviceMsg's own call stays behind its licence)
            string device = "{\"state\":{\"code\":\"200\"},\"data\":{\"sblx\":\"2\",\"qysh\":\"91130100MA0TEST01X\",\"qymc\":\"Test Trading Co., Ltd.\",\"fjh\":\"0\",\"dqbm\":\"1300\",\"sbbh\":\"539912345678\"}}";
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SeldaVik.dll"), Path.Combine(dir, "SeldaVik.dll"), true);
            string log = Path.Combine(dir, "Log", "SeldaVik", DateTime.Now.ToString("yyyyMMdd") + ".log");
            if (File.Exists(log)) File.Delete(log);

            JObject answer = JObject.Parse(Run("cbqk", device));
            Assert.NotNull(answer["cbqk"]);
            // SeldaVik was started with this taxpayer's device
            Assert.Contains("\"qysh\":\"91130100MA0TEST01X\",\"fjh\":\"0\"", File.ReadAllText(log));
            Assert.Contains("\"sblx\":\"2\"", File.ReadAllText(log));
            Assert.Null(answer["jx"]);
            Assert.Contains("[cbqk]", File.ReadAllText(Path.Combine(dir, "RunSate.dll"), Encoding.Default));
        }

        [Fact]
        public void NoDevicePluggedInCancelsTheDeviceTasks()
        {
            File.Delete(file);
            JObject answer = JObject.Parse(Run("cbqk", null));
            Assert.Equal("400", (string)answer["cbqk"]["code"]);
            Assert.Equal("未连接税控设备", (string)answer["cbqk"]["message"]);
        }
    }
}
