/*
 * Tianjin's declarations on its old e-tax portal (ShenBao's dqbm 12): the request goes to that
 * portal as ShenBao sends it to Hebei's, with the caller's headers and cookies.
 */
using System.Collections.Generic;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax;

namespace FaPiaoService.PellaTix.ExternalInterface.old_etax
{
    class tianjin_etax
    {
        public static string main(string data, out string out_data, out string errMsg)
        {
            return ShenBao.relay(data, "https://etax.tianjin.chinatax.gov.cn", new Dictionary<string, string>(), out out_data, out errMsg);
        }
    }
}
