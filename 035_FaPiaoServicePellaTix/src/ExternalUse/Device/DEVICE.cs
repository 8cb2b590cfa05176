/*
 * The pass-through device routes: the request's business JSON (or, for the SKP, its XML) goes to
 * the device library as it is, and the library's reply comes back as the route's data.
 */
using System;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;

namespace FaPiaoService.PellaTix.ExternalUse.Device
{
    public static class DEVICE
    {
        static string LogFileName = "DEVICE";

        /// <summary>
        /// 金税盘
        /// </summary>
        public static string JSP(string data, out string out_data, out string msg)
        {
            return Call(JSPC.Instance, data, out out_data, out msg);
        }

        /// <summary>
        /// 税务UKey
        /// </summary>
        public static string SWUKEY(string data, out string out_data, out string msg)
        {
            return Call(SWUkeyC.Ins, data, out out_data, out msg);
        }

        /// <summary>
        /// 金税盘数据库查询：应答的table即查询结果
        /// </summary>
        public static string JSPDB(string data, out string out_data, out string msg)
        {
            return Call(JSPCDB.Ins, data, out out_data, out msg);
        }

        /// <summary>
        /// 税控盘
        /// </summary>
        public static string SKP(string data, out string out_data, out string msg)
        {
            out_data = "";
            msg = "";
            try
            {
                if (skpc.OperateDisk(data, out out_data) == 0)
                    return "10000";
                msg = "设备调用失败";
                return "40000";
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                msg = "发生异常，请联系管理员";
                return "49000";
            }
        }

        static string Call(DeviceBase device, string data, out string out_data, out string msg)
        {
            out_data = "";
            msg = "";
            try
            {
                if (device.Call(data, out out_data) > 0)
                    return "10000";
                msg = "设备调用失败";
                return "40000";
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                msg = "发生异常，请联系管理员";
                return "49000";
            }
        }
    }
}
