/*
 * Stand-in for the nnydz accounting portal (032 NNYDZHttp, NnydzUrl = <this>/nnydz/) and the
 * migration platform the results go to (032 QYHttp, QyUploadUrl = <this>/upload). The portal keeps
 * a session per cookie: the captcha it drew, the login steps passed, the team and the customer
 * chosen. Its accounts, teams, customers, staff, monthly wages, wage and business-income declarations
 * and the investors sharing that income are the nnydz.* lines of payroll.txt; the cumulative figures
 * and tax withheld of the wage export and of each investor's business income are computed from them.
 * The upload platform keeps every file it was sent (GET /upload/sjqy/files[?name=] shows them).
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;

namespace PayrollPlatform
{
    public partial class Platform
    {
        /// <summary>one portal session: what the client has been handed and has passed so far</summary>
        class NnydzSession
        {
            public string Captcha, User, Ticket, Sso, Account, Team, TaxToken, GsToken, GsSbb, Customer;
            public bool Tax;
        }

        readonly Dictionary<string, NnydzSession> nnydzSessions = new Dictionary<string, NnydzSession>();
        readonly Dictionary<string, string> uploads = new Dictionary<string, string>();

        /// <summary>the code of the captcha drawn last</summary>
        public string LastCaptcha { get; private set; }

        /// <summary>the JSON uploaded under a file name, or null</summary>
        public string Uploaded(string name)
        {
            lock (data) return uploads.TryGetValue(name, out string json) ? json : null;
        }

        /// <summary>the nnydz accounting portal (032 NNYDZHttp at NnydzUrl)</summary>
        Reply Nnydz(HttpListenerRequest req, string path, byte[] body)
        {
            NameValueCollection f = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
            f.Add(req.QueryString);
            string sid = req.Cookies["nnydz_session"]?.Value;
            bool fresh = sid == null;
            if (fresh) sid = NewId();
            if (!nnydzSessions.TryGetValue(sid, out NnydzSession s)) nnydzSessions[sid] = s = new NnydzSession();
            Reply r = NnydzAnswer(req, s, path.TrimStart('/'), f);
            if (r != null && fresh) r.Headers.Add(new KeyValuePair<string, string>("Set-Cookie", "nnydz_session=" + sid + "; Path=/"));
            return r;
        }

        Reply NnydzAnswer(HttpListenerRequest req, NnydzSession s, string path, NameValueCollection f)
        {
            switch (path)
            {
                case "allow/createVCode":
                    s.Captcha = LastCaptcha = new string(Enumerable.Range(0, 4).Select(i => "23456789ABCDEFGHJKLMNPQRSTUVWXYZ"[random.Next(32)]).ToArray());
                    return new Reply { Bytes = CaptchaPng(s.Captcha), ContentType = "image/png" };
                case "allow/login":
                    bool right = s.Captcha != null && string.Equals(s.Captcha, f["captcha"], StringComparison.OrdinalIgnoreCase);
                    s.Captcha = null;
                    if (!right) return NnydzFail(500, "验证码错误");
                    if (!Lines("nnydz.account").Any(a => a[0] == f["userName"] && a[1] == f["password"])) return NnydzFail(500, "用户名或密码错误");
                    s.User = f["userName"];
                    return NnydzOk(s.Ticket = NewId());
                case "check/login_resfunc":
                    if (s.Ticket == null || f["ticket"] != s.Ticket || f["userName"] != s.User) return NnydzFail(401, "登录已失效");
                    s.Ticket = null;
                    return NnydzOk(s.Sso = NewId());
                case "sso/newLogin":
                    if (s.Sso == null || f["ticket"] != s.Sso) return NnydzFail(401, "登录已失效");
                    s.Sso = null;
                    s.Account = s.User;
                    return NnydzOk("");
            }
            if (s.Account == null) return NnydzFail(401, "未登录");
            List<string[]> teams = Lines("nnydz.team").Where(t => t[2] == s.Account).ToList();
            List<string[]> customers = Lines("nnydz.customer").Where(c => teams.Any(t => t[0] == c[0])).ToList();
            switch (path)
            {
                case "company/listTeam":
                    return NnydzOk(teams.Select(t => new { companyId = t[0], companyName = t[1] }));
                case "company/changeDzCompany":
                    if (!teams.Any(t => t[0] == f["companyId"])) return NnydzFail(500, "无权访问该公司");
                    s.Team = f["companyId"];
                    return NnydzOk("");
                case "customer/export.do":
                    if (s.Team == null) return NnydzFail(500, "请先选择公司");
                    return NnydzXls("客户列表", new[] { "客户编码", "客户名称", "统一社会信用代码" }, customers.Where(c => c[0] == s.Team).Select(c => new[] { c[2], c[3], c[4] }));
                case "user/getToken":
                    return NnydzOk(s.TaxToken = NewId());
                case "swch/ssoYdzLogin":
                    if (s.TaxToken == null || f["token"] != s.TaxToken) return NnydzFail(401, "个税登录已失效");
                    s.Tax = true;
                    return NnydzOk("");
            }
            if (!s.Tax) return NnydzFail(401, "个税未登录");
            string sbb = f["sbbId"] ?? "", month = f["skssq"] ?? (sbb.Length > 6 ? sbb.Substring(sbb.Length - 6, 4) + "-" + sbb.Substring(sbb.Length - 2) : null);
            string[] customer = customers.FirstOrDefault(c => c[1] == (sbb.Contains("-") ? sbb.Substring(0, sbb.LastIndexOf('-')) : f["customerId"]));
            switch (path)
            {
                case "sbb/queryAll":
                    return NnydzOk(customers.Where(c => c[3].Contains(f["customerName"] ?? "")).Select(c => new { id = c[1], customerCode = c[2], customerName = c[3], sbbId = c[1] + "-" + month.Replace("-", "") }));
                case "check/login":
                    return new Reply { ContentType = "text/javascript;charset=UTF-8", Text = "user_lbn_jsonpResponse(" + (s.GsToken == null ? NnydzFail(401, "未登录").Text : NnydzOk(new { token = s.GsToken }).Text) + ")" };
            }
            if (customer == null) return NnydzFail(500, "申报表不存在");
            switch (path)
            {
                case "getGxfwInfo":
                    return NnydzOk("http://" + req.Url.Authority + "/nnydz/gxfw/login.do?sbbId=" + sbb);
                case "getGsToken":
                    s.GsSbb = sbb;
                    return NnydzOk(s.GsToken = NewId());
                case "gxfw/login.do":
                    if (sbb != s.GsSbb) return NnydzFail(401, "授权已失效");
                    return NnydzOk(new { companyId = customer[0], userId = s.Account, customerId = customer[1] });
                case "login.do":
                    if (s.GsToken == null || f["token"] != s.GsToken || f["companyId"] != customer[0] || f["userId"] != s.Account) return NnydzFail(401, "授权已失效");
                    s.Customer = customer[1];
                    return NnydzOk("");
            }
            if (customer[1] != s.Customer) return NnydzFail(401, "未进入该客户");
            List<string[]> staff = Lines("nnydz.staff").Where(p => p[0] == customer[1]).ToList();
            switch (path)
            {
                case "swch/staff/export":
                    return NnydzXls("人员信息", new[] { "工号", "*姓名", "*证件类型", "*证件号码", "*国籍(地区)", "*性别", "*出生日期", "人员状态", "*任职受雇从业类型", "手机号码", "*任职受雇从业日期", "离职日期", "是否扣除减除费用", "学历", "出生国家(地区)", "是否股东、投资者" },
                        staff.Select(p => new[] { p[1], p[2], "居民身份证", p[3], "中国", (p[3][16] - '0') % 2 == 1 ? "男" : "女", p[3].Substring(6, 4) + "-" + p[3].Substring(10, 2) + "-" + p[3].Substring(12, 2), p[6] == "" ? "在职" : "离职", p[7], p[4], p[5], p[6], "是", p[8], "中国", p[9] }));
                case "swch/incometax/getGsNewSbbId":
                case "businessIncome/switchMonth":
                    return NnydzOk(new { sbbId = customer[1] + "-" + month.Replace("-", "") });
            }
            if (month == null) return null;
            string[] declared = Lines("nnydz.declare").FirstOrDefault(d => d[0] == customer[1] && d[1] == month);
            // the year's wages of the customer up to the month, by person
            var wages = Lines("nnydz.wage").Where(w => w[0] == customer[1] && string.CompareOrdinal(w[2], month.Substring(0, 4)) > 0 && string.CompareOrdinal(w[2], month) <= 0).GroupBy(w => w[1]).Where(g => g.Any(w => w[2] == month)).ToList();
            switch (path)
            {
                case "swch/incometax/gxsslist":
                    return NnydzOk(new { gzssList = new[] { new { gslx = "1", skssq = month, sbzt = declared?[2] ?? "0", kkzt = declared?[3] ?? "0", declareTime = declared?[4] ?? "", peopleNum = wages.Count } } });
                case "swch/incometax/exportZcgzxj":
                    return NnydzXls(null, new[] { "工号", "姓名", "证件类型", "证件号码", "本期收入", "免税收入", "基本养老保险费", "基本医疗保险费", "失业保险费", "住房公积金", "企业(职业)年金", "商业健康保险", "其他", "累计收入", "累计免税收入", "累计减除费用", "累计专项扣除", "子女教育", "继续教育", "住房贷款利息", "住房租金", "赡养老人", "3岁以下婴幼儿照护", "累计其他扣除", "应纳税所得额", "税率（%）", "速算扣除数", "应纳税额", "已缴税额", "应补（退）税额", "备注" },
                        wages.Select(g => NnydzWageRow(staff.First(p => p[3] == g.Key), g.OrderBy(w => w[2]).ToList())));
                case "businessIncome/list":
                    // the business income declared for the month, and each investor's share of it, prepaid cumulatively
                    Func<decimal, string> A = v => v.ToString("0.00");
                    List<string[]> periods = Lines("nnydz.jysd").Where(j => j[0] == customer[1] && j[1].StartsWith(month.Substring(0, 4)) && string.CompareOrdinal(j[1], month) <= 0).ToList();
                    string[] jysd = periods.FirstOrDefault(j => j[1] == month);
                    var investors = jysd == null ? new List<object>() : Lines("nnydz.investor").Where(v => v[0] == customer[1]).Select(v =>
                    {
                        decimal[] now = NnydzBusinessTax(jysd, v), before = periods.Count > 1 ? NnydzBusinessTax(periods[periods.Count - 2], v) : new decimal[8];
                        return (object)new
                        {
                            id = customer[1] + "-" + month.Replace("-", "") + "-" + v[1], sbzt = jysd[5], kkzt = jysd[6], jysdJmxzs = new object[0],
                            wageStatisticsDto = new { idNumber = v[1], month = month.Replace("-", ""), fpbl = v[2], endowmentInsurance = A(now[0]), medicalInsurance = A(now[1]), workInsurance = A(now[2]), housingFund = A(now[3]), jcfy = A(now[4]), taxableIncome = A(now[5]), rate = "0", sl = A(now[6]), quickCalculation = A(Brackets(now[5], true)[2]), taxableAmount = A(now[7]), taxSavings = "0.00", taxPrepaid = A(before[7]), taxDue = A(now[7] - before[7]), donationDeducted = "0.00", otherMoney = "0.00" }
                        };
                    }).ToList();
                    int size = int.Parse(f["pageSize"]), page = int.Parse(f["pageNum"]);
                    return NnydzOk(new { taxWageJysd = new { totalIncome = jysd?[2] ?? "0", cost = jysd?[3] ?? "0", totalProfit = A(NnydzAmount(jysd?[2]) - NnydzAmount(jysd?[3])), mbyqndks = jysd?[4] ?? "0" }, wages = new { list = investors.Skip((page - 1) * size).Take(size), total = investors.Count } });
            }
            return null;
        }

        /// <summary>a person's row of the wage export for the last month of ws (the year's wages so far), withheld cumulatively</summary>
        static string[] NnydzWageRow(string[] person, List<string[]> ws)
        {
            decimal[] now = NnydzWithholding(person, ws), before = NnydzWithholding(person, ws.Take(ws.Count - 1).ToList());
            return new[] { person[1], person[2], "居民身份证", person[3] }.Concat(ws.Last().Skip(3).Take(9).Select(v => NnydzAmount(v).ToString("0.00")))
                .Concat(now.Concat(new[] { before[14], now[14] - before[14] }).Select(v => v.ToString("0.00"))).Concat(new[] { "" }).ToArray();
        }

        /// <summary>the export's cumulative columns, 累计收入 to 应纳税额: income, tax-free income, 5000 a month, special
        /// deductions, the six special additional deductions (child education and elderly care held), other deductions,
        /// taxable income, rate, quick deduction, tax</summary>
        static decimal[] NnydzWithholding(string[] person, List<string[]> ws)
        {
            decimal[] t = new decimal[15];
            foreach (string[] w in ws)
            {
                t[0] += NnydzAmount(w[3]);
                t[1] += NnydzAmount(w[4]);
                t[2] += 5000;
                t[3] += NnydzAmount(w[5]) + NnydzAmount(w[6]) + NnydzAmount(w[7]) + NnydzAmount(w[8]);
                t[4] += NnydzAmount(person[10]);
                t[8] += NnydzAmount(person[11]);
                t[10] += NnydzAmount(w[9]) + NnydzAmount(w[10]) + NnydzAmount(w[11]);
            }
            t[11] = Math.Max(0, t[0] - t.Skip(1).Take(10).Sum());
            decimal[] b = Brackets(t[11], false);
            t[12] = b[1];
            t[13] = b[2];
            t[14] = Math.Round(t[11] * b[1] / 100 - b[2], 2);
            return t;
        }

        /// <summary>the year's business income of an investor up to a declared period: social insurance and housing fund (养老, 医疗,
        /// 失业, 公积金), 5000 a month, taxable income (the profit less past losses, shared), tax rate, tax</summary>
        static decimal[] NnydzBusinessTax(string[] jysd, string[] investor)
        {
            int months = int.Parse(jysd[1].Substring(5));
            decimal[] t = new decimal[8];
            for (int i = 0; i < 4; i++) t[i] = NnydzAmount(investor[3 + i]) * months;
            t[4] = 5000 * months;
            t[5] = Math.Max(0, (NnydzAmount(jysd[2]) - NnydzAmount(jysd[3]) - NnydzAmount(jysd[4])) * NnydzAmount(investor[2]) / 100 - t.Take(5).Sum());
            decimal[] b = Brackets(t[5], true);
            t[6] = b[1];
            t[7] = Math.Round(t[5] * b[1] / 100 - b[2], 2);
            return t;
        }

        static decimal NnydzAmount(string v)
        {
            return string.IsNullOrEmpty(v) ? 0 : decimal.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        static Reply NnydzOk(object data)
        {
            return new Reply { Text = JsonConvert.SerializeObject(new { code = 0, msg = "success", data }) };
        }

        static Reply NnydzFail(int code, string msg)
        {
            return new Reply { Text = JsonConvert.SerializeObject(new { code, msg }) };
        }

        /// <summary>an export: a sheet with an optional title row, the head row and the rows, every cell as text</summary>
        static Reply NnydzXls(string title, string[] head, IEnumerable<string[]> rows)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = book.CreateSheet("Sheet1");
            List<string[]> all = (title == null ? new string[0][] : new[] { new[] { title } }).Concat(new[] { head }).Concat(rows).ToList();
            for (int r = 0; r < all.Count; r++)
            {
                NPOI.SS.UserModel.IRow row = sheet.CreateRow(r);
                for (int c = 0; c < all[r].Length; c++) row.CreateCell(c).SetCellValue(all[r][c]);
            }
            using (MemoryStream ms = new MemoryStream())
            {
                book.Write(ms);
                return new Reply { Bytes = ms.ToArray(), ContentType = "application/vnd.ms-excel" };
            }
        }

        /// <summary>the migration platform the results are uploaded to (032 QYHttp at QyUploadUrl): it keeps each file and asks
        /// for the months (isAgain Y) after a company's staff came, and after a month while more months follow</summary>
        Reply Upload(HttpListenerRequest req, string path, byte[] body)
        {
            if (req.HttpMethod == "GET" && path == "/sjqy/files")
            {
                string name = req.QueryString["name"];
                return name == null ? new Reply { Text = JsonConvert.SerializeObject(uploads.Keys) } : uploads.ContainsKey(name) ? new Reply { Text = uploads[name] } : null;
            }
            if (path != "/sjqy/base/v1/upload" && path != "/sjqy/business/v1/upload") return null;
            string text = Encoding.UTF8.GetString(body), boundary = "--" + req.ContentType.Substring(req.ContentType.IndexOf("boundary=") + 9);
            int head = text.IndexOf("filename=\"") + 10, start = text.IndexOf("\r\n\r\n", head) + 4;
            string file = text.Substring(head, text.IndexOf('"', head) - head), json = text.Substring(start, text.IndexOf("\r\n" + boundary, start) - start);
            JObject jo = JObject.Parse(json);
            uploads[file] = json;
            string again = path.Contains("/base/") ? ((string)jo["code"] == "200" && jo["nsrjcxx"] is JArray staff && staff.Count > 0 ? "Y" : "N") : (string)jo["isFinsh"];
            return new Reply { Text = JsonConvert.SerializeObject(new { code = "200", msg = "上传成功", value = new { fileName = file, isAgain = again } }) };
        }
    }
}
