using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // The device and deduction commands run alone: they plug in the stand-in device (TAXDEVICE_FILE) and
    // point the e-tax login at a stand-in (EtaxHost), which the other collections also set.
    [CollectionDefinition("Deduction", DisableParallelization = true)]
    public class DeductionCollection { }

    public partial class QuaneTiaFunsTests
    {
        // 51617 device commands (findDevice, SBXXCX) and the deduction workflow, through Funs.main,
        // with the stand-in device (stubs/Devices) plugged in.
        [Collection("Deduction")]
        public class Deduction : IDisposable
        {
            readonly string file = Path.GetTempFileName();
            readonly Type type = Assembly.Load("QuaneTia").GetType("WinService.Funs");
            readonly object funs;

            [DllImport("libdl.so.2")]
            static extern IntPtr dlopen(string path, int flags);

            public Deduction()
            {
                // xunit runs a shadow copy of FaPiaoService.dll: load the stand-in from the test folder first
                dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libtaxdevice.so"), 0x102);
                foreach (string key in new[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\szzskey.exe", @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\NISEC_Tool.exe", @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\SWUKey_SafeToolkit" })
                    Registry.LocalMachine.CreateSubKey(key).Close();
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxdevice.txt"), file, true);
                Environment.SetEnvironmentVariable("TAXDEVICE_FILE", file);
                funs = Activator.CreateInstance(type, true);
            }

            public void Dispose()
            {
                File.Delete(file);
                Environment.SetEnvironmentVariable("TAXDEVICE_FILE", null);
            }

            JObject Main(string func, string data)
            {
                return JObject.Parse((string)type.GetMethod("main").Invoke(funs, new object[] { func, data }));
            }

            static string B64(string json)
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
            }

            [Fact]
            public void FindDeviceAnswersThePluggedDevice_UnpluggedNone()
            {
                JObject found = Main("findDevice", "");
                Assert.Equal(200, (int)found["state"]["code"]);
                Assert.Equal("4", found["data"]["sblx"].ToString());
                Assert.Equal("539912345678", found["data"]["sbbh"].ToString());
                Assert.Equal("91130100MA0TEST01X", found["data"]["qysh"].ToString());
                File.Delete(file);
                JObject none = Main("findDevice", "");
                Assert.Equal(400, (int)none["state"]["code"]);
                Assert.True(string.IsNullOrEmpty((string)none["data"]["qysh"]));
            }

            [Fact]
            public void SbxxcxChecksTheDevicePassword_OtherKindRefused()
            {
                JObject ok = Main("SBXXCX", B64("{\"sblx\":\"4\",\"pwd\":\"12345678\"}"));
                Assert.Equal(200, (int)ok["state"]["code"]);
                Assert.Equal("91130100MA0TEST01X", ok["data"]["qysh"].ToString());
                Assert.Equal(3, ((JArray)ok["data"]["fplx"]).Count);
                JObject wrong = Main("SBXXCX", B64("{\"sblx\":\"4\",\"pwd\":\"11111111\"}"));
                Assert.Equal(400, (int)wrong["state"]["code"]);
                Assert.Equal("设备口令错误", wrong["state"]["detail"].ToString());
                Assert.Equal(400, (int)Main("SBXXCX", B64("{\"sblx\":\"0\"}"))["state"]["code"]);
            }
        }
    }
}
