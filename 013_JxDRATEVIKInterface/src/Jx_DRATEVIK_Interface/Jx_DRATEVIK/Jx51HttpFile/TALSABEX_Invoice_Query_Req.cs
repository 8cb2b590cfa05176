/*
 * Turns invoice query requests into JSON and posts each one to its own relative endpoint through
 * RequestHttpData.HttpResponseData, passing back that call's success flag and response text. The
 * model-based methods serialize with Json.NET, while DPFpQuery and LsDkfpQuery build the JSON by
 * string concatenation with a fixed typeOfService. None of the methods parses the response;
 * TALSABEX_Invoice_Query deserializes it.
 */
using System.Text;
using Newtonsoft.Json;
using InterfaceModel = JxPublicInterface.InterfaceModel;

using Jx51Model = Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51JsonModel;

namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51HttpFile
{
    class TALSABEX_Invoice_Query_Req
    {
        public static bool SswrzFpQuery(Jx51Model.NrzFP fpModel, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string jsonString = JsonConvert.SerializeObject(fpModel);

            // The StringBuilder that HttpResponseData assigns through its out argument replaces
            // the one created just above, so the caller receives the response text or failure text
            // from the request.
            bool bResult = RequestHttpData.HttpResponseData("jx/client/immed/nocertQuery", jsonString, out msg, true);
            return (bResult);
        }

        public static bool SsyrzFpQuery(Jx51Model.YrzFP fpModel, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string jsonString = JsonConvert.SerializeObject(fpModel);
            bool bResult = RequestHttpData.HttpResponseData("jx/client/immed/certQuery", jsonString, out msg, true);
            return (bResult);
        }

        public static bool SswdqFpQuery(Jx51Model.NDateFP fpModel, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string jsonString = JsonConvert.SerializeObject(fpModel);
            bool bResult = RequestHttpData.HttpResponseData("jx/client/immed/unexpiredQuery", jsonString, out msg, true);
            return (bResult);
        }

        public static bool DPFpQuery(string fpdm, string fphm, string ssq, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // The three arguments are inserted verbatim between quotes under data, and
            // typeOfService is fixed at "06". For arguments "A", "B" and "C" the body is
            // {"typeOfService":"06","data":{"fpdm":"A","fphm":"B","ssq":"C"}}.
            string jsonString = "{\"typeOfService\":\"06\",\"data\":{\"fpdm\":\"" + fpdm + "\",\"fphm\":\"" + fphm + "\",\"ssq\":\"" + ssq + "\"}}";
            bool bResult = RequestHttpData.HttpResponseData("jx/client/info/invoiceQuery", jsonString, out msg, true);
            return (bResult);
        }

        public static bool YcfpeQuery(Jx51Model.YcFP fpModel, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string jsonString = JsonConvert.SerializeObject(fpModel);
            bool bResult = RequestHttpData.HttpResponseData("jx/client/info/abnormalQuery", jsonString, out msg, true);
            return (bResult);
        }

        public static bool BdkfpQuery(Jx51Model.NDkFP fpModel, out StringBuilder msg)
        {
            msg = new StringBuilder();
            string jsonString = JsonConvert.SerializeObject(fpModel);
            // The endpoint path differs from the nocertQuery path used by SswrzFpQuery. The
            // serialized NDkFP carries whatever typeOfService the caller set;
            // TALSABEX_Invoice_Query sets "12".
            bool bResult = RequestHttpData.HttpResponseData("jx/client/immed/NDnocertQuery", jsonString, out msg, true);
            return (bResult);
        }

        public static bool LsDkfpQuery(string ssyf, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // ssyf is sent under the key tjyf with typeOfService "15". For ssyf "X" the body is
            // {"typeOfService":"15","data":{"tjyf":"X"}}.
            string jsonString = "{\"typeOfService\":\"15\",\"data\":{\"tjyf\":\"" + ssyf + "\"}}";
            bool bResult = RequestHttpData.HttpResponseData("jx/client/info/historyStateQuery", jsonString, out msg, true);
            return (bResult);
        }
        /// <summary>
        /// 退税发票查询
        /// </summary>
        /// <param name="fpModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool TSFPQuery(Jx51Model.TsFPCX fpModel, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // Follows the same pattern as the other model-based queries; the serialized model
            // carries whatever the caller set in it.
            string jsonString = JsonConvert.SerializeObject(fpModel);
            bool bResult = RequestHttpData.HttpResponseData("jx/client/immed/taxDrawbackQuery", jsonString, out msg, true);
            return (bResult);
        }
    }
}
