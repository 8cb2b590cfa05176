/*
 * Wraps the web invoicing service's HTTP endpoints as static methods that return true on success,
 * pass results back through ref or out parameters, and put failure text in error. Every public
 * call first resolves a session: a non-empty SCSESSIONID from the caller is used as given;
 * otherwise the SCSESSIONID of the user that PublicVar.getUsers returns is used, and a null user
 * ends the call. The request then goes out through HttpTlsHelper, the reply is parsed with
 * Json.NET, and a status of "200" counts as success. In most methods any other status is handed to
 * PublicVar.login_again with the attempt count, and when it returns true the request is sent again
 * with the session id it may have replaced. Several calls chain: kp yields an id for kpjg,
 * queryfphm yields data for kbzf, and kbzf yields a sid for kbzfcx.
 */
using Common;
using InterfaceModel.nono;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using nuonuo.Model;
using System.Collections.Generic;
using System.Web;

namespace nuonuo.Business
{
    /// <summary>
    /// Holds no state of its own; each method builds its own URL and resolves its own session, so
    /// calls may be made in any order except where one call's output is another's input.
    /// </summary>
    public class nnkp
    {

        /// <summary>
        /// Fetches a single sales base-info record by posting an empty body to findOne.do and
        /// returns its data in findOnedata. findOnedata is assigned only on a 200 reply, so on any
        /// failure the caller's previous value is left in place.
        /// </summary>
        public static bool findOne(string qysh, ref string error, ref findOnedata findOnedata, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // getUsers runs even when a session id is supplied, because the user it returns is
            // later passed to login_again as result; any error text it writes in that case is
            // wiped in the next branch.
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            // A caller-supplied session id wins: error is reset and the user's own session id is
            // not used. Only when no id is given does a null user end the call, with error left as
            // getUsers set it.
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            // s counts attempts, 1 on the first pass, and is handed to login_again each time; the
            // loop has no bound of its own and ends only by one of the returns inside it.
            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/saleBaseInfo/findOne.do";
                string getresults = "";
                // A transport failure returns false at once with whatever HttpsPost wrote into
                // error; no re-login is attempted for it.
                if (!HttpTlsHelper.HttpsPost(url, "", SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                findOneres jresult = JsonConvert.DeserializeObject<findOneres>(getresults);
                if (jresult.status == "200")
                {
                    findOnedata = jresult.data;
                    error = "";
                    return true;
                }
                else
                {
                    // On a non-200 reply login_again receives the raw body and the attempt number.
                    // If it returns true, the next pass sends the same request with SCSESSIONID as
                    // login_again left it; otherwise the server's message becomes the error.
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Posts to webKp/index.do with the JSON text {"refresh":"1"} as its body and returns the
        /// parsed page data as baseinfodata. qyxxcx calls the same endpoint, but it sends refresh=1
        /// in form style and reads the reply into a different model.
        /// </summary>
        public static bool baseinfo(string qysh, ref string error, ref baseinfodata baseinfodata, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/webKp/index.do";
                string getresults = "";
                if (!HttpTlsHelper.HttpsPost(url, "{\"refresh\":\"1\"}", SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                baseinfores jresult = JsonConvert.DeserializeObject<baseinfores>(getresults);
                if (jresult.status == "200")
                {
                    baseinfodata = jresult.data;
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Pages through the sales base-info list. pCount is the page size and current is the page
        /// number, both passed as text, and clerk narrows the list; with the defaults the body is
        /// pCount=20&amp;current=1&amp;clerk= .
        /// </summary>
        public static bool kpxxlb(string qysh, ref string error, ref kpxxlbdata kpxxlbdata, string pCount = "20", string current = "1", string clerk = "", string account = "", string pwd = "", string SCSESSIONID = "")
        {
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/saleBaseInfo/queryList.do";
                string getresults = "";
                // The three values are joined into the form body without URL-encoding, so callers
                // must pass text that is already safe to place in a form body.
                if (!HttpTlsHelper.HttpsPost(url, "pCount=" + pCount + "&current=" + current + "&clerk=" + clerk, SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                kpxxlbres jresult = JsonConvert.DeserializeObject<kpxxlbres>(getresults);
                if (jresult.status == "200")
                {
                    kpxxlbdata = jresult.data;
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads company information from the same index.do endpoint as baseinfo, following the
        /// same session and retry pattern as findOne.
        /// </summary>
        public static bool qyxxcx(string qysh, ref string error, ref qyxxcxdata qyxxcxdata, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/webKp/index.do";
                string getresults = "";
                if (!HttpTlsHelper.HttpsPost(url, "refresh=1", SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;
                // qyxxcxres is a different model from baseinfores, so this reply is mapped onto
                // the shape that callers of this method expect.
                qyxxcxres jresult = JsonConvert.DeserializeObject<qyxxcxres>(getresults);
                if (jresult.status == "200")
                {
                    qyxxcxdata = jresult.data;
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Looks up company records whose name matches paramName with a GET request and returns
        /// them as a list of buyerInfoList entries.
        /// </summary>
        public static bool getQyInfoFromNounou(string qysh, string paramName, ref string error, ref List<buyerInfoList> buyerInfoList, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                // paramName is URL-encoded, so a value such as "A&B" travels as A%26B and stays a
                // single parameter; the URL is rebuilt on every pass with the same value.
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/corpInvoice/getQyInfoFromNounou.do?paramName=" + HttpUtility.UrlEncode(paramName);
                string getresults = "";
                if (!HttpTlsHelper.HttpsGet(url, "", SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;
                getQyInfoFromNounou jresult = JsonConvert.DeserializeObject<getQyInfoFromNounou>(getresults);
                if (jresult.status == "200")
                {
                    buyerInfoList = jresult.data;
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }

        /// <summary>
        /// 购方单位信息查询 根据企业名称等查询
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="paramName"></param>
        /// <param name="error"></param>
        /// <param name="qurryBuyerInfodata"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="SCSESSIONID"></param>
        /// <returns></returns>
        public static bool qurryBuyerInfo(string qysh, string paramName, ref string error, ref qurryBuyerInfodata qurryBuyerInfodata, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // Follows the same lookup pattern as getQyInfoFromNounou, but calls qurryBuyerInfo.do
            // and returns a single qurryBuyerInfodata object rather than a list.
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/corpInvoice/qurryBuyerInfo.do?paramName=" + HttpUtility.UrlEncode(paramName);
                string getresults = "";
                if (!HttpTlsHelper.HttpsGet(url, "", SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;
                qurryBuyerInfosres jresult = JsonConvert.DeserializeObject<qurryBuyerInfosres>(getresults);
                if (jresult.status == "200")
                {
                    qurryBuyerInfodata = jresult.data;
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }


        /// <summary>
        /// Uses out parameters, so it assigns a new empty getJSKPInfoData and an empty error first;
        /// every failure path therefore hands back that empty object instead of a value the caller
        /// held before.
        /// </summary>
        public static bool getJSKPInfo(string qysh, string buyername, out string error, out getJSKPInfoData getJSKPInfodata, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            getJSKPInfodata = new getJSKPInfoData();
            error = "";
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                // buyername is URL-encoded, and checkValueAddedFlag is always sent as Y.
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/corpInvoice/getJSKPInfo.do?buyername="+HttpUtility.UrlEncode(buyername)+ "&checkValueAddedFlag=Y";
                string getresults = "";
                if (!HttpTlsHelper.HttpsGet(url, "", SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;
                getJSKPInfo jresult = JsonConvert.DeserializeObject<getJSKPInfo>(getresults);
                if (jresult.status == "200")
                {
                    getJSKPInfodata = jresult.data;
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }


        /// <summary>
        /// Lists the company's invoicing equipment with a parameterless GET and returns the result
        /// in KpEquipData.
        /// </summary>
        public static bool queryKpEquip(string qysh, ref string error, ref KpEquipData KpEquipData, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/kpEquipment/queryKpEquipments.do";
                string getresults = "";
                if (!HttpTlsHelper.HttpsGet(url, "", SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                KpEquip jresult = JsonConvert.DeserializeObject<KpEquip>(getresults);
                if (jresult.status == "200")
                {
                    KpEquipData = jresult.data;
                    // The caller's qysh is copied onto the returned object, so the tax number
                    // travels with the equipment data to later code.
                    KpEquipData.qysh = qysh;
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }


        }


        /// <summary>
        /// Queries the status of one device for a given invoiceLine. equipId and invoiceLine are
        /// appended to the query string without encoding, so they must already be URL-safe.
        /// </summary>
        public static bool queryKpPz(string qysh, string equipId, string invoiceLine, ref string error, ref queryKpPzData queryKpPzData, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/kpEquipment/queryEquipmentStatus.do?equipId=" + equipId + "&invoiceLine=" + invoiceLine;
                string getresults = "";
                if (!HttpTlsHelper.HttpsGet(url, "", SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                queryKpPzres jresult = JsonConvert.DeserializeObject<queryKpPzres>(getresults);
                if (jresult.status == "200")
                {
                    queryKpPzData = jresult.data;
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }


        /// <summary>
        /// 开票
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="error"></param>
        /// <param name="nnkpxx"></param>
        /// <param name="id"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="SCSESSIONID"></param>
        /// <returns></returns>
        public static bool kp(string qysh, ref string error, nnkpxx nnkpxx, ref string id, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // The order is serialized once, before the retry loop, so every resend after a
            // re-login carries exactly the same text.
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            // Round-tripping through JObject makes it possible to drop one key: when
            // surveyAnswerType is null or empty it is removed, so the server receives no such
            // field at all instead of an empty or null value.
            JObject jo = JObject.Parse(JsonConvert.SerializeObject(nnkpxx));
            if (string.IsNullOrEmpty(nnkpxx.surveyAnswerType)) jo.Remove("surveyAnswerType");

            string orderstr = jo.ToString();
            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/webKp/manualKp.do";
                string getresults = "";
                // The whole order JSON is URL-encoded into a single form field named order.
                if (!HttpTlsHelper.HttpsPost(url, "order=" + HttpUtility.UrlEncode(orderstr), SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                resbase jresult = JsonConvert.DeserializeObject<resbase>(getresults);
                if (jresult.status == "200")
                {
                    // data is read back as text, so whatever JSON value the server puts there
                    // becomes id; kpjg takes this id to look up the outcome of the invoice.
                    id = JObject.Parse(getresults)["data"].ToString();
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }

        }


        /// <summary>
        /// Looks up the outcome of an invoice submitted by kp, with kp's id passed as invoiceId.
        /// Each call makes one check, so any repeated polling is left to the caller.
        /// </summary>
        public static bool kpjg(string qysh, ref string error, string id, ref kpjgdata kpjgdata, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                // id is placed into invoiceId without encoding, so it should be the text that kp
                // returned, unchanged.
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/webKp/queryKpInvoiceResult.do?invoiceId=" + id;
                string getresults = "";
                if (!HttpTlsHelper.HttpsGet(url, "", SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                kpjgres jresult = JsonConvert.DeserializeObject<kpjgres>(getresults);
                if (jresult.status == "200")
                {
                    kpjgdata = jresult.data;
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }

        /// <summary>
        /// 获取发票号码
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="error"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="SCSESSIONID"></param>
        /// <returns></returns>
        private static bool getfphm(string qysh, ref string error, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // Private helper that calls checkNextInvoiceCodeNumber.do and reports only whether the
            // status was 200. It reads no data, and when login_again declines it returns false
            // without putting the server's message into error.
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/webKp/checkNextInvoiceCodeNumber.do";
                string getresults = "";
                if (!HttpTlsHelper.HttpsGet(url, "", SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                resbase jresult = JsonConvert.DeserializeObject<resbase>(getresults);
                if (jresult.status== "200")
                {
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    return false;
                }
            }
        }



        /// <summary>
        /// 获取发票号码
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="error"></param>
        /// <param name="extensionNum"></param>
        /// <param name="machineCode"></param>
        /// <param name="invoiceLine"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="SCSESSIONID"></param>
        /// <returns></returns>
        public static bool getfphm(string qysh, ref string error, string extensionNum, string machineCode, string invoiceLine, string kpServerOs, ref List<getfphmdata> getfphmdata, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // The helper's return value is ignored, and it is given an empty account, pwd and
            // session id, so it resolves its own user from qysh alone; the public flow goes on
            // whether the check passed or not.
            getfphm(qysh, ref error, "", "", "");
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }
            // Unlike the other methods, this request is sent only once: there is no retry loop and
            // no call to login_again, so a session the server rejects simply yields false.
            string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/webKp/getNextInvoiceCodeNumber.do";
            string getresults = "";
            // The JSON body is built by hand. The string fields are quoted and terminalNum is
            // always empty, but kpServerOs is inserted without quotes, so it must already be valid
            // JSON: passing "2" yields "kpServerOs":2.
            if (!HttpTlsHelper.HttpsPostJson(url, "{\"extensionNum\":\"" + extensionNum + "\",\"machineCode\":\"" + machineCode + "\",\"terminalNum\":\"\",\"invoiceLine\":\"" + invoiceLine + "\",\"kpServerOs\":" + kpServerOs + "}", SCSESSIONID, ref getresults, ref error))
                return false;

            resbase jresult = JsonConvert.DeserializeObject<resbase>(getresults);
            if (jresult.status == "200")
            {
                // The server may return data either as an array or as a single object. The array
                // form deserializes directly through getfphmres; when that throws, the catch
                // parses data as one getfphmdata, empties the caller's list and adds that entry,
                // so the caller must pass a non-null list.
                try
                {
                    getfphmres jo = JsonConvert.DeserializeObject<getfphmres>(getresults);
                    getfphmdata = jo.data;
                    error = "";
                    return true;
                }
                catch
                {
                    JObject bd = JObject.Parse(getresults);
                    getfphmdata getfphmdatas = JsonConvert.DeserializeObject<getfphmdata>(bd["data"].ToString());
                    getfphmdata.Clear();
                    getfphmdata.Add(getfphmdatas);
                    error = "";
                    return true;
                }
            }
            else
            {
                // A non-200 reply yields the fixed text 失败 rather than the server's message.
                error = "失败";
                return false;
            }
        }

        /// <summary>
        /// 获取发票号码
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="error"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="SCSESSIONID"></param>
        /// <returns></returns>
        public static bool queryfphm(string qysh, ref string error, string extensionNum, string machineCode, string invoiceLine, ref List<queryfphmdata> queryfphmdata, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // Asks for the next invoice code and number without taking them. The body matches the
            // public getfphm's except that kpServerOs is absent, and the result is returned in
            // queryfphmdata.
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }


            int s = 0; ;
            while (true)
            {
                s++;


                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/webKp/queryNextInvoiceCodeNumber.do";

                string getresults = "";
                if (!HttpTlsHelper.HttpsPostJson(url, "{\"extensionNum\":\"" + extensionNum + "\",\"machineCode\":\"" + machineCode + "\",\"terminalNum\":\"\",\"invoiceLine\":\"" + invoiceLine + "\"}", SCSESSIONID, ref getresults, ref error))
                    return false;

                 resbase jresult = JsonConvert.DeserializeObject<resbase>(getresults);
                if (jresult.status == "200")
                {
                    // A 200 reply whose data renders as empty text is treated as not ready yet and
                    // is asked for again.
                    if (JObject.Parse(getresults)["data"].ToString() != "")
                    {
                        // As in getfphm, data may be either an array or a single object, and the
                        // fallback clears and refills the caller's list, which therefore must not
                        // be null.
                        try
                        {
                            queryfphmres jo = JsonConvert.DeserializeObject<queryfphmres>(getresults);
                            queryfphmdata = jo.data;
                            error = "";
                            return true;
                        }
                        catch
                        {
                            JObject bd = JObject.Parse(getresults);
                            queryfphmdata queryfphmdatas = JsonConvert.DeserializeObject<queryfphmdata>(bd["data"].ToString());
                            queryfphmdata.Clear();
                            queryfphmdata.Add(queryfphmdatas);
                            error = "";
                            return true;
                        }
                    }
                    else
                    {
                        // Only the empty-data case is bounded by s. Passes 1 to 9 resend at once
                        // with no delay, and the tenth empty reply ends with 获取失败, so at most ten
                        // requests are made unless a re-login happens in between.
                        if (s < 10) continue;
                        error = "获取失败";
                        return false;

                    }
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }


        /// <summary>
        ///  1.1 当日发票作废
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="nnkpreslist"></param>
        /// <param name="data"></param>
        /// <param name="error"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="SCSESSIONID"></param>
        /// <returns></returns>
        public static bool ykzf(string qysh, ref string error, nnkpreslist nnkpreslist, ref string data, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // Voids an invoice by posting the request serial number, add time, code, number, type
            // and line taken from an nnkpreslist row; the server's data comes back in data as raw
            // text.
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/webKp/invoiceInvalid.do";
                string getresults = "";
                // Only add_time is URL-encoded, so the spaces and colons in a date-time string
                // arrive intact; the other fields are sent as they stand.
                if (!HttpTlsHelper.HttpsPost(url, "fpqqlsh=" + nnkpreslist.c_fpqqlsh + "&invoiceAddTime=" + HttpUtility.UrlEncode(nnkpreslist.add_time) + "&fpdm=" + nnkpreslist.fpdm + "&fphm=" + nnkpreslist.fphm + "&invoiceType=" + nnkpreslist.invoiceType + "&invoiceLine=" + nnkpreslist.invoiceLine, SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                resbase jresult = JsonConvert.DeserializeObject<resbase>(getresults);
                if (jresult.status == "200")
                {
                    data = JObject.Parse(getresults)["data"].ToString();
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }


        /// <summary>
        ///  1.1 当日发票作废
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="nnkpreslist"></param>
        /// <param name="data"></param>
        /// <param name="error"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="SCSESSIONID"></param>
        /// <returns></returns>
        public static bool ykzf(string qysh, ref string error, string fpqqlsh, string invoiceAddTime, string fpdm, string fphm, string invoiceType, string invoiceLine, ref string data, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // Sends the same request as the overload above, but with each field passed separately
            // instead of read from an nnkpreslist row.
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/webKp/invoiceInvalid.do";
                string getresults = "";
                if (!HttpTlsHelper.HttpsPost(url, "fpqqlsh=" + fpqqlsh + "&invoiceAddTime=" + HttpUtility.UrlEncode(invoiceAddTime) + "&fpdm=" + fpdm + "&fphm=" + fphm + "&invoiceType=" + invoiceType + "&invoiceLine=" + invoiceLine, SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                resbase jresult = JsonConvert.DeserializeObject<resbase>(getresults);
                if (jresult.status == "200")
                {
                    data = JObject.Parse(getresults)["data"].ToString();
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }

        /// <summary>
        /// 2.1 提交空白发票作废
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="error"></param>
        /// <param name="queryfphmdata"></param>
        /// <param name="id"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="SCSESSIONID"></param>
        /// <returns></returns>
        public static bool kbzf(string qysh, ref string error, queryfphmdata queryfphmdata, ref string id, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // Voids one blank invoice. The code and number come from nextInvoiceCode and
            // nextInvoiceNum of a queryfphm result, invalidNum is fixed at 1, and terminalNumber
            // is sent empty.
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/blankInvoice/invalid/submitInvalid.do?invoiceLine=" + queryfphmdata.invoiceLine + "&invoiceCode=" + queryfphmdata.nextInvoiceCode + "&invoiceNumber=" + queryfphmdata.nextInvoiceNum + "&invalidNum=1&extensionNum=" + queryfphmdata.extensionNum + "&machineCode=" + queryfphmdata.machineCode + "&terminalNumber=";
                string getresults = "";
                if (!HttpTlsHelper.HttpsGet(url, "", SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                resbase jresult = JsonConvert.DeserializeObject<resbase>(getresults);
                if (jresult.status == "200")
                {
                    // The server's data.sid is returned as id; kbzfcx takes it as sid to check how
                    // the voiding went.
                    id = JObject.Parse(getresults)["data"]["sid"].ToString();
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }


        /// <summary>
        /// 2.1 提交空白发票作废
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="error"></param>
        /// <param name="kbzfdata"></param>
        /// <param name="id"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="SCSESSIONID"></param>
        /// <returns></returns>
        public static bool kbzf(string qysh, ref string error, kbzfdata kbzfdata, ref string id, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // Calls the same endpoint as the overload above, but every field comes from kbzfdata,
            // including invalidNum and terminalNumber, so the caller chooses the count and the
            // terminal.
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/blankInvoice/invalid/submitInvalid.do?invoiceLine=" + kbzfdata.invoiceLine + "&invoiceCode=" + kbzfdata.invoiceCode + "&invoiceNumber=" + kbzfdata.invoiceNumber + "&invalidNum=" + kbzfdata.invalidNum + "&extensionNum=" + kbzfdata.extensionNum + "&machineCode=" + kbzfdata.machineCode + "&terminalNumber=" + kbzfdata.terminalNumber;
                string getresults = "";
                if (!HttpTlsHelper.HttpsGet(url, "", SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                resbase jresult = JsonConvert.DeserializeObject<resbase>(getresults);
                if (jresult.status == "200")
                {
                    id = JObject.Parse(getresults)["data"]["sid"].ToString();
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }


        /// <summary>
        /// 2.2 提交空白发票作废
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="error"></param>
        /// <param name="sid"></param>
        /// <param name="states"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="SCSESSIONID"></param>
        /// <returns></returns>
        public static bool kbzfcx(string qysh, ref string error, ref string sid, ref string states, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // sid is both input and output: the caller's value is URL-encoded into the query, and
            // on success both sid and states are overwritten with data.sid and data.states.
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/blankInvoice/invalid/queryInvalidResult.do?sid=" + HttpUtility.UrlEncode(sid);
                string getresults = "";
                if (!HttpTlsHelper.HttpsGet(url, "", SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                resbase jresult = JsonConvert.DeserializeObject<resbase>(getresults);
                if (jresult.status == "200")
                {
                    // The body is parsed twice here; both reads expect data to be an object
                    // holding states and sid keys.
                    states = JObject.Parse(getresults)["data"]["states"].ToString();
                    sid = JObject.Parse(getresults)["data"]["sid"].ToString();
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }

        }

        /// <summary>
        /// Posts the request serial number fpqqlsh to the print endpoint and returns
        /// data.invoiceId. Both out values are set to empty text first, so any failure hands back
        /// empty strings.
        /// </summary>
        public static bool print(string qysh, string fpqqlsh, out string error, out string invoiceId, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            error = "";
            invoiceId = "";
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);
            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/webkp/invoiceList/printInvoiceDecrypt.do";
                string getresults = "";
                if (!HttpTlsHelper.HttpsPost(url, "fpqqlsh=" + fpqqlsh, SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                resbase jresult = JsonConvert.DeserializeObject<resbase>(getresults);

                if (jresult.status == "200")
                {
                    invoiceId = JObject.Parse(getresults)["data"]["invoiceId"].ToString();
                    error = "";
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }



        /// <summary>
        /// 3.1 红冲申请单查询接口
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="fpdm"></param>
        /// <param name="fphmOrName"></param>
        /// <param name="applyRemark"></param>
        /// <param name="error"></param>
        /// <param name="getRedInfoListdata"></param>
        /// <param name="pCount"></param>
        /// <param name="current"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="SCSESSIONID"></param>
        /// <returns></returns>
        public static bool getRedInfoList(string qysh, string fpdm, string fphmOrName, string applyRemark, ref string error, ref getRedInfoListdata getRedInfoListdata, string pCount = "20", string current = "1", string account = "", string pwd = "", string SCSESSIONID = "")
        {

            // Queries red-letter application forms, filtered by fpdm, fphmOrName and applyRemark,
            // which are URL-encoded, and paged by pCount and current, which are sent raw.
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/specialInvoice/getRedInfoList.do";
                // The body is rebuilt on every pass to the same text. For example, fpdm empty,
                // fphmOrName "AB 1", applyRemark empty and the default paging give
                // fpdm=&fphmOrName=AB+1&applyRemark=&pCount=20&current=1.
                string postdata = "";
                postdata += "fpdm=" + HttpUtility.UrlEncode(fpdm);
                postdata += "&fphmOrName=" + HttpUtility.UrlEncode(fphmOrName);
                postdata += "&applyRemark=" + HttpUtility.UrlEncode(applyRemark);
                postdata += "&pCount=" + pCount;
                postdata += "&current=" + current;

                string getresults = "";
                if (!HttpTlsHelper.HttpsPost(url, postdata, SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                getRedInfoListres jresult = JsonConvert.DeserializeObject<getRedInfoListres>(getresults);
                if (jresult.status == "200")
                {
                    // error is not reset on success here, so it keeps whatever earlier steps left
                    // in it; callers should judge the outcome by the return value.
                    getRedInfoListdata = jresult.data;
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }

        }

        /// <summary>
        /// 3.2 蓝字发票信息查询接口红冲申请单查询接口
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="billNo"></param>
        /// <param name="error"></param>
        /// <param name="getInvoiceRedApplyInfodata"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="SCSESSIONID"></param>
        /// <returns></returns>
        public static bool getInvoiceRedApplyInfo(string qysh,string billNo, ref string error, ref getInvoiceRedApplyInfodata getInvoiceRedApplyInfodata, string account = "", string pwd = "", string SCSESSIONID = "")
        {

            // Fetches the blue-invoice details behind one red application by posting billNo,
            // unencoded, as the only field. As in getRedInfoList, error is left untouched on
            // success.
            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/specialInvoice/getInvoiceRedApplyInfo.do";
                string postdata = "";
                postdata += "billNo=" + billNo;



                string getresults = "";
                if (!HttpTlsHelper.HttpsPost(url, postdata, SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                getInvoiceRedApplyInfores jresult = JsonConvert.DeserializeObject<getInvoiceRedApplyInfores>(getresults);
                if (jresult.status == "200")
                {
                    getInvoiceRedApplyInfodata = jresult.data;
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }

        /// <summary>
        /// 3.3 红字发票信息表填开
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="queryType">查询方式 0 发票查询 1 非发票查询</param>
        /// <param name="billInfoNo"></param>
        /// <param name="openDate"></param>
        /// <param name="buyerTaxNo"></param>
        /// <param name="error"></param>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="SCSESSIONID"></param>
        /// <returns></returns>
        public static bool redApplyDownLoad(string qysh, string queryType,string billInfoNo,string openDate,string buyerTaxNo, ref string error, string account = "", string pwd = "", string SCSESSIONID = "")
        {

            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/specialInvoice/redApplyDownLoad.do";
                string postdata = "";
                // queryType decides which extra fields are sent: "0" adds billInfoNo, "1" adds
                // openDate and buyerTaxNo, and any other value sends queryType alone. For example,
                // queryType "1" with openDate "D" and buyerTaxNo "T" gives
                // queryType=1&openDate=D&buyerTaxNo=T.
                postdata += "queryType=" + queryType;

                if (queryType=="0")
                {
                    postdata += "&billInfoNo=" + billInfoNo;
                }
                if (queryType == "1")
                {
                    postdata += "&openDate=" + openDate;
                    postdata += "&buyerTaxNo=" + buyerTaxNo;
                }


                string getresults = "";
                if (!HttpTlsHelper.HttpsPost(url, postdata, SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                resbase jresult = JsonConvert.DeserializeObject<resbase>(getresults);
                if (jresult.status == "200")
                {
                    // Success only returns true; nothing from the reply's data is passed back, and
                    // error is not reset.
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }


        /// <summary>
        /// Submits a red information form by serializing redInfoSubmitdata to JSON and posting it
        /// through HttpsPost, the helper the form-style calls use, not HttpsPostJson.
        /// </summary>
        public static bool redInfoSubmit(string qysh,redInfoSubmitdata redInfoSubmitdata,ref string error, string account = "", string pwd = "", string SCSESSIONID = "")
        {

            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/specialInvoice/redInfoSubmit.do";
                // Serialization runs on every pass, so each resend carries the current state of
                // redInfoSubmitdata.
                string postdata = JsonConvert.SerializeObject(redInfoSubmitdata);
              
                string getresults = "";
                if (!HttpTlsHelper.HttpsPost(url, postdata, SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                resbase jresult = JsonConvert.DeserializeObject<resbase>(getresults);
                if (jresult.status == "200")
                {
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }
        }


        /// <summary>
        /// Looks up invoices by code and number, posting fpdm, fphm, pCount and current without
        /// encoding; on success the result goes to getInvoiceInfodata and error is not reset.
        /// </summary>
        public static bool getInvoiceInfo(string qysh,string fpdm,string fphm,ref string error, ref getInvoiceInfodata getInvoiceInfodata, string pCount = "20", string current = "1", string account = "", string pwd = "", string SCSESSIONID = "")
        {

            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/webKp/getInvoiceInfo.do";
                string postdata = "";
                postdata += "fpdm=" + fpdm;
                postdata += "&fphm=" + fphm;
                postdata += "&pCount=" + pCount;
                postdata += "&current=" + current;

                string getresults = "";
                if (!HttpTlsHelper.HttpsPost(url, postdata, SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                getInvoiceInfores jresult = JsonConvert.DeserializeObject<getInvoiceInfores>(getresults);
                if (jresult.status == "200")
                {
                    getInvoiceInfodata = jresult.data;
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }


        }


        /// <summary>
        /// Cancels the red application named by billInfoNo, posted unencoded. Success returns true
        /// with no data, and only a non-200 reply that login_again does not retry puts the server's
        /// message into error.
        /// </summary>
        public static bool redApplyCancel(string qysh, string billInfoNo, ref string error, string account = "", string pwd = "", string SCSESSIONID = "")
        {

            nuonuoUser result = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            if (!string.IsNullOrEmpty(SCSESSIONID))
            {
                error = "";
            }
            else
            {
                if (result == null) return false;
                SCSESSIONID = result.SCSESSIONID;
            }

            int s = 0; ;
            while (true)
            {
                s++;
                string url = nuonuo.Model.url.nuonuo_url + "/api/invoice/specialInvoice/redApplyCancel.do";
                string postdata = "";
                postdata += "billInfoNo=" + billInfoNo;

                string getresults = "";
                if (!HttpTlsHelper.HttpsPost(url, postdata, SCSESSIONID, ref getresults, ref error, "fp.jss.com.cn"))
                    return false;

                resbase jresult = JsonConvert.DeserializeObject<resbase>(getresults);
                if (jresult.status == "200")
                {
                    return true;
                }
                else
                {
                    if (PublicVar.login_again(s, getresults, qysh, ref SCSESSIONID, ref result, ref error))
                        continue;
                    error = jresult.message;
                    return false;
                }
            }


        }



    }
}
