/*
 * Queries a tax-control service for a taxpayer's devices and turns the replies into SKXX, CBQKInfo
 * and SummaryReport objects. Tax_ControlInfo is the main entry point. It refreshes the shared
 * tax-rate list PublicVar.sl, caches the device configuration in PublicVar.PZXX_Data and builds
 * PublicVar.FPZLListDic. If the first query fails or finds no devices, it falls back to a second
 * equipment query handled by FPZLTaxControl. TaxSummary_Submit and SummaryReport_Query look
 * devices up in PublicVar.PZXX_Data, and within this class only Tax_ControlInfo fills it, so it
 * must run before them. An fjh longer than five characters is matched against the machine code,
 * and a shorter one against the extension number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using nuonuo.Business;
using InterfaceModel.nono;
using PublicInterface.InterfaceModel;
using Newtonsoft.Json;

namespace NuoNuo_Http_Interface.NuoNuo_Http
{
    /// <summary>
    /// 诺诺网税控接口部分
    /// </summary>
    class Nuo_Tax_Control
    {
        /// <summary>
        /// Counts how many times Tax_ControlInfo has taken the fallback path. Only the run that
        /// sees it at zero calls monitor_flush, so the flush happens at most once per process
        /// unless something resets the count.
        /// </summary>
        public static int SkxxFlushCount;

        /// <summary>
        /// 监测设备是否在线
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">分机号</param>
        /// <param name="error">错误</param>
        /// <returns></returns>
        public static bool DeviceOnlineStatus_Query(string nsrsbh, string fjh, out string error)
        {
            pzxxdata pzxx = new pzxxdata();
            error = "";
            // If the query fails, the method returns false and error holds the service's message.
            bool isSucc = DeviceMonitorApi.QueryConfigInfo(nsrsbh, ref error, ref pzxx);
            if (isSucc)
            {
                //获取分机信息的ONLINE
                pzxxlist p = pzxx.list.FirstOrDefault(x => fjh.Length > 5 ? x.machineCode == fjh : x.extNum == fjh);
                if (p != null)
                {
                    // Only the exact string "1" counts as online. Any other value, including null,
                    // gives false.
                    isSucc = p.onlineStatus == "1" ? true : false;
                }
                else
                {
                    // A device missing from the configuration is reported as offline, and error
                    // stays empty.
                    isSucc = false;
                }
            }
            return isSucc;
        }

        /// <summary>
        /// 获取税控状态和配置信息"lockDate": "2018-12-07",锁定日期“20181207
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="tax"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool Tax_ControlInfo(string nsrsbh, out TaxControlInfo tax, out string error)
        {
            tax = new TaxControlInfo();
            error = "";
            try
            {
                string qylx = "";
                baseinfodata baseinfo = new baseinfodata();
                // If this call fails, qylx stays empty and PublicVar.sl keeps whatever rates it
                // held before. Each device's qylx is then derived from its invoice lines instead.
                if (nnkp.baseinfo(nsrsbh, ref error, ref baseinfo))
                {
                    // An underPoint of "2" is folded into "1". Any other value, including "0", is
                    // passed through unchanged.
                    qylx = baseinfo.underPoint == "2" ? "1" : baseinfo.underPoint;//是否地区试点，小点后位数，默认是 是0 ，试点是1
                    // The list is cleared before it is refilled, so rates from an earlier taxpayer
                    // do not carry over. Both SKXX builders below read this list.
                    PublicVar.sl.Clear();
                    baseinfo.allowTaxRateList.ForEach(d => PublicVar.sl.Add(d.ToString()));
                }

                pzxxdata kpxx = new pzxxdata();
                bool isSucc = DeviceMonitorApi.QueryConfigInfo(nsrsbh, ref error, ref kpxx);
                if (isSucc)
                {
                    //税控配置信息
                    PublicVar.PZXX_Data = kpxx.list;
                    var skxx = new List<SKXX>();
                    foreach (pzxxlist pz in kpxx.list)
                    {
                        var sk = new SKXX();
                        sk.nsrsbh = nsrsbh;//纳税人识别号
                        sk.nsrmc = "";//纳税人名称	String
                        // Devices whose machine code passes IsSWUKey are keyed by that code, and
                        // all others by their extension number. This matches the fjh lookup rule
                        // used by the query methods.
                        sk.fjh = IsSWUKey(pz.machineCode) ? pz.machineCode : pz.extNum; //分机号
                        sk.sbbh = pz.machineCode;//设备编号
                        sk.swjgdm = "11301902400";//主管税务机关代码	String
                        sk.swjgmc = "";//主管税务机关名称	String
                        //企业类型(小规模和一般纳税人)（0不是，1是）
                        sk.qylx = !string.IsNullOrEmpty(qylx) ? qylx :
                            pz.reportTaxClearCardVoList.Any(o => new[] { "s", "b", "j" }.Contains(o.invoiceLine)) ? "0" : "1";
                        //专、普、卷、电子发票列表
                        var pzsq = new List<PZSQXX>();
                        foreach (reportTaxClearCardVoList p in pz.reportTaxClearCardVoList)
                        {
                            var pz_sq = new PZSQXX();
                            pz_sq.fpzl_dm = PublicVar.ChangeFPZLDM(p.invoiceLine);//发票种类代码，01表示专票 02表示普票 03发表卷票 04电子发票（暂时不开）
                            if (!string.IsNullOrWhiteSpace(pz_sq.fpzl_dm))
                            {
                                // Converts the service's "yyyy-MM-dd" lock date to "yyyyMMdd", so
                                // "2018-12-07" becomes "20181207". A value in any other format
                                // makes ParseExact throw, and the outer catch then returns false.
                                pz_sq.ssrq = string.IsNullOrEmpty(p.lockDate) ? "" : DateTime.ParseExact(p.lockDate, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyyMMdd");//锁死日期
                                //上次抄报日期  20190107102600
                                pz_sq.scbsrq = p.reportTaxStatus == "1" ?
                                    DateTime.Now.ToString("yyyyMMddHHmmss") :
                                    DateTime.Now.AddDays(1 - DateTime.Now.Day - 1).ToString("yyyyMMddHHmmss");
                                //是否到报税期	0 是，1 不是
                                pz_sq.sfdbsq = p.reportTaxStatus == "1" ? "0" : "1";
                                //是否到清卡申请	0 是，1否
                                pz_sq.sfdssq = p.clearCardStatus == "1" ? "0" : "1";
                                pz_sq.dzkpxe = p.singleBillingLimit;//单张开票限额
                                pz_sq.lxsx = p.offlineTime;//离线时限
                                pz_sq.lxxe = p.offlineAmount;//离线限额
                                pz_sq.lxsyje = p.offlineAmount;//离线剩余金额
                                                               //税率
                                var sl = new List<SQSLXX>();
                                foreach (var d in PublicVar.sl)
                                {
                                    // Rate "0" is left out for invoice kind codes "0" and "52".
                                    // Rate "0.01" is left out whenever the device's qylx is "0".
                                    // All remaining rates from PublicVar.sl are copied in their
                                    // original order.
                                    if (d == "0" && (pz_sq.fpzl_dm == "0" || pz_sq.fpzl_dm == "52")) continue;  //小规模纳税人不包括0和0.01
                                    if (d == "0.01" && sk.qylx == "0") continue;  ////一般纳税人不包括0.01
                                    var s = new SQSLXX();
                                    s.sl = d;
                                    sl.Add(s);
                                }
                                pz_sq.sqslxx = sl;
                                pzsq.Add(pz_sq);
                            }
                        }
                        sk.pzsqxx = pzsq;
                        skxx.Add(sk);
                    }
                    tax.skxx = skxx;
                    // Each key is an SKXX fjh. If two devices produce the same fjh, ToDictionary
                    // throws, and the catch makes the whole call return false.
                    PublicVar.FPZLListDic = tax.skxx.ToDictionary(x => x.fjh, pz => pz.pzsqxx.Select(p => p.fpzl_dm).ToList());
                }

                // The fallback also runs when the first query succeeded but returned no devices.
                // In that case isSucc is overwritten by the result of queryKpEquip.
                if (!isSucc || kpxx == null || kpxx.list.Count == 0)
                {
                    #region 公共接口
                    //初始化发票库存
                    new System.Threading.Tasks.Task(() =>
                    {
                        if (SkxxFlushCount == 0)
                        {
                            string error1 = "";
                            DeviceMonitorApi.monitor_flush(nsrsbh, ref error1);
                        }
                        SkxxFlushCount++;
                    }).Start();
                    //如果上面接口没权限，调用公共接口查询信息
                    string error2 = "";
                    KpEquipData kpxx1 = new KpEquipData();
                    isSucc = nnkp.queryKpEquip(nsrsbh, ref error2, ref kpxx1);
                    if (isSucc)
                    {
                        //报税统计共接口原始
                        var sslist = new List<KpPz>();
                        sslist.AddRange(kpxx1.StandbyEquipList);
                        sslist.AddRange(kpxx1.ClientEquipList);
                        sslist.AddRange(kpxx1.RedEquipList);
                        sslist.AddRange(kpxx1.PrimaryEquipList);
                        sslist.AddRange(kpxx1.BlueEquipList);
                        // The five equipment lists are concatenated in a fixed order.
                        // FPZLTaxControl then regroups the entries by equipId, so one device
                        // listed in several lists becomes a single SKXX.
                        var skxx = FPZLTaxControl(nsrsbh, sslist);
                        if (skxx == null)
                        {
                            error = "税控信息获取失败";
                            return false;
                        }
                        tax.skxx = skxx;
                        PublicVar.FPZLListDic = tax.skxx.ToDictionary(x => x.fjh, pz => pz.pzsqxx.Select(p => p.fpzl_dm).ToList());
                    }
                    #endregion
                }
                return isSucc;
            }
            catch (Exception)
            {
                // Any exception, such as a bad lock date or a duplicate fjh, gives false. In that
                // case tax may be only partly filled, and error may still hold a message from an
                // earlier call.
                return false;
            }
        }


        /// <summary>
        /// 申报统计表查询
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">分机号</param>
        /// <param name="cbqkInfo">抄报清卡信息</param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool TaxSummary_Submit(string nsrsbh, string fjh, out List<CBQKInfo> cbqkInfo, out string error)
        {
            bool isSucc = false; error = ""; cbqkInfo = new List<CBQKInfo>();

            // The lookup uses the cached configuration, not a fresh query. Its onlineCheckTime is
            // the baseline that the polling loop below compares against.
            var pz = PublicVar.PZXX_Data.FirstOrDefault(x => fjh.Length > 5 ? x.machineCode == fjh : x.extNum == fjh);
            if (pz == null)
            {
                error = "未找到对应的开票机号配置";
                return false;
            }
            // After the clear-card request, the loop polls the configuration once per second. It
            // waits for the device's onlineCheckTime to move past the cached value, which shows
            // that the device has reported since the request.
            isSucc = DeviceMonitorApi.CleanCard(nsrsbh, ref error, pz.extNum, pz.machineCode);
            if (isSucc)
            {
                int count = 0;
                do
                {
                    pzxxdata kpxx = new pzxxdata();
                    isSucc = DeviceMonitorApi.QueryConfigInfo(nsrsbh, ref error, ref kpxx);
                    if (isSucc)
                    {
                        //报税统计
                        var pzn = kpxx.list.FirstOrDefault(x => fjh.Length > 5 ? x.machineCode == fjh : x.extNum == fjh);
                        // The first poll whose check time is newer ends the loop with success. On
                        // every other poll the thread sleeps for one second and the count goes up.
                        if (DateTime.Parse(pzn.onlineCheckTime) > DateTime.Parse(pz.onlineCheckTime))
                        {
                            bool isSp = false; //电子是否抄报共用一种
                            foreach (reportTaxClearCardVoList p in pzn.reportTaxClearCardVoList)
                            {
                                string fplx = "";
                                if (p.invoiceLine == "s" || p.invoiceLine == "c") //专、普
                                {
                                    // Special ("s") and ordinary ("c") invoices share one report,
                                    // so only the first of them is processed and any later s or c
                                    // entry is skipped. This yields one CBQKInfo for the pair.
                                    if (isSp) continue; isSp = true;//抄报只需抄报一张 
                                    // If the device has both "s" and "c" lines, the label names
                                    // both kinds. Otherwise it names whichever kind is present.
                                    if (pzn.reportTaxClearCardVoList.Where(x => x.invoiceLine == "s").Count() > 0 &&
                                        pzn.reportTaxClearCardVoList.Where(x => x.invoiceLine == "c").Count() > 0) //拆分
                                    {
                                        fplx = "专票、普票:";
                                    }
                                    else
                                    {
                                        if (p.invoiceLine == "s")//专票
                                        {
                                            fplx = "专票:";
                                        }
                                        else//普票
                                        {
                                            fplx = "普票:";
                                        }
                                    }
                                }
                                else
                                {
                                    switch (p.invoiceLine)
                                    {
                                        case "r":
                                            fplx = "卷票:";
                                            break;
                                        case "p":
                                            fplx = "电子普票:";
                                            break;
                                        case "b":
                                            fplx = "电子专票:";
                                            break;
                                        default:
                                            fplx = "错误的发票种类:";
                                            break;
                                    }
                                }
                                // Each invoice kind's status is appended to error, and "~" is
                                // placed before it if error already holds text. On success, error
                                // therefore carries the readable status, not a failure.
                                error += (string.IsNullOrWhiteSpace(error) ? "" : "~") + fplx + (p.reportTaxStatus == "1" ?
                                    "本征期已完成抄报" : "本征期未完成抄报") + (p.clearCardStatus == "1" ? "本征期已完成清卡" : "本征期未完成清卡");
                                cbqkInfo.Add(new CBQKInfo
                                {
                                    fpzldm = PublicVar.ChangeFPZLDM(p.invoiceLine),
                                    cbbz = p.reportTaxStatus == "1",
                                    cbMsg = p.reportTaxStatus == "1" ? "本征期已完成抄报" : "本征期未完成抄报",
                                    qkbz = p.clearCardStatus == "1",
                                    qkMsg = p.clearCardStatus == "1" ? "本征期已完成清卡" : "本征期未完成清卡"
                                });
                            }
                            break; //退出
                        }
                    }
                    System.Threading.Thread.Sleep(1000);
                    count++;
                    // If no newer check time is seen, the loop gives up after six polls, about six
                    // seconds, and returns false with an in-progress message. A failed query
                    // instead ends the loop after a single sleep, because the while condition
                    // becomes false.
                    if (count > 5)
                    {
                        isSucc = false;
                        error = "正在获取抄报清卡状态";
                        break;
                    }
                } while (isSucc);
            }
            return isSucc;
        }


        /// <summary>
        /// 监测企业是否为税务盘
        /// </summary>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        private static bool IsSWUKey(string machineCode)
        {
            // A machine code that starts with any of the three prefixes returns true, and that
            // code is then used as the device's fjh.
            if (machineCode.StartsWith("237") || machineCode.StartsWith("6679") || machineCode.StartsWith("6671"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 报税统计查询
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">分机号</param>
        /// <param name="fpzl_dm">发票种类(00表示全部票种 01表示专票 02表示普票 03表示卷票)</param>
        /// <param name="startyf">开始月份  2017-01</param>
        /// <param name="endyf">结束月份</param>
        /// <param name="sumPeport">报税统计</param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool SummaryReport_Query(string nsrsbh, string fjh, string fpzl_dm, DateTime startyf,
            DateTime endyf, out List<SummaryReport> sumPeport, out string error)
        {
            //发票种类(全年的为0，专票为1，普票为2，卷票为3 ，电子发票为4)
            sumPeport = new List<SummaryReport>();
            error = "";
            bool isSucc = false;
            string startTime = startyf.ToString("yyyy-MM");
            // The "yyyy-MM" strings are zero-padded and fixed-width, so comparing them as text
            // follows calendar order. For example, 2017-01 to 2017-03 makes three monthly
            // requests. If the start month is after the end month, no request is made and the
            // method returns false with an empty error.
            while (startTime.CompareTo(endyf.ToString("yyyy-MM")) <= 0)
            {
                // Each month is queried on its own, with start and end set to the same month, so
                // each request produces one SummaryReport.
                var req = new taxRatereq
                {
                    startTime = startTime,
                    endTime = startTime,//起始月份为2017-01
                    queryType = "0",//查询方式（月份查询:0  时间段查询：1）
                    statisticalType = "0",// 统计方式（0:抄税统计  1:开票统计)
                };
                var data = new taxRatedata();
                isSucc = InvoiceQueryService.taxRate(nsrsbh, req, ref error, ref data);
                if (!isSucc)
                {
                    // When a month fails, the loop stops and the method returns false. The reports
                    // already collected for earlier months remain in sumPeport.
                    break;
                }
                var sp = new SummaryReport();
                sp.fpfpfs = "-";//发票份数-统计
                //发票种类代码
                var pz = PublicVar.PZXX_Data.FirstOrDefault(x => fjh.Length > 5 ? x.machineCode == fjh : x.extNum == fjh);
                // The device lookup happens after the first request, so a wrong fjh still costs
                // one service call before the method returns false.
                if (pz == null)
                {
                    error = "未找到对应的开票机号配置";
                    return false;
                }
                // The invoice kind is the first of the device's invoice lines that appears in
                // PublicVar.FPZLListNuo. If none does, fpzl_dm is left empty.
                string fpzl = pz.reportTaxClearCardVoList.Select(x => x.invoiceLine).ToList().FirstOrDefault(x => PublicVar.FPZLListNuo.Contains(x));
                sp.fpzl_dm = fpzl != null ? PublicVar.ChangeFPZLDM(fpzl) : "";
                sp.fsfpkjfs = data.negativeInvoiceNum;//负数发票份数
                sp.fsfpzffs = data.invalidNegativeInvoiceCount;//负数发票作废份数
                sp.gjfpfs = "0";//购进发票份数
                sp.qckcfs = "0";//期初库存份数
                sp.qmkcfs = "0";//期末库存份数
                sp.ssyf = startTime.Replace("-", "");//所属月份
                sp.thfpfs = "0";//退回发票份数
                sp.zsfpkjfs = data.positiveInvoiceNum;//正数发票份数
                sp.zsfpzffs = data.invalidPositiveInvoiceCount;//正数发票作废份数
                sumPeport.Add(sp);
                // Moving startyf forward by a month before formatting it keeps the loop counter in
                // step with the comparison string.
                startyf = startyf.AddMonths(1);
                startTime = startyf.ToString("yyyy-MM");
            }
            return isSucc;
        }

        #region 本地方法（版税接口）
        /// <summary>
        /// Builds the SKXX list for the fallback path from equipment entries. It follows the same
        /// rules as the primary path, with fixed limits instead of the service's values. It returns
        /// null on any exception, which the caller turns into an error message.
        /// </summary>
        private static List<SKXX> FPZLTaxControl(string nsrsbh, List<KpPz> kp)
        {
            try
            {
                // Entries from the five lists that share an equipId merge into one group. The
                // group's first entry supplies the device fields, and every entry in the group
                // adds one invoice-kind record.
                var pzgroup = kp.GroupBy(x => x.equipId).Select(x => x);
                var skxx = new List<SKXX>();
                foreach (var pz in pzgroup)
                {
                    var p = pz.FirstOrDefault();
                    if (p != null)
                    {
                        var sk = new SKXX();
                        sk.nsrsbh = nsrsbh;//纳税人识别号
                        sk.nsrmc = "";//纳税人名称	String
                        sk.fjh = IsSWUKey(p.machineCode) ? p.machineCode : p.extensionNum;//分机号
                        sk.sbbh = p.machineCode;//设备编号
                        sk.swjgdm = "11301902400";//主管税务机关代码	String
                        sk.swjgmc = "";//主管税务机关名称	String
                        //企业类型(小规模和一般纳税人)（0不是，1是）
                        sk.qylx = kp.Any(o => new[] { "s", "b", "j" }.Contains(o.invoiceLine)) ? "0" : "1";
                        //专、普、卷、电子发票列表
                        var pzsq = new List<PZSQXX>();
                        foreach (KpPz pz_Item in pz)
                        {
                            var pz_sq = new PZSQXX();
                            // Unlike the primary path, a blank invoice kind code is not skipped
                            // here, so it still produces a PZSQXX record.
                            pz_sq.fpzl_dm = PublicVar.ChangeFPZLDM(pz_Item.invoiceLine);//发票种类代码，01表示专票 02表示普票 03发表卷票 04电子发票（暂时不开）
                            pz_sq.ssrq = string.IsNullOrEmpty(pz_Item.lockDate) ? "" : DateTime.ParseExact(pz_Item.lockDate, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyyMMdd");//锁死日期
                                                                                                                                                                                                                                //上次抄报日期  20190107102600
                            pz_sq.scbsrq = pz_Item.reportTaxStatus == "1" ?
                                                                                                 DateTime.Now.ToString("yyyyMMddHHmmss") :
                                                                                                DateTime.Now.AddDays(1 - DateTime.Now.Day - 1).ToString("yyyyMMddHHmmss");
                            //是否到报税期	0 是，1 不是
                            pz_sq.sfdbsq = pz_Item.reportTaxStatus == "1" ? "0" : "1";
                            //是否到清卡申请	0 是，1否
                            pz_sq.sfdssq = pz_Item.clearCardStatus == "1" ? "0" : "1";
                            // The equipment query provides no limits, so the single-invoice limit
                            // is fixed at "10000" and the offline fields are left empty.
                            pz_sq.dzkpxe = "10000";//单张开票限额
                            pz_sq.lxsx = "";//离线时限
                            pz_sq.lxxe = "";//离线限额
                            pz_sq.lxsyje = "";//离线剩余金额
                                              //税率
                            var sl = new List<SQSLXX>();
                            foreach (var d in PublicVar.sl)
                            {
                                if (d == "0" && (pz_sq.fpzl_dm == "0" || pz_sq.fpzl_dm == "52")) continue;  //小规模纳税人不包括0和0.01
                                if (d == "0.01" && sk.qylx == "0") continue;  ////一般纳税人不包括0.01
                                var s = new SQSLXX();
                                s.sl = d;
                                sl.Add(s);
                            }
                            pz_sq.sqslxx = sl;
                            pzsq.Add(pz_sq);
                        }
                        sk.pzsqxx = pzsq;
                        skxx.Add(sk);
                    }
                }
                return skxx;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
