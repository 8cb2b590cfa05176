/*
 * Posts invoice, device, summary, company and status data as JSON to a back end whose base URL is
 * looked up lazily through PublicVar, and sends encrypted invoicing records to a second base URL.
 * Each call follows the same pattern: serialise the model, call HttpHelper.HttpPost, treat an
 * empty reply as a network failure, deserialise the reply and test its code against "200". Every
 * public method returns a bool, with details passed back through out strings, a ref result list or
 * log lines. The invoicing calls encrypt their payload with AESEncrypt under Kp_key and
 * percent-encode it with UrlEncode before posting, and getNetStatus is the only call that retries
 * against a second host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using InterfaceModel;
using InterfaceModel.FPCModel;
using res = InterfaceModel.FPCModel.ApiResult;
using SaasFuncs = FaPiaoService.PellaTix.InternalInterface.OutApi.SaasFuncs;
using Newtonsoft.Json;
using Common;
using System.Text;

namespace SelteNia
{
    public class FPCService
    {
        /// <summary>
        /// This is the cached base for every back-end endpoint below. Each endpoint is this value
        /// plus a relative path with no leading slash, so the stored value must end with one.
        /// </summary>
        private static string urlBase;
        public static string urlbase
        {
            get
            {
                // A null or empty cache triggers a fresh PublicVar lookup on every access, so a
                // missing setting is retried rather than stored. Assigning through the setter
                // replaces the lookup.
                if (string.IsNullOrEmpty(urlBase))
                {
                    urlBase = PublicVar.GetBackSvrUrl("fpcurl");
                }
                return urlBase;
            }
            set { urlBase = value; }
        }

        /// <summary>
        /// This is the same lazy cache, for the base used only by Kpxx, UPKpxx and khmhcx.
        /// </summary>
        private static string jzkpUrl;
        public static string jzkpurl
        {
            get
            {
                if (string.IsNullOrEmpty(jzkpUrl))
                {
                    jzkpUrl = PublicVar.GetBackSvrUrl("jzkpurl");
                }
                return jzkpUrl;
            }
            set { jzkpUrl = value; }
        }

        /// <summary>
        /// Parses a count taken from a server reply. Null, empty or non-numeric text counts as 0,
        /// so "12" gives 12 and "abc" gives 0, and a missing data object never throws here.
        /// </summary>
        private static int toCount(string s)
        {
            int n;
            return int.TryParse(s, out n) ? n : 0;
        }
        /// <summary>
        /// 上传发票
        /// </summary>
        public static bool addFpxx(FPXX fp, out string error)
        {
            // Uploads the "1" and "2" subsets from ModelFunc.find, then the JDCFPC, ESCFPC and
            // HYFPC sets, all to this one endpoint. Success counts (cgzs) and failure counts
            // (sbzs) are summed across every reply. The method returns true only if every reply
            // had code 200 and none came back empty.
            string url = urlbase + "fapiao/fpxx/addFpxx";
            string resoult = "";
            // code is only overwritten by a non-200 reply and never reset, so one failure anywhere
            // makes the result false, and the last failing code is kept.
            string code = "200";
            error = "";
            int cgzs = 0;
            int sbzs = 0;
            var fpsj = ModelFunc.find(fp, "2");
            var qysj = ModelFunc.find(fp, "1");
            //先上传企业数据
            if (qysj.FPC.fpxx.Count > 0 || qysj.FPC.jxdq.dqbz == "1")
            {
                // The qysj set is posted even with no invoices when jxdq.dqbz is "1". The fifth
                // argument is the first invoice's gfsh, or empty when the list is empty.
                resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(qysj.FPC), "", qysj.FPC.fpxx.Count > 0 ? qysj.FPC.fpxx[0].gfsh : "", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    var result = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    // Counts are added even when the code is not 200, so the final message can
                    // report both totals.
                    if (result.code != "200") code = result.code;
                    cgzs += toCount(result.data == null ? null : result.data.cgzs);
                    sbzs += toCount(result.data == null ? null : result.data.sbzs);
                }
                else
                {
                    // This exact text is compared at the end, and when it matches, the count
                    // summary is skipped and the result is forced to false.
                    error = "上传发票信息失败:网络异常;";
                }
            }

            //只上传发票数据
            if (fpsj.FPC.fpxx.Count > 0)
            {
                string errorFPC = "";
                List<Task> tasks = new List<Task>();
                var TaskLock = new Object();
                int count = 0;
                //对启动的异步任务进行管理
                while (0 < fpsj.FPC.fpxx.Count)
                {
                    // A JSON round trip deep-copies fpsj.FPC. Each batch keeps the shared header
                    // fields but gets its own fpxx list and jxdq object, so changing them does not
                    // touch the source.
                    FPC FPC = JsonConvert.DeserializeObject<FPC>(JsonConvert.SerializeObject(fpsj.FPC));

                    // Batches hold at most 500 invoices. For example, 1234 invoices give batches
                    // of 500, 500 and 234.
                    count = fpsj.FPC.fpxx.Count > 500 ? 500 : fpsj.FPC.fpxx.Count;
                    FPC.fpxx = fpsj.FPC.fpxx.Take(count).ToList();
                    FPC.jxdq.dqbz = "0";
                    //移除已被获取掉的数据 避免数据被重复获取
                    fpsj.FPC.fpxx.RemoveRange(0, count);
                    var pData = JsonConvert.SerializeObject(FPC);
                    // Batches are posted concurrently on the thread pool, and this thread blocks
                    // at WaitAll until all of them finish.
                    tasks.Add(Task.Factory.StartNew(() =>
                    {
                        string batchResoult = HttpHelper.HttpPost(
                            url,
                            JsonConvert.SerializeObject(FPC),
                            "",
                            FPC.fpxx.Count > 0 ? FPC.fpxx[0].xfsh : "",
                            900000,
                            true
                        );
                        resoult = batchResoult;
                        if (!string.IsNullOrEmpty(batchResoult))
                        {
                            var result = JsonConvert.DeserializeObject<addFpxxRes>(batchResoult);
                            // Several tasks update code, cgzs and sbzs at the same time, so these
                            // updates are done under the shared lock.
                            lock (TaskLock)
                            {
                                if (result.code != "200") code = result.code;
                                cgzs += toCount(result.data == null ? null : result.data.cgzs);
                                sbzs += toCount(result.data == null ? null : result.data.sbzs);
                            }
                        }
                        else
                        {
                            lock (TaskLock)
                            {
                                // A failed batch only records the text here. It reaches error
                                // after WaitAll, when every batch is done.
                                errorFPC = "上传发票信息失败:网络异常;";
                            }
                        }
                    })
                    );
                }
                // If any task throws, for example on a malformed reply body, WaitAll rethrows it
                // wrapped in an AggregateException, and the method does not return a result.
                Task.WaitAll(tasks.ToArray());
                // This replaces any earlier error text with the same network-failure message,
                // which the final check depends on.
                if (errorFPC != "") error = errorFPC;
            }

            if (fp.JDCFPC.fpxx.Count > 0 || fp.JDCFPC.jxdq.dqbz == "1")
            {
                // Like the qysj set, JDCFPC is posted even when empty if dqbz is "1". The fifth
                // argument depends on the first invoice's jxxbs: "1" selects gfsh, and any other
                // value selects xhdwsbh.
                resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(fp.JDCFPC), "", fp.JDCFPC.fpxx.Count > 0 ? (fp.JDCFPC.fpxx[0].jxxbs == "1" ? fp.JDCFPC.fpxx[0].gfsh : fp.JDCFPC.fpxx[0].xhdwsbh) : "", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    var result = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (result.code != "200") code = result.code;
                    cgzs += toCount(result.data == null ? null : result.data.cgzs);
                    sbzs += toCount(result.data == null ? null : result.data.sbzs);
                }
                else
                {
                    error = "上传发票信息失败:网络异常;";
                }
            }

            if (fp.ESCFPC.fpxx.Count > 0)
            {
                // Used-car invoices make the same jxxbs choice, between gfdm and xfdm.
                resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(fp.ESCFPC), "",
                        fp.ESCFPC.fpxx.Count > 0 ? (fp.ESCFPC.fpxx[0].jxxbs == "1" ? fp.ESCFPC.fpxx[0].gfdm : fp.ESCFPC.fpxx[0].xfdm) : "", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    var result = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (result.code != "200") code = result.code;
                    cgzs += toCount(result.data == null ? null : result.data.cgzs);
                    sbzs += toCount(result.data == null ? null : result.data.sbzs);
                }
                else
                {
                    error = "上传发票信息失败:网络异常;";
                }
            }

            if (fp.HYFPC.fpxx.Count > 0)
            {
                // HYFPC always passes the first invoice's gfsh, with no jxxbs test. The count
                // check above guarantees that element exists.
                resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(fp.HYFPC), "",
                        fp.HYFPC.fpxx[0].gfsh, 900000, true
                    );
                if (!string.IsNullOrEmpty(resoult))
                {
                    var result = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (result.code != "200") code = result.code;
                    cgzs += toCount(result.data == null ? null : result.data.cgzs);
                    sbzs += toCount(result.data == null ? null : result.data.sbzs);
                }
                else
                {
                    error = "上传发票信息失败:网络异常;";
                }
            }

            // Any empty reply left error at exactly this text, which skips the summary and forces
            // code to 400. Otherwise the totals are appended to error. For example, cgzs 8 and
            // sbzs 2 under a non-200 code give the failure message naming both numbers.
            if (error != "上传发票信息失败:网络异常;")
            {
                if (code != "200")
                {
                    error = error + "上传发票信息失败:成功条数" + cgzs + "，失败条数" + sbzs + ";";
                }
                else
                {
                    error = error + "上传发票信息成功:成功条数" + cgzs + ";";
                }
            }
            else
            {
                code = "400";
            }
            return code == "200";
        }
        /// <summary>
        /// 上传发票
        /// </summary>
        public static bool addFpxx(FPXX fp, ref List<addFpxxRes> addFpxxRes)
        {
            // Posts each of the four sets whole, with no subset split and no batching. Only
            // problems are recorded in the caller's list, and successful replies are discarded.
            // The method returns true on every path, so callers learn of failures only from
            // addFpxxRes.
            string url = urlbase + "fapiao/fpxx/addFpxx";
            string resoult = "";
            /*销项数据*/
            if (fp.FPC.fpxx.Count > 0)
            {
                resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(fp.FPC), "", "", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    var result = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    // A code of "300" has its server message replaced before it is stored. Any
                    // other non-200 reply is stored unchanged.
                    if (result.code != "200")
                    {
                        if (result.code == "300") result.message = "上传失败";
                        addFpxxRes.Add(result);
                    }
                }
                else
                {
                    // An empty reply becomes a synthetic 400 result listing the fpdm and fphm of
                    // every invoice in the set, so the caller can tell exactly which invoices were
                    // not delivered.
                    var result = new addFpxxRes();
                    result.code = "400";
                    result.message = "网络异常,上传失败";
                    foreach (var item in fp.FPC.fpxx)
                    {
                        var q = new addFpxxfpxx();
                        q.fpdm = item.fpdm;
                        q.fphm = item.fphm;
                        result.data.sbfpxx.Add(q);
                    }
                    addFpxxRes.Add(result);
                }
            }
            /*机动车数据*/
            if (fp.JDCFPC.fpxx.Count > 0)
            {
                // The JDCFPC set gets the same store-failures-only handling as the FPC set.
                resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(fp.JDCFPC), "", "", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    var result = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (result.code != "200")
                    {
                        if (result.code == "300") result.message = "上传失败";
                        addFpxxRes.Add(result);
                    }
                }
                else
                {
                    var result = new addFpxxRes();
                    result.code = "400";
                    result.message = "网络异常,上传失败";
                    foreach (var item in fp.JDCFPC.fpxx)
                    {
                        var q = new addFpxxfpxx();
                        q.fpdm = item.fpdm;
                        q.fphm = item.fphm;
                        result.data.sbfpxx.Add(q);
                    }
                    addFpxxRes.Add(result);
                }
            }
            /*二手车数据*/
            if (fp.ESCFPC.fpxx.Count > 0)
            {
                // ESCFPC follows the same pattern, including the synthetic 400 entry on an empty
                // reply.
                resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(fp.ESCFPC), "", "", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    var result = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (result.code != "200")
                    {
                        if (result.code == "300") result.message = "上传失败";
                        addFpxxRes.Add(result);
                    }
                }
                else
                {
                    var result = new addFpxxRes();
                    result.code = "400";
                    result.message = "网络异常,上传失败";
                    foreach (var item in fp.ESCFPC.fpxx)
                    {
                        var q = new addFpxxfpxx();
                        q.fpdm = item.fpdm;
                        q.fphm = item.fphm;
                        result.data.sbfpxx.Add(q);
                    }
                    addFpxxRes.Add(result);
                }
            }
            /*通行费数据*/
            if (fp.HYFPC.fpxx.Count > 0)
            {
                // HYFPC is the last set posted, with identical handling.
                resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(fp.HYFPC), "", "", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    var result = JsonConvert.DeserializeObject<addFpxxRes>(resoult);
                    if (result.code != "200")
                    {
                        if (result.code == "300") result.message = "上传失败";
                        addFpxxRes.Add(result);
                    }
                }
                else
                {
                    var result = new addFpxxRes();
                    result.code = "400";
                    result.message = "网络异常,上传失败";
                    foreach (var item in fp.HYFPC.fpxx)
                    {
                        var q = new addFpxxfpxx();
                        q.fpdm = item.fpdm;
                        q.fphm = item.fphm;
                        result.data.sbfpxx.Add(q);
                    }
                    addFpxxRes.Add(result);
                }
            }
            return true;
        }

        /// <summary>
        /// 上传设备信息
        /// </summary>
        public static bool addSbxx(SBXX sb, out string error)
        {
            // The single device record is wrapped in a one-item list, so the JSON body is an
            // array.
            string url = urlbase + "sbxxSkxx/saveOrUpdateInfo";
            string resoult = "";
            error = "";
            // nsrsbh and fjh are both required. If either is missing, the method returns false
            // before any request is made.
            if (string.IsNullOrEmpty(sb.nsrsbh))
            {
                error = "上传设备信息失败:企业税号不能为空;";
                return false;
            }
            if (string.IsNullOrEmpty(sb.fjh))
            {
                error = "上传设备信息失败:分机号不能为空;";
                return false;
            }
            List<SBXX> list = new List<SBXX>();
            list.Add(sb);
            resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(list), "", "", 900000, true);
            if (!string.IsNullOrEmpty(resoult))
            {
                var result = JsonConvert.DeserializeObject<addSbxxRes>(resoult);
                // On any non-empty reply, error carries the whole parsed reply serialised back to
                // JSON, even when the call succeeds.
                error = JsonConvert.SerializeObject(result);
                if (result.code != "200") return false;
                return true;
            }
            else
            {
                error = "上传设备信息失败:网络异常;";
                return false;
            }
        }
        /// <summary>
        /// 上传汇总
        /// </summary>
        public static bool addFphz(FPXX fp, string qysh, DateTime kssj, DateTime jssj, string OptID, out string error)
        {
            // Posts sales-side and purchase-side summaries to two endpoints. OptID selects which
            // ones run, and the months list built below is shared by both.
            string url = urlbase + "fphz/jxfp/addJxfpHzData";
            string urlxx = urlbase + "fphz/xxfp/addXxfpHzData";
            string resoult = "";
            string code = "200";
            error = "";
            List<string> fpbjs = new List<string>();
            // If either date is DateTime.MinValue, fpbjs stays empty and is passed to ModelFunc
            // empty.
            if (kssj != DateTime.MinValue && jssj != DateTime.MinValue)
            {
                // The loop compares only year and month, so days are ignored. For example, a start
                // late in November and an end early in February of the next year give four
                // entries, November through February.
                while (kssj.Year < jssj.Year || (kssj.Year == jssj.Year && kssj.Month <= jssj.Month))
                {
                    fpbjs.Add(kssj.ToString("yyyy-MM"));
                    // AddMonths clamps the day to the target month's length. That cannot skip a
                    // month here, because only year and month are compared.
                    kssj = kssj.AddMonths(1);
                }
            }

            // Tokens must match exactly. "xx,jx" runs both parts, but "xx, jx" with a space runs
            // only the xx part.
            if (new List<string>(OptID.Split(',')).Contains("xx"))
            {
                var xx = ModelFunc.HZxx(fp, qysh, fpbjs);
                // An empty summary list sends nothing and leaves code at 200, so that part counts
                // as success.
                if (xx.Count > 0)
                {
                    resoult = HttpHelper.HttpPost(urlxx, JsonConvert.SerializeObject(xx), "", "", 900000, true);
                    if (!string.IsNullOrEmpty(resoult))
                    {
                        var result = JsonConvert.DeserializeObject<res>(resoult);
                        if (result.code != "200")
                        {
                            code = result.code;
                            // Server messages are appended, so failures in both parts are both
                            // reported.
                            error = error + "销项汇总上传失败:" + result.message + ";";
                        }
                    }
                    else
                    {
                        code = "400";
                        // This assignment discards any earlier text, whereas the jx branch appends
                        // with +=.
                        error = "销项汇总上传失败:网络异常;";
                    }
                }
            }

            if (new List<string>(OptID.Split(',')).Contains("jx"))
            {
                var jx = ModelFunc.HZjx(fp, qysh, fpbjs);
                if (jx.Count > 0)
                {
                    resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(jx), "", "", 900000, true);
                    if (!string.IsNullOrEmpty(resoult))
                    {
                        var result = JsonConvert.DeserializeObject<res>(resoult);
                        if (result.code != "200")
                        {
                            code = result.code;
                            error = error + "进项汇总上传失败:" + result.message + ";";
                        }
                    }
                    else
                    {
                        code = "400";
                        error += "进项汇总上传失败:网络异常;";
                    }
                }
            }
            // The result is false if either post failed. code holds the failing code, or 400 for
            // an empty reply.
            return code == "200";
        }
        /// <summary>
        /// 上传企业信息
        /// </summary>
        public static bool addQyxx(FPCQyxx qyxx, out string error)
        {
            // The company record is posted as a one-item list. The call succeeds only on code 200,
            // and otherwise error holds the server message or the network text.
            string url = urlbase + "qyxx/addQyxx";
            string resoult = "";
            error = "";
            List<FPCQyxx> list = new List<FPCQyxx>();
            list.Add(qyxx);
            resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(list), "", "", 900000, true);
            if (!string.IsNullOrEmpty(resoult))
            {
                var result = JsonConvert.DeserializeObject<res>(resoult);
                if (result.code == "200") return true;
                error = "企业信息上传失败:" + result.message + ";";
            }
            else
            {
                error = "企业信息上传失败:网络异常;";
            }
            return false;
        }
        /// <summary>
        /// 上传认证状态
        /// </summary>
        public static bool updateRzztByQysh(string qysh, string rzzt, out string error)
        {
            string url = urlbase + "fapiao/fpxx/updateRzztByQysh";
            string resoult = "";
            error = "";
            // The JSON body is concatenated by hand, with the two values placed inside quotes as
            // they are.
            resoult = HttpHelper.HttpPost(url, "{\"qysh\":\"" + qysh + "\",\"rzzt\":\"" + rzzt + "\"}", "", "", 900000, true);
            if (!string.IsNullOrEmpty(resoult))
            {
                var result = JsonConvert.DeserializeObject<res>(resoult);
                if (result.code == "200") return true;
                error = "认证状态上传失败:" + result.message + ";";
            }
            else
            {
                error = "认证状态上传失败:网络异常;";
            }
            return false;
        }
        /// <summary>
        /// 查询明细状态
        /// </summary>
        public static bool searchMx(ref FPXX fp, out string error)
        {
            // Queries detail status for FPC and then HYFPC, each time replacing fp with
            // ModelFunc.searchMx's result, which is why fp is passed by ref. The first failure
            // returns at once, so after an HYFPC failure the caller's fp already holds the FPC
            // update.
            string url = urlbase + "fapiao/fpxx/searchMxztByFpdmAndFphm";
            string resoult = "";
            string code = "200";
            error = "";
            int cgzs = 0;
            int sbzs = 0;

            if (fp.FPC.fpxx.Count > 0)
            {
                resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(fp.FPC), "", "", 900000, true);

                if (!string.IsNullOrEmpty(resoult))
                {
                    var result = JsonConvert.DeserializeObject<fpMXRes>(resoult);
                    if (result.code == "200")
                    {
                        fp = ModelFunc.searchMx(fp, result.data, "FPC");
                    }
                    else
                    {
                        error = result.message;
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
                resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(fp.HYFPC), "", "", 900000, true);

                if (!string.IsNullOrEmpty(resoult))
                {
                    var result = JsonConvert.DeserializeObject<fpMXRes>(resoult);
                    if (result.code == "200")
                    {
                        fp = ModelFunc.searchMx(fp, result.data, "HYFPC");
                    }
                    else
                    {
                        error = result.message;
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

        public static bool searchXxfpDataByPage(XxfpByPage XxfpByPage, ref XxfpByPagedata XxfpByPagedata, out string error)
        {
            // Only on code 200 is the caller's XxfpByPagedata replaced with the reply data. On any
            // failure the ref argument keeps its old value.
            string url = urlbase + "fpgj/xxfp/searchXxfpDataByPage";
            string resoult = "";
            error = "";


            resoult = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(XxfpByPage), "", "", 900000, true);

            if (!string.IsNullOrEmpty(resoult))
            {
                var result = JsonConvert.DeserializeObject<XxfpByPageRes>(resoult);
                if (result.code == "200")
                {
                    XxfpByPagedata = result.data;
                    return true;
                }
                else
                {
                    error = result.message;
                    return false;
                }
            }
            else
            {
                error = "查询明细状态失败:网络异常;";
                return false;
            }
        }



        public static bool getNetStatus()
        {
            try
            {
                // The first host in this URL is swapped for a second one if it gives no reply.
                string url = "http://primary.netmonitor.example/networkMonitorProject/netMonitor/getNetStatus";
                string resoult;
                string error;
                // At most two attempts are made. Any non-empty reply ends the method at once: it
                // returns data when the code is 200 and false otherwise, without trying the other
                // host.
                for (var i = 0; i < 2; i++)
                {
                    resoult = "";
                    error = "";
                    resoult = HttpHelper.HttpPost(url, "", "", "", 900000, true);

                    if (!string.IsNullOrEmpty(resoult))
                    {
                        var result = JsonConvert.DeserializeObject<getNetStatusRes>(resoult);
                        if (result.code == "200")
                        {
                            return result.data;
                        }
                        else
                        {
                            error = result.message;
                            LogHelper.WriteLine("getNetStatus=>" + error);
                            return false;
                        }
                    }
                    // After the swap the URL no longer contains the first host, so a second empty
                    // reply reaches break, and the method falls through to the network-error
                    // result.
                    if (url.Contains("primary.netmonitor.example")) url = url.Replace("primary.netmonitor.example", "www.netmonitor.example");
                    else break;
                }
                error = "网络异常;";
                LogHelper.WriteLine("getNetStatus=>" + error);
                return false;
            }
            catch (Exception e)
            {
                // Any exception, such as malformed JSON in a reply, is logged in full and reported
                // as no network.
                LogHelper.WriteLine("getNetStatus=>" + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// This one string is passed as both the AES key and the IV for all three invoicing calls.
        /// Its UTF-8 length must therefore suit both.
        /// </summary>
        private static string Kp_key = "YOUR_16_CHAR_KEY";

        /// <summary>
        /// Builds the payload with SaasFuncs.FPKJXX_FPCkpxx, serialises it, AES-encrypts it to
        /// Base64, and percent-encodes every byte with UrlEncode. The result is posted as the data
        /// field of a JSON body to the jzkpurl base, and the call returns true only on code 200.
        /// </summary>
        public static bool Kpxx(string kpxx, string cplx, string savemodel, string id, string resultMsg, out string error)
        {
            string url = jzkpurl + "jzkp/webkp/addInvoiceinfo";
            string resoult = "";
            error = "";
            var p = Common.AESEncrypt.AesEncrypt(JsonConvert.SerializeObject(SaasFuncs.FPKJXX_FPCkpxx(kpxx, cplx, savemodel, id, resultMsg)), Kp_key, Kp_key);
            resoult = HttpHelper.HttpPost(url, "{\"data\":\"" + UrlEncode(p) + "\"}", "", "", 900000, true);
            if (!string.IsNullOrEmpty(resoult))
            {
                var result = JsonConvert.DeserializeObject<res>(resoult);
                if (result.code == "200") return true;
                error = "开票信息上传失败:" + result.message + ";";
            }
            else
            {
                error = "开票信息上传失败:网络异常;";
            }
            return false;
        }

        /// <summary>
        /// Uses the same encrypt-and-post path as Kpxx, with the payload from FPKJXXBack_FPCkpxx
        /// and the update endpoint.
        /// </summary>
        public static bool UPKpxx(string kpxx, out string error)
        {
            string url = jzkpurl + "jzkp/webkp/updateInvoiceinfo";
            string resoult = "";
            error = "";
            var p = Common.AESEncrypt.AesEncrypt(JsonConvert.SerializeObject(SaasFuncs.FPKJXXBack_FPCkpxx(kpxx)), Kp_key, Kp_key);
            resoult = HttpHelper.HttpPost(url, "{\"data\":\"" + UrlEncode(p) + "\"}", "", "", 900000, true);
            if (!string.IsNullOrEmpty(resoult))
            {
                var result = JsonConvert.DeserializeObject<res>(resoult);
                if (result.code == "200") return true;
                error = "开票信息更新失败:" + result.message + ";";
            }
            else
            {
                error = "开票信息更新失败:网络异常;";
            }
            return false;
        }

        public static bool khmhcx(string qysh, string mhcx, out List<bdEntMessage> qys, out string error)
        {
            qys = new List<bdEntMessage>();
            string url = jzkpurl + "jzkp/appXxkp/bdEntMessage";
            string resoult = "";
            error = "";

            try
            {
                // Null qysh or mhcx are sent as empty strings, and mhcx goes out under the name
                // qymc.
                var p = Common.AESEncrypt.AesEncrypt(JsonConvert.SerializeObject(new { qysh = qysh ?? "", qymc = mhcx ?? "" }), Kp_key, Kp_key);
                resoult = HttpHelper.HttpPost(url, "{\"data\":\"" + UrlEncode(p) + "\"}", "", "", 900000, true);
                if (!string.IsNullOrEmpty(resoult))
                {
                    // The reply is read directly as a list, with no code field checked, so any
                    // non-empty reply that parses returns true. A parse exception is caught below,
                    // and qys is then left as the empty list set at the start.
                    qys = JsonConvert.DeserializeObject<List<bdEntMessage>>(resoult);
                    return true;
                }
                error = "查询失败:网络异常;";
                return false;
            }
            catch
            {
                // Encryption, request and parse exceptions all end with this same network text.
                error = "查询失败:网络异常;";
                return false;
            }
        }

        /// <summary>
        /// Percent-encodes every UTF-8 byte, not only reserved ones, using lowercase hex. For
        /// example, "A+" becomes "%41%2b", and since Base64 is ASCII, each character of the
        /// ciphertext becomes three.
        /// </summary>
        private static string UrlEncode(string str)
        {
            StringBuilder sb = new StringBuilder();
            byte[] byStr = System.Text.Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < byStr.Length; i++)
            {
                sb.Append(@"%" + byStr[i].ToString("x2"));
            }
            return (sb.ToString());
        }

    }
}
