/*
 * Stand-in for the yzf bookkeeping platform that 035 YZFInterFace calls (its [dqbm] yzf_host set to
 * this server's /yzf). It keeps the yzf.* lines of payroll.txt: accounts, companies, declared
 * reports, staff salaries and report cells. Every call is a JSON post answered as
 * {code, result, message}, code 200 when it worked. /login checks the password and hands out a
 * token; the other calls need that token and only reach the companies of the account's department.
 * The company list of a month holds the companies served in it; a salary report's staff table and
 * its totals are computed from the staff lines.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PayrollPlatform
{
    public partial class Platform
    {
        /// <summary>the yzf sessions: token to account line (username|password|deptId)</summary>
        readonly Dictionary<string, string[]> yzfSessions = new Dictionary<string, string[]>();

        static Reply YzfReply(string code, object result, string message)
        {
            return new Reply { Text = new JObject { ["code"] = code, ["result"] = result == null ? null : JToken.FromObject(result), ["message"] = message }.ToString() };
        }

        /// <summary>the yzf bookkeeping platform (035 YZFInterFace)</summary>
        Reply Yzf(HttpListenerRequest req, string path, byte[] body)
        {
            JObject q = body.Length == 0 ? new JObject() : JObject.Parse(Encoding.UTF8.GetString(body));
            if (path == "/login")
            {
                string[] account = Lines("yzf.account").FirstOrDefault(a => a[0] == (string)q["username"]);
                if (account == null) return YzfReply("1001", null, "账号不存在");
                if (account[1] != (string)q["password"]) return YzfReply("1002", null, "账号或密码错误");
                string token = NewId();
                yzfSessions[token] = account;
                return YzfReply("200", token, "成功");
            }
            if (!yzfSessions.TryGetValue(req.Headers["token"] ?? "", out string[] user))
                return YzfReply("401", null, "登录已失效，请重新登录");
            string dept = user[2];
            // company: deptId|companyId|companyCode|companyName|taxlayerNo|areaId|taxlayerType|first period|last period (empty: still served)
            List<string[]> companies = Lines("yzf.company").Where(c => c[0] == dept).ToList();
            switch (path)
            {
                case "/companyIndexInfo":
                    return YzfReply("200", new { currentDeptId = dept }, "成功");
                case "/customList":
                    {
                        if ((string)q["deptId"] != dept) return YzfReply("403", null, "无权查看该部门");
                        string period = (string)q["year"] + ((int)q["month"]).ToString("00");
                        int page = (int)q["page"], size = (int)q["size"];
                        List<string[]> served = companies.Where(c => string.CompareOrdinal(c[7], period) <= 0 && (c[8] == "" || string.CompareOrdinal(period, c[8]) <= 0)).ToList();
                        var data = served.Skip((page - 1) * size).Take(size).Select(c => new { companyId = c[1], companyCode = c[2], companyName = c[3], taxlayerNo = c[4], areaId = c[5], taxlayerType = c[6] });
                        return YzfReply("200", new { page, size, total = served.Count.ToString(), data }, "成功");
                    }
            }
            string[] company = companies.FirstOrDefault(c => c[1] == (string)q[path == "/companyInfo" ? "companyId" : "qyId"]);
            if (company == null) return YzfReply("404", null, "企业不存在");
            switch (path)
            {
                case "/companyInfo":
                    return YzfReply("200", new { companyId = company[1], companyCode = company[2], companyName = company[3], taxlayerNo = company[4], areaId = company[5], taxlayerType = company[6], kjnd = int.Parse(company[7].Substring(0, 4)), kjqj = int.Parse(company[7].Substring(4)) }, "成功");
                case "/queryReportAndConfig":
                    {
                        string period = (string)q["kjnd"] + ((int)q["kjqj"]).ToString("00");
                        return YzfReply("200", YzfReports(company, period).Select(r => r.Value), "成功");
                    }
                case "/getTemplateData":
                    {
                        if ((string)q["nsrsbh"] != company[4]) return YzfReply("400", null, "纳税人识别号与企业不符");
                        string period = (string)q["kjnd"] + ((int)q["kjqj"]).ToString("00");
                        KeyValuePair<string[], JObject> report = YzfReports(company, period).FirstOrDefault(r => (string)r.Value["id"] == (string)q["id"]);
                        if (report.Key == null) return YzfReply("404", null, "报表不存在");
                        return YzfReply("200", YzfCells(company[1], period, report.Key[2]), "成功");
                    }
            }
            return null;
        }

        /// <summary>
        /// The reports of a company's period (report: companyId|period|reportId|reportName|declareStatusCode|declareTime),
        /// each with its line; a salary report's details are the totals of the period's staff.
        /// </summary>
        IEnumerable<KeyValuePair<string[], JObject>> YzfReports(string[] company, string period)
        {
            foreach (string[] r in Lines("yzf.report").Where(r => r[0] == company[1] && r[1] == period))
            {
                JObject form = new JObject
                {
                    ["id"] = r[0] + "-" + r[1] + "-" + r[2], ["qyId"] = r[0], ["reportId"] = r[2], ["reportName"] = r[3],
                    ["declareStatusCode"] = int.Parse(r[4]), ["declareTime"] = r[5], ["areaCode"] = company[5],
                    ["kjnd"] = int.Parse(period.Substring(0, 4)), ["kjqj"] = int.Parse(period.Substring(4)), ["taxDetailDTOS"] = new JArray()
                };
                List<string[]> staff = YzfStaff(r[0], period);
                if (staff.Count > 0 && r[3] == "综合所得申报表")
                {
                    form["taxDetailDTOS"] = JArray.FromObject(new[]
                    {
                        new { formulaName = "人数", formulaValue = staff.Count.ToString() },
                        new { formulaName = "收入额合计", formulaValue = staff.Sum(s => decimal.Parse(s[4], CultureInfo.InvariantCulture)).ToString("0.00", CultureInfo.InvariantCulture) },
                        new { formulaName = "应扣缴税额合计", formulaValue = staff.Sum(s => decimal.Parse(s[5], CultureInfo.InvariantCulture)).ToString("0.00", CultureInfo.InvariantCulture) }
                    });
                }
                yield return new KeyValuePair<string[], JObject>(r, form);
            }
        }

        /// <summary>staff: companyId|period|name|idNo|income|tax</summary>
        List<string[]> YzfStaff(string companyId, string period)
        {
            return Lines("yzf.staff").Where(s => s[0] == companyId && s[1] == period).ToList();
        }

        /// <summary>
        /// A report's cells by table: the salary report's staff table (ryxx) is a row per person
        /// (name, id number, income, tax) and a total row; the cell lines
        /// (cell: companyId|period|reportId|table|location|value) fill the rest, row and column
        /// read from the location (B3: row 3, column 2).
        /// </summary>
        JObject YzfCells(string companyId, string period, string reportId)
        {
            JObject tables = new JObject();
            void Add(string table, string location, string value)
            {
                if (tables[table] == null) tables[table] = new JArray();
                ((JArray)tables[table]).Add(new JObject
                {
                    ["col"] = location[0] - 'A' + 1, ["row"] = int.Parse(location.Substring(1)), ["floatIndex"] = 0,
                    ["location"] = location, ["value"] = value, ["domainLanguage"] = null
                });
            }
            if (Lines("yzf.report").Any(r => r[0] == companyId && r[1] == period && r[2] == reportId && r[3] == "综合所得申报表"))
            {
                List<string[]> staff = YzfStaff(companyId, period);
                for (int i = 0; i < staff.Count; i++)
                    for (int c = 0; c < 4; c++)
                        Add("ryxx", (char)('A' + c) + (i + 1).ToString(), staff[i][c + 2]);
                string n = (staff.Count + 1).ToString();
                Add("ryxx", "A" + n, "合计");
                Add("ryxx", "C" + n, staff.Sum(s => decimal.Parse(s[4], CultureInfo.InvariantCulture)).ToString("0.00", CultureInfo.InvariantCulture));
                Add("ryxx", "D" + n, staff.Sum(s => decimal.Parse(s[5], CultureInfo.InvariantCulture)).ToString("0.00", CultureInfo.InvariantCulture));
            }
            foreach (string[] cell in Lines("yzf.cell").Where(c => c[0] == companyId && c[1] == period && c[2] == reportId))
                Add(cell[3], cell[4], cell[5]);
            return tables;
        }
    }
}
