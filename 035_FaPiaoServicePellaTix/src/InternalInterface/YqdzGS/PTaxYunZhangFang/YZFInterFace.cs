/*
 * Stands in for the yzf bookkeeping platform client that YZFAPI calls (login, company list,
 * company details, report list and report cells). The platform is remote and not rebuilt here:
 * every call answers that it can't be reached, and the lists stay empty.
 */
using System.Collections.Generic;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS.PTaxYunZhangFang
{
    static class YZFInterFace
    {
        const string Msg = "平台接口不可用";

        public class CompanyInfo
        {
            public string CurrentDeptId { get; set; }
        }

        public static List<CustomTaxInfo> CustomTaxInfoList = new List<CustomTaxInfo>();

        public static CompanyInfo ACompanyInfo = new CompanyInfo();

        public static bool login(out string outMessage, string username, string password) { outMessage = Msg; return false; }

        public static bool companyIndexInfo(out string outMessage) { outMessage = Msg; return false; }

        public static bool GetQyListAll(out string errMsg, string year, string month, int times) { errMsg = Msg; return false; }

        public static bool GetCompanyInfo(out string outMsg, string enterpriseId, out string qyxx, out string currentQyMonth, int times) { outMsg = Msg; qyxx = ""; currentQyMonth = ""; return false; }

        public static bool queryReportAndConfig(out string outMessage, int year, int month, string enterpriseId, out string respStr) { outMessage = Msg; respStr = ""; return false; }

        public static bool QueryReportAndConfig(out string outMsg, int year, int month, string enterpriseId, out List<ReportForm> reportForms, int times) { outMsg = Msg; reportForms = new List<ReportForm>(); return false; }

        public static bool GetTemplateData(out string outMsg, ReportForm report, CustomTaxInfo custom, out GzxjRptCellResult cells, int times) { outMsg = Msg; cells = null; return false; }
    }
}
