/*
 * The proxy for the tax-bureau hosts. While daili_use is on, requests to the hosts added with
 * AddHostProxy go through the proxy named in config.ini ([daili] url=http://host:port), which
 * dl_init reads; test_baidu turns the proxy off when it can't be reached through it; a host whose
 * reply through the proxy was 403 is taken off the list (del_403url).
 */
using System;
using System.Collections.Generic;
using System.Net;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService
{
    public static class ProxyHelper
    {
        public static string LogFileName = "ProxyHelper";
        public static string LogFileName_ip = "ProxyHelper_ip";
        public static string LogFileName_yw = "ProxyHelper_yw";
        public static bool daili_use = false;
        private static string daili_url = "";
        private static readonly List<string> hosts = new List<string>();
        private static readonly object lock_hosts = new object();

        public static void dl_init()
        {
            daili_url = otherPro.ini("daili", "url", "");
            LogHelper.Log(LogFileName, "dl_init=>" + daili_url);
        }

        public static void test_baidu()
        {
            if (daili_url == "")
            {
                daili_use = false;
                return;
            }
            HttpWebRequest req = null;
            try
            {
                req = (HttpWebRequest)WebRequest.Create("http://www.baidu.com");
                req.Proxy = new WebProxy(daili_url);
                req.Timeout = 10000;
                using (HttpWebResponse res = (HttpWebResponse)req.GetResponse()) { }
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, "test_baidu=>" + e.Message);
                daili_url = "";
                daili_use = false;
            }
            finally
            {
                if (req != null) req.Abort();
            }
        }

        public static void AddHostProxy(string host)
        {
            lock (lock_hosts)
            {
                if (!hosts.Contains(host)) hosts.Add(host);
            }
        }

        public static bool daili_set_url(HttpWebRequest req)
        {
            if (!daili_use || daili_url == "") return false;
            lock (lock_hosts)
            {
                if (!hosts.Contains(req.Host)) return false;
            }
            req.Proxy = new WebProxy(daili_url);
            LogHelper.Log(LogFileName_yw, req.RequestUri.ToString());
            return true;
        }

        public static HttpWebRequest daili_http(HttpWebRequest req)
        {
            daili_set_url(req);
            return req;
        }

        public static bool del_403url(HttpWebRequest req)
        {
            lock (lock_hosts)
            {
                if (!hosts.Remove(req.Host)) return false;
            }
            LogHelper.Log(LogFileName_ip, "403=>" + req.Host);
            return true;
        }
    }
}
