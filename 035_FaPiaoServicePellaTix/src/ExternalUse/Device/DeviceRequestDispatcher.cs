/*
 * Takes device requests as JSON text, picks a handler from the "func" field, and answers with a
 * status-code string plus respStr and errMsg out values. Invoke sends SBXXCX, SBKLJY and SBKLBG to
 * handlers that check required fields, pick an IDeviceInfoService from "sblx" ("1" JspDevice for
 * queries only, "2" SkpDevice, "3" SwUkeyDevice) and turn the outcome into a JSON reply whose
 * "code" is "200" or "400". The string "40099" marks rejected input, "40000" a device call that
 * did not complete, "10000" a call that reached the device, and "49000" an exception caught in
 * Invoke. QueryInvoiceTotals sends a summing SQL query through DEVICE and formats the three totals
 * it gets back. SkpDevice wraps skpc.OperateDisk and SwUkeyDevice wraps SWUkeyC.Ins, and both fill
 * DeviceInfo and InvoiceTypeInfo objects.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FaPiaoService.PellaTix.ExternalUse.Device
{
    class DeviceRequestDispatcher
    {
        /// <summary>
        /// Name of the log that Invoke writes to when it catches an exception.
        /// </summary>
        static string LogFileName = "SBXX";

        /// <summary>
        /// Every path sets both out values. Only the catch block puts non-empty text into respStr
        /// on failure, and that text is the exception.
        /// </summary>
        public static string Invoke(string reqStr, out string respStr, out string errMsg)
        {
            try
            {
                // Malformed JSON throws here and is reported as "49000" by the catch below.
                // Handler exceptions, such as int.Parse on a bad invoice-type code, end up there
                // too.
                JObject joRequest = JObject.Parse(reqStr);

                if (joRequest["func"] == null || string.IsNullOrWhiteSpace(joRequest["func"].ToString()))
                {
                    respStr = "";
                    errMsg = "方法名不能为空!";
                    return "40099";
                }

                // Only checks that "params" exists. Each handler checks the fields it needs.
                if (joRequest["params"] == null)
                {
                    respStr = "";
                    errMsg = "参数不能为空!";
                    return "40099";
                }

                string func = joRequest["func"].ToString();

                switch (func)
                {
                    case "SBXXCX":
                        // The params object is turned back into text because each handler takes a
                        // string and parses it again.
                        return SBXXCX(JsonConvert.SerializeObject(joRequest["params"]), out respStr, out errMsg);
                    case "SBKLJY":
                        return SBKLJY(JsonConvert.SerializeObject(joRequest["params"]), out respStr, out errMsg);
                    case "SBKLBG":
                        return SBKLBG(JsonConvert.SerializeObject(joRequest["params"]), out respStr, out errMsg);
                    default:
                        errMsg = "不存在的方法名："+func;
                        respStr = "";
                        return "40099";
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes back in respStr, while errMsg carries only a
                // generic message.
                LogHelper.Log(LogFileName, ex.ToString());
                errMsg = "发生异常，请联系管理员";
                respStr = ex.ToString();
                return "49000";
            }
        }

        /// <summary>
        /// Parses reqStr again on every call. The check fails when a named field is missing or its
        /// text is empty. Whitespace-only values pass, because IsNullOrEmpty is used rather than
        /// IsNullOrWhiteSpace.
        /// </summary>
        static bool check(string reqStr, List<string> parms)
        {
            JObject joRequest = JObject.Parse(reqStr);
            foreach (var p in parms)
            {
                if (joRequest[p] == null || string.IsNullOrEmpty(joRequest[p].ToString())) 
                    return false;
            }
            return true;
        }

        static string SBXXCX(string reqStr, out string respStr, out string errMsg)
        {
            respStr = "";
            errMsg = "";
            
            JObject joRequest = JObject.Parse(reqStr);
            if (!check(reqStr, new List<string>() { "sblx" }))
            {
                errMsg = "设备类型不能为空";
                return "40099";
            }
            // A key is required only for types "2" and "3". Type "1" may omit sbkl.
            if (joRequest["sblx"].ToString() == "2" || joRequest["sblx"].ToString() == "3")
            {
                if (!check(reqStr, new List<string>() { "sbkl" }))
                {
                    errMsg = "设备口令不能为空";
                    return "40099";
                }
            }
          

            // The reply starts as code "200", and the branches below may change it to "400".
            JObject joData = JObject.Parse("{}");
            joData["code"] = "200";

           
            IDeviceInfoService sbio;
            DeviceInfo sbxx = new DeviceInfo();
            // This is the only handler that accepts "1". Any other value outside "1" to "3" is
            // rejected before a device is touched.
            switch (joRequest["sblx"].ToString())
            {
                case "1":
                    sbio = new JspDevice();
                    break;
                case "2":
                    sbio = new SkpDevice();
                    break;

                case "3":
                    sbio = new SwUkeyDevice();
                    break;
                default:
                    errMsg = "不支持此设备类型";
                    return "40099";
            }

            bool state = false;       
            string msg = "";
            // When sbkl is absent, "" is passed. If the service returns false, the method returns
            // "40000", respStr stays "", and errMsg comes from the device service.
            if (sbio.QueryDeviceInfo(joRequest["sbkl"] == null ? "" : joRequest["sbkl"].ToString(), out sbxx, out state, out msg, out errMsg))
            {
                if (state)
                {
                    // DeviceType is taken from the request, not the device, so it holds "1", "2"
                    // or "3".
                    sbxx.DeviceType = joRequest["sblx"].ToString();
                    // SerializeObject returns text, so "data" carries the device info as a JSON
                    // string nested inside the reply, not as an object.
                    joData["data"] = JsonConvert.SerializeObject(sbxx);
                }
                else
                {
                    joData["code"] = "400";
                    joData["msg"]  = msg;
                }
            
                respStr = joData.ToString();
              
                // "10000" is returned even when the device reports a failure; in that case the
                // failure shows only as code "400" and msg inside respStr.
                return "10000";
            }
            else
                return "40000";
        }

        static string SBKLJY(string reqStr, out string respStr, out string errMsg)
        {
            respStr = "";
            errMsg = "";

            JObject joRequest = JObject.Parse(reqStr);

            // All four fields must be non-empty. Unlike SBXXCX, type "1" is not accepted here.
            if (!check(reqStr, new List<string>() { "sblx" ,"sbkl","sbbh","qysh"}))
            {
                errMsg = "设备类型、设备口令、设备编号、企业税号不能为空";
                return "40099";
            }

            JObject joData = JObject.Parse("{}");
            joData["code"] = "200";

            IDeviceInfoService sbio;
            switch (joRequest["sblx"].ToString())
            {
                case "2":
                    sbio = new SkpDevice();
                    break;
                case "3":
                    sbio = new SwUkeyDevice();
                    break;
                default:
                    errMsg = "不支持此设备类型";
                    return "40099";
            }

            bool state = false;
            string msg = "";
            if (sbio.VerifyDeviceKey(joRequest["sbkl"].ToString(), joRequest["sbbh"].ToString(), joRequest["qysh"].ToString(), out state, out msg, out errMsg))
            {
                // On success, the reply stays {"code":"200"} with no msg.
                if (state)
                {               
                }
                else
                {
                    joData["code"] = "400";
                    joData["msg"] = msg;
                }

                respStr = joData.ToString();

                return "10000";
            }
            else
                return "40000";
        }

        static string SBKLBG(string reqStr, out string respStr, out string errMsg)
        {
            respStr = "";
            errMsg = "";

            JObject joRequest = JObject.Parse(reqStr);

            // Both the old key (ysbkl) and the new key (xsbkl) are required, along with device
            // number and tax id.
            if (!check(reqStr, new List<string>() { "sblx", "ysbkl", "xsbkl", "sbbh", "qysh" }))
            {
                errMsg = "设备类型、设备口令、设备编号、企业税号不能为空";
                return "40099";
            }

            JObject joData = JObject.Parse("{}");
            joData["code"] = "200";

            IDeviceInfoService sbio;
            switch (joRequest["sblx"].ToString())
            {
                case "2":
                    sbio = new SkpDevice();
                    break;
                case "3":
                    sbio = new SwUkeyDevice();
                    break;
                default:
                    errMsg = "不支持此设备类型";
                    return "40099";
            }

            bool state = false;
            string msg = "";
            // Argument order is old key, new key, device number, tax id, matching the
            // ChangeDeviceKey signature in both services.
            if (sbio.ChangeDeviceKey(joRequest["ysbkl"].ToString(), joRequest["xsbkl"].ToString(),joRequest["sbbh"].ToString(), joRequest["qysh"].ToString(), out state, out msg, out errMsg))
            {
                if (state)
                {                    
                }
                else
                {
                    joData["code"] = "400";
                    joData["msg"] = msg;
                }

                respStr = joData.ToString();
         
                return "10000";
            }
            else
                return "40000";
        }
        /// <summary>
        /// 获取开票日金额统计
        /// </summary>
        public static string QueryInvoiceTotals(string reqStr, out string respStr, out string errMsg)
        {
            // state holds DEVICE's status string. It starts as "40000", and each accepted device
            // type overwrites it with the call result.
            string state = "40000";
            string device_result = "";
            respStr = "";
            errMsg = "";

            JObject joRequest = JObject.Parse(reqStr);
            

            // The check requires nsrsbh, rqq and rqz as text fields. The dates are only placed
            // into the SQL, not checked for format.
            if (!check(reqStr, new List<string>() { "sblx", "nsrsbh", "rqq", "rqz" }))
            {
                errMsg = "设备类型、设备编号、企业税号、日期起止不能为空";
                return "40099";
            }
            switch (joRequest["sblx"].ToString())
            {
                case "1":
                    joRequest["business"] = "SJKCX";
                    // Single quotes in the dates are doubled so the values stay inside their SQL
                    // string literals. Type "1" queries the XXFP table through DEVICE.JSPDB, and
                    // JSHJ is computed as the sum of HJJE plus the sum of HJSE.
                    joRequest["sql"] = "select ifnull(sum(ifnull(HJJE,0.00)),0.00) HJJE,ifnull(sum(ifnull(HJSE,0.00)),0.00) HJSE,ifnull(sum(ifnull(HJJE,0.00))+sum(ifnull(HJSE,0.00)),0.00) JSHJ from XXFP where substr(KPRQ,0,11)>='" + joRequest["rqq"].ToString().Replace("'", "''") + "' and substr(KPRQ,0,11)<='" + joRequest["rqz"].ToString().Replace("'", "''") + "'";
                    state = DEVICE.JSPDB(joRequest.ToString(), out device_result, out errMsg);
                    break;
                case "2":
                    joRequest["business"] = "SBSJKCX";
                    // Before the request is passed to DEVICE.SWUKEY, sblx is replaced with "SKP".
                    // Type "3" uses the same query and call but keeps its original sblx.
                    joRequest["sblx"] = "SKP";
                    joRequest["sql"] = "select ifnull(sum(ifnull(hjje,0.00)),0.00) HJJE,ifnull(sum(ifnull(se,0.00)),0.00) HJSE,ifnull(sum(ifnull(jshj,0.00)),0.00) JSHJ from zzs_fpkj where substr(KPRQ,0,11)>='" + joRequest["rqq"].ToString().Replace("'", "''") + "' and substr(KPRQ,0,11)<='" + joRequest["rqz"].ToString().Replace("'", "''") + "'";
                    state = DEVICE.SWUKEY(joRequest.ToString(), out device_result, out errMsg);
                    break;
                case "3":
                    joRequest["business"] = "SBSJKCX";
                    joRequest["sql"] = "select ifnull(sum(ifnull(hjje,0.00)),0.00) HJJE,ifnull(sum(ifnull(se,0.00)),0.00) HJSE,ifnull(sum(ifnull(jshj,0.00)),0.00) JSHJ from zzs_fpkj where substr(KPRQ,0,11)>='" + joRequest["rqq"].ToString().Replace("'", "''") + "' and substr(KPRQ,0,11)<='" + joRequest["rqz"].ToString().Replace("'", "''") + "'";
                    state = DEVICE.SWUKEY(joRequest.ToString(), out device_result, out errMsg);
                    break;
                default:
                    errMsg = "不支持此设备类型";
                    return "40099";
            }
            // Any status other than "10000" is returned as is, with respStr left "".
            if (state != "10000")
                return state;
            JObject jo = JObject.Parse("{}");
            // Reads the first row of the "table" array from the device result and formats it with
            // two decimals, so 1234.5 becomes "1234.50". A missing table or row throws, and this
            // method has no catch of its own.
            jo["HJJE"] = double.Parse(JObject.Parse(device_result)["table"][0]["HJJE"].ToString()).ToString("#0.00");
            jo["HJSE"] = double.Parse(JObject.Parse(device_result)["table"][0]["HJSE"].ToString()).ToString("#0.00");
            jo["JSHJ"] = double.Parse(JObject.Parse(device_result)["table"][0]["JSHJ"].ToString()).ToString("#0.00");
            respStr = jo.ToString();
            
            
            return state;
        }


        /// <summary>
        /// 设备信息的定义
        /// </summary>
        public class DeviceInfo
        {
            /// <summary>
            /// Maps an invoice-type name to a type code and sets fplxmc to a standard name. The
            /// tests run in order and the first match wins. If nothing matches, the method returns
            /// "" and leaves fplxmc unchanged. A null code throws.
            /// </summary>
            public static string get_fplxdm(string code, ref string fplxmc)
            {
                if (code.Contains("机动车"))
                {
                    fplxmc = "机动车销售统一发票";
                    return "3";
                }
                if (code.Contains("二手车"))
                {
                    fplxmc = "二手车销售统一发票";
                    return "15";
                }
                if (code.Contains("通行费"))
                {
                    fplxmc = "通行费发票";
                    return "14";
                }
                if (code.Contains("货运"))
                {
                    fplxmc = "货运发票";
                    return "2";
                }
                if (code.Contains("通用机打"))
                {
                    fplxmc = "通用机打发票";
                    return "11";
                }

                // The electronic cases come before the plain 专 and 普 tests. For example,
                // "增值税电子专用发票" contains both 电 and 专, so it gets "8" rather than "1".
                if (code.Contains("电") && code.Contains("专"))
                {
                    fplxmc = "增值税电子专用发票";
                    return "8";

                }
                if (code.Contains("电") && code.Contains("普"))
                {
                    fplxmc = "增值税电子普通发票";
                    return "10";
                }


                if (code.Contains("专"))
                {
                    fplxmc = "增值税专用发票";
                    return "1";
                }
                if (code.Contains("普"))
                {
                    fplxmc = "增值税普通发票";
                    return "4";
                }
                // Reached only by names that contain neither 专 nor 普, because those were matched
                // above.
                if (code.Contains("卷"))
                {
                    fplxmc = "增值税普通发票(卷票)";
                    return "25";
                }

                return "";
            }
            /// <summary>
            /// Turns a device invoice-type code into a name and sets fplxdm. int.Parse throws on
            /// non-numeric text and ignores leading zeros, so "004" gives 4, which maps to "1" and
            /// the special-invoice name.
            /// </summary>
            public  static string get_fplxmc_sb(string sb_fpzldm,ref string fplxdm)
            {
                switch (int.Parse(sb_fpzldm))
                {
                    case 4:
                        fplxdm = "1";
                        return "增值税专用发票";
                    case 5:
                        fplxdm = "3";
                        return "机动车销售统一发票" ;
                    case 6:
                        fplxdm = "15";
                        return "二手车销售统一发票";
                   
                    case 7:
                        fplxdm = "4";
                        return "增值税普通发票";
                    case 25:
                        fplxdm = "25";
                        return "增值税普通发票(卷票)";
                    case 26:
                        fplxdm = "10";
                        return "增值税电子普通发票";
                    case 27:
                        break;
                    case 28:
                        fplxdm = "8";
                        return "增值税电子专用发票";
                }
                // Any value that does not return from the switch reaches this line and leaves
                // fplxdm as the caller passed it. The text shows the parsed number, so "027"
                // appears as 27.
                return "未知票种：" + int.Parse(sb_fpzldm);
                
            }
            /// <summary>
            /// These JsonProperty names are the short keys that SBXXCX writes into its "data" JSON.
            /// </summary>
            [JsonProperty("qysh")]
            public string TaxpayerId = "";
            [JsonProperty("sbbh")]
            public string DeviceNumber = "";
            [JsonProperty("fjh")]
            public string ExtensionNumber = "";
            [JsonProperty("sblx")]
            public string DeviceType = "";
            [JsonProperty("qymc")]
            public string TaxpayerName = "";
            [JsonProperty("swjgmc")]
            public string TaxOfficeName = "";
            [JsonProperty("swjgdm")]
            public string TaxOfficeCode = "";
            [JsonProperty("bbh")]
            public string VersionNumber = "";
            [JsonProperty("dqsz")]
            public string RegionSetting = "";

            /// <summary>
            /// Serialized as "fplx". Starts empty, and each device query adds one entry per type
            /// code the device reports.
            /// </summary>
            [JsonProperty("fplx")]
            public List<InvoiceTypeInfo> InvoiceTypes = new List<InvoiceTypeInfo>();
        }

        /// <summary>
        /// One invoice type as a pair: fplxdm is the code from get_fplxmc_sb's ref argument, and
        /// fplxmc is its display name.
        /// </summary>
        public class InvoiceTypeInfo
        {
            [JsonProperty("fplxdm")]
            public string InvoiceTypeCode = "";
            [JsonProperty("fplxmc")]
            public string InvoiceTypeName = "";

           
        }
    }



    /// <summary>
    /// Serves device type "2" by building skpc request envelopes and running them through
    /// skpc.OperateDisk. Each method returns true when the call completes and reports the device's
    /// own result through state and msg.
    /// </summary>
    class SkpDevice : IDeviceInfoService
    {
        
        public bool QueryDeviceInfo(string sbkl, out DeviceRequestDispatcher.DeviceInfo sbxx, out bool state, out string msg, out string errMsg)
        {

            errMsg = "";
            state = false;
            msg = "";
            sbxx = new DeviceRequestDispatcher.DeviceInfo();

            
            // The request is nested as business → bodyInput → input. Only the key field skpkl is
            // filled before sending.
            ExternalInterface.HeBei.Device.skpc.business<ExternalInterface.HeBei.Device.skpc.bodyInput<ExternalInterface.HeBei.Device.skpc.inputSKPXXCX>> requestObj = new ExternalInterface.HeBei.Device.skpc.business<ExternalInterface.HeBei.Device.skpc.bodyInput<ExternalInterface.HeBei.Device.skpc.inputSKPXXCX>>();

            requestObj.body = new ExternalInterface.HeBei.Device.skpc.bodyInput<ExternalInterface.HeBei.Device.skpc.inputSKPXXCX>() { input = new ExternalInterface.HeBei.Device.skpc.inputSKPXXCX() };
            requestObj.body.input.skpkl = sbkl;
            

            ExternalInterface.HeBei.Device.skpc.business<ExternalInterface.HeBei.Device.skpc.bodyOutput<ExternalInterface.HeBei.Device.skpc.outputSKPXXCX>> responseObj = new ExternalInterface.HeBei.Device.skpc.business<ExternalInterface.HeBei.Device.skpc.bodyOutput<ExternalInterface.HeBei.Device.skpc.outputSKPXXCX>>();
            // A result of 0 means the disk call completed. Anything else becomes "内部错误" and false,
            // which the dispatcher reports as "40000".
            int res = ExternalInterface.HeBei.Device.skpc.OperateDisk<ExternalInterface.HeBei.Device.skpc.inputSKPXXCX, ExternalInterface.HeBei.Device.skpc.outputSKPXXCX>(requestObj, out responseObj);
            if (res == 0)
            {
                // returncode "0" is the device's success. Any other value keeps state false and
                // passes returnmsg on as msg.
                if (responseObj.body.output.returncode == "0")
                {
                    state = true;

                    sbxx.DeviceNumber = responseObj.body.output.skpbh;
                    sbxx.TaxpayerId = responseObj.body.output.nsrsbh;



                    sbxx.TaxpayerName = responseObj.body.output.nsrmc;
                    sbxx.TaxOfficeName = responseObj.body.output.swjgmc;
                    sbxx.TaxOfficeCode = responseObj.body.output.swjgdm;
                    sbxx.VersionNumber = responseObj.body.output.bbh;
                    sbxx.RegionSetting = responseObj.body.output.dqsz;


                    // fplxdm is a run of three-character codes. For example, "004007026" is split
                    // into 4, 7 and 26, which map to "1", "4" and "10". A length that is not a
                    // multiple of three makes Substring throw on the last piece.
                    for (int i = 0; i < responseObj.body.output.fplxdm.Length; i += 3)
                    {
                        DeviceRequestDispatcher.InvoiceTypeInfo lx = new DeviceRequestDispatcher.InvoiceTypeInfo();

                       
                        lx.InvoiceTypeName = DeviceRequestDispatcher.DeviceInfo.get_fplxmc_sb(responseObj.body.output.fplxdm.Substring(i, 3), ref lx.InvoiceTypeCode);
                        


                           
                        sbxx.InvoiceTypes.Add(lx);
                    }

                }
                else
                {
                    msg = responseObj.body.output.returnmsg;
                  
                }

                // Returns true even when returncode is not "0", so callers must check state to
                // learn the device's result.
                return true;
            }
            else
            {
                errMsg = "内部错误";
                return false;
            }

        }

        /// <summary>
        /// Verifies the key by sending an inputKLBG request. qysh and sbbh are copied into the
        /// request.
        /// </summary>
        public bool VerifyDeviceKey(string sbkl, string sbbh, string qysh, out bool state, out string msg, out string errMsg)
        {
            errMsg = "";
            state = false;
            msg = "";

            ExternalInterface.HeBei.Device.skpc.business<ExternalInterface.HeBei.Device.skpc.bodyInput<ExternalInterface.HeBei.Device.skpc.inputKLBG>> requestObj = new ExternalInterface.HeBei.Device.skpc.business<ExternalInterface.HeBei.Device.skpc.bodyInput<ExternalInterface.HeBei.Device.skpc.inputKLBG>>();

            requestObj.body = new ExternalInterface.HeBei.Device.skpc.bodyInput<ExternalInterface.HeBei.Device.skpc.inputKLBG>() { input = new ExternalInterface.HeBei.Device.skpc.inputKLBG() };
            requestObj.body.input.nsrsbh = qysh;
            requestObj.body.input.sbbh = sbbh;

            // The same key is used as both the new key (xkl) and the old key (ykl).
            requestObj.body.input.xkl = sbkl;
            requestObj.body.input.ykl = sbkl;


            ExternalInterface.HeBei.Device.skpc.business<ExternalInterface.HeBei.Device.skpc.bodyOutput<ExternalInterface.HeBei.Device.skpc.outputKLBG>> responseObj = new ExternalInterface.HeBei.Device.skpc.business<ExternalInterface.HeBei.Device.skpc.bodyOutput<ExternalInterface.HeBei.Device.skpc.outputKLBG>>();
            int res = ExternalInterface.HeBei.Device.skpc.OperateDisk<ExternalInterface.HeBei.Device.skpc.inputKLBG, ExternalInterface.HeBei.Device.skpc.outputKLBG>(requestObj, out responseObj);
            if (res == 0)
            {
                if (responseObj.body.output.returncode == "0")
                {
                    state = true;
                }
                else
                {
                    msg = responseObj.body.output.returnmsg;
                }
                return true;
            }
            else
            {
                errMsg = "内部错误";
                return false;
            }
        }

        /// <summary>
        /// Same request shape as VerifyDeviceKey, but the old and new keys come from separate
        /// arguments.
        /// </summary>
        public bool ChangeDeviceKey(string ysbkl, string xsbkl,string sbbh, string qysh, out bool state, out string msg, out string errMsg)
        {
            errMsg = "";
            state = false;
            msg = "";

            ExternalInterface.HeBei.Device.skpc.business<ExternalInterface.HeBei.Device.skpc.bodyInput<ExternalInterface.HeBei.Device.skpc.inputKLBG>> requestObj = new ExternalInterface.HeBei.Device.skpc.business<ExternalInterface.HeBei.Device.skpc.bodyInput<ExternalInterface.HeBei.Device.skpc.inputKLBG>>();

            requestObj.body = new ExternalInterface.HeBei.Device.skpc.bodyInput<ExternalInterface.HeBei.Device.skpc.inputKLBG>() { input = new ExternalInterface.HeBei.Device.skpc.inputKLBG() };
            requestObj.body.input.nsrsbh = qysh;
            requestObj.body.input.sbbh = sbbh;

            requestObj.body.input.xkl = xsbkl;
            requestObj.body.input.ykl = ysbkl;


            
            ExternalInterface.HeBei.Device.skpc.business<ExternalInterface.HeBei.Device.skpc.bodyOutput<ExternalInterface.HeBei.Device.skpc.outputKLBG>> responseObj = new ExternalInterface.HeBei.Device.skpc.business<ExternalInterface.HeBei.Device.skpc.bodyOutput<ExternalInterface.HeBei.Device.skpc.outputKLBG>>();
            int res = ExternalInterface.HeBei.Device.skpc.OperateDisk<ExternalInterface.HeBei.Device.skpc.inputKLBG, ExternalInterface.HeBei.Device.skpc.outputKLBG>(requestObj, out responseObj);
            if (res == 0)
            {
                if (responseObj.body.output.returncode == "0")
                {
                    state = true;
                }
                else
                {
                    msg = responseObj.body.output.returnmsg;
                }
                return true;
            }
            else
            {
                errMsg = "内部错误";
                return false;
            }
        }
    }

    /// <summary>
    /// Serves device type "3" through the SWUkeyC.Ins singleton. Its calls count as completed when
    /// the returned int is greater than 0, unlike SkpDevice, which tests for 0.
    /// </summary>
    class SwUkeyDevice : IDeviceInfoService
    {

        public bool QueryDeviceInfo(string sbkl, out DeviceRequestDispatcher.DeviceInfo sbxx, out bool state, out string msg, out string errMsg)
        {
            sbxx = new DeviceRequestDispatcher.DeviceInfo();
            errMsg = "";
            state = false;
            msg = "";

            ExternalInterface.HeBei.Device.SWUkeyC.SKSBXX skxx;
            int res;
            // Both branches make the same call, so a null or empty key is sent as "".
            if (!string.IsNullOrEmpty(sbkl))
            {
                res = ExternalInterface.HeBei.Device.SWUkeyC.Ins.SKSBXXCX(sbkl, out skxx);
            }
            else
                res = ExternalInterface.HeBei.Device.SWUkeyC.Ins.SKSBXXCX("",  out skxx);
            
            if (res > 0)
            {
                if (skxx.returncode == "0")
                {
                    state = true;

                    sbxx.DeviceNumber = skxx.sbbh;
                    sbxx.TaxpayerId = skxx.nsrsbh;
                    sbxx.TaxpayerName = skxx.nsrmc;
                    sbxx.TaxOfficeName = skxx.swjgmc;
                    sbxx.TaxOfficeCode = skxx.swjgdm;
                    sbxx.VersionNumber = skxx.bbh;
                    sbxx.RegionSetting = skxx.dqsz;

                    // Here fplxdm is a collection of code strings, and each one goes straight to
                    // get_fplxmc_sb.
                    foreach (var item in skxx.fplxdm)
                    {
                        DeviceRequestDispatcher.InvoiceTypeInfo lx = new DeviceRequestDispatcher.InvoiceTypeInfo();

                        lx.InvoiceTypeName = DeviceRequestDispatcher.DeviceInfo.get_fplxmc_sb(item, ref lx.InvoiceTypeCode);


                        sbxx.InvoiceTypes.Add(lx);
                    }

                }
                else
                {              
                        msg = skxx.returnmsg;
                }
                return true;
            }
            else
            {
                errMsg = "内部错误";
                return false;
            }
        }

        public bool VerifyDeviceKey(string sbkl, string sbbh, string qysh, out bool state, out string msg, out string errMsg)
        {
            errMsg = "";
            DeviceRequestDispatcher.DeviceInfo sbxx = new DeviceRequestDispatcher.DeviceInfo();
            state = false;
            msg = "";

            // First reads the device with the given key. If that call does not complete,
            // verification stops with the query's errMsg.
            if (!QueryDeviceInfo(sbkl, out sbxx, out state, out msg, out errMsg))
                return false;

            // The number check runs only when the read succeeded. A read that completes but
            // reports a device failure skips this check and goes on to SBKLJY.
            if (state && sbxx.DeviceNumber!= sbbh)
            {
                errMsg = "请求的设备编号与插入的不一致";
                return false;
            }
            // Clears state so that only the SBKLJY result decides it.
            state = false;
            ExternalInterface.HeBei.Device.DeviceBase.ResponseModel res;
            // If SBKLJY succeeds, msg keeps any text left by the earlier device read.
            int code = ExternalInterface.HeBei.Device.SWUkeyC.Ins.SBKLJY(sbkl, out res);
            if (code > 0)
            {
                if (res.returncode == "0")
                {
                    state = true;

                }

                else
                {
                    msg = res.returnmsg;
                }
                return true;
            }
            else
            {
                errMsg = "内部错误";
                return false;
            }
        }

        public bool ChangeDeviceKey(string ysbkl, string xsbkl, string sbbh, string qysh, out bool state, out string msg, out string errMsg)
        {
            errMsg = "";
            DeviceRequestDispatcher.DeviceInfo sbxx = new DeviceRequestDispatcher.DeviceInfo();
            state = false;
            msg = "";

            // Reads the device with the old key. A mismatched device number stops the change
            // before SBKLBG is called.
            if (!QueryDeviceInfo(ysbkl, out sbxx, out state, out msg, out errMsg))
                return false;            

            if (state && sbxx.DeviceNumber != sbbh)
            {
                errMsg = "请求的设备编号与插入的不一致";
                return false;
            }
            // Clears state so that only the SBKLBG result decides it.
            state = false;

            ExternalInterface.HeBei.Device.DeviceBase.ResponseModel res;
            int code = ExternalInterface.HeBei.Device.SWUkeyC.Ins.SBKLBG(ysbkl,  xsbkl,
                out res);
            if (code > 0)
            {
                if (res.returncode == "0")
                {
                    state = true;

                }
                else
                {
                    msg = res.returnmsg;
                }
                return true;
            }
            errMsg = "内部错误";
            return false;
        }

        public bool QueryDatabase(string sql, string sbbh, string qysh, out bool state, out string msg, out string errMsg)
        {
            errMsg = "";
            state = false;
            msg = "";

            string data;
            int code = ExternalInterface.HeBei.Device.SWUkeyC.Ins.SBSJKCX(qysh,
                sbbh,sql,
                out data);
            errMsg = "内部错误";
            return false;
        }
    }
}
