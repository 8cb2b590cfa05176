using System.Collections.Generic;
using WinService;
using QuaneTia;
using QuaneTia.Tool;

namespace LANVIREX
{
    class CachedTaxpayerQuery : PublicInterface.QympZnbmInterface
    {
        static Dictionary<string, Cache> cache = new Dictionary<string, Cache>();
        class Cache
        {
            internal Dictionary<string, object> qyxx = new Dictionary<string, object>();
        }

        public bool GetQyxxList(string nsrsbh, string cxtj, out List<PublicInterface.Qyxx> qyxxs, out string error)
        {
            qyxxs = new List<PublicInterface.Qyxx>();
            error = "";

            if (!cache.ContainsKey(nsrsbh))
            {
                cache[nsrsbh] = new Cache();
            }

            List<QyInfo> reString;
            if (KhInfoQuery.SearchWebKh(cxtj, out reString))
            {
                foreach (var item in reString)
                {
                    qyxxs.Add(new PublicInterface.Qyxx() { qymc = item.qymc, qysh = item.qysh, local = false });
                    cache[nsrsbh].qyxx[item.qysh] = item;
                }
            }
            return true;
        }

        public bool GetQyxxMx(string nsrsbh, PublicInterface.Qyxx qyxx, out PublicInterface.QyxxMx qyxxMx, out string error)
        {
            qyxxMx = null;
            error = "";
            if (!cache.ContainsKey(nsrsbh))
            {
                error = string.Format("未找到销方税号为{0}的缓存，请联系管理员！", nsrsbh);
                return false;
            }
            if (!cache[nsrsbh].qyxx.ContainsKey(qyxx.qysh))
            {
                error = string.Format("未找到购方税号为{0}的缓存，请联系管理员！", qyxx.qysh);
                return false;
            }

            if (cache[nsrsbh].qyxx[qyxx.qysh] is QyInfo)
            {
                var tempQym = cache[nsrsbh].qyxx[qyxx.qysh] as QyInfo;
                qyxxMx = new PublicInterface.QyxxMx()
                {
                    qymc = tempQym.qymc,
                    qysh = tempQym.qysh,
                    local = true,
                    dzdh = tempQym.dzdh,
                    yhzh = tempQym.yhzh,
                    sj = tempQym.sj,
                    email = tempQym.email,
                    qyzxbm = tempQym.qyzxbm,
                    changed = tempQym.changed
                };
                return true;
            }
            error = string.Format("购方税号为{0}的缓存格式不正确，请联系管理员！", qyxx.qysh);
            return false;
        }

        public bool GetSpxxList(string nsrsbh, string cxtj, out List<PublicInterface.Spbm> spbms, out string error)
        {
            spbms = new List<PublicInterface.Spbm>();
            error = "";
            ZnBmIntf znbmIntf = CallInterface.QuerySpBmInfo(cxtj, "");
            var tempSpbml = CallInterface.GetSpBmList(znbmIntf);
            if (tempSpbml.Length > 0)
            {
                foreach (var item in tempSpbml)
                {
                    var spbm = new PublicInterface.Spbm() { name = item.name, spbm = item.spbm, prob = item.prob };
                    spbms.Add(spbm);
                }
            }
            return tempSpbml.Length > 0;
        }
    }
}
