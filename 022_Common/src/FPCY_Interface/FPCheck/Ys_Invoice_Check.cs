/*
 * Verifies an invoice by sending its five fields through Ys_Invoice_CheckReq and parsing the reply
 * in two layers. The top-level code must be "1000". The datagram is then parsed again, and the
 * resultCode of its first invoice goes to CheckFPCYResult, which treats only "0001" as success. On
 * success the datagram is deserialized into CheckModel. Result codes 0009 and 1013 trigger one
 * repeat of the whole request through the again flag. Any exception is caught and returned as text
 * in error.
 */
using System;
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FPCY_Interface.FPCheck
{
    class Ys_Invoice_Check
    {
        /// <summary>
        /// code receives the invoice resultCode when one is reached. error holds either a readable
        /// message, the raw reply or exception text.
        /// </summary>
        public static bool YsFPCY(string fpdm, string fphm, string kprq, string fpje, string jym,out CheckModel model,out string code, out string error,bool again=true)
        {
            bool flag = false;
            model = new CheckModel();
            error = "";
            code = "";
            try
            {
                Common.LogHelper.WriteLine("查验Ys_Invoice_Check.cs-YsFPCY()：" + fpdm + ";" + fphm + ";" + kprq + ";" + fpje + ";" + jym + ";");

                // On success, error temporarily holds the raw response body rather than an error.
                flag = CheckHttpFile.Ys_Invoice_CheckReq.YsFPCY(fpdm, fphm, kprq, fpje, jym, out error); 
                if (flag)
                {
                    JObject res = JObject.Parse(error);
                    if (res["code"].ToString() == "1000")
                    {
                        // ToString yields JSON text, which is parsed a second time and later
                        // deserialized into CheckModel.
                        string data = res["datagram"].ToString();

                        JObject data2 = JObject.Parse(data);
                        // Only the first entry of invoiceList is examined. A missing path throws,
                        // and the outer catch handles it.
                        code = data2["invoiceList"][0]["invoiceInfo"]["resultCode"].ToString();

                        flag = CheckFPCYResult(code, out error);
                        if (flag)
                        {
                            //查验信息
                            model = JsonConvert.DeserializeObject<CheckModel>(data);
                        }
                        else
                        {
                            if ((code == "0009" || code == "1013") && again)//批次号不存在，可重新请求，换批次号
                            {
                                // The repeat passes again as false, so the request is repeated at
                                // most once. Its outputs replace this call's outputs.
                                return YsFPCY(fpdm, fphm, kprq, fpje, jym, out model, out code, out error, false);

                            }
                            LogHelper.WriteLine("Ys_Invoice_Check.cs-YsFPCY()," + error);
                        }

                    }
                    else
                    {
                        // The raw response is logged before error is replaced with the reply's msg
                        // field.
                        LogHelper.WriteLine("Ys_Invoice_Check.cs-YsFPCY()," + error);
                        error = res["msg"].ToString();
                        flag = false;
                    }
                }

                return flag;
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, is returned as the error.
                error = ex.ToString();
                return false;
            }
        }

        /// <summary>
        /// Maps a resultCode to a message, and only "0001" returns true. For example, "1014"
        /// returns false with the same-day message, and an unlisted code such as "9999" returns a
        /// message that includes the code.
        /// </summary>
        private static bool CheckFPCYResult(string code, out string Outerror)
        {
            Outerror = "";
            bool flag = false;
            switch (code)
            {
                case "0001":
                    flag = true;//正常返回查验结果
                    break;
                case "0002":
                    Outerror = "超过该张票当天查验次数";
                    break;
                case "0005":
                    Outerror = "请求不合法，修改数据后进项查验";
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
                    Outerror = "查询发票不规范，修改数据后进项查验";
                    break;
                case "1006":
                    Outerror = "查验异常，修改数据后进项查验";
                    break;
                case "1007":
                    Outerror = "鉴权失败，修改数据后进项查验";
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

            return flag;
        }
    }
}
