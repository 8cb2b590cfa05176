/*
 * The stand-in's yqdz and yqzs platforms (see Platform.cs), as 035 YQDZInterface and LoginHttp speak
 * to them: yqdz under /yqdz, yqzs's login centre under /uc and its site under /yqcs. Accounts,
 * companies, staff, salaries and business incomes are payroll.txt's yqdz.* and yqzs.* lines; the
 * declarations are computed from them (a month with salary lines is a declared month, its tax by the
 * monthly rates).
 * Login (/yqdz/api/login/doLogin, /uc/v1/oauth2.0/doLogin: a form of username, password as lowercase
 * MD5 hex and captcha id): an unknown account or a wrong password answers success false with
 * messageCode and message; after three wrong passwords in a row the account needs a captcha
 * (verCode.error.over.count): an image (base64 PNG text) of a new code under the client's id at
 * authImageServlet, the code checked at checkVerCode, good for one login. A right login answers a
 * one-time code that the callback (/yqdz/api/login/callback, /yqcs/stpweb/login/callback) turns,
 * with 302, into the SESSION (and xsrf-token) cookie.
 * In a session: yqdz's group and its companies with the period's declarations, yqzs's companies;
 * the customer login into one of the account's companies, then that company's staff, declarations
 * (by period range, statistics, a month, its income lines) and business-income records. These
 * replies carry head {code, msg} (00000000: success) and body.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace PayrollPlatform
{
    public partial class Platform
    {
        /// <summary>a login session: its platform, account, the account's xsrf token and the company logged into</summary>
        class PayrollSession { public string Product, Account, Xsrf, Customer; }

        readonly Dictionary<string, PayrollSession> payrollSessions = new Dictionary<string, PayrollSession>();
        /// <summary>one-time login codes: product|account</summary>
        readonly Dictionary<string, string> loginCodes = new Dictionary<string, string>();
        /// <summary>the code of each captcha image by its id, and the ids whose code was typed right</summary>
        readonly Dictionary<string, string> captchas = new Dictionary<string, string>();
        readonly HashSet<string> passedCaptchas = new HashSet<string>();
        /// <summary>wrong passwords in a row by product|account</summary>
        readonly Dictionary<string, int> wrongPasswords = new Dictionary<string, int>();

        /// <summary>the yqdz platform (035 YQDZInterface on Host3w17dz)</summary>
        Reply Yqdz(HttpListenerRequest req, string path, byte[] body)
        {
            switch (path)
            {
                case "/api/login/doLogin": return PayrollLogin("yqdz", Form(body));
                case "/api/login/callback": return Callback("yqdz", req.QueryString["code"]);
                case "/api/authImageServlet": return Captcha(req.QueryString["id"]);
                case "/api/checkVerCode": return CheckCaptcha(Form(body));
            }
            return Iit("yqdz", req, path, body);
        }

        /// <summary>the yqzs platform: its login centre (uc) and its site (yqcs), 035 LoginHttp and YQDZInterface</summary>
        Reply Yqzs(HttpListenerRequest req, string host, string path, byte[] body)
        {
            if (host == "uc")
                switch (path)
                {
                    case "/v1/oauth2.0/doLogin": return PayrollLogin("yqzs", Form(body));
                    case "/authImageServlet": return Captcha(req.QueryString["id"]);
                    case "/web/checkVerCode": return CheckCaptcha(Form(body));
                    default: return null;
                }
            if (path == "/stpweb/login/callback") return Callback("yqzs", req.QueryString["code"]);
            return Iit("yqzs", req, path, body);
        }

        static NameValueCollection Form(byte[] body)
        {
            return HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
        }

        static Reply Json(JToken j)
        {
            return new Reply { Text = j.ToString(Formatting.None) };
        }

        static Reply Head(string code, string msg, JToken body = null)
        {
            JObject j = new JObject { { "head", new JObject { { "code", code }, { "msg", msg } } } };
            if (body != null) j["body"] = body;
            return Json(j);
        }

        static Reply Ok(JToken body)
        {
            return Head("00000000", "成功", body);
        }

        static string Md5(string s)
        {
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
        }

        Reply PayrollLogin(string product, NameValueCollection form)
        {
            JObject reply = new JObject { { "success", false }, { "time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } };
            string[] account = Lines(product + ".account").FirstOrDefault(a => a[0] == form["username"]);
            string key = product + "|" + form["username"];
            wrongPasswords.TryGetValue(key, out int wrong);
            if (account == null)
            {
                reply["messageCode"] = "account.not.exist";
                reply["message"] = "账号不存在";
            }
            else if (wrong >= 3 && !passedCaptchas.Remove(form["id"] ?? ""))
            {
                reply["messageCode"] = "verCode.error.over.count";
                reply["message"] = "密码错误次数过多，请输入验证码";
            }
            else if (Md5(account[1]) != form["password"])
            {
                wrongPasswords[key] = wrong + 1;
                reply["messageCode"] = "password.error";
                reply["message"] = "账号或密码错误";
            }
            else
            {
                wrongPasswords[key] = 0;
                string code = NewId();
                loginCodes[code] = key;
                reply["success"] = true;
                reply["data"] = new JObject { { "code", code } };
                Reply r = Json(reply);
                if (product == "yqzs") r.Headers.Add(new KeyValuePair<string, string>("Set-Cookie", "ucAccountId=" + account[2] + "; Path=/"));
                return r;
            }
            return Json(reply);
        }

        Reply Callback(string product, string code)
        {
            if (code == null || !loginCodes.TryGetValue(code, out string key) || !key.StartsWith(product + "|"))
                return new Reply { Status = 401, Text = new JObject { { "success", false }, { "message", "登录已失效，请重新登录" } }.ToString(Formatting.None) };
            loginCodes.Remove(code);
            string session = NewId();
            PayrollSession s = new PayrollSession { Product = product, Account = key.Substring(product.Length + 1), Xsrf = NewId(16) };
            payrollSessions[session] = s;
            // the body is the trace id the client sends on
            Reply r = new Reply { Status = 302, Text = NewId(16), ContentType = "text/plain" };
            r.Headers.Add(new KeyValuePair<string, string>("Location", "/platform"));
            r.Headers.Add(new KeyValuePair<string, string>("Set-Cookie", "SESSION=" + session + "; Path=/"));
            r.Headers.Add(new KeyValuePair<string, string>("Set-Cookie", "xsrf-token=" + s.Xsrf + "; Path=/"));
            return r;
        }

        Reply Captcha(string id)
        {
            if (string.IsNullOrEmpty(id)) return new Reply { Status = 400, Text = "id" };
            string code = new string(Enumerable.Range(0, 4).Select(i => "23456789ABCDEFGHJKLMNPQRSTUVWXYZ"[random.Next(32)]).ToArray());
            captchas[id] = code;
            return new Reply { Text = Convert.ToBase64String(CaptchaPng(code)), ContentType = "text/plain" };
        }

        Reply CheckCaptcha(NameValueCollection form)
        {
            string id = form["id"] ?? "";
            bool ok = captchas.TryGetValue(id, out string code) && string.Equals(code, form["verCode"], StringComparison.OrdinalIgnoreCase);
            captchas.Remove(id);
            if (ok) passedCaptchas.Add(id);
            return Json(new JObject { { "success", ok }, { "message", ok ? "" : "验证码错误" } });
        }

        /// <summary>the platform's calls in a session</summary>
        Reply Iit(string product, HttpListenerRequest req, string path, byte[] body)
        {
            Cookie cookie = req.Cookies["SESSION"];
            if (cookie == null || !payrollSessions.TryGetValue(cookie.Value, out PayrollSession s) || s.Product != product)
                return Head("ITWLOGIN01", "登录已失效，请重新登录");
            JObject q = body.Length > 0 ? JObject.Parse(Encoding.UTF8.GetString(body)) : new JObject();
            string[] account = Lines(product + ".account").First(a => a[0] == s.Account);
            List<string[]> companies = Lines(product + ".company").Where(c => c[0] == s.Account).ToList();
            string period = (string)q["period"], cid = (string)q["customerId"];
            switch (path)
            {
                case "/stpweb/bind/relation/company/platform":
                    if (req.Headers["xsrf-token"] != s.Xsrf) return Head("ITWXSRF01", "非法请求");
                    return Ok(new JArray(companies.Select(c => new JObject { { "companyId", c[1] }, { "companyName", c[2] }, { "taxNumber", c[3] }, { "areaCode", c[4] } })));
                case "/api/company/group":
                    return Ok(new JObject { { "id", account[2] }, { "locationCode", account[3] }, { "name", account[4] } });
                case "/api/customer/declaration/queryList":
                    if ((string)q["companyId"] != account[2]) return Head("ITWAUTH01", "无权访问该集团");
                    return Ok(Page(companies.Select(c => Customer(product, c, period)), q, "customerList", "total"));
                case "/api/iit/customer/login":
                case "/iitweb/iit/v2/customer/login":
                    if (product == "yqzs" && req.Headers["xsrf-token"] != s.Xsrf) return Head("ITWXSRF01", "非法请求");
                    if (!companies.Any(c => c[1] == cid)) return Ok(new JObject { { "code", "ITWPWD0002" }, { "msg", "该企业不属于当前账号" } });
                    s.Customer = cid;
                    return Ok(new JObject { { "code", "ITWPWD0001" }, { "msg", "登录成功" } });
            }
            if (cid == null || cid != s.Customer) return Head("ITWCUST01", "请先登录该企业");
            string start = (string)q["periodStart"], end = (string)q["periodEnd"];
            Func<string, bool> inRange = p => string.CompareOrdinal(p, start) >= 0 && string.CompareOrdinal(p, end) <= 0;
            List<string[]> salaries = Lines(product + ".salary").Where(l => l[0] == cid).ToList();
            List<string[]> business = Lines(product + ".business").Where(l => l[0] == cid).ToList();
            switch (path)
            {
                case "/api/iit/employee/page":
                    return Ok(Page(Lines(product + ".staff").Where(l => l[0] == cid).Select(Employee), q, "list", "total"));
                case "/api/iit/declaration/queryByPeriodRange":
                    return Ok(new JArray(Months(salaries).Where(inRange).Select(p => Declaration(product, cid, p, true))));
                case "/api/iit/declaration/statistic":
                    return Ok(new JArray(Months(salaries).Where(inRange).Select(p => Declaration(product, cid, p, false))));
                case "/api/iit/declaration/query":
                    return Ok(new JObject { { "declarationDetailList", new JArray(Months(salaries).Where(p => p == period).Select(p => Declaration(product, cid, p, false))) } });
                case "/api/iit/declaration/income/queryList":
                    List<JObject> rows = salaries.Where(l => l[1] == period && l[3] == (string)q["incomeItemCode"]).Select(l => Income(product, l)).ToList();
                    JObject incomes = Page(rows, q, "showList", null);
                    incomes["totalIncome"] = new JObject { { "employee", rows.Count }, { "income", rows.Sum(r => (decimal)r["income"]) }, { "tax", rows.Sum(r => (decimal)r["tax"]) } };
                    return Ok(incomes);
                case "/api/iit/business/declarationRecord":
                    return Ok(new JArray(business.Where(l => inRange(Month(l[2]))).Select(l => new JObject {
                        { "periodStart", l[1] }, { "periodEnd", l[2] }, { "licenseNumber", l[3] }, { "declarationStreamNumber", "JY" + Month(l[2]) + cid } })));
                case "/api/iit/business/queryList":
                    List<JObject> items = business.Where(l => Month(l[2]) == period).Select(BusinessIncome).ToList();
                    JObject list = Page(items, q, "showList", null);
                    list["totalIncome"] = new JObject { { "total", items.Count }, { "tax", items.Sum(r => (decimal)r["tax"]) } };
                    return Ok(list);
            }
            return null;
        }

        /// <summary>the page pageNo (pageSize items) of all under listKey, their count under totalKey</summary>
        static JObject Page(IEnumerable<JObject> all, JObject q, string listKey, string totalKey)
        {
            List<JObject> l = all.ToList();
            int size = (int?)q["pageSize"] ?? 100, page = (int?)q["pageNo"] ?? 1;
            JObject j = new JObject { { listKey, new JArray(l.Skip((page - 1) * size).Take(size)) } };
            if (totalKey != null) j[totalKey] = l.Count;
            return j;
        }

        static string Month(string date)
        {
            return date.Replace("-", "").Substring(0, 6);
        }

        static IEnumerable<string> Months(IEnumerable<string[]> salaries)
        {
            return salaries.Select(l => l[1]).Distinct().OrderBy(p => p, StringComparer.Ordinal);
        }

        /// <summary>a company of the yqdz customer list with its declaration of period</summary>
        JObject Customer(string product, string[] c, string period)
        {
            bool declared = Months(Lines(product + ".salary").Where(l => l[0] == c[1])).Contains(period);
            return new JObject { { "customerId", c[1] }, { "customerName", c[2] }, { "customerNo", c[1] }, { "taxNo", c[3] }, { "areaCode", c[4] },
                { "provincialCode", c[4].Substring(0, 2) + "0000" }, { "isPoi", c[5] }, { "registered", "true" }, { "completed", declared ? "true" : "false" },
                { "declarationMode", "1" }, { "declarationList", declared ? new JArray(Declaration(product, c[1], period, false)) : new JArray() } };
        }

        /// <summary>the normal declaration of a month: its record (numbers and time), or its summary with the income items</summary>
        JObject Declaration(string product, string cid, string period, bool record)
        {
            DateTime declared = DateTime.ParseExact(period + "15", "yyyyMMdd", null).AddMonths(1).AddHours(10);
            JObject d = new JObject { { "period", period }, { "declarationTime", declared.ToString("yyyy-MM-dd HH:mm:ss") },
                { "declarationSerialNumber", period + cid }, { "declarationStreamNumber", "GS" + declared.ToString("yyyyMMdd") + cid } };
            if (record)
            {
                d["declarationTypeCode"] = "1";
                return d;
            }
            List<JObject> rows = Lines(product + ".salary").Where(l => l[0] == cid && l[1] == period).Select(l => Income(product, l)).ToList();
            d["declarationShowType"] = "1";
            d["declarationKind"] = "正常申报";
            d["declarationState"] = "申报成功";
            d["taxCount"] = rows.Select(r => (string)r["employeeNumber"]).Distinct().Count();
            d["income"] = rows.Sum(r => (decimal)r["income"]);
            d["actualTax"] = rows.Sum(r => (decimal)r["tax"]);
            d["refundTax"] = 0;
            d["declarationDetailList"] = new JArray(rows.GroupBy(r => (string)r["incomeItemCode"]).Select(g => new JObject { { "declarationShowType", g.Key },
                { "taxCount", g.Count() }, { "income", g.Sum(r => (decimal)r["income"]) }, { "actualTax", g.Sum(r => (decimal)r["tax"]) } }));
            return d;
        }

        static JObject Employee(string[] l)
        {
            return new JObject { { "employeeNumber", l[1] }, { "name", l[2] }, { "licenseTypeCode", "201" }, { "licenseTypeName", "居民身份证" }, { "licenseNumber", l[3] },
                { "nationalityCode", "156" }, { "nationalityName", "中国" }, { "gender", l[4] }, { "birthday", l[3].Substring(6, 4) + "-" + l[3].Substring(10, 2) + "-" + l[3].Substring(12, 2) },
                { "employedDate", l[5] }, { "phone", l[6] }, { "state", "正常" }, { "employmentType", "雇员" }, { "submissionState", "报送成功" } };
        }

        /// <summary>an income line of a month (salary 0101 by the monthly rates, labour 0401 at 20% of 80%) with its tax</summary>
        JObject Income(string product, string[] l)
        {
            string[] staff = Lines(product + ".staff").FirstOrDefault(s => s[0] == l[0] && s[1] == l[2]) ?? new[] { l[0], l[2], "", "" };
            decimal income = decimal.Parse(l[4]), deduction = decimal.Parse(l[5]), taxable, tax;
            if (l[3] == "0401")
            {
                taxable = Math.Max(0, income <= 4000 ? income - 800 : income * 0.8m);
                tax = taxable * 0.2m;
            }
            else
            {
                taxable = Math.Max(0, income - 5000 - deduction);
                // the monthly brackets are the year's over 12
                decimal[] b = Brackets(taxable * 12, false);
                tax = taxable * b[1] / 100 - b[2] / 12;
            }
            return new JObject { { "employeeNumber", l[2] }, { "name", staff[2] }, { "licenseNumber", staff[3] }, { "incomeItemCode", l[3] }, { "income", income },
                { "specialDeduction", deduction }, { "taxableIncome", taxable }, { "tax", Math.Round(tax, 2) } };
        }

        /// <summary>a business-income line: income less costs, taxed by the business-income brackets</summary>
        static JObject BusinessIncome(string[] l)
        {
            decimal income = decimal.Parse(l[5]), cost = decimal.Parse(l[6]), taxable = Math.Max(0, income - cost);
            decimal[] b = Brackets(taxable, true);
            return new JObject { { "periodStart", Month(l[1]) }, { "periodEnd", Month(l[2]) }, { "licenseNumber", l[3] }, { "name", l[4] }, { "income", income },
                { "cost", cost }, { "taxableIncome", taxable }, { "tax", Math.Round(taxable * b[1] / 100 - b[2], 2) } };
        }
    }
}
