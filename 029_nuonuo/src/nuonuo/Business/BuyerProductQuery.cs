/*
 * Fetches one page of buyer records or product records for the enterprise tax number qysh from the
 * service at url.nuonuoCom_url. Both methods pick a session the same way: a caller-supplied
 * SCSESSIONID is used as given, otherwise the one held by the nuonuoUser from PublicVar.getUsers.
 * Each sends its request through HttpTlsHelper, parses the JSON reply, and treats status "200" as
 * success, handing data back through a ref parameter. Any other status goes to
 * PublicVar.login_again with the attempt count and raw reply, which may replace SCSESSIONID and nn
 * before the request is sent again.
 */
using Common;
using InterfaceModel.nono;
using Newtonsoft.Json;
using nuonuo.Model;
using System.Security.Cryptography;
using System.Web;

namespace nuonuo.Business
{
    public class BuyerProductQuery
    {
        #region
        /// <summary>
        /// 诺诺官网 购方信息查询
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="qurryBuyerInfodata">返回参数</param>
        /// <param name="error">错误</param>
        /// <param name="current">页码</param>
        /// <param name="pCount">页大小</param>
        /// <param name="account">若不提供SCSESSIONID 请提供account和pwd  通行账号  密码登录方式</param>
        /// <param name="pwd">若不提供SCSESSIONID 请提供account和pwd  通行账号 密码登录方式</param>
        /// <param name="SCSESSIONID">若提供SCSESSIONID 则不要提供account和pwd sessionId 只传SCSESSIONID登录方式</param>
        public static bool QueryBuyerInfo(string qysh, ref string error, ref qurryBuyerInfodata qurryBuyerInfodata,
            string current = "1", string pCount = "20", string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // getUsers runs even when SCSESSIONID is given, but its error is then cleared below,
            // so a passed session always wins over account and pwd.
            nuonuoUser nn = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else if (nn == null)
            {
                // With no session passed and no user found, error keeps whatever getUsers wrote
                // into it.
                return false;
            }
            else
            {
                SCSESSIONID = nn.SCSESSIONID;
            }
            // times becomes 1 on the first request and grows by one on each jump back to the
            // label.
            int times = 0;
        again:
            times += 1;
            string sUrl = url.nuonuoCom_url + "/api/buyerBaseInfo/query.do?current=" + current + "&pCount=" + pCount;
            string resp = "";
            // Paging values travel in the query string of a GET; a transport failure returns at
            // once with no re-login, error carrying what HttpsGet set.
            if (!HttpTlsHelper.HttpsGet(sUrl, "", SCSESSIONID, ref resp, ref error, url.nuonuoCom_Host))
            {
                return false;
            }
            qurryBuyerInfosres rr = JsonConvert.DeserializeObject<qurryBuyerInfosres>(resp);
            if (rr.status == "200")
            {
                qurryBuyerInfodata = rr.data;
                error = "";
                return true;
            }
            else
            {
                // The request is repeated only when login_again returns true, using the
                // SCSESSIONID it may have replaced; otherwise the server's message becomes the
                // error.
                if (PublicVar.login_again(times, resp, qysh, ref SCSESSIONID, ref nn, ref error))
                {
                    goto again;
                }
                error = rr.message;
                return false;
            }
        }

        /// <summary>
        /// 诺诺官网 商品信息查询
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="spxxcxdata">返回值data</param>
        /// <param name="error">错误</param>
        /// <param name="current">页码</param>
        /// <param name="pCount">页大小</param>
        /// <param name="taxRate">税率</param>
        /// <param name="account">若不提供SCSESSIONID 请提供account和pwd  通行账号  密码登录方式</param>
        /// <param name="pwd">若不提供SCSESSIONID 请提供account和pwd  通行账号 密码登录方式</param>
        /// <param name="SCSESSIONID">若提供SCSESSIONID 则不要提供account和pwd  sessionId 只传SCSESSIONID登录方式</param>
        public static bool QueryGoodsInfo(string qysh, ref string error, ref spxxcxdata spxxcxdata,
            string current = "1", string pCount = "20", string taxRate = "",
            string account = "", string pwd = "", string SCSESSIONID = "")
        {
            nuonuoUser nn = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else if (nn == null)
            {
                return false;
            }
            else
            {
                SCSESSIONID = nn.SCSESSIONID;
            }
            int times = 0;
        again:
            times += 1;
            string sUrl = url.nuonuoCom_url + "/api/product/search.do";
            string resp = "";
            string paraPost = "";
            //post
            paraPost = "current=" + current + "&pCount=" + pCount + "&taxRate=" + taxRate;
            if (!HttpTlsHelper.HttpsPost(sUrl, paraPost, SCSESSIONID, ref resp, ref error, url.nuonuoCom_Host)) return false;

            spxxcxres rr = JsonConvert.DeserializeObject<spxxcxres>(resp);
            if (rr.status == "200")
            {
                spxxcxdata = rr.data;
                error = "";
                return true;
            }
            else
            {
                // Same retry rule as the buyer query: login_again alone decides, and a refused
                // retry reports rr.message.
                if (PublicVar.login_again(times, resp, qysh, ref SCSESSIONID, ref nn, ref error))
                {
                    goto again;
                }
                error = rr.message;
                return false;
            }
        }
    }
    #endregion
}
