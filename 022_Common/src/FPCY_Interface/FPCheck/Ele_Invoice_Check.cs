/*
 * Checks an invoice and reads the result in three layers: the envelope code from RequestHttpData,
 * then returnStateInfo.returnCode, then the resultCode of the first invoice in the data. Only
 * resultCode "0001" counts as success, and only then is model filled from the data JSON.
 * CheckFPCYResult maps every other code to a message. Codes "0009" and "1013" repeat the whole
 * call once. Any exception, including one from a missing JSON field, returns false with the
 * exception text in error.
 */
using Common;
using FPCY_Interface.FPCheck.CheckHttpFile;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace FPCY_Interface.FPCheck
{
    class Ele_Invoice_Check
    {
        public static bool EleFPCY(string fpzl,string fpdm, string fphm, string kprq, string nsrsbh, string fpje, string jym, out CheckModel model, out string code, out string error, bool again = true)
        {
            bool result = false;
            model = new CheckModel();
            error = "";
            code = "";
            try
            {
                model = new CheckModel();
                error = "";
                Common.LogHelper.WriteLine("查验Ele_Invoice_Check.cs-EleFPCY()："+ fpzl+";" + fpdm+";"+fphm+";"+kprq+";"+nsrsbh+";"+fpje+";"+jym+";" );
                // On success, error holds the reply's data field as JSON text, not an error
                // message.
                result = Ele_Invoice_CheckReq.EleFPCY(fpzl, fpdm, fphm, kprq, nsrsbh, fpje, jym, out error);
                if (result)
                {
                    JObject o = JObject.Parse(error);
                    if (o["returnStateInfo"]["returnCode"].ToString() == "0000")
                    {
                        string str = o["data"].ToString();
                        // The verbatim strings remove literal backslash-n and backslash-t
                        // sequences, not real newlines or tabs.
                        str = str.Replace(@"\n\t", "").Replace(@"\n", "");
                        JObject fpInfo = JObject.Parse(str);
                        // Only the first entry of invoiceList is read; an empty list throws, and
                        // the catch below handles it.
                        code = fpInfo["invoiceList"][0]["invoiceInfo"]["resultCode"].ToString();
                        result = CheckFPCYResult(code, out error);
                        if (result)
                        {
                            //0001
                            model = JsonConvert.DeserializeObject<CheckModel>(str);
                        }
                        else
                        {
                            // again is false on the repeat, so at most two requests are made, and
                            // code and error come from the last one.
                            if((code=="0009"||code=="1013") && again)
                            {
                                return EleFPCY(fpzl, fpdm, fphm, kprq, nsrsbh, fpje, jym, out model, out code, out error, false);
                            }
                            Common.LogHelper.WriteLine("Ele_Invoice_Check.cs-EleFPCY()," + error);
                        }
                    }
                    else
                    {
                        // This logs the raw data JSON, because error is replaced by returnMessage
                        // only on the next line.
                        Common.LogHelper.WriteLine("Ele_Invoice_Check.cs-EleFPCY()," + error);
                        error = o["returnStateInfo"]["returnMessage"].ToString();
                        result = false;
                    }

                }
                // When the request itself fails, error already holds the message from
                // ParseResponse and result is false.
                return result;
            }
            catch (Exception e)
            {
                error = e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Maps a resultCode to a message. Only "0001" returns true, with an empty message; unknown
        /// codes report "其他错误" with the code appended.
        /// </summary>
        private static bool CheckFPCYResult(string code, out string Outerror)
        {
            Outerror = "";
            bool rslt = false;
            switch (code)
            {
                case "0001":
                    rslt = true;
                    break;
                case "0002":
                    Outerror = "超过该张票当天查验次数";
                    break;
                case "0005":
                    Outerror = "请求不合法，修改数据后进行查验";
                    break;
                case "0006":
                    Outerror = "发票信息不一致";
                    break;
                case "0009":
                    Outerror = "所查发票不存在，可重新请求";
                    break;
                case "1004":
                    Outerror = "已查过最大查验量";
                    break;
                case "1005":
                    Outerror = "查询发票不规范，修改数据后进行查验";
                    break;
                case "1006":
                    Outerror = "查验异常，修改数据后进行查验";
                    break;
                case "1007":
                    Outerror = "鉴权失败，修改数据后进行查验";
                    break;
                case "1008":
                    Outerror = "参数不能为空";
                    break;
                case "1009":
                    Outerror = "参数长度不正确";
                    break;
                case "1010":
                    Outerror = "当前查验未完成";
                    break;
                case "1011":
                    Outerror = "该批次已查验";
                    break;
                case "1013":
                    Outerror = "批次号不存在，可重新请求，换批次号";
                    break;
                case "1014":
                    Outerror = "日期当天的不能查验";
                    break;
                case "1015":
                    Outerror = "超过一年的不能查验";
                    break;
                case "1020":
                    Outerror = "没有查验权限";
                    break;
                case "1021":
                    Outerror = "网络超时";
                    break;
                default:
                    Outerror = "其他错误，错误代码：" + code;
                    break;
            }
            return rslt;
        }
    }
}
