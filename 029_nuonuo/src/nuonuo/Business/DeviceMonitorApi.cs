/*
 * Exposes the platform's tax-control device endpoints: refreshing and reading device information,
 * refreshing and reading invoice stock, checking a device's online state and clearing its card.
 * Each method resolves a session through PublicVar.getUsers, lets a supplied SCSESSIONID override
 * it, sends one request through Common.HttpTlsHelper and parses the JSON with Json.NET. The status
 * string "200" means success. Any other reply goes to PublicVar.login_again, which decides whether
 * to retry with a renewed session; failing that, the reply's message becomes the error. The flush
 * and card calls report only success, while the queries return data through ref parameters.
 */
using InterfaceModel.nono;
using Newtonsoft.Json;
using System.Security.Cryptography;

namespace nuonuo.Business
{
    /// <summary>
    /// Has no fields; every method depends only on its arguments, PublicVar and the base address in
    /// Model.url.
    /// </summary>
    public class DeviceMonitorApi
    {

        /// <summary>
        /// 刷新增值税税控服务器设备信息
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="error"></param>
        /// <param name="account">挪又平台账户，只有和非底税企业交互才需要</param>
        /// <param name="pwd">挪又平台密码，只有和非底税企业交互才需要</param>
        /// <param name="SCSESSIONID">登录成功的SCSESSIONID，可以不传</param>
        /// <returns></returns>
        public static bool monitor_flush(string qysh, ref string error, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            // getUsers is called even when a session ID is supplied; its users value is kept so
            // login_again can renew the session if the server rejects it.
            var users = PublicVar.getUsers(qysh, ref error, account, pwd, SCSESSIONID);

            // An empty SCSESSIONID means the session must come from users; a null users stops the
            // call with the error getUsers wrote.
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
            // Attempt count handed to login_again; the loop repeats only when that call returns
            // true.
            int i = 0; //查询次数
            while (true)
            {
                i++;
                string reqUrl = $"{nuonuo.Model.url.nuonuo_url}/api/invoice/env/monitor/flush.do";
                string resStr = "";
                // An empty body is posted, so the request carries nothing from the method beyond
                // the address and the session ID.
                if (!Common.HttpTlsHelper.HttpsPost(reqUrl, "", SCSESSIONID, ref resStr, ref error))
                    return false;

                // Only the common status and message are read. No device data comes back here;
                // QueryConfigInfo reads the same monitor path without flush.
                resbase resbase = JsonConvert.DeserializeObject<resbase>(resStr); //判断status状态码
                if (resbase.status == "200")
                {
                    error = "";
                    return true;
                }

                if (PublicVar.login_again(i, resStr, qysh, ref SCSESSIONID, ref users, ref error))
                    continue;

                error = resbase.message;
                return false;
            }
        }

        /// <summary>
        /// 查询增值税税控服务器设备信息
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="error"></param>
        /// <param name="pzxxdata">返回集合</param>
        /// <param name="account">挪又平台账户，只有和非底税企业交互才需要</param>
        /// <param name="pwd">挪又平台密码，只有和非底税企业交互才需要</param>
        /// <param name="SCSESSIONID">登录成功的SCSESSIONID，可以不传</param>
        /// <returns></returns>
        public static bool QueryConfigInfo(string qysh, ref string error, ref pzxxdata pzxxdata, string account = "", string pwd = "", string SCSESSIONID = "")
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
                string reqUrl = $"{nuonuo.Model.url.nuonuo_url}/api/invoice/env/monitor.do";
                string resStr = "";
                // An empty body is posted; which enterprise's devices are returned follows only
                // from the session in use.
                if (!Common.HttpTlsHelper.HttpsPost(reqUrl, "", SCSESSIONID, ref resStr, ref error))
                    return false;

                pzxxres res = JsonConvert.DeserializeObject<pzxxres>(resStr);
                if (res.status == "200")
                {
                    pzxxdata = res.data;
                    // After parsing, qysh is written onto the returned data and overwrites
                    // whatever the reply held for it, so the result always carries the tax number
                    // it was queried for.
                    pzxxdata.qysh = qysh;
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
        /// 查询库存信息
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="error"></param>
        /// <param name="kcxxdata">返回集合</param>
        /// <param name="account">挪又平台账户，只有和非底税企业交互才需要</param>
        /// <param name="pwd">挪又平台密码，只有和非底税企业交互才需要</param>
        /// <param name="SCSESSIONID">登录成功的SCSESSIONID，可以不传</param>
        /// <returns></returns>
        public static bool QueryStockInfo(string qysh, ref string error, ref kcxxdata kcxxdata, string account = "", string pwd = "", string SCSESSIONID = "")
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
                string reqUrl = $"{nuonuo.Model.url.nuonuo_url}/api/invoice/env/stock.do";
                string resStr = "";
                // Posted with an empty body like the other monitor reads; the session ID selects
                // the enterprise.
                if (!Common.HttpTlsHelper.HttpsPost(reqUrl, "", SCSESSIONID, ref resStr, ref error))
                    return false;

                kcxxres res = JsonConvert.DeserializeObject<kcxxres>(resStr);
                if (res.status == "200")
                {
                    kcxxdata = res.data;
                    // As with the device information, the caller's tax number is stamped onto the
                    // stock data after parsing.
                    kcxxdata.qysh = qysh;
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
        /// 查询金税设备离线状态
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="error"></param>
        /// <param name="sbbh">设备编号</param>
        /// <param name="fjh">分机号</param>
        /// <param name="onlineStatusdata">返回集合</param>
        /// <param name="account">挪又平台账户，只有和非底税企业交互才需要</param>
        /// <param name="pwd">挪又平台密码，只有和非底税企业交互才需要</param>
        /// <param name="SCSESSIONID">登录成功的SCSESSIONID，可以不传</param>
        /// <returns></returns>
        public static bool onlineStatus(string qysh, ref string error, string sbbh, string fjh, ref onlineStatusdata onlineStatusdata, string account = "", string pwd = "", string SCSESSIONID = "")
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
                string reqUrl = $"{nuonuo.Model.url.nuonuo_url}/api/invoice/env/monitor/onlineStatus.do";
                string resStr = "";
                // fjh goes out as extNum and sbbh as machineCode, so the body's field order is the
                // reverse of the signature's.
                if (!Common.HttpTlsHelper.HttpsPost(reqUrl, $"extNum={fjh}&machineCode={sbbh}", SCSESSIONID, ref resStr, ref error))
                    return false;

                onlineStatusres res = JsonConvert.DeserializeObject<onlineStatusres>(resStr);
                if (res.status == "200")
                {
                    // The online state is assigned to onlineStatusdata only on a 200 reply; every
                    // failure path leaves it untouched.
                    onlineStatusdata = res.data;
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
        /// 抄报清卡
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="error"></param>
        /// <param name="extNum">分机号</param>
        /// <param name="machineCode">设备编号</param>
        /// <param name="account">挪又平台账户，只有和非底税企业交互才需要</param>
        /// <param name="pwd">挪又平台密码，只有和非底税企业交互才需要</param>
        /// <param name="SCSESSIONID">登录成功的SCSESSIONID，可以不传</param>
        /// <returns></returns>
        public static bool CleanCard(string qysh, ref string error, string extNum, string machineCode, string account = "", string pwd = "", string SCSESSIONID = "")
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
                // This is the only device call that uses GET. extNum and machineCode travel in the
                // query string, and the signature's argument order matches them.
                string reqUrl = $"{nuonuo.Model.url.nuonuo_url}/api/invoice/env/monitor/cleanCard.do?extNum={extNum}&machineCode={machineCode}";
                string resStr = "";
                if (!Common.HttpTlsHelper.HttpsGet(reqUrl, "", SCSESSIONID, ref resStr, ref error))
                    return false;

                // Only status and message are checked; success means the server accepted the
                // clearing request, and no further data is returned.
                resbase resbase = JsonConvert.DeserializeObject<resbase>(resStr); //判断status状态码
                if (resbase.status == "200")
                {
                    error = "";
                    return true;
                }

                if (PublicVar.login_again(i, resStr, qysh, ref SCSESSIONID, ref users, ref error))
                    continue;

                error = resbase.message;
                return false;
            }
        }

        /// <summary>
        /// 更新库存信息
        /// </summary>
        /// <param name="qysh">企业税号</param>
        /// <param name="error"></param>
        /// <param name="account">挪又平台账户，只有和非底税企业交互才需要</param>
        /// <param name="pwd">挪又平台密码，只有和非底税企业交互才需要</param>
        /// <param name="SCSESSIONID">登录成功的SCSESSIONID，可以不传</param>
        /// <returns></returns>
        public static bool stock_flush(string qysh, ref string error, string account = "", string pwd = "", string SCSESSIONID = "")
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
                string reqUrl = $"{nuonuo.Model.url.nuonuo_url}/api/invoice/env/stock/flush.do";
                string resStr = "";
                // An empty POST; no stock data comes back, and QueryStockInfo is the call that
                // returns it.
                if (!Common.HttpTlsHelper.HttpsPost(reqUrl, "", SCSESSIONID, ref resStr, ref error))
                    return false;

                resbase resbase = JsonConvert.DeserializeObject<resbase>(resStr); //判断status状态码
                if (resbase.status == "200")
                {
                    error = "";
                    return true;
                }

                // A rejected session can be renewed here just as in the other calls, so a flush
                // may be sent more than once when login_again asks for a retry.
                if (PublicVar.login_again(i, resStr, qysh, ref SCSESSIONID, ref users, ref error))
                    continue;

                error = resbase.message;
                return false;
            }
        }
    }
}
