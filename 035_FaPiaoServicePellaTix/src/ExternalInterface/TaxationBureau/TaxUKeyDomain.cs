/*
 * Maps a region code to a host:port string from a fixed table. The Domains property fills the
 * dictionary on first access under a lock and returns the same instance on later reads. The table
 * has two-digit keys plus five four-digit keys. GetDomain first tries the code's first four
 * characters and then its first two. When neither matches, or the code is shorter than two
 * characters, it returns false and puts a message in domain instead of a host.
 */
using System.Collections.Generic;

namespace FaPiaoService.PellaTix.ExternalInterface.TaxationBureau
{
    class TaxUKeyDomain
    {
        /// <summary>
        /// Stays null until the first read of Domains.
        /// </summary>
        static Dictionary<string, string> domains;
        static readonly object domainsLock = new object();
        static Dictionary<string, string> Domains
        {
            get
            {
                // The lock is taken on every read, not only the first, so no thread can see the
                // dictionary while another thread is still filling it, and two threads cannot both
                // build it.
                lock (domainsLock)
                {
                if (domains == null)
                {
                    domains = new Dictionary<string, string>();
                    // Dictionary.Add throws on a repeated key, so each code may appear only once
                    // in this table.
                    domains.Add("11", "tysl.beijing.chinatax.gov.cn:8443");
                    domains.Add("12", "zzssjb.tjsat.gov.cn:4431");
                    domains.Add("13", "zzsfp.hebei.chinatax.gov.cn:8001");
                    domains.Add("14", "202.99.194.28:556");
                    domains.Add("15", "zzsfp.nm-n-tax.gov.cn:17005");
                    domains.Add("21", "fpsl.liaoning.chinatax.gov.cn:9001");
                    domains.Add("2102", "sbf.dalian.chinatax.gov.cn:8001");
                    domains.Add("22", "fpsl.jilin.chinatax.gov.cn:4433");
                    domains.Add("23", "hljgswsbs.gov.cn:9014");
                    domains.Add("31", "skfp.shanghai.chinatax.gov.cn:9006");
                    domains.Add("32", "fpsc.jiangsu.chinatax.gov.cn:9001");
                    domains.Add("33", "fpjr.zhejiang.chinatax.gov.cn:8888");
                    domains.Add("3302", "zzsfp.ningbo.chinatax.gov.cn:9006");
                    domains.Add("34", "fpgl.anhui.chinatax.gov.cn:8001");
                    domains.Add("35", "fpggfw.fujian.chinatax.gov.cn:443");
                    domains.Add("3502", "fpdk.xiamen.chinatax.gov.cn:8001");
                    domains.Add("36", "fpkj.jiangxi.chinatax.gov.cn:7002");
                    domains.Add("37", "218.57.142.46:9001");
                    domains.Add("3702", "einv.qingdao.chinatax.gov.cn:8006");
                    domains.Add("41", "tysl.henan.chinatax.gov.cn:8443");
                    domains.Add("42", "fp.hubei.chinatax.gov.cn:8899");
                    domains.Add("43", "fpdk.hunan.chinatax.gov.cn:8069");
                    domains.Add("44", "ggfw.web.guangdong.chinatax.gov.cn:443");
                    domains.Add("4403", "fp.shenzhen.chinatax.gov.cn:8387");
                    domains.Add("45", "bswj.fpggfwpt.guangxi.chinatax.gov.cn:19104");
                    domains.Add("46", "zzs.hainan.chinatax.gov.cn:9006");
                    domains.Add("50", "fpkj.chongqing.chinatax.gov.cn:555");
                    domains.Add("51", "fpsjb.sichuan.chinatax.gov.cn:7011");
                    domains.Add("52", "skfp.guizhou.chinatax.gov.cn:6002");
                    domains.Add("53", "yunnan.chinatax.gov.cn:9006");
                    domains.Add("54", "218.206.186.23:9001");
                    domains.Add("61", "fpkj.shaanxi.chinatax.gov.cn:9002");
                    domains.Add("62", "fpkj.gansu.chinatax.gov.cn:443");
                    domains.Add("63", "fpkj.qinghai.chinatax.gov.cn:9002");
                    domains.Add("64", "zzsfp.ningxia.chinatax.gov.cn:9000");
                    domains.Add("65", "zzsfp.xj-n-tax.gov.cn:9443");
                }
                return domains;
                }
            }
        }
        /// <summary>
        /// 【金税开票包001】服务域名获取(for ukey 开票)
        /// </summary>
        /// <param name="dqbm"></param>
        /// <param name="domain"></param>
        /// <returns></returns>
        public static bool GetDomain(string dqbm, out string domain)
        {
            string bm = null;//地区编码
            // A null dqbm throws NullReferenceException here, before any check; a code of 0 or 1
            // characters returns false with a message.
            if (dqbm.Length < 2)
            {
                domain = "地区编码长度不能小于2！";
                return false;
            }
            // Codes of length 2 or 3 skip the four-character lookup, leaving bm null, which falls
            // through to the two-character key; "110" therefore resolves through "11".
            if (dqbm.Length >= 4)
            {
                bm = dqbm.Substring(0, 4);
            }
            // Traced: "440300" gives "4403", which is present and used. "440100" gives "4401",
            // which is absent, so it falls back to "44". "9912" gives "9912" and then "99", both
            // absent, so the next check fails.
            if (string.IsNullOrWhiteSpace(bm) || !Domains.ContainsKey(bm))
            {
                bm = dqbm.Substring(0, 2);
            }
            if (!Domains.ContainsKey(bm))
            {
                // On failure domain holds the error text with the full input appended, so callers
                // must check the return value before treating domain as a host.
                domain = "地区编码不正确！" + dqbm;
                return false;
            }
            // The value is host:port with no scheme or path.
            domain = Domains[bm];
            return true;
        }
    }
}
