/*
 * Part of the portal stand-in (EtaxPortal.cs): the login to the enterprise credit-publicity site
 * that 035 gsxt.Login posts (config.ini [dqbm] gsxt_login=http://127.0.0.1:<port>/gsxt/login). Its
 * body is the company's loginInfo ({"qysh",...}); a company among the stand-in's sessions gets a new
 * session (cookie SESSION, kept like the others) and a loginId, any other company a refusal.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Text;

namespace EtaxPortal
{
    static class Gsxt
    {
        /// <summary>
        /// Answers /gsxt/login; false for any other path.
        /// </summary>
        public static bool Login(Portal portal, HttpListenerContext context, string path, string body)
        {
            if (path != "/gsxt/login") return false;
            string qysh = (string)JObject.Parse(body)["qysh"];
            JObject reply;
            lock (portal.Declarations)
            {
                if (string.IsNullOrEmpty(qysh) || !portal.Sessions.ContainsValue(qysh))
                    reply = new JObject { { "code", "40000" }, { "msg", "企业不在代理名下" } };
                else
                {
                    string session = "GSXT-" + Guid.NewGuid().ToString("N");
                    portal.Sessions[session] = qysh;
                    context.Response.AppendCookie(new Cookie("SESSION", session, "/"));
                    reply = new JObject { { "code", "10000" }, { "msg", "" }, { "data", new JObject { { "loginId", Guid.NewGuid().ToString("N") } } } };
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString());
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            return true;
        }
    }
}
