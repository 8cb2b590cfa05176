/*
 * A minimal HTTP/1.0 server that listens on loopback only. HttpServer_V2.listen retries starting
 * its listener once a second until it succeeds, then accepts clients in a loop and runs
 * HttpProcessor_V2.process_v2 for each one on its own thread. The processor reads the request line
 * and headers byte by byte. It then either forwards a raw request when the URL contains
 * "http_tool", or dispatches GET and POST to abstract handlers that a subclass supplies; any other
 * method gets a 204 reply carrying CORS headers. Handlers write through send and the write*
 * helpers onto outputStream, which process_v2 flushes before closing the socket.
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
    public class HttpProcessor_V2
    {
        private static string LogFileName = "HttpProcessor";

        public TcpClient socket_v2; //tcp
        public HttpServer_V2 Server; //http

        private Stream inputStream_v2;
        public Stream outputStream;

        public String http_method_v2;
        public String http_url_v2;
        public String http_protocol_versionstring_v2;
        /// <summary>
        /// The comparer ignores case, so "Content-Length" and "content-length" address the same
        /// entry, and a repeated header name overwrites the earlier value.
        /// </summary>
        public Hashtable HttpHeaders = new Hashtable(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Requests whose declared POST body is larger than this are rejected before any of the
        /// body is read.
        /// </summary>
        private static int MAX_POST_SIZE = 104857600; // 100MB
        private const int BUF_SIZE = 4096;

        public HttpProcessor_V2(TcpClient s, HttpServer_V2 srv)
        {
            this.socket_v2 = s;
            this.Server = srv;
        }

        /// <summary>
        /// Reads one byte at a time so that no bytes past the line end are consumed, which leaves
        /// the POST body intact in the stream. CR is dropped and LF ends the line. Each byte
        /// becomes one char, so multi-byte UTF-8 arrives as separate chars. End of stream throws,
        /// so this never returns null.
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

        public void process_v2()
        {
            // we can't use a StreamReader for input, because it buffers up extra data on us inside it's
            // "processed" view of the world, and we want the data raw after the headers
            inputStream_v2 = new BufferedStream(socket_v2.GetStream());
            // Input and output use separate buffers over the same network stream, so output only
            // reaches the client on Flush.
            outputStream = new BufferedStream(socket_v2.GetStream());
            try
            {
                parseRequest_v2();
                readHeaders_v2();

                // This is a substring match, so the word anywhere in the URL, including the query,
                // routes the request here.
                if (http_url_v2.Contains("http_tool"))
                {
                    FaPiaoService.PellaTix.ExternalInterface.HeBei.http_tool ht = new FaPiaoService.PellaTix.ExternalInterface.HeBei.http_tool();
                    // The input stream is passed positioned just after the headers, and ref lets
                    // the forwarder replace outputStream, which the flush below then uses.
                    if (!ht.ForwardRawRequest(http_method_v2, HttpHeaders, inputStream_v2, ref outputStream))
                    {
                        writeFailure();
                    }
                }
                else
                {
                    if (http_method_v2.Equals("GET"))
                    {
                        handleGETRequest_v2();
                    }
                    else if (http_method_v2.Equals("POST"))
                    {
                        handlePOSTRequest_v2();
                    }
                    else write_yqq();
                }
            }
            catch (Exception e)
            {
                // Any exception from parsing, forwarding or handlers is logged and answered with a
                // 500. The inner catch swallows failures when the connection is already unusable.
                try
                {
                    LogHelper.Log(LogFileName, "Exception: " + e.ToString());
                    writeFailure();
                }
                catch { }
            }
            try
            {
                outputStream.Flush();
            }
            catch { }
            inputStream_v2 = null; outputStream = null;
            socket_v2.Close();
        }

        public void parseRequest_v2()
        {
            String request = streamReadLine(inputStream_v2);
            string[] tokens = request.Split(' ');
            if (tokens.Length < 3)
            {
                throw new Exception("invalid http request line");
            }
            // Upper-casing lets "get" or "post" match the comparisons in process_v2.
            http_method_v2 = tokens[0].ToUpper();
            http_url_v2 = tokens[1];
        }
        public void readHeaders_v2()
        {
            String line;
            // The loop ends only on the blank line that closes the headers; a malformed line or a
            // disconnect ends it by exception.
            while ((line = streamReadLine(inputStream_v2)) != null)
            {
                if (line.Equals(""))
                {
                    return;
                }

                // Only the first colon splits the line, so "Host: localhost:8080" gives name
                // "Host" and value "localhost:8080".
                int separator = line.IndexOf(':');
                if (separator == -1)
                {
                    throw new Exception("invalid http header line: " + line);
                }
                String name = line.Substring(0, separator);
                int pos = separator + 1;
                // Only leading spaces are removed; trailing whitespace stays in the value.
                while ((pos < line.Length) && (line[pos] == ' '))
                {
                    pos++; // strip any spaces
                }

                string value = line.Substring(pos, line.Length - pos);
                HttpHeaders[name] = value;
            }
        }

        public void handleGETRequest_v2()
        {
            Server.handleGETRequest(this);
        }

        public void handlePOSTRequest_v2()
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

            // Without a Content-Length header, nothing is read and the handler receives a reader
            // over an empty stream.
            if (HttpHeaders.ContainsKey(field))
            {
                // A non-numeric value throws here and ends as a 500 via the catch in process_v2.
                content_len = Convert.ToInt32(HttpHeaders[field]);
                if (content_len > MAX_POST_SIZE)
                {
                    throw new Exception(
                        String.Format("POST Content-Length({0}) too big for this simple server",
                          content_len));
                }
                byte[] buf = new byte[BUF_SIZE];
                int to_read = content_len;
                // Read may return fewer bytes than asked, so the loop tracks what remains. For
                // example, 10000 bytes are typically read as 4096, 4096 and then 1808.
                while (to_read > 0)
                {

                    int numread = this.inputStream_v2.Read(buf, 0, Math.Min(BUF_SIZE, to_read));
                    if (numread == 0)
                    {
                        // The loop only runs while bytes remain, so a zero-length read here means
                        // the client closed before sending the full body.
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
                // Rewinding lets the handler read the body from its first byte.
                ms.Seek(0, SeekOrigin.Begin);
            }
            Server.handlePOSTRequest(this, new StreamReader(ms));

        }

        /// <summary>
        /// Logs the text, then writes its UTF-8 bytes to p's buffered outputStream. Nothing is sent
        /// until the flush in process_v2.
        /// </summary>
        public void send(HttpProcessor_V2 p, string strout)
        {

            LogHelper.Debug("analys", strout);

            byte[] bout = System.Text.Encoding.UTF8.GetBytes(strout);
            p.outputStream.Write(bout, 0, bout.Count());
        }
        /// <summary>
        /// Sent for methods other than GET and POST, such as OPTIONS: 204 with permissive CORS
        /// headers and an explicit zero length, so the client expects no body.
        /// </summary>
        public void write_yqq()
        {
            string outStr = "";
            // 预验请求
            outStr += "HTTP/1.0 204 No Content\r\n";
            outStr += "Access-Control-Allow-Origin: *\r\n";
            outStr += "Access-Control-Allow-Credentials: true\r\n";
            outStr += "Access-Control-Allow-Methods: *\r\n";
            outStr += "Access-Control-Allow-Headers: Content-Type,Access-Token\r\n";
            outStr += "Access-Control-Expose-Headers: *\r\n";
            outStr += "Access-Control-Max-Age: 86400\r\n";
            outStr += "Content-Length: 0\r\n";

            outStr += "Connection: close\r\n"; // we can't handle persistent connections
            outStr += "\r\n"; // 空行
            send(this, outStr); ;
        }

        /// <summary>
        /// Writes only the status line and headers, ending with the blank line. The handler must
        /// follow with the JSON body via send. With no Content-Length, the client finds the body's
        /// end when the connection closes.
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
            outStr += "Connection: close\r\n"; // we can't handle persistent connections
            outStr += "\r\n"; // 空行
            send(this, outStr);
        }
        /// <summary>
        /// A bare 500 with no body. It may also be written after a handler has already produced
        /// output.
        /// </summary>
        public void writeFailure()
        {
            string outStr = "";
            outStr += "HTTP/1.0 500 InternalServerError\r\n";
            outStr += "Connection: close\r\n"; // we can't handle persistent connections
            outStr += "\r\n"; // 空行
            send(this, outStr);
        }
        
    }

    /// <summary>
    /// Subclasses implement the two handlers. Each handler runs on the per-connection thread and
    /// must write its full response before returning, because the socket is closed afterward.
    /// </summary>
    public abstract class HttpServer_V2
    {
        protected int port_v2;
        public TcpListener listener_v2;
        public TcpClient CurrentClient;

        public abstract void handleGETRequest(HttpProcessor_V2 p);
        public abstract void handlePOSTRequest(HttpProcessor_V2 p, StreamReader inputData);
        private static string LogFileName = "HttpServer";
        public HttpServer_V2(int port)
        {
            this.port_v2 = port;
        }
        private bool is_active_v2 = true;
        public void listen()
        {
            LogHelper.Log(LogFileName, "begin open_listen");
            // Binding to loopback means only local processes can connect.
            listener_v2 = new TcpListener(IPAddress.Loopback, port_v2);
            bool bOpen1 = true;
            while (true)
            {
                try
                {
                    listener_v2.Start();
                    LogHelper.Log(LogFileName, "open listen");
                }
                catch (Exception e)
                {
                    // A failed Start is retried with a fresh listener every second, indefinitely;
                    // only the first failure is logged so a busy port does not flood the log.
                    listener_v2 = new TcpListener(IPAddress.Loopback, port_v2);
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
            while (is_active_v2)
            {
                try
                {
                    // CurrentClient is overwritten on each accept, so it refers to the most recent
                    // connection, not to the one a given processor serves.
                    CurrentClient = listener_v2.AcceptTcpClient();
                    HttpProcessor_V2 processor = new HttpProcessor_V2(CurrentClient, this);
                    // Each connection gets its own thread, so a slow client does not block further
                    // accepts.
                    Thread thread = new Thread(new ThreadStart(processor.process_v2));
                    thread.Start();
                    Thread.Sleep(1);
                }
                catch (Exception e)
                {
                    // Accept errors are logged and the loop retries after a one-second pause.
                    LogHelper.Log(LogFileName, "accept error=>" + e.ToString());
                    Thread.Sleep(1000);
                }
            }
        }
    }
}
