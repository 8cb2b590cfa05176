/*
 * Calls remote endpoints named by a method path. CommonHttpGet wraps ptType and the datagram in
 * JSON, packs it with PackRequset.Pack_EN365, sends it as the query string of PublicVar.Url plus
 * the method, and logs the request and reply under PublicVar.LogPath. It checks the outer reply
 * with AnalyzeResp, then passes the inner "result" to _51TaxCloudIntf.YsBubRespUnpack. The public
 * wrappers call it and, when it succeeds, parse errormsg as the payload into typed results.
 */
using Newtonsoft.Json.Linq;
using Common;
using System.Collections.Generic;
using System.Linq;
using System;
using Newtonsoft.Json;
using System.IO;

namespace FenteRio
{
    class HebTaxColudXmMgr
    {
        /// <summary>
        /// 通用发送请求函数
        /// </summary>
        /// <param name="ptType"></param>
        /// <param name="datagram"></param>
        /// <param name="method"></param>
        /// <param name="code"></param>
        /// <param name="errormsg"></param>
        /// <returns></returns>
        public static bool CommonHttpGet(string ptType, string datagram, string method, ref string code, ref string errormsg)
        {                
            // datagram is inserted without quotes or escaping, so it must already be JSON text,
            // e.g. ptType "1" and {"a":1} give {"ptType":"1","datagram":{"a":1}}.
            string postdatastr =
                "{\"ptType\":\"" + ptType + "\"," +
                    "\"datagram\":" + datagram + "}";
            string datagram_public = Common.PackRequset.Pack_EN365(method, postdatastr);
            // Substring(1) drops the leading '/', so "/orderInfoQuery" logs to
            // "orderInfoQuery.req". WriteAllText overwrites the file, so only the latest call per
            // method is kept.
            File.WriteAllText(PublicVar.LogPath + method.Substring(1) + ".req", DateTime.Now.ToString("【yyyy-MM-dd HH:mm:ss】") + "\r\n" + postdatastr);
            string url = PublicVar.Url + method + "?" + datagram_public;
            // The packed data is already in url, so Get is given "" and adds nothing; exceptions
            // from Get propagate to the caller.
            string response = HttpHelper.Get(url, "");
            string datagram_return = "";
            // When AnalyzeResp fails, only the outer reply is logged, and code and errormsg are
            // left as AnalyzeResp set them.
            if (!Common.PackRequset.AnalyzeResp(response, ref code, ref errormsg, ref datagram_return))
            {
                File.WriteAllText(PublicVar.LogPath + method.Substring(1) + ".resp", DateTime.Now.ToString("【yyyy-MM-dd HH:mm:ss】") + "\r\n完整应答报文：\r\n" + response);
                return false;
            }
            // If the inner JSON has no "result" key, jr["result"] is null and the ToString calls
            // throw.
            JObject jr = JObject.Parse(datagram_return);
            File.WriteAllText(PublicVar.LogPath + method.Substring(1) + ".resp", DateTime.Now.ToString("【yyyy-MM-dd HH:mm:ss】") + "\r\n完整应答报文：\r\n" 
                + response + "\r\n内层应答报文：\r\n" + jr["result"].ToString());
            return _51TaxCloudIntf.YsBubRespUnpack(jr["result"].ToString(), ref code, ref errormsg);

        }
        /// <summary>
        /// 订单信息查询
        /// </summary>
        /// <param name="datagram"></param>
        /// <param name="code"></param>
        /// <param name="errormsg"></param>
        /// <param name="ddlist"></param>
        /// <param name="ptType"></param>
        /// <returns></returns>
        public static bool orderInfoQuery(string datagram, ref string code, ref string errormsg, ref List<_dratevik_base_order_info_query_resp_item> ddlist,string ptType="1")
        {
            string method = "/orderInfoQuery";

            bool succ = CommonHttpGet(ptType,datagram, method, ref code, ref errormsg);
            if (succ)
            {
                // On success ddlist is replaced, with null if errormsg does not deserialize; on
                // failure ddlist is left unchanged.
                ddlist=UnPack_orderInfoQuery(errormsg);
            }
            return succ;
        }
        private static List<_dratevik_base_order_info_query_resp_item> UnPack_orderInfoQuery(string resp)
        {
            try
            {
                // Any exception, including a null response object, is caught below and gives null.
                _dratevik_base_order_info_query_resp response = JsonConvert.DeserializeObject<_dratevik_base_order_info_query_resp>(resp);
                return response.items;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 扣费数据上传
        /// </summary>
        /// <param name="datagram"></param>
        /// <param name="code"></param>
        /// <param name="errormsg"></param>
        /// <param name="ptType"></param>
        /// <returns></returns>
        public static bool orderBookingOnline(string datagram, ref string code, ref string errormsg, string ptType = "1")
        {
            string method = "/orderBookingOnline";

            bool succ = CommonHttpGet(ptType, datagram, method, ref code, ref errormsg);
            if (succ)
                errormsg = UnPack_orderBookingOnline(errormsg);
            return succ;
        }

        /// <summary>
        /// 提取其中的订单号
        /// </summary>
        /// <param name="resp"></param>
        /// <returns></returns>
        private static string UnPack_orderBookingOnline(string resp)
        {
            try
            {
                JObject result = JObject.Parse(resp);
                return result["cOrderNo"].ToString();
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        ///  行政事业性收费订单结果查询
        /// </summary>
        /// <param name="datagram">报文内容</param>
        /// <param name="code">应答码</param>
        /// <param name="errormsg">应答信息</param>
        /// <param name="result">报文解析数据</param>
        /// <returns></returns>
        public static bool orderBookingOnlineQuery(string datagram, ref string code, ref string errormsg,ref _dratevik_base_order_booking_query_resp result, string ptType = "1")
        {
            string method = "/orderBookingOnlineQuery";

            bool succ = CommonHttpGet(ptType, datagram, method, ref code, ref errormsg);
            if (succ)
            {
                // Deserialization here is not guarded, so malformed JSON throws out of this
                // method.
                result=JsonConvert.DeserializeObject<_dratevik_base_order_booking_query_resp>(errormsg);
            }
            return succ;
        
        }
        public static bool UnPack_orderBookingOnlineQuery(_dratevik_base_order_booking_query_resp oresp, ref List<string> errormsg)
        {
            try
            {
                // failureNum is compared as a string. Each result whose cCode is not "1000"
                // becomes "cItemCode:cMessage", e.g. "A01:x". When failureNum is "0", errormsg is
                // left as passed in; a null oresp or results list is caught and gives false.
                if (oresp.failureNum != "0")
                {
                    errormsg = oresp.results.Where(item => item.cCode != "1000").Select(item => item.cItemCode + ":" + item.cMessage).ToList();
                }
                return oresp.failureNum == "0";
            }
            catch
            {
                return false;
            }

        }
    }
}
