/*
 * Wraps the platform's product-code and tax-category endpoints as static calls. Each call returns
 * true on success and hands the parsed data back through a ref parameter. Every method follows the
 * same path: PublicVar.getUsers resolves a session for the tax number, a non-empty SCSESSIONID
 * from the caller overrides it, one request goes out through Common.HttpTlsHelper, and Json.NET
 * parses the reply into a response type. That type's status string decides the outcome. A non-200
 * reply goes to PublicVar.login_again, which may renew the session and send the loop round again;
 * otherwise the server's message becomes the error.
 */
using InterfaceModel.nono;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace nuonuo.Business
{
    /// <summary>
    /// Has no fields of its own; each call works only from its arguments, PublicVar and the shared
    /// base address in Model.url.
    /// </summary>
    public class ProductApi
    {

        /// <summary>
        /// 编码表分页查询
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="error"></param>
        /// <param name="keywords">关键字</param>
        /// <param name="mxlist">返回的分页集合</param>
        /// <param name="pageSize">每页多少条</param>
        /// <param name="pageNo">当前页码</param>
        /// <param name="account">挪又平台账户，只有和非底税企业交互才需要</param>
        /// <param name="pwd">挪又平台密码，只有和非底税企业交互才需要</param>
        /// <param name="SCSESSIONID">登录成功的SCSESSIONID，可以不传</param>
        /// <returns></returns>
        public static bool QueryGoodsInfo(string qysh, ref string error, string keywords, ref List<mxlist> mxlist,
            string pageSize = "7", string pageNo = "1", string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // getUsers runs even when a session ID is supplied and may write to error; the users
            // it returns are kept so login_again can renew the session later.
            var users = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            // A supplied SCSESSIONID always wins. Only when it is empty is the session taken from
            // users, and a null users then ends the call with whatever error getUsers set.
            if (string.IsNullOrEmpty(SCSESSIONID))
            {
                if (users == null)
                {
                    return false;
                }
                else
                {
                    SCSESSIONID = users.SCSESSIONID;
                }
            }
            else
            {
                //如果穿了SCSESSIONID ,就不返回结果
                error = "";
            }
            // Counts attempts and is handed to login_again, which alone can send the loop round
            // again; the loop has no upper bound of its own.
            int i = 0; //查询次数
            while (true)
            {
                i++;
                // The URL is rebuilt on every pass, so a retry uses the same keywords and paging.
                // The paging values are strings, so the defaults 7 and 1 ask for the first seven
                // rows.
                string reqUrl = $"{Model.url.nuonuo_url}/api/product/getGoodsInfo.do?webkp=0&&keywords={System.Web.HttpUtility.UrlEncode(keywords)}&pageSize={pageSize}&pageNo={pageNo}";
                string resStr = "";

                // A transport failure returns false at once with the error HttpsGet set; no
                // re-login is tried because there is no reply to inspect.
                if (!Common.HttpTlsHelper.HttpsGet(reqUrl, "", SCSESSIONID, ref resStr, ref error))
                    return false;

                mxmhcxres res = JsonConvert.DeserializeObject<mxmhcxres>(resStr);
                // Status is compared as a string, and only "200" counts. Only then is mxlist
                // overwritten, so on failure the caller's list is left as it was.
                if (res.status == "200")
                {
                    mxlist = res.data;
                    error = "";
                    return true;
                }

                // When login_again returns true it has had the chance to refresh SCSESSIONID and
                // users through its ref parameters, and the next pass sends the request with them.
                if (PublicVar.login_again(i, resStr, qysh, ref SCSESSIONID, ref users, ref error))
                    continue;

                // This is the final failure path: the server's own message replaces any error set
                // during the attempt.
                error = res.message;
                return false;
            }
        }

        /// <summary>
        /// 商品编码类别
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="error"></param>
        /// <param name="id">编号</param>
        /// <param name="name">关键词</param>
        /// <param name="spbmlblist">返回的编码类别集合</param>
        /// <param name="account">挪又平台账户，只有和非底税企业交互才需要</param>
        /// <param name="pwd">挪又平台密码，只有和非底税企业交互才需要</param>
        /// <param name="SCSESSIONID">登录成功的SCSESSIONID，可以不传</param>
        /// <returns></returns>
        public static bool ListTaxKindNavigation(string qysh, ref string error, string id, string name, ref List<spbmlblist> spbmlblist,
            string account = "", string pwd = "", string SCSESSIONID = "")
        {
            var users = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            if (string.IsNullOrEmpty(SCSESSIONID))
            {
                if (users == null)
                {
                    return false;
                }
                else
                {
                    SCSESSIONID = users.SCSESSIONID;
                }
            }
            else
            {
                //如果穿了SCSESSIONID ,就不返回结果
                error = "";
            }
            // Attempt counter for login_again, reset on every call so each call gets its own retry
            // budget.
            int i = 0; //查询次数
            while (true)
            {
                i++;
                string reqUrl = $"{nuonuo.Model.url.nuonuo_url}/api/product/tax_kind/navigation/list.do";
                string resStr = "";
                string bodyStr = "";
                // The filter goes out only when both id and name are non-empty. For example, id
                // "3" with an empty name posts an empty body, the same as passing neither. name is
                // URL-encoded so that non-ASCII or reserved characters survive the form body.
                if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(name))
                    bodyStr = "id=" + id + "&name=" + System.Web.HttpUtility.UrlEncode(name);
                if (!Common.HttpTlsHelper.HttpsPost(reqUrl, bodyStr, SCSESSIONID, ref resStr, ref error))
                    return false;

                // Only status, message and data are read; on a 200 reply the list replaces the
                // caller's spbmlblist.
                spbmlbres res = JsonConvert.DeserializeObject<spbmlbres>(resStr);
                if (res.status == "200")
                {
                    spbmlblist = res.data;
                    error = "";
                    return true;
                }

                if (PublicVar.login_again(i, resStr, qysh, ref SCSESSIONID, ref users, ref error))
                    continue;

                error = res.message;
                return false;
            }
        }

        /// <summary>
        /// 商品编码类别内容
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="error"></param>
        /// <param name="id">编码</param>
        /// <param name="name">关键词</param>
        /// <param name="spbmlbnrdata">返回的商品编码类别内容</param>
        /// <param name="pCount">查询几页</param>
        /// <param name="current">当前第几页</param>
        /// <param name="account">挪又平台账户，只有和非底税企业交互才需要</param>
        /// <param name="pwd">挪又平台密码，只有和非底税企业交互才需要</param>
        /// <param name="SCSESSIONID">登录成功的SCSESSIONID，可以不传</param>
        /// <returns></returns>
        public static bool SearchTaxKindNavigation(string qysh, ref string error, string id, string name, ref spbmlbnrdata spbmlbnrdata, string pCount = "10",
            string current = "1", string account = "", string pwd = "", string SCSESSIONID = "")
        {
            var users = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            if (string.IsNullOrEmpty(SCSESSIONID))
            {
                if (users == null)
                {
                    return false;
                }
                else
                {
                    SCSESSIONID = users.SCSESSIONID;
                }
            }
            else
            {
                //如果穿了SCSESSIONID ,就不返回结果
                error = "";
            }
            int i = 0; //查询次数
            while (true)
            {
                i++;
                // Same base address as the other calls, taken from Model.url at each pass, so
                // changing that static field redirects every later request.
                string reqUrl = $"{nuonuo.Model.url.nuonuo_url}/api/product/tax_kind/navigation/search.do";
                string resStr = "";
                // Unlike the navigation list, all four fields are always posted, even when empty,
                // and only name is URL-encoded. With the defaults the page part is
                // pCount=10&current=1.
                if (!Common.HttpTlsHelper.HttpsPost(reqUrl, $"id={id}&name={System.Web.HttpUtility.UrlEncode(name)}&pCount={pCount}&current={current}", SCSESSIONID, ref resStr, ref error))
                    return false;

                spbmlbnrres res = JsonConvert.DeserializeObject<spbmlbnrres>(resStr);
                if (res.status == "200")
                {
                    // The content comes back as a single object rather than a list and replaces
                    // spbmlbnrdata only on a 200 reply.
                    spbmlbnrdata = res.data;
                    error = "";
                    return true;
                }

                if (PublicVar.login_again(i, resStr, qysh, ref SCSESSIONID, ref users, ref error))
                    continue;

                error = res.message;
                return false;
            }
        }

        /// <summary>
        /// 某个商品编码类别查询
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="id">编号ID</param>
        /// <param name="name">关键词</param>
        /// <param name="error"></param>
        /// <param name="tax_kind_keysdata">返回集合</param>
        /// <param name="account">挪又平台账户，只有和非底税企业交互才需要</param>
        /// <param name="pwd">挪又平台密码，只有和非底税企业交互才需要</param>
        /// <param name="SCSESSIONID">登录成功的SCSESSIONID，可以不传</param>
        /// <returns></returns>
        public static bool tax_kind_keys(string qysh, ref string error, string id, string name, ref tax_kind_keysdata tax_kind_keysdata,
            string account = "", string pwd = "", string SCSESSIONID = "")
        {
            var users = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            if (string.IsNullOrEmpty(SCSESSIONID))
            {
                if (users == null)
                {
                    return false;
                }
                else
                {
                    SCSESSIONID = users.SCSESSIONID;
                }
            }
            else
            {
                //如果穿了SCSESSIONID ,就不返回结果
                error = "";
            }
            int i = 0; //查询次数
            while (true)
            {
                i++;

                string reqUrl = $"{nuonuo.Model.url.nuonuo_url}/api/product/tax_kind/keys.do";
                string resStr = "";
                // id and name are always posted, even when empty; only name passes through
                // UrlEncode.
                if (!Common.HttpTlsHelper.HttpsPost(reqUrl, "id=" + id + "&name=" + System.Web.HttpUtility.UrlEncode(name), SCSESSIONID, ref resStr, ref error))
                    return false;

                tax_kind_keysres res = JsonConvert.DeserializeObject<tax_kind_keysres>(resStr);
                if (res.status == "200")
                {
                    // The keys result is one object, assigned only on success; on any failure path
                    // tax_kind_keysdata keeps the caller's value.
                    tax_kind_keysdata = res.data;
                    error = "";
                    return true;
                }

                if (PublicVar.login_again(i, resStr, qysh, ref SCSESSIONID, ref users, ref error))
                    continue;

                error = res.message;
                return false;
            }
        }

        /// <summary>
        /// 搜索商品编码类别
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="id">编号ID</param>
        /// <param name="name">关键词</param>
        /// <param name="pCount">查询几页</param>
        /// <param name="current">当前第几页</param>
        /// <param name="error"></param>
        /// <param name="tax_kind_searchdata">返回集合</param>
        /// <param name="account">挪又平台账户，只有和非底税企业交互才需要</param>
        /// <param name="pwd">挪又平台密码，只有和非底税企业交互才需要</param>
        /// <param name="SCSESSIONID">登录成功的SCSESSIONID，可以不传</param>
        /// <returns></returns>
        public static bool tax_kind_search(string qysh, ref string error, ref List<tax_kind_searchdata> tax_kind_searchdata, string name = "", string id = "0", string pCount = "10",
            string current = "1", string account = "", string pwd = "", string SCSESSIONID = "")
        {
            var users = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            if (string.IsNullOrEmpty(SCSESSIONID))
            {
                if (users == null)
                {
                    return false;
                }
                else
                {
                    SCSESSIONID = users.SCSESSIONID;
                }
            }
            else
            {
                //如果穿了SCSESSIONID ,就不返回结果
                error = "";
            }
            int i = 0; //查询次数
            while (true)
            {
                i++;
                string reqUrl = $"{nuonuo.Model.url.nuonuo_url}/api/product/tax_kind/search.do";
                string resStr = "";
                // With every default the body is id=0&name=&pCount=10&current=1, which asks for
                // the first page of ten under id 0.
                if (!Common.HttpTlsHelper.HttpsPost(reqUrl, $"id={id}&name={System.Web.HttpUtility.UrlEncode(name)}&pCount={pCount}&current={current}", SCSESSIONID, ref resStr, ref error))
                    return false;

                tax_kind_searchres res = JsonConvert.DeserializeObject<tax_kind_searchres>(resStr);
                if (res.status == "200")
                {
                    // The search result is a list that replaces the caller's tax_kind_searchdata
                    // only when the status is "200".
                    tax_kind_searchdata = res.data;
                    error = "";
                    return true;
                }

                if (PublicVar.login_again(i, resStr, qysh, ref SCSESSIONID, ref users, ref error))
                    continue;

                error = res.message;
                return false;
            }
        }

        /// <summary>
        /// 添加商品编码
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="error"></param>
        /// <param name="tax_kind_add">传入参数</param>
        /// <param name="tax_kind_adddata">返回参数</param>
        /// <param name="account">挪又平台账户，只有和非底税企业交互才需要</param>
        /// <param name="pwd">挪又平台密码，只有和非底税企业交互才需要</param>
        /// <param name="SCSESSIONID">登录成功的SCSESSIONID，可以不传</param>
        /// <returns></returns>
        public static bool tax_kind_add(string qysh, ref string error, tax_kind_add tax_kind_add,
            ref tax_kind_adddata tax_kind_adddata, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            var users = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            if (string.IsNullOrEmpty(SCSESSIONID))
            {
                if (users == null)
                {
                    return false;
                }
                else
                {
                    SCSESSIONID = users.SCSESSIONID;
                }
            }
            else
            {
                //如果穿了SCSESSIONID ,就不返回结果
                error = "";
            }
            int i = 0; //查询次数
            while (true)
            {
                i++;
                string reqUrl = $"{nuonuo.Model.url.nuonuo_url}/api/product/add.do";
                // textname is a comma-separated summary: each flag reads 是 when it equals "1" and
                // 否 otherwise, then the rate, then yhzc. Example: djReviseStatus "1", taxshow "0",
                // taxrate "13", taxst "0", good "1", yhzc "A" gives 是,否,13%,否,是,A. A taxrate that
                // already contains 税 is kept without the percent sign.
                string textname = (tax_kind_add.djReviseStatus == "1" ? "是" : "否") + "," + (tax_kind_add.taxshow == "1" ? "是" : "否") + "," +
                    (tax_kind_add.taxrate.Contains('税') ? tax_kind_add.taxrate : tax_kind_add.taxrate + "%") + "," + (tax_kind_add.taxst == "1" ? "是" : "否") + "," + (tax_kind_add.good == "1" ? "是" : "否") + "," + tax_kind_add.yhzc;
                // add-taxrate carries the raw rate while textname carries the formatted one;
                // product_id is always sent empty, and the other fields are copied from
                // tax_kind_add, each value URL-encoded.
                string bodystr = "add-shopname=" + System.Web.HttpUtility.UrlEncode(tax_kind_add.shopname) + "&add-onepr=" + System.Web.HttpUtility.UrlEncode(tax_kind_add.onepr) + "&add-taxcode=" + System.Web.HttpUtility.UrlEncode(tax_kind_add.taxcode) + "&djReviseStatus=" + System.Web.HttpUtility.UrlEncode(tax_kind_add.djReviseStatus) + "&spbmAbb=" + System.Web.HttpUtility.UrlEncode(tax_kind_add.spbmAbb) + "&add-taxst=" + System.Web.HttpUtility.UrlEncode(tax_kind_add.taxst) + "&add-taxshow=" + System.Web.HttpUtility.UrlEncode(tax_kind_add.taxshow) + "&add-taxname=" + System.Web.HttpUtility.UrlEncode(tax_kind_add.taxname) + "&add-unit=" + System.Web.HttpUtility.UrlEncode(tax_kind_add.unit) + "&add-taxrate=" + System.Web.HttpUtility.UrlEncode(tax_kind_add.taxrate) + "&add-good=" + System.Web.HttpUtility.UrlEncode(tax_kind_add.good) + "&add-style=" + System.Web.HttpUtility.UrlEncode(tax_kind_add.style) + "&product_id=&textname=" + System.Web.HttpUtility.UrlEncode(textname);
                string resStr = "";
                if (!Common.HttpTlsHelper.HttpsPost(reqUrl, bodystr, SCSESSIONID, ref resStr, ref error))
                    return false;

                // The reply is read even for an add, because success and the created record both
                // come only from the parsed status and data.
                tax_kind_addres res = JsonConvert.DeserializeObject<tax_kind_addres>(resStr);
                if (res.status == "200")
                {
                    // The server's result for the new code is handed back only on a 200 reply.
                    tax_kind_adddata = res.data;
                    error = "";
                    return true;
                }

                if (PublicVar.login_again(i, resStr, qysh, ref SCSESSIONID, ref users, ref error))
                    continue;

                error = res.message;
                return false;
            }
        }
    }
}
