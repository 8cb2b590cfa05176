/*
 * Logs into the bookkeeping service through YZFInterFace, collects its client companies over a
 * month range, and then packages and uploads the monthly declaration data of the requested
 * taxpayers. GetQyList has to run before GetQYXX, because it fills YZFInterFace.CustomTaxInfoList,
 * which GetQYXX searches, and it prepares the company index that GetQYXX checks through
 * ACompanyInfo. GetQYXX validates its input and answers at once, then hands the work to a
 * background task. For each company, that task goes UploadQySbInfo → GetQySbFile → GetSbInfoMonth,
 * sorts the company into a success, error or not-found array, and reports all three arrays at the
 * end. Each month's data becomes a JSON text entry, the entries are zipped into base64 chunks, and
 * the chunks are packed with a company-info file into one zip on disk.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS.PTaxYunZhangFang
{
    public class YZFAPI
    {
        /// <summary>
        /// Shared working folder under the application base directory. GetQySbFile writes every
        /// company zip here, and GetQYXX passes the folder to PTaxSvrIntf.DeleteDirectoryFile once
        /// a whole batch is done and no other batch is running.
        /// </summary>
        private static string filePath = AppDomain.CurrentDomain.BaseDirectory + "yqdzgeqy\\";

        // Shared with YQDZGSSJQY, whose batches use the same folder.
        private static readonly object batchLock = new object();
        private static int activeBatches = 0;

        internal static void BeginBatch()
        {
            lock (batchLock)
                activeBatches++;
        }

        internal static void EndBatch()
        {
            lock (batchLock)
                activeBatches--;
        }

        // Clears folder when the calling batch is the only one running.
        internal static void ClearFolderIfSoleBatch(string folder)
        {
            lock (batchLock)
            {
                if (activeBatches == 1)
                    PTaxSvrIntf.DeleteDirectoryFile(folder);
            }
        }

        //获取企业列表

        private static int Times = 3;
        /// <summary>
        /// Returns a status code: 10000 with respStr holding the customer-list JSON, 31000 with the
        /// login message when a captcha is required, or 41000 with the reason in errMsg. The body
        /// is parsed once for the credentials and again for the optional month range, which is in
        /// yyyy-MM form here.
        /// </summary>
        public static string GetQyList(string body, out string respStr, out string errMsg)
        {
            string code = ""; //10000 成功
            respStr = "";
            errMsg = "";

            // Returns false both for missing credentials and for a failed login, and outMessage
            // carries the reason in both cases.
            if (YQDZLgoin(body, out string outMessage, out bool needCaptcha))
            {
                if (needCaptcha)
                {
                    code = "31000";
                    errMsg = "请输入验证码";
                    respStr = outMessage;
                }
                else
                {
                    // If this fails, the method returns 41000 at once and respStr stays empty.
                    if (!YZFInterFace.companyIndexInfo(out outMessage))
                    {
                        code = "41000";
                        errMsg = outMessage;
                        return code;
                    }
                    var bodyJObject = JObject.Parse(body);

                    DateTime startdate;
                    DateTime enddate;
                    // Both keys must be present. If only one is given, both ends fall back to the
                    // current month, so exactly one month is queried. ParseExact throws on any
                    // other format, and nothing here catches it.
                    if (bodyJObject.TryGetValue("qyrqq", out var qyrqqValue) && bodyJObject.TryGetValue("qyrqz", out var qyrqzValue))
                    {
                        startdate = DateTime.ParseExact(bodyJObject["qyrqq"].ToString(), "yyyy-MM", null);
                        enddate = DateTime.ParseExact(bodyJObject["qyrqz"].ToString(), "yyyy-MM", null);
                    }
                    else
                    {
                        startdate = DateTime.Now;
                        enddate = DateTime.Now;
                    }
                    List<CustomTaxInfo> customTaxInfoList1 = new List<CustomTaxInfo>();
                    // The loop includes both ends: a start three months before the end makes four
                    // passes. A month whose GetQyListAll call fails is skipped without stopping
                    // the loop.
                    for (DateTime currentDate = startdate; currentDate <= enddate; currentDate = currentDate.AddMonths(1))
                    {
                        if (YZFInterFace.GetQyListAll(out errMsg, currentDate.Year.ToString(), currentDate.Month.ToString(), Times))
                        {
                            if(YZFInterFace.CustomTaxInfoList.Count > 0)
                            {
                                foreach (CustomTaxInfo customTaxInfo in YZFInterFace.CustomTaxInfoList)
                                {
                                    // Removes duplicates by taxlayerNo. The first occurrence is
                                    // kept, so a company that appears in several months keeps the
                                    // record from the earliest month that returned it.
                                    List<CustomTaxInfo> list = customTaxInfoList1.Where<CustomTaxInfo>((Func<CustomTaxInfo, bool>)(p => p.taxlayerNo == customTaxInfo.taxlayerNo)).ToList<CustomTaxInfo>();
                                    if (list.Count <= 0)
                                    {
                                        customTaxInfoList1.Add(customTaxInfo);
                                    }
                                }
                            }
                        }
                     }
                    
                    // GetQYXX searches the companies of the whole range, not only the last
                    // month's list that GetQyListAll left.
                    YZFInterFace.CustomTaxInfoList = customTaxInfoList1;
                    // Succeeds only if at least one company was gathered across all months. The
                    // list is placed under datagram.customerList in the response.
                    if (customTaxInfoList1.Count > 0)
                    {
                        code = "10000";
                        respStr = "{\"code\":\"10000\",\"msg\":\"处理成功！\",\"datagram\":{\"customerList\":" + JsonConvert.SerializeObject(customTaxInfoList1) + "}}";
                        errMsg = "请求成功";
                    }
                    else
                    {
                        code = "41000";
                        errMsg = "企业列表获取失败";
                    }
                }
            }
            else
            {

                code = "41000";
                errMsg = outMessage;
            }

            return code;
        }

        /// <summary>
        /// Requires a non-empty account and pwd in the body before delegating to
        /// YZFInterFace.login. Missing fields fail without any network call.
        /// </summary>
        private static bool YQDZLgoin(string body, out string outMessage, out bool needCaptcha)
        {
            outMessage = "";
            needCaptcha = false;


            var bodyJObject = JObject.Parse(body);
            if (bodyJObject["account"] == null || string.IsNullOrEmpty(bodyJObject["account"].ToString()) || bodyJObject["pwd"] == null || string.IsNullOrEmpty(bodyJObject["pwd"].ToString()))
            {
                outMessage = "账号或密码不能为空";
                return false;
            }

            var username = bodyJObject["account"].ToString();
            var password = bodyJObject["pwd"].ToString();


            return YZFInterFace.login(out outMessage, username, password);
        }
        /// <summary>
        /// For every listed company, queries the report list for year 2023, month 3, and appends
        /// the company name to a local string when a report with reportId 1300020020 is present.
        /// respStr must deserialize into a CommonResponse whose result is the report list. It
        /// returns true whenever no exception escapes.
        /// </summary>
        public static bool FindCompaniesWithReport()
        {
            string datetime = "";
            foreach (CustomTaxInfo custom in YZFInterFace.CustomTaxInfoList)
            {
                List<ReportForm> reportFormsAll = new List<ReportForm>();
                if (YZFInterFace.queryReportAndConfig(out string outMessage, 2023, 3, custom.EnterpriseId, out string respStr))
                {
                    CommonResponse<List<ReportForm>> value = JsonConvert.DeserializeObject<CommonResponse<List<ReportForm>>>(respStr);
                    reportFormsAll.AddRange(value.result);

                    ReportForm reportForm = reportFormsAll.Where<ReportForm>((Func<ReportForm, bool>)(o => o.reportId == "1300020020")).FirstOrDefault<ReportForm>();
                    if (reportForm != null)
                        datetime = datetime +  custom.qyName + "\r\n";
                }
            }
            return true;
        }
        //获取企业信息
        public static string GetQYXX(string body, out string respStr, out string errMsg, string ProductType)
        {
            // The 10000 code and the fixed success respStr are returned as soon as the background
            // task is queued. The actual per-company outcome reaches the migration service later
            // through PTaxSvrIntf.UploadResult.
            string code = "10000"; //10000 成功
            respStr = "{\"code\":\"10000\",\"msg\":\"处理成功！\"}";
            errMsg = "";
            JObject bodyFormat = JObject.Parse(body);
            //参数合法性校验
            if (bodyFormat["uuid"] == null || string.IsNullOrEmpty(bodyFormat["uuid"].ToString()) || bodyFormat["qyxx"] == null || string.IsNullOrEmpty(bodyFormat["qyxx"].ToString()))
            {
                errMsg = "迁移企业信息为空";
                return "41000";
            }
            if (bodyFormat["qyrqq"] == null || string.IsNullOrEmpty(bodyFormat["qyrqq"].ToString()) || bodyFormat["qyrqz"] == null || string.IsNullOrEmpty(bodyFormat["qyrqz"].ToString()))
            {
                errMsg = "迁移起止时间为空";
                return "41000";
            }
            // Depends on the state left by an earlier login and company-index load in the same
            // process.
            if (string.IsNullOrEmpty(YZFInterFace.ACompanyInfo.CurrentDeptId))
            {
                errMsg = "未成功获取企业信息，请登录";
                return "41000";
            }

            JArray qyxxArr = (JArray)bodyFormat["qyxx"];
            string uuid = bodyFormat["uuid"].ToString();
            string qyrqqYMStr = bodyFormat["qyrqq"].ToString();                                                      //3.1 企业日期开始年月
            string qyrqzYMStr = bodyFormat["qyrqz"].ToString();                                                      //3.2 企业日期结束年月
            // Unlike GetQyList, dates here are yyyyMM. A bad value throws before the task starts,
            // so the exception reaches the caller.
            DateTime start = DateTime.ParseExact(qyrqqYMStr, "yyyyMM", null);
            DateTime end = DateTime.ParseExact(qyrqzYMStr, "yyyyMM", null);

            // Runs on the thread pool after this method has already returned. An exception thrown
            // before UploadResult is reported together with the results gathered so far.
            BeginBatch();
            Task.Factory.StartNew(() =>
            {
                JArray successJSonArr = new JArray();
                JArray errorJSonArr = new JArray();
                JArray noExitJSonArr = new JArray();
                try
                {

                    foreach (JToken jToken in qyxxArr)
                    {
                        // An entry without qysh throws here, which ends the loop.
                        string qysh = jToken["qysh"].ToString();
                        // Matches qysh against TaxpayerId in the shared list, as that list stands
                        // when the task runs. Companies not in the list are reported as not found
                        // and never touched.
                        CustomTaxInfo custom = YZFInterFace.CustomTaxInfoList.Where(o => o.TaxpayerId == qysh).FirstOrDefault();
                        if (custom == null)
                        {
                            JObject noExit = new JObject();
                            noExit.Add("qysh", qysh);
                            noExit.Add("msg", "企业不存在");
                            noExitJSonArr.Add(noExit);
                        }
                        else
                        {
                            // UploadQySbInfo catches its own exceptions, so a failing company
                            // lands in errorJSonArr with its message and the loop continues with
                            // the next entry.
                            if (UploadQySbInfo(custom, uuid, start, end, out string error, ProductType))
                            {
                                JObject success = new JObject();
                                success.Add("qysh", qysh);
                                success.Add("msg", "成功");

                                successJSonArr.Add(success);
                            }
                            else
                            {

                                JObject erro = new JObject();
                                erro.Add("qysh", qysh);
                                erro.Add("msg", error);
                                errorJSonArr.Add(erro);
                            }
                        }
                    }
                    // The folder is cleared only after every company has been processed and no
                    // other batch is running, so any zip left behind by a failed upload is removed
                    // here. The original yyyyMM strings are then sent along with the three arrays.
                    ClearFolderIfSoleBatch(filePath);
                    string uploadResult = PTaxSvrIntf.UploadResult(uuid, successJSonArr, errorJSonArr, noExitJSonArr, out string fullMsg, qyrqqYMStr, qyrqzYMStr);
                }
                catch (Exception)
                {
                    PTaxSvrIntf.UploadResult(uuid, successJSonArr, errorJSonArr, noExitJSonArr, out string fullMsg, qyrqqYMStr, qyrqzYMStr);
                }
                finally
                {
                    EndBatch();
                }
            });
            return code;
        }

        //上传企业上报信息
        private static bool UploadQySbInfo(CustomTaxInfo custom, string uuid, DateTime qyrqq, DateTime qyrqz, out string errorMsg, string ProductType)
        {
            // The out value of GetQySbFile is a file path on success and an error text on failure,
            // so it is copied to errorMsg only in the failure branch.
            errorMsg = "";
            try
            {
                if (!GetQySbFile(custom, qyrqq, qyrqz, out string zipFileFullPath))
                {
                    errorMsg = zipFileFullPath;
                    return false;
                }
                //获取到zip文件，上传            
                bool res = PTaxSvrIntf.UploadQyuuid(uuid, zipFileFullPath, out errorMsg, ProductType);
                if (!res)
                    return false;

                // The zip is deleted only after a successful upload. A failed upload leaves it for
                // the folder cleanup in GetQYXX.
                PTaxSvrIntf.DeleteDirectoryFile(zipFileFullPath);
                return res;
            }
            catch (Exception ex)
            {
                errorMsg = "上传企业申报信息失败" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 获取单个纳税人信息上传zip文件全路径
        /// </summary>
        private static bool GetQySbFile(CustomTaxInfo custom, DateTime start, DateTime end, out string outMsg)
        {

            // bre is reused for each step's result, and outMsg ends as either the final zip path
            // or the last error message.
            outMsg = "";
            bool bre=false;
            List<NORDEREXZipHelper.NORDEREXZipStreamStruct> zipFilesTotal = new List<NORDEREXZipHelper.NORDEREXZipStreamStruct>();

            List<NORDEREXZipHelper.NORDEREXZipStreamStruct> zipFilesRange = new List<NORDEREXZipHelper.NORDEREXZipStreamStruct>();
            try
            {
                //1.获取企业信息
                string qyxxStr = "";
                // Returns the company-info text, which becomes QYXX.txt, and currentQyMonth as a
                // yyyyMM string.
                bre= YZFInterFace.GetCompanyInfo(out outMsg, custom.EnterpriseId, out qyxxStr, out string currentQyMonth, Times);
                if (!bre)
                    return false;


                zipFilesTotal.Add(new NORDEREXZipHelper.NORDEREXZipStreamStruct() { fileName = "QYXX.txt", content = qyxxStr, IsBase64 = false });
                DateTime qyrqqMonth = DateTime.ParseExact(currentQyMonth, "yyyyMM", null);
                // Moves the start up to currentQyMonth when the requested start is earlier. If
                // that puts the start after the end, the loop never runs and the method later
                // reports that there is no data.
                start = start < qyrqqMonth ? qyrqqMonth : start;

                DateTime curr = start;
                bool empty = false;
                FailInfo errorInfo = null;
   

                int currNum = 0;
                List<FailInfo> failInfoList = new List<FailInfo>();

                while (curr <= end)
                {
                    // Three outcomes: data becomes a yyyyMM.txt entry; an empty month is skipped
                    // without being counted; any other failure records its FailInfo and counts
                    // toward the chunk.
                    if (GetSbInfoMonth(custom, curr, out string data, out errorInfo, out empty))
                    {
                        zipFilesRange.Add(new NORDEREXZipHelper.NORDEREXZipStreamStruct() { fileName = curr.ToString("yyyyMM") + ".txt", content = data, IsBase64 = false });
                    }
                    else
                    {
                        if (empty)
                        {
                            curr = curr.AddMonths(1);
                            continue;
                        }
                        else
                            failInfoList.Add(errorInfo);

                    }
                    // currNum counts every non-empty month, including failed ones. A chunk can
                    // therefore hold fewer than 60 entries.
                    currNum++;
                    // Every 60 counted months, the collected entries are zipped into a base64
                    // entry named from start to curr. If zipping fails, the loop stops and the
                    // remaining months are not fetched.
                    if (currNum >= 60)
                    {
                        var zipstr = "";
                        bre = NORDEREXZipHelper.ZipStream(zipFilesRange, out zipstr, "UTF-8");
                        if (!bre) break;

                        zipFilesTotal.Add(new NORDEREXZipHelper.NORDEREXZipStreamStruct() { fileName = start.ToString("yyyyMM") + "-" + curr.ToString("yyyyMM") + ".zip", content = zipstr, IsBase64 = true });

                        currNum = 0;
                        zipFilesRange.Clear();
                        // The next chunk's name begins at the month after this one, so chunk names
                        // together cover every month, empty ones included.
                        start = curr.AddMonths(1);
                    }
                    curr = curr.AddMonths(1);
                }

                if (zipFilesRange.Count > 0)
                {
                    string zipstr = "";
                    bre = NORDEREXZipHelper.ZipStream(zipFilesRange, out zipstr, "UTF-8");
                    if (bre)
                    {
                        // After the loop, curr is one month past the last month processed, so
                        // stepping back one month gives the end of the leftover chunk's name.
                        zipFilesTotal.Add(new NORDEREXZipHelper.NORDEREXZipStreamStruct() { fileName = start.ToString("yyyyMM") + "-" + curr.AddMonths(-1).ToString("yyyyMM") + ".zip", content = zipstr, IsBase64 = true });
                    }
                }

                if (failInfoList.Count > 0)
                    zipFilesTotal.Add(new NORDEREXZipHelper.NORDEREXZipStreamStruct() { fileName = "FAILBBXX.txt", content = JsonConvert.SerializeObject(failInfoList), IsBase64 = false });

                // At least one inner zip is required. QYXX.txt and FAILBBXX.txt on their own do
                // not count as data.
                if (zipFilesTotal.Where(o => o.IsBase64).Count() == 0)
                {
                    outMsg = "没有工资薪金及生产经营数据";
                    return false;
                }

                if (!Directory.Exists(filePath))
                    Directory.CreateDirectory(filePath);
                // The name joins a 32-hex-digit GUID with EnterpriseId, so repeated runs for one
                // company never overwrite each other.
                string zipFilePath = filePath + Guid.NewGuid().ToString("N") + "_" + custom.EnterpriseId + ".zip";


                // This overload writes the final archive to disk. Only on success is outMsg
                // replaced with the path.
                bre = NORDEREXZipHelper.ZipStream(zipFilesTotal, zipFilePath, out outMsg, "UTF-8");

                if (bre)
                {
                    outMsg = zipFilePath;
                }
                return bre;

            }
            catch (Exception ex)
            {
                outMsg = ex.Message;
                return false;
            }
        }



        /// <summary>
        /// Returns true with serialized SbData. Returns false with fail set when the report list or
        /// a template fetch fails. Returns false with empty set and fail left null when neither
        /// report is found.
        /// </summary>
        private static bool GetSbInfoMonth(CustomTaxInfo custom, DateTime curr, out string data, out FailInfo fail, out bool empty)
        {
            data = "";
            fail = null;
            empty = false;

            // Builds a yyyyMM key: year Y, month 3 gives Y followed by 03.
            string currStr = curr.Year.ToString() + curr.Month.ToString("00");
            string outMsg = "";

            if (!YZFInterFace.QueryReportAndConfig(out outMsg, curr.Year, curr.Month, custom.EnterpriseId, out List<ReportForm> reportFormsAll,Times))
            {
                fail = new FailInfo() { declarationType = "reportlist", period = currStr, errorMsg = "报税列表获取失败：" + outMsg };
                return false;
            }


            SbData sbdata = new SbData();

            // Takes the first report with this exact name whose declareStatusCode is 2. Reports
            // with any other status are ignored as if absent.
            ReportForm scjyReport = reportFormsAll.Where(o => o.reportName == "个人生产经营所得纳税申报表" && o.declareStatusCode == 2).FirstOrDefault();
            if (scjyReport != null)
            {
                // The business-income report is fetched first. A failure in either fetch discards
                // the whole month, so no partial data is kept.
                if (!YZFInterFace.GetTemplateData(out outMsg, scjyReport, custom, out GzxjRptCellResult scjyRptCell,Times))
                {
                    fail = new FailInfo() { declarationType = "scjy", period = currStr, errorMsg = "生产经营获取失败：" + outMsg };
                    return false;
                }
                sbdata.BusinessData = new DataInfo() { Report = scjyReport, Result = scjyRptCell };
            }

            ReportForm gzxjReport = reportFormsAll.Where(o => o.reportName == "综合所得申报表" && o.declareStatusCode == 2).FirstOrDefault();
            if (gzxjReport != null)
            {
                if (!YZFInterFace.GetTemplateData(out outMsg, gzxjReport, custom, out GzxjRptCellResult gzxjRptCell,Times))
                {
                    fail = new FailInfo() { declarationType = "gzxj", period = currStr, errorMsg = "工资薪金详细信息获取失败：" + outMsg };
                    return false;
                }
                sbdata.SalaryData = new DataInfo() { Report = gzxjReport, Result = gzxjRptCell };
            }
            // The month counts as empty only when both reports are missing. It is not counted in
            // GetQySbFile.
            if (scjyReport == null && gzxjReport == null)
            {
                empty = true;
                return false;
            }
            data = JsonConvert.SerializeObject(sbdata);
            return true;
        }


        /// <summary>
        /// Serialized as a list into FAILBBXX.txt. declarationType is reportlist, scjy or gzxj
        /// depending on which step failed.
        /// </summary>
        class FailInfo
        {
            public string declarationType { get; set; }
            public string period { get; set; }
            public string errorMsg { get; set; }
        }
        /// <summary>
        /// Written as the JSON of one month's entry. A report that was not found leaves its
        /// property null.
        /// </summary>
        class SbData
        {
            [JsonProperty("gzxj")]
            public DataInfo SalaryData { get; set; }
            [JsonProperty("scjy")]
            public DataInfo BusinessData { get; set; }
        }

        /// <summary>
        /// zt holds the ReportForm and data holds the template-cell result. Both are typed as
        /// object, so the serializer writes whatever runtime type was assigned.
        /// </summary>
        class DataInfo
        {
            [JsonProperty("zt")]
            public object Report { get; set; }
            [JsonProperty("data")]
            public object Result { get; set; }
        }
    }
}
