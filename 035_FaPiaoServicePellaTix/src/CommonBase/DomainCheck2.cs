/*
 * Network and host-name checks of the service: whether the network is up, whether the hosts file
 * pins the tax-bureau domains, and a repair of pinned domains from the domain list that the
 * configuration server publishes (urlbase_config + "/domain_ip.txt": {"domain":["ip",...]}).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.CommonBase
{
    public static class DomainCheck2
    {
        private const string LogFileName = "DomainCheck2";
        private static Dictionary<string, List<string>> domainIps = new Dictionary<string, List<string>>();

        public static bool IsNetWorkConnect()
        {
            try
            {
                return NetworkInterface.GetIsNetworkAvailable();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the hosts file pins a chinatax.gov.cn name to an address.
        /// </summary>
        public static bool host_chinatax()
        {
            try
            {
                string hosts = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"system32\drivers\etc\hosts");
                if (!File.Exists(hosts)) hosts = "/etc/hosts";
                return File.ReadAllLines(hosts).Any(l => !l.TrimStart().StartsWith("#") && l.Contains("chinatax.gov.cn"));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Takes the domain list from the configuration server.
        /// </summary>
        public static void download_to_www()
        {
            try
            {
                string text = Https.http_cul_htxx_config(upLoadInfo.dqbmConfig("urlbase_config") + "/domain_ip.txt");
                if (text != "") domainIps = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(text);
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
        }

        /// <summary>
        /// Pins each listed domain that doesn't answer to the first of its addresses that does.
        /// </summary>
        public static void just_check_all()
        {
            foreach (KeyValuePair<string, List<string>> d in domainIps.ToList())
            {
                try
                {
                    if (Reachable(d.Key)) continue;
                    string ip = d.Value.FirstOrDefault(Reachable);
                    if (ip != null) HostsHelper.ModifyHosts(d.Key, ip);
                    LogHelper.Log(LogFileName, d.Key + "=>" + (ip ?? "无可用地址"));
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, e.ToString());
                }
            }
        }

        /// <summary>
        /// Logs the state of the network and of each listed domain.
        /// </summary>
        public static void test()
        {
            LogHelper.Log(LogFileName, "IsNetWorkConnect=" + IsNetWorkConnect() + " host_chinatax=" + host_chinatax());
            foreach (string domain in domainIps.Keys.ToList())
                LogHelper.Log(LogFileName, domain + "=" + Reachable(domain));
        }

        private static bool Reachable(string host)
        {
            try
            {
                using (var ping = new Ping())
                    return ping.Send(host, 1000).Status == IPStatus.Success;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
