/*
 * Defines the JSON shapes used by _51TaxCloudIntf and the helpers that build and read them. PubReq
 * and PubResp form the outer envelope, and the booking and query classes are inner payloads; all
 * are plain properties that Json.NET maps by name. YsBaseOrderBookingRequset turns item codes into
 * an inner JSON array. YsPubReqPack picks a zip code by length, fills the envelope and signs it
 * with uppercase hex HMAC-SHA256. YsBubRespUnpack reads the reply and treats code "1000" as
 * success.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Common;
using Newtonsoft.Json.Linq;

namespace FenteRio
{
    /// <summary>
    /// 请求数据报文类
    /// </summary>
    class PubReq
    {
        /// <summary>
        /// Json.NET serializes the public properties, not these fields, so each property name is
        /// the JSON key on the wire; every value, codes included, goes out as a JSON string.
        /// </summary>
        private string m_interfaceCode;
        private string m_zipCode;
        private string m_encryptCode;
        private string m_access_token;
        private string m_datagram;
        private string m_signtype;
        private string m_signature;

        /// <summary>
        ///  接口编码,统一标识每个接口
        /// </summary>
        public string interfaceCode
        {
            get { return m_interfaceCode; }
            set { m_interfaceCode = value; }
        }

        /// <summary>
        /// 请求报文压缩方式 0不压缩 1 zlib  2.gzip
        /// </summary>
        public string zipCode
        {
            // YsPubReqPack sets "2" when the inner data exceeds 10240 characters and "0"
            // otherwise.
            get
            {
                return m_zipCode;
            }
            set
            {
                m_zipCode = value;
            }
        }

        /// <summary>
        /// 加密类型  0不加密 1 aes-128 2 aes-256
        /// </summary>
        public string encryptCode
        {
            // YsPubReqPack sets "2" here on every call.
            get
            {
                return m_encryptCode;
            }
            set
            {
                m_encryptCode = value;
            }
        }

        /// <summary>
        /// 加解密密钥，取决于秘钥交换方式
        /// </summary>
        public string access_token
        {
            // YsPubReqPack sends an empty string here; it still holds its place in the signed
            // concatenation but adds no characters.
            get
            {
                return m_access_token;
            }
            set
            {
                m_access_token = value;
            }
        }
        /// <summary>
        /// 必要，请求报文，一单一支持100笔购票数据
        /// </summary>
        public string datagram
        {
            // This value is signed verbatim, so changing it after signing leaves a signature that
            // no longer matches.
            get
            {
                return m_datagram;
            }

            set
            {
                m_datagram = value;
            }
        }
        /// <summary>
        /// 签名方式 HMacMd5 HMacSHA1 HMacSHA256
        /// </summary>
        public string signtype
        {
            // This text is only a label sent with the request; the signature itself is built by
            // HmacSHA256Hex.
            get
            {
                return m_signtype;
            }
            set
            {
                m_signtype = value;
            }
        }

        /// <summary>
        /// 签名，具体签名方式根据接口接入方式确定
        /// </summary>
        public string signature
        {
            // Left out of the signed string and assigned last, once the other six fields are
            // final.
            get
            {
                return m_signature;
            }

            set
            {
                m_signature = value;
            }
        }


    }

    /// <summary>
    /// Reply envelope holding PubReq's fields plus code and msg. Json.NET matches keys to these
    /// property names and leaves any absent key null.
    /// </summary>
    class PubResp
    {
        /// <summary>
        /// YsBubRespUnpack treats only the exact string "1000" as success.
        /// </summary>
        private string m_code;
        private string m_msg;
        private string m_interfaceCode;
        private string m_zipCode;
        private string m_encryptCode;
        private string m_access_token;
        private string m_datagram;
        private string m_signtype;
        private string m_signature;

        public string code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        public string msg
        {
            get { return m_msg; }
            set { m_msg = value; }
        }

        public string interfaceCode
        {
            get { return m_interfaceCode; }
            set { m_interfaceCode = value; }
        }

        public string zipCode
        {
            get
            {
                return m_zipCode;
            }
            set
            {
                m_zipCode = value;
            }
        }

        public string encryptCode
        {
            get
            {
                return m_encryptCode;
            }
            set
            {
                m_encryptCode = value;
            }
        }

        public string access_token
        {
            get
            {
                return m_access_token;
            }
            set
            {
                m_access_token = value;
            }
        }

        public string datagram
        {
            // On success YsBubRespUnpack hands this value back to the caller through errormsg.
            get
            {
                return m_datagram;
            }

            set
            {
                m_datagram = value;
            }
        }

        public string signtype
        {
            get
            {
                return m_signtype;
            }
            set
            {
                m_signtype = value;
            }
        }

        public string signature
        {
            get
            {
                return m_signature;
            }

            set
            {
                m_signature = value;
            }
        }

    }


    /// <summary>
    /// One element of the array that YsBaseOrderBookingRequset serializes; int properties go out as
    /// JSON numbers and unset strings as null.
    /// </summary>
    class _dratevik_base_order_booking_request
    {
        private string m_corpName;
        private string m_ratepayersCode;
        private int m_machineNumber;
        private string m_taxAuthorityCode;
        private string m_areaCode;
        private string m_contactName;
        private string m_contactNumber;
        private string m_email;
        private string m_address;
        private string m_itemCode;
        /// <summary>
        /// The builder always sets operationType to 0 and effectiveDuration to 12 and leaves count
        /// at its default of 0, so every element carries those values.
        /// </summary>
        private int m_operationType;
        private int m_effectiveDuration;
        private int m_count;

        public string corpName
        {
            get { return m_corpName; }
            set { m_corpName = value; }
        }


        public string ratepayersCode
        {
            get { return m_ratepayersCode; }
            set { m_ratepayersCode = value; }
        }

        public int machineNumber
        {
            get
            {
                return m_machineNumber;
            }
            set
            {
                m_machineNumber = value;
            }
        }

        public string taxAuthorityCode
        {
            get
            {
                return m_taxAuthorityCode;
            }
            set
            {
                m_taxAuthorityCode = value;
            }
        }

        public string areaCode
        {
            get
            {
                return m_areaCode;
            }

            set
            {
                m_areaCode = value;
            }
        }
        public string contactName
        {
            get
            {
                return m_contactName;
            }
            set
            {
                m_contactName = value;
            }
        }

        public string contactNumber
        {
            get
            {
                return m_contactNumber;
            }
            set
            {
                m_contactNumber = value;
            }
        }

        public string email
        {
            get
            {
                return m_email;
            }
            set
            {
                m_email = value;
            }
        }

        public string address
        {
            get
            {
                return m_address;
            }
            set
            {
                m_address = value;
            }
        }

        public string itemCode
        {
            get
            {
                return m_itemCode;
            }
            set
            {
                m_itemCode = value;
            }
        }

        public int operationType
        {
            get
            {
                return m_operationType;
            }
            set
            {
                m_operationType = value;
            }
        }

        public int effectiveDuration
        {
            get
            {
                return m_effectiveDuration;
            }
            set
            {
                m_effectiveDuration = value;
            }
        }

        public int count
        {
            get
            {
                return m_count;
            }
            set
            {
                m_count = value;
            }
        }
    }

    class _dratevik_base_order_info_query_resp
    {
        private string m_authCode;
        /// <summary>
        /// Stays null when Json.NET fills this object from JSON that has no items key, so check it
        /// before iterating.
        /// </summary>
        private List<_dratevik_base_order_info_query_resp_item> m_items;

        public string authCode
        {
            get
            {
                return m_authCode;
            }
            set
            {
                m_authCode = value;
            }
        }

        public List<_dratevik_base_order_info_query_resp_item> items
        {
            get
            {
                return m_items;
            }
            set
            {
                m_items = value;
            }
        }
    }

    class _dratevik_base_order_info_query_resp_item
    {
        private string m_itemClass;
        private string m_machineNo;
        private string m_itemCode;
        private string m_itemName;
        private string m_itemStatus;
        private string m_authStatus;
        /// <summary>
        /// endTime is kept as text, so any date parsing is left to the caller.
        /// </summary>
        private string m_endTime;

        public string itemClass
        {
            get
            {
                return m_itemClass;
            }
            set
            {
                m_itemClass = value;
            }
        }
        public string machineNo
        {
            get
            {
                return m_machineNo;
            }
            set
            {
                m_machineNo = value;
            }

        }
        public string itemCode
        {
            get
            {
                return m_itemCode;
            }
            set
            {
                m_itemCode = value;
            }
        }
        public string itemName
        {
            get
            {
                return m_itemName;
            }
            set
            {
                m_itemName = value;
            }
        }
        public string itemStatus
        {
            get
            {
                return m_itemStatus;
            }
            set
            {
                m_itemStatus = value;
            }
        }
        public string authStatus
        {
            get
            {
                return m_authStatus;
            }
            set
            {
                m_authStatus = value;
            }
        }
        public string endTime
        {
            get
            {
                return m_endTime;
            }
            set
            {
                m_endTime = value;
            }
        }

    }

    class _dratevik_base_order_booking_query_resp
    {
        /// <summary>
        /// The counts arrive as strings, not numbers, so parse them before doing arithmetic.
        /// </summary>
        private string m_successNum;
        private string m_failureNum;
        private List<_dratevik_base_order_booking_query_resp_item> m_results;

        public string successNum
        {
            get
            {
                return m_successNum;
            }

            set
            {
                m_successNum = value;
            }
        }

        public string failureNum
        {
            get
            {
                return m_failureNum;
            }

            set
            {
                m_failureNum = value;
            }
        }

        public List<_dratevik_base_order_booking_query_resp_item> results
        {
            get
            {
                return m_results;
            }

            set
            {
                m_results = value;
            }
        }
    }

    class _dratevik_base_order_booking_query_resp_item
    {
        /// <summary>
        /// Fields without an access modifier are private; every one of them, iMachineNo and
        /// dEndTime included, is a string.
        /// </summary>
        string m_cCode;
        string m_cMessage;
        string m_cBusinessTaxNo;
        string m_iMachineNo;
        string m_cItemCode;
        string m_dEndTime;
        string m_cAuthCode;
        string m_cRegisterCode;

        public string cCode
        {
            get
            {
                return m_cCode;
            }

            set
            {
                m_cCode = value;
            }
        }
        public string cMessage
        {
            get
            {
                return m_cMessage;
            }

            set
            {
                m_cMessage = value;
            }
        }


        public string cBusinessTaxNo
        {
            get
            {
                return m_cBusinessTaxNo;
            }

            set
            {
                m_cBusinessTaxNo = value;
            }
        }
        public string iMachineNo
        {
            get
            {
                return m_iMachineNo;
            }

            set
            {
                m_iMachineNo = value;
            }
        }
        public string cItemCode
        {
            get
            {
                return m_cItemCode;
            }

            set
            {
                m_cItemCode = value;
            }
        }
        public string dEndTime
        {
            get
            {
                return m_dEndTime;
            }

            set
            {
                m_dEndTime = value;
            }
        }
        public string cAuthCode
        {
            get
            {
                return m_cAuthCode;
            }

            set
            {
                m_cAuthCode = value;
            }
        }
        public string cRegisterCode
        {
            get
            {
                return m_cRegisterCode;
            }

            set
            {
                m_cRegisterCode = value;
            }
        }

    }


    /// <summary>
    /// Static helpers that build and read envelopes; YsPubReqPack and GetDatagram are private, so
    /// packing can only be started from inside this class.
    /// </summary>
    class _51TaxCloudIntf
    {
        /// <summary>
        /// 报文打包
        /// </summary>
        /// <param name="jkbm"></param>
        /// <param name="innerdata"></param>
        /// <param name="ReqContent"></param>
        /// <returns></returns>
        static bool YsPubReqPack(string jkbm, string innerdata, ref string ReqContent)
        {
            try
            {
                string zipcode;
                // Length counts UTF-16 characters, not bytes: 10240 characters give "0" and 10241
                // give "2". A null innerdata throws here, and the exception propagates out of the
                // catch.
                if (innerdata.Length > 10 * 1024) zipcode = "2";
                else zipcode = "0";
                StringBuilder sbDatagram = new StringBuilder();
                GetDatagram(zipcode, innerdata, ref sbDatagram);
                PubReq req = new PubReq();
                req.interfaceCode = jkbm;
                req.zipCode = zipcode;
                req.encryptCode = "2";
                req.access_token = "";
                req.datagram = sbDatagram.ToString();
                req.signtype = "HMacSHA256";
                // The signed text is the six fields joined without separators in this order. For
                // example, interfaceCode "X", zipCode "0", encryptCode "2", an empty token,
                // datagram D and the signtype give "X02" + D + "HMacSHA256". The receiver must
                // join the fields the same way.
                String ss = req.interfaceCode + req.zipCode + req.encryptCode + req.access_token + req.datagram + req.signtype;
                // PublicVar.TaxCloudPtszcm is the HMAC key; the result is 64 uppercase hex
                // characters.
                req.signature = SHA256Helper.HmacSHA256Hex(ss, PublicVar.TaxCloudPtszcm);
                // Serialized only after signature is set, so the JSON includes it.
                ReqContent = JsonConvert.SerializeObject(req);
                // On success this always returns true; a failure surfaces as an exception, never
                // as false.
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        static bool GetDatagram(string zipcode, string innerdata, ref StringBuilder Datagram)
        {

            return true;

        }

        public static bool YsBubRespUnpack(string resp, ref string code, ref string errormsg)
        {
            bool ret = false;
            // Invalid JSON makes Json.NET throw, so an unreadable reply ends in an exception
            // rather than a false return.
            PubResp pubresp = JsonConvert.DeserializeObject<PubResp>(resp);

            // code and msg are copied before the success test, so on failure the caller still gets
            // the server's code and message.
            errormsg = pubresp.msg;
            code = pubresp.code;
            ret = (pubresp.code == "1000");
            if (ret)
            {
                // On success errormsg is overwritten with the datagram, which makes it the channel
                // for the payload.
                errormsg = pubresp.datagram;
            }
            return ret;
        }


        public static bool YsBaseOrderBookingRequset(string qymc, string qysh,
            int fjh, string swjgdm, string dqbm, string lxr, string lxdh, string[] xmbm,
             ref string innerreq)
        {
            // Cleared first, so if the loop throws the caller sees an empty string instead of its
            // old value.
            innerreq = "";
            List<_dratevik_base_order_booking_request> reqs = new List<_dratevik_base_order_booking_request>();
            // One element is built per item code, and all elements share the same company and
            // contact data. An empty xmbm yields "[]", and a null xmbm throws.
            foreach (string bm in xmbm)
            {
                _dratevik_base_order_booking_request req = new _dratevik_base_order_booking_request();
                req.corpName = qymc;
                req.ratepayersCode = qysh;
                // fjh goes into an int property, so it serializes as a JSON number while the other
                // arguments stay strings.
                req.machineNumber = fjh;
                req.taxAuthorityCode = swjgdm;
                req.areaCode = dqbm;
                req.contactName = lxr;
                req.contactNumber = lxdh;
                // The email is a fixed value and the address is empty for every element; neither
                // comes from the arguments.
                req.email = "contact@mail.example";
                req.address = "";
                req.itemCode = bm;
                req.operationType = 0;
                req.effectiveDuration = 12;
                reqs.Add(req);
            }
            // For example, two item codes give a JSON array of two objects whose keys are the
            // property names, corpName through count.
            innerreq = JsonConvert.SerializeObject(reqs);
            return true;
        }
    }
}
