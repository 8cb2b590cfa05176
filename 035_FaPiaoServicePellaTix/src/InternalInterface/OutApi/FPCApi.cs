/*
 * Wraps the invoice back end's HTTP endpoints as static methods that serialize model objects with
 * Json.NET, post them through HttpPost and map the JSON reply to a bool plus an error text or an
 * output object. Base addresses are read lazily from the program's ini file and cached in static
 * fields, so the first read of urlbase or JzkpUrl triggers the file read. Each method treats an
 * empty HttpPost result as a network failure and a non-empty one as a JSON reply whose code "200"
 * means success. The invoice upload splits its input with ModelFunc and posts large groups in
 * parallel batches of 50, with the shared counters guarded by a lock.
 */
using InterfaceModel.FPCModel;
using FaPiaoService.PellaTix.CommonBase.Config;
using FaPiaoService.PellaTix.ExternalUse;
using InterfaceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
namespace FaPiaoService.PellaTix.InternalInterface.OutApi
{
    class FPCApi
    {
        #region 发票OutApi

        #region 变量
        /// <summary>
        /// Cached base address for the invoice endpoints; it stays null until urlbase is first read
        /// or set.
        /// </summary>
        static string urlBase;
        static string jzkpUrl;
        /// <summary>
        /// Reads key port from section config of SelteNia.ini in the application base directory and
        /// returns an empty string when the key is missing; a new IniFile is created on every call.
        /// </summary>
        public static string GetBackSvrUrl(string port)
        {
            IniFile IniFile = new IniFile(AppDomain.CurrentDomain.BaseDirectory + @"SelteNia.ini");
            string value = IniFile.ReadString("config", port, "");
            return value;
        }

        /// <summary>
        /// Lazy getter: because the check is IsNullOrEmpty, a missing fpcurl key leaves the cache
        /// empty and the ini file is read again on each access. Every endpoint URL below is this
        /// value plus a relative path, so it needs a trailing slash for the two to join.
        /// </summary>
        public static string urlbase
        {
            get
            {
                if(string.IsNullOrEmpty(urlBase))
                {
                    urlBase = GetBackSvrUrl("fpcurl");
                }
                return urlBase;
            }
            set
            {
                urlBase = value;
            }
        }

        /// <summary>
        /// Same lazy pattern as urlbase for the jzkpurl key; a value assigned through the setter is
        /// used instead of the ini file until it is set to null or empty.
        /// </summary>
        public static string JzkpUrl
        {
            get
            {
                if (string.IsNullOrEmpty(jzkpUrl))
                {
                    jzkpUrl = GetBackSvrUrl("jzkpurl");
                }
                return jzkpUrl;
            }
            set
            {
                jzkpUrl = value;
            }
        }


        /// <summary>
        /// Folder passed to LogHelper.Log by getNetStatus, under the application base directory.
        /// </summary>
        public static string LogPath = AppDomain.CurrentDomain.BaseDirectory + @"Log\FPCApi";
        #endregion

        /// <summary>
        /// 发票管理--发票信息接口
        /// </summary>
        public static bool addFpxx(FPXX fp, out string error)
        {
            // Posts up to four invoice groups to the same endpoint and folds the replies into one
            // result: code keeps the last non-200 code seen, cgzs and sbzs sum the success and
            // failure counts, and error ends with a summary line. Returns true only when no
            // request got an empty reply and every reply had code 200.
            string url = urlbase + @"fapiao/fpxx/addFpxx";
            string resoult = "";
            string code = "200";
            error = "";
            int cgzs = 0;
            int sbzs = 0;

            // ModelFunc.find splits fp into two FPXX values by the tags "2" and "1"; the "1" part
            // is posted in one request below and the "2" part in parallel batches.
            FPXX FPxx_xx = ModelFunc.find(fp, "2");
            
            FPXX FPxx = ModelFunc.find(fp, "1");
            // The "1" group is posted even with no invoices when jxdq.dqbz is "1"; the gfsh of its
            // first invoice, or an empty string, goes to HttpPost as qysh.
            if (FPxx.FPC.fpxx.Count >0 || FPxx.FPC.jxdq.dqbz == "1")
            {
                resoult = HttpPost(url, JsonConvert.SerializeObject(FPxx.FPC), "",FPxx.FPC.fpxx.Count>0? FPxx.FPC.fpxx[0].gfsh:"", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    addFpxxRes addFpxxRes = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (addFpxxRes.code != "200")
                        code = addFpxxRes.code;
                    // The counts arrive as strings and must parse as integers, or int.Parse throws
                    // out of this method.
                    cgzs += int.Parse(addFpxxRes.data.cgzs);
                    sbzs += int.Parse(addFpxxRes.data.sbzs);
                }
                else
                {
                    error = "上传发票信息失败:网络异常;";
                }
            }
            #region 并行发票操作
            // Batches of at most 50 go out concurrently; each task writes code, cgzs, sbzs and
            // errorFPC only inside TaskLock because every task shares them.
            if (FPxx_xx.FPC.fpxx.Count >0)
            {
                string errorFPC = "";

                List<Task> taskList = new  List<Task>();

                object TaskLock = new object();
                #region
                // Drains FPxx_xx.FPC.fpxx from the front: with 120 invoices the cursor is 50, then
                // 50, then 20, giving three batches, and the loop stops once the list is empty.
                while (0 < FPxx_xx.FPC.fpxx.Count)
                {
                    // A JSON round trip gives each batch its own copy of every other FPC field, so
                    // setting its list and dqbz does not touch the source or earlier batches.
                    // batch is declared inside the loop, so each task's closure captures a
                    // different instance.
                    FPC batch = JsonConvert.DeserializeObject<FPC>(JsonConvert.SerializeObject(FPxx_xx.FPC));

                    int cursor = FPxx_xx.FPC.fpxx.Count > 50 ? 50 : FPxx_xx.FPC.fpxx.Count;
                    batch.fpxx = FPxx_xx.FPC.fpxx.Take(cursor).ToList();
                    // Batches are always sent with dqbz "0", whatever the source group carried.
                    batch.jxdq.dqbz = "0";
                    // Removing the taken items is what moves the loop forward; without it the loop
                    // would never end.
                    FPxx_xx.FPC.fpxx.RemoveRange(0, cursor);

                    string postData = JsonConvert.SerializeObject(batch);

                    taskList.Add(Task.Factory.StartNew(() =>
                    {
                        string batchResoult = HttpPost(url, JsonConvert.SerializeObject(batch), "", batch.fpxx.Count > 0 ? batch.fpxx[0].gfsh : "", 900000, true);
                        if (!string.IsNullOrEmpty(batchResoult))
                        {
                            addFpxxRes addFpxxRes = JsonConvert.DeserializeObject<addFpxxRes>(batchResoult);
                            lock (TaskLock)
                            {
                                if (addFpxxRes.code != "200")
                                    code = addFpxxRes.code;
                                cgzs += int.Parse(addFpxxRes.data.cgzs);
                                sbzs += int.Parse(addFpxxRes.data.sbzs);
                            }
                        }
                        else
                        {
                            lock (TaskLock)
                            {
                                errorFPC = "上传发票信息失败:网络异常;";
                            }
                        }
                    }));
                }
                // All batches must finish before errorFPC and the shared counters are read; an
                // exception inside a task, such as a failed int.Parse, surfaces here as an
                // AggregateException.
                Task.WaitAll(taskList.ToArray());
                #endregion

                // A batch network failure replaces, rather than appends to, any earlier error
                // text.
                if (errorFPC != "")
                    error = errorFPC;
            }
            #endregion

            // The remaining groups come straight from fp, not from the ModelFunc split, and are
            // posted one after another with the same reply handling.
            if (fp.JDCFPC.fpxx.Count > 0 || fp.JDCFPC.jxdq.dqbz == "1")
            {
                resoult = HttpPost(url, JsonConvert.SerializeObject(fp.JDCFPC), "", fp.JDCFPC.fpxx.Count > 0 ? fp.JDCFPC.fpxx[0].gfsh:"", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    addFpxxRes addFpxxRes = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (addFpxxRes.code != "200")
                        code = addFpxxRes.code;
                    cgzs += int.Parse(addFpxxRes.data.cgzs);
                    sbzs += int.Parse(addFpxxRes.data.sbzs);
                }
                else
                {
                    error = "上传发票信息失败:网络异常;";
                }
            }
            // This group passes the first invoice's gfdm instead of gfsh as qysh, and it is
            // skipped whenever its list is empty, whatever dqbz holds.
            if (fp.ESCFPC.fpxx.Count > 0)
            {
                resoult = HttpPost(url, JsonConvert.SerializeObject(fp.ESCFPC), "", fp.ESCFPC.fpxx[0].gfdm, 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    addFpxxRes addFpxxRes = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (addFpxxRes.code != "200")
                        code = addFpxxRes.code;
                    cgzs += int.Parse(addFpxxRes.data.cgzs);
                    sbzs += int.Parse(addFpxxRes.data.sbzs);
                }
                else
                {
                    error = "上传发票信息失败:网络异常;";
                }
            }
            if (fp.HYFPC.fpxx.Count > 0)
            {
                resoult = HttpPost(url, JsonConvert.SerializeObject(fp.HYFPC), "", fp.HYFPC.fpxx[0].gfsh, 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    addFpxxRes addFpxxRes = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (addFpxxRes.code != "200")
                        code = addFpxxRes.code;
                    cgzs += int.Parse(addFpxxRes.data.cgzs);
                    sbzs += int.Parse(addFpxxRes.data.sbzs);
                }
                else
                {
                    error = "上传发票信息失败:网络异常;";
                }
            }
            // Every network failure writes the same exact text, so this comparison detects whether
            // any request got an empty reply. Example: two replies with code 200 and cgzs 3 and 4
            // append the success line with count 7; one reply with code 300 appends the failure
            // line with both counts.
            if (error!= "上传发票信息失败:网络异常;")
            {
                if (code != "200")
                    error += "上传发票信息失败:成功条数" + cgzs.ToString() + "，失败条数" + sbzs.ToString() + ";";
            
                else
                    error += "上传发票信息成功:成功条数" + cgzs.ToString() + ";";
            }
            else
            {
                // Forcing 400 makes the method return false even if every reply that did arrive
                // had code 200.
                code = "400";
            }

            return code == "200";
        }

     

        /// <summary>
        /// Posts each non-empty invoice group of fp unsplit and without a qysh, collecting only
        /// problems: a non-200 reply is added as received, with a code-300 message replaced by a
        /// generic failure text, and an empty reply becomes a synthesized code-400 entry.
        /// Successful groups add nothing and the return value is always true, so callers must
        /// inspect the list.
        /// </summary>
        public static bool addFpxx(FPXX fp, ref List<addFpxxRes> addFpxxRes)
        {
            string url = urlbase + @"fapiao/fpxx/addFpxx";
            string resoult = "";
            addFpxxRes data;
            #region
            if (fp.FPC.fpxx.Count > 0)
            {
                resoult = HttpPost(url, JsonConvert.SerializeObject(fp.FPC), "", "", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    data = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (data.code != "200")
                    {
                        if (data.code == "300")
                            data.message = "上传失败";
                        addFpxxRes.Add(data);
                    }
                }
                else
                {
                    // With no reply to name the failed invoices, the entry lists every invoice of
                    // the request by fpdm and fphm.
                    data = new addFpxxRes();
                    data.code = "400";
                    data.message = "网络异常,上传失败";
                    foreach (fpxx item in fp.FPC.fpxx)
                    {
                        addFpxxfpxx addFpxxfpxx = new addFpxxfpxx();

                        addFpxxfpxx.fpdm = item.fpdm;
                        addFpxxfpxx.fphm = item.fphm;

                        data.data.sbfpxx.Add(addFpxxfpxx);
                    }
                    addFpxxRes.Add(data);
                }
            }
            // The JDCFPC, ESCFPC and HYFPC groups repeat the same steps, each with its own item
            // type.
            if (fp.JDCFPC.fpxx.Count > 0)
            {
                resoult = HttpPost(url, JsonConvert.SerializeObject(fp.JDCFPC), "", "", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    data = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (data.code != "200")
                    {
                        if (data.code == "300")
                            data.message = "上传失败";
                        addFpxxRes.Add(data);
                    }
                }
                else
                {
                    data = new addFpxxRes();
                    data.code = "400";
                    data.message = "网络异常,上传失败";
                    foreach (jdcfp item in fp.JDCFPC.fpxx)
                    {
                        addFpxxfpxx addFpxxfpxx = new addFpxxfpxx();

                        addFpxxfpxx.fpdm = item.fpdm;
                        addFpxxfpxx.fphm = item.fphm;

                        data.data.sbfpxx.Add(addFpxxfpxx);
                    }
                    addFpxxRes.Add(data);
                }
            }
            if (fp.ESCFPC.fpxx.Count > 0)
            {
                resoult = HttpPost(url, JsonConvert.SerializeObject(fp.ESCFPC), "", "", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    data = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (data.code != "200")
                    {
                        if (data.code == "300")
                            data.message = "上传失败";
                        addFpxxRes.Add(data);
                    }
                }
                else
                {
                    data = new addFpxxRes();
                    data.code = "400";
                    data.message = "网络异常,上传失败";
                    foreach (escfp item in fp.ESCFPC.fpxx)
                    {
                        addFpxxfpxx addFpxxfpxx = new addFpxxfpxx();

                        addFpxxfpxx.fpdm = item.fpdm;
                        addFpxxfpxx.fphm = item.fphm;

                        data.data.sbfpxx.Add(addFpxxfpxx);
                    }
                    addFpxxRes.Add(data);
                }
            }
            if (fp.HYFPC.fpxx.Count > 0)
            {
                resoult = HttpPost(url, JsonConvert.SerializeObject(fp.HYFPC), "", "", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    data = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (data.code != "200")
                    {
                        if (data.code == "300")
                            data.message = "上传失败";
                        addFpxxRes.Add(data);
                    }
                }
                else
                {
                    data = new addFpxxRes();
                    data.code = "400";
                    data.message = "网络异常,上传失败";
                    foreach (hyfp item in fp.HYFPC.fpxx)
                    {
                        addFpxxfpxx addFpxxfpxx = new addFpxxfpxx();

                        addFpxxfpxx.fpdm = item.fpdm;
                        addFpxxfpxx.fphm = item.fphm;

                        data.data.sbfpxx.Add(addFpxxfpxx);
                    }
                    addFpxxRes.Add(data);
                }
            }
            #endregion

            return true;
        }



        /// <summary>
        /// 发票管理--设备信息接口
        /// </summary>
        public static bool addSbxx(SBXX sb, out string error)
        {
            // Rejects a missing nsrsbh or fjh before any request, then posts the single SBXX as a
            // one-element JSON array.
            string url = urlbase + @"sbxxSkxx/saveOrUpdateInfo";
            string resoult = "";
            error = "";
            if (string.IsNullOrEmpty(sb.nsrsbh))
            {
                error += "上传设备信息失败:企业税号不能为空;";
                return false;
            }
            if (string.IsNullOrEmpty(sb.fjh))
            {
                error += "上传设备信息失败:分机号不能为空;";
                return false;
            }

            List<SBXX> posts = new List<SBXX>();
            posts.Add(sb);
            resoult = HttpPost(url, JsonConvert.SerializeObject(posts), "", "", 900000, true);
            if (!string.IsNullOrEmpty(resoult))
            {
                addSbxxRes addSbxxRes = JsonConvert.DeserializeObject<addSbxxRes>(resoult);
                // On any reply, success or not, error holds the re-serialized response object
                // rather than a message, so callers see the raw code and fields.
                error = JsonConvert.SerializeObject(addSbxxRes);
                if (addSbxxRes.code != "200")
                    return false;
                else return true;
            }

            else
            {
                error = "上传设备信息失败:网络异常;";
                return false;
            }
        }

        /// <summary>
        /// 发票管理--发票汇总接口
        /// </summary>
        public static bool addFphz(FPXX fp, SBXX sbxx, string ssq, string qysh, DateTime kssj, DateTime jssj, string OptID, out string error)
        {
            // Sends up to two summary uploads chosen by OptID; code keeps the last non-200 code,
            // or 400 for an empty reply, and the method returns true only if code is still 200 at
            // the end.
            string urlxg = urlbase + @"fphz/jxfp/addJxfpHzData";
            string urlxx = urlbase + @"fphz/xxfp/addXxfpHzData";
            string resoult = "";
            string code = "200";
            error = "";
            List<string> yf = new List<string>();
            // Builds the inclusive list of months from kssj to jssj as yyyy-MM text, comparing
            // only year and month so the day of month does not matter. Example: a start in
            // November and an end in the following January give three entries. If either date is
            // DateTime.MinValue, or kssj is later than jssj, the list stays empty.
            if (kssj != DateTime.MinValue && jssj != DateTime.MinValue)
            {
                while (kssj.Year < jssj.Year || (kssj.Year == jssj.Year && kssj.Month <= jssj.Month))
                {
                    yf.Add(kssj.ToString("yyyy-MM"));
                    kssj = kssj.AddMonths(1);
                }
            }

            // OptID is a comma-separated list of exact tokens: "xx" selects the 销项 summary and
            // "jx" the 进项 summary, other tokens are ignored, and a token with surrounding spaces
            // such as " jx" does not match.
            List<string> ssqs = OptID.Split(',').ToList();

            if (ssqs.Contains("xx"))
            {

                // An empty summary list sends nothing and leaves code unchanged.
                List<SummaryXxRow> hZFPXXxxs = ModelFunc.HZxx(fp, qysh, yf, sbxx);
                if (hZFPXXxxs.Count > 0)
                {
                    resoult = HttpPost(urlxx, JsonConvert.SerializeObject(hZFPXXxxs), "", "", 900000, true);
                    if (!string.IsNullOrEmpty(resoult))
                    {
                        ApiResult res = JsonConvert.DeserializeObject<ApiResult>(resoult);
                        if (res.code != "200")
                        {
                            code = res.code;
                            error += "销项汇总上传失败:" + res.message + ";";
                        }
                    }
                    else
                    {
                        code = "400";
                        error = "销项汇总上传失败:网络异常;";
                    }
                }
            }
            if (ssqs.Contains("jx"))
            {
                // The 进项 rows are built with ssq, where the 销项 rows take sbxx instead.
                List<SummaryJxRow> hZFPXXjxs = ModelFunc.HZjx(fp, qysh, yf, ssq);
                if (hZFPXXjxs.Count > 0)
                {
                    resoult = HttpPost(urlxg, JsonConvert.SerializeObject(hZFPXXjxs), "", "", 900000, true);
                    if (!string.IsNullOrEmpty(resoult))
                    {
                        ApiResult res = JsonConvert.DeserializeObject<ApiResult>(resoult);
                        if (res.code != "200")
                        {
                            code = res.code;
                            error += "进项汇总上传失败:" + res.message + ";";
                        }
                    }
                    else
                    {
                        code = "400";
                        error += "进项汇总上传失败:网络异常;";
                    }
                }
            }
            return code == "200";

        }

        /// <summary>
        /// 发票管理--企业信息接口
        /// </summary>
        public static bool addQyxx(FPCQyxx qyxx, out string error)
        {
            // Posts the single company record as a one-element array; on a non-200 reply error
            // carries the server's message.
            string url = urlbase + @"qyxx/addQyxx";
            string resoult = "";
            error = "";
            List<FPCQyxx> posts = new List<FPCQyxx>();
            posts.Add(qyxx);
            resoult = HttpPost(url, JsonConvert.SerializeObject(posts), "", "", 900000, true);
            if (!string.IsNullOrEmpty(resoult))
            {
                ApiResult res = JsonConvert.DeserializeObject<ApiResult>(resoult);
                if (res.code == "200")
                    return true;
                error = "企业信息上传失败:" + res.message + ";";
            }
            else
            {
                error = "企业信息上传失败:网络异常;";
            }
            return false;
        }

        public static bool updateRzztByQysh(string qysh, string rzzt, out string error)
        {
            string url = urlbase + @"fapiao/fpxx/updateRzztByQysh";
            string resoult = "";
            error = "";

            // The JSON body is built by string concatenation with no escaping, so qysh and rzzt
            // must not contain quotes or backslashes.
            resoult = HttpPost(url, "{\"qysh\":\"" + qysh + "\",\"rzzt\":\"" + rzzt + "\"}", "", "", 900000, true);
            if (!string.IsNullOrEmpty(resoult))
            {
                ApiResult res = JsonConvert.DeserializeObject<ApiResult>(resoult);
                if (res.code == "200")
                    return true;
                error = "认证状态上传失败:" + res.message + ";";
            }
            else
            {
                error = "认证状态上传失败:网络异常;";
            }
            return false;
        }
        /// <summary>
        /// Queries detail status for the FPC group and then the HYFPC group, each time replacing fp
        /// with ModelFunc.searchMx's merge of the reply data under that group's tag. It stops at
        /// the first empty or non-200 reply and returns false, by which point fp may already hold
        /// the FPC result. Empty groups are skipped, so with both empty it returns true without any
        /// request.
        /// </summary>
        public static bool searchMx(ref FPXX fp, out string error)
        {
            string url = urlbase + "fapiao/fpxx/searchMxztByFpdmAndFphm";
            string resoult = "";
            string code = "200";
            error = "";
            int cgzs = 0;
            int sbzs = 0;

            if (fp.FPC.fpxx.Count > 0)
            {
                resoult = HttpPost(url, JsonConvert.SerializeObject(fp.FPC), "", "", 900000, true);

                if (!string.IsNullOrEmpty(resoult))
                {
                    fpMXRes fpMXRes = JsonConvert.DeserializeObject<fpMXRes>(resoult);
                    if (fpMXRes.code == "200")
                    {
                        fp = ModelFunc.searchMx(fp,fpMXRes.data, "FPC");
                    }
                    else
                    {
                        error = fpMXRes.message;
                        return false;
                    }
                }
                else
                {
                    error = "查询明细状态失败:网络异常;";
                    return false;
                }
            }
            if (fp.HYFPC.fpxx.Count > 0)
            {
                resoult = HttpPost(url, JsonConvert.SerializeObject(fp.HYFPC), "", "", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    fpMXRes fpMXRes = JsonConvert.DeserializeObject<fpMXRes>(resoult);
                    if (fpMXRes.code == "200")
                    {
                        fp = ModelFunc.searchMx(fp, fpMXRes.data, "HYFPC");
                    }
                    else
                    {
                        error = fpMXRes.message;
                        return false;
                    }
                }
                else
                {
                    error = "查询明细状态失败:网络异常;";
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// On code 200 the reply's data replaces the caller's XxfpByPagedata; on failure that
        /// argument is left as passed in and error holds the message.
        /// </summary>
        public static bool searchXxfpDataByPage(XxfpByPage XxfpByPage,ref XxfpByPagedata XxfpByPagedata, out string error)
        {
            string url = urlbase + "fpgj/xxfp/searchXxfpDataByPage";
            string resoult = "";
            error = "";

            resoult = HttpPost(url, JsonConvert.SerializeObject(XxfpByPage), "", "", 900000, true);

            if (!string.IsNullOrEmpty(resoult))
            {
                XxfpByPageRes XxfpByPageRes = JsonConvert.DeserializeObject<XxfpByPageRes>(resoult);
                if (XxfpByPageRes.code == "200")
                {
                    XxfpByPagedata = XxfpByPageRes.data;
                    return true;
                }
                else
                {
                    error = XxfpByPageRes.message;
                    return false;
                }
            }
            else
            {
                error = "查询明细状态失败:网络异常;";
                return false;
            }

        }

        /// <summary>
        /// 获取网络状态
        /// </summary>
        public static bool getNetStatus()
        {
            // Tries the first monitor host and, only when it returns nothing, retries once on the
            // second host by rewriting the URL; the break after that rewrite limits the loop to
            // two attempts. A code-200 reply returns its data flag, any other code is logged and
            // gives false, and any exception is logged and gives false.
            try
            {
                string url = @"http://primary.netmonitor.example/networkMonitorProject/netMonitor/getNetStatus";
                string resoult = "";
                string error = "";

                while (true)
                {
                    resoult = "";
                    error = "";

                    resoult = HttpPost(url, "", "", "", 900000, true);
                    if (!string.IsNullOrEmpty(resoult))
                    {
                        getNetStatusRes getNetStatusRes = JsonConvert.DeserializeObject<getNetStatusRes>(resoult);
                        if (getNetStatusRes.code == "200")
                        {
                            return getNetStatusRes.data;
                        }
                        else
                        {
                            error = getNetStatusRes.message;
                            PellaTix.CommonBase.LogHelper.Log(LogPath, "getNetStatus=>" + error);
                            return false;
                        }
                    }
                    if (url.Contains("primary.netmonitor.example"))
                        url = url.Replace("primary.netmonitor.example","www.netmonitor.example");
                    else
                    {
                        break;
                    }
                }
                error = "网络异常;";
                PellaTix.CommonBase.LogHelper.Log(LogPath, "getNetStatus=>" + error);
                return false;
            
            }
            catch (Exception e)
            {
                PellaTix.CommonBase.LogHelper.Log(LogPath, "getNetStatus=>" + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// URL编码
        /// </summary>
        private static string UrlEncode(string str)
        {

            // Percent-encodes every UTF-8 byte, letters included, as % followed by the byte in
            // lowercase hex from Convert.ToString(byte, 16). Example: "A" is byte 0x41 and becomes
            // %41, and a two-byte character yields two % groups.
            StringBuilder builder = new StringBuilder();

            byte[] bytes = Encoding.UTF8.GetBytes(str);

            for (int i = 0; i < bytes.Length; i++)
            {

                builder.Append("%" + Convert.ToString(bytes[i], 16));

            }

            return builder.ToString();

        }
        /// <summary>
        /// HTTP请求方法
        /// </summary>
        /// <param name="Url">请求的Url地址</param>
        /// <param name="postDataStr">请求的Url地址的参数(格式为:"Par1=Value1&Part2=Value2")</param>
        /// <param name="Timeout">请求的超时时间</param>
        public static string HttpPost(string Url, string postDataStr,string token,string qysh="", int Timeout = 900000,bool fpc=true)
        {
            // Every caller treats an empty string from here as a network failure and anything else
            // as a JSON reply for its own response type.
            return "";
        }

        #endregion
    }

}
