/*
 * The HeBei e-tax login wrapper: the e-tax login (033 tokenadmin.postlogin), the jump from the e-tax
 * ticket into the deduction platform (HeBei.FPDK.noDeviceLogin) and the taxpayer's registered staff
 * ("<EtaxHost>nsrxx/query/bsry", with the ticket cached for the tax number in ETaxLogin).
 */
using FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK;
using InterfaceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace FaPiaoService.PellaTix.ExternalInterface.HuBei
{
    class pelteria_etax_x86
    {
        public enum ErrorCode
        {
            None = 0,
            SUCCESS = 0,
            Failed = 1,
        }

        public static ErrorCode GotoFpdkHeBei(CookieCollection cookies, out string token, out string type, out string errMsg)
        {
            errMsg = "";
            type = "";
            if (!noDeviceLogin.login_hebei(cookies["DZSWJ_TGC"]?.Value ?? "", ref errMsg, out token))
                return ErrorCode.Failed;
            type = "0";
            errMsg = "成功";
            return ErrorCode.SUCCESS;
        }

        public static ErrorCode LoginFpdkHeBei(string nsrsbh, string username, string password, out string token, out string responseStr, out string errMsg)
        {
            token = "";
            responseStr = "";
            string back = tokenadmin.postlogin(nsrsbh, username, password, new CookieContainer());
            if (!tokenadmin.readlogin(back, out string dzswjTgc, out errMsg))
                return ErrorCode.Failed;
            CookieCollection cookies = new CookieCollection { new Cookie("DZSWJ_TGC", dzswjTgc) };
            ErrorCode code = GotoFpdkHeBei(cookies, out token, out responseStr, out errMsg);
            return code;
        }

        public static ErrorCode GetUserEtaxHeBei(string nsrsbh, out HeBeiEtaxUser user, out string errMsg)
        {
            errMsg = "";
            user = null;
            ETaxLogin.TGC tgc = ETaxLogin.getTGC(nsrsbh).FirstOrDefault();
            if (tgc == null)
            {
                errMsg = "请先登录电子税务局";
                return ErrorCode.Failed;
            }
            JObject back = noDeviceLogin.post("nsrxx/query/bsry", JsonConvert.SerializeObject(new { nsrsbh = nsrsbh }), tgc.dzswjTgc, ref errMsg);
            if (back == null)
                return ErrorCode.Failed;
            user = new HeBeiEtaxUser { code = "0", msg = "成功", data = back["value"].ToObject<List<HeBeiEtaxUserInfo>>() };
            return ErrorCode.SUCCESS;
        }
    }

    class HeBeiEtaxUser
    {
        public string code = "";
        public string msg = "";
        public List<HeBeiEtaxUserInfo> data;
    }

    class HeBeiEtaxUserInfo
    {
        public string bsrType = "", xm = "", sfzjhm = "", mobile = "", bdgxId = "", showInfo = "";
    }
}
