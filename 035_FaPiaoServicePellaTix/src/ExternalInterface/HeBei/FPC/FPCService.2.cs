/*
 * Client for a remote invoice web service whose endpoints all hang off urlbase. It uploads invoice
 * batches, company records and certification status, and it queries detail status to prune invoice
 * bundles. Every call serializes with Json.NET, posts through Https.post, and reads the reply into
 * res or a subclass, where code "200" means success. Invoice calls walk an InvoiceBundle category
 * by category (Paper, Vehicle, UsedCar, Freight), post each non-empty category separately to the
 * same endpoint, and merge the replies. All methods are static and share only urlbase.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.Common;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.FPC
{
    class FPCService
    {
        /// <summary>
        /// Every endpoint URL is urlbase plus a relative path with no leading slash, so this value
        /// must end in "/". Because it is a public mutable static, changing it redirects all
        /// methods at once.
        /// </summary>
        public static string urlbase = "https://v.invoicecloud.example/tfapiaoProject/";
        /// <summary>
        /// Fields start as empty strings, so a reply that omits them leaves "" rather than null for
        /// the code comparisons below.
        /// </summary>
        public class res
        {
            public string code = "";
            public string message = "";
        }
        /// <summary>
        /// The counts cgzs and sbzs arrive as strings and are turned into numbers by toCount. Both
        /// lists are pre-created, so the network-failure path of the second addFpxx can Add to them
        /// on a fresh instance.
        /// </summary>
        public class addFpxxdata
        {
            public string cgzs = "";
            public string sbzs = "";
            public List<addFpxxfpxx> cgfpxx = new List<addFpxxfpxx>();
            public List<addFpxxfpxx> sbfpxx = new List<addFpxxfpxx>();
        }
        public class addFpxxfpxx
        {
            public string fpdm = "";
            public string fphm = "";
            public string sbyy = "";
        }
        public class addFpxxRes : FPCService.res
        {
            public addFpxxdata data = new addFpxxdata();
        }
        /// <summary>
        /// Has the same success and failure shape as addFpxxdata, but entries are identified by
        /// nsrsbh and fjh instead of invoice code and number.
        /// </summary>
        public class addSbxxdata
        {
            public string cgs = "";
            public string sbs = "";
            public List<addSbxxskxx> cgskxx = new List<addSbxxskxx>();
            public List<addSbxxskxx> sbskxx = new List<addSbxxskxx>();
        }
        public class addSbxxskxx
        {
            public string nsrsbh = "";
            public string fjh = "";
            public string sbyy = "";
        }
        public class addSbxxRes : FPCService.res
        {
            public addSbxxdata data = new addSbxxdata();
        }
        /// <summary>
        /// These are plain string records, and every field defaults to "", so serializing a partly
        /// filled instance sends empty strings rather than nulls.
        /// </summary>
        public class HzFpxxStatus
        {
            public string qysh = "";
            public string gxzt = "";
            public string rzlx = "";
            public string rzzt = "";
            public string fs = "";
            public string je = "";
            public string se = "";
            public string yxse = "";
            public string jshj = "";
            public string ssyf = "";
        }
        public class HzFpxxDetail
        {
            public string qysh = "";
            public string fpzl = "";
            public string zcfs = "";
            public string zffs = "";
            public string je = "";
            public string se = "";
            public string jshj = "";
            public string ssyf = "";
        }
        /// <summary>
        /// This is the record addQyxx sends; it is always wrapped in a one-element list.
        /// </summary>
        public class FPCQyxx
        {
            public string qysh = "";
            public string qylx = "";
            public string ssyf = "";
            public string jxzt = "";
        }
        /// <summary>
        /// Lenient count parser: "12" gives 12, while null, "" or "abc" give 0, so a missing or
        /// malformed count in a reply adds nothing instead of throwing.
        /// </summary>
        private static int toCount(string s)
        {
            int n;
            return int.TryParse(s, out n) ? n : 0;
        }
        //上传发票信息
        public static bool addFpxx(FPCModel.InvoiceBundle fp, out string error)
        {
            // Sums cgzs and sbzs across all category replies. code stays "200" unless a reply
            // carries another code, and when several do, the last such code wins.
            string url = urlbase + "fapiao/fpxx/addFpxx";
            string result = "";
            string code = "200";
            error = "";
            int cgzs = 0;
            int sbzs = 0;
            // An empty category is skipped entirely, so a bundle with no invoices sends nothing
            // and returns true with a success summary of 0.
            if (fp.Paper.Invoices.Count > 0)
            {
                // result is reused and overwritten by each post. When a post returns false, the
                // category adds no counts and leaves code as it was.
                if (Https.post(url, JsonConvert.SerializeObject(fp.Paper), ref result, ref error, "UTF-8", 120))
                {
                    // res.data is null when the reply carries "data": null, hence the guarded
                    // reads.
                    var res = JsonConvert.DeserializeObject<FPCService.addFpxxRes>(result);
                    if (res.code != "200") code = res.code;
                    cgzs += toCount(res.data == null ? null : res.data.cgzs);
                    sbzs += toCount(res.data == null ? null : res.data.sbzs);
                }
            }
            if (fp.Vehicle.Invoices.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.Vehicle), ref result, ref error, "UTF-8", 120))
                {
                    var res = JsonConvert.DeserializeObject<FPCService.addFpxxRes>(result);
                    if (res.code != "200") code = res.code;
                    cgzs += toCount(res.data == null ? null : res.data.cgzs);
                    sbzs += toCount(res.data == null ? null : res.data.sbzs);
                }
            }
            if (fp.UsedCar.Invoices.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.UsedCar), ref result, ref error, "UTF-8", 120))
                {
                    var res = JsonConvert.DeserializeObject<FPCService.addFpxxRes>(result);
                    if (res.code != "200") code = res.code;
                    cgzs += toCount(res.data == null ? null : res.data.cgzs);
                    sbzs += toCount(res.data == null ? null : res.data.sbzs);
                }
            }
            if (fp.Freight.Invoices.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.Freight), ref result, ref error, "UTF-8", 120))
                {
                    var res = JsonConvert.DeserializeObject<FPCService.addFpxxRes>(result);
                    if (res.code != "200") code = res.code;
                    cgzs += toCount(res.data == null ? null : res.data.cgzs);
                    sbzs += toCount(res.data == null ? null : res.data.sbzs);
                }
                else
                {
                    error = "上传发票信息失败:网络异常;";
                }
            }
            // Any non-empty error text, from Https.post or the Freight network message, forces
            // code to "400" and returns false with no count summary. Otherwise error becomes a
            // summary: for example, a reply with code "300", cgzs 3 and sbzs 1 followed by a "200"
            // reply with cgzs 5 and sbzs 0 gives "上传发票信息失败:成功条数8，失败条数1;" and returns false.
            if (error == "")
            {
                if (code != "200")
                    error += "上传发票信息失败:成功条数" + cgzs + "，失败条数" + sbzs + ";";
                else
                    error += "上传发票信息成功:成功条数" + cgzs + ";";
            }
            else
            {
                code = "400";
            }
            return code == "200";
        }
        //上传发票信息,收集失败结果
        public static bool addFpxx(FPCModel.InvoiceBundle fp, ref List<FPCService.addFpxxRes> addFpxxRes)
        {
            // Reports per-category outcomes instead of a summary. Only replies whose code is not
            // "200" are appended to addFpxxRes, so an all-success upload adds nothing. The
            // caller's list is appended to, never cleared, and must not be null. The method always
            // returns true, so failure must be read from the list.
            string url = urlbase + "fapiao/fpxx/addFpxx";
            string result = "";
            string error = "";
            FPCService.addFpxxRes res;
            if (fp.Paper.Invoices.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.Paper), ref result, ref error, "UTF-8", 120))
                {
                    res = JsonConvert.DeserializeObject<FPCService.addFpxxRes>(result);
                    if (res.code != "200")
                    {
                        // A "300" reply keeps its data, but its message is replaced with a generic
                        // upload-failed text before it is stored.
                        if (res.code == "300") res.message = "上传失败";
                        addFpxxRes.Add(res);
                    }
                }
                else
                {
                    // On a failed post, a reply is built with code "400" that lists every invoice
                    // of this category in data.sbfpxx by code and number, with sbyy left empty, so
                    // the caller sees exactly which invoices did not arrive.
                    res = new FPCService.addFpxxRes();
                    res.code = "400";
                    res.message = "网络异常,上传失败";
                    foreach (var item in fp.Paper.Invoices)
                    {
                        res.data.sbfpxx.Add(new FPCService.addFpxxfpxx() { fpdm = item.InvoiceCode, fphm = item.InvoiceNumber });
                    }
                    addFpxxRes.Add(res);
                }
            }
            // Each category is handled independently, so a failure in an earlier one does not stop
            // this one.
            if (fp.Vehicle.Invoices.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.Vehicle), ref result, ref error, "UTF-8", 120))
                {
                    res = JsonConvert.DeserializeObject<FPCService.addFpxxRes>(result);
                    if (res.code != "200")
                    {
                        if (res.code == "300") res.message = "上传失败";
                        addFpxxRes.Add(res);
                    }
                }
                else
                {
                    res = new FPCService.addFpxxRes();
                    res.code = "400";
                    res.message = "网络异常,上传失败";
                    foreach (var item in fp.Vehicle.Invoices)
                    {
                        res.data.sbfpxx.Add(new FPCService.addFpxxfpxx() { fpdm = item.InvoiceCode, fphm = item.InvoiceNumber });
                    }
                    addFpxxRes.Add(res);
                }
            }
            if (fp.UsedCar.Invoices.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.UsedCar), ref result, ref error, "UTF-8", 120))
                {
                    res = JsonConvert.DeserializeObject<FPCService.addFpxxRes>(result);
                    if (res.code != "200")
                    {
                        if (res.code == "300") res.message = "上传失败";
                        addFpxxRes.Add(res);
                    }
                }
                else
                {
                    res = new FPCService.addFpxxRes();
                    res.code = "400";
                    res.message = "网络异常,上传失败";
                    foreach (var item in fp.UsedCar.Invoices)
                    {
                        res.data.sbfpxx.Add(new FPCService.addFpxxfpxx() { fpdm = item.InvoiceCode, fphm = item.InvoiceNumber });
                    }
                    addFpxxRes.Add(res);
                }
            }
            if (fp.Freight.Invoices.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.Freight), ref result, ref error, "UTF-8", 120))
                {
                    res = JsonConvert.DeserializeObject<FPCService.addFpxxRes>(result);
                    if (res.code != "200")
                    {
                        if (res.code == "300") res.message = "上传失败";
                        addFpxxRes.Add(res);
                    }
                }
                else
                {
                    res = new FPCService.addFpxxRes();
                    res.code = "400";
                    res.message = "网络异常,上传失败";
                    foreach (var item in fp.Freight.Invoices)
                    {
                        res.data.sbfpxx.Add(new FPCService.addFpxxfpxx() { fpdm = item.InvoiceCode, fphm = item.InvoiceNumber });
                    }
                    addFpxxRes.Add(res);
                }
            }
            return true;
        }
        //上传企业信息
        public static bool addQyxx(FPCQyxx qyxx, out string error)
        {
            // The endpoint receives an array, so the single record is serialized as a one-element
            // JSON list.
            string url = urlbase + "qyxx/addQyxx";
            string result = "";
            error = "";
            List<FPCQyxx> qyxxs = new List<FPCQyxx>();
            qyxxs.Add(qyxx);
            if (Https.post(url, JsonConvert.SerializeObject(qyxxs), ref result, ref error, "UTF-8", 120))
            {
                var res = JsonConvert.DeserializeObject<FPCService.res>(result);
                // A reply with any code other than "200" turns its message into error. If
                // Https.post returns false, the method returns false with error holding whatever
                // the post left in it.
                if (res.code == "200") return true;
                else error = "企业信息上传失败:" + res.message + ";";
            }
            return false;
        }
        //修改认证状态
        public static bool updateRzztByQysh(string qysh, string rzzt, out string error)
        {
            string url = urlbase + "fapiao/fpxx/updateRzztByQysh";
            string result = "";
            error = "";
            // The body is built by hand as an object with the fields qysh and rzzt, each value
            // placed between quotes as given.
            if (Https.post(url, "{\"qysh\":\"" + qysh + "\",\"rzzt\":\"" + rzzt + "\"}", ref result, ref error, "UTF-8", 120))
            {
                var res = JsonConvert.DeserializeObject<FPCService.res>(result);
                if (res.code == "200") return true;
                else error = "认证状态上传失败:" + res.message + ";";
            }
            return false;
        }
        /// <summary>
        /// Each entry is one detail-status record. searchMx drops entries whose mxzt is "1" and
        /// matches fpdm/fphm against an invoice's InvoiceCode and InvoiceNumber.
        /// </summary>
        public class FpMxItem
        {
            public string mxzt = "";
            public string fpdm = "";
            public string fphm = "";
        }
        public class fpMXRes : FPCService.res
        {
            public List<FpMxItem> data = new List<FpMxItem>();
        }
        /// <summary>
        /// Only Paper and Freight are queried; Vehicle and UsedCar stay unchanged. Each "200" reply
        /// replaces fp with a bundle pruned by the three-argument searchMx, which is why fp is
        /// passed by ref. The method stops at the first failure: a non-"200" reply sets error to
        /// its message, a failed post appends a network message, and both return false. So Freight
        /// is not queried after Paper fails, while pruning already applied to Paper stays in fp.
        /// </summary>
        public static bool searchMx(ref FPCModel.InvoiceBundle fp, out string error)
        {
            string url = urlbase + "fapiao/fpxx/searchMxztByFpdmAndFphm";
            string result = "";
            error = "";
            // An empty category is not sent and stays as it is.
            if (fp.Paper.Invoices.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.Paper), ref result, ref error, "UTF-8", 120))
                {
                    var res = JsonConvert.DeserializeObject<FPCService.fpMXRes>(result);
                    if (res.code == "200")
                    {
                        fp = FPCService.searchMx(fp, res.data, "FPC");
                    }
                    else
                    {
                        error = res.message;
                        return false;
                    }
                }
                else
                {
                    error += "查询明细状态失败:网络异常;";
                    return false;
                }
            }
            if (fp.Freight.Invoices.Count > 0)
            {
                if (Https.post(url, JsonConvert.SerializeObject(fp.Freight), ref result, ref error, "UTF-8", 120))
                {
                    var res = JsonConvert.DeserializeObject<FPCService.fpMXRes>(result);
                    if (res.code == "200")
                    {
                        fp = FPCService.searchMx(fp, res.data, "HYFPC");
                    }
                    else
                    {
                        error = res.message;
                        return false;
                    }
                }
                else
                {
                    error += "查询明细状态失败:网络异常;";
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Keeps, in the reply's order, the first invoice whose code and number match each entry
        /// with mxzt other than "1". Example: Paper holds A, B, C and the reply is [A mxzt "1", C
        /// mxzt "0", B mxzt "2"]; A is filtered out and Paper becomes [C, B]. Invoices the reply
        /// does not mention are dropped, an entry with no match adds nothing, and a repeated entry
        /// adds the same invoice twice.
        /// </summary>
        public static FPCModel.InvoiceBundle searchMx(FPCModel.InvoiceBundle FPXX, List<FPCService.FpMxItem> data, string name)
        {
            data = data.Where(t => t.mxzt != "1").ToList();
            // name selects the category: "FPC" rewrites Paper, "HYFPC" rewrites Freight, and any
            // other name returns FPXX unchanged. The category gets a new list rather than having
            // its old one edited.
            switch (name)
            {
                case "FPC":
                    var fpc = new List<FPCModel.GeneralInvoice>();
                    foreach (var fp in data)
                    {
                        // When several invoices share the same code and number, only the first of
                        // them is kept.
                        var fpc2 = FPXX.Paper.Invoices.Where(t => t.InvoiceCode == fp.fpdm && t.InvoiceNumber == fp.fphm).ToList();
                        if (fpc2.Count > 0) fpc.Add(fpc2[0]);
                    }
                    FPXX.Paper.Invoices = fpc;
                    break;
                case "HYFPC":
                    var hyfpc = new List<FPCModel.FreightInvoice>();
                    foreach (var fp in data)
                    {
                        var hyfpc2 = FPXX.Freight.Invoices.Where(t => t.InvoiceCode == fp.fpdm && t.InvoiceNumber == fp.fphm).ToList();
                        if (hyfpc2.Count > 0) hyfpc.Add(hyfpc2[0]);
                    }
                    FPXX.Freight.Invoices = hyfpc;
                    break;
            }
            return FPXX;
        }
    }
}
