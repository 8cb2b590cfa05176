/*
 * The 51617 server: ?func=NAME&data=JSON (GET) or {"func":..,"data":..} (POST, postModel) handed to
 * Funs.main. The HTTP side is the suite's small TCP server (035 FaPiaoService/MyHttpServer.cs).
 */
using System;
using System.IO;
using Newtonsoft.Json;
using FaPiaoService;
using HttpServer = FaPiaoService.HttpRequestServer;

namespace WinService
{
    class MyHttpServer : HttpServer
    {
        public MyHttpServer(int port)
            : base(port)
        {
        }
        public override void handleGETRequest(HttpRequestProcessor p)
        {
            string strout = "";
            try
            {
                Uri requestUri = new Uri("http://0.0.0.0" + p.http_url_365);
                System.Collections.Specialized.NameValueCollection query = MainHttpServer.GetQueryString(requestUri.Query);
                strout = new Funs().main(query["func"] ?? "", query["data"] ?? "");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                strout = new Funs().funError("系统异常，请刷新重试或联系管理员");
            }
            p.writeSuccess();
            p.send(p, strout);
        }
        public override void handlePOSTRequest(HttpRequestProcessor p, StreamReader inputData)
        {
            string strout = "";
            try
            {
                postModel post = JsonConvert.DeserializeObject<postModel>(inputData.ReadToEnd()) ?? new postModel();
                strout = new Funs().main(post.func, post.data);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                strout = new Funs().funError("系统异常，请刷新重试或联系管理员");
            }
            p.writeSuccess();
            p.send(p, strout);
        }
    }
}
