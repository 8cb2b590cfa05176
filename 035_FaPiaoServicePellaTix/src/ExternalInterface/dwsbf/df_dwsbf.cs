/*
 * Validates a JSON filing request and forwards it to the handler for the logged-in company's
 * region. func, qysh and account must be non-blank, otherwise the result is 49004. A missing login
 * gives 49001, an unsupported region gives 40404, and any exception, including malformed JSON,
 * gives 49000 and is logged. Only RegionCode 12 is routed, to tianjin_dwsbf.main, which receives
 * the original data string.
 */
using System;
using Newtonsoft.Json.Linq;
using FaPiaoService.PellaTix.InternalInterface;
using FaPiaoService.PellaTix.ExternalInterface;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.InternalInterface.QDPT;

namespace FaPiaoService.PellaTix.ExternalInterface.dwsbf
{
    class df_dwsbf
    {
        static string LogFileName = "tianjin_dwsbf";

        public static string main(string data, out string out_data, out string errMsg)
        {
            errMsg = "";
            out_data = "";

            try
            {
                JObject jp = JObject.Parse(data);

                /*增加输入参数判断*/
                if (jp["func"] == null || string.IsNullOrWhiteSpace(jp["func"] + ""))
                {
                    out_data = "";
                    errMsg = "方法名不能为空!";
                    return "49004";
                }
                if (jp["qysh"] == null || string.IsNullOrWhiteSpace(jp["qysh"] + ""))
                {
                    out_data = "";
                    errMsg = "企业税号不能为空!";
                    return "49004";
                }
                if (jp["account"] == null || string.IsNullOrWhiteSpace(jp["account"] + ""))
                {
                    out_data = "";
                    errMsg = "账号不能为空!";
                    return "49004";
                }

                // type is required for the QGB interface or outside APP mode. In APP mode, any
                // value other than 97, including a missing one, becomes 98.
                if (QDPTIterface.QGB || !QDPTIterface.get_using_APP())//接口类型 QGB-国标 非QGB-旧接口 || 未使用APP模式
                {
                    if (jp["type"] == null || string.IsNullOrWhiteSpace(jp["type"] + ""))
                    {
                        out_data = "";
                        errMsg = "身份不能为空!";
                        return "49004";
                    }
                }
                else//账号类型 97-个人 非97-单位
                {
                    // The change only reaches the login cache key built below; the data passed to
                    // the region handler is the unmodified input string.
                    if ((jp["type"] + "") != "97") jp["type"] = "98";
                }


                string qysh = (jp["qysh"] + "").Trim();
                string account = (jp["account"] + "").Trim();
                string login_type = (jp["type"] + "").Trim();

                LoginCache qyxx = new LoginCache();
                qyxx.qysh = qysh;
                // The key is the trimmed qysh, account and type joined without separators: ABC, u1
                // and 98 give ABCu198. qysh is preset on qyxx before the lookup fills the rest.
                if (!QDPTIterface.GetQyxx_local_first(qysh + account + login_type, ref qyxx))//登录信息
                {
                    errMsg = "企业未登录";
                    return "49001";
                }

                // The region comes from the cached login, not from the request, so the same
                // request is routed wherever that login's RegionCode points.
                switch (qyxx.RegionCode)
                {
                    case "12":
                        return tianjin_dwsbf.main(data, out out_data, out errMsg);
                    default:
                        errMsg = "暂不支持该地区";
                        return "40404";
                }
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                LogHelper.Log(LogFileName, e.ToString());
                return "49000";
            }
        }

    }
}
