/*
 * The COM class behind IInv_51_Token. Tokens and the HB platform registration go through
 * PublicInterface._51CaToken; the ZB platform calls go to the 365 centre through
 * PackRequset.Pack_EN365, whose address system.ini [LANVIREX] url sets. A centre reply counts as
 * done when its code is "0" and its msg is "success"; data then holds the platform's own answer.
 */
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PublicInterface;
using System;
using System.Runtime.InteropServices;

namespace InvIntf_H5
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("9B470C29-A922-45ED-A6FA-D953A5A90082")]
    public class Inv_51_Token : IInv_51_Token
    {
        /// <summary>0:资质测试 1:资质生产 2:自研测试 3:自研生产; PublicVar picks its platform code, certificate and keys by it.</summary>
        public static int ZBtokenFlag = 0;

        public bool GetToken(string Qysh, ref string ErrorMsg)
        {
            string tokenOrErr;
            bool rst = _51CaToken.GetToken(out tokenOrErr, Qysh) == 1;
            ErrorMsg = tokenOrErr;
            return rst;
        }

        public bool getZbPtsToken(string nsrsbh, ref string dataMsg)
        {
            string code = "";
            JObject data;
            if (!Call365("getZbPtsToken", new { dlfs = "01", nsrsbh }, ref dataMsg, ref code, out data)) return false;
            dataMsg = data["code"].ToString() == "000" ? data["token"].ToString() : data["msg"].ToString();
            return true;
        }

        public bool getZbPtsH5PageUrl(string nsrsbh, string ym, ref string dataMsg, ref string code)
        {
            JObject data;
            if (!Call365("getZbPtsH5PageUrl", new { nsrsbh, ym }, ref dataMsg, ref code, out data)) return false;
            dataMsg = data["url"].ToString();
            return true;
        }

        public bool getH5PageUrl(string qysh, string ym, ref string dataMsg, ref string code)
        {
            string tokenOrErr;
            int rst = _51CaToken.GetToken(out tokenOrErr, qysh);
            code = rst.ToString();
            dataMsg = rst == 1 ? new InvSqmdl().UrlSqmdl(tokenOrErr, ym) : tokenOrErr;
            return rst == 1;
        }

        public bool zbPtsXd(string nsrsbh, string nsrmc, string phone, string email, string sqxmdm, string sqxmmc, out string errMsg)
        {
            string code = "";
            JObject data;
            errMsg = "";
            return Call365("zbPtsXd", new { nsrsbh, nsrmc, phone, email, sqxmdm, sqxmmc }, ref errMsg, ref code, out data);
        }

        public bool zbPtsXd_Ex(string nsrsbh, string nsrmc, string phone, string email, out string errMsg)
        {
            return zbPtsXd(nsrsbh, nsrmc, phone, email, "25100016,25100005", "销项发票开具服务（增强版）,销项发票查询服务（免授权）", out errMsg);
        }

        public bool QyFwsZc(string qymc, string qysh, string sj, out string ErrorMsg, string email = "", string kpr = "", string dzdh = "", string yhzh = "")
        {
            string code = "";
            JObject data;
            ErrorMsg = "";
            return Call365("QyFwsZc", new { qymc, qysh, sj, email, kpr, dzdh, yhzh }, ref ErrorMsg, ref code, out data);
        }

        public bool getHbPtsToken(string nsrsbh, ref string dataMsg)
        {
            string tokenOrErr;
            bool rst = _51CaToken.GetToken(out tokenOrErr, nsrsbh, true) == 1;
            dataMsg = tokenOrErr;
            return rst;
        }

        public bool HbFwsZc(out string errMsg, string corpName, string ratepayersCode, string contractsPhone, string contractsEmail)
        {
            return _51CaToken.QyRegister(out errMsg, ratepayersCode, corpName, contractsEmail, contractsPhone);
        }

        public bool HbPtsXd(out string errMsg, string qysh, string qymc, string xmbm = "25100017,25100015,25100005")
        {
            string code = "";
            JObject data;
            errMsg = "";
            return Call365("HbPtsXd", new { qysh, qymc, xmbm }, ref errMsg, ref code, out data);
        }

        /// <summary>
        /// Posts one named call to the 365 centre; msg and code take the reply's, or the error text.
        /// </summary>
        private static bool Call365(string method, object param, ref string msg, ref string code, out JObject data)
        {
            data = null;
            try
            {
                string[] request = PackRequset.Pack_EN365(method, JsonConvert.SerializeObject(param)).Split('?');
                JObject resultObj = JObject.Parse(HttpTlsHelper.Post(request[0], request[1]));
                code = resultObj["code"].ToString();
                msg = resultObj["msg"].ToString();
                data = resultObj["data"] as JObject;
                return code == "0" && msg == "success";
            }
            catch (Exception err)
            {
                msg = err.Message;
                return false;
            }
        }
    }
}
