using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using FaPiaoService;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // The program's start: the 61617 dispatcher (analys) with its token check, and QuaneTia's 51617
    // ?func= server with its command table (Funs.main).
    public class StartTests
    {
        // 61617 data is AES-CBC encrypted with key and iv from the MD5 of the token, as its callers send it
        static string Encrypt(string token, string data)
        {
            string keyIv = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(token))).Replace("-", "").ToLower();
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(keyIv.Substring(0, 16));
                aes.IV = Encoding.UTF8.GetBytes(keyIv.Substring(16, 16));
                byte[] plain = Encoding.UTF8.GetBytes(data);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        static string Base64Text(JToken t)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(t.ToString()));
        }

        internal static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void TokenCheckOn61617()
        {
            // "123" is the one token the service takes while no token list is configured
            JObject good = JObject.Parse(analys.funcSelect("/no_such_route", Encrypt("123", "{}"), "123", ""));
            Assert.Equal("20000", good["code"].ToString());
            JObject wrong = JObject.Parse(analys.funcSelect("/no_such_route", Encrypt("456", "{}"), "456", ""));
            Assert.Equal("20002", wrong["code"].ToString());
            JObject none = JObject.Parse(analys.funcSelect("/no_such_route", "", "", ""));
            Assert.Equal("20003", none["code"].ToString());
            // the placeholder token passes data unencrypted and gets its reply data unwrapped
            JObject placeholder = JObject.Parse(analys.funcSelect("/no_such_route", "{}", analys.not_need_token, ""));
            Assert.Equal("20000", placeholder["code"].ToString());
            Assert.Equal("", placeholder["data"].ToString());
        }

        [Fact]
        public void TokenCheckOn61617WithoutData()
        {
            // a call without data still needs a token from the list
            JObject wrong = JObject.Parse(analys.funcSelect("/no_such_route", "", "456", ""));
            Assert.Equal("20003", wrong["code"].ToString());
        }

        [Fact]
        public void RelayRouteRoundTrip()
        {
            // DaiLi relays the decrypted request to the URL it names; here a server on this machine
            int port;
            HttpListener target = PongServer(out port);
            try
            {
                string request = "{\"url\":\"http://127.0.0.1:" + port + "/ping\",\"headers\":{\"Method\":\"get\"},\"body\":\"\"}";
                JObject reply = JObject.Parse(analys.funcSelect("/DaiLi", Encrypt("123", request), "123", ""));
                Assert.Equal("10000", reply["code"].ToString());
                JObject relayed = JObject.Parse(Base64Text(reply["data"]));
                Assert.Equal("pong:/ping", Base64Text(relayed["body"]));
            }
            finally
            {
                target.Close();
            }
        }

        // a server on this machine that answers one request with "pong:" and its path
        static HttpListener PongServer(out int port)
        {
            HttpListener target = new HttpListener();
            port = FreePort();
            target.Prefixes.Add("http://127.0.0.1:" + port + "/");
            target.Start();
            target.BeginGetContext(r =>
            {
                HttpListenerContext c = target.EndGetContext(r);
                byte[] body = Encoding.UTF8.GetBytes("pong:" + c.Request.Url.AbsolutePath);
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }, null);
            return target;
        }

        [Fact]
        public void HttpToolRouteForwardsAGet()
        {
            // 61617/http_tool forwards a request to the URL in its send_url header; a plain GET has no body
            int port;
            HttpListener target = PongServer(out port);
            TcpListener front = new TcpListener(IPAddress.Loopback, 0);
            front.Start();
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.ReceiveTimeout = 30000;
                    client.Connect(IPAddress.Loopback, ((IPEndPoint)front.LocalEndpoint).Port);
                    HttpProcessor_V2 processor = new HttpProcessor_V2(front.AcceptTcpClient(), new MainHttpServer(0));
                    new Thread(processor.process_v2) { IsBackground = true }.Start();
                    byte[] request = Encoding.ASCII.GetBytes("GET /http_tool HTTP/1.1\r\nHost: 127.0.0.1\r\nsend_url: http://127.0.0.1:" + port + "/ping\r\n\r\n");
                    client.GetStream().Write(request, 0, request.Length);
                    string reply = new StreamReader(client.GetStream()).ReadToEnd();
                    Assert.StartsWith("HTTP/1.0 200", reply);
                    Assert.EndsWith("pong:/ping", reply);
                }
            }
            finally
            {
                front.Stop();
                target.Close();
            }
        }

        [Fact]
        public void FuncDispatchOn51617()
        {
            int port = FreePort();
            Type type = Assembly.Load("QuaneTia").GetType("WinService.MyHttpServer");
            HttpRequestServer server = (HttpRequestServer)Activator.CreateInstance(type, port);
            new Thread(server.listen) { IsBackground = true }.Start();
            try
            {
                JObject unknown = JObject.Parse(Get(port, "/?func=no_such_func"));
                Assert.Equal(900, (int)unknown["state"]["code"]);
                Assert.Equal("未安装此功能", unknown["state"]["detail"].ToString());
                // a known command reaches its method (here the device look-up, which finds no device)
                JObject known = JObject.Parse(Get(port, "/?func=findDevice"));
                Assert.NotEqual("未安装此功能", known["state"]["detail"].ToString());
            }
            finally
            {
                server.Listener.Stop();
            }
        }

        [Fact]
        public void GetQyxxListCommandRefusesATooShortSearch()
        {
            Type type = Assembly.Load("QuaneTia").GetType("WinService.Funs");
            object funs = Activator.CreateInstance(type, true);
            string data = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"interfaceCode\":\"1\",\"qysh\":\"\",\"cxtj\":\"a\"}"));
            JObject rtn = JObject.Parse((string)type.GetMethod("main").Invoke(funs, new object[] { "GetQyxxList", data }));
            Assert.Equal(400, (int)rtn["state"]["code"]);
        }

        static string Get(int port, string path)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    using (WebClient wc = new WebClient())
                        return Encoding.UTF8.GetString(wc.DownloadData("http://127.0.0.1:" + port + path));
                }
                catch (WebException) when (i < 50)
                {
                    Thread.Sleep(100);
                }
            }
        }

        [Fact]
        public void ProgressSocketOn51618AnswersASubscription()
        {
            Type type = Assembly.Load("QuaneTia").GetType("WinService.WebSocketService");
            type.GetMethod("StartWebSocketService").Invoke(null, null);
            var server = (WebSocketSharp.Server.WebSocketServer)type.GetField("ws", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            try
            {
                using (var client = new WebSocketSharp.WebSocket("ws://127.0.0.1:51618/"))
                {
                    string got = null;
                    var received = new ManualResetEvent(false);
                    client.OnMessage += (s, e) => { got = e.Data; received.Set(); };
                    client.Connect();
                    client.Send("\"p1\"");
                    Assert.True(received.WaitOne(5000));
                    Assert.Equal("{\"id\":\"p1\",\"data\":200}", got);
                }
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ProgressSocketOn9100PushesAFollowedJob()
        {
            // as MainForm's start: progress goes to the 9100 socket, whose client names the jobs it follows
            progressAdmin.Send = QDProgress.SendAll;
            QDWebSocketService.StartQdWebSocket();
            var server = (WebSocketSharp.Server.WebSocketServer)typeof(QDWebSocketService).GetField("ws", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            try
            {
                using (var client = new WebSocketSharp.WebSocket("ws://127.0.0.1:" + server.Port + "/"))
                {
                    var got = new System.Collections.Concurrent.BlockingCollection<string>();
                    client.OnMessage += (s, e) => got.Add(e.Data);
                    client.Connect();
                    progress followed = progressAdmin.new_progress(out string id);
                    progress other = progressAdmin.new_progress(out string otherId);
                    client.Send("\"" + id + ",unknown-id\"");
                    Thread.Sleep(500);
                    other.proNow = 1;
                    followed.proSum = 2;
                    followed.over();
                    Assert.True(got.TryTake(out string pushed, 5000));
                    Assert.Equal(2, (int)JObject.Parse(pushed)["proNow"]);
                    Assert.False(got.TryTake(out pushed, 500));
                }
            }
            finally
            {
                progressAdmin.Send = null;
                server.Stop();
            }
        }
    }
}
