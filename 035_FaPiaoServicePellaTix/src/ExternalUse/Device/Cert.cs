/*
 * Certificate service for tax devices. Invoke parses a {func, params} JSON request and routes it,
 * with params re-serialised to a string, to HQZSXX (read certificate info), JYZSKL (verify the
 * certificate PIN) or XGZSKL (change it). The returned string is a transport status ("10000"
 * handled, "40099" bad request, "49000" exception), while the device outcome sits in the "code"
 * field of respStr. JYZSKL and XGZSKL first run HQZSXX and compare the certificate's qysh, and
 * sbbh if supplied, against the request before touching the PIN; each step builds its own
 * CSP_Device instance.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Cert;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace FaPiaoService.PellaTix.ExternalUse.Device
{
    class Cert
    {
        private static string LogFileName = "Cert";
        //证书服务主入口
        public static string Invoke(string reqStr, out string respStr, out string errMsg)
        {
            // Any exception thrown while parsing or inside a handler is logged and turned into
            // "49000", with the exception text placed in respStr.
            try
            {
                JObject reqJo = JObject.Parse(reqStr);

                if (reqJo["func"] == null || string.IsNullOrWhiteSpace(reqJo["func"].ToString()))
                {
                    respStr = "";
                    errMsg = "方法名不能为空!";
                    return "40099";
                }
                if (reqJo["params"] == null)
                {
                    respStr = "";
                    errMsg = "参数不能为空!";
                    return "40099";
                }

                string func = reqJo["func"].ToString();

                switch (func)
                {
                    case "HQZSXX":
                        // Each handler receives params as its own JSON string and parses it again.
                        return HQZSXX(JsonConvert.SerializeObject(reqJo["params"]), out respStr, out errMsg);
                    case "JYZSKL":
                        return JYZSKL(JsonConvert.SerializeObject(reqJo["params"]), out respStr, out errMsg);
                    case "XGZSKL":
                        return XGZSKL(JsonConvert.SerializeObject(reqJo["params"]), out respStr, out errMsg);
                    default:
                        errMsg = "不存在的方法名：" + func;
                        respStr = "";
                        return "40099";
                }
            }
            catch(Exception ex)
            {
                LogHelper.Log<Service>(LogFileName, ex.ToString());
                errMsg = "发生异常，请联系管理员";
                respStr = ex.ToString();
                return "49000";
            }
        }

        /// <summary>
        /// Device type codes "1" to "4" map to enum members; any other value, including an empty
        /// one, maps to UNKNOW, which the handlers reject.
        /// </summary>
        static DeviceType getDeviceType(string sblx)
        {
            switch(sblx)
            {
                case "1":
                    return DeviceType.JSP;
                case "2":
                    return DeviceType.SKP;
                case "3":
                    return DeviceType.SWUKEY;
                case "4":
                    return DeviceType.UKEY;
                default:
                    return DeviceType.UNKNOW;
            }
        }
        /// <summary>
        /// Returns "10000" whenever sblx is valid, even if the read fails. In that case respStr
        /// carries code "400" and no data, and errMsg is set by ReadCertInfo.
        /// </summary>
        private static string HQZSXX(string reqStr, out string respStr, out string errMsg)
        {
            respStr = "";
            JObject reqJo = JObject.Parse(reqStr);
            if (reqJo["sblx"] == null)
            {
                errMsg = "参数错误";
                return "40099";
            }
            DeviceType deviceType = getDeviceType(reqJo["sblx"].ToString());
            if (deviceType == DeviceType.UNKNOW)
            {
                errMsg = "参数错误";
                return "40099";
            }
            CSP_Device csp = CSP_Device.CreateInstance(deviceType);
            CertInfo cert;
            JObject respJo = JObject.Parse("{}");
            respJo["code"] = "200";
            if (csp.ReadCertInfo(out cert, out errMsg) == 0)
            {
                respJo["data"] = JObject.Parse(JsonConvert.SerializeObject(cert));
            }
            else
                respJo["code"] = "400";
            respStr = respJo.ToString();
            return "10000";
        }

        /// <summary>
        /// Requires sblx, zskl and qysh; sbbh is optional and compared only when present. A
        /// mismatch returns "40400" with plain text in respStr. If the certificate read failed,
        /// HQZSXX's code-400 JSON is passed back with "10000".
        /// </summary>
        private static string JYZSKL(string reqStr, out string respStr, out string errMsg)
        {
            respStr = "";
            JObject reqJo = JObject.Parse(reqStr);
            if (reqJo["sblx"] == null || reqJo["zskl"] == null || reqJo["qysh"] == null)
            {
                errMsg = "参数错误";
                return "40099";
            }
            string rt = HQZSXX(reqStr, out respStr, out errMsg);
            if (rt == "10000")
            {
                JObject zsxxJo = JObject.Parse(respStr);
                if (zsxxJo["code"].ToString() == "200")
                {
                    CertInfo cert = JsonConvert.DeserializeObject<CertInfo>(zsxxJo["data"].ToString());
                    if (cert.qysh != reqJo["qysh"].ToString())
                    {
                        respStr = "企业税号不一致";
                        return "40400";
                    }
                    if (reqJo["sbbh"] != null && cert.sbbh != reqJo["sbbh"].ToString())
                    {
                        respStr = "设备编号不一致";
                        return "40400";
                    }
                    DeviceType deviceType = getDeviceType(reqJo["sblx"].ToString());
                    CSP_Device csp = CSP_Device.CreateInstance(deviceType);
                    string zskl = reqJo["zskl"].ToString();
                    zsxxJo = JObject.Parse("{}");
                    // PIN check result: 0 maps to code "200" and anything else to "300"; the last
                    // two arguments are passed as empty strings.
                    zsxxJo["code"] = csp.VerifyPin(out errMsg, zskl, "", "") == 0 ? "200" : "300";
                    if (zsxxJo["code"].ToString() == "200")
                        zsxxJo["data"] = "证书口令正确";
                    if (zsxxJo["code"].ToString() == "300")
                        zsxxJo["data"] = "证书口令错误";
                    respStr = zsxxJo.ToString();
                }
            }
            return rt;
        }
        /// <summary>
        /// Same flow as JYZSKL, but a tax-number or device-number mismatch returns "400". A failed
        /// PIN change gives code "400" inside respStr, with no data message.
        /// </summary>
        private static string XGZSKL(string reqStr, out string respStr, out string errMsg)
        {
            respStr = "";
            JObject reqJo = JObject.Parse(reqStr);
            if (reqJo["sblx"] == null || reqJo["yzskl"] == null || reqJo["xzskl"] == null || reqJo["qysh"] == null)
            {
                errMsg = "参数错误";
                return "40099";
            }
            string rt = HQZSXX(reqStr, out respStr, out errMsg);
            if (rt == "10000")
            {
                JObject zsxxJo = JObject.Parse(respStr);
                if (zsxxJo["code"].ToString() == "200")
                {
                    CertInfo cert = JsonConvert.DeserializeObject<CertInfo>(zsxxJo["data"].ToString());
                    if (cert.qysh != reqJo["qysh"].ToString())
                    {
                        respStr = "企业税号不一致";
                        return "400";
                    }
                    if (reqJo["sbbh"] != null && cert.sbbh != reqJo["sbbh"].ToString())
                    {
                        respStr = "设备编号不一致";
                        return "400";
                    }
                    DeviceType deviceType = getDeviceType(reqJo["sblx"].ToString());
                    CSP_Device csp = CSP_Device.CreateInstance(deviceType);
                    string yzskl = reqJo["yzskl"].ToString();
                    string xzskl = reqJo["xzskl"].ToString();
                    zsxxJo = JObject.Parse("{}");
                    zsxxJo["code"] = csp.ChangePin(out errMsg, yzskl, xzskl, "", "") == 0 ? "200" : "400";
                    respStr = zsxxJo.ToString();
                }
            }
            return rt;
        }
    }
}
