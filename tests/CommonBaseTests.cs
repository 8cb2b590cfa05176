using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Config;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using FaPiaoService.PellaTix.CommonBase.DataBase;
using System.Data;
using Xunit;

namespace Tests
{
    [Collection("config.ini")]
    public class CommonBaseTests
    {
        [Fact]
        public void IniValueWrittenIsWhatThePlatformSettingsRead()
        {
            // The platform settings (province, base URLs) come from config.ini [dqbm] beside the program.
            string path = AppDomain.CurrentDomain.BaseDirectory + "config.ini";
            File.Delete(path);
            try
            {
                var ini = new IniFile(path);
                Assert.Equal("none", ini.ReadString("dqbm", "province", "none"));
                ini.WriteString("other", "a", "1");
                ini.WriteString("dqbm", "province", "hebei");
                ini.WriteString("Other", "A", "2");
                Assert.Equal("hebei", upLoadInfo.dqbmConfig_province());
                Assert.Equal("", upLoadInfo.dqbmConfig("urlbase_cookie"));
                Assert.Equal("2", new IniFile(path).ReadString("other", "a", ""));
                Assert.Equal(4, File.ReadAllLines(path).Length);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void TokenCheckKeyDecryptsWhatTheClientSent()
        {
            // The 61617 token check takes key and IV from the MD5 hex of the token and opens the
            // data with AES-CBC.
            string token = "T0ken-1";
            string keyHex = MD5Helper.ComputeUTF8HashHex(token);
            Assert.Equal(32, keyHex.Length);
            using (var md5 = MD5.Create())
                Assert.Equal(BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(token))).Replace("-", "").ToLower(), keyHex);
            byte[] key = Encoding.UTF8.GetBytes(keyHex.Substring(0, 16)), iv = Encoding.UTF8.GetBytes(keyHex.Substring(16, 16));
            string sent = AESHelper.EncryptWithBase64(Encoding.UTF8.GetBytes("{\"qysh\":\"91000\"}"), key, iv);
            byte[] plain = AESHelper.DecryptWithBase64(sent, key, iv, CipherMode.CBC, PaddingMode.PKCS7);
            Assert.Equal("{\"qysh\":\"91000\"}", Encoding.UTF8.GetString(plain));
            Assert.ThrowsAny<CryptographicException>(() => AESHelper.DecryptWithBase64(sent, iv, key, CipherMode.CBC, PaddingMode.PKCS7));
        }

        [Fact]
        public void CurlGetAndPostReachALocalListener()
        {
            int port;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task server = Task.Run(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    var ctx = listener.GetContext();
                    string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    byte[] reply = Encoding.UTF8.GetBytes(ctx.Request.HttpMethod + ":" + body + ":" + ctx.Request.Headers["X-Test"] + new string('x', 40000));
                    ctx.Response.Headers["X-Reply"] = "ok";
                    ctx.Response.Headers["Set-Cookie"] = "sid=ab12; Path=/";
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                    ctx.Response.Close();
                }
            });
            try
            {
                var get = new HttpWebResponse_cul();
                Assert.True(Https.http_cul("http://127.0.0.1:" + port + "/get", false, "", ref get, new Dictionary<string, string> { { "X-Test", "g" } }));
                Assert.Equal("200", get.StatusCode);
                Assert.Equal("GET::g" + new string('x', 40000), get.body);

                var post = new HttpWebResponse_cul();
                Assert.True(Https.http_cul("http://127.0.0.1:" + port + "/post", true, "a=1&b=2", ref post, new Dictionary<string, string> { { "X-Test", "p" } }));
                Assert.Equal("POST:a=1&b=2:p" + new string('x', 40000), Encoding.UTF8.GetString(post.bytes_yuanshi));
                Assert.Equal("ok", post.Headers["X-Reply"]);
                // HttpRelay's libcurl path: a plain GET carries no headers of its own.
                var lib = (HttpWebResponse)HttpWebRequestEx.GetResponseLibCurl((HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + "/lib"));
                Assert.Equal(HttpStatusCode.OK, lib.StatusCode);
                Assert.Equal("GET::" + new string('x', 40000), new StreamReader(lib.GetResponseStream()).ReadToEnd());
                Assert.Equal("ab12", lib.Cookies["sid"].Value);
                Assert.Equal("ok", lib.Headers["X-Reply"]);
                Assert.True(server.Wait(10000));
                listener.Stop();

                var none = new HttpWebResponse_cul();
                Assert.False(Https.http_cul("http://127.0.0.1:" + port + "/", false, "", ref none));
                Assert.False(string.IsNullOrEmpty(none.error_msg));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void CurlSendsEveryCookieOfTheRequest()
        {
            // HttpRelay's libcurl path: a session holds several cookies, and each has to reach the server.
            int port = StartTests.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                Task<string> server = Task.Run(() =>
                {
                    var ctx = listener.GetContext();
                    string cookie = ctx.Request.Headers["Cookie"];
                    ctx.Response.Close();
                    return cookie;
                });
                var req = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + "/c");
                req.CookieContainer = new CookieContainer();
                req.CookieContainer.Add(new Cookie("sid", "ab12", "/", "127.0.0.1"));
                req.CookieContainer.Add(new Cookie("tk", "cd34", "/", "127.0.0.1"));
                HttpWebRequestEx.GetResponseLibCurl(req);
                Assert.True(server.Wait(10000));
                Assert.Contains("sid=ab12", server.Result);
                Assert.Contains("tk=cd34", server.Result);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void GzipReplyIsReadAsItsCharsetText()
        {
            // A server that packs its reply names gzip in Content-Encoding, and its charset in Content-Type.
            int port = StartTests.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                Task.Run(() =>
                {
                    var ctx = listener.GetContext();
                    ctx.Response.ContentType = "application/json;charset=utf-8";
                    ctx.Response.AddHeader("Content-Encoding", "gzip");
                    byte[] reply = Encoding.UTF8.GetBytes("{\"msg\":\"成功\"}");
                    using (var gz = new System.IO.Compression.GZipStream(ctx.Response.OutputStream, System.IO.Compression.CompressionMode.Compress))
                        gz.Write(reply, 0, reply.Length);
                });
                var resp = new HttpWebResponseEx();
                string error = "";
                Assert.True(Https.http("http://127.0.0.1:" + port + "/", false, null, "", ref resp, ref error), error);
                Assert.Equal("{\"msg\":\"成功\"}", resp.body);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void LocalDatabaseInsertsAndUpdatesByKey()
        {
            // SQLAdmin keeps invoices in a password-set SQLite file through SQLiteHelper.
            string db = Path.Combine(Path.GetTempPath(), "cb" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                SQLiteHelper.CreateDataBase(db);
                var sqlite = new SQLiteHelper(db, "pw");
                sqlite.ExecuteNonQuery("create table fp(fpdm varchar(20), fphm varchar(20), je varchar(20), primary key(fpdm, fphm))");
                var dt = new DataTable("fp");
                dt.Columns.Add("fpdm"); dt.Columns.Add("fphm"); dt.Columns.Add("je");
                dt.Rows.Add("1", "01", "10.00");
                dt.Rows.Add("1", "02", "20.00");
                Assert.True(sqlite.InsertTable(dt));
                dt.Rows.Clear();
                dt.Rows.Add("1", "02", "25.00");
                dt.Rows.Add("9", "99", "1.00");
                Assert.True(sqlite.UpdateTable(dt, new[] { "fpdm", "fphm" }));
                DataTable rows = sqlite.ExecuteDataSet("select fphm, je from fp order by fphm");
                Assert.Equal("[{\"fphm\":\"01\",\"je\":\"10.00\"},{\"fphm\":\"02\",\"je\":\"25.00\"}]", DataTable_JSON.DTToString(rows));
                Assert.Equal("0", sqlite.ExecuteScalar<string>("select count(1) from sqlite_master where name = 'fp_TEMP'"));
            }
            finally
            {
                File.Delete(db);
            }
        }

        [Fact]
        public void AlteringATableKeepsItsTwoColumnKeyAndRows()
        {
            // SQLAdmin changes its local tables with AlterTableColumnsAndPrimayKey.
            string db = Path.Combine(Path.GetTempPath(), "cb" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                SQLiteHelper.CreateDataBase(db);
                var sqlite = new SQLiteHelper(db, "pw");
                sqlite.ExecuteNonQuery("create table mx(fpdm varchar(20), fphm varchar(20), je varchar(20), primary key(fpdm, fphm))");
                sqlite.ExecuteNonQuery("insert into mx values('1', '01', '10.00'), ('1', '02', '20.00')");
                Assert.True(sqlite.AlterTableColumnsAndPrimayKey("mx", new SQLiteHelper.Column { name = "je", type = "varchar(50)" }));
                Assert.Equal("2", sqlite.ExecuteScalar<string>("select count(1) from mx"));
                Assert.Equal("2", sqlite.ExecuteScalar<string>("select count(1) from pragma_table_info('mx') where pk > 0"));
            }
            finally
            {
                File.Delete(db);
            }
        }
    }
}
