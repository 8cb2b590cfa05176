/*
 * The rs channel of the service: the rs-channel URLs it has resolved, kept until the server
 * configuration changes; clear_rs_allurls drops them so that the next use reads the new
 * configuration.
 */
using System.Collections.Generic;

namespace FaPiaoService
{
    public static class RuiShuGateway
    {
        private static readonly Dictionary<string, string> rs_allurls = new Dictionary<string, string>();
        private static readonly object lock_rs = new object();

        public static void clear_rs_allurls()
        {
            lock (lock_rs)
            {
                rs_allurls.Clear();
            }
        }
    }
}
