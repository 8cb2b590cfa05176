using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // QuaneTia's 51617 commands of Funs.cs, Funs.Core.cs, Funs.OpenRun.cs, Funs.Deduction.cs, Funs.BatchDeduction.cs and
    // Funs.BatchSelection.cs, through Funs.main as the server hands them on.
    [Collection("EtaxHost")]
    public partial class QuaneTiaFunsTests
    {
        [Fact]
        public void PwdcheckLogsInToEtaxAndKeepsTicket_WrongPasswordRefused()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            // the e-tax login stand-in: the account with password "right" gets a ticket, any other is refused
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Task server = Task.Run(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    var ctx = listener.GetContext();
                    JObject req = JObject.Parse(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    string reply = ctx.Request.Url.AbsolutePath == "/login" && req["password"].ToString() == "right"
                        ? "{\"success\":true,\"value\":{\"DZSWJ_TGC\":\"TGC-" + req["nsrsbh"] + "-" + req["account"] + "\"}}"
                        : "{\"success\":false,\"message\":\"用户名或密码错误\"}";
                    byte[] b = Encoding.UTF8.GetBytes(reply);
                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                    ctx.Response.Close();
                }
            });
            try
            {
                InterfaceModel.tokenadmin.EtaxHost = url;
                Type type = Assembly.Load("QuaneTia").GetType("WinService.Funs");
                object funs = Activator.CreateInstance(type, true);
                Func<string, JObject> pwdcheck = pwd => JObject.Parse((string)type.GetMethod("main").Invoke(funs, new object[] { "pwdcheck",
                    "{\"openkey\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"qysh\":\"91130100PWD\",\"idcard\":\"130100199001010011\",\"pwd\":\"" + pwd + "\"}")) + "\"}" }));

                JObject ok = pwdcheck("right");
                Assert.Equal(200, (int)ok["state"]["code"]);
                Assert.Equal("TGC-91130100PWD-130100199001010011", InterfaceModel.tokenadmin.getqyxx("91130100PWD").DZSWJ_TGC);

                JObject refused = pwdcheck("wrong");
                Assert.Equal(400, (int)refused["state"]["code"]);
                Assert.Equal("用户名或密码错误", refused["res"].ToString());
                server.Wait(5000);
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void SavedHistoryKeepsNoPasswordOrTicket()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            File.Delete(Path.Combine(dir, "xxHisModel"));
            QuaneTia.fpRunModel.saveHis = true;
            try
            {
                QuaneTia.fpRunModel.save("{\"OptID\":\"xx\",\"EtaxPwd\":\"Etax1234\",\"DZSWJ_TGC\":\"TGC-HIS\",\"params\":{\"qysh\":\"91130100HIS\"}}");
                for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "xxHisModel")); i++) System.Threading.Thread.Sleep(100);
            }
            finally
            {
                QuaneTia.fpRunModel.saveHis = false;
            }
            string saved = File.ReadAllText(Path.Combine(dir, "listorders"));
            Assert.Contains("91130100HIS", saved);
            Assert.DoesNotContain("Etax1234", saved);
            Assert.DoesNotContain("TGC-HIS", saved);
        }
    }
}
