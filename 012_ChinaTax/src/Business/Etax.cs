/*
 * The e-tax bureau queries of this part besides the invoice list (FPInfo): invoice detail (Query),
 * taxpayer record and ticket approval (Nsrxx), agency-issue records and tax payments (fpweb).
 * Each posts its JSON request with the DZSWJ_TGC login ticket to the bureau address (EtaxHost setting),
 * logs in again when the bureau answers that the session is over, and reads the reply envelope.
 */
using System;
using ChinaTax.Common;
using InterfaceModel;
using Newtonsoft.Json;

namespace ChinaTax.Business
{
    class EtaxPost
    {
        public static string Host = tokenadmin.EtaxHost != "" ? tokenadmin.EtaxHost : "https://etax.hebei.chinatax.gov.cn/yhs-web/api/";

        public static bool Post<T>(string path, object req, string qysh, ref string dzswjTgc, out string error, out T back) where T : etaxbase, new()
        {
            error = "";
            back = new T();
            ChinaTaxUser user = PublicVar.getUsers(qysh, out error);
            if (string.IsNullOrEmpty(dzswjTgc))
            {
                if (user == null) return false;
                dzswjTgc = user.DZSWJ_TGC;
            }
            error = "";
            for (int i = 1; ; i++)
            {
                string sUrlQuery = "";
                for (int j = 0; j < 3 && string.IsNullOrEmpty(sUrlQuery); j++)
                {
                    sUrlQuery = HttpTlsHelper.HttpPost_Tgc(Host + path, JsonConvert.SerializeObject(req), dzswjTgc);
                }
                if (string.IsNullOrEmpty(sUrlQuery))
                {
                    error = "网络繁忙，请稍后再试";
                    return false;
                }
                try
                {
                    back = JsonConvert.DeserializeObject<T>(sUrlQuery);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString() + ",\r\nsUrlQuery:" + sUrlQuery);
                    back = new T();
                }
                if (back != null && back.success) return true;
                error = back == null || string.IsNullOrEmpty(back.message) ? "查询失败" : back.message;
                if (PublicVar.login_again(i, sUrlQuery, qysh, ref dzswjTgc, ref user, ref error)) continue;
                if (back == null) back = new T();
                return false;
            }
        }
    }

    class Query
    {
        /// <summary>
        /// 发票明细查询（发票代码、号码）
        /// </summary>
        public static bool fpxxcx(string qysh, ref string dzswjTgc, string cxsf, string fplb, string fpdm, string fphm, out string error, out InterfaceModel.ChinaTax.fpxxcx fp)
        {
            var req = new { cxsf = cxsf, fplb = fplb, fpdm = fpdm, fphm = fphm };
            return EtaxPost.Post("nsrfp/query/fpxxcx", req, qysh, ref dzswjTgc, out error, out fp);
        }

        /// <summary>
        /// 列表中一张发票的明细
        /// </summary>
        public static bool fpxxcxAll(string qysh, ref string dzswjTgc, string cxsf, string fplb, result f, out string error, out InterfaceModel.ChinaTax.fpxxcx fp)
        {
            return fpxxcx(qysh, ref dzswjTgc, cxsf, fplb, f.fpdm, f.fphm, out error, out fp);
        }
    }

    class Nsrxx
    {
        /// <summary>
        /// 票种核定
        /// </summary>
        public static bool getpzhd(string qysh, ref string dzswjTgc, out string error, out InterfaceModel.ChinaTax.pzhd pzhd)
        {
            return EtaxPost.Post("nsrxx/query/pzhd", new { nsrsbh = qysh }, qysh, ref dzswjTgc, out error, out pzhd);
        }

        /// <summary>
        /// 纳税人信息
        /// </summary>
        public static bool getnsrxx(string qysh, ref string dzswjTgc, out string error, out InterfaceModel.ChinaTax.nsrxx nsrxx)
        {
            return EtaxPost.Post("nsrxx/query/nsrxx", new { nsrsbh = qysh }, qysh, ref dzswjTgc, out error, out nsrxx);
        }
    }

    class fpweb
    {
        /// <summary>
        /// 代开发票申请列表
        /// </summary>
        public static bool dkxx_list(string qysh, ref string dzswjTgc, DateTime sqrqq, DateTime sqrqz, out string error, out InterfaceModel.ChinaTax.dkxx dkxx, string kjbz = "")
        {
            var req = new { sqrqq = sqrqq.ToString("yyyy-MM-dd"), sqrqz = sqrqz.ToString("yyyy-MM-dd"), kjbz = kjbz };
            return EtaxPost.Post("fpdk/query/dkxx", req, qysh, ref dzswjTgc, out error, out dkxx);
        }

        /// <summary>
        /// 代开发票申请明细
        /// </summary>
        public static bool dkxx_detail(string qysh, ref string dzswjTgc, string dksquuid, out string error, out InterfaceModel.ChinaTax.dkxx_detail dkxx_detail, string dkfplbmc)
        {
            var req = new { dksquuid = dksquuid, dkfplbmc = dkfplbmc };
            return EtaxPost.Post("fpdk/query/dkxxmx", req, qysh, ref dzswjTgc, out error, out dkxx_detail);
        }

        /// <summary>
        /// 缴款状态（税款所属期）
        /// </summary>
        public static bool query_jkzt(string qysh, ref string dzswjTgc, DateTime skssqq, DateTime skssqz, out string error, out InterfaceModel.ChinaTax.jkzt jkzt)
        {
            var req = new { skssqq = skssqq.ToString("yyyy-MM-dd"), skssqz = skssqz.ToString("yyyy-MM-dd") };
            return EtaxPost.Post("sbjk/query/jkzt", req, qysh, ref dzswjTgc, out error, out jkzt);
        }
    }
}
