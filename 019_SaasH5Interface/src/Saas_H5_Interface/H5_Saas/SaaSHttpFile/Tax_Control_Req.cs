/*
 * Sends tax-control requests to an H5 service. Each method builds a small JSON body by string
 * concatenation and posts it through RequestHttpData.HttpResponseData under a method name such as
 * "h5.taxSummary.submit", returning that call's success flag and handing back the raw response
 * text in msg. Three methods poll "h5.taxControlOperationResult.query" for one operation keyed by
 * nsrsbh, fjh and ywlsh. All three treat ywjgdm "000000" as finished and "100000" as still
 * processing. They differ in how long they wait between polls, when they give up and how results
 * or progress reach the caller.
 */
using System;
using System.Text;
using Newtonsoft.Json;
namespace Saas_H5_Interface.H5_Saas.SaaSHttpFile
{
    class Tax_Control_Req
    {
        public static bool SummaryReport_Query(string nsrsbh, string fjh, string fpzl_dm, string ssyf, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"fpzl_dm\":\"" + fpzl_dm + "\",\"ssyf\":\"" + ssyf + "\"}";
            Boolean sBln = RequestHttpData.HttpResponseData("h5.summaryReport.query", data, out msg, true);
            return sBln;
        }
        public static bool TaxSummary_Submit(string nsrsbh, string fjh, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\"}";
            Boolean sBln = RequestHttpData.HttpResponseData("h5.taxSummary.submit", data, out msg, true);
            return sBln;
        }
        public static bool DeviceClear_Submit(string nsrsbh, string fjh, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\"}";
            Boolean sBln = RequestHttpData.HttpResponseData("h5.deviceClear.submit", data, out msg, true);
            return sBln;
        }
        /// <summary>
        /// 开关接口业务执行结果查询
        /// </summary>
        /// <param name="taxResult"></param>
        /// <param name="sj_line">等待1秒钟后，查询1次</param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool TaxControlOperationResult(ref PublicInterface.InterfaceModel.TaxControlOperation taxResult, int sj_line, out string error)
        {
            error = "";
            StringBuilder msg = new StringBuilder();
            // The do-while always queries at least once, even when sj_line is zero or negative. If
            // every answer is "100000", sj_line 3 gives three queries and three one-second sleeps,
            // and the method then still returns true. True therefore means the queries succeeded,
            // not that the operation finished, so callers must check taxResult.ywjgdm.
            do
            {
                string data = "{\"nsrsbh\":\"" + taxResult.nsrsbh + "\",\"fjh\":\"" + taxResult.fjh + "\",\"ywlsh\":\"" + taxResult.ywlsh + "\"}";
                Boolean sBln = RequestHttpData.HttpResponseData("h5.taxControlOperationResult.query", data, out msg, true);
                if (!sBln)
                {
                    error = msg.ToString();
                    return false;
                }
                // taxResult is replaced by the response, so the next request is built from the
                // nsrsbh, fjh and ywlsh the server returned, and through ref the caller receives
                // the latest state.
                taxResult = (PublicInterface.InterfaceModel.TaxControlOperation)JsonConvert.DeserializeObject(msg.ToString(), typeof(PublicInterface.InterfaceModel.TaxControlOperation));
                if (taxResult.ywjgdm != "100000")
                    break;
                System.Threading.Thread.Sleep(1000);
                sj_line--;
            }
            while (sj_line > 0);
            return true;
        }
        /// <summary>
        /// 开关接口业务执行结果查询
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="ywlsh"></param>
        /// <param name="sj_line"></param>
        /// <param name="ywlx">返回业务类型</param>
        /// <param name="ywjgms">返回业务执行描述</param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool TaxControlOperationJumpResult(string nsrsbh, string fjh, string ywlsh, int sj_line, 
            out string ywlx,out string ywjgms, out string error)
        {
            ywlx = "";
            ywjgms = "";
            error = "";
            StringBuilder msg = new StringBuilder();

            bool isOk = false;
            int sj_index = 0;
            // Seconds to sleep between polls while the code is "100000", used in turn and then
            // repeated.
            int[] sj_arr = new int[] { 3, 5, 10, 30 };
            do
            {
                string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"ywlsh\":\"" + ywlsh + "\"}";
                Boolean sBln = RequestHttpData.HttpResponseData("h5.taxControlOperationResult.query", data, out msg, true);
                if (!sBln)
                {
                    error = msg.ToString();
                    isOk = false;
                    break;
                }
                Newtonsoft.Json.Linq.JObject Jo1 = (Newtonsoft.Json.Linq.JObject)JsonConvert.DeserializeObject(msg.ToString());
                string ywjgdm = Jo1["ywjgdm"].ToString();
                if (ywjgdm == "000000")//操作成功
                {
                    isOk = true;
                    ywlx = Jo1["ywlx"].ToString();
                    ywjgms = Jo1["ywjgms"].ToString();
                    break;
                }
                else if (ywjgdm == "100000") //处理中
                {
                    System.Threading.Thread.Sleep(sj_arr[sj_index] * 1000);
                    sj_line--;
                    sj_index++;
                    // sj_index steps 0,1,2,3, and at 4 the modulo resets it to 0. With sj_line 6
                    // and every answer "100000", six queries are made with sleeps of 3+5+10+30+3+5
                    // = 56 seconds, and the method returns false.
                    if (sj_index % sj_arr.Length == 0)
                        sj_index = 0;
                }
                else  //操作失败,或接口失败
                {
                    isOk = false;
                    break;
                }
            }
            while (sj_line > 0);
            // True only after a "000000" answer. A failed request fills error, but a timeout or
            // any other ywjgdm returns false with error left empty.
            return isOk;
        }
        /// <summary>
        /// Polls every 3 seconds and reports progress to func. The ok return value of func decides
        /// whether polling goes on, and returning false ends it with "操作已停止". When func is null,
        /// polling stops after sj_line queries with "查询超时". When func is given, sj_line never ends
        /// the loop, and only a final code, an unrecognised message or func returning false does.
        /// </summary>
        public static bool TaxControlOperationResultResponse(string nsrsbh, string fjh, string ywlsh, int sj_line, 
            Func<int,int,bool> func, out string error)
        {
            error = "";
            StringBuilder msg = new StringBuilder();
            bool isOk = false;
            while (true)
            {
                string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"ywlsh\":\"" + ywlsh + "\"}";
                isOk = RequestHttpData.HttpResponseData("h5.taxControlOperationResult.query", data, out msg, true);
                if (!isOk)
                {
                    error = msg.ToString();
                    break;
                }
                Newtonsoft.Json.Linq.JObject JoRes = (Newtonsoft.Json.Linq.JObject)JsonConvert.DeserializeObject(msg.ToString());
                string ywjgdm = JoRes["ywjgdm"].ToString();
                if (ywjgdm == "000000")//操作成功
                {
                    string ywjgms = JoRes["ywjgms"].ToString();
                    if (func != null)
                    {
                        int zs;
                        // The single-invoice success text counts as 1. Otherwise the two numbers
                        // PosMid extracts around the success and failure markers are added, so
                        // extracted values "8" and "2" make zs 10. A non-numeric extraction makes
                        // int.Parse throw.
                        if (ywjgms == "发票单张修复成功;")
                            zs = 1;
                        else
                            zs = int.Parse(Saas_H5_Interface.Comm.StringHelper.PosMid(ywjgms, "修复成功", "张,修复失败"))
                                + int.Parse(Saas_H5_Interface.Comm.StringHelper.PosMid(ywjgms, "张,修复失败", "张;"));
                        // The return value of func is ignored here, since the operation has
                        // already finished.
                        func(zs, 0);
                    }
                    break;
                }
                else if (ywjgdm == "100000") //处理中
                {
                    string ywjgms = JoRes["ywjgms"].ToString();
                    int zs, ys;
                    // The start message supplies (0, number extracted), a progress message
                    // supplies both extracted numbers, and the "message sent" text supplies (-1,
                    // -1) as a sign that no counts are known yet.
                    if (ywjgms.IndexOf("月发票修复开始，共") >= 0)//发票发票总数
                    {
                        zs = 0;
                        ys = int.Parse(Saas_H5_Interface.Comm.StringHelper.PosMid(ywjgms, "月发票修复开始，共", "张(预计需要"));
                    }
                    else if (ywjgms.IndexOf("已修复") >= 0)
                    {
                        zs = int.Parse(Saas_H5_Interface.Comm.StringHelper.PosMid(ywjgms, "已修复", "张，剩余"));
                        ys = int.Parse(Saas_H5_Interface.Comm.StringHelper.PosMid(ywjgms, "张，剩余", "张;"));
                    }
                    else if (ywjgms == "消息发送成功,请稍后查询业务处理结果")
                    {
                        zs = -1;
                        ys = -1;
                    }
                    else
                    {
                        // Any other processing text is treated as an error and returned to the
                        // caller as is.
                        error = ywjgms;
                        return false;
                    }

                    if (func != null)
                    {
                        bool ok= func(zs, ys);
                        if (!ok)
                        {
                            error = "操作已停止";
                            return false;
                        }
                    }
                }
                else  //操作失败,或接口失败
                {
                    error = JoRes["ywjgms"].ToString();
                    return false;
                }
                // With func null and sj_line 2, the first "100000" answer drops sj_line to 1 and
                // sleeps 3 seconds, and the second drops it to 0 and returns "查询超时". A starting
                // sj_line of 0 or less times out after the first query.
                sj_line--;
                if (sj_line <= 0 && func == null)
                {
                    error = "查询超时";
                    return false;
                }
                System.Threading.Thread.Sleep(3000);
            }
            // Reached only through a break, either after success with isOk true or after a failed
            // request with isOk false and error taken from msg.
            return isOk;
        }

        public static bool DeviceOnlineStatus_Query(string nsrsbh, string fjh, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\"}";
            Boolean sBln = RequestHttpData.HttpResponseData("h5.deviceOnlineStatus.query", data, out msg, true);
            return sBln;
        }
        public static bool DigitalCertificateApplication_Submit(string nsrsbh, string fjh, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\"}";
            Boolean sBln = RequestHttpData.HttpResponseData("h5.digitalCertificateApplication.submit", data, out msg, true);
            return sBln;
        }
        /// <summary>
        /// Follows the same pattern as SummaryReport_Query, but sends ssyfq and ssyfz in place of
        /// the single ssyf.
        /// </summary>
        public static bool SummaryReportByDevice_Submit(string nsrsbh, string fjh, string fpzl_dm, string ssyfq, string ssyfz, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"fpzl_dm\":\"" + fpzl_dm + "\"," +
                "\"ssyfq\":\"" + ssyfq + "\",\"ssyfz\":\"" + ssyfz + "\"}";
            Boolean sBln = RequestHttpData.HttpResponseData("h5.summaryReportByDevice.submit", data, out msg, true);
            return sBln;
        }
        /// <summary>
        /// 获取税控开关信息
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool Tax_ControlInfo(string nsrsbh, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\"}";
            // This call and EquipmentList_Query send only nsrsbh, with no fjh, and use "lanvirex."
            // method names instead of "h5." ones.
            Boolean sBln = RequestHttpData.HttpResponseData("lanvirex.taxControl.query", data, out msg, true);
            return sBln;
        }
        /// <summary>
        /// 获取税控服务器的设备列表
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool EquipmentList_Query(string nsrsbh, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string data = "{\"nsrsbh\":\"" + nsrsbh + "\"}";
            Boolean sBln = RequestHttpData.HttpResponseData("lanvirex.equipmentList.query", data, out msg, true);
            return sBln;
        }
    }
}
