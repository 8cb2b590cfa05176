/*
 * Sends the requests for chosen hosts through the proxy set as config.ini [server_main] daili
 * (host:port). daili_use switches it on; AddHostProxy and daili_set_url add a request's
 * host:port to the proxied ones, del_403url takes one out again after the proxy refused it.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace FaPiaoService.PellaTix.CommonBase
{
    public static class ProxyHelper
    {
        public static string LogFileName = "ProxyHelper";
        public static string LogFileName_ip = "ProxyHelper_ip";
        public static string LogFileName_yw = "ProxyHelper_yw";
        public static bool daili_use = false;
        private static string daili = "";
        private static readonly HashSet<string> hosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reads the proxy address from the settings.
        /// </summary>
        public static void dl_init()
        {
            daili = HttpBase.ReadConfig("daili");
            LogHelper.Log(LogFileName, "daili=" + daili);
        }

        /// <summary>
        /// Switches the proxy off when it doesn't answer.
        /// </summary>
        public static void test_baidu()
        {
            if (daili == "") return;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create("http://" + daili + "/");
                req.Timeout = 5000;
                req.GetResponse().Close();
            }
            catch (WebException e) when (e.Response != null)
            {
                e.Response.Close();
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, "代理不可用=>" + e.Message);
                daili_use = false;
            }
        }

        public static void AddHostProxy(string hostPort)
        {
            lock (hosts) hosts.Add(hostPort);
        }

        /// <summary>
        /// req with the proxy set when it is on and req's host:port is a proxied one.
        /// </summary>
        public static HttpWebRequest daili_http(HttpWebRequest req)
        {
            bool proxied;
            lock (hosts) proxied = hosts.Contains(req.RequestUri.Authority) || hosts.Contains(req.RequestUri.Host + ":" + req.RequestUri.Port);
            if (daili_use && daili != "" && proxied)
            {
                req.Proxy = new WebProxy("http://" + daili);
                LogHelper.Log(LogFileName_ip, req.RequestUri.ToString());
            }
            return req;
        }

        /// <summary>
        /// Adds req's host:port to the proxied ones while the proxy is on.
        /// </summary>
        public static bool daili_set_url(HttpWebRequest req)
        {
            if (!daili_use) return false;
            AddHostProxy(req.RequestUri.Host + ":" + req.RequestUri.Port);
            return true;
        }

        /// <summary>
        /// Takes req's host:port out of the proxied ones; false when it wasn't there.
        /// </summary>
        public static bool del_403url(HttpWebRequest req)
        {
            bool removed;
            lock (hosts) removed = hosts.Remove(req.RequestUri.Host + ":" + req.RequestUri.Port);
            if (removed) LogHelper.Log(LogFileName_yw, "403=>" + req.RequestUri);
            return removed;
        }
    }
}
