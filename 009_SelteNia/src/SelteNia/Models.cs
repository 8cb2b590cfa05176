/*
 * Plain data holders for an invoice, its line items, and output-tax and input-tax summary figures.
 * Every field is a string that starts empty, and the invoice's detail list starts as an empty list
 * rather than null, so a newly created object has no null members.
 */
using System.Collections.Generic;

namespace SelteNia
{
    /// <summary>
    /// Invoice header; the line items hang off invoiceDetails, one list entry per line.
    /// </summary>
    public class saveInvoice
    {
        public string bookId = "";
        public string month = "";
        public string kinds = "";
        public string type = "";
        public string date = "";
        public string code = "";
        public string number = "";
        public string buyName = "";
        public string buyTaxId = "";
        public string saleName = "";
        public string saleTaxId = "";
        /// <summary>
        /// Amounts are kept as text, so any arithmetic on them needs the caller to parse them
        /// first.
        /// </summary>
        public string noTaxMoney = "";
        public string taxMoney = "";
        public string status = "";
        public string authStatus = "";
        public string invoiceStatus = "";
        public string remark = "";
        public string checkCode = "";
        public List<invoiceDetails> invoiceDetails = new List<invoiceDetails>();
    }

    /// <summary>
    /// One invoice line, again with every value stored as text.
    /// </summary>
    public class invoiceDetails
    {
        public string goodsName = "";
        public string model = "";
        public string unit = "";
        public string price = "";
        public string number = "";
        public string money = "";
        public string taxRate = "";
        public string taxMoney = "";
        public string line = "";
        public string cardNo = "";
        public string type = "";
        public string startDate = "";
        public string endDate = "";
        public string cardType = "";
        public string factoryModel = "";
        public string cardIdNo = "";
    }


    /// <summary>
    /// Output-side totals: the count of normal invoices, the amount, the tax and the count of
    /// voided invoices.
    /// </summary>
    public class OutputTaxSummary
    {
        public string NormalQuantity = "";
        public string Amount = "";
        public string TaxAmount = "";
        public string VoidedCount = "";
    }

    /// <summary>
    /// Input-side counterpart, which splits the counts into certified and uncertified.
    /// </summary>
    public class InputTaxSummary
    {
        public string CertifiedQuantity = "";
        public string Amount = "";
        public string TaxAmount = "";
        public string UncertifiedQuantity = "";
    }
}
