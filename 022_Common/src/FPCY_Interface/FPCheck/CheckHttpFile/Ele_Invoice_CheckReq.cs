/*
 * Builds the electronic-invoice check request as JSON and sends it through RequestHttpData to the
 * elefpcy endpoint under PublicVar.Url. msg receives either the reply data or the error text.
 */
using Common;

namespace FPCY_Interface.FPCheck.CheckHttpFile
{
    class Ele_Invoice_CheckReq
    {
        public static bool EleFPCY(string fpzl, string fpdm, string fphm, string kprq, string nsrsbh, string fpje, string jym, out string msg)
        {
            msg = "";

            // The values are spliced in unescaped, so none of them may contain a double quote or a
            // backslash.
            string reqStr = "{\"invoiceType\":\"" + fpzl + "\",\"invoiceNo\":\"" + fphm + "\",\"invoiceCode\":\"" + fpdm + "\",\"invoiceDate\":\"" + kprq + "\",\"taxNo\":\"" + nsrsbh + "\",\"invoiceAmount\":\"" + fpje + "\",\"checkCode\":\"" + jym + "\"}";
            LogHelper.WriteLine("查询报文Ele_Invoice_CheckReq.cs-EleFPCY()："+ reqStr);

            bool result = RequestHttpData.HttpResponseData(PublicVar.Url + "middleground/gateway2/fpcy/v1/elefpcy", reqStr, out msg);
            return result;
        }
    }
}
