/*
 * Stand-in for the remote tax declaration portals that 035's ShenBao, ShenBao_hlj and df_dwsbf
 * routes send to (the e-tax portals of Hebei, Tianjin and Heilongjiang, and Tianjin's unit social
 * insurance fee pages), and for the service platform's computer record that the ycs route's
 * computer_info posts, on 127.0.0.1 only. It holds the sessions it is started with
 * (<cookie value>=<tax number>) and what it is sent:
 *   POST .../sb/submit   a declaration (JSON) of the session's taxpayer: kept, with a new voucher
 *                        number pzxh
 *   POST .../sb/query    the session's taxpayer's declarations (those of body.sbzlDm where given)
 *   POST /user/info/add  a computer record: kept by its userid, answers 1
 * and, as the platform's session centre, the fee portal sessions it holds (SessionCenter.cs), and
 * the bulk migration of payroll-tax data (Migration.cs: uploads are written under ./migration).
 * A portal call whose cookies hold no known session gets the portal's login page; other paths 404.
 * Point the code at it with etax_portal.ini [portal] <portal host>=http://127.0.0.1:<port> and
 * config.ini [dqbm] urlbase_cookie=http://127.0.0.1:<port> beside the program.
 * Start: mono EtaxPortal.exe [port] [session=qysh ...] [wg_jiami_cookie=<key>]   (port 8766 by default)
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EtaxPortal
{
    public partial class Portal
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly int Port;
        public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
        public readonly List<JObject> Declarations = new List<JObject>();
        public readonly Dictionary<string, string> ComputerRecords = new Dictionary<string, string>();

        /// <summary>
        /// port 0 takes a free one.
        /// </summary>
        public Portal(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        static void Main(string[] args)
        {
            Portal portal = new Portal(args.Length > 0 ? int.Parse(args[0]) : 8766);
            portal.SaveTo = "migration";
            foreach (string s in args.Skip(1))
                if (s.StartsWith("wg_jiami_cookie=")) portal.Key = s.Substring(16);
                else portal.Sessions[s.Split('=')[0]] = s.Split('=')[1];
            portal.Start();
            Console.WriteLine("EtaxPortal on 127.0.0.1:" + portal.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try { Handle(listener.GetContext()); }
                    catch (Exception ex) { Console.WriteLine(ex.Message); }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            MemoryStream raw = new MemoryStream();
            context.Request.InputStream.CopyTo(raw);
            string body = Encoding.UTF8.GetString(raw.ToArray());
            Console.WriteLine(context.Request.HttpMethod + " " + path);
            string reply;
            lock (Declarations)
                reply = path == "/gsxt/login" ? GsxtLogin(body, context.Response)
                    : path.StartsWith(MigrationPath) ? Migration(path, context.Request.ContentType, raw.ToArray())
                    : Answer(path, context.Request.Headers["Cookie"] ?? "", body);
            byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "");
            context.Response.StatusCode = reply == null ? 404 : 200;
            context.Response.ContentType = reply != null && reply.StartsWith("<") ? "text/html; charset=utf-8" : "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string Answer(string path, string cookie, string body)
        {
            if (path == "/user/info/add")
            {
                ComputerRecords[(string)JObject.Parse(body)["userid"]] = body;
                return "1";
            }
            if (path == "/V1.0/jszt/sessionCenter/getSessionInfo" || path == "/user/enterpriseInfoOpen/queryCookie") return SessionCenter(path, body);
            bool submit = path.EndsWith("/sb/submit"), query = path.EndsWith("/sb/query");
            if (!submit && !query) return null;
            string qysh = cookie.Split(';').Select(c => c.Split(new[] { '=' }, 2)).Where(c => c.Length == 2 && Sessions.ContainsKey(c[1].Trim()))
                .Select(c => Sessions[c[1].Trim()]).FirstOrDefault();
            if (qysh == null)
                return "<html><head><title>login</title></head><body><script>location.href='/cas/login';</script></body></html>";
            JObject request = body == "" ? new JObject() : JObject.Parse(body);
            if (submit)
            {
                if (request["sbzlDm"] == null)
                    return new JObject { { "success", false }, { "message", "申报种类代码不能为空" } }.ToString();
                request["qysh"] = qysh;
                request["pzxh"] = (Declarations.Count + 1).ToString("D10");
                Declarations.Add(request);
                return new JObject { { "success", true }, { "message", "申报成功" }, { "data", new JObject { { "pzxh", request["pzxh"] } } } }.ToString();
            }
            JArray list = new JArray(Declarations.Where(d => (string)d["qysh"] == qysh && (request["sbzlDm"] == null || (string)d["sbzlDm"] == (string)request["sbzlDm"])));
            return new JObject { { "success", true }, { "message", "" }, { "data", list } }.ToString();
        }
    }
}
