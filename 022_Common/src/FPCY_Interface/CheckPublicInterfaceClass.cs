/*
 * Checks an invoice through two services. It first refreshes the token, then tries
 * Ys_Invoice_Check, and falls back to Ele_Invoice_Check unless the first check fails with one of
 * the codes listed below.
 */
using FPCY_Interface.FPCheck;
using System.Linq;

namespace FPCY_Interface
{ 
    public class CheckPublicInterfaceClass
    {
        public static bool FPCYInterface(string fpzl, string fpdm, string fphm, string kprq, string nsrsbh, string fpje, string jym, out CheckModel model, out string error)
        {
            string[] codes = new string[] { "0002", "0005", "0006", "1005", "1008"};
            model = new CheckModel();
            error = "";
            FPCheck.CheckHttpFile.Zt_Token_Req.GetToken(PublicVar.appid, PublicVar.passwd, false, out error);
            bool result = false;
            string code = "";
            result = Ys_Invoice_Check.YsFPCY(fpdm, fphm, kprq, fpje, jym, out model, out code, out error);
            // A failure with a listed code is returned as is; otherwise the fallback overwrites
            // model, code and error.
            if (!result && !codes.Contains(code))
            {
                result = Ele_Invoice_Check.EleFPCY(fpzl, fpdm, fphm, kprq, nsrsbh, fpje, jym, out model, out code, out error);
            }
            return result;
        }
    }
}
