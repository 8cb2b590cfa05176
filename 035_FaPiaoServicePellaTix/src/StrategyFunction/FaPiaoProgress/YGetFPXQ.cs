/*
 * Routes a JSON call of the form {func, params} to a handler chosen by func, passing params on as
 * a re-serialized string. It also answers progress lookups for background jobs such as the
 * deductible invoice download. A progress lookup finds the progress tree by its id and returns it
 * serialized whole. It returns a distinct code when any node in that tree is flagged as an error.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.LocalDataBase;
using FaPiaoService.PellaTix.InternalInterface.FPDK;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO.Compression;

namespace FaPiaoService.PellaTix.StrategyFunction.FaPiaoProgress
{
    /// <summary>
    /// Holds no state; every member is static and works only from its arguments and the shared
    /// progress registry.
    /// </summary>
    class YGetFPXQ
    {
        /// <summary>
        /// 执行入口
        /// </summary>
        /// <param name="reqStr">请求参数</param>
        /// <param name="respStr">返回值</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>返回码</returns>
        public static string Invoke(string reqStr, out string respStr, out string errMsg)
        {
            // JObject.Parse throws on malformed JSON, and nothing in this method catches it, so
            // the exception reaches the caller.
            JObject obj_input = JObject.Parse(reqStr);
            if (obj_input["func"] == null || string.IsNullOrWhiteSpace(obj_input["func"].ToString()))
            {
                respStr = "";
                errMsg = "方法名不能为空!";
                return Base.Result.T99;
            }
            if (obj_input["params"] == null)
            {
                respStr = "";
                errMsg = "参数不能为空!";
                return Base.Result.T99;
            }
            string func = obj_input["func"].ToString();
            switch (func)
            {
                case "getJXGX":
                    // Each handler receives only the params object, serialized back to a JSON
                    // string.
                    return JxInvoiceRequest.get_JXGX(JsonConvert.SerializeObject(obj_input["params"]), out respStr, out errMsg);
                case "getFPXX":
                    return InvoiceQueryRequest.get_FPXX(JsonConvert.SerializeObject(obj_input["params"]), out respStr, out errMsg);
                case "getFPXX2":
                    return YGetXXJXFPXX2.get_FPXX2(JsonConvert.SerializeObject(obj_input["params"]), out respStr, out errMsg);
                case "getDKFPXX":
                    return YGetDKFPXX.get_DKFPXX(JsonConvert.SerializeObject(obj_input["params"]), out respStr, out errMsg);
                case "getProgress":
                    return getProgress(JsonConvert.SerializeObject(obj_input["params"]), out respStr, out errMsg);//获取进度

                default:
                    respStr = "";
                    errMsg = "不存在的方法名：" + func;
                    return Base.Result.T99;
            }
        }

        /// <summary>
        /// 获取进度
        /// </summary>
        /// <param name="reqStr"></param>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static string getProgress(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            try
            {
                JObject obj_input = JObject.Parse(reqStr);
                // A missing progress_id key is treated the same as an empty one.
                string progress_id = obj_input["progress_id"] == null ? "" : obj_input["progress_id"].ToString();
                if (String.IsNullOrEmpty(progress_id))
                {
                    errMsg = "progress_id不能为空";
                    return Base.Result.T515001;
                }

                InternalInterface.ProgressAdmin.progress progress123 = InternalInterface.ProgressAdmin.progressAdmin.FindProgress(progress_id);
                if (progress123 == null)
                {
                    errMsg = "进度" + progress_id + "不存在";
                    return Base.Result.T515002;
                }

                string code = "";
                string errormsg = "";
                // On error the whole tree is still returned in respStr so the caller can see which
                // node failed, while errMsg carries the message found by IsError.
                if (IsError(progress123, out code, out errormsg))
                {
                    respStr = JsonConvert.SerializeObject(progress123);
                    errMsg = errormsg;
                    return Base.Result.T515003;
                }

                respStr = JsonConvert.SerializeObject(progress123);
                return Base.Result.T10000;
            }
            catch
            {
                errMsg = "参数错误";
                return "40000";
            }
        }

        /// <summary>
        /// Walks the tree depth-first: the node's own flag first, then its children in order,
        /// stopping at the first child whose subtree has an error. The returned message is that
        /// direct child's errormsg, replacing any deeper message from the recursive call. code is
        /// never set.
        /// </summary>
        private static bool IsError(InternalInterface.ProgressAdmin.progress proItem, out string code, out string error)
        {
            error = "";
            code = "";
            bool flag = false;
            flag = proItem.error;
            if (flag)
            {
                error = proItem.errormsg;
                return true;
            }
            if (proItem.pros.Count > 0)
            {
                foreach (var pros in proItem.pros)
                {
                    flag = IsError(pros, out code, out error);
                    if (flag)
                    {
                        error = pros.errormsg;
                        break;
                    }
                }

            }
            return flag;
        }
    }
}
