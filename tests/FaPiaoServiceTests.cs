using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using FaPiaoService;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.LocalDataBase;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public partial class FaPiaoServiceTests
    {
        [Fact]
        public void SqlRouteQueriesTheCompanysOwnLocalDatabase()
        {
            // The "sql" route: a company's database is made from the template beside the program, with its tables.
            string template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Local.dll");
            if (!File.Exists(template)) File.WriteAllBytes(template, new byte[0]);
            string code = SQLAdmin.Invoke("{\"qysh\":\"h8test\",\"sql\":\"select count(*) n from sqlite_master where name='fpdkgxcx'\"}", out string data, out string msg);
            Assert.Equal("10000", code);
            Assert.Equal("1", JArray.Parse(data)[0]["n"].ToString());
            Assert.Equal("49000", SQLAdmin.Invoke("{\"qysh\":\"h8test\",\"sql\":\"select * from no_such_table\"}", out data, out msg));
        }

        [Fact]
        public void ProtectServiceUpdateDownloadsTheWholePackage()
        {
            // The protect service's update package comes from its update url, here one that sends it in two parts.
            int port = StartTests.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string dir = Path.Combine(Path.GetTempPath(), "ws" + Guid.NewGuid().ToString("N"));
            FieldInfo upurl = typeof(WindowsService.upVer).GetField("upurl", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                Task.Run(() =>
                {
                    var ctx = listener.GetContext();
                    ctx.Response.ContentLength64 = 2;
                    ctx.Response.OutputStream.Write(new byte[] { (byte)'P' }, 0, 1);
                    ctx.Response.OutputStream.Flush();
                    Thread.Sleep(1000);
                    ctx.Response.OutputStream.Write(new byte[] { (byte)'K' }, 0, 1);
                    ctx.Response.Close();
                });
                upurl.SetValue(null, "http://127.0.0.1:" + port);
                var up = new WindowsService.upVer();
                up.DownLoad(dir);
                for (int i = 0; i < 100 && up.percent != 1f && (up.resp == null || up.resp.getprogress() != 1); i++) Thread.Sleep(100);
                Assert.Equal("PK", File.ReadAllText(Path.Combine(dir, "FaPiaoProtectService.zip")));
            }
            finally
            {
                upurl.SetValue(null, "");
                listener.Stop();
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
