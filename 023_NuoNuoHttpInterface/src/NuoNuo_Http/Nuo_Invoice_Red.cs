/*
 * Builds requests for the nnkp business calls out of the PublicInterface models, and turns the
 * records that come back into Base64-encoded JSON inside a TaxControlOperation. InvoiceRed_Submit
 * fills a redInfoSubmitdata from an FPRedXX and a matching PublicVar.PZXX_Data entry, then submits
 * it. After that it calls GetSingleRedFPXX, which pages through getRedInfoList until it finds the
 * record with the submitted bill number; that record is answered with ywlx "91".
 * InvoiceRed_DownLoad calls redApplyDownLoad once or twice, reads one page of getRedInfoList,
 * filters it by the request fields and answers with ywlx "92".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using InterfaceModel.nono;
using PublicInterface.InterfaceModel;
using NuoNuo_Http_Interface.Comm;

namespace NuoNuo_Http_Interface.NuoNuo_Http
{
    class Nuo_Invoice_Red
    {

        /// <summary>
        ///     红字发票信息管理提交
        /// </summary>
        /// <returns></returns>
        public static bool InvoiceRed_Submit(PublicInterface.InterfaceModel.FPRedXX redXXItem, out PublicInterface.InterfaceModel.TaxControlOperation taxResult, out string error)
        {
            // taxResult stays null unless the submission and the follow-up lookup both succeed.
            taxResult = null;

            error = "";

            redInfoSubmitdata submitData = new redInfoSubmitdata();
            
            // An fjh longer than 5 characters is compared with machineCode, and a shorter one with
            // extNum. For example, "ABC123" is matched by machineCode and "1" by extNum. The first
            // matching entry is used.
            pzxxlist pzxxItem = PublicVar.PZXX_Data.FirstOrDefault(x => redXXItem.fjh.Length > 5 ? x.machineCode == redXXItem.fjh : x.extNum == redXXItem.fjh);

            if (pzxxItem == null)
            {
                error = "未找到对应的开票机号配置";
                return false;
            }

            // qdbz is "1" only when fpzl is "0" or "2" and there are more than 8 lines, so 9 lines
            // gives "1" and 8 lines gives "0". xfdzdh is split at its last space: "Road 5 0101234"
            // gives saleaddress "Road 5" and salephone "0101234", and with no space both are
            // empty. ordertotal is hjje plus hjse as doubles, so "100" and "13" give "113". kprq
            // must be in yyyyMMddHHmmss form, otherwise ParseExact throws, and nothing here
            // catches it.
            submitData = new redInfoSubmitdata()
            {
                kptype = "2",
                imbalance = "0",
                taxStatus = "true",
                qdbz = (redXXItem.fpzl == "0" || redXXItem.fpzl == "2") && redXXItem.redItem.Count() > 8 ? "1" : "0",
                invoiceLine = PublicVar.ChangeFPZLLetter(redXXItem.fpzl),
                kprq = DateTime.Now.ToString("yyyy年MM月dd天"),
                cpybz = "0",
                vehicleFlag = "0",
                buyername = redXXItem.gfmc,
                taxnum = redXXItem.gfsh,
                address = redXXItem.gfdzdh,
                account = redXXItem.gfyhzh,
                salename = redXXItem.xfmc,
                saletaxnum = redXXItem.xfsh,
                saleaddress = redXXItem.xfdzdh.Contains(" ") && redXXItem.xfdzdh.Split(' ').Count() > 1 ? redXXItem.xfdzdh.Substring(0, redXXItem.xfdzdh.LastIndexOf(' ')) : "",
                salephone = redXXItem.xfdzdh.Contains(" ") && redXXItem.xfdzdh.Split(' ').Count() > 1 ? redXXItem.xfdzdh.Substring(redXXItem.xfdzdh.LastIndexOf(' ') + 1) : "",
                saleaccount = redXXItem.xfyhzh,
                billType = redXXItem.xxblx,
                tsfs = "-1",
                bhtaxtotal = redXXItem.hjje,
                ordertotal = (Convert.ToDouble(redXXItem.hjje) + Convert.ToDouble(redXXItem.hjse)).ToString(),
                taxtotal = redXXItem.hjse,
                orderno = "",
                invoiceMode = "1",
                invoicedate = DateTime.ParseExact(redXXItem.kprq, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss"),
                fpdm = redXXItem.yfpdm,
                fphm = redXXItem.yfphm,
                machineCode = pzxxItem.machineCode,
                applyRemark = redXXItem.reqmemo,
                billNo = redXXItem.xxblsh,

                billTime = DateTime.Now.ToString("yyyy-MM-dd"),
                blueInvoiceTime = DateTime.ParseExact(redXXItem.kprq, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyyMM"),
                clerk = redXXItem.jbr,
                extensionNumber = pzxxItem.extNum,
            };

            int times = 0;

            // Each redItem line is written into submitData.detail at the same index, so detail
            // must already have a slot for every line.
            while (times < redXXItem.redItem.Length)
            {
                // A name such as "*abc*name" splits on '*' into three parts, giving goodsname
                // "name" and spbmAbb "abc". With fewer than two asterisks the whole xmmc becomes
                // goodsname and spbmAbb is empty. taxamt is xmje plus se, and yhzcbs is 0 when
                // yhzcnr is empty; otherwise yhzcnr must parse as an integer.
                submitData.detail[times] = new nnkpdetail
                {
                    goodsname = redXXItem.redItem[times].xmmc.Split('*').Count() > 2 ? redXXItem.redItem[times].xmmc.Split('*')[2] : redXXItem.redItem[times].xmmc,
                    spbmAbb = redXXItem.redItem[times].xmmc.Split('*').Count() > 2 ? redXXItem.redItem[times].xmmc.Split('*')[1] : "",
                    unit = redXXItem.redItem[times].jldw,
                    spec = redXXItem.redItem[times].ggxh,

                    num = redXXItem.redItem[times].xmsl,
                    price = redXXItem.redItem[times].xmdj,
                    spbm = redXXItem.redItem[times].spbm,
                    hsbz = 1,
                    fphxz = Convert.ToInt32(redXXItem.redItem[times].fphxz),
                    kce = redXXItem.redItem[times].kce,

                    taxrate = redXXItem.redItem[times].sl,
                    taxfreeamt = redXXItem.redItem[times].xmje ,
                    taxamt = (Convert.ToDouble(redXXItem.redItem[times].xmje) + Convert.ToDouble(redXXItem.redItem[times].se)).ToString(),
                    tax = redXXItem.redItem[times].se,
                    yhzcbs = string.IsNullOrEmpty(redXXItem.redItem[times].yhzcnr) ? 0 : Convert.ToInt32(redXXItem.redItem[times].yhzcnr),
                    lslbs = redXXItem.redItem[times].lslbs
                };

                times += 1;
            }

            // If this call fails, the message it writes into error is returned together with
            // false.
            bool result = nuonuo.Business.nnkp.redInfoSubmit(redXXItem.nsrsbh, submitData, ref error, "", "", "");

            if (result)
            {
                getRedInfoList item = new getRedInfoList();
                // The lookup narrows by the original code, number and remark, and then by bill
                // number. If no record is found, the method returns false even though the
                // submission itself went through.
                result = GetSingleRedFPXX(redXXItem.nsrsbh, redXXItem.yfpdm, redXXItem.yfphm, redXXItem.reqmemo, redXXItem.xxblsh, out item);

                if(result)
                {
                    NuoNuoJsonModel.HPXXBSCOUTPUT1 jsonModel = new NuoNuoJsonModel.HPXXBSCOUTPUT1();
                    jsonModel.RETURN.CODE = "000000";
                    jsonModel.RETURN.MESS = "信息获取成功";

                    // This reads the first REDINVREQBILL entry of a newly built model, so the
                    // model must come with at least one entry already in the list.
                    NuoNuoJsonModel.HPXXBSCOUTPUTREDINVREQBILLXX requestBillItem = jsonModel.DATA.REDINVREQBILL[0];

                    requestBillItem.REQBILLNO = item.billNo;
                    requestBillItem.RESBILLNO = item.billInfoNo;
                    requestBillItem.GFMC = item.buyerName;
                    
                    string statuDM = "";

                    // A status code is taken only when billStatus is "5" and the message contains
                    // brackets; for example, "x [E01] y" gives "E01". Otherwise STATUSDM stays
                    // empty.
                    if (item.billStatus == "5")
                    {
                        if (item.billMessage.Contains("[") && item.billMessage.Contains("]"))
                            statuDM = StringHelper.PosMid(item.billMessage, "[", "]");
                    }

                    requestBillItem.STATUSDM = statuDM;
                    requestBillItem.STATUSMC = item.billMessage;

                    // The JSON is encoded as UTF-8 bytes and then as Base64 before it is stored in
                    // ywjgms.
                    string base64Json = Convert.ToBase64String(Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(jsonModel)));

                    taxResult = new TaxControlOperation()
                    {
                        nsrsbh = redXXItem.nsrsbh,
                        fjh = redXXItem.fjh,
                        ywjgdm = "000000",
                        ywjgms = base64Json,
                        ywlx = "91",
                        tssj = DateTime.Now.ToString("yyyyMMddHHmmss")
                    };
                }
            }

            return result;
        }

        /// <summary>
        ///     红字发票信息表废除
        /// </summary>
        /// <param name="fjh">开票机号</param>
        /// <param name="xxblsh">红字发票信息表申请单号</param>
        /// <param name="xxbbh">红字发票信息表编号</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        public static bool InvoiceRed_Cancel(string nsrsbh, string fjh, string xxblsh, string xxbbh, out string error)
        {
            error = "";
            StringBuilder redInfoCancel = new StringBuilder();
            bool result = false;

            if (!result)
            {
                error = redInfoCancel.ToString();
            }

            return result;
        }

        /// <summary>
        ///     红字发票申请单查询
        /// </summary>
        /// <param name="downReq">查询条件</param>
        /// <param name="taxResult"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool InvoiceRed_DownLoad(PublicInterface.InterfaceModel.FPRedXXDownLoadInfo downReq, out PublicInterface.InterfaceModel.TaxControlOperation taxResult, out string error)
        {
            taxResult = null;

            error = "";

            bool result = false;

            // These defaults are used only when the request's pageno or pagesize is blank or
            // whitespace.
            int curPage = 1;
            int pagecount = 20;

            // A time range is sent only when both tkrq_q and tkrq_z are present. Both must be in
            // yyyyMMdd form, and they are joined as "yyyy-MM-dd,yyyy-MM-dd".
            string hasTime = string.IsNullOrEmpty(downReq.tkrq_q) || string.IsNullOrEmpty(downReq.tkrq_z) ? "0" : "1";
            string applyId = downReq.xxbbh;
            string invoicedRange = hasTime == "1" ? DateTime.ParseExact(downReq.tkrq_q, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd") + "," + DateTime.ParseExact(downReq.tkrq_z, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd") : "";
            string sellerTaxNo = "";
            // The first download passes an empty sellerTaxNo; if it fails, the method returns
            // false at once with the call's error.
            result = nuonuo.Business.nnkp.redApplyDownLoad(downReq.nsrsbh, hasTime, applyId, invoicedRange, sellerTaxNo, ref error, "", "", "");

            if (!result)
                return result;

            // When xxbfw is anything other than "1", a second download runs with gfsh passed as
            // sellerTaxNo, and it must also succeed.
            if (downReq.xxbfw != "1")
            {
                sellerTaxNo = downReq.gfsh;
                result = nuonuo.Business.nnkp.redApplyDownLoad(downReq.nsrsbh, hasTime, applyId, invoicedRange, sellerTaxNo, ref error, "", "", "");

                if (!result)
                    return result;
            }

            getRedInfoListdata det = new getRedInfoListdata();
            // Only the one requested page is read, so the filters below and ALLCOUNT apply to that
            // page alone.
            result = nuonuo.Business.nnkp.getRedInfoList(downReq.nsrsbh, "", "", "", ref error, ref det, string.IsNullOrWhiteSpace(downReq.pageno) ? curPage.ToString() : downReq.pageno, string.IsNullOrWhiteSpace(downReq.pagesize) ? pagecount.ToString() : downReq.pagesize, "", "", "");

            if (!result)
                return result;

            List<getRedInfoList> list = det.list;

            // Each criterion that is not empty narrows the list further. Any exception, such as
            // Where receiving a null det.list, is reported as a query failure.
            try
            {
                if (!string.IsNullOrEmpty(downReq.fpzl))
                    list = list.Where(x => x.invoiceLine == PublicVar.ChangeFPZLLetter(downReq.fpzl)).ToList();

                if (!string.IsNullOrEmpty(downReq.gfsh))
                    list = list.Where(x => x.buyerTaxNo == downReq.gfsh).ToList();

                if (!string.IsNullOrEmpty(downReq.xfsh))
                    list = list.Where(x => x.sellerTaxNo == downReq.xfsh).ToList();

                if (!string.IsNullOrEmpty(downReq.xxbbh))
                    list = list.Where(x => x.billInfoNo == downReq.xxbbh).ToList();
            }
            catch(Exception)
            {
                error = "数据查询失败";
                return false;
            }

            // The list can be null here only when det.list was null and no filter ran.
            if(list == null)
            {
                error = "未查询到数据";
                return false;
            }

            if (list.Count < 0)
            {
                error = "该时间段未成功查询到数据";
                return true;
            }

            NuoNuoJsonModel.HPXXBJGOUTPUT jsonModel = new NuoNuoJsonModel.HPXXBJGOUTPUT();

            jsonModel.RETURN.CODE = "000000";
            jsonModel.RETURN.MESS = "信息获取成功";
            jsonModel.DATA.ALLCOUNT = list.Count.ToString();

            foreach (var item in list)
            {
                NuoNuoJsonModel.HPXXBJGREDINVREQBILLXX billItem = new NuoNuoJsonModel.HPXXBJGREDINVREQBILLXX();
                billItem.REQBILLNO = item.billNo;
                billItem.RESBILLNO = item.billInfoNo;
                string statuDM = "";

                if (item.billStatus == "5")
                {
                    if (item.billMessage.Contains("[") && item.billMessage.Contains("]"))
                        statuDM = StringHelper.PosMid(item.billMessage, "[", "]");
                }

                billItem.STATUSDM = statuDM;
                billItem.STATUSMC = item.billMessage;
                billItem.BILLTYPE = item.billType;
                billItem.YFPDM = item.oriInvoiceCode;
                billItem.YFPHM = item.oriInvoiceNumber;
                billItem.SZLB = item.taxType;

                // The value is "1" when at least two detail lines share the same tax rate. Rates
                // 13, 13 and 6 give "1", while 13 and 6 give "0".
                billItem.ISMUTIRATE = item.invoiceRedApplyDetails != null && item.invoiceRedApplyDetails.GroupBy(x => x.taxrate).Any(x => x.Count() > 1) ? "1" : "0";

                // billTime must be in yyyyMMddHHmmss form and is cut down to yyyyMMdd; a value in
                // another form throws here.
                billItem.DATE = DateTime.ParseExact(item.billTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyyMMdd");
                billItem.XFSH = item.sellerTaxNo;
                billItem.XFMC = item.sellerName;
                billItem.GFSH = item.buyerTaxNo;
                billItem.GFMC = item.buyerName;
                billItem.HJJE = item.taxExcludedAmount;
                billItem.HJSE = item.taxAmount;
                billItem.REQMEMO = item.applyRemark;
                billItem.YYSBZ = item.businessTaxCode;

                jsonModel.DATA.REDINVREQBILL.Add(billItem);
            }

            string base64Json = Convert.ToBase64String(Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(jsonModel)));

            taxResult = new TaxControlOperation()
            {
                nsrsbh = downReq.nsrsbh,
                fjh = downReq.fjh,
                ywjgdm = "000000",
                ywjgms = base64Json,
                ywlx = "92",
                tssj = DateTime.Now.ToString("yyyyMMddHHmmss")
            };

            return result;
        }

        /// <summary>
        /// 获取红字发票单
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fpdm"></param>
        /// <param name="fphm"></param>
        /// <param name="applyRemark"></param>
        /// <param name="billNo"></param>
        /// <param name="redFPXX"></param>
        /// <returns></returns>
        private static bool GetSingleRedFPXX(string nsrsbh, string fpdm, string fphm, string applyRemark, string billNo, out getRedInfoList redFPXX)
        {
            // The caller always receives an instance, and it is an empty one when no record
            // matches.
            redFPXX = new getRedInfoList();

            bool result = false;
            bool hasNext = true;
            string error = "";
            int curPage = 1;
            int pagecount = 20;

            // Pages are requested one at a time. The loop stops on a match, on a failed call, or
            // once aCount is at or below the number of records covered so far. For example, with
            // aCount "45", pages 1 and 2 cover 20 and 40 records and the loop goes on, while page
            // 3 covers 60 and ends it.
            while(true)
            {
                getRedInfoListdata det = new getRedInfoListdata();
                bool business_result = nuonuo.Business.nnkp.getRedInfoList(nsrsbh, fpdm, fphm, applyRemark, ref error, ref det, curPage.ToString(), pagecount.ToString(), "", "", "");

                if (business_result)
                {
                    getRedInfoList item = new getRedInfoList();
                    item = det.list.FirstOrDefault(x => x.billNo == billNo);

                    if (item != null)
                    {
                        redFPXX = item;
                        result = true;
                        break;
                    }
                    else
                    {
                        // aCount must parse as an integer; otherwise int.Parse throws out of the
                        // loop.
                        if (int.Parse(det.aCount) <= curPage * pagecount)
                            hasNext = false;
                    }
                }
                else
                {
                    hasNext = false;
                }

                curPage += 1;

                if (!hasNext)
                    break;
            }

            return result;
        }
    }
}
