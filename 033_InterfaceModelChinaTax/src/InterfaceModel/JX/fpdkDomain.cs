/*
 * The tax bureaus' invoice-selection domains by region code (dqbm), for the parts below 035 that
 * take them from InterfaceModel.JX (015 InvoiceTaxBus, 017 Funs, 035 deviceLogin)
 * (moved here from 035 ExternalInterface/TaxationBureau/fpdkDomain.cs, whose callers use this one). isHeBei / isChongQing tell the region of a dqbm.
 */
using System.Collections.Generic;

namespace InterfaceModel.JX
{
    public class fpdkDomain
    {
        /// <summary>
        /// 发票勾选平台地址（appSettings FpdkHost，如 127.0.0.1:18391）：设置时各地区都用它，不查下表
        /// </summary>
        public static string FpdkHost = System.Configuration.ConfigurationManager.AppSettings["FpdkHost"] ?? "";
        /// <summary>
        /// _lock, domains and domainsReady work together for a lazy, one-time build of the table
        /// that is shared by all threads.
        /// </summary>
        private static object _lock = new object();
        private static Dictionary<string, string> domains;
        private static volatile bool domainsReady;

        /// <summary>
        /// Uses double-checked building. The volatile flag lets most calls skip the lock. Inside
        /// the lock, the null test makes sure only one thread fills the dictionary. Two-digit keys
        /// are provinces, and four-digit keys are city codes that take priority in GetDomain.
        /// </summary>
        private static Dictionary<string, string> Domains
        {
            get
            {
                if (!domainsReady)
                {
                    lock (_lock)
                    {
                        if (domains == null)
                        {
                            domains = new Dictionary<string, string>();
                            domains.Add("11", "fpdk.beijing.chinatax.gov.cn");
                            domains.Add("12", "fpdk.tianjin.chinatax.gov.cn");
                            domains.Add("13", "fpdk.hebei.chinatax.gov.cn");
                            domains.Add("14", "fpdk.shanxi.chinatax.gov.cn");
                            domains.Add("15", "fpdk.neimenggu.chinatax.gov.cn");
                            domains.Add("21", "fpdk.liaoning.chinatax.gov.cn");
                            domains.Add("2102", "sbf.dalian.chinatax.gov.cn:8401");
                            domains.Add("22", "fpdk.jilin.chinatax.gov.cn:4431");
                            domains.Add("23", "fpdk.heilongjiang.chinatax.gov.cn");
                            domains.Add("31", "fpdk.shanghai.chinatax.gov.cn");
                            domains.Add("32", "fpdk.jiangsu.chinatax.gov.cn:81");
                            domains.Add("33", "fpdk.zhejiang.chinatax.gov.cn");
                            domains.Add("3302", "fpdk.ningbo.chinatax.gov.cn");
                            domains.Add("34", "fpdk.anhui.chinatax.gov.cn");
                            domains.Add("35", "fpdk.fujian.chinatax.gov.cn");
                            domains.Add("3502", "fpdk.xiamen.chinatax.gov.cn");
                            domains.Add("36", "fpdk.jiangxi.chinatax.gov.cn");
                            domains.Add("37", "fpdk.shandong.chinatax.gov.cn");
                            domains.Add("3702", "fpdk.qingdao.chinatax.gov.cn");
                            domains.Add("41", "fpdk.henan.chinatax.gov.cn");
                            domains.Add("42", "fpdk.hubei.chinatax.gov.cn");
                            domains.Add("43", "fpdk.hunan.chinatax.gov.cn");
                            domains.Add("44", "fpdk.guangdong.chinatax.gov.cn");
                            domains.Add("4403", "fpdk.shenzhen.chinatax.gov.cn");
                            domains.Add("45", "fpdk.guangxi.chinatax.gov.cn");
                            domains.Add("46", "fpdk.hainan.chinatax.gov.cn");
                            domains.Add("50", "fpdk.chongqing.chinatax.gov.cn");
                            domains.Add("51", "fpdk.sichuan.chinatax.gov.cn");
                            domains.Add("52", "fpdk.guizhou.chinatax.gov.cn");
                            domains.Add("53", "fpdk.yunnan.chinatax.gov.cn");
                            domains.Add("54", "fpdk.xztax.gov.cn");
                            domains.Add("61", "fpdk.shaanxi.chinatax.gov.cn");
                            domains.Add("62", "fpdk.gansu.chinatax.gov.cn");
                            domains.Add("63", "fpdk.qinghai.chinatax.gov.cn");
                            domains.Add("64", "fpdk.ningxia.chinatax.gov.cn");
                            domains.Add("65", "fpdk.xj-n-tax.gov.cn");
                            // Set only after every Add has run, so a thread that sees true outside
                            // the lock never reads a half-filled dictionary.
                            domainsReady = true;
                        }
                    }
                }
                return domains;
            }
        }

        /// <summary>
        /// 通过地区编码获取相应税务局域名
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        public static bool GetDomain(string dqbm, out string domain)
        {
            string _dqbm = null;

            // A null dqbm throws here. On every false return, domain holds an error text instead
            // of a host.
            if (dqbm.Length < 2)
            {
                domain = "地区编码长度不能小于2！";
                return false;
            }
            // The configured host applies only after the length check, so a one-character code
            // still fails even when FpdkHost is set.
            if (FpdkHost != "")
            {
                domain = FpdkHost;
                return true;
            }
            // The four-digit prefix is tried first. For example, "44030001" gives "4403", which is
            // a key, so it maps to the Shenzhen host. "44010001" gives "4401", which is not a key,
            // so the next step falls back to "44".
            if (dqbm.Length >= 4)
            {
                _dqbm = dqbm.Substring(0, 4);
            }
            // A code of exactly two or three characters leaves _dqbm null and goes straight to the
            // two-digit prefix.
            if (string.IsNullOrWhiteSpace(_dqbm) || !Domains.ContainsKey(_dqbm))
            {
                _dqbm = dqbm.Substring(0, 2);
            }
            // If neither prefix is a key, for example "99xx", the method fails, and the error text
            // includes the full original code.
            if (!Domains.ContainsKey(_dqbm))
            {
                domain = "地区编码不正确！" + dqbm;
                return false;
            }
            else
            {
                domain = Domains[_dqbm];
                return true;
            }
        }

        public static bool isHeBei(string dqbm)
        {
            // Null is treated as "" and gives false. Only the first two characters are compared,
            // so any code beginning with "13", such as "1301", counts.
            return (dqbm ?? "").StartsWith("13");
        }

        public static bool isChongQing(string dqbm)
        {
            return (dqbm ?? "").StartsWith("50");
        }
    }
}
