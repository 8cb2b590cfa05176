/*
 * Stand-in for the remote payroll-tax platforms that 61617 yqdz_norderex moves companies from, on
 * 127.0.0.1: each platform under its own first path segment (/yqdz, /uc and /yqcs for yqzs, /yzf,
 * /nnydz, /upload for 032 QyUploadUrl). It keeps the accounts, companies, staff and declarations of
 * payroll.txt (lines key=field|field..., a key per platform) and answers what the clients send,
 * computed from what it holds; captchas and sessions it hands out stay in memory.
 * Run: mono PayrollPlatform.exe [port, 18520 by default] [data file]; README tells which setting points each client here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace PayrollPlatform
{
    public partial class Platform
    {
        readonly HttpListener listener = new HttpListener();
        /// <summary>the lines of the data file by key, each split at |</summary>
        readonly Dictionary<string, List<string[]>> data = new Dictionary<string, List<string[]>>();
        readonly Random random = new Random();

        public string Url { get; private set; }

        public static void Main(string[] args)
        {
            Platform p = new Platform(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "payroll.txt"));
            p.Start(args.Length > 0 ? int.Parse(args[0]) : 18520);
            Console.WriteLine("listening on " + p.Url);
            Thread.Sleep(Timeout.Infinite);
        }

        public Platform(string dataFile)
        {
            foreach (string line in File.ReadAllLines(dataFile).Where(l => !l.StartsWith("#") && l.Contains("=")))
            {
                string key = line.Substring(0, line.IndexOf('='));
                if (!data.ContainsKey(key)) data[key] = new List<string[]>();
                data[key].Add(line.Substring(key.Length + 1).Split('|'));
            }
        }

        /// <summary>the data file's lines of a key</summary>
        List<string[]> Lines(string key)
        {
            return data.TryGetValue(key, out List<string[]> l) ? l : new List<string[]>();
        }

        /// <summary>port 0: a free port</summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve(HttpListenerContext ctx)
        {
            string[] segs = ctx.Request.Url.AbsolutePath.Split(new[] { '/' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string platform = segs.Length > 0 ? segs[0] : "", path = "/" + (segs.Length > 1 ? segs[1] + (segs.Length > 2 ? "/" + segs[2] : "") : "");
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                ctx.Request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            Reply r;
            try
            {
                lock (data)
                {
                    switch (platform)
                    {
                        case "yqdz": r = Yqdz(ctx.Request, path, body); break;
                        case "uc": case "yqcs": r = Yqzs(ctx.Request, platform, path, body); break;
                        case "yzf": r = Yzf(ctx.Request, path, body); break;
                        case "nnydz": r = Nnydz(ctx.Request, path, body); break;
                        case "upload": r = Upload(ctx.Request, path, body); break;
                        default: r = null; break;
                    }
                }
                if (r == null) r = new Reply { Status = 404, Text = "not found" };
            }
            catch (Exception e)
            {
                r = new Reply { Status = 500, Text = e.Message };
            }
            try
            {
                byte[] b = r.Bytes ?? Encoding.UTF8.GetBytes(r.Text ?? "");
                ctx.Response.StatusCode = r.Status;
                ctx.Response.ContentType = r.ContentType;
                foreach (var h in r.Headers) ctx.Response.AppendHeader(h.Key, h.Value);
                ctx.Response.OutputStream.Write(b, 0, b.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        /// <summary>an answer: text or bytes, its status, content type and extra headers (Set-Cookie, Location)</summary>
        public class Reply
        {
            public int Status = 200;
            public string Text;
            public byte[] Bytes;
            public string ContentType = "application/json;charset=UTF-8";
            public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
        }

        /// <summary>the code drawn with a few crossing lines, as a PNG</summary>
        byte[] CaptchaPng(string code)
        {
            using (Bitmap bmp = new Bitmap(8 + code.Length * 21, 32))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericMonospace, 18, FontStyle.Bold))
            using (MemoryStream ms = new MemoryStream())
            {
                g.Clear(Color.White);
                for (int i = 0; i < 4; i++)
                    g.DrawLine(Pens.LightGray, random.Next(bmp.Width), random.Next(32), random.Next(bmp.Width), random.Next(32));
                for (int i = 0; i < code.Length; i++)
                    g.DrawString(code[i].ToString(), font, Brushes.DarkBlue, 4 + i * 21, random.Next(1, 6));
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>the bracket (up to, rate %, quick deduction) a year's taxable income falls in: wages or business income</summary>
        static decimal[] Brackets(decimal taxable, bool business)
        {
            decimal[][] brackets = business
                ? new[] { new decimal[] { 30000, 5, 0 }, new decimal[] { 90000, 10, 1500 }, new decimal[] { 300000, 20, 10500 }, new decimal[] { 500000, 30, 40500 }, new decimal[] { decimal.MaxValue, 35, 65500 } }
                : new[] { new decimal[] { 36000, 3, 0 }, new decimal[] { 144000, 10, 2520 }, new decimal[] { 300000, 20, 16920 }, new decimal[] { 420000, 25, 31920 }, new decimal[] { 660000, 30, 52920 }, new decimal[] { 960000, 35, 85920 }, new decimal[] { decimal.MaxValue, 45, 181920 } };
            return brackets.First(x => taxable <= x[0]);
        }

        string NewId(int n = 32)
        {
            return new string(Enumerable.Range(0, n).Select(i => "0123456789abcdef"[random.Next(16)]).ToArray());
        }
    }
}
