/*
 * The bridge to the jkk_up helper (started beside this service): whether a channel (hebei_kx, ...)
 * goes through it (web config "jkk": the channel names, and the helper running), and the jm route:
 * the platform datagram cipher for a caller ({"type":"E"|"D","data":..,"key":..}).
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.InternalInterface.QDPT;
using Newtonsoft.Json.Linq;

namespace FaPiaoService
{
    public static class JkkBridge
    {
        public static bool shiyong(string name)
        {
            JObject jo = otherPro.web_config();
            return jo["jkk"] != null && jo["jkk"].ToString().Contains(name) && ProcessHelper.AppExists("jkk_up");
        }

        public static string main(string data, out string respStr, out string errMsg)
        {
            respStr = "";
            errMsg = "";
            try
            {
                JObject jo = JObject.Parse(data);
                string text = jo["data"]?.ToString() ?? "", key = jo["key"]?.ToString() ?? "";
                if (key.Length != 32 && key.Length != 48 && key.Length != 64)
                {
                    errMsg = "key须为32、48或64位十六进制";
                    return "40000";
                }
                switch (jo["type"]?.ToString())
                {
                    case "E": respStr = tool.J4_E(text, key); return "10000";
                    case "D": respStr = tool.J4_D(text, key); return "10000";
                    default: errMsg = "type须为E或D"; return "40000";
                }
            }
            catch (System.Exception e)
            {
                errMsg = e.Message;
                return "40000";
            }
        }
    }
}
