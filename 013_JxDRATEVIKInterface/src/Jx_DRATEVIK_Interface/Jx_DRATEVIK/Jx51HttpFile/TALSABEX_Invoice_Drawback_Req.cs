/*
 * Sends three invoice drawback requests to a remote HTTP service: a query, a selection of invoices
 * and a confirmation for the rzyf value. Each method turns its input into a JSON string and passes
 * it with a relative path to RequestHttpData.HttpResponseData. It returns that call's bool and
 * hands back the message builder the call fills.
 */
namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51HttpFile {
    using System.Text;
    using Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51JsonModel;
    using Newtonsoft.Json;

    /// <summary>
    ///     以文件形式进行传输
    /// </summary>
    class TALSABEX_Invoice_Drawback_Req {
        /// <summary>
        /// 进项发票的查询
        /// </summary>
        public static bool TSFPQeury(TSFPQuery fpModel, out StringBuilder msg) {
            msg = new StringBuilder();
            // Newtonsoft keeps property names as declared, so the body carries typeOfService and
            // data exactly as named in TSFPQuery.
            string strData = JsonConvert.SerializeObject(fpModel);
            bool rel = RequestHttpData.HttpResponseData("jx/client/immed/taxDrawbackQuery",strData, out msg,true);
            return rel;
        }

        /// <summary>
        /// (外地)进项发票勾选接口
        /// </summary>
        public static bool TSFPGX(TSFPGX fpModel, out StringBuilder msg) {
            msg = new StringBuilder();
            string strData = JsonConvert.SerializeObject(fpModel);
            bool rel = RequestHttpData.HttpResponseData("jx/client/immed/taxDrawbackSelect", strData, out msg, true);
            return rel;
        }

        /// <summary>
        /// 确认
        /// </summary>
        public static bool TSFPQR(string rzyf,out StringBuilder msg) {
            msg = new StringBuilder();
            // The body is built by hand with typeOfService fixed at "22", and rzyf is placed as
            // written inside the quotes of data.rzyf.
            string strData = "{\"typeOfService\":\"22\",\"data\":{\"rzyf\":\"" + rzyf + "\"}}";
            bool rel = RequestHttpData.HttpResponseData("jx/client/cert/taxDrawbackConfirm", strData, out msg,true);
            return rel;
        }
    }
}
