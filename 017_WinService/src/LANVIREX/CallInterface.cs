/*
 * Cloud look-ups of the buyer and product pickers: enterprise names (PublicShare.GSXX*), tax
 * classification codes (PublicShare.DGSP*) and the 51 platform token the Yun51 look-ups send.
 * A failed call gives null (QueryQyInfo) or an empty list (GetSpBmList).
 */
using System;
using System.Text;
using Newtonsoft.Json;
using PublicInterface;

namespace LANVIREX
{
    class CallInterface
    {
        public static string _Intf51Token_SPKH = "";

        public static void Get51yunshuiToken()
        {
            string token;
            if (_51CaToken.CurrentQysh != null && _51CaToken.RefreshToken(out token))
                _Intf51Token_SPKH = token;
        }

        public static QyIntf QueryQyInfo(string khmc)
        {
            try
            {
                string result = Http.GetHttpResponse(PublicShare.GSXXWebAddress + "name=" + Common.UrlEncode.urlEncode(khmc), 10000);
                return JsonConvert.DeserializeObject<QyIntf>(result);
            }
            catch
            {
                return null;
            }
        }

        public static ZnBmIntf QuerySpBmInfo(string spmc, string spbm)
        {
            string strJson = JsonConvert.SerializeObject(new { spmc, spbm });
            string result = Http.HttpPost(PublicShare.DGSPWebAddress, "method=" + PublicShare.DGSPFunctionName + "&version=" + PublicShare.DGSPVersion
                + "&p=" + Common.UrlEncode.urlEncode(Common.Base64.EncodeBase64(Encoding.UTF8, strJson)));
            try
            {
                return JsonConvert.DeserializeObject<ZnBmIntf>(result);
            }
            catch
            {
                return null;
            }
        }

        public static Spbm[] GetSpBmList(ZnBmIntf znbmIntf)
        {
            if (znbmIntf?.data?.content?.data == null || znbmIntf.data.dataMsg != "success")
                return new Spbm[0];
            return znbmIntf.data.content.data;
        }
    }

    class QyIntf
    {
        public IntfData<QyInfo> data;
    }

    class ZnBmIntf
    {
        public IntfData<Spbm> data;
    }

    class IntfData<T>
    {
        public string code;
        public string dataMsg;
        public IntfContent<T> content;
    }

    class IntfContent<T>
    {
        public T[] data;
    }

    class QyInfo : QyxxMx
    {
    }
}
