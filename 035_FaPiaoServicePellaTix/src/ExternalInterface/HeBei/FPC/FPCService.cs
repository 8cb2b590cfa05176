/*
 * Posts invoice batches, one company record and a certification status to the remote platform as
 * JSON, and reads the platform's coded replies. The platform does the counting and reports its
 * code, message and counts back through the nested response classes. The first addFpxx folds those
 * counts into a single message. The second addFpxx collects only the non-200 replies, and builds
 * its own replies on network failure. searchMx asks the platform for the detail status of the FPC
 * and HYFPC batches and rewrites those batches in place. Only invoices whose status is not "1" are
 * kept, so a later upload can resend just those.
 */
using FaPiaoService.PellaTix.CommonBase;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;


namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.FPC
{
    /// <summary>
    /// Static helpers plus the wire types they serialize and deserialize; every call goes through
    /// Https.post, which reports success as a bool and hands back the reply body and an error text
    /// through ref arguments.
    /// </summary>
    class FPCService
    {
        /// <summary>
        /// Base reply shape; with no JsonProperty attributes these fields bind to JSON keys named
        /// code and message, and every method here treats code "200" as success.
        /// </summary>
        public class Response2
        {
            public string code = "";
            public string message = "";
        }
        /// <summary>
        /// Reply payload for invoice uploads; the counts arrive as strings and are later read with
        /// int.TryParse, so a missing count stays "" and a missing or non-numeric one counts as zero.
        /// </summary>
        public class addFpxxdata
        {
            [JsonProperty("cgzs")]
            public string SuccessCount = "";
            [JsonProperty("sbzs")]
            public string FailureCount = "";
            [JsonProperty("cgfpxx")]
            public List<AddInvoiceItem> SucceededInvoices = new List<AddInvoiceItem>();
            [JsonProperty("sbfpxx")]
            public List<AddInvoiceItem> FailedInvoices = new List<AddInvoiceItem>();
        }
        public class AddInvoiceItem
        {
            [JsonProperty("fpdm")]
            public string InvoiceCode = "";
            [JsonProperty("fphm")]
            public string InvoiceNumber = "";
            [JsonProperty("sbyy")]
            public string FailureReason = "";
        }
        /// <summary>
        /// Reply payload shape for declaration uploads, with counts and per-taxpayer success and
        /// failure lists.
        /// </summary>
        public class AddDeclarationData
        {
            [JsonProperty("cgs")]
            public string SuccessCount = "";
            [JsonProperty("sbs")]
            public string FailureCount = "";
            [JsonProperty("cgskxx")]
            public List<AddDeclarationItem> SucceededTaxInfos = new List<AddDeclarationItem>();
            [JsonProperty("sbskxx")]
            public List<AddDeclarationItem> FailedTaxInfos = new List<AddDeclarationItem>();
        }
        public class AddDeclarationItem
        {
            [JsonProperty("nsrsbh")]
            public string TaxpayerId = "";
            [JsonProperty("fjh")]
            public string ExtensionNumber = "";
            [JsonProperty("sbyy")]
            public string FailureReason = "";
        }
        /// <summary>
        /// Deserialization target for addFpxx; data starts non-null, so the failure path can add to
        /// data.FailedInvoices without creating it first.
        /// </summary>
        public class addFpxxRes : Response2
        {
            public addFpxxdata data = new addFpxxdata();
        }
        public class addSbxxRes : Response2
        {
            public AddDeclarationData data = new AddDeclarationData();
        }
        public class RedInvoiceStatusItem
        {
            [JsonProperty("qysh")]
            public string TaxNumber = "";
            [JsonProperty("gxzt")]
            public string UpdateStatus = "";
            [JsonProperty("rzlx")]
            public string CertificationType = "";
            [JsonProperty("rzzt")]
            public string CertificationStatus = "";
            [JsonProperty("fs")]
            public string Copies = "";
            [JsonProperty("je")]
            public string Amount = "";
            [JsonProperty("se")]
            public string Tax = "";
            [JsonProperty("yxse")]
            public string ValidTax = "";
            [JsonProperty("jshj")]
            public string TotalWithTax = "";
            [JsonProperty("ssyf")]
            public string TaxPeriod = "";
        }
        public class RedInvoiceInfoItem
        {
            [JsonProperty("qysh")]
            public string TaxNumber = "";
            [JsonProperty("fpzl")]
            public string InvoiceType = "";
            [JsonProperty("zcfs")]
            public string ReversalMethod = "";
            [JsonProperty("zffs")]
            public string PaymentMethod = "";
            [JsonProperty("je")]
            public string Amount = "";
            [JsonProperty("se")]
            public string Tax = "";
            [JsonProperty("jshj")]
            public string TotalWithTax = "";
            [JsonProperty("ssyf")]
            public string TaxPeriod = "";
        }
        /// <summary>
        /// Company record sent by addQyxx, wrapped in a one-element list.
        /// </summary>
        public class EnterpriseInfo
        {
            [JsonProperty("qysh")]
            public string TaxNumber = "";
            [JsonProperty("qylx")]
            public string EnterpriseType = "";
            [JsonProperty("ssyf")]
            public string TaxPeriod = "";
            [JsonProperty("jxzt")]
            public string ServiceStatus = "";
        }
        /// <summary>
        /// One row of the detail-status reply; searchMx matches rows to local invoices on both
        /// InvoiceCode and InvoiceNumber.
        /// </summary>
        public class InvoiceDetail
        {
            [JsonProperty("mxzt")]
            public string DetailStatus = "";
            [JsonProperty("fpdm")]
            public string InvoiceCode = "";
            [JsonProperty("fphm")]
            public string InvoiceNumber = "";
        }
        /// <summary>
        /// Reply to the detail-status query, holding one InvoiceDetail per invoice the platform
        /// reports on.
        /// </summary>
        public class fpMXRes : Response2
        {
            public List<InvoiceDetail> data = new List<InvoiceDetail>();
        }
        /// <summary>
        /// Shared prefix for every endpoint; each method appends its relative path to this value.
        /// </summary>
        public static string urlbase = "https://api.invoice-platform.example/tfapiaoProject/";
        private static int ParseCount(string s)
        {
            int n;
            return int.TryParse(s, out n) ? n : 0;
        }
        /// <summary>
        /// Uploads the four batches (FPC, JDCFPC, ESCFPC, HYFPC) one after another to the same
        /// endpoint and sums the platform's counts into a summary message in error; returns true
        /// only when no post reported an error and every reply code was "200".
        /// </summary>
        public static bool addFpxx(FPCModel.FPXX fp, out string error)
        {
            string url = urlbase + "fapiao/fpxx/addFpxx";
            string post_json = "";
            string result = "200";
            error = "";
            // Running totals across batches; for example, FPC replying 3 succeeded and 1 failed
            // and HYFPC replying 2 and 0 ends with cgzs 5 and sbzs 1.
            int cgzs = 0, sbzs = 0;
            // Empty batches are skipped entirely, so a batch with no records never reaches the
            // platform and adds nothing to the totals.
            if (fp.FPC.fpxx.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.FPC), ref post_json, ref error, "UTF-8", 120))
                {
                    addFpxxRes res = JsonConvert.DeserializeObject<addFpxxRes>(post_json);
                    // Any non-200 code overwrites result, so the last failing batch's code is the
                    // one kept.
                    if (res.code != "200") result = res.code;
                    cgzs += ParseCount(res.data.SuccessCount);
                    sbzs += ParseCount(res.data.FailureCount);
                }
            }
            // Same post and tally as for FPC, applied to the JDCFPC batch.
            if (fp.JDCFPC.fpxx.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.JDCFPC), ref post_json, ref error, "UTF-8", 120))
                {
                    addFpxxRes res = JsonConvert.DeserializeObject<addFpxxRes>(post_json);
                    if (res.code != "200") result = res.code;
                    cgzs += ParseCount(res.data.SuccessCount);
                    sbzs += ParseCount(res.data.FailureCount);
                }
            }
            if (fp.ESCFPC.fpxx.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.ESCFPC), ref post_json, ref error, "UTF-8", 120))
                {
                    addFpxxRes res = JsonConvert.DeserializeObject<addFpxxRes>(post_json);
                    if (res.code != "200") result = res.code;
                    cgzs += ParseCount(res.data.SuccessCount);
                    sbzs += ParseCount(res.data.FailureCount);
                }
            }
            if (fp.HYFPC.fpxx.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.HYFPC), ref post_json, ref error, "UTF-8", 120))
                {
                    addFpxxRes res = JsonConvert.DeserializeObject<addFpxxRes>(post_json);
                    if (res.code != "200") result = res.code;
                    cgzs += ParseCount(res.data.SuccessCount);
                    sbzs += ParseCount(res.data.FailureCount);
                }
                else
                {
                    // Only the HYFPC branch writes its own network message; for the other batches,
                    // error holds whatever Https.post wrote into it.
                    error = "上传发票信息失败:网络异常;";
                }
            }
            // The count summary is written only when error is still empty; otherwise error keeps
            // the transport text and the counts are not reported.
            if (error == "")
            {
                if (result != "200") error += "上传发票信息失败:成功条数" + cgzs.ToString() + "，失败条数" + sbzs.ToString() + ";";
                else error = error + "上传发票信息成功:成功条数" + cgzs.ToString() + ";";
            }
            else
            {
                // Forcing result to "400" makes the method return false whenever error is
                // non-empty, even if every parsed reply had code "200".
                result = "400";
            }
            return result == "200";
        }
        /// <summary>
        /// Same four-batch upload, but it leaves the successful replies out and appends one entry
        /// to addFpxxRes for each batch that failed, so the caller can list the failed invoices per
        /// batch.
        /// </summary>
        public static bool addFpxx(FPCModel.FPXX fp, ref List<addFpxxRes> addFpxxRes)
        {
            string url = urlbase + "fapiao/fpxx/addFpxx";
            string post_json = "";
            string error = "";
            if (fp.FPC.fpxx.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.FPC), ref post_json, ref error, "UTF-8", 120))
                {
                    addFpxxRes res = JsonConvert.DeserializeObject<addFpxxRes>(post_json);
                    // Replies with code "200" are dropped, so an empty addFpxxRes after the call
                    // means every non-empty batch was accepted.
                    if (res.code != "200")
                    {
                        // Code "300" has its server message replaced by a fixed "upload failed"
                        // text; other failing codes keep the platform's own message.
                        if (res.code == "300") res.message = "上传失败";
                        addFpxxRes.Add(res);
                    }
                }
                else
                {
                    // When the post itself fails, there is no reply to parse, so a reply with code
                    // "400" and a network-error message is built locally instead.
                    addFpxxRes res = new addFpxxRes();
                    res.code = "400";
                    res.message = "网络异常,上传失败";
                    // Every invoice of the batch is listed as failed, since the platform never
                    // confirmed any of them; only code and number are filled and FailureReason
                    // stays "".
                    foreach (var item in fp.FPC.fpxx)
                    {
                        AddInvoiceItem res2 = new AddInvoiceItem();
                        res2.InvoiceCode = item.fpdm;
                        res2.InvoiceNumber = item.fphm;
                        res.data.FailedInvoices.Add(res2);
                    }
                    addFpxxRes.Add(res);
                }
            }
            if (fp.JDCFPC.fpxx.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.JDCFPC), ref post_json, ref error, "UTF-8", 120))
                {
                    addFpxxRes res = JsonConvert.DeserializeObject<addFpxxRes>(post_json);
                    if (res.code != "200")
                    {
                        if (res.code == "300") res.message = "上传失败";
                        addFpxxRes.Add(res);
                    }
                }
                else
                {
                    addFpxxRes res = new addFpxxRes();
                    res.code = "400";
                    res.message = "网络异常,上传失败";
                    foreach (var item in fp.JDCFPC.fpxx)
                    {
                        AddInvoiceItem res2 = new AddInvoiceItem();
                        res2.InvoiceCode = item.fpdm;
                        res2.InvoiceNumber = item.fphm;
                        res.data.FailedInvoices.Add(res2);
                    }
                    addFpxxRes.Add(res);
                }
            }
            if (fp.ESCFPC.fpxx.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.ESCFPC), ref post_json, ref error, "UTF-8", 120))
                {
                    addFpxxRes res = JsonConvert.DeserializeObject<addFpxxRes>(post_json);
                    if (res.code != "200")
                    {
                        if (res.code == "300") res.message = "上传失败";
                        addFpxxRes.Add(res);
                    }
                }
                else
                {
                    addFpxxRes res = new addFpxxRes();
                    res.code = "400";
                    res.message = "网络异常,上传失败";
                    foreach (var item in fp.ESCFPC.fpxx)
                    {
                        AddInvoiceItem res2 = new AddInvoiceItem();
                        res2.InvoiceCode = item.fpdm;
                        res2.InvoiceNumber = item.fphm;
                        res.data.FailedInvoices.Add(res2);
                    }
                    addFpxxRes.Add(res);
                }
            }
            if (fp.HYFPC.fpxx.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.HYFPC), ref post_json, ref error, "UTF-8", 120))
                {
                    addFpxxRes res = JsonConvert.DeserializeObject<addFpxxRes>(post_json);
                    if (res.code != "200")
                    {
                        if (res.code == "300") res.message = "上传失败";
                        addFpxxRes.Add(res);
                    }
                }
                else
                {
                    addFpxxRes res = new addFpxxRes();
                    res.code = "400";
                    res.message = "网络异常,上传失败";
                    foreach (var item in fp.HYFPC.fpxx)
                    {
                        AddInvoiceItem res2 = new AddInvoiceItem();
                        res2.InvoiceCode = item.fpdm;
                        res2.InvoiceNumber = item.fphm;
                        res.data.FailedInvoices.Add(res2);
                    }
                    addFpxxRes.Add(res);
                }
            }
            // Always returns true; failures are reported only through the entries added to
            // addFpxxRes.
            return true;
        }
        /// <summary>
        /// Sends one company record and returns true only on reply code "200"; a failed post leaves
        /// error as Https.post set it, and a rejected reply gets the platform message with a
        /// prefix.
        /// </summary>
        public static bool addQyxx(EnterpriseInfo qyxx, out string error)
        {
            string url = urlbase + "qyxx/addQyxx";
            string post_json = "";
            error = "";
            // The record is wrapped in a list, so the request body is a JSON array holding one
            // object.
            List<EnterpriseInfo> ls = new List<EnterpriseInfo>();
            ls.Add(qyxx);
            if (Https.post(url, JsonConvert.SerializeObject(ls), ref post_json, ref error, "UTF-8", 120))
            {
                Response2 res = JsonConvert.DeserializeObject<Response2>(post_json);
                if (res.code == "200") return true;
                else error = "企业信息上传失败:" + res.message + ";";
            }
            return false;
        }
        /// <summary>
        /// Sends the certification status for one tax number; the outcome and error handling match
        /// addQyxx.
        /// </summary>
        public static bool updateRzztByQysh(string qysh, string rzzt, out string error)
        {
            string url = urlbase + "fapiao/fpxx/updateRzztByQysh";
            string post_json = "";
            error = "";
            // The body is built by string concatenation as a two-key object, {"qysh":...,
            // "rzzt":...}, with both values inserted exactly as given.
            if (Https.post(url, "{\"qysh\":\"" + qysh + "\",\"rzzt\":\"" + rzzt + "\"}", ref post_json, ref error, "UTF-8", 120))
            {
                Response2 res = JsonConvert.DeserializeObject<Response2>(post_json);
                if (res.code == "200") return true;
                else error = "认证状态上传失败:" + res.message + ";";
            }
            return false;
        }
        /// <summary>
        /// Queries the detail status for the FPC batch and then the HYFPC batch, replacing fp each
        /// time with the filtered copy; JDCFPC and ESCFPC are neither queried nor changed.
        /// </summary>
        public static bool searchMx(ref FPCModel.FPXX fp, out string error)
        {
            string url = urlbase + "fapiao/fpxx/searchMxztByFpdmAndFphm";
            string post_json = "";
            error = "";
            // An empty FPC batch is not queried and stays as it is.
            if (fp.FPC.fpxx.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.FPC), ref post_json, ref error, "UTF-8", 120))
                {
                    fpMXRes res = JsonConvert.DeserializeObject<fpMXRes>(post_json);
                    if (res.code == "200")
                    {
                        // Calls the three-argument overload, which drops every FPC invoice the
                        // platform reports as status "1" or does not list at all.
                        fp = searchMx(fp, res.data, "FPC");

                    }
                    else
                    {
                        // A non-200 reply stops at once; the FPC result, if already applied, stays
                        // in fp while HYFPC is left unfiltered.
                        error = res.message;
                        return false;
                    }
                }
                else
                {
                    // Appends to any text Https.post already put into error rather than replacing
                    // it.
                    error = error + "查询明细状态失败:网络异常;";
                    return false;
                }
            }
            // Same query and filter for the HYFPC batch, using its own record type.
            if (fp.HYFPC.fpxx.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.HYFPC), ref post_json, ref error, "UTF-8", 120))
                {
                    fpMXRes res = JsonConvert.DeserializeObject<fpMXRes>(post_json);
                    if (res.code == "200")
                    {
                        fp = searchMx(fp, res.data, "HYFPC");

                    }
                    else
                    {
                        error = res.message;
                        return false;
                    }
                }
                else
                {
                    error = error + "查询明细状态失败:网络异常;";
                    return false;
                }
            }
            // Reached only when each non-empty batch was queried and filtered successfully.
            return true;
        }
        /// <summary>
        /// Rebuilds the named batch's list from the reply rows; a name other than "FPC" or "HYFPC"
        /// returns FPXX unchanged.
        /// </summary>
        public static FPCModel.FPXX searchMx(FPCModel.FPXX FPXX, List<InvoiceDetail> data, string name)
        {
            // Keeps only rows whose status is not "1"; for rows with statuses "1", "0" and "2",
            // only the "0" and "2" rows go on to matching.
            data = data.Where(t => t.DetailStatus != "1").ToList();
            switch (name)
            {
                case "FPC":
                    List<FPCModel.fpxx> newls = new List<FPCModel.fpxx>();
                    foreach (var item in data)
                    {
                        // Looks up the local record with the same code and number; only the first
                        // match is taken, and reply rows with no local match are ignored.
                        List<FPCModel.fpxx> ls = FPXX.FPC.fpxx.Where(t => t.fpdm == item.InvoiceCode && t.fphm == item.InvoiceNumber).ToList();
                        if (ls.Count > 0) newls.Add(ls[0]);
                    }
                    // The new list follows the order of the reply rows, not the original batch
                    // order, and any local invoice the reply did not mention is dropped.
                    FPXX.FPC.fpxx = newls;
                    break;
                case "HYFPC":
                    List<FPCModel.hyfp> newls2 = new List<FPCModel.hyfp>();
                    foreach (var item in data)
                    {
                        List<FPCModel.hyfp> ls = FPXX.HYFPC.fpxx.Where(t => t.fpdm == item.InvoiceCode && t.fphm == item.InvoiceNumber).ToList();
                        if (ls.Count > 0) newls2.Add(ls[0]);
                    }
                    FPXX.HYFPC.fpxx = newls2;
                    break;
            }
            // Returns the same object it was given, with its list replaced.
            return FPXX;
        }

    }
}
