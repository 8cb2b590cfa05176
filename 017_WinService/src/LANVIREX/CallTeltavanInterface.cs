/*
 * Calls cloud functions by name. Each method builds a JSON body by string concatenation and has
 * Pack_EN365 pack the function name and body into one string. That string is split at '?' into the
 * URL and payload for Http.HttpPost, so it must contain a '?' or request[1] throws. Success means
 * the reply's code is "0" and its msg is "success". Several methods retry with HttpGet when the
 * POST returns the text 404 and give up if that also returns 404. Apart from getUpdateBBXX, parse
 * errors and missing keys throw to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LANVIREX
{
    class CallTeltavanInterface
    {
        /// <summary>
        /// Returns IntPtr.Zero when no top-level window matches. With SetLastError, the reason can
        /// be read through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Unlike the other methods, this one checks the nested data.code for "0000", and on
        /// success checkCode goes into strPhone_YZM. A failure message longer than 13 characters
        /// gets a CRLF after its 14th character. For example, 20 characters become 14 characters,
        /// then CRLF, then the last 6.
        /// </summary>
        public static bool ReturnIntf_SjYzm(string phone, ref string strPhone_YZM, ref string dataMsg)
        {
            string strJson = "{\"sjh\":\"" + phone + "\"}";
            string[] request = global::Common.PackRequset.Pack_EN365("queryPhoneForLogin", strJson, 0).Split('?');
            string result = Http.HttpPost(request[0], request[1]);
            JObject resultObj = JObject.Parse(result);
            if (resultObj["data"]["code"].ToString() == "0000")
            {
                strPhone_YZM = resultObj["data"]["content"]["checkCode"].ToString();
                return true;
            }
            dataMsg = resultObj["data"]["dataMsg"].ToString();
            if (dataMsg.Length > 13)
                dataMsg = dataMsg.Substring(0, 14) + "\r\n" + dataMsg.Substring(14);
            return false;
        }

        /// <summary>
        /// Always asks for page 1 with Pagecount as the page size, so rows beyond one page are not
        /// fetched. objList receives the whole reply even when false is returned.
        /// </summary>
        public static bool ReturnIntf_KhSpXX(string strQYSH, string FuncName, string Pagecount, ref JObject objList, ref string dataMsg, string kssj = "")
        {
            string strJson = "{\"qysh\":\"" + strQYSH + "\",\"pageNo\":\"1\",\"pageSize\":\"" + Pagecount + "\",\"kssj\":\"" + kssj + "\"}";
            string[] request = global::Common.PackRequset.Pack_EN365(FuncName, strJson, 0).Split('?');
            string result = Http.HttpPost(request[0], request[1]);
            if (result.Trim() == "404")
                result = Http.HttpGet(request[0], request[1]);
            if (result.Trim() == "404")
                return false;
            objList = JObject.Parse(result);
            string code = objList["code"].ToString();
            dataMsg = objList["msg"].ToString();
            return code == "0" && dataMsg == "success";
        }

        /// <summary>
        /// Uses the same request as ReturnIntf_KhSpXX but with POST only and no 404 fallback. On
        /// success the data.resultList array is wrapped as {"datalist": ...}, so Json.NET builds
        /// one table named datalist with a row per element. ds is null when false is returned.
        /// </summary>
        public static bool ReturnIntf_KhSpXX_DataSet(string strQYSH, string FuncName, string Pagecount, out DataSet ds, ref string dataMsg, string kssj = "")
        {
            string strJson = "{\"qysh\":\"" + strQYSH + "\",\"pageNo\":\"1\",\"pageSize\":\"" + Pagecount + "\",\"kssj\":\"" + kssj + "\"}";
            string[] request = global::Common.PackRequset.Pack_EN365(FuncName, strJson, 0).Split('?');
            string result = Http.HttpPost(request[0], request[1]);
            JObject resultObj = JObject.Parse(result);
            string code = resultObj["code"].ToString();
            dataMsg = resultObj["msg"].ToString();
            if (code == "0" && dataMsg == "success")
            {
                string resultList = resultObj["data"]["resultList"].ToString();
                ds = JsonConvert.DeserializeObject<DataSet>("{\"datalist\":" + resultList + "}");
                return true;
            }
            ds = null;
            return false;
        }

        /// <summary>
        /// For example, datas ["A","B"] with plDeleteKhxxByQysh give khxxtj
        /// [{"bm":"A"},{"bm":"B"}], and an empty list sends []. plDeleteSpxxByIds sends id objects
        /// under ids, and any other FuncName sends an empty body. On success dataMsg holds
        /// data.successCount, not a message.
        /// </summary>
        public static bool BatchDeleteSpKh(string strQYSH, string FuncName, List<string> datas, string Zsbz, ref string dataMsg)
        {
            string strJson = "";
            string items = "";
            if (FuncName == "plDeleteKhxxByQysh")
            {
                foreach (string bm in datas)
                    items = items + "{\"bm\":\"" + bm + "\"},";
                strJson = "{\"qysh\":\"" + strQYSH + "\",\"zsbz\":\"" + Zsbz + "\",\"khxxtj\":["
                    + (items.Length > 0 ? items.Substring(0, items.Length - 1) : "") + "]}";
            }
            else if (FuncName == "plDeleteSpxxByIds")
            {
                foreach (string id in datas)
                    items = items + "{\"id\":\"" + id + "\"},";
                strJson = "{\"qysh\":\"" + strQYSH + "\",\"zsbz\":\"" + Zsbz + "\",\"ids\":["
                    + (items.Length > 0 ? items.Substring(0, items.Length - 1) : "") + "]}";
            }
            string[] request = global::Common.PackRequset.Pack_EN365(FuncName, strJson, 0).Split('?');
            string result = Http.HttpPost(request[0], request[1]);
            if (result.Trim() == "404")
                result = Http.HttpGet(request[0], request[1]);
            if (result.Trim() == "404")
                return false;
            JObject resultObj = JObject.Parse(result);
            string code = resultObj["code"].ToString();
            dataMsg = resultObj["msg"].ToString();
            if (code == "0" && dataMsg == "success")
            {
                dataMsg = resultObj["data"]["successCount"].ToString();
                return true;
            }
            return false;
        }

        public static bool UpdateYDSJ_SPKH(string BWxx, string strFunction, string strkhxxs, ref string dataMsg)
        {
            // A trailing comma is cut and the text wrapped in brackets, so "{a},{b}," becomes
            // "[{a},{b}]". Text without a trailing comma is used as it is and must already be a
            // JSON value. A null strFunction is sent as an empty name.
            if (strkhxxs.EndsWith(","))
            {
                if (strkhxxs.Length > 1)
                    strkhxxs = strkhxxs.Substring(0, strkhxxs.Length - 1);
                strkhxxs = string.Format("[{0}]", strkhxxs);
            }
            string strJson = "{\"" + BWxx + "\":" + strkhxxs + "}";
            string[] request = global::Common.PackRequset.Pack_EN365(strFunction ?? "", strJson, 0).Split('?');
            string result = Http.HttpPost(request[0], request[1]);
            if (result.Trim() == "404")
                result = Http.HttpGet(request[0], request[1]);
            if (result.Trim() == "404")
                return false;
            JObject resultObj = JObject.Parse(result);
            string code = resultObj["code"].ToString();
            dataMsg = resultObj["msg"].ToString();
            return code == "0" && dataMsg == "success";
        }

        /// <summary>
        /// khFlag picks both the function and the field read, khCount or spCount. ContainsDelete
        /// sends issearchljs "1" instead of "0". Returns -1 when both calls return 404 or the code
        /// is not success. int.Parse throws if the count is not an integer.
        /// </summary>
        public static int GetSPKHCount(string strQYSH, bool khFlag, ref string dataMsg, bool ContainsDelete = false)
        {
            string funcName = khFlag ? "getKhCountByQyshAndIssearchljs" : "getSpCountByQyshAndIssearchljs";
            string strJson = "{\"qysh\":\"" + strQYSH + "\",\"issearchljs\":\"" + (ContainsDelete ? "1" : "0") + "\"}";
            string[] request = global::Common.PackRequset.Pack_EN365(funcName, strJson, 0).Split('?');
            string result = Http.HttpPost(request[0], request[1]);
            if (result.Trim() == "404")
                result = Http.HttpGet(request[0], request[1]);
            if (result.Trim() == "404")
                return -1;
            JObject resultObj = JObject.Parse(result);
            string code = resultObj["code"].ToString();
            dataMsg = resultObj["msg"].ToString();
            if (code == "0" && dataMsg == "success")
                return int.Parse(resultObj["data"][khFlag ? "khCount" : "spCount"].ToString());
            return -1;
        }

        /// <summary>
        /// Sends an empty body and reads path, unzipfilename and version before the success test. A
        /// reply without data therefore throws instead of returning false.
        /// </summary>
        public static bool UpdateSSFLBM_ZXBB(ref string dataMsg, ref string strFilepath, ref string strmaxBBHVersion, ref string strXMLfilename)
        {
            string strJson = "";
            string[] request = global::Common.PackRequset.Pack_EN365("getTaxClassificationCodeFilePathAndVersion", strJson, 0).Split('?');
            string result = Http.HttpPost(request[0], request[1]);
            JObject resultObj = JObject.Parse(result);
            string code = resultObj["code"].ToString();
            dataMsg = resultObj["msg"].ToString();
            strFilepath = resultObj["data"]["path"].ToString();
            strXMLfilename = resultObj["data"]["unzipfilename"].ToString();
            strmaxBBHVersion = resultObj["data"]["version"].ToString();
            return code == "0" && dataMsg == "success";
        }

        public static bool ReturnIntf_FPXX(string strQYSH, string FuncName, string strkssj, string strjssj, ref JObject objList, ref string dataMsg)
        {
            // kssj and jssj are inserted as given, with no formatting. The call is POST only, and
            // objList keeps the whole reply whatever the result.
            string strJson = "{\"nsrsbh\":\"" + strQYSH + "\",\"kssj\":\"" + strkssj + "\",\"jssj\":\"" + strjssj + "\"}";
            string[] request = global::Common.PackRequset.Pack_EN365(FuncName, strJson, 0).Split('?');
            string result = Http.HttpPost(request[0], request[1]);
            objList = JObject.Parse(result);
            string code = objList["code"].ToString();
            dataMsg = objList["msg"].ToString();
            return code == "0" && dataMsg == "success";
        }

        public static bool UpdateYDSJ_FP(string BWxx, string strFunction, string strkhxxs, ref string dataMsg)
        {
            // The last character is always dropped when the text is longer than one character.
            // Callers must therefore end the list with a comma, or a real character is lost. For
            // example, "{a},{b}," becomes [{a},{b}].
            if (strkhxxs.Length > 1)
                strkhxxs = strkhxxs.Substring(0, strkhxxs.Length - 1);
            string strJson = "{\"" + BWxx + "\":[" + strkhxxs + "]}";
            string[] request = global::Common.PackRequset.Pack_EN365(strFunction ?? "", strJson, 0).Split('?');
            string result = Http.HttpPost(request[0], request[1]);
            JObject resultObj = JObject.Parse(result);
            string code = resultObj["code"].ToString();
            dataMsg = resultObj["msg"].ToString();
            return code == "0" && dataMsg == "success";
        }

        public static bool getZbPtsToken(string nsrsbh, ref string dataMsg, string strdlfs)
        {
            string strJson = "{\"dlfs\":\"" + strdlfs + "\",\"nsrsbh\":\"" + nsrsbh + "\"}";
            string[] request = global::Common.PackRequset.Pack_EN365("getZbPtsToken", strJson, 0).Split('?');
            string result = Http.HttpPost(request[0], request[1]);
            JObject resultObj = JObject.Parse(result);
            string code = resultObj["code"].ToString();
            dataMsg = resultObj["msg"].ToString();
            // The return is true once the outer call succeeds. dataMsg then holds data.token when
            // data.code is "000", or data.msg otherwise, so true alone does not mean a token was
            // issued.
            if (code == "0" && dataMsg == "success")
            {
                bool tokenOk = resultObj["data"]["code"].ToString() == "000";
                dataMsg = tokenOk ? resultObj["data"]["token"].ToString() : resultObj["data"]["msg"].ToString();
                return true;
            }
            return false;
        }

        public static bool getZbPtsH5PageUrl(string nsrsbh, string ym, ref string dataMsg)
        {
            string strJson = "{\"nsrsbh\":\"" + nsrsbh + "\",\"ym\":\"" + ym + "\"}";
            string[] request = global::Common.PackRequset.Pack_EN365("getZbPtsH5PageUrl", strJson, 0).Split('?');
            string result = Http.HttpPost(request[0], request[1]);
            JObject resultObj = JObject.Parse(result);
            string code = resultObj["code"].ToString();
            dataMsg = resultObj["msg"].ToString();
            // On success dataMsg is replaced by data.url; on failure it keeps the msg text.
            if (code == "0" && dataMsg == "success")
            {
                dataMsg = resultObj["data"]["url"].ToString();
                return true;
            }
            return false;
        }

        public static bool getUpdateBBXX(ref JObject objList)
        {
            // The only method here that catches every exception and returns false, so bad JSON or
            // a missing code key also ends as false. objList may already hold the reply when a
            // later step fails.
            try
            {
                string[] request = global::Common.PackRequset.Pack_EN365("getUploadFileList", "", 0).Split('?');
                string result = Http.HttpPost(request[0], request[1]);
                if (result.Trim() == "404")
                    result = Http.HttpGet(request[0], request[1]);
                if (result.Trim() == "404")
                    return false;
                objList = JObject.Parse(result);
                string code = objList["code"].ToString();
                string msg = objList["msg"].ToString();
                return code == "0" && msg == "success";
            }
            catch
            {
                return false;
            }
        }
    }
}
