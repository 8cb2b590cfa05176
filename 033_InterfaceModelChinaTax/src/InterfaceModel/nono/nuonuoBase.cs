/*
 * Defines the request and reply records of the online invoicing platform: login and token replies,
 * device authorisation, invoice stock, online status, invoice issuing requests with their lines,
 * per-device views, the invoice list query with its reply, and invoice detail. Newtonsoft.Json
 * maps every public field by its own name unless a JsonProperty attribute gives another key, and
 * only KpEquipData uses such attributes. Almost every field starts with a value. As a result,
 * serializing a fresh request sends every key, and a reply that omits keys leaves those starting
 * values in place. querynnkp alone computes its defaults, taking its date range from the clock
 * when it is constructed.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace InterfaceModel.nono
{
    class nuonuoBase
    {
    }

    //通用返回对象
    public class resbase
    {
        /// <summary>
        /// status and message are inherited by loginres, so a single object carries this shared
        /// pair together with the login-specific fields.
        /// </summary>
        public string status = "";
        public string message = "";
    }

    /// <summary>
    /// Inheritance adds no nesting: status and message are read from the same JSON level as result,
    /// code and the URL and domain fields.
    /// </summary>
    public class loginres : resbase
    {
        public string result = "";
        public string resfunc = "";
        public string code = "";
        /// <summary>
        /// ucenterUrl, baseDomin and newUDomain are kept exactly as written. Each field name is its
        /// JSON key, so renaming one stops its value from binding.
        /// </summary>
        public string ucenterUrl = "";
        public string baseDomin = "";
        public string newUDomain = "";
    }


    /// <summary>
    /// Does not derive from resbase. A token reply read into it has code and the nested data object
    /// but no status or message, and any such keys are ignored.
    /// </summary>
    public class tokenres {
        /// <summary>
        /// data is created up front, so reading data.token on a reply without data gives "" instead
        /// of throwing. An explicit "data": null still sets it to null.
        /// </summary>
        public tokendata data = new tokendata();
        public string code = "";
    }
    public class tokendata {
        public string invalid = "";
        public string token = "";
        /// <summary>
        /// cookies arrives as one piece of text, not a collection, so splitting it into separate
        /// cookies is left to the reader.
        /// </summary>
        public string cookies = "";
    }


    /// <summary>
    /// Top level of the device authorisation reply. list holds one pzxxlist per device, and each of
    /// those holds its own reportTaxClearCardVoList entries, so a device's state is found by
    /// walking two list levels.
    /// </summary>
    public class pzxxdata {
        /// <summary>
        /// 设备鉴权集合
        /// </summary>
        public List<pzxxlist> list = new List<pzxxlist>();
        public string showBatchRefreshButtonFlag = "";
        /// <summary>
        /// qysh appears at the top level here, in kcxxdata and in KpEquipData, so the tax number
        /// comes with each reply rather than with each device.
        /// </summary>
        public string qysh = "";
    }
    /// <summary>
    /// machineCode appears both here and in each nested entry. The two are bound independently, so
    /// code that keys on one should not assume the other is filled.
    /// </summary>
    public class pzxxlist {
        public string kpServerOs = "";
        public string machineCode = "";
        /// <summary>
        /// onlineCheckTime, onlineFlag, onlineStatus and onlineStatusName are four unlinked
        /// strings. The status code and its display name are not tied together in code, so filter
        /// on onlineStatus and display onlineStatusName.
        /// </summary>
        public string onlineCheckTime = "";
        public string onlineFlag = "";
        public string onlineStatus = "";
        public string onlineStatusName = "";
        /// <summary>
        /// extNum is text, so "0" and "" remain distinct values.
        /// </summary>
        public string extNum = "";
        public string flushFlag = "";
        public string buttonViewFlag = "";

        /// <summary>
        /// 开票设备鉴权
        /// </summary>
        public List<reportTaxClearCardVoList> reportTaxClearCardVoList = new List<reportTaxClearCardVoList>();
    }
    /// <summary>
    /// Every value is a string, including offlineAmount and singleBillingLimit. Comparing the
    /// offline amount with the limit needs both parsed to decimal, and "" must be excluded first
    /// because decimal.Parse throws on it.
    /// </summary>
    public class reportTaxClearCardVoList {
        /// <summary>
        /// 清卡错误消息
        /// </summary>
        public string clearCardErrorMsg = "";
        /// <summary>
        /// 清卡状态
        /// </summary>
        public string clearCardStatus = "";
        /// <summary>
        /// 清卡状态描述
        /// </summary>
        public string clearCardStatusDesc = "";
        /// <summary>
        /// 报税清卡表主键
        /// </summary>
        public string id = "";
        /// <summary>
        /// 发票类型
        /// </summary>
        public string invoiceLine = "";
        /// <summary>
        /// 发票类型名称
        /// </summary>
        public string invoiceLineName = "";
        /// <summary>
        /// 锁定日期
        /// </summary>
        public string lockDate = "";
        /// <summary>
        /// 设备编号
        /// </summary>
        public string machineCode = "";
        /// <summary>
        /// 离线开票金额
        /// </summary>
        public string offlineAmount = "";
        /// <summary>
        /// 离线开票时间
        /// </summary>
        public string offlineTime = "";
        /// <summary>
        /// 远程清卡按钮
        /// </summary>
        public string remoteClearButtonView = "";
        /// <summary>
        /// 报税错误消息
        /// </summary>
        public string reportTaxErrorMsg = "";
        /// <summary>
        /// 报税状态
        /// </summary>
        public string reportTaxStatus = "";
        /// <summary>
        /// 报税状态描述
        /// </summary>
        public string reportTaxStatusDesc = "";
        /// <summary>
        /// 离线单票限额
        /// </summary>
        public string singleBillingLimit = "";
        /// <summary>
        /// 更新时间
        /// </summary>
        public string updatedTime = "";
    }



    /// <summary>
    /// Same top-level shape as pzxxdata: a list of devices plus showBatchRefreshButtonFlag and
    /// qysh, with each kcxxlist holding its stock entries in invoiceStockVos.
    /// </summary>
    public class kcxxdata {
        /// <summary>
        /// 库存设备集合
        /// </summary>
        public List<kcxxlist> list = new List<kcxxlist>();
        public string showBatchRefreshButtonFlag = "";
        public string qysh = "";
    }
    public class kcxxlist {
        /// <summary>
        /// downLoadType and the flag fields below are plain strings, so any flag test compares
        /// text.
        /// </summary>
        public string downLoadType = "";
        public string machineCode = "";
        public string terminalColumnViewFlag = "";
        public string flushFlag = "";
        public string buttonViewFlag = "";
        public string distributionFlag = "";
        public string extNum = "";

        /// <summary>
        /// 库存设备明细集合
        /// </summary>
        public List<kcxxinvoiceStockVos> invoiceStockVos = new List<kcxxinvoiceStockVos>();
    }
    /// <summary>
    /// One stock entry bounded by invoiceNumStart and invoiceNumEnd. All values are strings. For a
    /// range "00000101" to "00000200", parsing gives 200 − 101 + 1 = 100 numbers. Storing the
    /// bounds as integers drops the leading zeros, and comparing them as text orders correctly only
    /// when both have the same width.
    /// </summary>
    public class kcxxinvoiceStockVos {
        /// <summary>
        /// 发票类型
        /// </summary>
        public string invoiceLine = "";
        /// <summary>
        /// 发票类型名称
        /// </summary>
        public string invoiceLineName = "";
        /// <summary>
        /// 发票截止号码
        /// </summary>
        public string invoiceNumEnd = "";
        /// <summary>
        /// 发票起始号码
        /// </summary>
        public string invoiceNumStart = "";
        /// <summary>
        /// 剩余发票数量
        /// </summary>
        public string invoiceRemainNum = "";
        /// <summary>
        /// 领取日期
        /// </summary>
        public string receiveDate = "";
        /// <summary>
        /// 领取张数
        /// </summary>
        public string receiveNum = "";
        /// <summary>
        /// 终端号
        /// </summary>
        public string terminalNo = "";
        /// <summary>
        /// 发票类型代码
        /// </summary>
        public string typeCode = "";
        /// <summary>
        /// 稽核更新时间
        /// </summary>
        public string updateTime = "";
        /// <summary>
        /// A string, so an identifier keeps any leading zeros or letters, just like the id in
        /// reportTaxClearCardVoList.
        /// </summary>
        public string id = "";
    }

    /// <summary>
    /// detectDate and detectTime arrive as separate strings, and joining them into one DateTime is
    /// left to the reader. onlineStatus here is a separate field from the same-named ones in
    /// pzxxlist and KpPz.
    /// </summary>
    public class onlineStatusdata {
        public string detectDate = "";
        public string detectTime = "";
        public string onlineStatus = "";
    }


    /// <summary>
    /// 上传开票信息
    /// </summary>
    public class nnkpxx
    {
        public string surveyAnswerType = "";
        /// <summary>
        /// "0"
        /// </summary>
        public string kptype = "";
        /// <summary>
        /// "0"
        /// </summary>
        public string imbalance = "0";
        /// <summary>
        /// "true"
        /// </summary>
        public bool taxStatus = true;
        /// <summary>
        /// "0"
        /// </summary>
        public string qdbz = "0";
        /// <summary>
        /// "2014-09-05 07:57:23"
        /// </summary>
        public string kprq = "";
        /// <summary>
        /// "0"
        /// </summary>
        public string invoiceTag = "";
        /// <summary>
        /// "0"
        /// </summary>
        public string cpybz = "0";
        /// <summary>
        /// "0"
        /// </summary>
        public string vehicleFlag = "0";
        /// <summary>
        /// "订单号"
        /// </summary>
        public string orderno = "";
        /// <summary>
        /// "c"
        /// </summary>
        public string invoiceLine = "";
        /// <summary>
        /// "0"
        /// </summary>
        public string equipId = "";
        /// <summary>
        /// buyername, taxnum and address start as "" and are sent under these exact keys whether or
        /// not the caller fills them. Not every member of this class is a string: taxStatus is a
        /// bool written as true or false.
        /// </summary>
        public string buyername = "";
        public string taxnum = "";
        public string address = "";
        /// <summary>
        /// "招商银行客户服务热线0755-95555"
        /// </summary>
        public string account = "";
        /// <summary>
        /// "077"
        /// </summary>
        public string phone = "";
        /// <summary>
        /// null
        /// </summary>
        public string email = "";
        /// <summary>
        /// salename sits with saletaxnum, saleaddress, salephone and saleaccount. All start as "",
        /// and none is checked against the buyer fields.
        /// </summary>
        public string salename = "";
        /// <summary>
        /// "9001"
        /// </summary>
        public string saletaxnum = "";
        /// <summary>
        /// "客服电话"
        /// </summary>
        public string saleaddress = "";
        /// <summary>
        /// null
        /// </summary>
        public string salephone = "";
        /// <summary>
        /// null
        /// </summary>
        public string saleaccount = "";
        /// <summary>
        /// "90001"
        /// </summary>
        public string message = "";
        /// <summary>
        /// payee and checker start as "" and are serialized even when unset, so the request always
        /// includes both keys.
        /// </summary>
        public string payee = "";
        public string checker = "";
        /// <summary>
        /// "90001"
        /// </summary>
        public string clerk = "";
        /// <summary>
        /// Lines of the invoice as nnkpdetail objects. The list starts empty, so a request built
        /// without lines serializes "detail":[] rather than leaving the key out.
        /// </summary>
        public List<nnkpdetail> detail = new List<nnkpdetail>();
        /// <summary>
        /// An int, so it is written as a JSON number, unlike the string fields around it. It starts
        /// at -1, and any value the caller assigns replaces that.
        /// </summary>
        public int tsfs = -1;
        /// <summary>
        /// "2000"
        /// </summary>
        public string bhtaxtotal = "";
        /// <summary>
        /// "2000"
        /// </summary>
        public string ordertotal = "";
        /// <summary>
        /// "0.00"
        /// </summary>
        public string taxtotal = "";
        /// <summary>
        /// "1"
        /// </summary>
        public string invoiceMode = "1";
        /// <summary>
        /// "2016-06-15 01:51:41"
        /// </summary>
        public string invoicedate = "2016-06-15 01:51:41";
        /// <summary>
        /// The fields from here down start as "" and appear in every serialized request; a caller
        /// that leaves fpdm and fphm unset sends them as empty strings. invoiceMode and invoicedate
        /// above start with fixed values rather than the current time, so they are sent unchanged
        /// unless the caller overwrites them.
        /// </summary>
        public string bgdNo = "";
        public string sjzxNo = "";
        public string fpdm = "";
        public string fphm = "";
        public string machineCode = "";
        public string applyRemark = "";
        public string billNo = "";
        public string billTime = "";
        public string billInfoNo = "";

    }

    /// <summary>
    /// 诺诺开票明细
    /// </summary>
    public class nnkpdetail
    {
        /// <summary>
        /// "f18.重卡俩18 珠吧呢吧吉"
        /// </summary>
        public string goodsname = "";
        /// <summary>
        /// spbmAbb and spec are strings, and so are goodsname, price and taxrate above. A rate such
        /// as "0.03" is therefore sent as text, never as a number.
        /// </summary>
        public string spbmAbb = "";
        public string spec = "";
        /// <summary>
        /// "J"
        /// </summary>
        public string unit = "";
        /// <summary>
        /// "7"
        /// </summary>
        public string num = "";
        /// <summary>
        /// "1076.9"
        /// </summary>
        public string price = "";
        /// <summary>
        /// "0.03"
        /// </summary>
        public string taxrate = "";
        /// <summary>
        /// "301060101090000000"
        /// </summary>
        public string spbm = "";
        /// <summary>
        /// 含税标志0不含税；1含税
        /// </summary>
        public int hsbz = 1;
        /// <summary>
        /// yhzcbs is an int and goes out as a JSON number, and so do hsbz above and fphxz below.
        /// The same-named keys in ChargeItem and the XFPXXSelectBack types are strings, so values
        /// copied between them need int.Parse or ToString.
        /// </summary>
        public int yhzcbs = 0;
        /// <summary>
        /// A string that starts as "", so the key is always sent.
        /// </summary>
        public string zzstsgl = "";
        /// <summary>
        /// 0：0 不含税，1免税，2不征税，3普通零税率
        /// </summary>
        public string lslbs = "";
        /// <summary>
        /// Starts at 0, and as an int it can never be sent as "" or null.
        /// </summary>
        public int fphxz = 0;
        /// <summary>
        /// kce is a string amount, like taxfreeamt, taxamt and tax below. With the sample values,
        /// taxfreeamt "7000" at taxrate "0.03" gives 7000 × 0.03 = 210, which is the taxamt sample.
        /// Nothing in this type computes or checks that relation.
        /// </summary>
        public string kce = "";
        /// <summary>
        /// "7000"
        /// </summary>
        public string taxfreeamt = "";
        /// <summary>
        /// "210"
        /// </summary>
        public string taxamt = "";
        /// <summary>
        /// "0.00"
        /// </summary>
        public string tax = "";

    }

    /// <summary>
    /// 开机车票信息
    /// </summary>
    public class nnkpjdc
    {
        /// <summary>
        /// "0"
        /// </summary>
        public string kptype = "";
        /// <summary>
        /// "0"
        /// </summary>
        public string imbalance = "0";
        /// <summary>
        /// "0"
        /// </summary>
        public string qdbz = "0";
        /// <summary>
        /// "2014-09-05 07:57:23"
        /// </summary>
        public string kprq = "";
        /// <summary>
        /// "0"
        /// </summary>
        public string invoiceTag = "";
        /// <summary>
        /// "0"
        /// </summary>
        public string cpybz = "0";
        /// <summary>
        /// "1"
        /// </summary>
        public string vehicleFlag = "0";
        /// <summary>
        /// "订单号"
        /// </summary>
        public string orderno = "";
        /// <summary>
        /// "j"
        /// </summary>
        public string invoiceLine = "j";
        /// <summary>
        /// "0"
        /// </summary>
        public string equipId = "";
        /// <summary>
        /// Repeats most of the nnkpxx fields but has no address, account, payee, checker or
        /// taxStatus, so those keys are lost when a request is built from this type. invoiceLine
        /// here starts as "j" instead of "".
        /// </summary>
        public string buyername = "";
        public string taxnum = "";
        /// <summary>
        /// "077"
        /// </summary>
        public string phone = "";
        /// <summary>
        /// null
        /// </summary>
        public string email = "";
        /// <summary>
        /// salename and the sale fields below start as "" and are always serialized.
        /// </summary>
        public string salename = "";
        /// <summary>
        /// "9001"
        /// </summary>
        public string saletaxnum = "";
        /// <summary>
        /// "客服电话"
        /// </summary>
        public string saleaddress="";
        /// <summary>
        /// null
        /// </summary>
        public string salephone = "";
        /// <summary>
        /// null
        /// </summary>
        public string saleaccount = "";
        /// <summary>
        /// "90001"
        /// </summary>
        public string message = "";
        /// <summary>
        /// "90001"
        /// </summary>
        public string clerk = "";
        /// <summary>
        /// Created up front, so its eleven string fields serialize as "" even if the caller never
        /// sets them. This is the member that nnkpxx does not have.
        /// </summary>
        public nnvehicleInfo vehicleInfo = new nnvehicleInfo();
        /// <summary>
        /// Uses the same nnkpdetail line type as nnkpxx, so code that builds lines serves both
        /// request types.
        /// </summary>
        public List<nnkpdetail> detail = new List<nnkpdetail>();
        /// <summary>
        /// Starts at -1 and is written as a JSON number, the same as in nnkpxx.
        /// </summary>
        public int tsfs = -1;
        /// <summary>
        /// "2000"
        /// </summary>
        public string bhtaxtotal = "";
        /// <summary>
        /// "2000"
        /// </summary>
        public string ordertotal = "";
        /// <summary>
        /// "0.00"
        /// </summary>
        public string taxtotal = "";
        /// <summary>
        /// "1"
        /// </summary>
        public string invoiceMode = "1";
        /// <summary>
        /// "2016-06-15 01:51:41"
        /// </summary>
        public string invoicedate = "2016-06-15 01:51:41";
        /// <summary>
        /// These trailing fields match the ones in nnkpxx: each starts as "" and appears in every
        /// serialized request.
        /// </summary>
        public string bgdNo = "";
        public string sjzxNo = "";
        public string fpdm = "";
        public string fphm = "";
        public string machineCode = "";
        public string applyRemark = "";
        public string billNo = "";
        public string billTime = "";
        public string billInfoNo = "";

    }

    /// <summary>
    /// 车辆信息
    /// </summary>
    public class nnvehicleInfo
    {
        /// <summary>
        /// All strings, tonnage and maxCapacity included, so numeric values are sent as text.
        /// </summary>
        public string vehicleType = "";
        public string brandModel = "";
        public string productOrigin = "";
        public string certificate = "";
        public string importCerNum = "";
        public string insOddNum = "";
        public string engineNum = "";
        public string vehicleCode = "";
        public string tonnage = "";
        public string maxCapacity = "";
        public string manufacturerName = "";
    }

    /// <summary>
    /// 开票设备鉴权接口数据
    /// </summary>
    public class KpEquipData
    {
        /// <summary>
        /// 企业税号
        /// </summary>
        public string qysh = "";
        /// <summary>
        /// 增值税专票
        /// </summary>
        [JsonProperty("p")]
        public List<KpPz> PrimaryEquipList = new List<KpPz>();
        /// <summary>
        /// 增值税普票
        /// </summary>
        [JsonProperty("c")]
        public List<KpPz> ClientEquipList = new List<KpPz>();
        /// <summary>
        /// 增值税卷票
        /// </summary>
        [JsonProperty("s")]
        public List<KpPz> StandbyEquipList = new List<KpPz>();
        /// <summary>
        /// 增值税二手车票
        /// </summary>
        [JsonProperty("b")]
        public List<KpPz> BlueEquipList = new List<KpPz>();
        /// <summary>
        /// 增值税二手车卷票
        /// </summary>
        [JsonProperty("e")]
        public List<KpPz> ElectronicEquipList = new List<KpPz>();
        /// <summary>
        /// 机动车普票
        /// </summary>
        [JsonProperty("f")]
        public List<KpPz> FaultEquipList = new List<KpPz>();
        /// <summary>
        /// 机动车卷票
        /// </summary>
        [JsonProperty("r")]
        public List<KpPz> RedEquipList = new List<KpPz>();
        /// <summary>
        /// 通用机打普票
        /// </summary>
        [JsonProperty("t")]
        public List<KpPz> TerminalEquipList = new List<KpPz>();
        /// <summary>
        /// 通用机打卷票
        /// </summary>
        [JsonProperty("j")]
        public List<KpPz> JingEquipList = new List<KpPz>();
        /// <summary>
        /// 全电专用发票
        /// </summary>
        [JsonProperty("u")]
        public List<KpPz> UnlockEquipList = new List<KpPz>();
        /// <summary>
        /// 全电普通发票
        /// </summary>
        [JsonProperty("dz")]
        public List<KpPz> ElectronicTaxEquipList = new List<KpPz>();
    }
    /// <summary>
    /// 开票设备鉴权接口数据对象
    /// </summary>
    public class KpPz
    {
        /// <summary>
        /// 发票类型
        /// </summary>
        public string invoiceLine = "";
        /// <summary>
        /// 设备编号
        /// </summary>
        public string machineCode = "";
        /// <summary>
        /// 设备id
        /// </summary>
        public string equipId = "";
        /// <summary>
        /// 设备终端号
        /// </summary>
        public string terminalNum = "";
        /// <summary>
        /// 设备扩展号
        /// </summary>
        public string extensionNum = "";
        /// <summary>
        /// 在线状态 1.在线，2.离线
        /// </summary>
        public string onlineStatus = "";

        /// <summary>
        /// 离线状态 0.成功，1.正常(受限额限制)，2.锁定，3.异常
        /// </summary>
        public string clearCardStatus = "";
        /// <summary>
        /// 报税状态 0.成功，1.正常(受期限限制)，2.锁定，3.异常
        /// </summary>
        public string reportTaxStatus = "";

        /// <summary>
        /// 余量
        /// </summary>
        public string invoiceRemain = "";
        /// <summary>
        /// （发票库存）更新时间
        /// </summary>
        public string stockUpdateTime = "";
        /// <summary>
        /// 锁定日期
        /// </summary>
        public string lockDate = "";
        /// <summary>
        /// 服务端操作系统
        /// </summary>
        public string kpServerOs = "";
        /// <summary>
        /// 子机标志
        /// </summary>
        public string subClientFlag = "";
    }

    /// <summary>
    /// Has the members of KpPz plus clientInvoiceType. It is a separate type, not a subclass, so
    /// filling it from a KpPz means copying field by field. KpEquipData fills each list from the
    /// key in its JsonProperty attribute, not from the field name, so a list field can be renamed
    /// freely, but editing an attribute string changes which key fills it. Items deserialized into
    /// those lists are always KpPz.
    /// </summary>
    public class queryKpPzData
    {
        /// <summary>
        /// 发票类型
        /// </summary>
        public string invoiceLine = "";
        /// <summary>
        /// 设备编号
        /// </summary>
        public string machineCode = "";
        /// <summary>
        /// 设备id
        /// </summary>
        public string equipId = "";
        /// <summary>
        /// 设备终端号
        /// </summary>
        public string terminalNum = "";
        /// <summary>
        /// 设备扩展号
        /// </summary>
        public string extensionNum = "";
        /// <summary>
        /// 在线状态 1.在线，2.离线
        /// </summary>
        public string onlineStatus = "";

        /// <summary>
        /// 离线状态 0.成功，1.正常(受限额限制)，2.锁定，3.异常
        /// </summary>
        public string clearCardStatus = "";
        /// <summary>
        /// 报税状态 0.成功，1.正常(受期限限制)，2.锁定，3.异常
        /// </summary>
        public string reportTaxStatus = "";

        /// <summary>
        /// 余量
        /// </summary>
        public string invoiceRemain = "";
        /// <summary>
        /// （发票库存）更新时间
        /// </summary>
        public string stockUpdateTime = "";
        /// <summary>
        /// 锁定日期
        /// </summary>
        public string lockDate = "";
        /// <summary>
        /// 服务端操作系统
        /// </summary>
        public string kpServerOs = "";
        /// <summary>
        /// 子机标志
        /// </summary>
        public string subClientFlag = "";
        /// <summary>
        /// 客户端发票类型 1.增值税票，2.机动车票，3.通用机打票
        /// </summary>
        public string clientInvoiceType = "";
    }



    /// <summary>
    /// Query parameters for the invoice list. All twenty-one fields are public strings, and the
    /// constructor gives each one a value, so a fresh instance serializes every key and none goes
    /// out as null.
    /// </summary>
    public class querynnkp
    {
        /// <summary>
        /// Names mix snake_case, such as date_type and invoice_status, with camelCase, such as
        /// buyerName and invoiceLine. Each name is the JSON key as written, so changing the style
        /// changes what is sent.
        /// </summary>
        public string date_type;
        public string time_type;
        public string dateStart;
        public string dateEnd;
        public string fphmStart;
        public string fphmEnd;
        public string buyerName;
        public string phoneOrEmail;
        public string invoiceLine;
        public string invoice_status;
        public string invalidStatus;
        public string pCount;
        public string current;
        public string fpdm;
        public string dept;
        public string kpType;
        public string listFlag;
        public string requestSrc;
        public string invoiceNature;
        public string extNum;
        public string machineCode;


        /// <summary>
        /// Sets every field, so the class has no field initializers to keep in step.
        /// </summary>
        public querynnkp() {
            date_type = "";
            // time_type starts as "0", while date_type starts as "".
            time_type = "0";
            DateTime daybf = DateTime.Now;
            // The start date is two calendar days before now, formatted yyyy-MM-dd. AddDays
            // crosses month and year ends, so on the first day of a month it gives the
            // second-to-last day of the previous month. ToString uses the current culture's
            // calendar.
            daybf = daybf.AddDays(-2);
            dateStart = daybf.ToString("yyyy-MM-dd");
            // DateTime.Now is read a second time for the end date. Normally the range covers three
            // dates, from D-2 to D. If construction straddles midnight, the start comes from D but
            // the end from D+1, so the range covers four dates.
            daybf = DateTime.Now;
            dateEnd = daybf.ToString("yyyy-MM-dd");
            // The number range, buyer, phoneOrEmail and status fields start as "" rather than null, so
            // they serialize as empty strings.
            fphmStart = "";
            fphmEnd = "";
            buyerName = "";
            phoneOrEmail = "";
            invoiceLine = "";
            invoice_status = "";
            invalidStatus = "";
            fpdm = "";
            dept = "";
            kpType = "";
            listFlag = "";
            requestSrc = "";
            invoiceNature = "";
            extNum = "";
            machineCode = "";
            // pCount and current start at "20" and "1". They are strings, so any replacement value
            // is assigned as digit text.
            pCount = "20";
            current = "1";
        }
    }


    /// <summary>
    /// Reply to the list query: list holds one nnkpreslist per invoice, aCount is a total, and
    /// invoiceWarehouseAmount is created up front, so its totals read as "" when the reply leaves
    /// it out.
    /// </summary>
    public class nnkpresdata {
        public List<nnkpreslist> list = new List<nnkpreslist>();
        /// <summary>
        /// aCount is kept as text and is not compared with list.Count here.
        /// </summary>
        public string aCount = "";
        public invoiceWarehouseAmount invoiceWarehouseAmount = new invoiceWarehouseAmount();
    }
    /// <summary>
    /// The type and the field that holds it share the name invoiceWarehouseAmount. All eight totals
    /// are strings, and redInvoiceAmount and blueInvoiceAmount stay separate, so any net figure has
    /// to be parsed and computed by the reader.
    /// </summary>
    public class invoiceWarehouseAmount {
        public string saleName = "";
        public string saleTaxNum = "";
        public string totalExcludingTaxAmount = "";
        public string totalInvoiceAmount = "";
        public string totalOrderAmount = "";
        public string totalTaxAmount = "";
        public string redInvoiceAmount = "";
        public string blueInvoiceAmount = "";
    }
    /// <summary>
    /// One row of the list reply. Names mix prefixes such as c_ and f_ with camelCase, and each
    /// binds exactly as written. Link fields such as pdf_url and ofdViewUrl start as "", so a
    /// missing link reads as empty, not null.
    /// </summary>
    public class nnkpreslist {
        public string ofdViewUrl = "";
        public string calcExcludingTaxAmount = "";
        public string email_notify_state = "";
        public string saleName = "";
        public string deletable = "";
        /// <summary>
        /// invoice_time and add_time are plain strings, and any date parsing is the reader's job.
        /// </summary>
        public string invoice_time = "";
        public string pdf_url = "";
        public string signatureMode = "";
        public string invoiceValidStatus = "";
        public string c_buyername = "";
        public string c_kptype = "";
        public string c_phone = "";
        public string c_invoice_line = "";
        public string phone_notify_state = "";
        public string invoiceType = "";
        public string invoiceLine = "";
        public string f_ordertotal_calc = "";
        public string c_status = "";
        public string email = "";
        public string invoice_exception = "";
        public string c_orderno = "";
        public string invalidType = "";
        /// <summary>
        /// fpdm and fphm are strings, so codes and numbers keep their leading zeros.
        /// </summary>
        public string fpdm = "";
        public string request_src = "";
        public string image_url = "";
        public string ofdDownloadUrl = "";
        public string saleTaxNum = "";
        public string vehicleFlag = "";
        public string list_jpg_url = "";
        public string repeatedRedStatus = "";
        public string c_fpqqlsh = "";
        public string totalTaxAmount = "";
        public string add_time = "";
        public string jym = "";
        public string fphm = "";
        public string invoiceValidMsg = "";
    }

    /// <summary>
    /// Reply to the detail request. invoice is created up front, so detaildata.invoice starts
    /// non-null, and constructing it also creates its details list and vehicleInfo.
    /// </summary>
    public class detaildata {
        public string departmentName = "";
        public invoice invoice = new invoice();
        public string invoiceSource = "";
        public string invoiceType = "";
        public string paperPdfUrl = "";
    }

    /// <summary>
    /// A flat record of one issued invoice; every field is a string except details and vehicleInfo.
    /// Each field binds by its exact name, so names such as thridId and caleOrderAmount must stay
    /// as written for their keys to match.
    /// </summary>
    public class invoice {
        public string addTime = "";
        public string additional = "";
        public string address = "";
        public string alipayInvoiceApplyData = "";
        public string alipayuserid = "";
        public string applyId = "";
        public string auditingKp = "";
        public string bankAccount = "";
        public string billInfoNo = "";
        public string boxConfig = "";
        public string buyerName = "";
        public string calcExcludingTaxAmount = "";
        public string calcTaxAmount = "";
        public string caleOrderAmount = "";
        public string callBackUrl = "";
        public string checkCode = "";
        public string checker = "";
        public string cipherText = "";
        public string clerk = "";
        public string clerkId = "";
        public string codeVersion = "";
        public string collectionType = "";
        public string corpBasicInfo = "";
        public string corpDeliverConfigInfo = "";
        public string corpEquipInvoice = "";
        public string corpEquipSignature = "";
        public string corpSalerConfigInfo = "";
        public string cpybz = "";
        public string decryptOrder = "";
        public string deleteFlag = "";
        public string deliveryType = "";
        public string deptId = "";
        /// <summary>
        /// Starts empty. With default Newtonsoft.Json settings, items from the reply are added to
        /// this list.
        /// </summary>
        public List<details> details = new List<details>();
        public string downloadCode = "";
        /// <summary>
        /// The email, phone, qyInterface, signature and invoice groups each carry State, Time,
        /// Retries and Exception strings, and each field is independent. The fpgj group has no
        /// Retries field but adds Code and Url. Nothing here updates a group's fields together.
        /// </summary>
        public string emailNotifyException = "";
        public string emailNotifyRetries = "";
        public string emailNotifyState = "";
        public string emailNotifyTime = "";
        public string entrustFlag = "";
        public string equipmentCabinetId = "";
        /// <summary>
        /// excludingTaxAmount, taxAmount and orderAmount sit beside counterparts prefixed calc,
        /// cale, kpBack and ori. All are separate strings and nothing here keeps them equal, so
        /// code must pick one family and use it consistently.
        /// </summary>
        public string excludingTaxAmount = "";
        public string extensionNumber = "";
        public string fjh = "";
        public string fpgjCode = "";
        public string fpgjException = "";
        public string fpgjState = "";
        public string fpgjTime = "";
        public string fpgjUrl = "";
        public string hiddenBmbbbh = "";
        public string id = "";
        public string imageUrl = "";
        public string invalidType = "";
        /// <summary>
        /// invoiceCode and invoiceNumber sit apart from oldInvoiceCode and oldInvoiceNumber; all
        /// four are strings that keep leading zeros.
        /// </summary>
        public string invoiceCode = "";
        public string invoiceDate = "";
        public string invoiceEquipId = "";
        public string invoiceException = "";
        public string invoiceInspectionId = "";
        public string invoiceLine = "";
        public string invoiceMode = "";
        public string invoiceNumber = "";
        public string invoiceRedStatus = "";
        public string invoiceRetries = "";
        public string invoiceState = "";
        public string invoiceTime = "";
        public string invoiceType = "";
        public string invoiceValidMsg = "";
        public string invoiceValidStatus = "";
        public string isvUserId = "";
        public string kpBackExcludingTaxAmount = "";
        public string kpBackTaxAmount = "";
        public string listFlag = "";
        public string listJpgUrl = "";
        public string listName = "";
        public string machineCode = "";
        public string notifyEmail = "";
        public string notifyMode = "";
        public string ofdDownloadUrl = "";
        public string ofdViewUrl = "";
        public string oldInvoiceCode = "";
        public string oldInvoiceNumber = "";
        public string orderAmount = "";
        public string orderNo = "";
        public string oriExcludingTaxAmount = "";
        public string oriInvoiceLine = "";
        public string oriInvoiceTime = "";
        public string oriOrderAmount = "";
        public string oriSid = "";
        public string payee = "";
        public string pdfFile = "";
        public string pdfUrl = "";
        public string phone = "";
        public string phoneNotifyException = "";
        public string phoneNotifyRetries = "";
        public string phoneNotifyState = "";
        public string phoneNotifyTime = "";
        public string purchaseFlag = "";
        public string qrCode = "";
        public string qyInterfaceException = "";
        public string qyInterfaceRetries = "";
        public string qyInterfaceState = "";
        public string qyInterfaceTime = "";
        public string reimbursementState = "";
        public string remark = "";
        public string requestSrc = "";
        public string rpeUserId = "";
        public string saleName = "";
        public string sellerAddress = "";
        public string sellerBandAccount = "";
        public string sellerPhone = "";
        public string sellerTaxNo = "";
        public string shortAddress = "";
        public string sid = "";
        public string signatureEquipId = "";
        public string signatureException = "";
        public string signatureMode = "";
        public string signatureRetries = "";
        public string signatureState = "";
        public string signatureTime = "";
        public string subplatId = "";
        public string taxAmount = "";
        public string taxNo = "";
        public string telephone = "";
        public string terminalNumber = "";
        public string thridId = "";
        public string tradeOrderNoStatusObj = "";
        public string updateTime = "";
        public string uploadUserId = "";
        public string vehicleFlag = "";
        /// <summary>
        /// Created with the invoice, so it is non-null unless the reply sends an explicit null for
        /// it.
        /// </summary>
        public nnvehicleInfo vehicleInfo = new nnvehicleInfo();
        public string xzm = "";
    }

}
