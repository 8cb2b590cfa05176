/*
 * Forwards an incoming HTTP request to the URL named in its "send_url" header and relays the
 * target's reply back. ForwardRequest works on HttpListener objects: it copies method, headers,
 * cookies and body onto an HttpWebRequest, then copies status, headers, body and cookies onto the
 * listener response. ForwardRawRequest builds the same kind of request from a method string, a
 * Hashtable of headers and a raw input stream. It then writes a hand-built HTTP/1.0 status line,
 * filtered headers plus fixed CORS headers, and the body straight to an output stream. Both
 * methods log any exception under one log name and report success as a bool instead of throwing.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei
{
    class http_tool
    {
        /// <summary>
        /// Log name used by every LogHelper call in this class, so both forwarding paths write to
        /// the same log.
        /// </summary>
        private static string LogFileName = "http_tool";

        #region http转发 http->http
        /// <summary>
        /// Returns true only after the target's response has been copied into response. It returns
        /// false when send_url is empty, when send_url contains the local http_tool address, or
        /// when any step throws. The ref parameter is not replaced; only its members are set.
        /// </summary>
        public bool ForwardRequest(HttpListenerRequest request,
                              ref HttpListenerResponse response)
        {
            try
            {
                // Rejecting a send_url that contains the local http_tool address keeps a request
                // from being forwarded to this same endpoint.
                if (String.IsNullOrEmpty(request.Headers["send_url"])
                    || request.Headers["send_url"].Contains("http://127.0.0.1:61617/http_tool")
                    )
                {
                    LogHelper.Log<http_tool>(LogFileName, "send_url不能为空");
                    return false;
                }

                //设置请求
                HttpWebRequest httpWeb = (HttpWebRequest)WebRequest.Create(request.Headers["send_url"]);
                httpWeb.Method = request.HttpMethod;
                //赋值httpHeaders到HttpWebRequest的Header上
                foreach (string iKey in request.Headers.AllKeys)
                {
                    // Headers that HttpWebRequest exposes as properties are set through those
                    // properties. The default branch adds the rest only when WebHeaderCollection
                    // does not restrict them, because adding a restricted header directly through
                    // Headers.Add throws.
                    switch (iKey)
                    {
                        case "Accept"://内容协商请求报头实现
                            httpWeb.Accept = request.Headers[iKey];
                            break;

                        case "Referer":
                            httpWeb.Referer = request.Headers[iKey];
                            break;

                        case "Content-Type":
                            httpWeb.ContentType = request.Headers[iKey];
                            break;

                        case "Host":
                            //由cookie带起，此处赋值重复
                            break;

                        case "Transfer-Encoding":
                            // SendChunked must be true before TransferEncoding may be set. A value
                            // containing "chunked" is not copied, because HttpWebRequest refuses
                            // that value in TransferEncoding and chunking is already switched on.
                            httpWeb.SendChunked = true;
                            if (request.Headers[iKey].IndexOf("chunked", StringComparison.OrdinalIgnoreCase) < 0)
                                httpWeb.TransferEncoding = request.Headers[iKey];
                            break;

                        case "User-Agent":
                            //取用户浏览器中的User-Agent标记
                            httpWeb.UserAgent = request.Headers[iKey];
                            break;

                        case "Connection"://connection请求报头实现
                            //由http头处理模块进行设置，在此不进行处理
                            break;

                        case "Connection-Group-Name":
                            httpWeb.ConnectionGroupName = request.Headers[iKey];
                            break;

                        case "Content-Length":
                            // A non-numeric Content-Length makes Int64.Parse throw, which ends in
                            // the catch and a false return.
                            httpWeb.ContentLength = Int64.Parse(request.Headers[iKey]);
                            break;

                        case "Expect":
                            httpWeb.Expect = request.Headers[iKey];
                            break;

                        case "Media-Type":
                            httpWeb.MediaType = request.Headers[iKey];
                            break;

                        case "Read-Write-Timeout":
                            // Same as Content-Length: the value must parse as an Int32, in
                            // milliseconds, or the call fails.
                            httpWeb.ReadWriteTimeout = Int32.Parse(request.Headers[iKey]);
                            break;

                        case "send_url"://该自定义属性与上述不冲突，因为web请求的头文件是规定了的，而自定义的是不同的。
                            break;

                        default:
                            if (!WebHeaderCollection.IsRestricted(iKey))
                                httpWeb.Headers.Add(iKey, request.Headers[iKey]);
                            break;
                    }
                }
                // A new CookieContainer is built for every forwarded request, so only the cookies
                // sent with this request go out.
                httpWeb.CookieContainer = new CookieContainer();
                foreach (Cookie coo in request.Cookies)
                {
                    // Each incoming cookie takes the target host as its domain, so it is tied to
                    // the forwarded URL rather than to this listener's host.
                    coo.Domain = (!String.IsNullOrEmpty(httpWeb.Host)) ? httpWeb.Host : "";
                    httpWeb.CookieContainer.Add(coo);
                }
                
                //httpWebRequest写流
                if (request.HasEntityBody)
                {
                    // The body is streamed unchanged. It has to be written before
                    // GetResponseSwitch asks for the response.
                    using (Stream requestStream = httpWeb.GetRequestStream())
                    {
                        request.InputStream.CopyTo(requestStream);
                    }
                }

                //读流-拷贝流-读头文件
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWeb.GetResponseSwitch())//核心：获取目标网站响应内容对象
                {

                // The enum status is copied as its number, e.g. HttpStatusCode.OK becomes 200.
                response.StatusCode = Convert.ToInt32(httpWebResponse.StatusCode);//获得目标网站响应对象状态码。。。200
                //删掉拷贝流的时候自带的content-lenght头文件，因为其随着流的不断写入，流大小变化，http模型写入这个头会报错。
                //ref：http://stackoverflow.com/questions/9755994/problems-in-receiving-the-information-chrome-web-sockets
                httpWebResponse.Headers.Remove("Content-Length");
                //执行完上面操作后由http模型重写该文件内容。
                response.Headers = httpWebResponse.Headers;//赋值给http响应的头文件
                // The body is copied only after status and headers are assigned, since listener
                // headers can no longer change once output has started.
                httpWebResponse.GetResponseStream().CopyTo(response.OutputStream);

                response.Cookies = httpWebResponse.Cookies;//cookies
                }
                

                return true;

            }
            catch (Exception exp) { LogHelper.Log<http_tool>(LogFileName,exp.ToString()); return false; }
        }
        #endregion




        #region http转发：F--->F
        /// <summary>
        /// Raw variant: the whole reply, status line and headers included, is written as bytes to
        /// outputStream, so the caller receives a complete HTTP message rather than a filled-in
        /// listener response. The send_url checks and the false-on-exception behaviour match
        /// ForwardRequest.
        /// </summary>
        public bool ForwardRawRequest(String HttpMethod, Hashtable httpHeaders, Stream inputStream, ref Stream outputStream)
        {
            try
            {
                // A missing send_url key yields null, and calling ToString on it throws, so that
                // case also lands in the catch and returns false.
                if (String.IsNullOrEmpty(httpHeaders["send_url"].ToString())
                    || httpHeaders["send_url"].ToString().Contains("http://127.0.0.1:61617/http_tool")
                    )
                {
                    LogHelper.Log<http_tool>(LogFileName, "send_url不能为空");
                    return false;
                }


                    //设置请求
                    HttpWebRequest httpWeb = (HttpWebRequest)WebRequest.Create(httpHeaders["send_url"].ToString());
                httpWeb.Method = HttpMethod;
                //赋值httpHeaders到HttpWebRequest的Header上
                foreach (Object iKey in httpHeaders.Keys)
                {
                    switch (iKey.ToString())
                    {
                        case "Accept"://内容协商请求报头实现
                            httpWeb.Accept = httpHeaders[iKey].ToString();
                            break;

                        case "Referer":
                            httpWeb.Referer = httpHeaders[iKey].ToString();
                            break;

                        case "Content-Type":
                            httpWeb.ContentType = httpHeaders[iKey].ToString();
                            break;

                        case "Host":
                            //由cookie带起，此处赋值重复
                            break;

                        case "Transfer-Encoding":
                            httpWeb.TransferEncoding = httpHeaders[iKey].ToString();
                            break;

                        case "User-Agent":
                            //取用户浏览器中的User-Agent标记
                            httpWeb.UserAgent = httpHeaders[iKey].ToString();
                            break;

                        case "Connection"://connection请求报头实现
                            //由http头处理模块进行设置，在此不进行处理
                            break;

                        case "Connection-Group-Name":
                            httpWeb.ConnectionGroupName = httpHeaders[iKey].ToString();
                            break;

                        // Not set here; this header's value is used below to size the buffer that
                        // receives the request body.
                        case "Content-Length":
                            //由httpHeader/FromByteArray模块传递而来。
                            break;

                        case "Expect":
                            httpWeb.Expect = httpHeaders[iKey].ToString();
                            break;

                        case "Media-Type":
                            httpWeb.MediaType = httpHeaders[iKey].ToString();
                            break;

                        case "Read-Write-Timeout":
                            httpWeb.ReadWriteTimeout = Int32.Parse(httpHeaders[iKey].ToString());
                            break;

                        case "send_url"://该自定义属性与上述不冲突，因为web请求的头文件是规定了的，而自定义的是不同的。
                            break;

                        default:
                            if (!WebHeaderCollection.IsRestricted(iKey.ToString()))
                                httpWeb.Headers.Add(iKey.ToString(), httpHeaders[iKey].ToString());
                            break;
                    }
                }
                
                //httpWebRequest写流
                if (httpHeaders["Content-Length"] != null)
                {
                    // The buffer is exactly Content-Length bytes, e.g. a value of 10 allocates 10
                    // bytes and the loop reads until 10 have arrived.
                    byte[] httpWebRequestStream = new byte[Int32.Parse(httpHeaders["Content-Length"].ToString())];//获得源输入请求体的长度
                    int readTotal = 0;
                    while (readTotal < httpWebRequestStream.Length)
                    {
                        // Read may return fewer bytes than requested, so each call continues at
                        // offset readTotal; reads of 6 and then 4 fill a 10-byte buffer.
                        int readCount = inputStream.Read(httpWebRequestStream, readTotal, httpWebRequestStream.Length - readTotal);
                        // At end of stream the loop stops early, and any unfilled tail of the
                        // buffer stays zero.
                        if (readCount <= 0)
                        {
                            break;
                        }
                        readTotal += readCount;
                    }
                    // The whole buffer is handed on at its full length, whatever readTotal
                    // reached.
                    httpWeb.WriteRequestStreamBytes(httpWebRequestStream, true);
                }

                    //读流-拷贝流-读头文件
                    using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWeb.GetResponseSwitch())//核心：获取目标网站响应内容对象
                    {

                    //重写http响应头文件到outputStream

                    //构造http响应头
                    String outputHttpHeaderStr = "";
                    // The status line pairs the numeric code with the enum name, e.g. "HTTP/1.0
                    // 200 OK", or "HTTP/1.0 404 NotFound" for a 404.
                    outputHttpHeaderStr += "HTTP/1.0 " + Convert.ToInt32(httpWebResponse.StatusCode) + " " + httpWebResponse.StatusCode + "\r\n";
                    // The target's CORS headers are dropped and replaced by the fixed values added
                    // after the loop. Transfer-Encoding and Content-Length are dropped because the
                    // body is written whole and the message ends with Connection: close rather
                    // than with a stated length.
                    foreach (Object iKey in httpWebResponse.Headers.Keys)
                    {
                        switch (iKey.ToString())
                        {
                            case "Access-Control-Allow-Origin":
                                break;

                            case "Access-Control-Allow-Credentials":
                                break;

                            case "Access-Control-Allow-Methods":
                                break;

                            case "Access-Control-Allow-Headers":
                                break;

                            case "Access-Control-Expose-Headers":
                                break;

                            case "Transfer-Encoding":
                                break;

                            case "Content-Length":
                                break;

                            default:
                                outputHttpHeaderStr += iKey.ToString() + ": " + httpWebResponse.Headers[iKey.ToString()] + "\r\n";
                                break;
                        }
                    }
                    outputHttpHeaderStr += "Access-Control-Allow-Origin: *\r\n";
                    outputHttpHeaderStr += "Access-Control-Allow-Credentials: true\r\n";
                    outputHttpHeaderStr += "Access-Control-Allow-Methods: *\r\n";
                    outputHttpHeaderStr += "Access-Control-Allow-Headers: Content-Type,Access-Token\r\n";
                    outputHttpHeaderStr += "Access-Control-Expose-Headers: *\r\n";
                    outputHttpHeaderStr += "Connection: close\r\n";
                    // The empty line ends the header block; everything written after it is the
                    // body.
                    outputHttpHeaderStr += "\r\n";

                    //写http元文件头
                    byte[] outputHttpHeader = Encoding.UTF8.GetBytes(outputHttpHeaderStr);
                    // The headers are UTF-8 encoded and written before any body bytes.
                    outputStream.Write(outputHttpHeader, 0, outputHttpHeader.Count());

                    //写内容
                    byte[] httpWebResponseStream = streamReadLine(httpWebResponse.GetResponseStream());
                    // The body is read to its end by streamReadLine and then written in a single
                    // call.
                    outputStream.Write(httpWebResponseStream, 0, httpWebResponseStream.Count());

                    // The return sits inside the using block, so the target response is disposed
                    // as the method exits.
                    return true;
                    }
            }
            catch (Exception exp) { LogHelper.Log<http_tool>(LogFileName, exp.ToString()); return false; }
        }
        /// <summary>
        /// Reads one byte at a time until ReadByte returns -1 and returns every byte read. It
        /// consumes the whole stream, not a single line, and returns an empty array for an empty
        /// stream.
        /// </summary>
        private byte[] streamReadLine(Stream inputStream)
        {
            List<byte> bString = new List<byte>();
            while (true)
            {
                int bInt = inputStream.ReadByte();
                if (bInt == -1)
                {
                    break;
                }
                bString.Add(Convert.ToByte(bInt));
            }
            return bString.ToArray();
        }

        /// <summary>
        /// Same loop as streamReadLine, but each byte becomes a char by its numeric value, e.g.
        /// 0x41 gives 'A'. Multi-byte UTF-8 sequences are not combined into single characters.
        /// </summary>
        private char[] streamReadLine_char(Stream inputStream)
        {
            Char cInt;
            List<Char> cString = new List<Char>();
            while (true)
            {
                int bInt = inputStream.ReadByte();
                if (bInt == -1)
                {
                    break;
                }
                cInt = Convert.ToChar(bInt);
                cString.Add(cInt);
            }
            return cString.ToArray();
        }
        #endregion
    }
}
