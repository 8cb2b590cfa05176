/*
 * Adapts the shared invoicing interface to HTTP helpers. Each supported operation passes its
 * arguments and out values unchanged to a static method on Nuo_Login, Nuo_Tax_Control,
 * Nuo_Invoice_Operate, Nuo_Invoice, Nuo_Invoice_Red or nuonuo.Business.nnkp, and returns that
 * helper's boolean. The class keeps no state of its own, so calls need no set order and Login does
 * not have to run first. Operations with no helper here return false with an empty error and
 * freshly created out values, so callers must check the return value rather than the error text to
 * detect them.
 */
using NuoNuo_Http_Interface.NuoNuo_Http;
using PublicInterface;
using PublicInterface.InterfaceModel;
using System;
using System.Collections.Generic;


namespace NuoNuo_Http_Interface
{
    public class NuoNuoClass : PublicInterfaceClass
    {
        /// <summary>
        /// Nothing needs setting up because every operation calls static helpers directly.
        /// </summary>
        public void InitProgram() 
        {
        }


        //登陆，是否已经是开票单位
        public bool IsRegister(string nsrsbh, string type, string Dqbm, out string errorMsg)
        {
            // The real login happens here: the tax number, type and region code go to
            // Nuo_Login.Login, and its result is used as the answer to whether the taxpayer is
            // already an invoicing unit.
            return Nuo_Login.Login(nsrsbh, type, Dqbm, out errorMsg);
        }
        
             
         public bool SBConnectStatic(string nsrsbh, string fjh, out string msg)
        {
           // Device online status is checked by tax number and extension number through
           // Nuo_Tax_Control, with the helper's message returned in msg.
           return  Nuo_Tax_Control.DeviceOnlineStatus_Query(nsrsbh, fjh, out msg);
        }


        /// <summary>
        /// 诺诺不可用此接口 否则出现无法登陆问题
        /// </summary>
        public bool Register(string Customerid, string CustomerToken, string Dqbm, string nsrsbh, string nsrmc,  string LXR, string phone, string email, out string errorMsg)
        {
           
            // Registration is always refused with a message asking the user to register on the
            // website, so this path never contacts the remote side.
            errorMsg = "请到诺诺网站上面进行注册！";
            return false;
        }
        //企业税控设备状态信息
        public bool Tax_ControlInfo(string nsrsbh, out TaxControlInfo tax, out string error)
        {
            return Nuo_Tax_Control.Tax_ControlInfo(nsrsbh, out tax, out error);
            
        }
        //诺诺不用登陆
        public bool Login(string nsrsbh, string account, string pwd, out string error)
        {
            error = "";
            // Succeeds with an empty error and no checks; the account and password are ignored
            // because the helper login runs in IsRegister.
            return true;
        }
        //剩余发票库存查询
        public bool SurplusStockQuery(string nsrsbh, string fjh, string fpzl_dm, out List<SurplusStockInvoiceInfo> systockInfo, out string error)
        {
            return Nuo_Invoice_Operate.SurplusStockQuery(nsrsbh, fjh, fpzl_dm, out systockInfo, out error);
        }
        //发票库存详情查询
        public bool DetailStockQuery(string nsrsbh, string fjh, string fpzl_dm, out List<StockInvoiceInfo> stockInvoice, out string error)
        {
            // Forwards to StockDetails_Query, whose name differs from this method's name.
            return Nuo_Invoice_Operate.StockDetails_Query(nsrsbh, fjh, fpzl_dm, out stockInvoice, out error);
        }
        //汇总报表查询    nsrsbh纳税人识别号     fjh分机号    fpzl_dm     发票种类代码    startmonth开始月份  endmonth结束月份
        public bool SummaryReport_Query(string nsrsbh, string fjh, string fpzl_dm, DateTime startyf, DateTime endyf, out List<SummaryReport> sumPeport, out string error)
        {
            // Both DateTime bounds are passed through untouched, together with the extension and
            // invoice type code.
            return  Nuo_Tax_Control.SummaryReport_Query(nsrsbh,fjh,fpzl_dm, startyf,endyf, out sumPeport, out error);
        }
        //发起抄报清卡
        public bool TaxSummaryDeviceClear_Submit(string nsrsbh, string fjh, out List<CBQKInfo> taxResult, out string error)
        {
            // The copy-report and clear-card request maps to Nuo_Tax_Control.TaxSummary_Submit,
            // which fills one CBQKInfo list.
            return Nuo_Tax_Control.TaxSummary_Submit(nsrsbh,fjh, out taxResult, out error);
        }
        //发票库存下载
        public bool InvoiceInventoryDownload_Submit(string nsrsbh, string fjh, string pzlx,  out TaxControlOperation taxResult, out string error)
        {
            // Inventory download, upload, both resend queries, the operation query, the print-data
            // query, the non-ref FPKJ_Submit and the history query all follow this pattern: they
            // return false with an empty error and new out objects.
            taxResult = new TaxControlOperation();
            error = "";
            return false;
        }
        //开票数据上传
        public bool InvoiceUpload_Submit(string nsrsbh, string fjh, out TaxControlOperation taxResult, out string error)
        {
            taxResult = new TaxControlOperation();
            error = "";
            return false;
        }

        /// <summary>
        ///  发票回收
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">分机号</param>
        /// <param name="kprqq">开票日期起</param>
        /// <param name="kprqz">开票日前止</param>
        /// <param name="fpdm">发票代码，可为空白</param>
        /// <param name="fpqh">发票起号，可为空白</param>
        /// <param name="fpzh">发票止号，可为空白</param>
        public bool InvoiceRecovery_Submit(string nsrsbh, string fjh, DateTime kprqq, DateTime kprqz, string fpdm, string fpqh, string fpzh, Func<int, int, List<FPKJXX>, int> func, out string error)
        {
            // The callback func is handed over as is, so its two int arguments, the FPKJXX list
            // and its int result are all handled by the helper.
            return NuoNuo_Http_Interface.NuoNuo_Http.Nuo_Invoice_Operate.InvoiceRecovery_Submit(nsrsbh, fjh,  kprqq,  kprqz,  fpdm,  fpqh,  fpzh, func,out error);
        }
        //发票脱机重传查询
        public bool SingleOfflineInvoice_query(string nsrsbh, string fjh, out TaxControlOperation taxResult, out List<OffLineInvoiceInfo> failInvoiceList, out string error)
        {
            taxResult = new TaxControlOperation();
            failInvoiceList = new List<OffLineInvoiceInfo>();
            error = "";
            return false;
        }
       
        //验签发票重传查询//
        public bool SignatureVerifyFailureInvoice_Query(string nsrsbh, string fjh, out TaxControlOperation taxResult, out List<FailInvoiceInfo> failInvoiceList, out string error)
        {
            taxResult = new TaxControlOperation();
            failInvoiceList = new List<FailInvoiceInfo>();
            error = "";
            return false;
        }

        public bool FPZF_Submit(FPZFXX fpzf, out string kplx, out string zfsj, out string ddztCode, out string ddztMsg)
        {
            // Voiding sends the whole FPZFXX to Nuo_Invoice and returns the invoice kind, void
            // time and order status code and message from it.
            return NuoNuo_Http_Interface.NuoNuo_Http.Nuo_Invoice.FPZF_Submit(fpzf, out kplx, out zfsj, out ddztCode, out ddztMsg);
        }

        public bool TaxControlOperation_Query(ref TaxControlOperation taxResult, int n, out string error)
        {
            // The caller's ref object is replaced with a new empty TaxControlOperation, so
            // anything it held is dropped, and n is not used.
            taxResult = new TaxControlOperation();
            error = "";
            return false;
        }
               
        //发票红冲提交
        public bool InvoiceRed_Submit(FPRedXX redXX, out TaxControlOperation taxResult, out string error)
        {
            return Nuo_Invoice_Red.InvoiceRed_Submit(redXX, out taxResult, out error);
       }

        //根据流水号取消红冲
        public bool InvoiceRed_Cancel(string nsrsbh, string fjh, string xxblsh, string xxbbh, out string ywlsh, out string error)
        {
            // ywlsh is always returned empty because the cancel helper gives back only an error;
            // success depends on its boolean alone.
            ywlsh = "";
            return Nuo_Invoice_Red.InvoiceRed_Cancel(nsrsbh, fjh, xxblsh, xxbbh, out error);
        }
        //红冲单下载
        public bool InvoiceRed_DownLoad(FPRedXXDownLoadInfo downReq, out TaxControlOperation taxResult, out string error)
        {
            return Nuo_Invoice_Red.InvoiceRed_DownLoad(downReq, out taxResult, out error);
        }
        //发票打印查询//
        public bool InvoicePrintData_Query(string nsrsbh, string fjh, string fp_dm, string fp_hm, string kprq, string hjbhsje, string kphjse, string fpzl_dm, string jym, out string sjlx, out string fpdysj,out string error)
        {
            sjlx = "";
            fpdysj = "";
            error = "";
            return false;
        }
        //单一发票状态查询
        public bool OrderStatus_Query(ref FPKJXXBack fpkjBack, int n, out string error)
        {
            // fpkjBack is passed by ref so the helper's status results land in the caller's
            // object; n is passed on unchanged.
            return NuoNuo_Http_Interface.NuoNuo_Http.Nuo_Invoice.OrderStatus_Query(ref fpkjBack,  n, out error);
        }
        //发票开具提交
        public bool FPKJ_Submit(ref FPKJXX fpjk, out string error)
        {
            // Only this ref overload submits the invoice, and it lets the helper write results
            // back into fpjk.
            return NuoNuo_Http_Interface.NuoNuo_Http.Nuo_Invoice.FPKJ_Submit(ref fpjk,  out error);
 
        }

        /// <summary>
        /// This overload does not submit anything and always returns false with an empty
        /// FPKJXXBack; callers that need to issue an invoice must use the ref overload.
        /// </summary>
        public bool FPKJ_Submit(FPKJXX fpjk, out FPKJXXBack fpkjBack, out string error)
        {
            fpkjBack = new FPKJXXBack();
            error = "";
            return false;
        }
        //历史发票查询
        public bool InvoiceData_Query(string nsrsbh, string fjh, string fp_dm, string fp_hm, string fpzl_dm, DateTime kprqq, DateTime kprqz, Func<int, int, bool> func, out List<FPKJXX> fpxx, out string error)
        {
            fpxx = new List<FPKJXX>();
            error = "";
            return false;
        }

        /// <summary>
        /// Returns at once, so ActionMethod is never called, whatever backInput holds.
        /// </summary>
        public void BackState_Query(string nsrsbh, string fjh , BackStateInput backInput = null , Action<BackStateTaxOutput> ActionMethod = null)
        {
          
        }

        public bool IsLocal()
        {
            return false;
        }

        public bool Print(string nsrsbh, string fpqqlsh, out string invoiceId, out string error)
        {
            // nnkp.print takes error before invoiceId, the reverse of this method's order, and its
            // three trailing arguments are passed as empty strings.
            return nuonuo.Business.nnkp.print(nsrsbh, fpqqlsh, out error, out invoiceId, "", "", "");
        }



    }
}
