/*
 * Declares a COM contract for getting tokens and sign-in page URLs and for registration and
 * ordering calls, each reporting success as a boolean.
 */
using System;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace InvIntf_H5
{
    /// <summary>
    /// ICOM接口规范
    /// </summary>
    [Guid("F57E1DED-A2B5-4418-947A-1BA5EE54F05E")]
    public interface IInv_51_Token
    {
        /// <summary>
        /// 推广服务商-获取授权
        /// </summary>
        /// <param name="Qysh">企业纳税人识别号</param>
        [DispId(1)]
        bool GetToken(string Qysh, ref string ErrorMsg);

        /// <summary>
        /// Returns its payload through ref dataMsg, not through a separate error string.
        /// </summary>
        [DispId(2)]
        bool getZbPtsToken(string nsrsbh, ref string dataMsg);

        /// <summary>
        /// 静默免登
        /// </summary>
        [DispId(3)]
        bool getZbPtsH5PageUrl(string nsrsbh, string ym, ref string dataMsg, ref string code);

        /// <summary>
        /// 静默免登
        /// </summary>
        /// <param name="ym">应用编码</param>
        [DispId(4)]
        bool getH5PageUrl(string qysh, string ym, ref string dataMsg, ref string code);

        [DispId(5)]
        bool zbPtsXd(string nsrsbh,string nsrmc, string phone,string email,string sqxmdm,string sqxmmc,out string errMsg);

        /// <summary>
        /// Same as DispId 5, without the sqxmdm and sqxmmc arguments.
        /// </summary>
        [DispId(6)]
        bool zbPtsXd_Ex(string nsrsbh, string nsrmc, string phone, string email, out string errMsg);

        /// <summary>
        /// The trailing parameters default to empty strings, so callers may stop after ErrorMsg.
        /// </summary>
        [DispId(7)]
        bool QyFwsZc(string qymc, string qysh, string sj, out string ErrorMsg, string email = "",string kpr="", string dzdh="",string yhzh="");

        [DispId(8)]
        bool getHbPtsToken(string nsrsbh, ref string dataMsg);

        /// <summary>
        /// Here errMsg comes first, as an out parameter, as it also does at DispId 10.
        /// </summary>
        [DispId(9)]
        bool HbFwsZc(out string errMsg, string corpName, string ratepayersCode, string contractsPhone, string contractsEmail);

        /// <summary>
        /// When omitted, xmbm defaults to a comma-separated list of three codes.
        /// </summary>
        [DispId(10)]
        bool HbPtsXd(out string errMsg, string qysh, string qymc, string xmbm = "25100017,25100015,25100005");
    }
}
