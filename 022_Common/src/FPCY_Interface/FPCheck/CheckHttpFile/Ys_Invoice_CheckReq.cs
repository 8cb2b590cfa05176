/*
 * Builds a JSON body from five invoice fields by concatenation, logs it, and posts it to the
 * invoice verification endpoint under PublicVar.Url. The response text, or an error, comes back in
 * msg, and Ys_Invoice_Check parses it as JSON when the call returns true.
 */
using Newtonsoft.Json.Linq;

namespace FPCY_Interface.FPCheck.CheckHttpFile
{
    class Ys_Invoice_CheckReq
    {
        public static bool YsFPCY(string fpdm, string fphm, string kprq, string fpje, string jym,out string msg)
        {
            msg = "";
           
            string ReqParams = "{\"fpdm\":\"" + fpdm + "\",\"fphm\":\"" + fphm + "\",\"kprq\":\"" + kprq + "\",\"je\":\"" + fpje + "\",\"jym\":\"" + jym + "\"}";
            Common.LogHelper.WriteLine("查询报文Ys_Invoice_CheckReq.cs-YsFPCY()：" + ReqParams);

            //POST
            bool blnResponse = RequestHttpData.HttpResponseData(PublicVar.Url + "middleground/gateway2/fpcy/zbFpcy/invoiceVerify", ReqParams, out msg);
            return blnResponse;

        }

    }
}
