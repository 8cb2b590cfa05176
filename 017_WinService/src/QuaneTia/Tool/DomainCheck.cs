/*
 * Tests whether a host answers ICMP ping. For a domain with a built-in list of fallback IPs, it
 * points the hosts entry at the first IP that answers and then pings the domain again.
 * IsNetWorkConnect is a separate general connectivity probe, serialised by a lock.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace QuaneTia.Tool
{
    class DomainCheck
    {
        private static Dictionary<string, List<string>> domainIps = null;
        private static readonly object lockState = new object();

        /// <summary>
        /// Built lazily on first access without taking lockState; the table holds one domain with
        /// three addresses.
        /// </summary>
        private static Dictionary<string, List<string>> DomainIps
        {
            get
            {
                if (domainIps == null)
                {
                    var data = new Dictionary<string, List<string>>();
                    data.Add("fpdk.hebei.chinatax.gov.cn", new List<string>()
                    {
                        "222.223.189.39",
                        "121.28.3.231",
                        "111.11.86.117"
                    });
                    domainIps = data;
                }
                return domainIps;
            }
        }


        public static bool CheckAndRepair(string domain)
        {
            using (var ping = new Ping())
            {
                PingReply ppr = null;
                try
                {
                    // Each ping waits up to 1000 ms. A PingException, such as for an unresolvable
                    // name, leaves ppr null, and the check below treats that as failure.
                    ppr = ping.Send(domain, 1000);
                }
                catch (PingException)
                {
                }
                if (ppr == null || ppr.Status != IPStatus.Success)
                {
                    if (DomainIps.ContainsKey(domain))
                    {
                        // Skips the address the failed reply came from, if there is one; when ppr
                        // is null every listed IP is tried. Example: if the second of three IPs
                        // replies, hosts maps the domain to it and the loop stops.
                        foreach (var ip in DomainIps[domain].Where(o => o != ppr?.Address?.ToString()))
                        {
                            // Exceptions from these pings are not caught and leave the method.
                            ppr = ping.Send(ip, 1000);
                            if (ppr.Status == IPStatus.Success)
                            {
                                HostsHelper.ModifyHosts(domain, ip);
                                ppr = ping.Send(domain, 1000);
                                break;
                            }
                        }
                    }
                }
                // Reflects the last ping sent: the re-ping of the domain after a hosts change, or
                // the last failed fallback when none answered.
                return ppr != null && ppr.Status == IPStatus.Success;
            }
        }

        public static bool IsNetWorkConnect()
        {
            // Any exception or non-success status yields false.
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
    }
}
