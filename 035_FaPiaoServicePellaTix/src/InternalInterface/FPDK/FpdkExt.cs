/*
 * Routes a JSON request of the form {func, params} to a handler chosen by func, and "login" is the
 * only one handled. Invoke checks this wrapper, then passes params to DeviceLogin as a JSON
 * string. DeviceLogin validates the request, logs the device in and, on success, records it with
 * QyxxManager. The return value reports whether the call was processed, while the login result
 * travels in the reply's code field.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;

namespace FaPiaoService.PellaTix.InternalInterface.FPDK
{
    class FpdkExt
    {
        #region 设备登录参数
        public class DeviceLoginReq
        {
            /// <summary>
            /// The JSON key is dqbm, while the other fields bind by their own names.
            /// </summary>
            [JsonProperty("dqbm")]
            public string RegionCode;
            public string cert;
            public string password;
            /// <summary>
            /// Cast straight to DeviceType in DeviceLogin, and it stays 0 when the request omits
            /// it.
            /// </summary>
            public int deviceType = 0;

            /// <summary>
            /// Checks RegionCode, cert and password in that order and reports only the first empty
            /// or whitespace one; deviceType is not checked.
            /// </summary>
            public bool Check(out string errMsg)
            {
                if (string.IsNullOrWhiteSpace(RegionCode))
                {
                    errMsg = "地区编码不能为空!";
                    return false;
                }
                else if (string.IsNullOrWhiteSpace(cert))
                {
                    errMsg = "企业税号不能为空!";
                    return false;
                }
                else if (string.IsNullOrWhiteSpace(password))
                {
                    errMsg = "密码不能为空!";
                    return false;
                }
                errMsg = "";
                return true;
            }
        }
        #endregion

        /// <summary>
        /// 设备登录
        /// </summary>
        /// <param name="reqStr">请求参数</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="respStr">响应结果</param>
        /// <returns>10000：已处理  30001：参数错误</returns>
        static string DeviceLogin(string reqStr, out string respStr, out string errMsg)
        {
            DeviceLoginReq jReq = JsonConvert.DeserializeObject<DeviceLoginReq>(reqStr);
            if (jReq == null)
            {
                respStr = "";
                errMsg = "参数不能为空!";
                return "30001";
            }

            // A failed check returns 30001 with an empty reply before any login is tried.
            if (!jReq.Check(out errMsg))
            {
                respStr = "";
                return "30001";
            }
            FpdkLoginResp jResq = new FpdkLoginResp();

            // Login writes the reply's msg and token directly through out parameters, whatever its
            // result.
            bool isSucceed = deviceLogin.Login(out jResq.msg, out jResq.token, jReq.password, jReq.RegionCode, jReq.cert, (DeviceType)jReq.deviceType, "", "");
            if (isSucceed)
            {
                jResq.code = "0";
                // Only a successful login records the device, together with the token it just
                // received.
                QyxxManager.AddTaxDevice(jReq.cert, jReq.RegionCode, jReq.password, jResq.token);
            }
            else
            {
                jResq.code = "99";
            }
            respStr = JsonConvert.SerializeObject(jResq);
            errMsg = "";
            // A failed login still returns 10000, with code 99 inside respStr.
            return "10000";
        }
        /// <summary>
        /// 发票代开外部接口调用统一入口
        /// </summary>
        /// <param name="reqStr"></param>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static string Invoke(string reqStr, out string respStr, out string errMsg)
        {
            JObject jParams = JObject.Parse(reqStr);
            // The cast to object compares the reference itself rather than going through JToken's
            // own operator, so a missing key is caught before ToString runs.
            if ((object)jParams["func"] == null || string.IsNullOrWhiteSpace(jParams["func"].ToString()))
            {
                respStr = "";
                errMsg = "方法名不能为空!";
                return "99";
            }
            if ((object)jParams["params"] == null)
            {
                respStr = "";
                errMsg = "参数不能为空!";
                return "99";
            }
            string func = jParams["func"].ToString();

            switch (func)
            {
                case "login":
                    // For {"func":"login","params":{...}}, only the inner params object is passed
                    // on, re-serialized as a string.
                    return DeviceLogin(JsonConvert.SerializeObject(jParams["params"]), out respStr, out errMsg);
                default:
                    respStr = "";
                    errMsg = "不存在的方法名：" + func;
                    return "99";
            }
        }
    }
}
