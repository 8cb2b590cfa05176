/*
 * The yzf bookkeeping platform client that YZFAPI calls: login, the company index, the company
 * list of a month, a company's details, the report list of a month and a report's cells. Every
 * call posts JSON through YQDZInterface.HTTPRequest to the platform at Host (config.ini [dqbm]
 * yzf_host) and gets a CommonResponse back: code 200 carries the result, any other code the
 * platform's message. The token the login returns goes with every later call. A call that can't
 * reach the platform is sent again, up to times tries.
 */
using System;
using System.Collections.Generic;
using System.Net;
using FaPiaoService.PellaTix.CommonBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS.PTaxYunZhangFang
{
    static class YZFInterFace
    {
        const string Ok = "200";
        const int PageSize = 100;

        public class CompanyInfo
        {
            public string CurrentDeptId { get; set; }
        }

        public static List<CustomTaxInfo> CustomTaxInfoList = new List<CustomTaxInfo>();

        public static CompanyInfo ACompanyInfo = new CompanyInfo();

        /// <summary>
        /// The session token of the last login; empty when it failed
        /// </summary>
        static string token = "";

        /// <summary>
        /// The platform's address (config.ini [dqbm] yzf_host), the platform's own host when unset
        /// </summary>
        public static string Host
        {
            get
            {
                string host = upLoadInfo.dqbmConfig("yzf_host");
                return (host == "" ? "https://www.yunzhangfang.com" : host).TrimEnd('/');
            }
        }

        /// <summary>
        /// Posts data to path; true when the reply's code is 200. respStr is the reply's text and
        /// msg the platform's message, or the transport's error when no reply came.
        /// </summary>
        static bool Post(string path, object data, int times, out string respStr, out string msg)
        {
            respStr = "";
            msg = "";
            Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/json;charset=UTF-8" }, { "token", token } };
            for (int i = 0; i < Math.Max(times, 1); i++)
            {
                CookieCollection cookies = null;
                if (!YQDZInterface.HTTPRequest(Host + path, JsonConvert.SerializeObject(data), headers, ref cookies, out respStr, "POST", HttpStatusCode.OK))
                {
                    msg = "平台请求失败：" + respStr;
                    continue;
                }
                try
                {
                    CommonResponse<JToken> resp = JsonConvert.DeserializeObject<CommonResponse<JToken>>(respStr);
                    msg = resp.message ?? "";
                    return resp.code == Ok;
                }
                catch (Exception e)
                {
                    msg = "平台应答无法解析：" + e.Message;
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Post, with the reply's result read as T
        /// </summary>
        static bool Call<T>(string path, object data, int times, out T result, out string msg)
        {
            result = default(T);
            if (!Post(path, data, times, out string respStr, out msg))
                return false;
            result = JsonConvert.DeserializeObject<CommonResponse<T>>(respStr).result;
            return true;
        }

        /// <summary>
        /// A failed login leaves no session: the token and the company index of an earlier one are dropped.
        /// </summary>
        public static bool login(out string outMessage, string username, string password)
        {
            token = "";
            ACompanyInfo = new CompanyInfo();
            if (!Call("/login", new { username, password }, 1, out string newToken, out outMessage))
                return false;
            token = newToken ?? "";
            return true;
        }

        public static bool companyIndexInfo(out string outMessage)
        {
            if (!Call("/companyIndexInfo", new { }, 1, out CompanyInfo info, out outMessage))
                return false;
            ACompanyInfo = info ?? new CompanyInfo();
            return true;
        }

        /// <summary>
        /// Replaces CustomTaxInfoList with the companies of the department for the month, every page of them.
        /// </summary>
        public static bool GetQyListAll(out string errMsg, string year, string month, int times)
        {
            List<CustomTaxInfo> list = new List<CustomTaxInfo>();
            for (int page = 1; ; page++)
            {
                if (!Call("/customList", new { deptId = ACompanyInfo.CurrentDeptId, year, month, page, size = PageSize }, times, out CustomListResult result, out errMsg))
                    return false;
                if (result?.data == null || result.data.Count == 0)
                    break;
                list.AddRange(result.data);
                if (!int.TryParse(result.total, out int total) || list.Count >= total)
                    break;
            }
            CustomTaxInfoList = list;
            return true;
        }

        /// <summary>
        /// qyxx is the company's details as the platform sends them; currentQyMonth (yyyyMM) is the
        /// first period of its books, their kjnd and kjqj.
        /// </summary>
        public static bool GetCompanyInfo(out string outMsg, string enterpriseId, out string qyxx, out string currentQyMonth, int times)
        {
            qyxx = "";
            currentQyMonth = "";
            if (!Call("/companyInfo", new { companyId = enterpriseId }, times, out JObject info, out outMsg))
                return false;
            if (info == null)
            {
                outMsg = "企业信息为空";
                return false;
            }
            AccountBookPeriodInfo period = info.ToObject<AccountBookPeriodInfo>();
            qyxx = info.ToString(Formatting.None);
            currentQyMonth = period.AccountingYear.ToString("0000") + period.AccountingPeriod.ToString("00");
            return true;
        }

        /// <summary>
        /// respStr is the whole reply: a CommonResponse whose result is the month's report list
        /// </summary>
        public static bool queryReportAndConfig(out string outMessage, int year, int month, string enterpriseId, out string respStr)
        {
            return Post("/queryReportAndConfig", new { qyId = enterpriseId, kjnd = year, kjqj = month }, 1, out respStr, out outMessage);
        }

        public static bool QueryReportAndConfig(out string outMsg, int year, int month, string enterpriseId, out List<ReportForm> reportForms, int times)
        {
            bool ok = Call("/queryReportAndConfig", new { qyId = enterpriseId, kjnd = year, kjqj = month }, times, out reportForms, out outMsg);
            reportForms = reportForms ?? new List<ReportForm>();
            return ok;
        }

        public static bool GetTemplateData(out string outMsg, ReportForm report, CustomTaxInfo custom, out GzxjRptCellResult cells, int times)
        {
            bool ok = Call("/getTemplateData", new { report.id, report.qyId, report.reportId, report.kjnd, report.kjqj, nsrsbh = custom.TaxpayerId }, times, out cells, out outMsg);
            cells = cells ?? new GzxjRptCellResult();
            return ok;
        }
    }
}
