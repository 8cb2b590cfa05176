/*
 * Part of the portal stand-in (EtaxPortal.cs): the login to the enterprise credit-publicity site
 * that 035 gsxt.Login posts (config.ini [dqbm] gsxt_login=http://127.0.0.1:<port>/gsxt/login). Its
 * body is the company's loginInfo ({"qysh",...}); a company among the stand-in's sessions gets a new
 * session (cookie SESSION, kept like the others) and a loginId, any other company a refusal.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net;

namespace EtaxPortal
{
    public partial class Portal
    {
        private string GsxtLogin(string body, HttpListenerResponse response)
        {
            string qysh = (string)JObject.Parse(body)["qysh"];
            if (string.IsNullOrEmpty(qysh) || !Sessions.ContainsValue(qysh))
                return new JObject { { "code", "40000" }, { "msg", "企业不在代理名下" } }.ToString();
            string session = "GSXT-" + Guid.NewGuid().ToString("N");
            Sessions[session] = qysh;
            response.AppendCookie(new Cookie("SESSION", session, "/"));
            return new JObject { { "code", "10000" }, { "msg", "" }, { "data", new JObject { { "loginId", Guid.NewGuid().ToString("N") } } } }.ToString();
        }
    }
}
