/*
 * Reply records of the online invoicing platform that nuonuo (029) and NuoNuo_Http_Interface (023)
 * read, beside the request records in nuonuoBase.cs. Field names are the JSON keys; every field
 * starts empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace InterfaceModel.nono
{
    /// <summary>
    /// One goods line of an issued invoice (invoice.details).
    /// </summary>
    public class details
    {
        public string goodsName = "";
        public string goodsCode = "";
        public string goodsCodeAbb = "";
        public string specAndTypes = "";
        public string unit = "";
        public string number = "";
        public string price = "";
        public string taxFreePrice = "";
        public string taxAmount = "";
        public string taxFreeAmount = "";
        public string taxRate = "";
        public string tax = "";
        public string zeroTaxRateFlag = "";
        public string deductions = "";
    }

    // Replies: the status/message pair of resbase with the payload in data.
    public class findOneres : resbase
    {
        public findOnedata data = new findOnedata();
    }

    public class baseinfores : resbase
    {
        public baseinfodata data = new baseinfodata();
    }

    public class kpxxlbres : resbase
    {
        public kpxxlbdata data = new kpxxlbdata();
    }

    public class qyxxcxres : resbase
    {
        public qyxxcxdata data = new qyxxcxdata();
    }

    public class getQyInfoFromNounou : resbase
    {
        public List<buyerInfoList> data = new List<buyerInfoList>();
    }

    public class qurryBuyerInfosres : resbase
    {
        public qurryBuyerInfodata data = new qurryBuyerInfodata();
    }

    public class getJSKPInfo : resbase
    {
        public getJSKPInfoData data = new getJSKPInfoData();
    }

    public class KpEquip : resbase
    {
        public KpEquipData data = new KpEquipData();
    }

    public class queryKpPzres : resbase
    {
        public queryKpPzData data = new queryKpPzData();
    }

    public class kpjgres : resbase
    {
        public kpjgdata data = new kpjgdata();
    }

    public class getfphmres : resbase
    {
        public List<getfphmdata> data = new List<getfphmdata>();
    }

    public class queryfphmres : resbase
    {
        public List<queryfphmdata> data = new List<queryfphmdata>();
    }

    public class getRedInfoListres : resbase
    {
        public getRedInfoListdata data = new getRedInfoListdata();
    }

    public class getInvoiceRedApplyInfores : resbase
    {
        public getInvoiceRedApplyInfodata data = new getInvoiceRedApplyInfodata();
    }

    public class getInvoiceInfores : resbase
    {
        public getInvoiceInfodata data = new getInvoiceInfodata();
    }

    public class spxxcxres : resbase
    {
        public spxxcxdata data = new spxxcxdata();
    }

    public class getDeptAndEmployeeres : resbase
    {
        public getDeptAndEmployeedata data = new getDeptAndEmployeedata();
    }

    public class querykpCountres : resbase
    {
        public querykpCountdata data = new querykpCountdata();
    }

    public class taxRateres : resbase
    {
        public taxRatedata data = new taxRatedata();
    }

    public class spbmlbres : resbase
    {
        public List<spbmlblist> data = new List<spbmlblist>();
    }

    public class spbmlbnrres : resbase
    {
        public spbmlbnrdata data = new spbmlbnrdata();
    }

    public class tax_kind_keysres : resbase
    {
        public tax_kind_keysdata data = new tax_kind_keysdata();
    }

    public class tax_kind_searchres : resbase
    {
        public List<tax_kind_searchdata> data = new List<tax_kind_searchdata>();
    }

    public class tax_kind_addres : resbase
    {
        public tax_kind_adddata data = new tax_kind_adddata();
    }

    public class mxmhcxres : resbase
    {
        public List<mxlist> data = new List<mxlist>();
    }

    public class kcxxres : resbase
    {
        public kcxxdata data = new kcxxdata();
    }

    public class onlineStatusres : resbase
    {
        public onlineStatusdata data = new onlineStatusdata();
    }

    public class pzxxres : resbase
    {
        public pzxxdata data = new pzxxdata();
    }

    public class nnkpres : resbase
    {
        public nnkpresdata data = new nnkpresdata();
    }

    public class detailres : resbase
    {
        public detaildata data = new detaildata();
    }

    // Payloads and the requests the platform is sent.
    public class findOnedata
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class kpxxlbdata
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class qyxxcxdata
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class qurryBuyerInfodata
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class getJSKPInfoData
    {
        public string buyername = "";
        public string taxnum = "";
        public string address = "";
        public string telephone = "";
        public string account = "";
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class kpjgdata
    {
        public string status = "";
        public string fpdm = "";
        public string fphm = "";
        public string fpqqlsh = "";
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class getInvoiceRedApplyInfodata
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class getInvoiceInfodata
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class spxxcxdata
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class getDeptAndEmployeedata
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class querykpCountdata
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class spbmlblist
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class spbmlbnrdata
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class tax_kind_keysdata
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class tax_kind_adddata
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class mxlist
    {
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class buyerInfoList
    {
        public string c_kpname = "";
        public string c_kpcode = "";
        public string c_code = "";
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class buyerBaseInfoList
    {
        public string buyerName = "";
        public string taxnum = "";
        public string address = "";
        public string buyerAccount = "";
        public string phone = "";
        public string email = "";
    }

    public class baseinfodata
    {
        public string underPoint = "";
        public List<string> allowTaxRateList = new List<string>();
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class getfphmdata
    {
        public string invoiceLine = "";
        public string nextInvoiceCode = "";
        public string nextInvoiceNum = "";
        public string extensionNum = "";
        public string machineCode = "";
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class queryfphmdata
    {
        public string invoiceLine = "";
        public string nextInvoiceCode = "";
        public string nextInvoiceNum = "";
        public string extensionNum = "";
        public string machineCode = "";
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class kbzfdata
    {
        public string invoiceLine = "";
        public string invoiceCode = "";
        public string invoiceNumber = "";
        public string invalidNum = "";
        public string extensionNum = "";
        public string machineCode = "";
        public string terminalNumber = "";
    }

    public class getRedInfoListdata
    {
        public List<getRedInfoList> list = new List<getRedInfoList>();
        public string aCount = "";
    }

    public class getRedInfoList
    {
        public string invoiceLine = "";
        public string billInfoNo = "";
        public string billNo = "";
        public string billStatus = "";
        public string billMessage = "";
        public string billType = "";
        public string billTime = "";
        public string oriInvoiceCode = "";
        public string oriInvoiceNumber = "";
        public string taxType = "";
        public string buyerName = "";
        public string buyerTaxNo = "";
        public string sellerName = "";
        public string sellerTaxNo = "";
        public string taxExcludedAmount = "";
        public string taxAmount = "";
        public string applyRemark = "";
        public string businessTaxCode = "";
        public List<nnkpdetail> invoiceRedApplyDetails = new List<nnkpdetail>();
    }

    public class redInfoSubmitdata
    {
        public string kptype = "";
        public string imbalance = "";
        public string taxStatus = "";
        public string qdbz = "";
        public string fpzl = "";
        public string invoiceLine = "";
        public string kprq = "";
        public string cpybz = "";
        public string vehicleFlag = "";
        public string buyername = "";
        public string taxnum = "";
        public string address = "";
        public string account = "";
        public string salename = "";
        public string saletaxnum = "";
        public string saleaddress = "";
        public string salephone = "";
        public string saleaccount = "";
        public string billType = "";
        public string tsfs = "";
        public string bhtaxtotal = "";
        public string ordertotal = "";
        public string taxtotal = "";
        public string orderno = "";
        public string invoiceMode = "";
        public string invoicedate = "";
        public string fpdm = "";
        public string fphm = "";
        public string machineCode = "";
        public string applyRemark = "";
        public string billNo = "";
        public string billTime = "";
        public string blueInvoiceTime = "";
        public string clerk = "";
        public string extensionNumber = "";
        public nnkpdetail[] detail;
    }

    public class taxRatereq
    {
        public string departmentIds = "";
        public string endTime = "";
        public string invoiceLine = "";
        public string queryType = "";
        public string startTime = "";
        public string statisticalType = "";
    }

    public class taxRatedata
    {
        public string positiveInvoiceNum = "";
        public string invalidPositiveInvoiceCount = "";
        public string negativeInvoiceNum = "";
        public string invalidNegativeInvoiceCount = "";
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class tax_kind_searchdata
    {
        public string HBBM = "";
        public string MC = "";
        public string precent = "";
        public string qysh = "";
        /// <summary>
        /// The platform's keys are passed on as they come; nothing here reads them one by one.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields = new Dictionary<string, JToken>();
    }

    public class tax_kind_add
    {
        public string good = "";
        public string spbmAbb = "";
        public string taxcode = "";
        public string taxname = "";
        public string taxrate = "";
        public string taxshow = "";
        public string taxst = "";
        public string yhzc = "";
        public string unit = "";
        public string style = "";
        public string onepr = "";
        public string shopname = "";
        public string djReviseStatus = "";
    }
}
