/*
 * Looks up buyers and goods codes for a seller tax number. GetQyxxList asks the remote side for
 * buyer records, returns name and tax number pairs, and stores each full record in a static cache
 * for that seller. GetQyxxMx then builds the detailed entry from the cache, and makes a second
 * remote call for records of type buyerInfoList. GetQyxxMx therefore only succeeds after
 * GetQyxxList has listed the same buyer for the same seller. GetSpxxList stands apart and uses no
 * cache.
 */
using InterfaceModel.nono;
using PublicInterface;
using System.Collections.Generic;

namespace NuoNuo_Http_Interface
{
    public class QympZnbmNuoNuo : QympZnbmInterface
    {
        public bool GetQyxxList(string nsrsbh, string cxtj, out List<Qyxx> qyxxs, out string error)
        {
            qyxxs = new List<Qyxx>();
            error = "";
            // The seller's cache bucket is created before the remote call, so it exists even when
            // the query fails.
            if (!cache.ContainsKey(nsrsbh))
            {
                cache[nsrsbh] = new Cache();
            }
            var qylist = new List<buyerInfoList>();
            var b = nuonuo.Business.nnkp.getQyInfoFromNounou(nsrsbh, cxtj, ref error, ref qylist);
            if (b)
            {
                foreach(var qy in qylist)
                {
                    Qyxx t;
                    qyxxs.Add(t = new Qyxx
                    {
                        qymc = qy.c_kpname,
                        qysh = qy.c_kpcode,
                        local = false
                    });
                    // Records are keyed by buyer tax number, so a repeated tax number overwrites
                    // the earlier record, while both entries stay in qyxxs.
                    cache[nsrsbh].qyxx[t.qysh] = qy;
                }
            }
            return b;
        }

        public bool GetQyxxMx(string nsrsbh, Qyxx qyxx, out QyxxMx qyxxMx, out string error)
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
            // Cached values are stored as object, so the runtime type picks the branch; a
            // buyerBaseInfoList maps directly and is marked local.
            if (cache[nsrsbh].qyxx[qyxx.qysh] is buyerBaseInfoList)
            {
                var bbase = cache[nsrsbh].qyxx[qyxx.qysh] as buyerBaseInfoList;
                qyxxMx = new QyxxMx
                {
                    qymc = bbase.buyerName,
                    qysh = bbase.taxnum,
                    local = true,
                    dzdh = bbase.address,
                    yhzh = bbase.buyerAccount,
                    sj = bbase.phone,
                    email = bbase.email,
                };
                return true;
            }
            else if (cache[nsrsbh].qyxx[qyxx.qysh] is buyerInfoList)
            {
                var b = cache[nsrsbh].qyxx[qyxx.qysh] as buyerInfoList;
                var buyerInfo = new InterfaceModel.nono.getJSKPInfoData();
                // Details are fetched again with the record's c_code; on failure qyxxMx stays null
                // and error holds the helper's message.
                var bval = nuonuo.Business.nnkp.getJSKPInfo(nsrsbh, b.c_code, out error, out buyerInfo);
                if (bval)
                {
                    // Address and telephone are joined with no separator, and phone and email are
                    // left empty.
                    qyxxMx = new QyxxMx
                    {
                        qymc = buyerInfo.buyername,
                        qysh = buyerInfo.taxnum,
                        local = false,
                        dzdh = buyerInfo.address + buyerInfo.telephone,
                        yhzh = buyerInfo.account,
                        sj = "",
                        email = "",
                    };
                }
                return bval;
            }
            else
            {
                // Any other stored type is reported as a malformed cache entry.
                error = string.Format("购方税号为{0}的缓存格式不正确，请联系管理员！", qyxx.qysh);
                return false;
            }
        }

        public bool GetSpxxList(string nsrsbh, string cxtj, out List<Spbm> spbms, out string error)
        {
            spbms = new List<Spbm>();
            error = "";
            List<tax_kind_searchdata> tks = new List<tax_kind_searchdata>();
            // Each result maps MC to name, HBBM to spbm and precent to prob; on failure the list
            // stays empty and error holds the helper's text.
            var b = nuonuo.Business.ProductApi.tax_kind_search(nsrsbh, ref error, ref tks, cxtj);
            if (b)
            {
                foreach (var t in tks)
                {                    
                    Spbm sp; spbms.Add(sp = new Spbm
                    {
                        name = t.MC,
                        spbm = t.HBBM,
                        prob = t.precent                        
                    });
                }
            }
            return b;
        }

        /// <summary>
        /// The cache is static, so all instances share one cache keyed by seller tax number, and
        /// nothing in this class ever removes entries from it.
        /// </summary>
        private static Dictionary<string, Cache> cache = new Dictionary<string, Cache>();
        class Cache
        {
            /// <summary>
            /// Maps a buyer tax number to its raw record, which is either a buyerInfoList or a
            /// buyerBaseInfoList.
            /// </summary>
            public Dictionary<string, object> qyxx = new Dictionary<string, object>();
        }
    }
}
