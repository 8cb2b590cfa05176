/*
 * Wraps three remote lookups: companies by name prefix, one company's details by code, and tax
 * classification codes for a batch of goods. Each lookup comes in a typed form and a raw-JSON form
 * ending in _TY. Every method builds a small JSON request and passes it, with the token and an
 * interface code, to _51InvPubIntf.Lanvirex_Common_Http. On success it reads the decrypted inner reply
 * from the StringBuilder that call fills. The typed forms deserialize that reply with Json.NET,
 * and the _TY forms return it unchanged. On false the output holds only its reset value, and
 * network or parse errors reach the caller as exceptions.
 */
using inv51intftool;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Common;

namespace inv51intfTools
{
    ///	<summary>
    /// 自定义接口
    ///	</summary>
    /// 
    [Guid("02C4F5F8-B274-4009-8388-2534D6C12F03")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Get51IntF_SPKH
    {
        //通过名称关键字获取51企业相关信息
        /// <summary>
        /// 根据授权码、模糊查询关键字，获取 企业名称/协议代码检索返回集合
        /// 注意，本接口会返回模糊查询的所有 企业名称/协议代码 集合
        /// </summary>
        /// <param name="strQYXX">企业名称关键词</param>
        /// <param name="token">授权码</param>
        /// <param name="List_ReturnQYXX">返回集合</param>
        /// <returns></returns>
        public static bool Get51Intf_QYXX(string strQYXX, string token, ref List<Intf51_QYXX_MCDM> List_ReturnQYXX)
        {
            // Cleared first so that a failed call leaves the caller's list empty; the list passed
            // in must not be null or this line throws.
            List_ReturnQYXX.Clear();

            // The keyword is placed between quotes as is, so the request is valid JSON only if the
            // keyword holds no quote, backslash or control character; for example ab gives
            // {"qymc":"ab"}.
            string ReqParams = "{\"qymc\":\"" + strQYXX + "\"}";

            StringBuilder sbRes = new StringBuilder();

            if (_51InvPubIntf.Lanvirex_Common_Http(token, "gartevo.speedBilling.prefixQuery", ReqParams, ref sbRes) == true)
            {
                // Replaces the caller's reference with a new list rather than filling the cleared
                // one, so any other reference to the old list still sees it empty.
                List_ReturnQYXX = JsonConvert.DeserializeObject<List<Intf51_QYXX_MCDM>>(sbRes.ToString());
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 根据授权码、企业代码获取信用码、名称、银行等信息
        /// </summary>
        /// <param name="strQYDM">企业代码</param>
        /// <param name="token">授权码</param>
        /// <param name="List_ReturnQYXX_MX">返回信息</param>
        /// <returns></returns>
        public static bool Get51Intf_QYXX_MX(string strQYDM, string token, ref QyInfo_MX List_ReturnQYXX_MX)
        {
            string ReqParams = "{\"qydm\":\"" + strQYDM + "\"}";

            StringBuilder sbRes = new StringBuilder();
            // The passed object must already exist; its four fields are blanked so a failed call
            // leaves them empty rather than holding an earlier company's data.
            List_ReturnQYXX_MX.qymc = "";
            List_ReturnQYXX_MX.qysh = "";
            List_ReturnQYXX_MX.dzdh = "";
            List_ReturnQYXX_MX.yhzh = "";

            if (_51InvPubIntf.Lanvirex_Common_Http(token, "gartevo.speedBilling.queryByCode", ReqParams, ref sbRes) == true)
            {
                // Swaps in a new object, so fields absent from the reply come back null rather
                // than the blanks set above.
                List_ReturnQYXX_MX = JsonConvert.DeserializeObject<QyInfo_MX>(sbRes.ToString());

                return true;
            }
            else
                return false;
        }

        //通过授权码和商品信息获取编码数据
        /// <summary>
        /// 根据授权码、商品信息，获取 商品编码列表
        /// 注意，本接口会返回所有符合条件的商品编码列表
        /// </summary>
        /// <param name="SPXXList">商品信息集合</param>
        /// <param name="token">授权码</param>
        /// <param name="spxxList">返回的商品编码列表</param>
        /// <returns></returns>
        public static bool Get51Intf_SPXX(List<H5InvoiceGetSPBMModel> SPXXList, string token, ref List<SpInfo_spList> spxxList)
        {
            spxxList.Clear();

            // The goods are sent as a JSON array of objects with name, dw and ggxh keys, one per
            // item.
            string ReqParams = JsonConvert.SerializeObject(SPXXList);

            StringBuilder sbRes = new StringBuilder();

            if (_51InvPubIntf.Lanvirex_Common_Http(token, "gartevo.smartCoding.batchTaxCode", ReqParams, ref sbRes) == true)
            {
                spxxList = JsonConvert.DeserializeObject<List<SpInfo_spList>>(sbRes.ToString());

                return true;
            }
            else
                return false;
        }



        /// <summary>
        /// 根据授权码、模糊查询关键字，获取 企业名称/协议代码检索返回集合
        /// 注意，本接口会返回模糊查询的所有 企业名称/协议代码 集合
        /// </summary>
        /// <param name="strQYXX">企业名称关键词</param>
        /// <param name="token">授权码</param>
        /// <param name="strQYDM">返回集合（JSON）</param>
        /// <returns></returns>
        public static bool Get51Intf_QYXX_TY(string strQYXX, string token, ref string strQYDM)
        {
            // Reset so that a failed call returns an empty string; the service's message is not
            // passed back through this parameter.
            strQYDM = "";

            string ReqParams = "{\"qymc\":\"" + strQYXX + "\"}";

            StringBuilder sbRes = new StringBuilder();

            if (_51InvPubIntf.Lanvirex_Common_Http(token, "gartevo.speedBilling.prefixQuery", ReqParams, ref sbRes) == true)
            {
                // The same text the typed form deserializes, returned unparsed.
                strQYDM = sbRes.ToString();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 根据授权码、企业代码获取信用码、名称、银行等信息
        /// </summary>
        /// <param name="strQYDM">企业代码</param>
        /// <param name="token">授权码</param>
        /// <param name="strQYMX">返回信息（JSON）</param>
        /// <returns></returns>
        public static bool Get51Intf_QYXX_MX_TY(string strQYDM, string token, ref string strQYMX)
        {
            strQYMX = "";

            string ReqParams = "{\"qydm\":\"" + strQYDM + "\"}";

            StringBuilder sbRes = new StringBuilder();

            if (_51InvPubIntf.Lanvirex_Common_Http(token, "gartevo.speedBilling.queryByCode", ReqParams, ref sbRes) == true)
            {
                strQYMX = sbRes.ToString();

                return true;
            }
            else
                return false;
        }

        //通过授权码和商品信息获取编码数据
        /// <summary>
        /// 根据授权码、商品信息，获取 商品编码列表
        /// 注意，本接口会返回所有符合条件的商品编码列表
        /// </summary>
        /// <param name="StrSPXX">商品信息集合（JSON）</param>
        /// <param name="token">授权码</param>
        /// <param name="strSPXX">返回的商品编码列表（JSON）</param>
        /// <returns></returns>
        public static bool Get51Intf_SPXX_TY(string StrSPXX, string token, ref string strSPXX)
        {
            strSPXX = "";

            StringBuilder sbRes = new StringBuilder();

            // The caller's text is posted unchanged, so it must already be a JSON array shaped
            // like a serialized H5InvoiceGetSPBMModel list.
            if (_51InvPubIntf.Lanvirex_Common_Http(token, "gartevo.smartCoding.batchTaxCode", StrSPXX, ref sbRes) == true)
            {
                strSPXX = sbRes.ToString();

                return true;
            }
            else
                return false;
        }
    }
}
