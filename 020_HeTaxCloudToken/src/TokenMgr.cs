using System;
using System.IO;
using System.Net;
using System.Text;
using HeTaxCloudToken.Common;
using HeTaxCloudToken.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HeTaxCloudToken
{
    /// <summary>
    /// 税务云令牌：取令牌、续期、下单（地址取 TaxCloudCfg.ini [taxcloud] url）
    /// </summary>
    public static class TokenMgr
    {
        public static string CfgFile = AppDomain.CurrentDomain.BaseDirectory + "TaxCloudCfg.ini";

        public static string Url
        {
            get { return new FaPiaoService.PellaTix.CommonBase.Config.IniFile(CfgFile).ReadString("taxcloud", "url", "http://api.taxcenter.example/CloudTaxCenter/v1.0"); }
        }

        public static bool GetAccessToken(ref string accessToken, ref string token, string qysh)
        {
            string errMsg = "";
            string itemCode = "";
            return GetAccessToken_v2(ref accessToken, ref token, qysh, "", ref errMsg, ref itemCode, false, true);
        }

        /// <summary>
        /// 取令牌；项目未开通或过期时 itemCode 返回应答报文（itemResult：3000 需续期，4000 需下单）
        /// </summary>
        public static bool GetAccessToken_v2(ref string accessToken, ref string fkey, string qysh, string xmbmCodes, ref string errMsg, ref string itemCode, bool checkItem, bool base64)
        {
            AccessTokenBeforeModel req = new AccessTokenBeforeModel();
            req.qysh = qysh;
            string body = JsonConvert.SerializeObject(req);
            if (base64) body = Base64Encrypt.EncodeBase64("utf-8", body);
            string url = Url + "/getAccessToken" + (checkItem ? "?itemCodes=" + Uri.EscapeDataString(xmbmCodes) : "");
            string resp = Post(url, body, ref errMsg);
            if (resp == null) return false;
            if (base64) resp = Base64Encrypt.DecodeBase64("utf-8", resp);
            GetTokenResp tr = JsonConvert.DeserializeObject<GetTokenResp>(resp);
            errMsg = tr.msg;
            if (tr.code != "200")
            {
                itemCode = tr.itemResult != null && tr.itemResult.Count > 0 ? resp : "";
                return false;
            }
            accessToken = tr.token;
            fkey = tr.token;
            return true;
        }

        public static bool OnlineRenewal(string qysh, string itemCode, ref string errMsg)
        {
            OnlineRenewalReq req = new OnlineRenewalReq();
            req.taxpayerId = qysh;
            req.itemCode = itemCode;
            string resp = Post(Url + "/onlineRenewal", JsonConvert.SerializeObject(req), ref errMsg);
            if (resp == null) return false;
            JObject jo = JObject.Parse(resp);
            errMsg = (string)jo["msg"];
            return (string)jo["code"] == "200";
        }

        public static bool OnlineOrdering(string qysh, string qymc, string dqbm, string itemCode, ref string pdfurl, ref string errMsg)
        {
            OnlineOrderingReq req = new OnlineOrderingReq();
            req.taxpayerId = qysh;
            req.corpName = qymc;
            req.areaCode = dqbm;
            req.itemCode = itemCode;
            string resp = Post(Url + "/onlineOrdering", JsonConvert.SerializeObject(req), ref errMsg);
            if (resp == null) return false;
            JObject jo = JObject.Parse(resp);
            errMsg = (string)jo["msg"];
            pdfurl = (string)jo["pdfUrl"] ?? "";
            return (string)jo["code"] == "200";
        }

        static string Post(string url, string body, ref string errMsg)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    wc.Headers[HttpRequestHeader.ContentType] = "application/json";
                    return wc.UploadString(url, body);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return null;
            }
        }
    }
}
