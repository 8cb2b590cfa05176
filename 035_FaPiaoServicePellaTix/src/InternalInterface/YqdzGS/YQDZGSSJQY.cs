/*
 * Serves a JSON command interface for moving client companies' payroll tax data: Invoke reads
 * func, body and productType, hands the nnydz product to another library unchanged, and otherwise
 * routes getQYList and getQYXX to per-product handlers that each return a status code plus
 * response and error text. A getQYList call logs in, fetches the client list and caches it with
 * the account's company id in a static struct, so getQYXX only works after a successful getQYList
 * in the same process. getQYXX checks its input, answers at once, and processes the requested
 * companies on a background task. For each company it packs company info, employees and monthly
 * declarations into nested zip archives in a local folder, uploads them, and then reports every
 * company's outcome in one final upload.
 */
using RenleDex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS
{
    #region 调用方法
    //调用方式为JsonObject
    class YQDZGSSJQY
    {
        static string _url ="";
        static string LogFileName = "YQDZGSSJQY";
        static int TaskCount = 3;
        /// <summary>
        /// Passed as the retry count to every list and detail fetch below.
        /// </summary>
        static int YQDZRetryCount = 2;
        /// <summary>
        /// Working folder for the per-company archives; it is emptied as a whole once a getQYXX
        /// batch finishes while no other batch is running.
        /// </summary>
        static string filePath = System.AppDomain.CurrentDomain.BaseDirectory + "yqdzgeqy\\";
        /// <summary>
        /// Shared by every call and by the background tasks: getQYList writes it, and getQYXX reads
        /// it to check the login and to find clients.
        /// </summary>
        static CustomerStruct customerInfo = default(CustomerStruct);

        /// <summary>
        /// Returns 99 when func or body is missing or func is unknown, and 49000 for an unknown
        /// productType or any exception (errMsg then holds the exception text). Otherwise it
        /// returns the chosen handler's code, such as 10000, 31000, 41000 or 42000.
        /// </summary>
        public static string Invoke(string reqStr, out string respStr, out string errMsg)
        {
            try
            {
                var reqJson = JObject.Parse(reqStr);
                if (reqJson["func"] == null || string.IsNullOrWhiteSpace(reqJson["func"].ToString()) == true)
                {
                    respStr = "";
                    errMsg = "方法名不能为空!";
                    return "99";
                }
                if (reqJson["body"] == null || string.IsNullOrWhiteSpace(reqJson["body"].ToString()) == true)
                {
                    respStr = "";
                    errMsg = "内容不能为空!";
                    return "99";
                }
                string func = reqJson["func"].ToString();
                // Whether body came as a JSON string or as a nested object, its text is parsed
                // here and also passed on as text to the handlers.
                string body = reqJson["body"].ToString();
                var bdobj = JObject.Parse(body);
                string productType = "yqdz";
                // productType falls back to yqdz when it is absent or empty.
                if (bdobj["productType"] != null && !string.IsNullOrEmpty(bdobj["productType"].ToString()))
                {
                    productType = bdobj["productType"].ToString();
                }
                else
                {
                    productType = "yqdz";
                }
                // This product receives the whole reqStr, not just body, and its result skips the
                // log line at the end.
                if (productType == "nnydz")
                {
                    string ret = RenleDex.NORDEREXClass.Invoke(reqStr, out respStr, out errMsg);
                    return ret;
                }
                string outCode;
                switch (func)
                {
                    case "getQYList"://一企电子获取企业列表

                        if (productType == "yqzs") //一企增税
                        {
                            // The list call sets this static host before logging in. getQYXX sets
                            // no host, so later fetches use whichever host the last list call
                            // chose.
                            YQDZInterface.Host3w17dz = "yqcs.17win.com";
                            outCode = GetQyListYQZS2(body, out respStr, out errMsg);
                            break;
                        }
                        else if (productType == "yqdz") //1企电子
                        {
                            YQDZInterface.Host3w17dz = "www.17dz.com";
                            outCode = GetQyList(body, out respStr, out errMsg);
                            break;
                        }
                        else if (productType == "yzf")
                        {
                            outCode = PTaxYunZhangFang.YZFAPI.GetQyList(body, out respStr, out errMsg);
                            break;
                        }
                        else
                        {
                            respStr = "";
                            errMsg = "不存在的迁移产品";
                            outCode = "49000";
                            break;
                        }
                    case "getQYXX"://一企电子获取企业
                        if (productType == "yqzs") //一企增税
                        {
                            // yqzs and yqdz share one handler; productType only changes the
                            // customer login and whether the 0401 detail list is fetched.
                            outCode = GetQYXX(body, out respStr, out errMsg, productType);
                            break;
                        }
                        else if (productType == "yzf")
                        {
                            outCode = PTaxYunZhangFang.YZFAPI.GetQYXX(body, out respStr, out errMsg, productType);
                            break;
                        }
                        else if (productType == "yqdz")//一企电子
                        {
                            outCode = GetQYXX(body, out respStr, out errMsg, productType);
                            break;
                        }
                        else
                        {
                            respStr = "";
                            errMsg = "不存在的迁移产品";
                            outCode = "49000";
                            break;
                        }

                    default:
                        respStr = "";
                        errMsg = "不存在的方法名：" + func;
                        outCode = "99";
                        break;
                }
                // Only results from the switch are logged; early 99 returns and exceptions are
                // not.
                CommonBase.LogHelper.Log("NORDEREX","ret=>"+outCode);
                return outCode;
            }
            catch (Exception e)
            {
                respStr = "";
                errMsg = e.ToString();
                return "49000";
            }
        }
        /// <summary>
        /// Needs a non-empty account and pwd; captcha is optional and is passed as empty when
        /// absent. A true result can still come with needCaptcha set, and the caller must check
        /// that before going on.
        /// </summary>
        private static bool YQDZLgoin(string body, out string outMessage,out bool needCaptcha)
        {
            outMessage = "";
            needCaptcha = false;
            var bdobj = JObject.Parse(body);
            if (bdobj["account"] == null || string.IsNullOrEmpty(bdobj["account"].ToString()) ||
                bdobj["pwd"] == null || string.IsNullOrEmpty(bdobj["pwd"].ToString()))
            {
                outMessage = "账号或密码不能为空";
                return false;
            }
            string captchaStr = "";
            if (bdobj["captcha"] != null && !string.IsNullOrEmpty(bdobj["captcha"].ToString()))
            {
                captchaStr = bdobj["captcha"].ToString();
            }
            string account = bdobj["account"].ToString();
            string pwd = bdobj["pwd"].ToString();
            bool flag = YQDZAPI.Login(account, pwd, out outMessage,out needCaptcha, captchaStr);
            return flag;
        }

        private static string GetQyList(string body, out string respStr, out string errMsg)
        {
            var outCode = "";
            respStr = "";
            errMsg = "";
            string outMessage;
            bool needCaptcha;
            var flag = YQDZLgoin(body, out outMessage, out needCaptcha);
            if (flag)
            {
                // The login went through but asked for a captcha, so 31000 goes back with the
                // login message as respStr. The client can then repeat the call with a captcha.
                if (needCaptcha)
                {
                    outCode = "31000";
                    errMsg = "请输入验证码";
                    respStr = outMessage;
                    return outCode;
                }
               
                string companyId;
                string areacode;
                string outVcode;
                flag = YQDZAPI.GetCompanyIdQym(out companyId, out areacode, out outVcode);
                if (flag)
                {
                    JArray customerArr;
                    string outMsg;
                    // Fetches every client's declaration summary under the account; this list
                    // later serves as the lookup table for getQYXX.
                    flag = YQDZAPI.GetAllCustomerDeclarations(companyId, out customerArr, out outMsg, YQDZRetryCount);
                    if (flag)
                    {
                        outCode = "10000";
                        // The response JSON is built by string joining, with customerArr embedded
                        // as its JSON text.
                        respStr = "{\"code\":\"10000\",\"msg\":\"处理成功！\",\"datagram\":{\"customerList\":" + customerArr?.ToString() + "}}";
                        errMsg = "请求成功";
                        // The cache is written only when every step succeeds. A failed list call
                        // leaves the earlier cache in place, so getQYXX keeps working from the
                        // previous list.
                        customerInfo.companyId = companyId;
                        customerInfo.areacode = areacode;
                        customerInfo.customerArr = customerArr;
                    }
                    else
                    {
                        outCode = "41000";
                        errMsg = "企业列表获取失败";
                        return outCode;
                    }

                }
                else
                {
                    outCode = "41000";
                    errMsg = outVcode;
                    return outCode;
                }
            }
            else
            {
                outCode = "41000";
                errMsg = outMessage;
                return outCode;
            }
            return outCode;
        }
        /// <summary>
        /// Returns 10000 as soon as the input checks pass. The real per-company results are not in
        /// respStr; the background task sends them later through UploadResult.
        /// </summary>
        private static string GetQYXX(string body, out string respStr, out string errMsg, string ProductType)
        {
            var outCode = "10000";
            respStr = "{\"code\":\"10000\",\"msg\":\"处理成功！\"}";
            errMsg = "";
            var bdobj = JObject.Parse(body);
            // uuid and qyxx must both be present; uuid tags every later upload and report.
            if (bdobj["uuid"] == null || string.IsNullOrEmpty(bdobj["uuid"].ToString())
                || bdobj["qyxx"] == null || string.IsNullOrEmpty(bdobj["qyxx"].ToString()))
            {
                errMsg = "迁移企业信息为空";
                return "41000";
            }
            // qyrqq and qyrqz must be yyyyMM month strings; ZipStreamSaveFile parses them exactly.
            if (bdobj["qyrqq"] == null || string.IsNullOrEmpty(bdobj["qyrqq"].ToString()) || bdobj["qyrqz"] == null || string.IsNullOrEmpty(bdobj["qyrqz"].ToString()))
            {
                errMsg = "迁移起止时间为空";
                return "41000";
            }
            // Requires an earlier successful getQYList or its yqzs variant.
            if (string.IsNullOrEmpty(customerInfo.companyId))
            {
                errMsg = "未成功获取企业信息，请登录";
                return "41000";
            }
            // This cast throws when qyxx is not an array, and Invoke's catch then turns that into
            // 49000.
            var qyxxArr = (JArray)bdobj["qyxx"];
            var uuid = bdobj["uuid"].ToString();
            var qyrqq = bdobj["qyrqq"].ToString();
            var qyrqz = bdobj["qyrqz"].ToString();

            // The task reads customerInfo while it runs, so a list call made meanwhile changes
            // which clients it sees.
            Task.Factory.StartNew(() =>
            {
                PTaxYunZhangFang.YZFAPI.BeginBatch();
                var successArr = new JArray();
                var failArr = new JArray();
                var failQyArr = new JArray();
                try
                {
                    foreach (var itemqyxx in qyxxArr)
                    {
                        var taxno = itemqyxx["qysh"].ToString();
                        // Each requested qysh is matched against taxNo in the cached list, and the
                        // first match wins.
                        var customer = customerInfo.customerArr.FirstOrDefault(x => x["taxNo"].ToString() == taxno);
                        if (customer == null)
                        {
                            // Tax numbers missing from the list go to failQyArr, kept apart from
                            // companies that were found but failed to export.
                            var obj = new JObject();
                            obj.Add("qysh", taxno);
                            obj.Add("msg", "企业不存在");
                            failQyArr.Add(obj);
                            continue;
                        }
                        string errormsg;
                        // Companies run one after another, each with its own login, archive and
                        // upload.
                        var flag = GetQyxx(customer, uuid, qyrqq, qyrqz, out errormsg, ProductType);
                        if (flag)
                        {
                            var obj = new JObject();
                            obj.Add("qysh", taxno);
                            obj.Add("msg", "成功");
                            successArr.Add(obj);
                        }
                        else
                        {
                            var obj = new JObject();
                            obj.Add("qysh", taxno);
                            obj.Add("msg", errormsg);
                            failArr.Add(obj);
                            continue;
                        }
                    }
                    // Clears the whole working folder, including archives left behind by failed
                    // uploads, when no other batch is running.
                    PTaxYunZhangFang.YZFAPI.ClearFolderIfSoleBatch(filePath);
                    // One report covers all companies. If anything above throws, the catch
                    // sends the report with the outcomes gathered so far.
                    PTaxSvrIntf.UploadResult(uuid, successArr, failArr, failQyArr, out string errormsg1, qyrqq, qyrqz);
                }
                catch (Exception ex)
                {
                    PTaxSvrIntf.UploadResult(uuid, successArr, failArr, failQyArr, out string errormsg2, qyrqq, qyrqz);
                }
                finally
                {
                    PTaxYunZhangFang.YZFAPI.EndBatch();
                }
            });
            return outCode;
        }

        /// <summary>
        /// Builds the company's archive, uploads it under uuid, then deletes the local file.
        /// Through ZipStreamSaveFile, outMsg carries the archive path on success and the error text
        /// on failure. An exception returns false with an empty errorMsg.
        /// </summary>
        static private bool GetQyxx(JToken qyxx, string uuid, string qyrqq, string qyrqz, out string errorMsg, string ProductType)
        {
            errorMsg = "";
            var taxNo = qyxx["taxNo"].ToString();

            try
            {
                var customerId = qyxx["customerId"].ToString();
                var isPoi = qyxx["isPoi"].ToString();
                // isPoi is passed as text and decides whether business-income declarations are
                // collected.
                var flag = ZipStreamSaveFile(customerInfo.companyId, customerId, isPoi, qyrqq, qyrqz, out string outMsg, ProductType);
                if (!flag)
                {
                    errorMsg = outMsg;
                    return false;
                }

                //上传
                flag = PTaxSvrIntf.UploadQyuuid(uuid, outMsg, out errorMsg, ProductType);
                if (!flag)
                {
                    return false;
                }
                // The archive is deleted only after a successful upload; otherwise it stays until
                // the batch clears the folder.
                PTaxSvrIntf.DeleteDirectoryFile(outMsg);
                return flag;

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// startTime and endTime are yyyyMM months, inclusive. The archive holds QYXX.txt,
        /// YGXX.txt, one base64 inner zip per block of up to 60 declared months, and FAILBBXX.txt
        /// when any month fetch failed. It returns true with outMsg set to the archive path, or
        /// false with outMsg set to the error.
        /// </summary>
        public static bool ZipStreamSaveFile(string companyId, string qyid, string isPoi, string startTime, string endTime,  out string outMsg, string ProductType)
        {
            outMsg = "";
            try
            {
                var flag = false;
                var zipStreamArray = new List<NORDEREXZipHelper.NORDEREXZipStreamStruct>();
                var NowTime = DateTime.Now;
                NowTime = NowTime.AddMonths(-1);
                string Period = NowTime.ToString("yyyyMM");
                // Switches the session to this client; the per-client fetches below depend on it.
                flag = YQDZAPI.CustomerLogin(companyId, qyid, out outMsg,ProductType);
                if (!flag)
                    return false;
                // Looked up by customerId in the cached list. A missing entry leaves qyxx null,
                // the next line throws, and the catch below reports it.
                var qyxx = customerInfo.customerArr.FirstOrDefault(x => x["customerId"].ToString() == qyid);
                zipStreamArray.Add(new NORDEREXZipHelper.NORDEREXZipStreamStruct { fileName = "QYXX.txt", content = qyxx.ToString(), IsBase64 = false });
                flag = YQDZAPI.GetAllEmployees(qyid, out JArray Sbres, out outMsg,YQDZRetryCount);
                if (!flag)
                    return false;

                string UploadJYRY = JsonConvert.SerializeObject(Sbres);
                zipStreamArray.Add(new NORDEREXZipHelper.NORDEREXZipStreamStruct { fileName = "YGXX.txt", content = UploadJYRY, IsBase64 = false });

                // ParseExact throws on input that is not yyyyMM, and that becomes this company's
                // error message.
                var timeDic = GetTimeDic(DateTime.ParseExact(startTime, "yyyyMM", CultureInfo.CurrentCulture), DateTime.ParseExact(endTime, "yyyyMM", CultureInfo.CurrentCulture));
                var periodOds = new List<DateTime>();
                var sbSucceededIncome = new JArray();
                var sbSucceededGroupIncome = new JArray();
                
                // Queries cover at most 24 months each. For example, 202301 to 202612 (48 months)
                // gives two calls, 202301–202412 and 202501–202612.
                var timeList = GetTimeList(timeDic, 24);
                if (timeList != null)
                {
                    foreach (var itemq in timeList)
                    {
                        var flagSBCX = YQDZAPI.GetByPeriodRange(itemq.FirstOrDefault().ToString("yyyyMM"), itemq.LastOrDefault().ToString("yyyyMM"), qyid, out JArray ssbxxSearch, out outMsg, YQDZRetryCount);
                        // Any failed range query fails the whole company, with outMsg holding the
                        // API message.
                        if (!flagSBCX)
                            return false;
                        if (ssbxxSearch.Count > 0)
                        {
                            foreach (var itembb in ssbxxSearch)
                            {
                                sbSucceededIncome.Add(itembb);
                            }
                        }
                        // The statistics list can name months that have no record in the salary
                        // list. Those months are added below as objects holding only period, so
                        // they still get a monthly file.
                        var flagSBTJCX = YQDZAPI.queryDeclarationStatistic(itemq.FirstOrDefault().ToString("yyyyMM"), itemq.LastOrDefault().ToString("yyyyMM"), qyid, out JArray grzxjLwbcSbzt, out outMsg, YQDZRetryCount);
                        if (!flagSBTJCX)
                            return false;
                        foreach (var item in grzxjLwbcSbzt)
                        {
                            //合并两个表的数据
                            var logItem = sbSucceededIncome.FirstOrDefault(x => x["period"].ToString() == item["period"].ToString());
                            if (logItem == null)
                            {
                                var newObj = new JObject(); newObj.Add("period", item["period"].ToString()); sbSucceededIncome.Add(newObj);
                            }
                        }
                    }
                    // periodOds takes the month of every salary record and statistics-only month
                    // gathered above.
                    periodOds.AddRange(sbSucceededIncome.Select(x => DateTime.ParseExact(x["period"].ToString(), "yyyyMM", CultureInfo.InvariantCulture)));
                }
                // Business-income declarations are fetched only when isPoi reads true, in any
                // letter case.
                if (isPoi.ToString().ToUpper() == "TRUE")
                {
                    var start = timeDic.FirstOrDefault();
                    //按照年份切割
                    while (!(start.CompareTo(timeDic.LastOrDefault()) > 0))
                    {
                        // end is December of start's year, capped at the range end. For example,
                        // 202305 to 202502 is fetched as 202305–202312, 202401–202412 and
                        // 202501–202502.
                        var end = start.AddMonths(12 - start.Month);
                        if (!(timeDic.LastOrDefault().CompareTo(end) > 0))
                            end = timeDic.LastOrDefault();

                        flag = YQDZAPI.DeclarationRecordDownload(start.ToString("yyyyMM"), end.ToString("yyyyMM"), qyid, out JArray declarationhistory, out outMsg, YQDZRetryCount);
                        if (!flag)
                            return false;
                        if (declarationhistory.Count > 0)
                        {
                            foreach (var itemyear in declarationhistory)
                            {
                                // periodEnd is parsed with Convert.ToDateTime under the current
                                // culture, and only its month is kept.
                                var endInt = Convert.ToDateTime(itemyear["periodEnd"].ToString());
                                var periodOd = DateTime.ParseExact(endInt.ToString("yyyyMM"), "yyyyMM", CultureInfo.InvariantCulture);
                                var declaration = new JObject(); declaration.Add("periodStart", itemyear["periodStart"].ToString()); declaration.Add("periodEnd", itemyear["periodEnd"].ToString());
                                declaration.Add("declarationStreamNumber", itemyear["declarationStreamNumber"].ToString());
                                declaration.Add("licenseNumber", itemyear["licenseNumber"].ToString());
                                // The yyyyMM period key lets the month lookup further down find
                                // this record.
                                declaration.Add("period", Convert.ToDateTime(itemyear["periodEnd"].ToString()).ToString("yyyyMM"));
                                sbSucceededGroupIncome.Add(declaration);
                                // A month is added only if the salary records have not already
                                // listed it.
                                if (!periodOds.Contains(periodOd))
                                {
                                    periodOds.Add(periodOd);
                                }
                            }
                        }
                        start = end.AddMonths(1);
                    }
                }
                // Sorting makes each 60-month block an ascending span, so a block's first and last
                // months can name its zip.
                periodOds = periodOds.OrderBy(x => x).ToList();
                var timeList1 = GetTimeList(periodOds, 60);
                if (timeList1 != null)
                {
                    // Collects per-month fetch failures from all blocks; they are written out as
                    // FAILBBXX.txt.
                    var monthErrors = new JArray();
                    foreach (var itemps in timeList1)
                    {
                        var zipUploadStreamArray = new List<NORDEREXZipHelper.NORDEREXZipStreamStruct>();
                        foreach (var itempss in itemps)
                        {
                            // Period is reset for each month and used for the lookups and error
                            // entries below.
                            Period = itempss.ToString("yyyyMM");
                            //按月上传
                            //当月工资薪金
                            var uploadData = "{}";
                            // Salary details are fetched only for months in the salary list; for
                            // other months gzxj stays {}.
                            if (sbSucceededIncome.FirstOrDefault(x=>x["period"].ToString()== Period)!=null)
                            {
                                flag = YQDZAPI.GetSbjkHj(Period, qyid, out JArray cxSbres, out outMsg,YQDZRetryCount);
                                if (!flag)
                                {
                                    var obj = new JObject();
                                    obj["declarationType"] = "gzxj";
                                    obj["period"] = Period;
                                    obj["errorMsg"] = "工资薪金列表获取失败：" + outMsg;
                                    monthErrors.Add(obj);
                                    // continue skips the whole month, so no yyyyMM.txt is written
                                    // for it, not even its business-income part.
                                    continue;
                                }
                                // Maps detail show-type codes to the keys the detail lists get in
                                // the uploaded JSON.
                                var itemDic = new Dictionary<string, string> { { "0101", "declarationIncomeList" }, { "0401", "declarationIncomeLwbcList" } };
                                //正常申报
                                var itemcx = cxSbres.FirstOrDefault(x => x["declarationShowType"].ToString() == "1");
                                if (itemcx != null)
                                {
                                    var upjson = JObject.FromObject(itemcx);
                                    var itemSBJY = sbSucceededIncome.FirstOrDefault(x => x["period"].ToString() == Period&&x["declarationTypeCode"]?.ToString()=="1");
                                    if (itemSBJY!=null)
                                    {
                                        // Values already in the summary win; the matching record
                                        // only fills gaps, and a missing record field becomes an
                                        // empty string.
                                        if (upjson["declarationTime"] == null)
                                            upjson.Add("declarationTime", itemSBJY["declarationTime"] != null ? itemSBJY["declarationTime"].ToString() : "");
                                        if (upjson["declarationSerialNumber"] == null)
                                            upjson.Add("declarationSerialNumber", itemSBJY["declarationSerialNumber"] != null ? itemSBJY["declarationSerialNumber"].ToString() : "");
                                        if (upjson["declarationStreamNumber"] == null)
                                            upjson.Add("declarationStreamNumber", itemSBJY["declarationStreamNumber"] != null ? itemSBJY["declarationStreamNumber"].ToString() : "");
                                    }

                                    foreach (var itemDetail in itemDic)
                                    {
                                        // The yqzs product never fetches the 0401 list.
                                        if (itemDetail.Key == "0401" && ProductType == "yqzs")
                                        {
                                            continue;
                                        }
                                        if (itemcx["declarationDetailList"].FirstOrDefault(x => x["declarationShowType"].ToString() == itemDetail.Key) != null)
                                        {
                                            // This overwrites cxSbres, but itemcx still refers to
                                            // the summary entry fetched earlier. A failed detail
                                            // fetch is recorded, and the month is still written
                                            // without that list.
                                            flag = YQDZAPI.GetZcgzxj(Period, qyid, out cxSbres, out outMsg,YQDZRetryCount, itemDetail.Key);
                                            if (!flag)
                                            {
                                                var obj = new JObject();
                                                obj["declarationType"] = "gzxj";
                                                obj["period"] = Period;
                                                obj["errorMsg"] = "工资薪金详细信息获取失败：" + outMsg;
                                                monthErrors.Add(obj);
                                            }
                                            else
                                                upjson.Add(itemDetail.Value, cxSbres);
                                        }
                                    }
                                    uploadData = JsonConvert.SerializeObject(upjson);

                                }
                            }
                            //当月生产经营（缴费）
                            var scjyObj = new JArray();
                            var scjyWithformat = new JArray();
                            // sbSucceededGroupIncome is filled only on the isPoi branch, so
                            // otherwise scjy is always an empty array.
                            if (sbSucceededGroupIncome.FirstOrDefault(x => x["period"].ToString() == Period) != null)
                            {
                                flag = YQDZAPI.GetScjysbAb(Period, qyid, out scjyObj, out outMsg,YQDZRetryCount);
                                if (!flag)
                                {
                                    var obj = new JObject();
                                    obj["declarationType"] = "scjy";
                                    obj["period"] = Period;
                                    obj["errorMsg"] = "生产经营获取失败：" + outMsg;
                                    monthErrors.Add(obj);
                                    // Skipping here also drops the salary data already built for
                                    // this month.
                                    continue;
                                }
                                foreach (var itemscjyArr in scjyObj)
                                {
                                    // Records are matched by the months of their start and end
                                    // dates: a stored periodStart of 2024-01-01 loses its dashes
                                    // to become 20240101, and its first six characters 202401 are
                                    // compared with the item's periodStart. Items with no matching
                                    // record are left out.
                                    var logData = sbSucceededGroupIncome.FirstOrDefault(x => x["periodStart"].ToString().Replace("-", "").Substring(0, 6) == itemscjyArr["periodStart"].ToString() &&
                                    x["periodEnd"].ToString().Replace("-", "").Substring(0, 6) == itemscjyArr["periodEnd"].ToString());

                                    if (logData != null)
                                    {
                                        var itemjc = JObject.FromObject(itemscjyArr);
                                        itemjc.Add("periodStartData", logData["periodStart"].ToString());
                                        itemjc.Add("periodEndData", logData["periodEnd"].ToString());
                                        itemjc.Add("declarationStreamNumber", logData["declarationStreamNumber"].ToString());
                                        scjyWithformat.Add(itemjc);
                                    }
                                }
                            }
                            // Built by joining text; uploadData is already serialized JSON, and
                            // scjy is serialized here.
                            var scjyPeriodDetail = "{\"gzxj\":" + uploadData + ",\"scjy\":" + JsonConvert.SerializeObject(scjyWithformat) + "}";


                           
                            zipUploadStreamArray.Add(new NORDEREXZipHelper.NORDEREXZipStreamStruct { fileName = itempss.ToString("yyyyMM") + ".txt", content = scjyPeriodDetail, IsBase64 = false });
                        }
                        var filestr = "";
                        // The inner zip comes back as a string and is stored with IsBase64 set, so
                        // the outer archive decodes it into a nested zip.
                        flag = NORDEREXZipHelper.ZipStream(zipUploadStreamArray, out filestr, "UTF-8");
                        // If the inner zip fails, the loop stops. Later blocks are dropped, but
                        // the outer archive is still written with what was gathered.
                        if (!flag)
                            break;
                        // The name spans the block's first and last month, for example
                        // 202301-202712.zip for a 60-month block.
                        zipStreamArray.Add(new NORDEREXZipHelper.NORDEREXZipStreamStruct { fileName = itemps.FirstOrDefault().ToString("yyyyMM") + "-" + itemps.LastOrDefault().ToString("yyyyMM") + ".zip", content = filestr, IsBase64 = true });

                    }
                    if (monthErrors.Count > 0)
                    {
                        zipStreamArray.Add(new NORDEREXZipHelper.NORDEREXZipStreamStruct { fileName = "FAILBBXX.txt", content = JsonConvert.SerializeObject(monthErrors), IsBase64 = false });
                    }
                }
                if (!Directory.Exists(filePath))
                    Directory.CreateDirectory(filePath);
                // The GUID prefix keeps names unique when the same client is exported again before
                // the folder is cleared.
                var zipfile = filePath + System.Guid.NewGuid().ToString("N") + "_" + qyid + ".zip";
                flag = NORDEREXZipHelper.ZipStream(zipStreamArray, zipfile, out outMsg, "UTF-8");
                if (flag)
                {
                    // On success the path replaces the message, so GetQyxx can upload that file;
                    // on failure outMsg keeps the zip helper's error.
                    outMsg = zipfile;
                }

                return flag;
            }
            catch (Exception ex)
            {
                outMsg = ex.Message;
                return false;
            }
        }

        #region 一企增税
        /// <summary>
        /// 用于获取一企增税企业列表
        /// </summary>
        /// <param name="body"></param>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private static string GetQyListYQZS2(string body, out string respStr, out string errMsg)
        {
            // Follows the same captcha and login-failure paths as GetQyList, but fetches the
            // client list through the yqzs login.
            var outCode = "";
            respStr = "";
            errMsg = "";
            string outMessage;
            bool needCaptcha;
            //body为外部输入的
            var flag = YQZSLgoin(body, out outMessage, out needCaptcha);
            if (flag)
            {
                if (needCaptcha)
                {
                    outCode = "31000";
                    errMsg = "请输入验证码";
                    respStr = outMessage;
                    return outCode;
                }

               // This one call returns both the client list and the company id. areacode is not
               // refreshed and keeps any earlier value, and a failure returns 42000 with this
               // call's own error text.
               flag = YQDZAPI.YQZSGetCompany(out JArray customerArr, out string company, out errMsg);
                CommonBase.LogHelper.Log("NORDEREX", "YQZSGetCompany=>" + flag.ToString() + customerArr?.ToString());
                if (flag)
                {
                    outCode = "10000";
                    respStr = "{\"code\":\"10000\",\"msg\":\"处理成功！\",\"datagram\":{\"customerList\":" + customerArr?.ToString() + "}}";
                    errMsg = "请求成功";
                    customerInfo.companyId = company;
                    customerInfo.customerArr = customerArr;
                }
                else
                {
                    outCode = "42000";
                    return outCode;
                }

            }
            else
            {
                outCode = "41000";
                errMsg = outMessage;
                return outCode;
            }
            CommonBase.LogHelper.Log("NORDEREX", "outCode=>" + outCode);
            return outCode;
        }
        /// <summary>
        /// Applies the same account, pwd and captcha checks as YQDZLgoin, but signs in through
        /// YQZSLogin2.
        /// </summary>
        private static bool YQZSLgoin(string body, out string outMessage, out bool needCaptcha)
        {
            outMessage = "";
            needCaptcha = false;
            var bdobj = JObject.Parse(body);
            if (bdobj["account"] == null || string.IsNullOrEmpty(bdobj["account"].ToString()) ||
                bdobj["pwd"] == null || string.IsNullOrEmpty(bdobj["pwd"].ToString()))
            {
                outMessage = "账号或密码不能为空";
                return false;
            }
            string captchaStr = "";
            if (bdobj["captcha"] != null && !string.IsNullOrEmpty(bdobj["captcha"].ToString()))
            {
                captchaStr = bdobj["captcha"].ToString();
            }
            string account = bdobj["account"].ToString();
            string pwd = bdobj["pwd"].ToString();
            bool flag = YQDZAPI.YQZSLogin2(account, pwd, out outMessage, out needCaptcha, captchaStr);
            return flag;
        }

        #endregion
        /// <summary>
        /// Lists every month from start to end, inclusive. For example, 202311 to 202402 gives four
        /// dates, and a start after end gives an empty list. Inputs parsed from yyyyMM fall on day
        /// 1, so AddMonths keeps each date on the first of its month.
        /// </summary>
        public static List<DateTime> GetTimeDic(DateTime start, DateTime end)
        {
            try
            {
                List<DateTime> lis = new List<DateTime>();
                while (!(start.CompareTo(end) > 0))
                {
                    lis.Add(start);
                    start = start.AddMonths(1);
                }
                return lis;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Splits dic into consecutive pages of pageNum items while keeping their order. An empty
        /// list gives no pages; a null list or a pageNum of 0 throws inside the try, so the method
        /// returns null, which callers check.
        /// </summary>
        public static List<List<DateTime>> GetTimeList(List<DateTime> dic, int pageNum = 60)
        {

            try
            {
                List<List<DateTime>> lis = new List<List<DateTime>>();
                int left = dic.Count % pageNum;
                int page = dic.Count / pageNum + (left > 0 ? 1 : 0);
                for (int i = 0; i < page; i++)
                {
                    // Every page takes pageNum items except the last, which takes the remainder.
                    // For example, 30 months with pageNum 24 gives left 6 and page 2, so the pages
                    // hold items 0–23 and 24–29.
                    List<DateTime> newLis = dic.Skip(i * pageNum).Take((i + 1 == page ? (left > 0 ? left : pageNum) : pageNum)).ToList();
                    lis.Add(newLis);
                }

                return lis;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 客户信息结构体
        /// </summary>
        struct CustomerStruct
        {
            /// <summary>
            /// GetQYXX checks that this is non-empty to decide whether a client list has been
            /// loaded.
            /// </summary>
            public string companyId;
            public string areacode;
            /// <summary>
            /// The client list that GetQYXX and ZipStreamSaveFile search by taxNo and customerId.
            /// </summary>
            public JArray customerArr;
        }
    }
    #endregion
}
