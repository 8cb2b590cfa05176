/*
 * Tianjin's unit social insurance fee calls (df_dwsbf's region 12): the request goes to the
 * e-tax host of the company's login with the fee session that the login holds (JSESSIONID and
 * route), as ShenBao sends its calls.
 */
using System.Collections.Generic;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax;
using FaPiaoService.PellaTix.InternalInterface.QDPT;
using Newtonsoft.Json.Linq;

namespace FaPiaoService.PellaTix.ExternalInterface.dwsbf
{
    class tianjin_dwsbf
    {
        public static string main(string data, out string out_data, out string errMsg)
        {
            out_data = "";
            JObject jp = JObject.Parse(data);
            string type = (jp["type"] + "").Trim();
            if (!QDPTIterface.QGB && QDPTIterface.get_using_APP() && type != "97") type = "98";
            LoginCache qyxx = new LoginCache();
            qyxx.qysh = (jp["qysh"] + "").Trim();
            if (!QDPTIterface.GetQyxx_local_first(qyxx.qysh + (jp["account"] + "").Trim() + type, ref qyxx) || qyxx.DwsbfSession.JSESSIONID == "")
            {
                errMsg = "单位社保费未登录";
                return "49001";
            }
            Dictionary<string, string> session = new Dictionary<string, string>
            {
                { "JSESSIONID", qyxx.DwsbfSession.JSESSIONID },
                { "route", qyxx.DwsbfSession.route }
            };
            return ShenBao.relay(data, "https://" + qyxx.etax_host, session, out out_data, out errMsg);
        }
    }
}
