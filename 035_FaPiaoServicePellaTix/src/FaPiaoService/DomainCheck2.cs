/*
 * Network and domain checks of the service (the later form of 017's QuaneTia.Tool.DomainCheck).
 * IsNetWorkConnect pings the connectivity host; download_to_www fetches the domain/IP list from the
 * configuration server (urlbase_config + "/www.txt", {"domain":["ip",...]}); just_check_all pings
 * every listed domain and, where one fails, points the hosts file at the first listed IP that
 * answers; host_chinatax tells whether the hosts file pins any chinatax.gov.cn name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using FaPiaoService.PellaTix.CommonBase;
using Newtonsoft.Json;

namespace FaPiaoService
{
    public static class DomainCheck2
    {
        private static string LogFileName = "DomainCheck2";
        private static Dictionary<string, List<string>> domainIps = new Dictionary<string, List<string>>();
        private static readonly object lockState = new object();

        public static bool IsNetWorkConnect()
        {
            lock (lockState)
            {
                try
                {
                    using (var ping = new Ping())
                    {
                        var ppr = ping.Send("www.connectivity-check.example", 1000);
                        if (ppr.Status == IPStatus.Success)
                        {
                            return true;
                        }
                    }
                }
                catch
                {

                }
                return false;
            }
        }

        public static void download_to_www()
        {
            try
            {
                string body = Https.http_cul_htxx_config(upLoadInfo.dqbmConfig("urlbase_config") + "/www.txt");
                if (!string.IsNullOrEmpty(body) && body.StartsWith("{"))
                    domainIps = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(body);
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
        }

        public static void just_check_all()
        {
            foreach (string domain in domainIps.Keys.ToList())
            {
                try
                {
                    LogHelper.Log(LogFileName, domain + "=>" + CheckAndRepair(domain));
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, e.ToString());
                }
            }
        }

        public static bool CheckAndRepair(string domain)
        {
            using (var ping = new Ping())
            {
                PingReply ppr = null;
                try
                {
                    ppr = ping.Send(domain, 1000);
                }
                catch (PingException)
                {
                }
                if ((ppr == null || ppr.Status != IPStatus.Success) && domainIps.ContainsKey(domain))
                {
                    foreach (var ip in domainIps[domain])
                    {
                        if (ping.Send(ip, 1000).Status == IPStatus.Success)
                        {
                            HostsHelper.ModifyHosts(domain, ip);
                            ppr = ping.Send(domain, 1000);
                            break;
                        }
                    }
                }
                return ppr != null && ppr.Status == IPStatus.Success;
            }
        }

        public static bool host_chinatax()
        {
            try
            {
                string hostsFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"system32\drivers\etc\hosts");
                if (!File.Exists(hostsFilePath)) return false;
                return File.ReadAllLines(hostsFilePath).Any(l => !l.TrimStart().StartsWith("#") && l.Contains("chinatax.gov.cn"));
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
                return false;
            }
        }

        public static void test()
        {
            LogHelper.Log(LogFileName, "IsNetWorkConnect=>" + IsNetWorkConnect() + " host_chinatax=>" + host_chinatax());
            just_check_all();
        }
    }
}
