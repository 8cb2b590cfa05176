/*
 * Asks the HebServiceUrl service which channel is in use and stores the answer in
 * PublicVar.TongDao, where "hubei" becomes "1" and "beijing" becomes "0".
 */
using QuaneTia;
using HubPath;
using Newtonsoft.Json.Linq;
using WinService;

namespace HubPath
{
    class JxCharge
    {
        #region 更新为最新的唯一通道
        /// <summary>
        /// 查询通道：北京的beijing，湖北的hubei
        /// </summary>
        public static void QueryCharge()
        {
            string addr = PelteriaRegister.HebServiceUrl + "selectPassageWay";

            // Posts an empty body, and the reply must be JSON, since JObject.Parse throws on
            // anything else.
            string strRsp = WinService.HttpHelper.HttpPost(addr, "");

            JObject json = JObject.Parse(strRsp);
            if (json["code"] + "" == "200")
            {
                switch (json["data"]["code"] + "")
                {
                    case "hubei":
                        PublicVar.TongDao = "1";
                        break;
                    case "beijing":
                        PublicVar.TongDao = "0";
                        break;
                    // Any other code, or a reply whose code is not "200", leaves TongDao at its
                    // earlier value.
                    default:
                        break;
                }
            }
        }
        #endregion
    }
}
