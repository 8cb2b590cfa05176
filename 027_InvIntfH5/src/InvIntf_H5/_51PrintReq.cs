/*
 * Identifies one already issued invoice for printing: its code and number, issue date, untaxed
 * total and tax, type and verification code, along with the taxpayer and machine it belongs to.
 * Two flags and two reserved slots travel with it. Every member is a string that starts null and
 * is stored as given, unchecked.
 */
namespace InvIntf_H5
{
    public class _51PrintReq
    {
        private string _taxpayerId; public string TaxpayerId { get { return _taxpayerId; } set { _taxpayerId = value; } }
        private string _machineNumber; public string MachineNumber { get { return _machineNumber; } set { _machineNumber = value; } }
        private string _invoiceCode; public string InvoiceCode { get { return _invoiceCode; } set { _invoiceCode = value; } }
        private string _invoiceNumber; public string InvoiceNumber { get { return _invoiceNumber; } set { _invoiceNumber = value; } }
        private string _issueDate; public string IssueDate { get { return _issueDate; } set { _issueDate = value; } }
        /// <summary>
        /// Only the untaxed total and the tax appear here; unlike InvoiceHeader there is no total
        /// including tax, and nothing checks these two against the issued invoice.
        /// </summary>
        private string _totalAmountWithoutTax; public string TotalAmountWithoutTax { get { return _totalAmountWithoutTax; } set { _totalAmountWithoutTax = value; } }
        private string _totalTax; public string TotalTax { get { return _totalTax; } set { _totalTax = value; } }
        private string _invoiceTypeCode; public string InvoiceTypeCode { get { return _invoiceTypeCode; } set { _invoiceTypeCode = value; } }
        private string _verificationCode; public string VerificationCode { get { return _verificationCode; } set { _verificationCode = value; } }
        private string _listFlag; public string ListFlag { get { return _listFlag; } set { _listFlag = value; } }
        /// <summary>
        /// Free text like ListFlag: any string is kept, and null stays null if the caller never
        /// sets it.
        /// </summary>
        private string _printPreviewFlag; public string PrintPreviewFlag { get { return _printPreviewFlag; } set { _printPreviewFlag = value; } }
        private string _reserved1; public string Reserved1 { get { return _reserved1; } set { _reserved1 = value; } }
        private string _reserved2; public string Reserved2 { get { return _reserved2; } set { _reserved2 = value; } }

    }
}
