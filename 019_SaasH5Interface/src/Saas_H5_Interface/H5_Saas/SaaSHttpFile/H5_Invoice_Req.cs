/*
 * Wraps each invoice operation of the remote service as a static call. Each method turns its input
 * into a JSON string and sends it with a fixed operation name through
 * RequestHttpData.HttpResponseData. It returns that call's bool and hands back, through msg, the
 * message that call writes. Operations that take a model object serialize it with Json.NET, while
 * the status, retry and data queries build their JSON text by concatenation.
 */
using System.Text;
using Saas_H5_Interface.H5_Saas.SaaSJsonModel;
using Newtonsoft.Json;

namespace Saas_H5_Interface.H5_Saas.SaaSHttpFile
{
    /// <summary>
    /// Has no fields, so its methods share no state and can be called in any order. With no access
    /// modifier the class is internal.
    /// </summary>
    class H5_Invoice_Req
    {
        //开票提交
        public static bool Invoice_Issue(H5_Invoice_IssueE invoice, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string parameter = JsonConvert.SerializeObject(invoice);
            bool issue = RequestHttpData.HttpResponseData("h5.invoice.issue", parameter, out msg, true);
            return issue;
        }

        //发票状态查询
        public static bool OrderStatus_Query(string fpqqlsh, string nsrsbh, string fjh, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // Each value goes between quotes exactly as given: fpqqlsh "A1", nsrsbh "N1" and fjh
            // "0" give {"fpqqlsh":"A1","nsrsbh":"N1","fjh":"0"}.
            string parameter = "{\"fpqqlsh\":\"" + fpqqlsh + "\",\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\"}";
            bool orderstatus = RequestHttpData.HttpResponseData("h5.orderStatus.query", parameter, out msg, true);
            return orderstatus; 
        }

        //蓝字纸票开票提交
        public static bool Invoice_Issue_Paper(H5_Invoice_Issue invoice, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string parameter = JsonConvert.SerializeObject(invoice);
            bool issue = RequestHttpData.HttpResponseData("h5.paper.invoice.issue", parameter, out msg, true);
            return issue;
        }

        //开票失败重试
        public static bool IssuingOrder_Retry(string fpqqlsh, string nsrsbh, string fjh, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // Sends the same three-key body as the status query, but under the retry operation
            // name.
            string parameter = "{\"fpqqlsh\":\"" + fpqqlsh + "\",\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\"}";
            bool issue = RequestHttpData.HttpResponseData("h5.issuingOrder.retry", parameter, out msg, true);
            return issue;
        }

        //发票作废提交　
        public static bool FPZF_Submit(H5_InvoiceVoid_Accept fpzf, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string parameter = JsonConvert.SerializeObject(fpzf);
            bool issue = RequestHttpData.HttpResponseData("h5.invoiceVoid.accept", parameter, out msg, true);
            return issue;
        }

        //发票信息查询
        public static bool InvoiceData_Query(string nsrsbh, string fjh, string fpzl_dm, string kprqq, string kprqz, int cxys, int ts, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // The int arguments are also written inside quotes, so cxys 1 and ts 20 become
            // "cxys":"1","ts":"20". Key order differs from parameter order, with fpzl_dm placed
            // after kprqz.
            string parameter = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"kprqq\":\"" + kprqq + "\",\"kprqz\":\"" + kprqz + "\",\"fpzl_dm\":\"" + fpzl_dm + "\",\"cxys\":\"" + cxys + "\",\"ts\":\"" + ts + "\"}";
            bool issue = RequestHttpData.HttpResponseData("lanvirex.invoiceData.query", parameter, out msg, true);
            return issue;
        }
    }
}
