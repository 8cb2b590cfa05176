/*
 * Holds the data for one invoice-issuing request. FpkjxxParam_Zp bundles a delivery address, one
 * InvoiceHeader and an array of FpkjxxXmxxs entries; the header carries the request identity,
 * seller and buyer details, the people named on the invoice, type and reference data, totals and
 * flags. Every member starts as null, and no setter checks, trims or converts what it is given, so
 * a reader gets back exactly what the caller assigned. Nothing ties the parts together: the header
 * totals and the item entries are filled in separately and may disagree.
 */
namespace InvIntf_H5
{
    /// <summary>
    /// All 49 values, including amounts and dates, are kept as text, so a new instance has every
    /// field null and any consumer must handle null or empty values itself.
    /// </summary>
    public class InvoiceHeader
    {
        /// <summary>
        /// Nothing here generates this value or keeps it unique; it is only the string the caller
        /// supplies.
        /// </summary>
        private string _requestSerialNumber; public string RequestSerialNumber { get { return _requestSerialNumber; } set { _requestSerialNumber = value; } }
        /// <summary>
        /// Like OriginalInvoiceCode and OriginalInvoiceNumber, this value is stored with no rule
        /// linking it to IssueType or InvoiceTypeCode, so it may be set or left null for any kind
        /// of issue.
        /// </summary>
        private string _redInfoSheetNumber; public string RedInfoSheetNumber { get { return _redInfoSheetNumber; } set { _redInfoSheetNumber = value; } }
        private string _orderNumber; public string OrderNumber { get { return _orderNumber; } set { _orderNumber = value; } }
        private string _productKind; public string ProductKind { get { return _productKind; } set { _productKind = value; } }
        private string _paymentMethod; public string PaymentMethod { get { return _paymentMethod; } set { _paymentMethod = value; } }
        private string _taxpayerName; public string TaxpayerName { get { return _taxpayerName; } set { _taxpayerName = value; } }
        private string _taxpayerId; public string TaxpayerId { get { return _taxpayerId; } set { _taxpayerId = value; } }
        private string _taxAuthorityCode; public string TaxAuthorityCode { get { return _taxAuthorityCode; } set { _taxAuthorityCode = value; } }
        private string _machineNumber; public string MachineNumber { get { return _machineNumber; } set { _machineNumber = value; } }
        /// <summary>
        /// This flag and the other flag fields accept any string, including empty, because no
        /// allowed set of values is enforced in this class.
        /// </summary>
        private string _agencyIssueFlag; public string AgencyIssueFlag { get { return _agencyIssueFlag; } set { _agencyIssueFlag = value; } }
        private string _purchaseFlag; public string PurchaseFlag { get { return _purchaseFlag; } set { _purchaseFlag = value; } }
        private string _pinyinCode; public string PinyinCode { get { return _pinyinCode; } set { _pinyinCode = value; } }
        private string _invoiceItemName; public string InvoiceItemName { get { return _invoiceItemName; } set { _invoiceItemName = value; } }
        private string _taxCodeVersion; public string TaxCodeVersion { get { return _taxCodeVersion; } set { _taxCodeVersion = value; } }
        private string _sellerName; public string SellerName { get { return _sellerName; } set { _sellerName = value; } }
        private string _sellerTaxId; public string SellerTaxId { get { return _sellerTaxId; } set { _sellerTaxId = value; } }
        private string _sellerAddressPhone; public string SellerAddressPhone { get { return _sellerAddressPhone; } set { _sellerAddressPhone = value; } }
        private string _sellerBankAccount; public string SellerBankAccount { get { return _sellerBankAccount; } set { _sellerBankAccount = value; } }
        private string _buyerEnterpriseType; public string BuyerEnterpriseType { get { return _buyerEnterpriseType; } set { _buyerEnterpriseType = value; } }
        private string _buyerName; public string BuyerName { get { return _buyerName; } set { _buyerName = value; } }
        private string _buyerTaxId; public string BuyerTaxId { get { return _buyerTaxId; } set { _buyerTaxId = value; } }
        private string _buyerAddressPhone; public string BuyerAddressPhone { get { return _buyerAddressPhone; } set { _buyerAddressPhone = value; } }
        private string _buyerBankAccount; public string BuyerBankAccount { get { return _buyerBankAccount; } set { _buyerBankAccount = value; } }
        private string _ghf_email; public string ghf_email { get { return _ghf_email; } set { _ghf_email = value; } }
        private string _buyerMobile; public string BuyerMobile { get { return _buyerMobile; } set { _buyerMobile = value; } }
        private string _industryCode; public string IndustryCode { get { return _industryCode; } set { _industryCode = value; } }
        private string _industryName; public string IndustryName { get { return _industryName; } set { _industryName = value; } }
        private string _issuerName; public string IssuerName { get { return _issuerName; } set { _issuerName = value; } }
        private string _payee; public string Payee { get { return _payee; } set { _payee = value; } }
        private string _reviewer; public string Reviewer { get { return _reviewer; } set { _reviewer = value; } }
        private string _issueType; public string IssueType { get { return _issueType; } set { _issueType = value; } }
        /// <summary>
        /// Held as a string, not a date type, so neither its format nor whether it is a real date
        /// is checked here.
        /// </summary>
        private string _issueDate; public string IssueDate { get { return _issueDate; } set { _issueDate = value; } }
        private string _invoiceTypeCode; public string InvoiceTypeCode { get { return _invoiceTypeCode; } set { _invoiceTypeCode = value; } }
        private string _originalInvoiceCode; public string OriginalInvoiceCode { get { return _originalInvoiceCode; } set { _originalInvoiceCode = value; } }
        private string _originalInvoiceNumber; public string OriginalInvoiceNumber { get { return _originalInvoiceNumber; } set { _originalInvoiceNumber = value; } }
        private string _listFlag; public string ListFlag { get { return _listFlag; } set { _listFlag = value; } }
        private string _removalReason; public string RemovalReason { get { return _removalReason; } set { _removalReason = value; } }
        private string _specialMarkFlag; public string SpecialMarkFlag { get { return _specialMarkFlag; } set { _specialMarkFlag = value; } }
        /// <summary>
        /// The three totals are independent strings and none is computed from the others. With
        /// "100.00" without tax and "13.00" tax, this field stays null until the caller sets
        /// "113.00"; a value that does not match is stored just as readily.
        /// </summary>
        private string _totalAmountWithTax; public string TotalAmountWithTax { get { return _totalAmountWithTax; } set { _totalAmountWithTax = value; } }
        private string _totalAmountWithoutTax; public string TotalAmountWithoutTax { get { return _totalAmountWithoutTax; } set { _totalAmountWithoutTax = value; } }
        private string _totalTax; public string TotalTax { get { return _totalTax; } set { _totalTax = value; } }
        private string _remarks; public string Remarks { get { return _remarks; } set { _remarks = value; } }
        private string _printFlag; public string PrintFlag { get { return _printFlag; } set { _printFlag = value; } }
        private string _resubmitFlag; public string ResubmitFlag { get { return _resubmitFlag; } set { _resubmitFlag = value; } }
        /// <summary>
        /// The reserved slots carry no logic of their own; each holds whatever string is assigned
        /// and starts as null.
        /// </summary>
        private string _reserved1; public string Reserved1 { get { return _reserved1; } set { _reserved1 = value; } }
        private string _reserved2; public string Reserved2 { get { return _reserved2; } set { _reserved2 = value; } }
        private string _reserved3; public string Reserved3 { get { return _reserved3; } set { _reserved3 = value; } }
        private string _reserved4; public string Reserved4 { get { return _reserved4; } set { _reserved4 = value; } }
        private string _reserved5; public string Reserved5 { get { return _reserved5; } set { _reserved5 = value; } }
    }

    /// <summary>
    /// Top-level bundle passed for issuing. Neither Header nor Items is created by this class,
    /// unlike RedInvoiceApplication, so both are null until assigned.
    /// </summary>
    public class FpkjxxParam_Zp
    {
        private string _deliveryAddress; public string DeliveryAddress { get { return _deliveryAddress; } set { _deliveryAddress = value; } }
        private InvoiceHeader _header; public InvoiceHeader Header { get { return _header; } set { _header = value; } }
        /// <summary>
        /// The getter hands out the stored array itself, so changing an element through it changes
        /// this object's items; the array length is fixed once the array is assigned.
        /// </summary>
        private FpkjxxXmxxs[] _items; public FpkjxxXmxxs[] Items { get { return _items; } set { _items = value; } }
    }
}
