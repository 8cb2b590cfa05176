/*
 * Heilongjiang's declarations on its e-tax portal (route ShenBao_hlj, and ShenBao's dqbm 23): the
 * request goes to that portal as ShenBao sends it to Hebei's, with the caller's headers and cookies.
 */
using System.Collections.Generic;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax;

namespace FaPiaoService.PellaTix.ExternalInterface.HeiLongJiang
{
    class hlj_etax_http
    {
        public static string main(string data, out string out_data, out string errMsg)
        {
            return ShenBao.relay(data, "https://etax.heilongjiang.chinatax.gov.cn", new Dictionary<string, string>(), out out_data, out errMsg);
        }
    }
}
