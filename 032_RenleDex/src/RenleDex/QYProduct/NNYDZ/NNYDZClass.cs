/*
 * Implements QYInterface against a remote service whose HTTP calls all go through the static
 * NNYDZHttp helpers. Most steps return a bool and pass either the response payload or an error
 * text through the same out string, and that payload is then handed to the next call. The usual
 * order is Login, then GetCompanyList, then GetStaffList, then the income methods. GetCompanyList
 * and GetStaffList get Excel exports as base64 text and turn them into DataTables with ExcelOpt.
 * GetStaffList stores sbId and customerId on the ref QYXXModel, and the income methods read
 * company.sbId back from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using RenleDex.CommonBase;
using System.Data;
using Newtonsoft.Json.Linq;
using System.Management;
using System.Web;
using System.Security.Cryptography;

namespace RenleDex.QYProduct.NNYDZ
{
    /// <summary>
    /// Each public member implements QYInterface. The static helpers above them do the raw request
    /// sequences, and the public methods map the results into the model classes.
    /// </summary>
    class NNYDZClass : QYInterface
    {
        //登录

        static bool Login(string userName, string password, string captcha, out string outMsg)
        {
            bool flag = false;
            outMsg = "";
            try
            {

                // The three calls run as a chain, and each one starts only if the previous one
                // succeeded. On success outMsg holds that step's payload, which is passed into the
                // next step. The final outMsg is whatever sso_newLogin returns.
                flag = NNYDZHttp.allow_login(userName, password, captcha, out outMsg);
                if (flag)
                {
                    // userName and the allow_login payload go in together, along with the JSONP
                    // callback name that check_login_resfunc expects. The same callback name is
                    // stripped again by hand in GetStaffList.
                    flag = NNYDZHttp.check_login_resfunc(userName, outMsg, out outMsg, "user_lbn_jsonpResponse");
                    if (flag)
                    {
                        flag = NNYDZHttp.sso_newLogin(outMsg, out outMsg);

                    }

                }
                return flag;
            }
            catch (Exception ex)
            {
                // Any exception becomes a false result with a readable message, so callers only
                // ever see bool plus text.
                outMsg = "登录失败：" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 获取企业列表
        /// </summary>
        static bool GetQYList_bak(string companyId, out string outMsg, out DataTable tableExcel)
        {
            // This is the paged variant of GetQYList: it switches company, then pages
            // customer_list_do. It collects rows into a local JArray, which is not copied into
            // tableExcel.
            bool flag = false;
            outMsg = "";
            JArray ja = new JArray();
            tableExcel=new DataTable();
            // These are four unnamed columns. The table is returned with no rows.
            tableExcel.Columns.Add("");
            tableExcel.Columns.Add("");
            tableExcel.Columns.Add("");
            tableExcel.Columns.Add("");
            
            try
            {
                 // The company switch must succeed first. On failure outMsg keeps the message from
                 // company_changeDzCompany.
                 flag = NNYDZHttp.company_changeDzCompany(companyId, out outMsg);
                if(!flag){
                    return false;
                }
                // Pages are fetched 100 at a time until the collected count reaches the server's
                // "total".
                int pageNum = 1;
                int pageSize = 100;
                bool hasMorePages = true;
                do
                {
                    flag = NNYDZHttp.customer_list_do(pageNum, pageSize, out outMsg);
                    if (!flag)
                    {
                        break;
                    }
                    else
                    {
                        JObject jo = JObject.Parse(outMsg);
                        JArray pageList = JArray.Parse(jo["list"].ToString());
                        // Union builds a new array of the collected entries plus this page's
                        // entries. The result is assigned back, so ja grows across pages.
                        ja = new JArray(ja.Union(pageList));
                        pageNum++;
                        // Example: total 250. After page 1, 100 < 250 and the loop goes on. After
                        // page 2, 200 < 250 and it goes on. After page 3, 250 is not > 250, so the
                        // loop stops.
                        hasMorePages = Convert.ToInt32(jo["total"]) > ja.Count;

                    }
                } while (hasMorePages);
             
            }
            catch (Exception ex)
            {
                outMsg = "企业信息获取失败："+ex.Message;
            }
            return flag;
        }
        /// <summary>
        /// Switches the server-side company to companyId, asks for the customer export, and decodes
        /// it as an xls workbook. The result is the company table that GetCompanyList reads by
        /// column header.
        /// </summary>
        static bool GetQYList(string companyId, out string outMsg, out DataTable tableExcel)
        {
            bool flag = false;
            outMsg = "";
            tableExcel = new DataTable();

            try
            {
                // The switch has to come first, because customer_export_do takes no company
                // argument of its own.
                flag = NNYDZHttp.company_changeDzCompany(companyId, out outMsg);
                if (!flag)
                {
                    return false;
                }
                // On success outMsg holds the exported file as base64, which is what
                // ExcelReadBase64 is given next.
                flag = NNYDZHttp.customer_export_do(out outMsg);
                if (!flag)
                {
                    return false;
                }
                // The arguments are sheet/row argument 1 and the tag "qy". If decoding fails, the
                // server payload in outMsg is replaced by a fixed message.
                flag = ExcelOpt.ExcelReadBase64("xls", outMsg, out tableExcel, 1, "qy");
                if (!flag)
                {
                    outMsg = "获取企业信息excel失败";
                    return false;
                }

            }
            catch (Exception ex)
            {
                outMsg = "企业信息获取失败：" + ex.Message;
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// Two-step login used by GetCompanyList after a team's export succeeds. user_getToken puts
        /// a token in outMsg, and swch_ssoYdzLogin consumes it.
        /// </summary>
        static bool GSLogin(out string outMsg)
        {
            bool flag = false;
            outMsg = "";
            try
            {
                flag = NNYDZHttp.user_getToken(out outMsg);
                if (!flag)
                {
                    return false;
                }
                // The token from the previous call is passed in as the first argument, and outMsg
                // is then overwritten with this call's result.
                flag = NNYDZHttp.swch_ssoYdzLogin(outMsg, out outMsg);
                if (!flag)
                {
                    return false;
                }
            }
            catch (Exception ex) {
                // There is no separator between the fixed text and the exception message here,
                // unlike the other catch blocks.
                outMsg = "个税登录失败"+ex.Message;
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// Exports the staff roster for customerId and decodes it with tag "yg" and argument 1.
        /// GetStaffList reads the resulting columns by their Chinese headers.
        /// </summary>
        static bool GetYGXX(string customerId, out string outMsg, out DataTable tableExcel,out JArray jarLb)
        {
            bool flag = false;
            outMsg = "";
            tableExcel = new DataTable();
            jarLb = new JArray();
            try
            {
                
                    
                  // customerId here is the "id" that GetStaffList copied from the matching sbb
                  // record into company.customerId.
                  flag= NNYDZHttp.swch_staff_export(customerId,out outMsg);
                  if(!flag){
                      return false;
                  }
                  // On success tableExcel holds one row per staff member. On a decode failure the
                  // message is replaced by a fixed text.
                  flag=ExcelOpt.ExcelReadBase64("xls",outMsg,out tableExcel, 1, "yg");
                  if (!flag)
                  {
                      outMsg = "获取人员信息失败";
                      return false;
                  }
                
            }
            catch (Exception ex)
            {
                outMsg = ex.Message;
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// 单位缴费信息
        /// </summary>
        static bool GetDKDJ(ref QYXXModel qyxx, DateTime dateTime,string type, out string outMsg, out JArray jar)
        {
            bool flag = false;
            outMsg = "";
            jar= new JArray();
            try
            {
                // The stored sbId is only a starting point. The server maps it plus the month to
                // the sbb id for that period, and that id is used for the paging below.
                string sbbId = qyxx.sbId;

                flag = NNYDZHttp.incometax_getGsNewSbbId(sbbId, dateTime, out outMsg);
                if (flag)
                {
                    JObject jo = JObject.Parse(outMsg);
                    // The new id stays local. qyxx is taken by ref, but its sbId is not changed
                    // here.
                    sbbId = jo["sbbId"].ToString();
                    int pageNum = 1;
                    int pageSize = 100;
                    bool hasMorePages = true;
                    do
                    {
                        // type selects which wage records are listed. GetLaborRemunerationList
                        // passes "2".
                        flag = NNYDZHttp.wage_getWageByMonth(pageNum, pageSize, sbbId, dateTime, type, out outMsg);
                        if (!flag)
                        {
                            break;
                        }
                        else
                        {
                            JObject pageReply = JObject.Parse(outMsg);
                            JArray pageList = JArray.Parse(pageReply["list"].ToString());
                            jar = new JArray(jar.Union(pageList));
                            pageNum++;
                            // Paging stops on an empty page or once the collected count reaches
                            // "total". The empty-page check ends the loop even if the server's
                            // total is larger than what it returns.
                            hasMorePages = pageList.Count > 0 && Convert.ToInt32(pageReply["total"]) > jar.Count;

                        }
                    } while (hasMorePages);
                }
                else
                {
                    // The server's "no data for this tax period" message counts as success, with
                    // jar left empty. Any other failure returns false.
                    if (outMsg == "当前税款所属期没有数据") return true;
                }
            }
            catch (Exception ex)
            {
                outMsg = ex.Message;
            }
            return flag;
        }
        /// <summary>
        /// 正常工资薪金
        /// </summary>
        static bool GetZCGZXJ(ref string sbbId, DateTime dateTime, out string outMsg, out JObject sbResult, out DataTable tableExcel)
        {
            bool flag = false;
            outMsg = "";
            tableExcel = new DataTable();
            sbResult = new JObject();
            try
            {
                // The sbbId is taken by ref. After the lookup it holds the period-specific id, so
                // the caller's variable is updated too.
                flag = NNYDZHttp.swch_incometax_getGsNewSbbId(sbbId, dateTime, out outMsg);
                if (flag)
                {
                    JObject jo = JObject.Parse(outMsg);
                    sbbId = jo["sbbId"].ToString();
                    // gxsslist returns the declaration summaries for the period under "gzssList".
                    flag = NNYDZHttp.swch_incometax_gxsslist(sbbId, dateTime, out outMsg);
                    if (!flag) return false;
                    JObject jo2 = JObject.Parse(outMsg);
                    JArray jar2 = JArray.Parse(jo2["gzssList"].ToString());
                    // Only the entry with gslx "1" is used. If none exists, sbResult is null and
                    // the next line throws, which the catch turns into false.
                    sbResult = jar2.FirstOrDefault(x => x["gslx"].ToString() == "1") as JObject;
                    // Only when sbzt is "2" is the export fetched. Any other state returns true
                    // with an empty tableExcel, so the caller adds no rows for that month.
                    if (sbResult["sbzt"].ToString() != "2") return true;
                    // "30" is a fixed argument of the export call. The payload is again base64
                    // Excel text.
                    flag = NNYDZHttp.swch_incometax_exportZcgzxj(sbbId, dateTime, "30", out outMsg);
                    if (!flag) return false;
                    // Unlike the other exports, this one is read with argument 0 and tag "gzxj".
                    flag = ExcelOpt.ExcelReadBase64("xls", outMsg, out tableExcel, 0, "gzxj");
                    if (!flag)
                    {
                        outMsg = "获取工资薪金失败";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                outMsg = ex.Message;
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// 经营所得
        /// </summary>
        static bool GetJYSD(ref QYXXModel qyxx, DateTime dateTime, string isnb, out string outMsg, out JArray jar)
        {
            bool flag = false;
            outMsg = "";
            jar = new JArray();
            try
            {
                string sbbId = qyxx.sbId;

                // businessIncome_switchMonth maps the stored sbId and month to the period's sbb
                // id, just as the getGsNewSbbId calls do for wages.
                flag = NNYDZHttp.businessIncome_switchMonth(sbbId, dateTime, out outMsg);
                if (!flag)
                {
                    return false;
                }
                JObject jo = JObject.Parse(outMsg);
                sbbId = jo["sbbId"].ToString();
                int pageNum = 1;
                int pageSize = 100;
                bool hasMorePages = true;
                int num = 0;
                do
                {
                    // The arguments are the fixed "2" and isnb; GetOperatingIncomeList passes "1"
                    // for isnb.
                    flag = NNYDZHttp.businessIncome_list(pageNum, pageSize, sbbId, "2", isnb, out outMsg);
                    if (!flag)
                    {
                        break;
                    }
                    else
                    {
                        JObject pageReply = JObject.Parse(outMsg);
                        // The whole page reply is stored, not just its list. The caller needs the
                        // page-level "taxWageJysd" block as well as "wages.list".
                        jar.Add(pageReply);
                        JArray pageList = JArray.Parse(pageReply["wages"]["list"].ToString());
                        num += pageList.Count;
                        pageNum++;
                        // num counts wage rows across pages, because jar holds page objects and
                        // its Count would be the page count. Example: total 150 gives 100 rows
                        // after page 1 and 150 after page 2, so the loop stops.
                        hasMorePages = pageList.Count > 0 && Convert.ToInt32(pageReply["wages"]["total"]) > num;

                    }
                } while (hasMorePages);
            }
            catch (Exception ex)
            {
                outMsg = ex.Message;
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// Replaces the middle of s with '*', keeping start characters in front and end characters
        /// at the back. Example: an 11-character phone number with start 3 and end 4 keeps 3 + 4
        /// characters and puts 4 stars between them. If s has no more than start + end characters,
        /// it is returned unchanged.
        /// </summary>
        private static String mgxx(String s, int start, int end)
        {
            if ((s.Length - start - end) > 0)
            {
                String temp = new string('*', s.Length - start - end);
                return s.Substring(0, start) + temp + s.Substring(s.Length - end, end);

            }
            else return s;
        }
        /// <summary>
        /// Always true, so callers should request a captcha with GetCaptcha before calling Login.
        /// </summary>
        public bool IsNeedCaptcha
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// allow_createVCode supplies the captcha in the out string, in whatever form NNYDZHttp
        /// returns it.
        /// </summary>
        public bool GetCaptcha(out string captcha)
        {
            return NNYDZHttp.allow_createVCode(out captcha);
        }


        /// <summary>
        /// Wraps the static Login. bz1 is not used.
        /// </summary>
        public bool Login(out string errMsg, string userName, string password, string captcha = "", string[] bz1 = null)
        {
            errMsg = "";
            try
            {
                bool flag = Login(userName, password, captcha, out errMsg);
                if (!flag)
                {
                    // Only the exact captcha-error text is converted. It becomes the numeric
                    // ReturnCode.提示验证码 as a string, so the caller can tell a captcha retry apart
                    // from other failures. Other messages are passed through as is.
                    if (errMsg == "验证码错误")
                    {
                        errMsg = ((int)ReturnCode.提示验证码).ToString();

                    }
                }
                return flag;
            }
            catch (Exception ex)
            {
                errMsg = "登录失败：" + ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Lists every team, exports each team's customer list, and builds one QYXXModel per row
        /// that has a credit code. Each model records the team's companyId as jcfwCompanyId.
        /// </summary>
        public bool GetCompanyList(out string errMsg, out List<QYXXModel> company)
        {
            errMsg = "";
            company = new List<QYXXModel>();
            bool flag = false;
            try
            {
                
                DataTable tableExcel;
                // On success errMsg holds the team JSON array, which is parsed on the next line.
                // The out parameter doubles as the payload carrier.
                flag = NNYDZHttp.company_listTeam(out errMsg,0);
                if (!flag) return false;
                JArray teamJar=JArray.Parse(errMsg);
                foreach (JToken teamjt in teamJar)
                {
                    string teamId = teamjt["companyId"].ToString();
                    tableExcel=new DataTable();
                    flag = GetQYList(teamId, out errMsg, out tableExcel);
                    if (flag)
                    {
                        // The personal-tax login is repeated after each team's export. Its failure
                        // aborts the whole call with false, and company keeps the entries already
                        // added.
                        flag = GSLogin(out errMsg);
                        if (!flag)
                        {
                            return false;
                        }
                        foreach (DataRow dr in tableExcel.Rows)
                        {
                            // Rows with an empty unified social credit code column are skipped.
                            // The customer code column goes into jcfwQyId, which GetStaffList
                            // later uses to choose among several sbb records.
                            if (!string.IsNullOrEmpty(dr["统一社会信用代码"].ToString()))
                            {
                                company.Add(new QYXXModel() { qysh = dr["统一社会信用代码"].ToString(), qyName = dr["客户名称"].ToString(), jcfwQyId = dr["客户编码"].ToString(), jcfwCompanyId = teamId });
                            }
                            
                        }
                    }
                    else
                    {
                        // The first team whose export fails ends the loop. flag stays false, so
                        // the method returns false along with the companies from earlier teams.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = "获取企业列表失败：" + ex.Message;
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Finds the company's sbb record, opens the linked session through a five-call chain, and
        /// exports the staff roster. It maps each row into an RYXXModel. As a side effect it sets
        /// company.sbId and company.customerId, which the income methods rely on.
        /// </summary>
        public bool GetStaffList(ref QYXXModel company, out string errMsg, out List<RYXXModel> staffList)
        {
            bool flag = false;
            errMsg = "";
            staffList = new List<RYXXModel>();
            try
            {
                string sbbId = "";
                //根据企业名称查询申报记录
                DateTime dateTime=DateTime.Now;
                // The month is moved back to the first month of its quarter, the day is set to 1,
                // and then one day is subtracted. Example: on the 20th of month 5, (5 - 1) % 3 = 1
                // goes back to month 4. Day 1 of month 4, minus one day, gives the last day of
                // month 3.
                dateTime=dateTime.AddMonths(0 - (DateTime.Now.Month - 1) % 3);
                dateTime=dateTime.AddDays(1 - DateTime.Now.Day);
                DateTime dateTime1 = dateTime.AddDays(-1);
                // The company name is URL-encoded because sbb_queryAll takes it as a query value.
                flag = NNYDZHttp.sbb_queryAll(dateTime1, HttpUtility.UrlEncode(company.qyName), out errMsg);
                if (!flag)
                {
                    return false;
                }
                JArray sbbJar = JArray.Parse(errMsg);
                // No record means no personal-tax data, and the method fails.
                if (sbbJar.Count == 0)
                {
                    errMsg = "企业不存在个税信息";
                    return false;
                }
                // A single match is taken as is, without checking customerCode.
                if (sbbJar.Count == 1)
                {
                    sbbId = sbbJar[0]["sbbId"].ToString();
                    company.sbId = sbbId;
                    company.customerId = sbbJar[0]["id"].ToString();
                }
                else
                {
                    string customerCode = company.jcfwQyId;
                    // With several records, one must have a customerCode equal to jcfwQyId from
                    // GetCompanyList. If none does, the method fails with the multiple-companies
                    // message.
                    JToken jt = sbbJar.FirstOrDefault(x => x["customerCode"].ToString() == customerCode);
                    if (jt == null)
                    {
                        errMsg = "存在多企业";
                        return false;
                    }
                    flag = false;
                    foreach (JObject jo in sbbJar)
                    {
                        if (jo["customerCode"].ToString() == company.jcfwQyId)
                        {
                            sbbId = jo["sbbId"].ToString();
                            company.sbId = sbbId;
                            company.customerId = jo["id"].ToString();
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        errMsg = "列表中未查询到企业的个税信息";
                        return false;
                    }
                   
                }
                string urlDo;
                JObject jo1;
                string companyId, userId, customerId;
                JObject jo2;
                string token;
                try
                {
                    // On success errMsg holds a URL, which is saved as urlDo and requested later,
                    // after the token call.
                    flag = NNYDZHttp.getGxfwInfo(sbbId, out errMsg);
                    if (!flag)
                    {
                        return false;
                    }
                    // The order is fixed: the URL, then getGsToken, then a request to that URL.
                    // The JSON it returns supplies the companyId, userId and customerId used by
                    // login_do.
                    urlDo = errMsg;
                    flag = NNYDZHttp.getGsToken(sbbId, out errMsg);
                    if (!flag)
                    {
                        return false;
                    }
                    flag = NNYDZHttp.get_do(urlDo, out errMsg);
                    if (!flag)
                    {
                        return false;
                    }
                    jo1 = JObject.Parse(errMsg);
                    companyId = jo1["companyId"].ToString();
                    userId = jo1["userId"].ToString();
                    customerId = jo1["customerId"].ToString();
                    flag = NNYDZHttp.check_login(out errMsg);
                    if (!flag)
                    {
                        return false;
                    }
                    // check_login returns JSONP. Removing the callback prefix and the trailing ')'
                    // leaves plain JSON, for example user_lbn_jsonpResponse({...}) becomes {...},
                    // and data.token is then read from it.
                    errMsg = errMsg.Replace("user_lbn_jsonpResponse(", "").TrimEnd(')');
                    jo2 = JObject.Parse(errMsg);
                    token = jo2["data"]["token"].ToString();
                    // login_do gets the token together with the three ids from the urlDo response.
                    // The staff export below is called only after it succeeds.
                    flag = NNYDZHttp.login_do(token, companyId, userId, customerId, out errMsg);
                    if (!flag)
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // This inner catch returns the full exception text, including the stack trace,
                    // not just Message.
                    errMsg = ex.ToString();
                    return false;
                }
                DataTable tablExcel;
                JArray jarLb=new JArray();
                // The customerId comes from the chosen sbb record, not from the urlDo response.
                flag = GetYGXX(company.customerId, out errMsg, out tablExcel, out jarLb);
                if (!flag)
                {
                    return false;
                }
                foreach (DataRow dr in tablExcel.Rows)
                {
                    string rzsgcylx=dr["*任职受雇从业类型"].ToString();
                    // Known employment-type labels become the codes 10, 21, 22, 23 or 29. Any
                    // other text is passed on unchanged.
                    switch(rzsgcylx){
                        case "雇员":
                            rzsgcylx="10";
                            break;
                        case "保险营销员":
                            rzsgcylx="21";
                            break;
                        case "证券经纪人":
                            rzsgcylx="22";
                            break;
                        case "实习学生（全日制学历教育）":
                            rzsgcylx="23";
                            break;
                        case "其他":
                            rzsgcylx="29";
                            break;
                    }
                    // The row matches a list entry only when name, masked ID (4 + 4 kept) and
                    // masked phone (3 + 4 kept) all match, with the masking done by mgxx. If there
                    // is no match, bszt and sfyzzt stay empty.
                    JToken jt= jarLb.FirstOrDefault(x => dr["*姓名"].ToString() == x["name"].ToString() && x["paperNumber"].ToString() == mgxx(dr["*证件号码"].ToString(), 4, 4) && x["phoneNumber"].ToString() == mgxx(dr["手机号码"].ToString(), 3, 4));
                    string bszt="";
                    string sfyzzt="";
                    if(jt!=null)
                    {
                        bszt=jt["syncStatus"].ToString();
                        sfyzzt=jt["authenticationState"].ToString();
                    }
                    // The codes are set as follows. zjlx is "201" only for the resident ID card
                    // label and empty otherwise. xb is "1" for 男 and "2" for anything else. ryzt
                    // is "1" only for 在职. rylx is "1" when the birth country is 中国 or blank. The
                    // date columns have '/' replaced with '-'.
                    staffList.Add(new RYXXModel() { gh = dr["工号"].ToString(), xm = dr["*姓名"].ToString(), zjlx = dr["*证件类型"].ToString() == "居民身份证" ? "201" : "", zjhm = dr["*证件号码"].ToString(), sjhm = dr["手机号码"].ToString(), rzsgcyrq = dr["*任职受雇从业日期"].ToString().Replace("/", "-"), lzrq = dr["离职日期"].ToString().Replace("/", "-"), xb = dr["*性别"].ToString() == "男" ? "1" : "2", csrq = dr["*出生日期"].ToString().Replace("/", "-"), ryzt = dr["人员状态"].ToString() == "在职" ? "1" : "0", rzsgcylx = rzsgcylx, bszt = bszt, sfyzzt = sfyzzt, xl = dr["学历"].ToString(), gj = dr["*国籍(地区)"].ToString(), rylx = (dr["出生国家(地区)"].ToString() == "中国" || string.IsNullOrEmpty(dr["出生国家(地区)"].ToString())) ? "1" : "2", sfkccjcfy = dr["是否扣除减除费用"].ToString() == "是" ? "1" : "0", sftzz = dr["是否股东、投资者"].ToString() == "是" ? "1" : "0" });

                }

            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// 获取正常工资薪金
        /// </summary>
        public bool GetComprehensiveIncomeList(ref QYXXModel company, DateTime date, out string errMsg, out List<ZHSDModel> comprehensiveIncome)
        {
            bool flag = false;
            errMsg = "";
            comprehensiveIncome = new List<ZHSDModel>();
            try
            {
                // The id starts from company.sbId set by GetStaffList. GetZCGZXJ replaces it with
                // the period id in this local variable only.
                string sbbId = company.sbId;
                JObject sbResult;
                DataTable tableExcel;
               
                flag = GetZCGZXJ(ref sbbId, date, out errMsg, out sbResult, out tableExcel);
                if (flag)
                {
                    foreach (DataRow dr in tableExcel.Rows)
                    {
                        // The status comes from the single summary entry, so every row of the
                        // month carries the same sbzt and jkzt. Unlisted codes pass through
                        // unchanged. Rows exist only when sbzt was "2", which has no case here, so
                        // "2" passes through as is.
                        string sbzt = sbResult["sbzt"].ToString();
                        switch (sbzt)
                        {
                            case "11":
                                sbzt = "0";
                                break;
                            case "12":
                                sbzt = "0";
                                break;
                            case "1":
                                sbzt = "3";
                                break;
                            case "10":
                                sbzt = "3";
                                break;
                            case "3":
                                sbzt = "1";
                                break;
                            case "8":
                                sbzt = "1";
                                break;

                        }
                        // kkzt codes are mapped as 0, 4 and 5 to "0", 1 to "1", 3 to "2" and 2 to
                        // "3". Other values are kept.
                        string jkzt = sbResult["kkzt"].ToString();
                        switch (jkzt)
                        {
                            case "0":
                                jkzt = "0";
                                break;
                            case "4":
                                jkzt = "0";
                                break;
                            case "5":
                                jkzt = "0";
                                break;
                            case "1":
                                jkzt = "1";
                                break;
                            case "3":
                                jkzt = "2";
                                break;
                            case "2":
                                jkzt = "3";
                                break;

                        }
                            // Per-person figures come from the export row by Chinese header.
                            // Period fields come from the summary, with ssqq and ssqz both set to
                            // skssq. sbyf is the first 7 characters of declareTime, in the yyyy-MM
                            // shape, and a shorter value would throw into the catch.
                            comprehensiveIncome.Add(new ZHSDModel()
                            {
                                sbxm="0101",
                                srxSr = dr["本期收入"].ToString(),
                                srxMs = dr["免税收入"].ToString(),
                                zxkcJbyalbx = dr["基本养老保险费"].ToString(),
                                zxkcJbyilbx = dr["基本医疗保险费"].ToString(),
                                zxkcSybx = dr["失业保险费"].ToString(),
                                zxkcZfgjj = dr["住房公积金"].ToString(),
                                qtkcNj = dr["企业(职业)年金"].ToString(),
                                qtkcSyjkbx = dr["商业健康保险"].ToString(),
                                qtkcSyylbx = "0",
                                qtkcQt = dr["其他"].ToString(),
                                bz = dr["备注"].ToString(),
                                jcfy = "",
                                skjsSlykl = dr["税率（%）"].ToString(),
                                skjsSskcs = dr["速算扣除数"].ToString(),
                                ljsre = dr["累计收入"].ToString(),
                                ljzxkc = dr["累计专项扣除"].ToString(),
                                ljqtkc = dr["累计其他扣除"].ToString(),
                                skjsJmse = "0",
                                ljjcfy = dr["累计减除费用"].ToString(),
                                skjsYnssde = dr["应纳税所得额"].ToString(),
                                skjsYnse = dr["应纳税额"].ToString(),
                                ljzxfjZnjy = dr["子女教育"].ToString(),
                                ljzxfjJxjy = dr["继续教育"].ToString(),
                                ljzxfjZfzj = dr["住房租金"].ToString(),
                                ljzxfjZfdklx = dr["住房贷款利息"].ToString(),
                                ljzxfjSylr = dr["赡养老人"].ToString(),
                                ljzxfjYyezh = dr["3岁以下婴幼儿照护"].ToString(),
                                skjsYjne = dr["已缴税额"].ToString(),
                                skjsYbtse = dr["应补（退）税额"].ToString(),
                                zykcdjee="0",
                                ssqq=sbResult["skssq"].ToString(),
                                ssqz=sbResult["skssq"].ToString(),
                                zjhm = dr["证件号码"].ToString(),
                                sbyf = sbResult["declareTime"].ToString().Substring(0,7),
                                sbrs = sbResult["peopleNum"].ToString(),//申报人数
                                sblx = null,
                                sbzt = sbzt,
                                sbxh = null,
                                sblsh = null,
                                jkzt = jkzt
                            });

                    }
                }

            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            // The month, the result and, on failure, the error text are written to the log.
            LogHelper.Log(date.ToString("yyyyMM") + " 工资薪金获取完成 " + flag.ToString() + "  " + (flag ? "" : errMsg));
            return flag;
        }

        public bool GetLaborRemunerationList(ref QYXXModel company, DateTime date, out string errMsg, out List<LWBCModel> laborRemuneration)
        {
            bool flag = false;
            errMsg = "";
            laborRemuneration = new List<LWBCModel>();
            try
            {
                string sbbId = company.sbId;
                JArray ja = new JArray();
                // "2" selects the wage type passed to wage_getWageByMonth. All pages are collected
                // into ja by GetDKDJ.
                flag = GetDKDJ(ref company, date,"2",out errMsg, out ja);
                if (flag)
                {
                    foreach (JToken jt in ja)
                    {


                    }
                }

            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            LogHelper.Log(date.ToString("yyyyMM") + " 工资薪金获取完成 " + flag.ToString() + "  " + (flag ? "" : errMsg));
            return flag;
        }

        public bool GetOperatingIncomeList(ref QYXXModel company, DateTime date, out string errMsg, out List<JYSDModel> operatingIncome, out List<JYSDJMXZModel> ExemptionNature)
        {
            bool flag = false;
            errMsg = "";
            operatingIncome = new List<JYSDModel>();
            ExemptionNature = new List<JYSDJMXZModel>();

            try
            {
                JArray ja = new JArray();
                // "1" is passed as isnb. ja then holds one page reply per fetched page.
                flag = GetJYSD(ref company, date, "1", out errMsg, out ja);
                if (flag)
                {
                    foreach (JToken jt1 in ja)
                    {
                        // Pages without a wages.list are skipped and do not fail the call.
                        if (jt1["wages"] == null || jt1["wages"]["list"] == null)
                            continue;
                        JArray ja1 = (JArray)jt1["wages"]["list"];
                        foreach (JToken jt in ja1)
                        {
                            // The sbzt codes 1 and 10 map to "3", and 3 and 8 map to "1". Any
                            // other code is kept unchanged. Unlike the wage method, 11 and 12 are
                            // not remapped here.
                            string sbzt = jt["sbzt"].ToString();
                            switch (sbzt)
                            {
                                case "1":
                                    {
                                        //待申报
                                        sbzt = "3";
                                        break;
                                    }
                                case "10":
                                    {
                                        //待补税
                                        sbzt = "3";
                                        break;
                                    }
                                case "3":
                                    {
                                        //退回
                                        sbzt = "1";
                                        break;
                                    }
                                case "8":
                                    {
                                        //扣款失败
                                        sbzt = "1";
                                        break;
                                    }
                            }
                            // The kkzt codes 0, 4, 6 and 9 map to "0", 1 to "1", 3 to "2" and 2 to
                            // "3". Other values are kept.
                            string jkzt = jt["kkzt"].ToString();
                            switch (jkzt)
                            {
                                case "0":
                                    {
                                        //未扣款
                                        jkzt = "0";
                                        break;
                                    }
                                case "4":
                                    {
                                        //预扣失败
                                        jkzt = "0";
                                        break;
                                    }
                                case "6":
                                    {
                                        //再次扣款
                                        jkzt = "0";
                                        break;
                                    }
                                case "9":
                                    {
                                        //扣款中
                                        jkzt = "0";
                                        break;
                                    }
                                case "1":
                                    {
                                        //已扣款，扣款成功(缴款成功)
                                        jkzt = "1";
                                        break;
                                    }
                                case "3":
                                    {
                                        //允许重征
                                        jkzt = "2";
                                        break;
                                    }
                                case "2":
                                    {
                                        //需调库成功
                                        jkzt = "3";
                                        break;
                                    }
                            }

                            JToken ssListDto = jt["wageStatisticsDto"];
                            // The four totals come from the page-level taxWageJysd, so every wage
                            // on the same page repeats them. The other figures come from each
                            // wage's wageStatisticsDto. Its "month" in yyyyMM form is rewritten as
                            // yyyy-MM, and a different format makes ParseExact throw into the
                            // catch.
                            operatingIncome.Add(new JYSDModel()
                            {
                                srze = jt1["taxWageJysd"]["totalIncome"].ToString(),
                                cbfyje = jt1["taxWageJysd"]["cost"].ToString(),
                                lrze = jt1["taxWageJysd"]["totalProfit"].ToString(),
                                mbyqndksje = jt1["taxWageJysd"]["mbyqndks"].ToString(),
                                zxkcjbylbxf1 = ssListDto["endowmentInsurance"].ToString(),
                                zxkcjbylbxf = ssListDto["medicalInsurance"].ToString(),
                                zxkcSybx = ssListDto["workInsurance"].ToString(),
                                zxkcZfgjj = ssListDto["housingFund"].ToString(),
                                zykcdgrjzzc = ssListDto["donationDeducted"].ToString(),
                                zjhm = ssListDto["idNumber"].ToString(),
                                yfqddqtkcqt = ssListDto["otherMoney"].ToString(),
                                hhqyhhrfpbl = ssListDto["fpbl"].ToString(),
                                tzzjcfy = ssListDto["jcfy"].ToString(),
                                hxzgyjse = ssListDto["taxPrepaid"].ToString(),
                                ynssde = ssListDto["taxableIncome"].ToString(),
                                yssdl = ssListDto["rate"].ToString(),
                                sskcs = ssListDto["quickCalculation"].ToString(),
                                ybtse = ssListDto["taxDue"].ToString(),
                                ynse = ssListDto["taxableAmount"].ToString(),
                                jmse = ssListDto["taxSavings"].ToString(),
                                sl1 = ssListDto["sl"].ToString(),
                                sbyf = DateTime.ParseExact(ssListDto["month"].ToString(), "yyyyMM", null).ToString("yyyy-MM"),
                                sbzt = sbzt,
                                sbxh = "",
                                sblsh = "",
                                wageId = jt["id"].ToString(),
                                jkzt = jkzt

                            });

                            // Exemption rows are linked to their JYSDModel through wageId. If a
                            // wage has no jysdJmxzs array, the loop throws and the catch ends the
                            // call, keeping the rows already added.
                            JArray jarJmxz = (JArray)jt["jysdJmxzs"];
                            foreach (JToken tok in jarJmxz)
                            {
                                ExemptionNature.Add(new JYSDJMXZModel()
                                {
                                    jmse = tok["jmse"].ToString(),//减免税额
                                    jmsxmc = tok["jmsx"].ToString(),//如有“减免税额”信息，则此项必填；减免性质名称
                                    jmsxDm = tok["jmsxCode"].ToString(),//如有“减免税额”信息，则此项必填；减免事项代码
                                    jmxzmc = tok["jmxzmc"].ToString(),//如有“减免税额”信息，则此项必填；减免性质名称"
                                    wageId = tok["wageId"].ToString()
                                });
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            // This logs the same line as the other income methods, with the month, the flag and,
            // on failure, errMsg.
            LogHelper.Log(date.ToString("yyyyMM") + " 工资薪金获取完成 " + flag.ToString() + "  " + (flag ? "" : errMsg));
            return flag;
        }
    }
}
