/*
 * Models an application for a red invoice: one header describing the original invoice, the parties
 * and the totals, plus a list of goods lines. RedInvoiceApplication creates its header and an
 * empty item list when it is constructed, so callers can fill both in straight away. Every value
 * in the header and the lines is a string that starts null and is stored as given, with no parsing
 * or validation. The header totals are not derived from the lines, so keeping them consistent is
 * left to whoever fills the object.
 */
using System.Collections.Generic;

namespace InvIntf_H5
{
    public class RedInvoiceApplication
    {
        /// <summary>
        /// Created with the application, so callers can set header values without a null check. As
        /// a public field it can still be replaced or set to null, and then that guarantee is lost.
        /// </summary>
        public RedInvoiceApplicationHeader Header = new RedInvoiceApplicationHeader();
        /// <summary>
        /// Starts as an empty list rather than null. Lines keep the order in which they are added,
        /// and duplicates are accepted, because List imposes no uniqueness.
        /// </summary>
        public List<RedInvoiceApplicationItem> Items = new List<RedInvoiceApplicationItem>();


    }

    /// <summary>
    /// A new header has all 21 values null; none of the setters checks or changes what it stores.
    /// </summary>
    public class RedInvoiceApplicationHeader
    {
        private string _taxpayerId;
        public string TaxpayerId
        {
            get
            {
                return _taxpayerId;
            }
            set
            {
                _taxpayerId = value;
            }
        }

        private string _machineNumber;

        public string MachineNumber
        {
            get
            {
                return _machineNumber;
            }
            set
            {
                _machineNumber = value;
            }
        }

        private string _invoiceType;

        public string InvoiceType
        {
            get
            {
                return _invoiceType;
            }
            set
            {
                _invoiceType = value;
            }
        }

        /// <summary>
        /// Stored independently of RedInfoSheetType and the original invoice reference; no rule
        /// here requires any of them to be present together.
        /// </summary>
        private string _redInfoSheetNumber;

        public string RedInfoSheetNumber
        {
            get
            {
                return _redInfoSheetNumber;
            }
            set
            {
                _redInfoSheetNumber = value;
            }
        }
       
        private string _redInfoSheetType;

        public string RedInfoSheetType
        {
            get
            {
                return _redInfoSheetType;
            }
            set
            {
                _redInfoSheetType = value;
            }
        }

        /// <summary>
        /// The original invoice is identified by this code together with OriginalInvoiceNumber.
        /// Each is set separately, so one can be filled while the other stays null.
        /// </summary>
        private string _originalInvoiceCode;

        public string OriginalInvoiceCode
        {
            get
            {
                return _originalInvoiceCode;
            }
            set
            {
                _originalInvoiceCode = value;
            }
        }

        private string _originalInvoiceNumber;

        public string OriginalInvoiceNumber
        {
            get
            {
                return _originalInvoiceNumber;
            }
            set
            {
                _originalInvoiceNumber = value;
            }
        }

        private string _taxCategory;

        public string TaxCategory
        {
            get
            {
                return _taxCategory;
            }
            set
            {
                _taxCategory = value;
            }
        }

        /// <summary>
        /// Both dates are plain strings, so their format and order, such as the request coming
        /// after the issue, are not checked here.
        /// </summary>
        private string _issueDate;

        public string IssueDate
        {
            get
            {
                return _issueDate;
            }
            set
            {
                _issueDate = value;
            }
        }

        private string _requestDate;

        public string RequestDate
        {
            get
            {
                return _requestDate;
            }
            set
            {
                _requestDate = value;
            }
        }

        private string _sellerTaxId;

        public string SellerTaxId
        {
            get
            {
                return _sellerTaxId;
            }
            set
            {
                _sellerTaxId = value;
            }
        }

        private string _sellerName;

        public string SellerName
        {
            get
            {
                return _sellerName;
            }
            set
            {
                _sellerName = value;
            }
        }

        private string _buyerTaxId;

        public string BuyerTaxId
        {
            get
            {
                return _buyerTaxId;
            }
            set
            {
                _buyerTaxId = value;
            }
        }

        private string _buyerName;

        public string BuyerName
        {
            get
            {
                return _buyerName;
            }
            set
            {
                _buyerName = value;
            }
        }

        /// <summary>
        /// TotalAmount and TotalTax are not summed from the lines. With two lines whose Amount is
        /// "100.00" and "50.00", this value stays null until the caller sets "150.00" itself.
        /// </summary>
        private string _totalAmount;

        public string TotalAmount
        {
            get
            {
                return _totalAmount;
            }
            set
            {
                _totalAmount = value;
            }
        }

        private string _totalTax;

        public string TotalTax
        {
            get
            {
                return _totalTax;
            }
            set
            {
                _totalTax = value;
            }
        }

        /// <summary>
        /// Lower-case name kept as declared; the field accepts any text, including empty.
        /// </summary>
        private string _reqmemo;

        public string reqmemo
        {
            get
            {
                return _reqmemo;
            }
            set
            {
                _reqmemo = value;
            }
        }

        private string _codeTableVersion;

        public string CodeTableVersion
        {
            get
            {
                return _codeTableVersion;
            }
            set
            {
                _codeTableVersion = value;
            }
        }

        /// <summary>
        /// A flag stored as text, so any string is accepted; the meaning of its values is not
        /// defined in this class.
        /// </summary>
        private string _businessTaxFlag;

        public string BusinessTaxFlag
        {
            get
            {
                return _businessTaxFlag;
            }
            set
            {
                _businessTaxFlag = value;
            }
        }


        private string _handler;

        public string Handler
        {
            get
            {
                return _handler;
            }
            set
            {
                _handler = value;
            }
        }

        private string _operationType;

        public string OperationType
        {
            get
            {
                return _operationType;
            }
            set
            {
                _operationType = value;
            }
        }

        /// <summary>
        /// The reserved values carry no logic; they hold whatever string is assigned and start as
        /// null.
        /// </summary>
        private string _reserved1;

        public string Reserved1
        {
            get
            {
                return _reserved1;
            }
            set
            {
                _reserved1 = value;
            }
        }

        private string _reserved2;

        public string Reserved2
        {
            get
            {
                return _reserved2;
            }
            set
            {
                _reserved2 = value;
            }
        }

    }

    /// <summary>
    /// One goods line of the application. Every value, including quantity, price, rate and amounts,
    /// is text, so no arithmetic or rounding is done here.
    /// </summary>
    public class RedInvoiceApplicationItem
    {

        private string _itemName;

        public string ItemName
        {
            get
            {
                return _itemName;
            }
            set
            {
                _itemName = value;
            }
        }

        private string _unitOfMeasure;

        public string UnitOfMeasure
        {
            get
            {
                return _unitOfMeasure;
            }
            set
            {
                _unitOfMeasure = value;
            }
        }

        private string _specification;

        public string Specification
        {
            get
            {
                return _specification;
            }
            set
            {
                _specification = value;
            }
        }

        /// <summary>
        /// Quantity, UnitPrice and Amount are not linked. With Quantity "2" and UnitPrice "50",
        /// Amount is not set to "100" by this class, and any other value assigned is stored
        /// unchanged.
        /// </summary>
        private string _quantity;

        public string Quantity
        {
            get
            {
                return _quantity;
            }
            set
            {
                _quantity = value;
            }
        }

        private string _unitPrice;

        public string UnitPrice
        {
            get
            {
                return _unitPrice;
            }
            set
            {
                _unitPrice = value;
            }
        }

        private string _goodsCode;

        public string GoodsCode
        {
            get
            {
                return _goodsCode;
            }
            set
            {
                _goodsCode = value;
            }
        }

        /// <summary>
        /// The policy code, flag and content are set independently; setting the flag neither
        /// requires nor fills in the code or the content.
        /// </summary>
        private string _preferentialPolicyCode;

        public string PreferentialPolicyCode
        {
            get
            {
                return _preferentialPolicyCode;
            }
            set
            {
                _preferentialPolicyCode = value;
            }
        }

        private string _preferentialPolicyFlag;

        public string PreferentialPolicyFlag
        {
            get
            {
                return _preferentialPolicyFlag;
            }
            set
            {
                _preferentialPolicyFlag = value;
            }
        }

        private string _preferentialPolicyContent;

        public string PreferentialPolicyContent
        {
            get
            {
                return _preferentialPolicyContent;
            }
            set
            {
                _preferentialPolicyContent = value;
            }
        }

        private string _amount;

        public string Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                _amount = value;
            }
        }

        /// <summary>
        /// Free text like the other flags: any string is kept, and it is not checked against
        /// TaxRate.
        /// </summary>
        private string _zeroRateFlag;

        public string ZeroRateFlag
        {
            get
            {
                return _zeroRateFlag;
            }
            set
            {
                _zeroRateFlag = value;
            }
        }

        /// <summary>
        /// Stored separately from Amount; this class does not subtract it from or compare it with
        /// any other value.
        /// </summary>
        private string _deductionAmount;

        public string DeductionAmount
        {
            get
            {
                return _deductionAmount;
            }
            set
            {
                _deductionAmount = value;
            }
        }

        private string _taxRate;

        public string TaxRate
        {
            get
            {
                return _taxRate;
            }
            set
            {
                _taxRate = value;
            }
        }

        /// <summary>
        /// Not computed from Amount and TaxRate. With Amount "100.00" and TaxRate "0.13", this
        /// stays null until the caller assigns "13.00", and a different value would be stored just
        /// as readily.
        /// </summary>
        private string _taxAmount;

        public string TaxAmount
        {
            get
            {
                return _taxAmount;
            }
            set
            {
                _taxAmount = value;
            }
        }
    }
}
