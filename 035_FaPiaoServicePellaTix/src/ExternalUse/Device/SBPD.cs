/*
 * Dispatches a JSON request to a tax-device query chosen by its func property. It reports a string
 * status code and passes the response text and an error message back through out parameters. SBSB
 * returns the detected USB devices as JSON, and YDSB returns the text of
 * TaxDeviceRecognition.IsExistsYDSB. 10000 marks success, 40099 a missing or unknown func, and
 * 49000 any exception, which is also logged.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace FaPiaoService.PellaTix.ExternalUse.Device
{
    class SBPD
    {


        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="reqStr">传入的参数</param>
        /// <param name="respStr">返回的数据</param>
        /// <param name="errMsg">自定义的错误信息</param>
        /// <returns>自定义状态码，10000代表成功</returns>
        public static string Invoke(string reqStr, out string respStr, out string errMsg)
        {
            try
            {
                //将传入的参数转换为对象
                JObject request = JObject.Parse(reqStr);
                string func;

                //判断方法是否为空
                if (null == request["func"] || string.IsNullOrWhiteSpace(request["func"].ToString()))
                {
                    respStr = "";
                    errMsg = "方法名不能为空!";
                    return "40099";
                }

                //取出方法名
                func = request["func"].ToString();
                // Matching is exact and case-sensitive. A non-string func such as 1 is compared as
                // its text "1".
                switch (func)
                {
                    case "SBSB":
                        return SBSB(out respStr, out errMsg);
                    case "YDSB":
                        return YDSB(out respStr, out errMsg);
                    default:
                        errMsg = "不存在的方法名：" + func;
                        respStr = "";
                        return "40099";
                }
            }
            catch (Exception ex)
            {
                // Also covers parse failures, such as input that is not a JSON object. The full
                // exception text goes back in respStr and is written to the Discern log.
                LogHelper.Log<Service>(LogFileName, ex.ToString());
                errMsg = "发生异常，请联系管理员";
                respStr = ex.ToString();
                return "49000";
            }
        }


        private const string LogFileName = "Discern";

        private static string SBSB(out string respStr, out string errMsg)
        {
            respStr = "";
            errMsg = "";

            List<TaxDeviceUsbInfo> list;
            TaxDeviceRecognition.GetTaxDeviceUsb(out list);

            respStr = JsonConvert.SerializeObject(list);
            return "10000";
        }

        private static string YDSB(out string respStr, out string errMsg)
        {
            respStr = "";
            errMsg = "";

            respStr = TaxDeviceRecognition.IsExistsYDSB().ToString();

            return "10000";
        }
    }
}
