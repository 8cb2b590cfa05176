using System;
using System.Text;

namespace Saas_H5_Interface.H5_Saas.SaaSHttpFile
{
    class H5_Invoice_Operate_Req
    {
        //发票库存下载
        public static bool InvoiceInventoryDownload_Submit(string nsrsbh, string fjh, string pzlx, out StringBuilder msg)
        {
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"pzlx\":\"" + pzlx + "\"}";
            return RequestHttpData.HttpResponseData("h5.invoiceInventoryDownload.submit", data, out msg, true);
        }
        //发票上传
        public static bool InvoiceUpload_Submit(string nsrsbh, string fjh, string fpdm, string fphm, out StringBuilder msg)
        {
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"fpdm\":\"" + fpdm + "\",\"fphm\":\"" + fphm + "\"}";
            return RequestHttpData.HttpResponseData("h5.invoiceUpload.submit", data, out msg, true);
        }
        //发票库存回收
        public static bool InvoiceRecovery_Submit(string nsrsbh, string fjh, string ssyf, string fpdm, string fpqh, string fpzh, out StringBuilder msg)
        {
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"ssyf\":\"" + ssyf + "\",\"fpdm\":\"" + fpdm + "\",\"fpqh\":\"" + fpqh + "\",\"fpzh\":\"" + fpzh + "\"}";
            return RequestHttpData.HttpResponseData("h5.invoiceRecovery.submit", data, out msg, true);
        }
        //发票打印数据查询
        public static bool InvoicePrintData_Query(string nsrsbh, string fjh, string fp_dm, string fp_hm, string kprq, string hjbhsje, string kphjse, string fpzl_dm, string jym, out StringBuilder msg)
        {
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"fp_dm\":\"" + fp_dm + "\",\"fp_hm\":\"" + fp_hm + "\",\"kprq\":\"" + kprq + "\",\"hjbhsje\":\"" + hjbhsje
                + "\",\"kphjse\":\"" + kphjse + "\",\"fpzl_dm\":\"" + fpzl_dm + "\",\"jym\":\"" + jym + "\"}";
            return RequestHttpData.HttpResponseData("h5.invoicePrintData.query", data, out msg, true);
        }
        //库存明细上报
        public static bool StockDetails_Submit(string nsrsbh, string fjh, out StringBuilder msg)
        {
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\"}";
            return RequestHttpData.HttpResponseData("h5.stockDetails.submit", data, out msg, true);
        }
        //库存明细查询
        public static bool StockDetails_Query(string nsrsbh, string fjh, string fpzl_dm, out StringBuilder msg)
        {
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"fpzl_dm\":\"" + fpzl_dm + "\"}";
            return RequestHttpData.HttpResponseData("h5.stockDetails.query", data, out msg, true);
        }
        //单张离线发票查询
        public static bool SingleOfflineInvoice_query(string nsrsbh, string fjh, out StringBuilder msg)
        {
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\"}";
            return RequestHttpData.HttpResponseData("h5.singleOfflineInvoice.query", data, out msg, true);
        }
        //验签失败发票查询
        public static bool SignatureVerifyFailureInvoice_Query(string nsrsbh, string fjh, out StringBuilder msg)
        {
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\"}";
            return RequestHttpData.HttpResponseData("h5.signatureVerifyFailureInvoice.query", data, out msg, true);
        }
        //库存发票查询
        public static bool Invoice_Inventory_Query(string nsrsbh, string fjh, string fpzl_dm, out StringBuilder msg)
        {
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"fpzl_dm\":\"" + fpzl_dm + "\"}";
            return RequestHttpData.HttpResponseData("lanvirex.invoiceInventory.query", data, out msg, true);
        }
    }
}
