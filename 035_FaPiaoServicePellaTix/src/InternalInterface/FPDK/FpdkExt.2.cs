/*
 * Dispatches {func, params} JSON requests for the deduction device; only "login" is routed.
 * DeviceLogin validates a DeviceLoginReq, calls deviceLogin.Login and, on success, registers the
 * device in QyxxManager's cache together with the returned token. The return string is "99" for a
 * dispatch error, "30001" for bad parameters and "10000" otherwise, and respStr's code ("0" or
 * "99") carries the login outcome. Unlike Cert.Invoke, no exception is caught here, so malformed
 * JSON throws to the caller.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FaPiaoService.PellaTix.InternalInterface.FPDK
{
    class FpdkExt
    {   
        private static string DeviceLogin(string reqStr, out string respStr, out string errMsg)
        {
            var req = JsonConvert.DeserializeObject<DeviceLoginReq>(reqStr);
            // DeserializeObject returns null when params is JSON null.
            if (req == null)
            {
                respStr = "";
                errMsg = "参数不能为空!";
                return "30001";//参数错误
            }
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return "30001";//参数错误
            }

            var resp = new FaPiaoService.PellaTix.ExternalInterface.HuBei.FpdkLoginResp();

            // deviceType is cast to the device enum without a range check. Check's message labels
            // cert as the enterprise tax number.
            bool success = deviceLogin.Login(out resp.msg, out resp.token, req.password, req.dqbm, req.cert, (ExternalInterface.HeBei.Device.DeviceType)req.deviceType, "", "");

            if (success)
            {
                resp.code = "0";
                // The cache is filled only after a successful login, using the same cert, dqbm and
                // password plus the new token.
                QyxxManager.AddTaxDevice(req.cert, req.dqbm, req.password, resp.token);//加载缓存
            }    
            else
                resp.code = "99";

            // "10000" is returned even when the login fails; callers must read resp.code.
            respStr = JsonConvert.SerializeObject(resp);
            errMsg = "";
            return "10000";
        }

        public static string Invoke(string reqStr, out string respStr, out string errMsg)
        {
            JObject reqJo = JObject.Parse(reqStr);

            if (reqJo["func"] == null || string.IsNullOrWhiteSpace(reqJo["func"].ToString()))
            {
                respStr = "";
                errMsg = "方法名不能为空!";
                return "99";
            }
            if (reqJo["params"] == null)
            {
                respStr = "";
                errMsg = "参数不能为空!";
                return "99";
            }

            string func = reqJo["func"].ToString();

            switch (func)
            {
                case "login":
                    return DeviceLogin(JsonConvert.SerializeObject(reqJo["params"]), out respStr, out errMsg);
                default:
                    respStr = "";
                    errMsg = "不存在的方法名：" + func;
                    return "99";
            }
        }

        public class DeviceLoginReq
        {
            public string dqbm;
            public string cert;
            public string password;

            /// <summary>
            /// Checks fields in the order dqbm, cert, password and reports the first blank one;
            /// deviceType is not checked.
            /// </summary>
            public bool Check(out string errMsg)
            {
                if (string.IsNullOrWhiteSpace(dqbm))
                {
                    errMsg = "地区编码不能为空!";
                    return false;
                }

                if (string.IsNullOrWhiteSpace(cert))
                {
                    errMsg = "企业税号不能为空!";
                    return false;
                }

                if (string.IsNullOrWhiteSpace(password))
                {
                    errMsg = "密码不能为空!";
                    return false;
                }

                errMsg = "";
                return true;
            }

            /// <summary>
            /// Stays 0 when the request JSON omits deviceType.
            /// </summary>
            public int deviceType = 0;
        }
    }
}
