/*
 * Reads invoice data for the enterprise tax number qysh from the service at url.nuonuo_url:
 * invoice counts, paged invoice lists, the lines of one invoice, departments with employees, and
 * totals by tax rate. Every method follows one pattern: use the caller's SCSESSIONID or the
 * session of the nuonuoUser from PublicVar.getUsers, POST a form-encoded body through
 * HttpTlsHelper.HttpsPost, and deserialize the JSON reply into a type whose status, message and
 * data are read. A status other than "200" hands the attempt count and raw reply to
 * PublicVar.login_again, which may update the session and user and send control back to the again
 * label. On success the data goes out through a ref parameter and error is cleared.
 */
using Common;
using InterfaceModel.nono;
using Newtonsoft.Json;
using nuonuo.Model;
using System.Dynamic;
using System.Security.Cryptography;
using System.Web;

namespace nuonuo.Business
{
    public class InvoiceQueryService
    {
        /// <summary>
        /// 查询开票数量
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="querynnkp">查询参数</param>
        /// <param name="error">错误</param>
        /// <param name="querykpCountdata">数量结果值</param>
        /// <param name="account">若不提供SCSESSIONID 请提供account和pwd  通行账号  密码登录方式</param>
        /// <param name="pwd">若不提供SCSESSIONID 请提供account和pwd  通行账号 密码登录方式</param>
        /// <param name="SCSESSIONID">若提供SCSESSIONID 则不要提供account和pwd  sessionId 只传SCSESSIONID登录方式</param>
        public static bool querykpCount(string qysh, querynnkp querynnkp, ref string error, ref querykpCountdata querykpCountdata,
            string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // A non-empty SCSESSIONID takes precedence: the error from getUsers is cleared and nn
            // does not supply the session, though nn is still passed to login_again later.
            nuonuoUser nn = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else if (nn == null)
            {
                // No session passed and no user found; error holds whatever getUsers set.
                return false;
            }
            else
            {
                SCSESSIONID = nn.SCSESSIONID;
            }
            // times is 1 on the first request and goes up by one each time control jumps back to
            // again.
            int times = 0;
        again:
            times += 1;
            string sUrl = url.nuonuo_url + "/api/invoice/webkp/invoiceList/queryInvoiceCount.do";
            string qupara = "";
            // Fields are appended in a fixed order; only the free-text ones (buyerName, fpdm,
            // phoneOrEmail, dept, extNum, machineCode) pass through HttpUtility.UrlEncode, so a
            // buyerName of "A B" is sent as "A+B", while dates, numbers and flags are concatenated
            // as they are.
            qupara += "dateStart=" + querynnkp.dateStart;
            qupara += "&dateEnd=" + querynnkp.dateEnd;
            qupara += "&fphmStart=" + querynnkp.fphmStart;
            qupara += "&fphmEnd=" + querynnkp.fphmEnd;
            qupara += "&invoiceLine=" + querynnkp.invoiceLine;
            qupara += "&buyerName=" + HttpUtility.UrlEncode(querynnkp.buyerName);
            qupara += "&invalidStatus=" + querynnkp.invalidStatus;
            qupara += "&fpdm=" + HttpUtility.UrlEncode(querynnkp.fpdm);
            qupara += "&phoneOrEmail=" + HttpUtility.UrlEncode(querynnkp.phoneOrEmail);
            qupara += "&dept=" + HttpUtility.UrlEncode(querynnkp.dept);
            qupara += "&kpType=" + querynnkp.kpType;
            qupara += "&listFlag=" + querynnkp.listFlag;
            qupara += "&requestSrc=" + querynnkp.requestSrc;
            qupara += "&invoiceNature=" + querynnkp.invoiceNature;
            qupara += "&extNum=" + HttpUtility.UrlEncode(querynnkp.extNum);
            qupara += "&machineCode=" + HttpUtility.UrlEncode(querynnkp.machineCode);
            // The form key has a hyphen, which a C# property name cannot hold, so its value comes
            // from time_type.
            qupara += "&time-type=" + querynnkp.time_type;
            string resp = "";
            // The host argument here is a fixed name, whereas the buyer and product queries pass
            // url.nuonuoCom_Host; a transport failure returns at once without a re-login.
            if (!HttpTlsHelper.HttpsPost(sUrl, qupara, SCSESSIONID, ref resp, ref error, "fp.jss.com.cn"))
            {
                return false;
            }
            querykpCountres rr = JsonConvert.DeserializeObject<querykpCountres>(resp);
            // Only on status "200" is data copied out; error is cleared so a leftover message from
            // getUsers or an earlier attempt does not remain.
            if (rr.status == "200")
            {
                querykpCountdata = rr.data;
                error = "";
                return true;
            }
            else
            {
                // Whether to retry rests entirely on login_again; when it returns false, the
                // server's message replaces whatever error held.
                if (PublicVar.login_again(times, resp, qysh, ref SCSESSIONID, ref nn, ref error))
                {
                    goto again;
                }
                error = rr.message;
                return false;
            }
        }

        /// <summary>
        /// 查询开票纪录
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="querynnkp">查询参数</param>
        /// <param name="error">错误</param>
        /// <param name="account">若不提供SCSESSIONID 请提供account和pwd  通行账号  密码登录方式</param>
        /// <param name="pwd">若不提供SCSESSIONID 请提供account和pwd  通行账号 密码登录方式</param>
        /// <param name="SCSESSIONID">若提供SCSESSIONID 则不要提供account和pwd  sessionId 只传SCSESSIONID登录方式</param>
        public static bool querykp(string qysh, querynnkp querynnkp, ref string error, ref nnkpresdata nnkpresdata,
            string account = "", string pwd = "", string SCSESSIONID = "")
        {
            nuonuoUser nn = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            // Same session choice as querykpCount: a passed SCSESSIONID is kept and the getUsers
            // error dropped.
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
            //查询开具发票列表
            string sUrl = url.nuonuo_url + "/api/invoice/webkp/invoiceList/queryInvoiceList.do";
            // The body repeats the count query's fields in the same order and encoding, then adds
            // invoice_status, pCount and current, so one querynnkp can drive both the count and
            // the paged list.
            string qupara = "";
            qupara += "dateStart=" + querynnkp.dateStart;
            qupara += "&dateEnd=" + querynnkp.dateEnd;
            qupara += "&fphmStart=" + querynnkp.fphmStart;
            qupara += "&fphmEnd=" + querynnkp.fphmEnd;
            qupara += "&invoiceLine=" + querynnkp.invoiceLine;
            qupara += "&buyerName=" + HttpUtility.UrlEncode(querynnkp.buyerName);
            qupara += "&invalidStatus=" + querynnkp.invalidStatus;
            qupara += "&fpdm=" + HttpUtility.UrlEncode(querynnkp.fpdm);
            qupara += "&phoneOrEmail=" + HttpUtility.UrlEncode(querynnkp.phoneOrEmail);
            qupara += "&dept=" + HttpUtility.UrlEncode(querynnkp.dept);
            qupara += "&kpType=" + querynnkp.kpType;
            qupara += "&listFlag=" + querynnkp.listFlag;
            qupara += "&requestSrc=" + querynnkp.requestSrc;
            qupara += "&invoiceNature=" + querynnkp.invoiceNature;
            qupara += "&extNum=" + HttpUtility.UrlEncode(querynnkp.extNum);
            qupara += "&machineCode=" + HttpUtility.UrlEncode(querynnkp.machineCode);
            qupara += "&time-type=" + querynnkp.time_type;
            qupara += "&invoice_status=" + querynnkp.invoice_status;
            qupara += "&pCount=" + querynnkp.pCount;
            qupara += "&current=" + querynnkp.current;
            string resp = "";
            // Sent to the same fixed host as the count query; failure of the POST ends the call
            // with no retry.
            if (!HttpTlsHelper.HttpsPost(sUrl, qupara, SCSESSIONID, ref resp, ref error, "fp.jss.com.cn"))
            {
                return false;
            }
            nnkpres rr = JsonConvert.DeserializeObject<nnkpres>(resp);
            if (rr.status == "200")
            {
                nnkpresdata = rr.data;
                error = "";
                return true;
            }
            else
            {
                // On a non-"200" status the whole body, including the paging fields, is rebuilt
                // and sent again if login_again allows it.
                if (PublicVar.login_again(times, resp, qysh, ref SCSESSIONID, ref nn, ref error))
                {
                    goto again;
                }
                error = rr.message;
                return false;
            }
        }

        /// <summary>
        /// 获取发票详情
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="fpqqlsh">查询发票流水号</param>
        /// <param name="error">错误</param>
        /// <param name="account">若不提供SCSESSIONID 请提供account和pwd  通行账号  密码登录方式</param>
        /// <param name="pwd">若不提供SCSESSIONID 请提供account和pwd  通行账号 密码登录方式</param>
        /// <param name="SCSESSIONID">若提供SCSESSIONID 则不要提供account和pwd sessionId 只传SCSESSIONID登录方式</param>
        public static bool getGoodsdetail(string qysh, string fpqqlsh, ref string error, ref detaildata detaildata,
            string account = "", string pwd = "", string SCSESSIONID = "")
        {
            nuonuoUser nn = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            // A passed SCSESSIONID wins over account and pwd here as in the other methods.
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
            string sUrl = url.nuonuo_url + "/api/invoice/webkp/invoiceList/getGoodsdetail.do";
            string resp = "";
            // The serial number fpqqlsh is the only field and is appended without URL encoding, so
            // it is sent exactly as the caller gives it.
            if (!HttpTlsHelper.HttpsPost(sUrl, "fpqqlsh=" + fpqqlsh, SCSESSIONID, ref resp, ref error, "fp.jss.com.cn"))
            {
                return false;
            }
            detailres rr = JsonConvert.DeserializeObject<detailres>(resp);
            if (rr.status == "200")
            {
                // data holds the details of the one invoice named by fpqqlsh.
                detaildata = rr.data;
                error = "";
                return true;
            }
            else
            {
                if (PublicVar.login_again(times, resp, qysh, ref SCSESSIONID, ref nn, ref error))
                {
                    goto again;
                }
                error = rr.message;
                return false;
            }
        }

        /// <summary>
        /// 获取部门和员工
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="getDeptAndEmployeedata">查询结果</param>
        /// <param name="error">错误</param>
        /// <param name="account">若不提供SCSESSIONID 请提供account和pwd  通行账号  密码登录方式</param>
        /// <param name="pwd">若不提供SCSESSIONID 请提供account和pwd  通行账号 密码登录方式</param>
        /// <param name="SCSESSIONID">若调用×.login该登录获取SCSESSIONID 则不要提供account和pwd  sessionId 只传SCSESSIONID登录方式</param>
        public static bool getDeptAndEmployee(string qysh, ref string error, ref getDeptAndEmployeedata getDeptAndEmployeedata,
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
            string sUrl = url.nuonuo_url + "/api/invoice/webkp/invoiceList/getDeptAndEmployee.do";
            string qupara = "";
            string resp = "";
            // No form fields are sent; the request carries only the session, and qupara stays
            // empty on every attempt.
            if (!HttpTlsHelper.HttpsPost(sUrl, qupara, SCSESSIONID, ref resp, ref error, "fp.jss.com.cn"))
            {
                return false;
            }
            getDeptAndEmployeeres rr = JsonConvert.DeserializeObject<getDeptAndEmployeeres>(resp);
            if (rr.status == "200")
            {
                getDeptAndEmployeedata = rr.data;
                error = "";
                return true;
            }
            else
            {
                // A refused retry reports the server's message, as in the other queries.
                if (PublicVar.login_again(times, resp, qysh, ref SCSESSIONID, ref nn, ref error))
                {
                    goto again;
                }
                error = rr.message;
                return false;
            }
        }

        /// <summary>
        /// 税率统计
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="taxRatedata">统计结果</param>
        /// <param name="error">错误</param>
        /// <param name="account">若不提供SCSESSIONID 请提供account和pwd  通行账号  密码登录方式</param>
        /// <param name="pwd">若不提供SCSESSIONID 请提供account和pwd  通行账号 密码登录方式</param>
        /// <param name="SCSESSIONID">若调用×.login该登录获取SCSESSIONID 则不要提供account和pwd  sessionId 只传SCSESSIONID登录方式</param>
        public static bool taxRate(string qysh, taxRatereq taxRatereq, ref string error, ref taxRatedata taxRatedata,
            string account = "", string pwd = "", string SCSESSIONID = "")
        {
            nuonuoUser nn = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            // Same session choice as the other methods: a passed SCSESSIONID is used as is.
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
            string sUrl = url.nuonuo_url + "/api/invoice/statistics/taxRate.do";
            string qupara = "";
            // The six taxRatereq fields go out without URL encoding, so any value holding "&" or
            // "=" would be split into extra form fields.
            qupara += "departmentIds=" + taxRatereq.departmentIds;
            qupara += "&endTime=" + taxRatereq.endTime;
            qupara += "&invoiceLine=" + taxRatereq.invoiceLine;
            qupara += "&queryType=" + taxRatereq.queryType;
            qupara += "&startTime=" + taxRatereq.startTime;
            qupara += "&statisticalType=" + taxRatereq.statisticalType;

            string resp = "";
            // Posted to the same fixed host as the invoice list calls, under the statistics path
            // rather than invoiceList.
            if (!HttpTlsHelper.HttpsPost(sUrl, qupara, SCSESSIONID, ref resp, ref error, "fp.jss.com.cn"))
            {
                return false;
            }
            taxRateres rr = JsonConvert.DeserializeObject<taxRateres>(resp);
            if (rr.status == "200")
            {
                taxRatedata = rr.data;
                error = "";
                return true;
            }
            else
            {
                // The retry goes back to again, so the form body is rebuilt from taxRatereq with
                // the possibly updated SCSESSIONID.
                if (PublicVar.login_again(times, resp, qysh, ref SCSESSIONID, ref nn, ref error))
                {
                    goto again;
                }
                error = rr.message;
                return false;
            }
        }
    }
}
