/*
 * Wraps each tax-platform request the client sends as a static method. Each method builds a JSON
 * body and hands it, with a relative endpoint path, to RequestHttpData.HttpResponseData. The body
 * is made either by concatenating fixed text with the caller's strings or by serializing a model
 * with Json.NET. The boolean from that call is returned unchanged, and whatever builder the helper
 * assigns comes back through the out parameter msg. The methods share no state and can be called
 * in any order; each string-built method hardcodes its own typeOfService code next to its path.
 */
using Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51JsonModel;
using Newtonsoft.Json;
using Saas_H5_Interface.Comm;
using System.Text;

namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51HttpFile
{
    class TALSABEX_Invoice_Operation_Req
    {
        /// <summary>
        /// 05接口_业务时间查询接口
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool WorkTimeQuery(out StringBuilder msg)
        {
            // The helper assigns its own out parameter, so this builder is replaced and msg ends
            // up holding the builder the helper returns.
            msg = new StringBuilder();
            // Service 05 needs no data object, so the body is only the fixed service code.
            string requestData = "{\"typeOfService\":\"05\"}";
            bool bl = RequestHttpData.HttpResponseData("jx/client/info/timeQuery", requestData, out msg, true);
            return bl;
        }
        /// <summary>
        /// 07接口_报税状态信息查询
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool WorkStateQuery(out StringBuilder msg)
        {
            msg = new StringBuilder();
            // The body follows the same bare-code pattern as the time query, with code 07.
            string requestData = "{\"typeOfService\":\"07\"}";
            bool bl = RequestHttpData.HttpResponseData("jx/client/info/workstateQuery", requestData, out msg, true);
            return bl;
        }
        /// <summary>
        /// 发票勾选
        /// </summary>
        /// <param name="fpModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool DkFPGX(DKFPGX fpModel, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // Unlike the string-built methods, nothing here adds a service code; whatever the
            // DKFPGX object serializes to is sent as the whole body.
            string requestData = JsonConvert.SerializeObject(fpModel);
            bool bl = RequestHttpData.HttpResponseData("jx/client/cert/select", requestData, out msg, true);
            return bl;
        }
        /// <summary>
        /// 发票勾选统计
        /// </summary>
        /// <param name="dqssq"></param>
        /// <param name="tjbz"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool FPSQTJ(string dqssq, string tjbz, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // Values go between quotes with no JSON escaping, so they must not contain a double
            // quote or backslash. Example: dqssq "A" and tjbz "1" give
            // {"typeOfService":"09","data":{"dqssq":"A","tjbz":"1"}}.
            string requestData = "{\"typeOfService\":\"09\",\"data\":{\"dqssq\":\"" + dqssq + "\",\"tjbz\":\"" + tjbz + "\"}}";
            bool bl = RequestHttpData.HttpResponseData("jx/client/cert/stat", requestData, out msg, true);
            return bl;
        }
        /// <summary>
        /// 确认签名
        /// </summary>
        /// <param name="dqssq"></param>
        /// <param name="qmtjjg"></param>
        /// <param name="password"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool QRQM(string dqssq, string qmtjjg, string password, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // The password is written into the body as an ordinary JSON string field, using the
            // same unescaped concatenation as dqssq and qmtjjg.
            string requestData = "{\"typeOfService\":\"10\",\"data\":{\"dqssq\":\"" + dqssq + "\",\"qmtjjg\":\"" + qmtjjg + "\",\"password\":\"" + password + "\"}}";
            bool bl = RequestHttpData.HttpResponseData("jx/client/cert/confirm", requestData, out msg, true);
            return bl;
        }
        /// <summary>
        /// 不抵扣发票勾选
        /// </summary>
        /// <param name="fpModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool BdkFPGx(BdkFPGX fpModel, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // The request has the same shape as DkFPGX but goes to the NDselect path, with the
            // body taken entirely from the BdkFPGX model.
            string requestData = JsonConvert.SerializeObject(fpModel);
            bool bl = RequestHttpData.HttpResponseData("jx/client/cert/NDselect", requestData, out msg, true);
            return bl;
        }
        /// <summary>
        /// 15历史勾选数据查询接口
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool LSDKDataQuery(string tjyf, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // Only tjyf goes into the data object, under service code 15.
            string requestData = "{\"typeOfService\":\"15\",\"data\":{\"tjyf\":\"" + tjyf + "\"}}";
            bool bl = RequestHttpData.HttpResponseData("jx/client/info/historyStateQuery", requestData, out msg, true);
            return bl;
        }
        /// <summary>
        /// 16接口_判断是否初始化过确认签名口令
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool QRQMIsSet(out StringBuilder msg)
        {
            msg = new StringBuilder();
            // Services 16 and 17 send only their codes, so the reply placed in msg and the
            // returned flag are the only output.
            string requestData = "{\"typeOfService\":\"16\"}";
            bool bl = RequestHttpData.HttpResponseData("jx/client/info/confirmPassword", requestData, out msg, true);
            return bl;
        }
        /// <summary>
        /// 17接口_重置确认签名口令
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool ResetQRQMPwd(out StringBuilder msg)
        {
            msg = new StringBuilder();
            string requestData = "{\"typeOfService\":\"17\"}";
            bool bl = RequestHttpData.HttpResponseData("jx/client/info/resetPassword", requestData, out msg, true);
            return bl;
        }
        /// <summary>
        /// 18接口_设置确认签名口令
        /// </summary>
        /// <param name="qrmm"></param>
        /// <param name="question"></param>
        /// <param name="answer"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool SetQRQMPwd(string qrmm, string question, string answer, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // The three values go into data as sibling string fields, none of them escaped.
            string requestData = "{\"typeOfService\":\"18\",\"data\":{\"qrmm\":\"" + qrmm + "\",\"question\":\"" + question + "\",\"answer\":\"" + answer + "\"}}";
            bool bl = RequestHttpData.HttpResponseData("jx/client/info/setPassword", requestData, out msg, true);
            return bl;
        }
        /// <summary>
        /// 19接口_修改确认签名口令
        /// </summary>
        /// <param name="oldqrmm"></param>
        /// <param name="newqrmm"></param>
        /// <param name="question"></param>
        /// <param name="answer"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool ModifyQRQMPwd(string oldqrmm,string newqrmm,string question, string answer,  out StringBuilder msg)
        {
            msg = new StringBuilder();
            // The old and new values travel in one request, together with the question and answer,
            // under code 19.
            string requestData = "{\"typeOfService\":\"19\",\"data\":{\"oldqrmm\":\"" + oldqrmm + "\",\"newqrmm\":\"" + newqrmm + "\",\"question\":\"" + question + "\",\"answer\":\"" + answer + "\"}}";
            bool bl = RequestHttpData.HttpResponseData("jx/client/info/modifyPassword", requestData, out msg, true);
            return bl;
        }
        /// <summary>
        /// 退税发票勾选
        /// </summary>
        /// <param name="fpModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool TSFPGX(TSFPGX fpModel, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // The body is the serialized TSFPGX model, sent to the tax-drawback selection path.
            string requestData = JsonConvert.SerializeObject(fpModel);
            bool bl = RequestHttpData.HttpResponseData("jx/client/cert/taxDrawbackSelect", requestData, out msg, true);
            return bl;
        }

        /// <summary>
        /// 退税确认签名
        /// </summary>
        /// <param name="rzyf"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool TSQRQMPwd(string rzyf, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // Service 22 takes only rzyf, and it uses taxDrawbackConfirm, which is a different
            // path from the cert/confirm path that QRQM uses.
            string requestData = "{\"typeOfService\":\"22\",\"data\":{\"rzyf\":\"" + rzyf + "\"}}";
            bool bl = RequestHttpData.HttpResponseData("jx/client/cert/taxDrawbackConfirm", requestData, out msg, true);
            return bl;
        }
        
    }
}
