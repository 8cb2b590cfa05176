/*
 * Runs a small HTTP/1.0 server on the loopback interface that answers each connection on its own
 * thread and routes the request path and payload to a dispatcher that returns JSON text.
 * HttpRequestServer.listen retries binding once a second until the listener starts, then accepts
 * clients in a loop and hands each TcpClient to a new HttpRequestProcessor. The processor reads
 * the request line and headers byte by byte, then calls back into the server's abstract GET or
 * POST handler. MainHttpRequestServer implements those handlers by passing the decoded path and
 * data to ServiceRouter.funcSelect and writing a JSON header followed by the result. After
 * handling, the processor flushes and closes the connection; exceptions that escape handling are
 * logged and answered with a bare 500 status line when that write still succeeds.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using FaPiaoService.PellaTix.CommonBase;
using System.Linq;

namespace FaPiaoService
{
    public class HttpRequestProcessor
    {
        private static string LogFileName = "HttpProcessor_365";

        public TcpClient Client; //tcp
        /// <summary>
        /// Server whose GET and POST handlers this processor calls back into once the request line
        /// and headers are parsed.
        /// </summary>
        public HttpRequestServer Server; //http

        /// <summary>
        /// Assigned in Process and set to null at its end, so it is only usable while Process is
        /// running.
        /// </summary>
        private Stream inputStream_365;
        /// <summary>
        /// Public so handlers can write through send; nothing written here reaches the client until
        /// Process flushes it.
        /// </summary>
        public Stream outputStream;

        public String http_method_365;
        public String http_url_365;
        public String http_protocol_versionstring_365;
        /// <summary>
        /// Header names compare case-insensitively, so "Content-Length" and "content-length"
        /// address the same entry; a repeated header keeps its last value.
        /// </summary>
        public Hashtable HttpHeaders = new Hashtable(StringComparer.OrdinalIgnoreCase);
        
        /// <summary>
        /// A body longer than this is rejected with an exception before any of it is read, which
        /// Process answers with a 500.
        /// </summary>
        private static int MAX_POST_SIZE = 104857600; // 100MB
        private const int BUF_SIZE = 4096;

        public HttpRequestProcessor(TcpClient s, HttpRequestServer srv)
        {
            this.Client = s;
            this.Server = srv;
        }

        /// <summary>
        /// Reads bytes up to LF, drops every CR wherever it appears, and turns each byte into the
        /// char with the same code, so multi-byte UTF-8 is not decoded here. For "GET /a
        /// HTTP/1.1\r\n" it returns "GET /a HTTP/1.1". End of stream throws IOException, so it
        /// never returns null.
        /// </summary>
        private string streamReadLine(Stream inputStream)
        {
            int next_char;
            string data = "";
            while (true)
            {
                next_char = inputStream.ReadByte();
                if (next_char == 10) { break; }
                if (next_char == 13) { continue; }
                if (next_char == -1) { throw new IOException("client disconnected during request"); }
                data += Convert.ToChar(next_char).ToString();

            }
            return data;
        }

        /// <summary>
        /// Entry point for the per-connection thread: parse, dispatch, answer, then flush and close
        /// the socket whatever happened.
        /// </summary>
        public void Process()
        {
            // we can't use a StreamReader for input, because it buffers up extra data on us inside it's
            // "processed" view of the world, and we want the data raw after the headers
            inputStream_365 = new BufferedStream(Client.GetStream());
            // Input and output wrap the same NetworkStream with separate buffers, so reading ahead
            // on one does not disturb writes on the other.
            outputStream = new BufferedStream(Client.GetStream());

            try
            {
                ParseRequest();
                ReadHeaders();

                // The method was upper-cased in ParseRequest, so "get" also matches; every method
                // other than GET, such as PUT or OPTIONS, goes down the POST path.
                if (http_method_365.Equals("GET"))
                {
                    HandleGetRequest();
                }
                else if (http_method_365.Equals("POST"))
                {
                    HandlePostRequest();
                }
                else HandlePostRequest();
            }
            catch (Exception e)
            {
                // Writing the 500 can itself throw when the socket is already gone; that second
                // failure is swallowed so the connection still gets closed below.
                try
                {
                    LogHelper.Log(LogFileName, "Exception: " + e.ToString());
                    writeFailure();
                }
                catch { }
            }
            // Output is buffered, so this flush is what actually sends headers and body; a failure
            // here is ignored so Close still runs.
            try
            {
                outputStream.Flush();
            }
            catch { }
            inputStream_365 = null; outputStream = null;
            Client.Close();
        }

        /// <summary>
        /// Splits the request line on single spaces and needs at least three tokens; only method
        /// and target are kept. "POST /ServiceIsClientStart HTTP/1.1" gives method "POST" and URL
        /// "/ServiceIsClientStart".
        /// </summary>
        public void ParseRequest()
        {
            String request = streamReadLine(inputStream_365);
            string[] tokens = request.Split(' ');
            if (tokens.Length < 3)
            {
                throw new Exception("invalid http request line");
            }
            http_method_365 = tokens[0].ToUpper();
            http_url_365 = tokens[1];
        }
        /// <summary>
        /// Reads header lines until the blank line that ends the headers, splitting each at its
        /// first colon and skipping spaces after it: "Content-Length: 42" stores "42" under
        /// "Content-Length". A line with no colon throws, which Process turns into a 500.
        /// </summary>
        public void ReadHeaders()
        {
            String line;
            while ((line = streamReadLine(inputStream_365)) != null)
            {
                if (line.Equals(""))
                {
                    return;
                }

                int separator = line.IndexOf(':');
                if (separator == -1)
                {
                    throw new Exception("invalid http header line: " + line);
                }
                String name = line.Substring(0, separator);
                int pos = separator + 1;
                while ((pos < line.Length) && (line[pos] == ' '))
                {
                    pos++; // strip any spaces
                }

                string value = line.Substring(pos, line.Length - pos);
                HttpHeaders[name] = value;
            }
        }

        public void HandleGetRequest()
        {
            Server.handleGETRequest(this);
        }

        /// <summary>
        /// Reads exactly Content-Length bytes from the raw stream into memory and hands the handler
        /// a reader over them; without that header the handler gets an empty body.
        /// </summary>
        public void HandlePostRequest()
        {
            // this post data processing just reads everything into a memory stream.
            // this is fine for smallish things, but for large stuff we should really
            // hand an input stream to the request processor. However, the input stream 
            // we hand him needs to let him see the "end of the stream" at this content 
            // length, because otherwise he won't know when he's seen it all! 

            int content_len = 0;
            MemoryStream ms = new MemoryStream();

            string field = "Content-Length";
            if (HttpHeaders.ContainsKey("content-length"))
                field = "content-length";

            if (HttpHeaders.ContainsKey(field))
            {
                // A value that is not a decimal integer throws here; zero or a negative value
                // reads nothing.
                content_len = Convert.ToInt32(HttpHeaders[field]);
                if (content_len > MAX_POST_SIZE)
                {
                    throw new Exception(
                        String.Format("POST Content-Length({0}) too big for this simple server",
                          content_len));
                }
                byte[] buf = new byte[BUF_SIZE];
                int to_read = content_len;
                // Each Read asks for at most 4096 bytes or what remains: a 10000-byte body takes
                // at least three reads, for example 4096, 4096 and 1808, and fewer bytes per read
                // only adds iterations.
                while (to_read > 0)
                {
                    int numread = this.inputStream_365.Read(buf, 0, Math.Min(BUF_SIZE, to_read));
                    // A zero-byte read before the declared length is reached means the peer closed
                    // early; the exception aborts the request.
                    if (numread == 0)
                    {
                        if (to_read == 0)
                        {
                            break;
                        }
                        else
                        {
                            throw new Exception("client disconnected during post");
                        }
                    }
                    to_read -= numread;
                    ms.Write(buf, 0, numread);
                }
                // Rewind so the handler's reader starts at the first body byte rather than at the
                // end of what was written.
                ms.Seek(0, SeekOrigin.Begin);
            }
            Server.handlePOSTRequest(this, new StreamReader(ms));

        }

        /// <summary>
        /// Encodes the text as UTF-8 and writes it into p's buffered output, not this instance's.
        /// </summary>
        public void send(HttpRequestProcessor p, string strout){
            byte[] bout = System.Text.Encoding.UTF8.GetBytes(strout);
            p.outputStream.Write(bout, 0, bout.Count());
            
        }
        
        /// <summary>
        /// Status line and headers for a JSON reply with open CORS headers, ending with the blank
        /// line; handlers call this before sending the body, so the body follows the headers
        /// directly.
        /// </summary>
        public void writeSuccess()
        {
            string outStr = "";
            outStr += "HTTP/1.0 200 OK\r\n";
            outStr += "Content-Type: application/json\r\n";
            outStr += "Access-Control-Allow-Origin: *\r\n";
            outStr += "Access-Control-Allow-Credentials: true\r\n";
            outStr += "Access-Control-Allow-Methods: *\r\n";
            outStr += "Access-Control-Allow-Headers: Content-Type,Access-Token\r\n";
            outStr += "Access-Control-Expose-Headers: *\r\n";
            outStr += "Connection: close\r\n" ; // we can't handle persistent connections
            outStr += "\r\n"; // 空行
            send(this, outStr);
        }
        /// <summary>
        /// Bare 500 status line and headers with no body, used only from Process when handling
        /// threw.
        /// </summary>
        public void writeFailure()
        {
            string outStr = "";
            outStr += "HTTP/1.0 500 InternalServerError\r\n";
            outStr += "Connection: close\r\n"; // we can't handle persistent connections
            outStr += "\r\n"; // 空行
            send(this, outStr); ;
        }
        
    }

    public abstract class HttpRequestServer
    {
        protected int Port;
		public TcpListener Listener;
        /// <summary>
        /// Overwritten on every accept by any thread, so it holds only the most recently accepted
        /// client.
        /// </summary>
        public TcpClient CurrentClient;
		
        public abstract void handleGETRequest(HttpRequestProcessor p);
        public abstract void handlePOSTRequest(HttpRequestProcessor p, StreamReader inputData);
        private static string LogFileName = "HttpServer";
        /// <summary>
        /// The accept loop keeps running as long as this stays true.
        /// </summary>
        private bool is_active_365 = true;
        public HttpRequestServer(int port)
        {
			this.Port = port;		
        }
        /// <summary>
        /// Blocks the calling thread: first until the port can be bound, then for the life of the
        /// accept loop.
        /// </summary>
        public void listen()
        {
			LogHelper.Log(LogFileName, "begin open_listen");
            Listener = new TcpListener(IPAddress.Loopback, Port);
            bool bOpen1 = true;
            while (true)
            {
                try
                {
                    Listener.Start();
                    LogHelper.Log(LogFileName, "open listen");
                }
                catch (Exception e)
                {
                    // A fresh listener is built after each failed Start, and only the first
                    // failure is logged so a retry every second does not fill the log.
                    Listener = new TcpListener(IPAddress.Loopback, Port);
                    if (bOpen1)
                    {
                        LogHelper.Log(LogFileName, "open listen error=>" + e.ToString());
                        bOpen1 = false;
                    }
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }
                break;
            }
            while (is_active_365)
            {
                try
                {
                    // Blocks until a client connects; each connection then runs Process on its own
                    // thread, so handlers can run concurrently.
                    CurrentClient = Listener.AcceptTcpClient();
                    HttpRequestProcessor processor = new HttpRequestProcessor(CurrentClient, this);
                    Thread thread = new Thread(new ThreadStart(processor.Process));
                    thread.Start();
                    Thread.Sleep(1);
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, "accept error=>" + e.ToString());
                    // Pause after an accept error so a persistent failure does not spin the loop.
                    Thread.Sleep(1000);
                }
            }
        }
    }
    public class MainHttpRequestServer : HttpRequestServer
    {
        public MainHttpRequestServer(int port_365)
            : base(port_365)
        {
        }
        /// <summary>
        /// Routes on the decoded request target and takes the payload from the query: for
        /// "/ServiceIsClientStart?data=%7B%7D" the payload is "{}". A 200 header is always written,
        /// so failures show only in the body produced by analys.error().
        /// </summary>
        public override void handleGETRequest(HttpRequestProcessor p)
        {
            string strout = "";
            try
            {
                string api = ManualUrlEncoding.UrlDecode(p.http_url_365);
                // The placeholder host exists only so Uri can parse the relative target; just its
                // Query part is used.
                Uri requestUri = new Uri("http://0.0.0.0" + p.http_url_365);
                string query = requestUri.Query.TrimStart('?');
                // Only a leading "data=" is removed; a query "data=x&y=1" passes on "x&y=1"
                // decoded as one string.
                if (query.StartsWith("data="))
                    query = query.Substring(5);
                query = ManualUrlEncoding.UrlDecode(query);
                strout = ServiceRouter.funcSelect(api, query);
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                strout = analys.error();
            }
            p.writeSuccess();
            p.send(p, strout);
        }
        /// <summary>
        /// Same routing as GET, but the whole POST body is the payload, with no "data=" handling;
        /// any query in the target is removed later by funcSelect.
        /// </summary>
        public override void handlePOSTRequest(HttpRequestProcessor p, StreamReader inputData)
        {
            string strout = "";
            try
            {
                string api = ManualUrlEncoding.UrlDecode(p.http_url_365);
                string body = inputData.ReadToEnd();
                strout = ServiceRouter.funcSelect(api, body);
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                strout = analys.error();
            }
            p.writeSuccess();
            p.send(p, strout);
        }
        private static string LogFileName = "MainHttpServer_365";
    }
    public static class ServiceRouter
    {
        private static string LogFileName = "analys_365";
        /// <summary>
        /// JsonConvert.ToString yields a quoted JSON string literal; dropping the first and last
        /// character leaves escaped text for splicing into hand-built JSON: a"b becomes a\"b.
        /// </summary>
        private static string JsonEscape(string s)
        {
            string quoted = Newtonsoft.Json.JsonConvert.ToString(s);
            return quoted.Substring(1, quoted.Length - 2);
        }
        /// <summary>
        /// Drops any query, splits the path on '/' and uses the first segment as the function name:
        /// "/ServiceIsClientStart/x" gives "ServiceIsClientStart". Only that name is handled; any
        /// other, or a path with no '/', gets the code -2 reply naming the path.
        /// </summary>
        public static string funcSelect(string URI, string data)
        {
            if (URI.Contains("?"))
            {
                URI = URI.Split('?')[0];
            }
            string[] uri = URI.Split('/');
            LogHelper.Log(LogFileName, URI);

            if (uri.Count() > 1)
            {

                try
                {
                    string fp_fun = uri[1];

                    // Logs an equivalent GET URL for the call; a failure while building or writing
                    // it is ignored so logging cannot change the reply.
                    try
                    {
                        LogHelper.Debug<Service>(LogFileName, "http://127.0.0.1:61617" + URI + "?data=" + ManualUrlEncoding.UrlEncode(data));
                    }
                    catch (Exception)
                    {

                    }
                    if (fp_fun == "ServiceIsClientStart")
                    {
                        // Non-JSON data or a missing encryptCode or content field throws here and
                        // is answered by the outer catch with code -9 and the exception message.
                        Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(data);
                        // Any encryptCode other than "0" is answered with code -1.
                        if (json["encryptCode"].ToString() != "0")
                        {
                            return "{\"code\":\"-1\",\"msg\":\"不支持加密\",\"encryptCode\":\"0\",\"result\":{\"IsClientStart\":\"\"}}";
                        }

                        // Only this operateType is handled: IsClientStart is "1" when a process
                        // for the named executable is found, otherwise "0".
                        if (json["content"]["operateType"].ToString() == "ServiceIsAXNClientStart")
                        {
                            if (FaPiaoService.PellaTix.CommonBase.ProcessHelper.AppExists("AlritecMain.exe"))
                                    return "{\"code\":\"000\",\"msg\":\"成功\",\"encryptCode\":\"0\",\"result\":{\"IsClientStart\":\"1\"}}";
                            else
                                return "{\"code\":\"000\",\"msg\":\"成功\",\"encryptCode\":\"0\",\"result\":{\"IsClientStart\":\"0\"}}";
                        }
                        else
                        {
                            return "{\"code\":\"-2\",\"msg\":\"不支持" + JsonEscape(json["content"]["operateType"].ToString()) + "\",\"encryptCode\":\"0\",\"result\":{\"IsClientStart\":\"\"}}";
                        }
                    }

                }
                catch (Exception ex)
                {
                    LogHelper.Log(LogFileName, ex.ToString());
                    // The message is escaped so quotes or backslashes in it keep the reply valid
                    // JSON.
                    return "{\"code\":\"-9\",\"msg\":\"" + JsonEscape(ex.Message) + "\",\"encryptCode\":\"0\"}";
                }
            }


            return "{\"code\":\"-2\",\"msg\":\"不支持" + JsonEscape(URI) + "\",\"encryptCode\":\"0\"}";
        }

    }
}
