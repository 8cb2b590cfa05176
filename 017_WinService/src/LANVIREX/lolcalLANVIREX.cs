/*
 * Looks up customer enterprises through FPCService.khmhcx and keeps a process-wide static cache of
 * QyxxMx detail records keyed by qysh. GetQyxxList fills the cache as a side effect of a name
 * search. A later GetQyxxMx for any enterprise returned there is then answered from memory without
 * another khmhcx call. Cached records carry dzdh and yhzh from the query, with sj, email and
 * qyzxbm blank and changed set to false.
 */
using InterfaceModel.FPCModel;
using PublicInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using SelteNia;

namespace LANVIREX
{
    /// <summary>
    /// 本地开票相关的逻辑类
    /// </summary>
    class lolcalLANVIREX
    {
        /// <summary>
        /// 企业信息单例，供地址电话开户信息使用
        /// </summary>
        static List<QyxxMx> QyxxSave = new List<QyxxMx>();
        /// <summary>
        /// 获取客户企业列表信息
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="cxtj">企业名称</param>
        /// <param name="qyxxs">返回的企业列表</param>
        /// <param name="error">查询失败时的错误信息说明</param>
        /// <returns></returns>
        public static bool GetQyxxList(string nsrsbh, string cxtj, out List<Qyxx> qyxxs, out string error)
        {
            qyxxs = new List<Qyxx>();
            error = "";
            try
            {
                List<bdEntMessage> qyxxlist = new List<bdEntMessage>();
                // On failure the error text from khmhcx is passed straight out, and qyxxs stays
                // the empty list created above.
                if (!FPCService.khmhcx(nsrsbh, cxtj, out qyxxlist, out error)) return false;     //从金税查回企业信息
                foreach (var qy_ in qyxxlist)                                                    //查询结果循环放入企业列表信息
                {
                    Qyxx qyxx = new Qyxx { qymc = qy_.qymc, qysh = qy_.qysh, local = true };    //基本企业信息
                    qyxxs.Add(qyxx);
                    // Dedupes by qysh: when a tax number repeats in one result or was cached
                    // earlier, only the first record is kept, and newer dzdh or yhzh values are
                    // not written back.
                    if (QyxxSave.Where(p => p.qysh == qy_.qysh).ToList().Count == 0)             //不存在才需要去做开户信息查询
                    {
                        QyxxMx qyxxmx = new QyxxMx { qymc = qy_.qymc, qysh = qy_.qysh, local = true, dzdh = qy_.dzdh, yhzh = qy_.yhzh, sj = "", email = "", qyzxbm = "", changed = false };
                        QyxxSave.Add(qyxxmx);
                    }
                }
            }
            catch (Exception ex)
            {
                // Entries already added to qyxxs and QyxxSave before the exception remain, so the
                // caller may receive a partial list along with false.
                error = ex.Message;
                return false;                                                                   //任何异常出现都认为查询失败
            }
            return true; 
        }
        /// <summary>
        /// 获取企业详细信息
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="qyxx">企业信息</param>
        /// <param name="qyxxMx">返回的查询到的企业详细信息</param>
        /// <param name="error">返回的查询失败时的错误信息说明</param>
        /// <returns></returns>
        public static bool GetQyxxMx(string nsrsbh, Qyxx qyxx, out QyxxMx qyxxMx, out string error)
        {
            // There is no try/catch here, unlike GetQyxxList, so exceptions from khmhcx reach the
            // caller.
            List<bdEntMessage> qyxxlist;
            QyxxMx qyxxmx;
            qyxxMx = null;
            error = "";
            if (QyxxSave.Where(p => p.qysh == qyxx.qysh).ToList().Count > 0)               //查询本地单例列表缓存，如有则提取，否则查询并添加到列表
            {
                // Returns the same object instance held in the cache, so any change the caller
                // makes to it is seen by later lookups.
                qyxxMx = QyxxSave.Where(p => p.qysh == qyxx.qysh).ToList()[0];
                return true;
            }
            else
            {
                qyxxlist = new List<bdEntMessage>();
                // A cache miss searches by qyxx.qymc, not by tax number, and takes the first row,
                // whose qysh can differ from qyxx.qysh.
                if (!FPCService.khmhcx(nsrsbh, qyxx.qymc, out qyxxlist, out error)) return false;       //通过金税盘进行企业银行信息查询
                if (qyxxlist.Count > 0)                                                                 //查到结果，赋值
                {
                    qyxxmx = new QyxxMx
                    {
                        qymc = qyxxlist[0].qymc,
                        qysh = qyxxlist[0].qysh,
                        local = true,
                        dzdh = qyxxlist[0].dzdh,
                        yhzh = qyxxlist[0].yhzh,
                        sj = "",
                        email = "",
                        qyzxbm = "",
                        changed = false
                    };
                    // This result is not added to QyxxSave, so repeated misses for the same
                    // enterprise call khmhcx each time.
                    qyxxMx = qyxxmx;
                    return true;
                }
                else
                {
                    // An empty result gives false with error left as khmhcx set it, possibly
                    // empty.
                    return false;
                }

            }
        }
    }
}
