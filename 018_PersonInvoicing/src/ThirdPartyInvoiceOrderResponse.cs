/*
 * Receives the payment order reply. All four fields lack attributes, so their JSON keys are the
 * field names exactly; a missing key leaves "".
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class ThirdPartyInvoiceOrderResponse
    {
        public string dataId = ""; // 返回唯一标识
        public string appId = ""; // 商户应用唯一标识
        public string sign = "";
        public string url = ""; // 第三方支付平台地址
    }
}
