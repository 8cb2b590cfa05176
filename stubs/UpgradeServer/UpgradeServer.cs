/*
 * Stand-in for the vendor's upgrade and download servers, on 127.0.0.1 only. It answers what
 * AppUpgradeFrm (005) and ProDownload (026) call, from the files under its root folder:
 *   POST .../produce/UpGrade/selectUpGrade {"cpId":X}  the version list of product X: one entry per
 *        <root>/X/<version>.zip, with its MD5 and a zip_url on download.enuoyun.example (which the
 *        client replaces by ProDownload.INI [url] urlupdate)
 *   POST .../netMonitor/getNetStatus, .../productUp/user/addUserUpInfo  {"code":"200","data":true}
 *   GET  /<path>  the file <root>/<path>
 *        (e.g. <root>/C51InvoiceAssist.ZIP, a package of the C51 invoice assistant's stand-in C51InvoiceAssist.exe)
 * Requests may come in proxy form (absolute URL), so clients can reach the fixed host names in the
 * code through http_proxy=http://127.0.0.1:<port>.
 * Start: mono UpgradeServer.exe <root> [port]   (port 8765 by default)
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace UpgradeServer
{
    public class Server
    {
        private readonly string root;
        private readonly TcpListener listener;
        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public Server(string root, int port)
        {
            this.root = Path.GetFullPath(root);
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        static void Main(string[] args)
        {
            Server server = new Server(args.Length > 0 ? args[0] : ".", args.Length > 1 ? int.Parse(args[1]) : 8765);
            server.Start();
            Console.WriteLine("UpgradeServer on 127.0.0.1:" + server.Port + " serving " + server.root);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(client));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Handle(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    string[] request = ReadLine(stream).Split(' ');
                    int length = 0;
                    string line;
                    while ((line = ReadLine(stream)) != "")
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                            length = int.Parse(line.Substring(15).Trim());
                    byte[] body = new byte[length];
                    for (int read = 0; read < length;)
                        read += stream.Read(body, read, length - read);
                    string path = request[1];
                    if (path.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                        path = new Uri(path).AbsolutePath;
                    Console.WriteLine(request[0] + " " + request[1]);
                    Reply(stream, Answer(request[0], Uri.UnescapeDataString(path), Encoding.UTF8.GetString(body)));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        private byte[] Answer(string method, string path, string body)
        {
            if (path.EndsWith("/produce/UpGrade/selectUpGrade"))
                return Json(VersionList((string)JsonConvert.DeserializeObject<Dictionary<string, object>>(body)["cpId"]));
            if (path.EndsWith("/netMonitor/getNetStatus") || path.EndsWith("/productUp/user/addUserUpInfo"))
                return Json(new { code = "200", data = true, msg = "", message = "" });
            string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
            if (method == "GET" && file.StartsWith(root) && File.Exists(file))
                return File.ReadAllBytes(file);
            return null;
        }

        private object VersionList(string cpId)
        {
            string dir = Path.Combine(root, cpId ?? "");
            if (string.IsNullOrEmpty(cpId) || !Directory.Exists(dir))
                return new { code = "404", msg = "no product " + cpId, cpmc = cpId };
            var list = Directory.GetFiles(dir, "*.zip").OrderBy(f => double.Parse(Path.GetFileNameWithoutExtension(f))).Select(f => new
            {
                verctrl = Path.GetFileNameWithoutExtension(f),
                vershow = Path.GetFileNameWithoutExtension(f),
                active = "1",
                allkey = "1",
                dskey = "0",
                shkey = "0",
                dsvalue = "",
                shvalue = "",
                zip_url = "http://download.enuoyun.example/" + cpId + "/" + Path.GetFileName(f),
                zip_file = cpId + "_" + Path.GetFileName(f),
                zip_md5 = Md5(f)
            }).ToList();
            return new { code = "200", msg = "", cpmc = cpId, verinfo = list };
        }

        private static string Md5(string file)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream fs = File.OpenRead(file))
                return string.Concat(md5.ComputeHash(fs).Select(b => b.ToString("x2")));
        }

        private static byte[] Json(object o)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o));
        }

        private static void Reply(Stream stream, byte[] data)
        {
            string head = data == null ? "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"
                : "HTTP/1.1 200 OK\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n";
            byte[] h = Encoding.ASCII.GetBytes(head);
            stream.Write(h, 0, h.Length);
            if (data != null)
                stream.Write(data, 0, data.Length);
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder sb = new StringBuilder();
            int c;
            while ((c = stream.ReadByte()) >= 0 && c != '\n')
                if (c != '\r') sb.Append((char)c);
            return sb.ToString();
        }
    }
}
