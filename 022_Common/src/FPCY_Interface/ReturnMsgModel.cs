/*
 * Plain data classes that describe the result of an invoice check. CheckModel holds a list of
 * InvoiceListItem, each item wraps one InvoiceInfo, and InvoiceInfo carries the invoice header
 * plus a list of DetailListItem rows. Every property is a bare get/set over a private backing
 * field, with no validation, default or conversion. As a result, any member that has not been set
 * reads as null, and this includes both lists. Amounts, rates, counts and dates are all typed as
 * string and keep exactly the text they were given, so arithmetic or date handling has to parse
 * them first. InvoiceInfo puts the fields for vehicle, used-car, freight and traffic-fee invoices
 * side by side in one flat class, and nothing in the class ties a field to an invoice kind.
 */
using System.Collections.Generic;

namespace FPCY_Interface
{
    /// <summary>
    /// 核验发票model
    /// </summary>
    public class CheckModel
    {
        /// <summary>
        /// There is no initializer, so this is null until a list is assigned, and a caller that
        /// iterates invoiceList must check for null first.
        /// </summary>
        private List<InvoiceListItem> _invoiceList;

        /// <summary>
        /// The getter returns the stored list itself, so items added through it go into this
        /// object's list, and the setter accepts null.
        /// </summary>
        public List<InvoiceListItem> invoiceList
        {
            get
            {
                return this._invoiceList;
            }
            set
            {
                this._invoiceList = value;
            }
        }
    }

    /// <summary>
    /// Holds a single InvoiceInfo, giving each entry of CheckModel.invoiceList its own object; the
    /// class adds no fields of its own.
    /// </summary>
    public class InvoiceListItem
    {
        /// <summary>
        /// This is null until assigned, so code that reads invoiceList[i].invoiceInfo has to allow
        /// for an entry whose info was never set.
        /// </summary>
        private InvoiceInfo _invoiceInfo;

        /// <summary>
        /// The getter returns the stored reference, so edits made through it change this item's
        /// InvoiceInfo directly.
        /// </summary>
        public InvoiceInfo invoiceInfo
        {
            get
            {
                return this._invoiceInfo;
            }
            set
            {
                this._invoiceInfo = value;
            }
        }
    }

    /// <summary>
    /// Holds one invoice's header as strings, with its line rows in detailList; no accessor checks
    /// its input, so null, empty or malformed text is stored as given.
    /// </summary>
    public class InvoiceInfo
    {
        #region 发票信息
        /// <summary>
        /// 发票结果提示
        /// </summary>
        private string _resultTip;
        /// <summary>
        /// 发票结果状态码
        /// </summary>
        private string _resultCode;
        /// <summary>
        /// 发票代码
        /// </summary>
        private string _invoiceCode;
        /// <summary>
        /// 发票类型
        /// </summary>
        private string _invoiceType;
        /// <summary>
        /// 发票号码
        /// </summary>
        private string _invoiceNo;
        /// <summary>
        /// 销方名称
        /// </summary>
        private string _salerName;
        /// <summary>
        /// 查验次数
        /// </summary>
        private string _checkCount;
        /// <summary>
        /// 销方识别号
        /// </summary>
        private string _salerTaxNo;
        /// <summary>
        /// 购方识别号
        /// </summary>
        private string _buyerTaxNo;
        /// <summary>
        /// 销方地址、电话
        /// </summary>
        private string _salerAddressPhone;
        /// <summary>
        /// 销方开户行及账号
        /// </summary>
        private string _salerAccount;
        /// <summary>
        /// 购方开户行及账号
        /// </summary>
        private string _buyerAccount;
        /// <summary>
        /// 购方名称
        /// </summary>
        private string _buyerName;
        /// <summary>
        /// 购方地址、电话
        /// </summary>
        private string _buyerAddressPhone;
        /// <summary>
        /// 开票日期(yyyyMMdd)
        /// </summary>
        private string _invoiceDate;
        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        /// <summary>
        /// 合计金额
        /// </summary>
        private string _invoiceAmount;
        /// <summary>
        /// 合计税额
        /// </summary>
        private string _taxAmount;
        /// <summary>
        /// 机器编号
        /// </summary>
        private string _machineNo;
        /// <summary>
        /// 价税合计
        /// </summary>
        private string _totalAmount;
        /// <summary>
        /// 蓝字发票号码
        /// </summary>
        private string _blueInvoiceNo;
        /// <summary>
        /// 开票人
        /// </summary>
        private string _drawer;
        /// <summary>
        /// 收款人
        /// </summary>
        private string _payee;
        /// <summary>
        /// 复核
        /// </summary>
        private string _reviewer;
        /// <summary>
        /// 校验码
        /// </summary>
        private string _checkCode;
        /// <summary>
        /// 蓝字发票代码
        /// </summary>
        private string _blueInvoiceCode;
        /// <summary>
        /// 产地
        /// </summary>
        private string _produceArea;
        /// <summary>
        /// 作废标志
        /// </summary>
        private string _cancellationMark;
        /// <summary>
        /// 身份证号码/组织机构代码
        /// </summary>
        private string _idNo;
        /// <summary>
        /// 厂牌型号
        /// </summary>
        private string _bandModel;
        /// <summary>
        /// 车辆类型
        /// </summary>
        private string _vehicleType;
        /// <summary>
        /// 合格证号
        /// </summary>
        private string _qualifiedNo;
        /// <summary>
        /// 主管税务机关代码
        /// </summary>
        private string _taxAuthorityCode;
        /// <summary>
        /// 商检单号
        /// </summary>
        private string _commodityInspectionNo;
        /// <summary>
        /// 发动机号码
        /// </summary>
        private string _engineNo;
        /// <summary>
        /// 车辆识别代号/车架号码
        /// </summary>
        private string _vehicleIdentificationNo;
        /// <summary>
        /// 进口证明
        /// </summary>
        private string _certificateOfImport;
        /// <summary>
        /// 销售方地址
        /// </summary>
        private string _salerAddress;
        /// <summary>
        /// 完税证号
        /// </summary>
        private string _taxPaymentCertificateNo;
        /// <summary>
        /// 限乘人数
        /// </summary>
        private string _limitedPeopleCount;
        /// <summary>
        /// 吨位
        /// </summary>
        private string _tonnage;
        /// <summary>
        /// 主管税务机关名称
        /// </summary>
        private string _taxAuthorityName;
        /// <summary>
        /// 税率
        /// </summary>
        private string _taxRate;
        /// <summary>
        /// 销售电话
        /// </summary>
        private string _salerPhone;
        /// <summary>
        /// 收款人
        /// </summary>
        private string _receiveName;
        /// <summary>
        /// 销售开户银行
        /// </summary>
        private string _salerBankName;
        /// <summary>
        /// 销售银行账号
        /// </summary>
        private string _salerBankAccount;
        /// <summary>
        /// 承运方名称
        /// </summary>
        private string _carrierName;
        /// <summary>
        /// 受票方名称
        /// </summary>
        private string _draweeName;
        /// <summary>
        /// 承运人识别号
        /// </summary>
        private string _carrierTaxNo;
        /// <summary>
        /// 受票方识别号
        /// </summary>
        private string _draweeTaxNo;
        /// <summary>
        /// 收款人识别号
        /// </summary>
        private string _receiveTaxNo;
        /// <summary>
        /// 车辆吨位
        /// </summary>
        private string _vehicleTonnage;
        /// <summary>
        /// 发货人
        /// </summary>
        private string _consignorName;
        /// <summary>
        /// 发货人识别号
        /// </summary>
        private string _consignorTaxNo;
        /// <summary>
        /// 运输货物信息
        /// </summary>
        private string _transportGoodsInfo;
        /// <summary>
        /// 起运地、经过地、到达地
        /// </summary>
        private string _throughAddress;
        /// <summary>
        /// 牌照号牌
        /// </summary>
        private string _carNumber;
        /// <summary>
        /// 车船税证号
        /// </summary>
        private string _taxDiskNumber;
        /// <summary>
        /// 交通费标志
        /// </summary>
        private string _trafficFeeFlag;
        /// <summary>
        /// 购买方单位代码/身份证号
        /// </summary>
        private string _buyerUnitCodeOrIdNo;
        /// <summary>
        /// 零税率标志
        /// </summary>
        private string _zeroTaxRateFlag;
        /// <summary>
        /// 车牌照号
        /// </summary>
        private string _licensePlate;
        /// <summary>
        /// 小写车价(不含税)
        /// </summary>
        private string _carPrice;
        /// <summary>
        /// 登记证号
        /// </summary>
        private string _registrationNo;
        /// <summary>
        /// 购方单位/个人
        /// </summary>
        private string _buyerUnitOrIndividual;
        /// <summary>
        /// 转入车辆所在办公室
        /// </summary>
        private string _transferredVehicleOffice;
        /// <summary>
        /// 经营单位
        /// </summary>
        private string _businessUnit;
        /// <summary>
        /// 购方单位/个人地址
        /// </summary>
        private string _buyerUnitOrIndividualAddress;
        /// <summary>
        /// 购方电话
        /// </summary>
        private string _buyerPhone;
        /// <summary>
        /// 销车单位代码/身份证号
        /// </summary>
        private string _sellerUnitCodeOrIdNo;
        /// <summary>
        /// 销方单位/个人
        /// </summary>
        private string _sellerUnitOrIndividual;
        /// <summary>
        /// 销方电话
        /// </summary>
        private string _sellerPhone;
        /// <summary>
        /// 销车单位/个人地址
        /// </summary>
        private string _sellerUnitOrIndividualAddress;
        /// <summary>
        /// 二手车市场地址
        /// </summary>
        private string _lemonMarketAddress;
        /// <summary>
        /// 经营、拍卖单位地址
        /// </summary>
        private string _businessUnitAddress;
        /// <summary>
        /// 经营、拍卖单位纳税人识别号
        /// </summary>
        private string _businessUnitTaxNo;
        /// <summary>
        /// 经营、拍卖单位开户行及账号
        /// </summary>
        private string _businessUnitBankAndAccount;
        /// <summary>
        /// 经营、拍卖单位电话
        /// </summary>
        private string _businessUnitPhone;
        /// <summary>
        /// 二手车市场
        /// </summary>
        private string _lemonMarket;
        /// <summary>
        /// 二手车市场开户行及账号
        /// </summary>
        private string _lemonMarketBankAndAccount;
        /// <summary>
        /// 二手车市场纳税人识别号
        /// </summary>
        private string _lemonMarketTaxNo;
        /// <summary>
        /// pdfURL
        /// </summary>
        private string _pdfUrl;
        /// <summary>
        /// 二手车市场电话
        /// </summary>
        private string _lemonMarketPhone;
        /// <summary>
        /// ofdURL
        /// </summary>
        private string _ofdUrl;
        /// <summary>
        /// 明细
        /// </summary>
        private List<DetailListItem> _detailList;

        /// <summary>
        /// Paired with resultCode, but the class keeps no link between the two, so setting one
        /// leaves the other unchanged.
        /// </summary>
        public string resultTip
        {
            get
            {
                return this._resultTip;
            }
            set
            {
                this._resultTip = value;
            }
        }

        /// <summary>
        /// Because this is a string, any status check is a string comparison: "0" and "00" count as
        /// different values here.
        /// </summary>
        public string resultCode
        {
            get
            {
                return this._resultCode;
            }
            set
            {
                this._resultCode = value;
            }
        }

        /// <summary>
        /// Keeping this as text preserves leading zeros; converting it to a number would turn
        /// "0123" into 123.
        /// </summary>
        public string invoiceCode
        {
            get
            {
                return this._invoiceCode;
            }
            set
            {
                this._invoiceCode = value;
            }
        }

        /// <summary>
        /// This is a plain string with no enum behind it, so nothing limits it to known values and
        /// branching code must handle unexpected text.
        /// </summary>
        public string invoiceType
        {
            get
            {
                return this._invoiceType;
            }
            set
            {
                this._invoiceType = value;
            }
        }

        /// <summary>
        /// Kept as text like invoiceCode, so any leading zeros survive exactly as they were
        /// assigned.
        /// </summary>
        public string invoiceNo
        {
            get
            {
                return this._invoiceNo;
            }
            set
            {
                this._invoiceNo = value;
            }
        }

        /// <summary>
        /// salerName is a separate field from sellerUnitOrIndividual further down; neither value is
        /// copied into the other.
        /// </summary>
        public string salerName
        {
            get
            {
                return this._salerName;
            }
            set
            {
                this._salerName = value;
            }
        }

        /// <summary>
        /// This count is held as text, so parse it before comparing or incrementing it; as strings,
        /// "10" sorts before "9".
        /// </summary>
        public string checkCount
        {
            get
            {
                return this._checkCount;
            }
            set
            {
                this._checkCount = value;
            }
        }

        /// <summary>
        /// Stored verbatim, with no trimming or case change, so an equality test against another
        /// tax number has to match exactly.
        /// </summary>
        public string salerTaxNo
        {
            get
            {
                return this._salerTaxNo;
            }
            set
            {
                this._salerTaxNo = value;
            }
        }

        /// <summary>
        /// Independent of buyerUnitCodeOrIdNo and idNo; filling one of them does not fill the
        /// others.
        /// </summary>
        public string buyerTaxNo
        {
            get
            {
                return this._buyerTaxNo;
            }
            set
            {
                this._buyerTaxNo = value;
            }
        }

        /// <summary>
        /// One string holds both values; the separate salerAddress and salerPhone properties also
        /// exist, and the class never splits or joins them.
        /// </summary>
        public string salerAddressPhone
        {
            get
            {
                return this._salerAddressPhone;
            }
            set
            {
                this._salerAddressPhone = value;
            }
        }

        /// <summary>
        /// This is distinct from salerBankName and salerBankAccount, which hold the same kind of
        /// data in two parts; the class does not keep them in sync.
        /// </summary>
        public string salerAccount
        {
            get
            {
                return this._salerAccount;
            }
            set
            {
                this._salerAccount = value;
            }
        }

        /// <summary>
        /// There is no split bank-name and account pair for the buyer, so this combined string is
        /// the only buyer account field.
        /// </summary>
        public string buyerAccount
        {
            get
            {
                return this._buyerAccount;
            }
            set
            {
                this._buyerAccount = value;
            }
        }

        /// <summary>
        /// This is separate from buyerUnitOrIndividual and draweeName, and a reader that needs the
        /// buyer must know which of them its source fills.
        /// </summary>
        public string buyerName
        {
            get
            {
                return this._buyerName;
            }
            set
            {
                this._buyerName = value;
            }
        }

        /// <summary>
        /// This is separate from buyerUnitOrIndividualAddress and buyerPhone, and none of the three
        /// is derived from the others.
        /// </summary>
        public string buyerAddressPhone
        {
            get
            {
                return this._buyerAddressPhone;
            }
            set
            {
                this._buyerAddressPhone = value;
            }
        }

        /// <summary>
        /// The setter accepts any text, so the pattern noted on the field is only a convention;
        /// DateTime.ParseExact with that pattern throws FormatException on any other shape.
        /// </summary>
        public string invoiceDate
        {
            get
            {
                return this._invoiceDate;
            }
            set
            {
                this._invoiceDate = value;
            }
        }

        /// <summary>
        /// Free text with no length or content limit, so it may contain line breaks.
        /// </summary>
        public string remark
        {
            get
            {
                return this._remark;
            }
            set
            {
                this._remark = value;
            }
        }

        /// <summary>
        /// The class does no rounding and no cross-check, so invoiceAmount plus taxAmount is not
        /// guaranteed to equal totalAmount. Parse it as decimal rather than double so cents are not
        /// lost to binary rounding.
        /// </summary>
        public string invoiceAmount
        {
            get
            {
                return this._invoiceAmount;
            }
            set
            {
                this._invoiceAmount = value;
            }
        }

        /// <summary>
        /// This is the header-level value; each DetailListItem has its own taxAmount, and nothing
        /// here adds those rows up into this field.
        /// </summary>
        public string taxAmount
        {
            get
            {
                return this._taxAmount;
            }
            set
            {
                this._taxAmount = value;
            }
        }

        /// <summary>
        /// Stored as given; no format or length is enforced.
        /// </summary>
        public string machineNo
        {
            get
            {
                return this._machineNo;
            }
            set
            {
                this._machineNo = value;
            }
        }

        /// <summary>
        /// Held as its own field and never computed from invoiceAmount and taxAmount, so the three
        /// can disagree if the source disagrees.
        /// </summary>
        public string totalAmount
        {
            get
            {
                return this._totalAmount;
            }
            set
            {
                this._totalAmount = value;
            }
        }

        /// <summary>
        /// Set independently of blueInvoiceCode, and the class does not require the two to be
        /// filled together.
        /// </summary>
        public string blueInvoiceNo
        {
            get
            {
                return this._blueInvoiceNo;
            }
            set
            {
                this._blueInvoiceNo = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string drawer
        {
            get
            {
                return this._drawer;
            }
            set
            {
                this._drawer = value;
            }
        }

        /// <summary>
        /// payee and receiveName have the same label in their field notes but are different fields,
        /// so assigning one leaves the other null.
        /// </summary>
        public string payee
        {
            get
            {
                return this._payee;
            }
            set
            {
                this._payee = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string reviewer
        {
            get
            {
                return this._reviewer;
            }
            set
            {
                this._reviewer = value;
            }
        }

        /// <summary>
        /// Kept verbatim, with no trimming or case change, so a default string comparison against
        /// it is exact and case-sensitive.
        /// </summary>
        public string checkCode
        {
            get
            {
                return this._checkCode;
            }
            set
            {
                this._checkCode = value;
            }
        }

        /// <summary>
        /// Pairs with blueInvoiceNo only by convention; setting either one leaves the other
        /// untouched.
        /// </summary>
        public string blueInvoiceCode
        {
            get
            {
                return this._blueInvoiceCode;
            }
            set
            {
                this._blueInvoiceCode = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string produceArea
        {
            get
            {
                return this._produceArea;
            }
            set
            {
                this._produceArea = value;
            }
        }

        /// <summary>
        /// This flag is a string, not a bool, and the class defines no value that means cancelled,
        /// so callers must compare against the exact text they expect.
        /// </summary>
        public string cancellationMark
        {
            get
            {
                return this._cancellationMark;
            }
            set
            {
                this._cancellationMark = value;
            }
        }

        /// <summary>
        /// This is separate from buyerUnitCodeOrIdNo and sellerUnitCodeOrIdNo, and the class does
        /// not say which party this number belongs to.
        /// </summary>
        public string idNo
        {
            get
            {
                return this._idNo;
            }
            set
            {
                this._idNo = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string bandModel
        {
            get
            {
                return this._bandModel;
            }
            set
            {
                this._bandModel = value;
            }
        }

        /// <summary>
        /// A free string with no enum; unexpected values pass through unchanged.
        /// </summary>
        public string vehicleType
        {
            get
            {
                return this._vehicleType;
            }
            set
            {
                this._vehicleType = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string qualifiedNo
        {
            get
            {
                return this._qualifiedNo;
            }
            set
            {
                this._qualifiedNo = value;
            }
        }

        /// <summary>
        /// This code and taxAuthorityName are separate fields, and setting one does not look up or
        /// change the other.
        /// </summary>
        public string taxAuthorityCode
        {
            get
            {
                return this._taxAuthorityCode;
            }
            set
            {
                this._taxAuthorityCode = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string commodityInspectionNo
        {
            get
            {
                return this._commodityInspectionNo;
            }
            set
            {
                this._commodityInspectionNo = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string engineNo
        {
            get
            {
                return this._engineNo;
            }
            set
            {
                this._engineNo = value;
            }
        }

        /// <summary>
        /// Stored verbatim, so spacing or case differences would make two values for the same
        /// vehicle compare unequal.
        /// </summary>
        public string vehicleIdentificationNo
        {
            get
            {
                return this._vehicleIdentificationNo;
            }
            set
            {
                this._vehicleIdentificationNo = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string certificateOfImport
        {
            get
            {
                return this._certificateOfImport;
            }
            set
            {
                this._certificateOfImport = value;
            }
        }

        /// <summary>
        /// This is separate from salerAddressPhone, and the class does not split that combined
        /// value into this field.
        /// </summary>
        public string salerAddress
        {
            get
            {
                return this._salerAddress;
            }
            set
            {
                this._salerAddress = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string taxPaymentCertificateNo
        {
            get
            {
                return this._taxPaymentCertificateNo;
            }
            set
            {
                this._taxPaymentCertificateNo = value;
            }
        }

        /// <summary>
        /// A count stored as text, so it must be parsed before any numeric comparison.
        /// </summary>
        public string limitedPeopleCount
        {
            get
            {
                return this._limitedPeopleCount;
            }
            set
            {
                this._limitedPeopleCount = value;
            }
        }

        /// <summary>
        /// This is separate from vehicleTonnage, and both are strings that carry no unit.
        /// </summary>
        public string tonnage
        {
            get
            {
                return this._tonnage;
            }
            set
            {
                this._tonnage = value;
            }
        }

        /// <summary>
        /// Kept independent of taxAuthorityCode.
        /// </summary>
        public string taxAuthorityName
        {
            get
            {
                return this._taxAuthorityName;
            }
            set
            {
                this._taxAuthorityName = value;
            }
        }

        /// <summary>
        /// This header rate is separate from each DetailListItem.taxRate, and it stays text in
        /// whatever form it was assigned until it is parsed.
        /// </summary>
        public string taxRate
        {
            get
            {
                return this._taxRate;
            }
            set
            {
                this._taxRate = value;
            }
        }

        /// <summary>
        /// This is separate from salerAddressPhone and sellerPhone, and none of the three fills the
        /// others.
        /// </summary>
        public string salerPhone
        {
            get
            {
                return this._salerPhone;
            }
            set
            {
                this._salerPhone = value;
            }
        }

        /// <summary>
        /// See payee: a distinct field with the same label, so readers must pick the one their
        /// source actually fills.
        /// </summary>
        public string receiveName
        {
            get
            {
                return this._receiveName;
            }
            set
            {
                this._receiveName = value;
            }
        }

        /// <summary>
        /// Together with salerBankAccount, this is the split form of the combined salerAccount
        /// string; the class does not join or split them.
        /// </summary>
        public string salerBankName
        {
            get
            {
                return this._salerBankName;
            }
            set
            {
                this._salerBankName = value;
            }
        }

        /// <summary>
        /// Stored as text so leading zeros and long digit runs survive without numeric overflow.
        /// </summary>
        public string salerBankAccount
        {
            get
            {
                return this._salerBankAccount;
            }
            set
            {
                this._salerBankAccount = value;
            }
        }

        /// <summary>
        /// Freight-party field; it is independent of salerName even when both describe the issuing
        /// side.
        /// </summary>
        public string carrierName
        {
            get
            {
                return this._carrierName;
            }
            set
            {
                this._carrierName = value;
            }
        }

        /// <summary>
        /// This is separate from buyerName, and neither value is copied into the other.
        /// </summary>
        public string draweeName
        {
            get
            {
                return this._draweeName;
            }
            set
            {
                this._draweeName = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string carrierTaxNo
        {
            get
            {
                return this._carrierTaxNo;
            }
            set
            {
                this._carrierTaxNo = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string draweeTaxNo
        {
            get
            {
                return this._draweeTaxNo;
            }
            set
            {
                this._draweeTaxNo = value;
            }
        }

        /// <summary>
        /// Stored independently of receiveName.
        /// </summary>
        public string receiveTaxNo
        {
            get
            {
                return this._receiveTaxNo;
            }
            set
            {
                this._receiveTaxNo = value;
            }
        }

        /// <summary>
        /// This is separate from tonnage, and both are unvalidated text.
        /// </summary>
        public string vehicleTonnage
        {
            get
            {
                return this._vehicleTonnage;
            }
            set
            {
                this._vehicleTonnage = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string consignorName
        {
            get
            {
                return this._consignorName;
            }
            set
            {
                this._consignorName = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string consignorTaxNo
        {
            get
            {
                return this._consignorTaxNo;
            }
            set
            {
                this._consignorTaxNo = value;
            }
        }

        /// <summary>
        /// This is one string rather than a list, so several goods entries have to be packed into
        /// and unpacked from the text by whoever sets and reads it.
        /// </summary>
        public string transportGoodsInfo
        {
            get
            {
                return this._transportGoodsInfo;
            }
            set
            {
                this._transportGoodsInfo = value;
            }
        }

        /// <summary>
        /// All three places share one string, and the class does not split them.
        /// </summary>
        public string throughAddress
        {
            get
            {
                return this._throughAddress;
            }
            set
            {
                this._throughAddress = value;
            }
        }

        /// <summary>
        /// This is separate from licensePlate and from DetailListItem.plateNo, and the three are
        /// never compared or synced.
        /// </summary>
        public string carNumber
        {
            get
            {
                return this._carNumber;
            }
            set
            {
                this._carNumber = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string taxDiskNumber
        {
            get
            {
                return this._taxDiskNumber;
            }
            set
            {
                this._taxDiskNumber = value;
            }
        }

        /// <summary>
        /// This flag is a string, not a bool, and no meaning is attached to its values here.
        /// </summary>
        public string trafficFeeFlag
        {
            get
            {
                return this._trafficFeeFlag;
            }
            set
            {
                this._trafficFeeFlag = value;
            }
        }

        /// <summary>
        /// Independent of idNo; both may be set, or neither.
        /// </summary>
        public string buyerUnitCodeOrIdNo
        {
            get
            {
                return this._buyerUnitCodeOrIdNo;
            }
            set
            {
                this._buyerUnitCodeOrIdNo = value;
            }
        }

        /// <summary>
        /// A string flag; this class never reads it and never adjusts taxRate based on it.
        /// </summary>
        public string zeroTaxRateFlag
        {
            get
            {
                return this._zeroTaxRateFlag;
            }
            set
            {
                this._zeroTaxRateFlag = value;
            }
        }

        /// <summary>
        /// See carNumber: a separate plate field.
        /// </summary>
        public string licensePlate
        {
            get
            {
                return this._licensePlate;
            }
            set
            {
                this._licensePlate = value;
            }
        }

        /// <summary>
        /// A price stored as text; parse it as decimal before doing any arithmetic.
        /// </summary>
        public string carPrice
        {
            get
            {
                return this._carPrice;
            }
            set
            {
                this._carPrice = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string registrationNo
        {
            get
            {
                return this._registrationNo;
            }
            set
            {
                this._registrationNo = value;
            }
        }

        /// <summary>
        /// This is separate from buyerName, which the class does not fill from it.
        /// </summary>
        public string buyerUnitOrIndividual
        {
            get
            {
                return this._buyerUnitOrIndividual;
            }
            set
            {
                this._buyerUnitOrIndividual = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string transferredVehicleOffice
        {
            get
            {
                return this._transferredVehicleOffice;
            }
            set
            {
                this._transferredVehicleOffice = value;
            }
        }

        /// <summary>
        /// This is the name for the businessUnitAddress, businessUnitTaxNo,
        /// businessUnitBankAndAccount and businessUnitPhone group that follows; the class does not
        /// bind them together.
        /// </summary>
        public string businessUnit
        {
            get
            {
                return this._businessUnit;
            }
            set
            {
                this._businessUnit = value;
            }
        }

        /// <summary>
        /// This is separate from buyerAddressPhone.
        /// </summary>
        public string buyerUnitOrIndividualAddress
        {
            get
            {
                return this._buyerUnitOrIndividualAddress;
            }
            set
            {
                this._buyerUnitOrIndividualAddress = value;
            }
        }

        /// <summary>
        /// This is separate from buyerAddressPhone, which combines the phone with the address.
        /// </summary>
        public string buyerPhone
        {
            get
            {
                return this._buyerPhone;
            }
            set
            {
                this._buyerPhone = value;
            }
        }

        /// <summary>
        /// Mirrors buyerUnitCodeOrIdNo on the selling side, and the two are independent.
        /// </summary>
        public string sellerUnitCodeOrIdNo
        {
            get
            {
                return this._sellerUnitCodeOrIdNo;
            }
            set
            {
                this._sellerUnitCodeOrIdNo = value;
            }
        }

        /// <summary>
        /// This is separate from salerName, and neither value is copied into the other.
        /// </summary>
        public string sellerUnitOrIndividual
        {
            get
            {
                return this._sellerUnitOrIndividual;
            }
            set
            {
                this._sellerUnitOrIndividual = value;
            }
        }

        /// <summary>
        /// This is separate from salerPhone, and both may be present.
        /// </summary>
        public string sellerPhone
        {
            get
            {
                return this._sellerPhone;
            }
            set
            {
                this._sellerPhone = value;
            }
        }

        /// <summary>
        /// This is separate from salerAddress.
        /// </summary>
        public string sellerUnitOrIndividualAddress
        {
            get
            {
                return this._sellerUnitOrIndividualAddress;
            }
            set
            {
                this._sellerUnitOrIndividualAddress = value;
            }
        }

        /// <summary>
        /// This belongs to the lemonMarket group with lemonMarketBankAndAccount, lemonMarketTaxNo
        /// and lemonMarketPhone, and each is set on its own.
        /// </summary>
        public string lemonMarketAddress
        {
            get
            {
                return this._lemonMarketAddress;
            }
            set
            {
                this._lemonMarketAddress = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string businessUnitAddress
        {
            get
            {
                return this._businessUnitAddress;
            }
            set
            {
                this._businessUnitAddress = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string businessUnitTaxNo
        {
            get
            {
                return this._businessUnitTaxNo;
            }
            set
            {
                this._businessUnitTaxNo = value;
            }
        }

        /// <summary>
        /// This is one combined string, with no split form for this party.
        /// </summary>
        public string businessUnitBankAndAccount
        {
            get
            {
                return this._businessUnitBankAndAccount;
            }
            set
            {
                this._businessUnitBankAndAccount = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string businessUnitPhone
        {
            get
            {
                return this._businessUnitPhone;
            }
            set
            {
                this._businessUnitPhone = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string lemonMarket
        {
            get
            {
                return this._lemonMarket;
            }
            set
            {
                this._lemonMarket = value;
            }
        }

        /// <summary>
        /// This is one combined string, with no split form for this party.
        /// </summary>
        public string lemonMarketBankAndAccount
        {
            get
            {
                return this._lemonMarketBankAndAccount;
            }
            set
            {
                this._lemonMarketBankAndAccount = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string lemonMarketTaxNo
        {
            get
            {
                return this._lemonMarketTaxNo;
            }
            set
            {
                this._lemonMarketTaxNo = value;
            }
        }

        /// <summary>
        /// A plain string, not a Uri; the class neither parses it nor fetches it, so a malformed
        /// value only fails when a caller tries to use it.
        /// </summary>
        public string pdfUrl
        {
            get
            {
                return this._pdfUrl;
            }
            set
            {
                this._pdfUrl = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string lemonMarketPhone
        {
            get
            {
                return this._lemonMarketPhone;
            }
            set
            {
                this._lemonMarketPhone = value;
            }
        }

        /// <summary>
        /// Like pdfUrl, this is an unvalidated string that is never fetched here.
        /// </summary>
        public string ofdUrl
        {
            get
            {
                return this._ofdUrl;
            }
            set
            {
                this._ofdUrl = value;
            }
        }

        /// <summary>
        /// This is null until assigned, so a caller that iterates the rows must check for null; the
        /// getter returns the stored list itself, so changes made through it alter this invoice.
        /// </summary>
        public List<DetailListItem> detailList
        {
            get
            {
                return this._detailList;
            }
            set
            {
                this._detailList = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// One row of an invoice's detail list; like InvoiceInfo, every value is a string behind a bare
    /// accessor.
    /// </summary>
    public class DetailListItem
    {
        /// <summary>
        /// None of these backing fields has an initializer, so every property reads as null until
        /// it is set.
        /// </summary>
        private string _detailNo;
        /// <summary>
        /// Row amount held as text; nothing here multiplies num by a price to check it.
        /// </summary>
        private string _detailAmount;
        private string _goodsName;
        private string _num;
        /// <summary>
        /// taxUnitPrice and unitPrice are two separate price fields, and neither is derived from
        /// the other or from num.
        /// </summary>
        private string _taxUnitPrice;
        /// <summary>
        /// This row rate is independent of the header InvoiceInfo.taxRate, so rows can carry
        /// different rates.
        /// </summary>
        private string _taxRate;
        private string _taxAmount;
        private string _specificationModel;
        /// <summary>
        /// This field and taxAmount are distinct values, and the class does not relate them.
        /// </summary>
        private string _taxDetailAmount;
        private string _unitPrice;
        private string _unit;
        /// <summary>
        /// trafficDateStart and trafficDateEnd are plain strings, so nothing checks that the start
        /// comes before the end.
        /// </summary>
        private string _trafficDateStart;
        private string _expenseItem;
        private string _plateNo;
        private string _trafficDateEnd;
        private string _type;

        /// <summary>
        /// Stored as given; nothing guarantees that row numbers are unique or in order across
        /// detailList.
        /// </summary>
        public string detailNo
        {
            get
            {
                return this._detailNo;
            }
            set
            {
                this._detailNo = value;
            }
        }

        /// <summary>
        /// Parse it as decimal before summing rows; concatenating the strings would not add them.
        /// </summary>
        public string detailAmount
        {
            get
            {
                return this._detailAmount;
            }
            set
            {
                this._detailAmount = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string goodsName
        {
            get
            {
                return this._goodsName;
            }
            set
            {
                this._goodsName = value;
            }
        }

        /// <summary>
        /// A quantity held as text, so fractional or empty values pass through unchanged.
        /// </summary>
        public string num
        {
            get
            {
                return this._num;
            }
            set
            {
                this._num = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string taxUnitPrice
        {
            get
            {
                return this._taxUnitPrice;
            }
            set
            {
                this._taxUnitPrice = value;
            }
        }

        /// <summary>
        /// A per-row rate that is separate from the header rate.
        /// </summary>
        public string taxRate
        {
            get
            {
                return this._taxRate;
            }
            set
            {
                this._taxRate = value;
            }
        }

        /// <summary>
        /// This is the per-row value; the header InvoiceInfo.taxAmount is not computed from these
        /// rows.
        /// </summary>
        public string taxAmount
        {
            get
            {
                return this._taxAmount;
            }
            set
            {
                this._taxAmount = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string specificationModel
        {
            get
            {
                return this._specificationModel;
            }
            set
            {
                this._specificationModel = value;
            }
        }

        /// <summary>
        /// Stored independently of taxAmount.
        /// </summary>
        public string taxDetailAmount
        {
            get
            {
                return this._taxDetailAmount;
            }
            set
            {
                this._taxDetailAmount = value;
            }
        }

        /// <summary>
        /// Stored independently of taxUnitPrice.
        /// </summary>
        public string unitPrice
        {
            get
            {
                return this._unitPrice;
            }
            set
            {
                this._unitPrice = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string unit
        {
            get
            {
                return this._unit;
            }
            set
            {
                this._unit = value;
            }
        }

        /// <summary>
        /// Paired with trafficDateEnd only by name; each is set on its own.
        /// </summary>
        public string trafficDateStart
        {
            get
            {
                return this._trafficDateStart;
            }
            set
            {
                this._trafficDateStart = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string expenseItem
        {
            get
            {
                return this._expenseItem;
            }
            set
            {
                this._expenseItem = value;
            }
        }

        /// <summary>
        /// This is separate from InvoiceInfo.carNumber and InvoiceInfo.licensePlate.
        /// </summary>
        public string plateNo
        {
            get
            {
                return this._plateNo;
            }
            set
            {
                this._plateNo = value;
            }
        }

        /// <summary>
        /// Stored as given, with no validation.
        /// </summary>
        public string trafficDateEnd
        {
            get
            {
                return this._trafficDateEnd;
            }
            set
            {
                this._trafficDateEnd = value;
            }
        }

        /// <summary>
        /// A free string with no enum, so unexpected values pass through unchanged.
        /// </summary>
        public string type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }
    }
}
