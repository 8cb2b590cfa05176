/*
 * Exposes the platform interfaces to COM clients, one method per interface code. Each typed method
 * builds its inner JSON request and sends it through _51InvPubIntf.Lanvirex_Common_Http. On success it
 * deserializes the decrypted reply left in ErrorMsg into a static holder on _51InvoiceInformation.
 * The methods ending in 2 take the request JSON as given and leave the raw reply in ErrorMsg.
 * lanvirex_taxControl_query also copies device details into PublicVar, which lanvirex_invoiceData_query_all
 * reads. Init loads settings through IniFileOpt, and none of the request methods call it.
 */
using System;
using System.Text;
using System.Linq;
using System.Web;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Common;
using System.IO.Compression;


namespace InvIntf_H5
{
    /// <summary>
    /// ClassInterfaceType.None means no class interface is generated, so COM clients reach the
    /// members through IInv_51_Intf. The fixed Guid keeps the COM class identity the same across
    /// builds.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("5EEFF27E-110F-49B1-9A01-FC91CC329B14")]
    public class Inv_51_Intf : IInv_51_Intf
    {
        public void Init()
        {
            // Calls the four IniFileOpt loaders in this order; no other method in this class calls
            // Init.
            IniFileOpt.GetCAEncryptCfg();
            IniFileOpt.GetHMacSHA256Cfg();
            IniFileOpt.GetPingTaiInfo();
            IniFileOpt.GetSqMdlCfg();
        }



        /// <summary>
        /// 4.15.1.1. 税控设备-查询接口-lanvirex.taxControl.query
        /// </summary>
        /// <param name="nsrsbh"></param>

        public bool lanvirex_taxControl_query(string nsrsbh, ref StringBuilder ErrorMsg)
        {
            // The tax number is joined into the JSON as is; for 123 the request body is
            // {"nsrsbh":"123"}.
            String req = "{\"nsrsbh\":\"" + nsrsbh + "\"}";

            bool lFuncResult = _51InvPubIntf.Lanvirex_Common_Http("lanvirex.taxControl.query", req, ref ErrorMsg);
            if (!lFuncResult)
            {
                return false;
            }
            // On success ErrorMsg holds the decrypted reply, which is read as _51TaxControl with a
            // skxx list; the first entry is taken as the current device.
            _51InvoiceInformation._51TaxCtrlInfo = JsonConvert.DeserializeObject<_51TaxControl>(ErrorMsg.ToString());
            // A null first entry means the device is not ready yet. ErrorMsg is replaced with the
            // wait message and false is returned even though the call itself succeeded.
            if (_51InvoiceInformation._51TaxCtrlInfo.skxx.FirstOrDefault() == null)
            {
                ErrorMsg = new StringBuilder("需要等待51发票助手进行上电");
                return false;
            }

            // These assignments fill the branch number, company name and machine code that later
            // calls read from PublicVar, such as the fjh sent by lanvirex_invoiceData_query_all.
            PublicVar.BranchMachineNo = _51InvoiceInformation._51TaxCtrlInfo.skxx[0].fjh;
            PublicVar.CompanyName = _51InvoiceInformation._51TaxCtrlInfo.skxx[0].nsrmc;
            PublicVar.BranchMachineNo = _51InvoiceInformation._51TaxCtrlInfo.skxx[0].fjh;
            PublicVar.MachineCode = _51InvoiceInformation._51TaxCtrlInfo.skxx[0].jspbh;

            return true;
        }


        /// <summary>
        /// 4.15.1.1. 税控设备-查询接口-lanvirex.taxControl.query
        /// 重载版本：返回原始值
        /// </summary>
        /// <param name="requset"></param>
        public bool lanvirex_taxControl_query2(string requset, ref StringBuilder ErrorMsg)
        {

            // Sends the caller's JSON unchanged and deserializes nothing; on true, ErrorMsg holds
            // the decrypted reply text.
            bool lFuncResult = _51InvPubIntf.Lanvirex_Common_Http("lanvirex.taxControl.query", requset, ref ErrorMsg);
            if (!lFuncResult)
            {
                return false;
            }
            return true;          
        }

        /// <summary>
        /// 4.15.1.2. 库存发票查询-lanvirex.invoiceInventory.query
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="fpzldm"></param>
        /// <returns></returns>
        public bool lanvirex_invoiceInventory_query(string nsrsbh, string fjh, string fpzldm, ref StringBuilder ErrorMsg)
        {
            String req = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"fpzl_dm\":\"" + fpzldm + "\"}";

            bool lFuncResult = _51InvPubIntf.Lanvirex_Common_Http("lanvirex.invoiceInventory.query", req, ref ErrorMsg);
            if (!lFuncResult)
            {
                return false;
            }

            // The reply must be a JSON array, since it is read as InvKindStock[]; it replaces the
            // previous list in _51InvoiceInformation.InvStock.
            _51InvoiceInformation.InvStock = JsonConvert.DeserializeObject<InvKindStock[]>(ErrorMsg.ToString());


            return true;
        }


        /// <summary>
        /// 4.15.1.2. 库存发票查询-lanvirex.invoiceInventory.query
        /// 重载版本：返回原始值
        /// </summary>
        /// <param name="requset"></param>
        /// <returns></returns>
        public bool lanvirex_invoiceInventory_query2(string requset, ref StringBuilder ErrorMsg)
        {

            bool lFuncResult = _51InvPubIntf.Lanvirex_Common_Http("lanvirex.invoiceInventory.query", requset, ref ErrorMsg);
            if (!lFuncResult)
            {
                return false;
            }

            return true;
        }




        /// <summary>
        /// 4.15.1.3. 发票信息查询-lanvirex.invoiceData.query
        /// </summary>
        /// <param name="qryinv"></param>
        /// <returns></returns>
        public bool lanvirex_invoiceData_query(QueryInvParam qryinv, ref StringBuilder ErrorMsg)
        {
            String req = JsonConvert.SerializeObject(qryinv);

            bool lFuncResult = _51InvPubIntf.Lanvirex_Common_Http("lanvirex.invoiceData.query", req, ref ErrorMsg);
            if (!lFuncResult)
            {
                return false;
            }
            // The reply text also stays in ErrorMsg, which lanvirex_invoiceData_query_all parses a
            // second time.
            _51InvoiceInformation.InvQuery = JsonConvert.DeserializeObject<QueryInvResp>(ErrorMsg.ToString());

            return true;
        }


        /// <summary>
        /// 4.15.1.3. 发票信息查询-lanvirex.invoiceData.query
        /// 重载版本：返回原始值
        /// </summary>
        /// <param name="requset"></param>
        /// <returns></returns>
        public bool lanvirex_invoiceData_query2(string requset, ref StringBuilder ErrorMsg)
        {

            bool lFuncResult = _51InvPubIntf.Lanvirex_Common_Http("lanvirex.invoiceData.query", requset, ref ErrorMsg);
            if (!lFuncResult)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 4.171 查询指定时间范围内的发票
        /// </summary>
        /// <param name="atartdate"></param>
        /// <param name="deadline"></param>
        /// <param name="fpzldm"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns>true once every page of the range is in; false, with ErrorMsg, when a page fails</returns>
        public bool lanvirex_invoiceData_query_all(DateTime atartdate, DateTime deadline, string fpzldm, ref StringBuilder ErrorMsg)
        {
            bool lResult = false;

            StringBuilder lInnerMsg = new StringBuilder();

            // Earlier results are cleared first, so after the call InvQueryAll holds only this
            // range's pages.
            _51InvoiceInformation.InvQueryAll.Clear();

            int lPageNum = 0;   //第??页
            // The page size sets both the ts count and the cxys offset below.
            int lPageSize = 50; //每页数量--官方要求至少50条，理论可自定义

            QueryInvParam qryinv = new QueryInvParam();
            // Taxpayer and branch come from PublicVar, so BranchMachineNo is null here unless
            // lanvirex_taxControl_query has run.
            qryinv.nsrsbh = PublicVar.TaxpayerId;
            qryinv.fjh = PublicVar.BranchMachineNo;

            // The digits in the format string are literal text to DateTime.ToString. Each bound is
            // therefore the day's yyyyMMdd followed by 000000 or 235959, 14 characters that cover
            // whole days.
            qryinv.kprqq = atartdate.ToString("yyyyMMdd" + "000000");
            qryinv.kprqz = deadline.ToString("yyyyMMdd" + "235959");
            qryinv.ts = lPageSize.ToString();
            qryinv.fpzl_dm = fpzldm;
            //通过循环分页取回所有发票Json
            do
            {
                // The offset grows by one page per successful call: 0, 50, 100 and so on.
                qryinv.cxys = (lPageNum * lPageSize).ToString();
                // The loop ends with true once the pages cover fpzs, the range's invoice count. A
                // query that returns false ends it with false: ErrorMsg holds the failure text and
                // InvQuery keeps the last successful page.
                lResult = lanvirex_invoiceData_query(qryinv, ref ErrorMsg);
                if (lResult)
                {
                    //转换返回结果
                    var retMsg = JsonConvert.DeserializeObject<QueryInvResp>(ErrorMsg.ToString());
                    _51InvoiceInformation.InvQueryAll.Add(retMsg);
                    lPageNum++;
                    if (lPageNum * lPageSize >= Convert.ToInt32(retMsg.fpzs)) return true;
                }


            } while (lResult);
            return false;
        }



        /// <summary>
        /// 4.15.1.4. 发票开具-h5.invoice.issue
        /// </summary>
        /// <param name="kpxx"></param>
        /// <returns></returns>
        public bool h5_invoice_issue(FpkjxxParam_Dp kpxx, ref StringBuilder ErrorMsg)
        {
            // Thin wrapper: no reply is deserialized, and ErrorMsg carries the decrypted reply or
            // the platform message back to the caller.
            String req = JsonConvert.SerializeObject(kpxx);
            return _51InvPubIntf.Lanvirex_Common_Http("h5.invoice.issue", req, ref ErrorMsg);
        }

        /// <summary>
        /// 4.15.1.4. 发票开具-h5.invoice.issue
        /// 重载版本：返回原始值
        /// </summary>
        /// <param name="requset"></param>
        /// <returns></returns>
        public bool h5_invoice_issue2(string requset, ref StringBuilder ErrorMsg)
        {
            return _51InvPubIntf.Lanvirex_Common_Http("h5.invoice.issue", requset, ref ErrorMsg);
        }

     

        /// <summary>
        /// 4.15.1.5. 列表接口-开票接口
        /// </summary>
        /// <param name="kpxx"></param>
        /// <returns></returns>
        public bool h5_batchBookingOrder_accept(FpkjxxParam_Dp kpxx, ref StringBuilder ErrorMsg)
        {
            String req = JsonConvert.SerializeObject(kpxx);
            return _51InvPubIntf.Lanvirex_Common_Http("h5.batchBookingOrder.accept", req, ref ErrorMsg);
        }



        /// <summary>
        /// 4.15.1.5. 列表接口-开票接口
        /// 重载版本：返回原始值
        /// </summary>
        /// <param name="requset"></param>
        /// <returns></returns>
        public bool h5_batchBookingOrder_accept2(string requset, ref StringBuilder ErrorMsg)
        {
            return _51InvPubIntf.Lanvirex_Common_Http("h5.batchBookingOrder.accept", requset, ref ErrorMsg);
        }

        /// <summary>
        /// 4.15.2.2 发票开具状态查询接口
        /// </summary>
        /// <param name="fpqqlsh"></param>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <returns></returns>
        public bool h5_orderStatus_query(string fpqqlsh, string nsrsbh, string fjh, ref StringBuilder ErrorMsg)
        {
            // The request serial number, tax number and branch number form a flat JSON object; the
            // reply replaces _51InvoiceInformation._51orderstate.
            String req = "{\"fpqqlsh\":\"" + fpqqlsh + "\",\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\"}";

            bool lFuncResult = _51InvPubIntf.Lanvirex_Common_Http("h5.orderStatus.query", req, ref ErrorMsg);
            if (!lFuncResult)
            {
                return false;
            }


            _51InvoiceInformation._51orderstate = JsonConvert.DeserializeObject<OrderStatus>(ErrorMsg.ToString());

            //不存在开票类型的key--补全为3
            if (_51InvoiceInformation._51orderstate.BillingType == null)
            {
                _51InvoiceInformation._51orderstate.BillingType = "3";
            }

            return true;
        }


        /// <summary>
        /// 4.15.2.2 发票开具状态查询接口
        /// 重载版本：返回原始值
        /// </summary>
        /// <param name="requset"></param>
        /// <returns></returns>
        public bool h5_orderStatus_query2(string requset, ref StringBuilder ErrorMsg)
        {
            bool lFuncResult = _51InvPubIntf.Lanvirex_Common_Http("h5.orderStatus.query", requset, ref ErrorMsg);
            if (!lFuncResult)
            {
                return false;
            }

            return true;

        }


        /// <summary>
        /// 4.15.2.3 开票类型查询(14接口-专用发票类型)
        /// 使用前提：开票类型跟票种类型无关，默认专用和普票都有(即使税务局那边没有该类型的增值税专票发行权)
        /// 专票：0-正数发票(不含电子)；2-蓝字发票(含电子)；51-62增值税专用发票
        /// 普票：1-负数发票(不含电子)；3-蓝字发票(含电子)；12-65增值税普通发票(含电子)；13-64增值税普通发票
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <returns></returns>
        public bool h5_invocieTypeCode_query(string nsrsbh, ref StringBuilder ErrorMsg)
        {
            String req = "{\"nsrsbh\":\"" + nsrsbh + "\"}";

            bool lFuncResult = _51InvPubIntf.Lanvirex_Common_Http("h5.invocieTypeCode.query", req, ref ErrorMsg);
            if (!lFuncResult)
            {
                return false;
            }


            _51InvoiceInformation._51invtpye = JsonConvert.DeserializeObject<InvTypeResp>(ErrorMsg.ToString());

            return true;
        }

        /// <summary>
        /// 4.15.2.3 开票类型查询(14接口-专用发票类型)
        /// 重载版本：返回原始值
        /// </summary>
        /// <param name="requset"></param>
        /// <returns></returns>
        public bool h5_invocieTypeCode_query2(string requset, ref StringBuilder ErrorMsg)
        {
           
            bool lFuncResult = _51InvPubIntf.Lanvirex_Common_Http("h5.invocieTypeCode.query", requset, ref ErrorMsg);
            if (!lFuncResult)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 4.15.2.5. 发票开具取消-h5.issueOrder.cancel
        /// </summary>
        /// <param name="fpqqlsh"></param>
        /// <param name="nsrsbh"></param>
        /// <param name="jqbh"></param>
        /// <returns></returns>
        public bool h5_issueOrder_cancel(string fpqqlsh, string nsrsbh, string jqbh, ref StringBuilder ErrorMsg)
        {
            // Unlike the other requests, cancel also sends ptsbm from _51CaToken.PlatformCode,
            // alongside the serial number, tax number and jqbh.
            String req = "{\"ptsbm\":\"" + PublicInterface._51CaToken.PlatformCode + "\",\"fpqqlsh\":\"" + fpqqlsh + "\",\"nsrsbh\":\"" + nsrsbh + "\",\"jqbh\":\""+jqbh  +  "\"}";
            return _51InvPubIntf.Lanvirex_Common_Http("h5.issueOrder.cancel", req, ref ErrorMsg);

        }

        /// <summary>
        /// 4.15.2.5. 发票开具取消-h5.issueOrder.cancel
        /// 重载版本：返回原始值
        /// </summary>
        /// <param name="requset"></param>
        /// <returns></returns>
        public bool h5_issueOrder_cancel2(string requset, ref StringBuilder ErrorMsg)
        {
            return _51InvPubIntf.Lanvirex_Common_Http("h5.issueOrder.cancel", requset, ref ErrorMsg);
        }

        /// <summary>
        /// 4.15.2.6. 纸质票录入-h5.paper.invoice.issue
        /// </summary>
        /// <param name="kpxx"></param>
        /// <returns></returns>
        public bool h5_paper_invoice_issue(FpkjxxParam_Zp kpxx, ref StringBuilder ErrorMsg)
        {
            // Paper entry serializes FpkjxxParam_Zp, while online issue and batch accept serialize
            // FpkjxxParam_Dp.
            String req = JsonConvert.SerializeObject(kpxx);
            return _51InvPubIntf.Lanvirex_Common_Http("h5.paper.invoice.issue", req, ref ErrorMsg);
        }

        /// <summary>
        /// 4.15.2.6. 纸质票录入-h5.paper.invoice.issue
        /// 重载版本：返回原始值
        /// </summary>
        /// <param name="requset"></param>
        /// <returns></returns>
        public bool h5_paper_invoice_issue2(string requset, ref StringBuilder ErrorMsg)
        {
            return _51InvPubIntf.Lanvirex_Common_Http("h5.paper.invoice.issue", requset, ref ErrorMsg);
        }

        /// <summary>
        /// 4.15.2.7 打印消息推送接口
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public bool h5_printMessage_send(_51PrintReq req, ref StringBuilder ErrorMsg)
        {
            String reqjson = JsonConvert.SerializeObject(req);
            return _51InvPubIntf.Lanvirex_Common_Http("h5.printMessage.send", reqjson, ref ErrorMsg);
        }

        /// <summary>
        /// 4.15.2.7 打印消息推送接口
        /// 重载版本：返回原始值
        /// </summary>
        /// <param name="requset"></param>
        /// <returns></returns>
        public bool h5_printMessage_send2(string requset, ref StringBuilder ErrorMsg)
        {
            return _51InvPubIntf.Lanvirex_Common_Http("h5.printMessage.send", requset, ref ErrorMsg);
        }

        /// <summary>
        /// 创建发票请求流水号
        /// </summary>
        /// <returns></returns>
        public string NewFplsh()
        {
            //通过税号+Guid生成，取末尾40个字符作为流水号
            String s = PublicVar.TaxpayerId + System.Guid.NewGuid().ToString("N");
            // Guid format N gives 32 hex digits with no hyphens. With an 18-character tax number
            // the string is 50 long, so the first 10 characters are dropped, leaving the last 8 of
            // the tax number plus the Guid. A tax number under 8 characters leaves fewer than 40,
            // and Substring throws ArgumentOutOfRangeException.
            return s.Substring(s.Length - 40, 40);
        }

        /// <summary>
        /// 发票种类字母转数字
        /// s	   增值税专用发票  
        /// c	   增值税普通发票  
        /// p      增值税电子专用发票  
        /// q	   增值税电子普通发票   
        /// </summary>
        /// <param name="fh"></param>
        /// <returns></returns>
        public string FpzlDm_CharToNum(string fh)
        {
            String m = "";
            // Matching is exact and case-sensitive; any other input, including upper-case letters,
            // returns an empty string.
            switch (fh)
            {
                case "s":
                    m = "0";
                    break;
                case "c":
                    m = "2";
                    break;
                case "p":
                    m = "51";
                    break;
                case "q":
                    m = "41";
                    break;
            }

            return m;
        }


        /// <summary>
        /// 发布3.4.9发票助手-发票红字标志-与51的参数不一致
        /// 0：正数发票
        /// 1：红字发票
        /// 
        /// 51平台
        ///  0 蓝字发票（开票后会被取消，并不会打印）
        ///  1 红字已通知
        /// </summary>
        /// <param name="fphxz_db"></param>
        /// <returns></returns>
        public string FphxzConvert(string fphxz_db)
        {
            // The value is returned unchanged, so callers get back the same flag code they pass
            // in.
            return fphxz_db;
        }


        /// <summary>
        /// 发票开具失败查询接口
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="returnMsg"></param>
        /// <returns></returns>
        public bool lanvirex_signatureVerifyFailureInvoice_query(string nsrsbh, string fjh, ref string returnMsg)
        {
            // returnMsg is cleared first and the platform message goes to a local builder, which is
            // copied to returnMsg on a false return.
            returnMsg = "";

            var funcName = "h5.signatureVerifyFailureInvoice.query";

            StringBuilder innerMsg = new StringBuilder();
            string req = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\"}";

            bool lFuncResult = _51InvPubIntf.Lanvirex_Common_Http(funcName, req, ref innerMsg);
            if (!lFuncResult)
            {
                returnMsg = innerMsg.ToString();
                return false;
            }

            var result = JsonConvert.DeserializeObject(innerMsg.ToString()) as JObject;

            // On success only the ywlsh field of the decrypted reply is passed out.
            returnMsg = result["ywlsh"].ToString();
            return true;


        }



    }
}
