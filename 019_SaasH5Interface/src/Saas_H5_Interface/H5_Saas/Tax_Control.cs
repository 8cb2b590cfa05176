/*
 * Turns the JSON and tilde-separated text returned by Tax_Control_Req into the typed results used
 * for tax-control devices: monthly invoice summaries, summary submission with remote card
 * clearing, device clearing, online status, and device and invoice-type authorization details. The
 * submit methods work in two steps. The first request returns a JSON object whose ywlsh field
 * identifies the job, and that value is then passed to Tax_Control_Req.TaxControlOperationResult
 * with a count that differs per operation. ParseState reads the submit result text, groups invoice
 * types by message and fills one CBQKInfo per invoice type code taken from GetFpzl. All members
 * are static and share no state; the request-wrapping methods return false and put the response
 * text into error when the request itself fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Saas_H5_Interface.H5_Saas.SaaSHttpFile;
using Saas_H5_Interface.H5_Saas.SaaSJsonModel;
using Saas_H5_Interface.Comm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PublicInterface;
using PublicInterface.InterfaceModel;
namespace Saas_H5_Interface.H5_Saas
{
    /// <summary>
    /// Stateless static helpers; nothing is cached between calls, so each method issues its own
    /// requests.
    /// </summary>
    internal class Tax_Control
    {
        /// <summary>
        /// 发票汇总信息查询
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="sumPeport"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool SummaryReport_Query(string nsrsbh, string fjh, string fpzl_dm, DateTime startyf, DateTime endyf, out List<SummaryReport> sumPeport, out string error)
        {
            // Rows from every month fetched before a failure stay in sumPeport even when the
            // method returns false.
            sumPeport = new List<SummaryReport>();
            error = "";
            bool result = false;
            // Months are compared as yyyyMM strings; the fixed width makes string order match date
            // order, e.g. 202312 sorts before 202401, and the end month is included.
            string startTime = startyf.ToString("yyyyMM");
            // If startyf is after endyf the loop never runs, so the method returns false with an
            // empty error and an empty list.
            while (startTime.CompareTo(endyf.ToString("yyyyMM")) <= 0)
            {
                StringBuilder returnStr;
                // One request per month; result is overwritten each pass, so the return value
                // reflects the last month tried.
                result = Tax_Control_Req.SummaryReport_Query(nsrsbh, fjh, fpzl_dm, startTime, out returnStr);
                if (!result)
                {
                    // On failure the response text becomes the error and the remaining months are
                    // skipped.
                    error = returnStr.ToString();
                    break;
                }
                // A successful response is read as a JSON array of monthly summary rows, each
                // copied field by field into a SummaryReport.
                H5_SummaryReportModel[] newStr = JsonConvert.DeserializeObject<H5_SummaryReportModel[]>(returnStr.ToString());
                foreach (H5_SummaryReportModel item in newStr)
                {
                    SummaryReport cc = new SummaryReport();
                    cc.fpfpfs = item.fpfpfs;
                    cc.fpzl_dm = item.fpzl_dm;
                    cc.fsfpkjfs = item.fsfpkjfs;
                    cc.fsfpzffs = item.fsfpzffs;
                    cc.gjfpfs = item.gjfpfs;
                    cc.qckcfs = item.qckcfs;
                    cc.qmkcfs = item.qmkcfs;
                    cc.ssyf = item.ssyf;
                    cc.thfpfs = item.thfpfs;
                    cc.zsfpkjfs = item.zsfpkjfs;
                    cc.zsfpzffs = item.zsfpzffs;
                    sumPeport.Add(cc);
                }
                // Advancing the DateTime rather than the string keeps the year rollover right,
                // e.g. 202312 becomes 202401.
                startyf = startyf.AddMonths(1);
                startTime = startyf.ToString("yyyyMM");
            }
            return result;
        }
        /// <summary>
        /// 1、航信提交汇总信息（上报汇总+远程清卡）
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="cbqkInfo">汇总结果跟清卡结果</param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool TaxSummary_Submit(string nsrsbh, string fjh, out List<CBQKInfo> cbqkInfo, out string error)
        {
            TaxControlOperation taxResult = new TaxControlOperation();
            error = "";
            cbqkInfo = new List<CBQKInfo>();

            StringBuilder returnStr = new StringBuilder();
            // Step one submits the summary; its JSON reply carries ywlsh, the job number used to
            // fetch the outcome.
            bool result = Tax_Control_Req.TaxSummary_Submit(nsrsbh, fjh, out returnStr);
            if (result)
            {
                JObject jb = JObject.Parse(returnStr.ToString());
                string ywlsh = jb["ywlsh"].ToString();
                taxResult = new TaxControlOperation() { nsrsbh = nsrsbh, fjh = fjh, ywlsh = ywlsh };
                // Step two asks for the job result with a count of 999, against 15 for device
                // clearing; if this fails, error holds whatever that call set.
                result = Tax_Control_Req.TaxControlOperationResult(ref taxResult, 999, out error);
                if (result)
                {
                    // On success error is reused to carry the grouped result text from ParseState
                    // rather than an error, and cbqkInfo gets one entry per invoice type.
                    error = ParseState(taxResult.ywjgms, out cbqkInfo);
                }
            }
            else
            {
                // When the submit itself fails, cbqkInfo stays empty.
                error = returnStr.ToString();
            }
            return result;
        }
        /// <summary>
        /// Reads text of the form name:message joined by '~', either as two headed sections
        /// (summary, then remote clear) or as one flat list, and returns it rewritten with invoice
        /// types grouped by message. For example 专票:成功~普票:成功 becomes 全部票种:成功 because only one
        /// distinct message occurs, while cbqkInfo gets entries with codes 0 and 2.
        /// </summary>
        public static string ParseState(string str, out List<CBQKInfo> cbqkInfo)
        {
            string result = "";
            cbqkInfo = new List<CBQKInfo>();

            // Keyed by message and valued by the invoice type names that got it, joined with 、, so
            // types sharing a message are reported together.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                // The header check selects the combined format; any other text is parsed as a
                // single list of per-type states.
                if (str.StartsWith("上报汇总结果："))//说明这是全部的
                {
                    // Only the text between the two section headers belongs to the summary part.
                    string[] ss = StringHelper.PosMid(str, "上报汇总结果：~", "~远程清卡结果：~").Split('~');
                    foreach (var item in ss)
                    {
                        string[] sss = new string[2];
                        // An item with no ':' gives pos -1, Substring throws, and the catch below
                        // returns the input unchanged.
                        int pos = item.IndexOf(":");
                        sss[0] = item.Substring(0, pos);
                        sss[1] = item.Substring(pos + 1, item.Length - pos - 1);
                        if (dic.Keys.Contains(sss[1]))
                        {
                            dic[sss[1]] = dic[sss[1]] + "、" + sss[0];
                        }
                        else
                        {
                            dic.Add(sss[1], sss[0]);
                        }
                        bool cb = false;
                        // A summary counts as done when it was already reported this period or the
                        // platform answered 成功.
                        if (sss[1] == "本征期已完成抄报" || sss[1] == "成功")
                        {
                            cb = true;
                        }
                        cbqkInfo.Add(new CBQKInfo() { fpzldm = GetFpzl(sss[0]), cbbz = cb, cbMsg = sss[1] });
                    }
                    // A single distinct message means every listed type shares it, so the type
                    // list is replaced by 全部票种.
                    if (dic.Count == 1)
                    {
                        dic[dic.Keys.First()] = "全部票种";
                    }
                    result = result + "上报汇总结果：" + string.Join("~", dic.Select(o => string.Format("{0}:{1}", o.Value, o.Key)));
                    // The dictionary is emptied so the clear section is grouped on its own.
                    dic.Clear();
                    // The clear section is read from after its header marker.
                    ss = StringHelper.PosMid(str, "~远程清卡结果：~", "").Split('~');
                    foreach (var item in ss)
                    {
                        var value = new string[2];
                        {
                            int pos = item.IndexOf(":");
                            value[0] = item.Substring(0, pos);
                            value[1] = item.Substring(pos + 1, item.Length - pos - 1);
                        }

                        if (dic.Keys.Contains(value[1]))
                        {
                            dic[value[1]] = dic[value[1]] + "、" + value[0];
                        }
                        else
                        {
                            dic.Add(value[1], value[0]);
                        }

                        bool qk = false;
                        // Clearing counts as done only on 成功.
                        if (value[1] == "成功")
                        {
                            qk = true;
                        }
                        // Entries are matched by code rather than name; every name outside the
                        // four known ones maps to 52, so a clear result for any such name updates
                        // the first entry with code 52.
                        var e = cbqkInfo.FirstOrDefault(x => x.fpzldm == GetFpzl(value[0]));
                        if (e != null)
                        {
                            e.qkbz = qk;
                            e.qkMsg = value[1];
                            continue;
                        }
                        // A type found only in the clear section still gets an entry, with cbbz
                        // left false.
                        cbqkInfo.Add(new CBQKInfo() { fpzldm = GetFpzl(value[0]), qkbz = qk, qkMsg = value[1] });
                    }
                    if (dic.Count == 1)
                    {
                        dic[dic.Keys.First()] = "全部票种";
                    }
                    result = result + "\r\n远程清卡结果：" + string.Join("~", dic.Select(o => string.Format("{0}:{1}", o.Value, o.Key)));
                }
                else
                {
                    // Flat format: there are no headers, and each item is already one invoice
                    // type's state.
                    string[] ss = str.Split('~');
                    foreach (var item in ss)
                    {
                        string[] sss = new string[2];
                        int pos = item.IndexOf(":");
                        sss[0] = item.Substring(0, pos);
                        sss[1] = item.Substring(pos + 1, item.Length - pos - 1);
                        if (dic.Keys.Contains(sss[1]))
                        {
                            dic[sss[1]] = dic[sss[1]] + "、" + sss[0];
                        }
                        else
                        {
                            dic.Add(sss[1], sss[0]);
                        }
                        bool cb = false;
                        bool qk = false;
                        // Clearing implies reporting, so 本征期已完成清卡 sets both flags while 本征期已完成抄报
                        // sets reporting only.
                        if (sss[1] == "本征期已完成清卡")
                        {
                            cb = true;
                            qk = true;
                        }
                        else if (sss[1] == "本征期已完成抄报")
                        {
                            cb = true;
                        }

                        // qkMsg carries the raw message whenever clearing is not done, so any
                        // other message shows up there while cbMsg stays empty.
                        cbqkInfo.Add(new CBQKInfo() { fpzldm = GetFpzl(sss[0]), cbbz = cb, cbMsg = cb ? "本征期已完成抄报" : "", qkbz = qk, qkMsg = qk ? "本征期已完成清卡" : sss[1] });

                    }
                    if (dic.Count == 1)
                    {
                        dic[dic.Keys.First()] = "全部票种";
                    }
                    // The flat output has no section header.
                    result = result + string.Join("~", dic.Select(o => string.Format("{0}:{1}", o.Value, o.Key)));
                }
            }
            catch
            {
                // Any parse error falls back to the raw text; cbqkInfo keeps the entries added
                // before the failure.
                result = str;
            }
            return result;
        }
        /// <summary>
        /// Maps an invoice type name to its code: 专票 0, 普票 2, 卷票 41, 电子票 51; any other name, null
        /// included, yields 52.
        /// </summary>
        private static string GetFpzl(string fpzl)
        {
            string fpzl_dm = "";
            switch (fpzl)
            {
                case "专票":
                    fpzl_dm = "0";
                    break;
                case "普票":
                    fpzl_dm = "2";
                    break;
                case "卷票":
                    fpzl_dm = "41";
                    break;
                case "电子票":
                    fpzl_dm = "51";
                    break;
                default:
                    fpzl_dm = "52";
                    break;
            }
            return fpzl_dm;
        }
        /// <summary>
        /// 3、设备清卡信息申报
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool DeviceClear_Submit(string nsrsbh, string fjh, out string ywlsh, out string ywlx, out string error)
        {
            // ywlsh is handed back whenever the submit succeeds, even if the follow-up result
            // query then fails.
            ywlsh = "";
            ywlx = "";
            error = "";

            StringBuilder returnStr = new StringBuilder();
            bool result = Tax_Control_Req.DeviceClear_Submit(nsrsbh, fjh, out returnStr);
            if (result)
            {
                JObject jb = JObject.Parse(returnStr.ToString());
                ywlsh = jb["ywlsh"].ToString();
                TaxControlOperation taxResult;

                taxResult = new TaxControlOperation() { nsrsbh = nsrsbh, fjh = fjh, ywlsh = ywlsh };
                // The result query uses a count of 15, and its outcome becomes the return value
                // and error.
                result = Tax_Control_Req.TaxControlOperationResult(ref taxResult, 15, out error);
            }
            else
            {
                error = returnStr.ToString();
            }
            return result;
        }


        /// <summary>
        /// 9、查询业务结果
        /// </summary>
        /// <param name="taxResult"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool TaxControlOperation_Query(ref TaxControlOperation taxResult, int n, out string error)
        {
            // The submit methods fill nsrsbh, fjh and ywlsh before this query. taxResult is passed
            // by ref so the query can update it in place, which TaxSummary_Submit relies on when
            // it reads ywjgms afterwards.
            return Tax_Control_Req.TaxControlOperationResult(ref taxResult, n, out error);
        }
        /// <summary>
        /// 查询在线状态
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool DeviceOnlineStatus_Query(string nsrsbh, string fjh, out string error)
        {
            // A successful request for an offline device also returns false but leaves error
            // empty, which is how the two cases differ.
            error = "";

            StringBuilder returnStr = new StringBuilder();
            bool result = Tax_Control_Req.DeviceOnlineStatus_Query(nsrsbh, fjh, out returnStr);

            if (result)
            {
                // The response is a JSON array; only the first element's sbzxzt is read, with 1
                // meaning online.
                JArray jb = (JArray)JsonConvert.DeserializeObject(returnStr.ToString());

                result = jb[0]["sbzxzt"].ToString() == "1";
            }
            else
            {
                error = returnStr.ToString();
            }
            return result;
        }
        /// <summary>
        /// 查询发票清卡情况
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="tax"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool Tax_ControlInfo(string nsrsbh, out TaxControlInfo tax, out string error)
        {
            // The equipment-list request is tried first. The tax-control query is used only if it
            // fails, and only a failure of that second request sets error.
            tax = new TaxControlInfo();
            error = "";

            StringBuilder returnStr = new StringBuilder();
            bool result = Tax_Control_Req.EquipmentList_Query(nsrsbh, out returnStr);

            if (result)
            {
                // false selects the equipment-list layout, which also carries per-type jspxx
                // details.
                tax = Tax_Control_Data(false, returnStr.ToString());
            }
            else
            {
                returnStr = new StringBuilder();
                result = Tax_Control_Req.Tax_ControlInfo(nsrsbh, out returnStr);
                if (result)
                {
                    tax = Tax_Control_Data(true, returnStr.ToString());
                }
                else
                {
                    error = returnStr.ToString();
                }
            }


            return result;
        }

        /// <summary>
        /// Converts either response layout into TaxControlInfo. sign true parses the tax-control
        /// reply, which has device data only; sign false parses the equipment list and merges its
        /// jspxx rows into each authorized invoice type by fpzl_dm.
        /// </summary>
        private static TaxControlInfo Tax_Control_Data(bool sign, string msg)
        {
            // Both lists start empty so the sign-true path can leave jspxx out.
            List<Lanvirex_EquipmentList_QueryBackSKXX> lanvirex_ekxx = new List<Lanvirex_EquipmentList_QueryBackSKXX>();
            List<Lanvirex_EquipmentList_QueryBackJSPXX> lanvirex_jspkxx = new List<Lanvirex_EquipmentList_QueryBackJSPXX>();
            if (sign)
            {
                Lanvirex_taxControl_QueryBack ref_ekxx = JsonConvert.DeserializeObject<Lanvirex_taxControl_QueryBack>(msg);
                lanvirex_ekxx = ref_ekxx.skxx.ToList();
            }
            else
            {
                Lanvirex_EquipmentList_QueryBack ref_Test = JsonConvert.DeserializeObject<Lanvirex_EquipmentList_QueryBack>(msg);
                lanvirex_ekxx = ref_Test.skxx.ToList();
                lanvirex_jspkxx = ref_Test.jspxx.ToList();

            }


            List<SKXX> skk = new List<SKXX>();
            foreach (var item in lanvirex_ekxx)
            {
                SKXX kk = new SKXX();
                kk.nsrsbh = item.nsrsbh;
                kk.nsrmc = item.nsrmc;
                kk.fjh = item.fjh;
                kk.sbbh = item.jspbh;
                // The device number arrives as jspbh and is exposed as sbbh.
                kk.swjgdm = item.swjgdm;
                kk.swjgmc = item.swjgmc;
                kk.fxdqbh = item.fxdqbh;
                kk.dqsz = item.dqsz;
                kk.qysj = item.qysj;
                kk.bbh = item.bbh;
                kk.qylx = item.qylx;
                kk.sqjzrq = item.sqjzrq;

                List<PZSQXX> pzsqxx = new List<PZSQXX>();

                foreach (var pzsqxxItem in item.pzsqxx)
                {

                    PZSQXX p = new PZSQXX();
                    p.fpzl_dm = pzsqxxItem.fpzl_dm;
                    p.ssrq = pzsqxxItem.ssrq;
                    // With sign true, these seven fields stay at their defaults.
                    if (!sign)
                    {
                        // Each field is looked up separately by fpzl_dm with First, so a type with
                        // no matching jspxx row throws InvalidOperationException, and with
                        // duplicate rows the first one wins.
                        p.scbsrq = lanvirex_jspkxx.Where(x => x.fpzl_dm == pzsqxxItem.fpzl_dm).Select(s => s.scbsrq).First();
                        p.csqsrq = lanvirex_jspkxx.Where(x => x.fpzl_dm == pzsqxxItem.fpzl_dm).Select(s => s.csqsrq).First();
                        p.sfdbsq = lanvirex_jspkxx.Where(x => x.fpzl_dm == pzsqxxItem.fpzl_dm).Select(s => s.sfdbsq).First();
                        p.sfdssq = lanvirex_jspkxx.Where(x => x.fpzl_dm == pzsqxxItem.fpzl_dm).Select(s => s.sfdssq).First();
                        p.bszl = lanvirex_jspkxx.Where(x => x.fpzl_dm == pzsqxxItem.fpzl_dm).Select(s => s.bszl).First();
                        p.grfpxx = lanvirex_jspkxx.Where(x => x.fpzl_dm == pzsqxxItem.fpzl_dm).Select(s => s.grfpxx).First();
                        p.thfpxx = lanvirex_jspkxx.Where(x => x.fpzl_dm == pzsqxxItem.fpzl_dm).Select(s => s.thfpxx).First();
                    }
                    p.dzkpxe = pzsqxxItem.dzkpxe;
                    p.scjzrq = pzsqxxItem.scjzrq;
                    p.lxsx = pzsqxxItem.lxsx;
                    p.lxxe = pzsqxxItem.lxxe;
                    p.lxsyje = pzsqxxItem.lxsyje;
                    p.lxkzxx = pzsqxxItem.lxkzxx;
                    List<SQSLXX> sqslxx = new List<SQSLXX>();
                    // Only the rate sl is copied for each authorized rate.
                    foreach (var s in pzsqxxItem.sqslxx)
                    {
                        SQSLXX a = new SQSLXX();
                        a.sl = s.sl;
                        sqslxx.Add(a);
                    }
                    p.sqslxx = sqslxx;
                    pzsqxx.Add(p);
                }

                kk.pzsqxx = pzsqxx;
                skk.Add(kk);
            }

            return new TaxControlInfo() { skxx = skk };
        }
    }
}
