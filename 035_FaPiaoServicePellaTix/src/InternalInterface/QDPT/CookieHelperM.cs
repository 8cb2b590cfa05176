/*
 * Cookie helpers of the platform client: the Cookie header of a collection, setting one cookie in
 * place (TOOL.CookieHelperM), and a cookie collection to and from a JSON list (CookieJson).
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;

namespace TOOL
{
    public static class CookieHelperM
    {
        public static string CookieHeader(CookieCollection cookies)
        {
            return string.Join("; ", cookies.Cast<Cookie>().Select(c => c.Name + "=" + c.Value));
        }

        public static void AddOrSet(CookieCollection cookies, string name, string value, string domain)
        {
            if (cookies[name] == null) cookies.Add(new Cookie(name, value, "/", domain));
            else cookies[name].Value = value;
        }
    }
}

namespace FaPiaoService.PellaTix.Common.CookieConvert
{
    public static class CookieJson
    {
        public static string ToJson(CookieCollection cookies)
        {
            return JsonConvert.SerializeObject(cookies.Cast<Cookie>().Select(c => new { c.Name, c.Value, c.Domain }));
        }

        public static CookieCollection ToCollection(string json)
        {
            CookieCollection back = new CookieCollection();
            foreach (Cookie c in JsonConvert.DeserializeObject<List<Cookie>>(json))
                TOOL.CookieHelperM.AddOrSet(back, c.Name, c.Value, string.IsNullOrEmpty(c.Domain) ? ".chinatax.gov.cn" : c.Domain);
            return back;
        }
    }
}
