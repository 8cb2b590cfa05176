/*
 * Merges, filters and normalises invoice data held in an InvoiceBundle, which holds four groups
 * (Paper with GeneralInvoice, Vehicle, UsedCar and Freight) whose fields are all strings.
 * MergeInvoiceBundle pairs invoices from two bundles by InvoiceCode plus InvoiceNumber. It hands
 * each pair to a per-type merge that fills only the empty fields of the existing invoice through
 * add, while addmxs does the same for line items and then renumbers them. FindByJxxbs,
 * FPXXAddValue and setDQ select, patch or stamp status onto a bundle, and they work on the objects
 * passed in rather than on copies. The remaining static Convert, Describe and Get helpers turn
 * source-specific codes, names, dates and amounts into one shared set of code strings, usually
 * switching on a source name argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.FPC
{
    /// <summary>
    /// Stateless holder for static helpers and the nested invoice data types. Nothing is cached
    /// between calls, so every method works only on its arguments, and most of them modify those
    /// arguments in place.
    /// </summary>
    class FPCModel
    {
        /// <summary>
        /// Merges newFPXX into src group by group and returns src itself, modified. Within each
        /// group an incoming invoice is matched on the pair InvoiceCode and InvoiceNumber. A match
        /// is merged field by field, with existing non-empty values kept. An incoming invoice with
        /// no match is appended. newFPXX is only read, but objects appended from it become shared
        /// by both bundles.
        /// </summary>
        public static InvoiceBundle MergeInvoiceBundle(InvoiceBundle src, InvoiceBundle newFPXX)
        {
            // The Paper group is processed first, then Vehicle, UsedCar and Freight. The groups
            // never touch each other, so an invoice in Paper is never compared with one in
            // Freight, even if both have the same code and number.
            foreach (var m in newFPXX.Paper.Invoices)
            {
                // msrc collects every src invoice with the same code and number. Only msrc[0] is
                // used. If src already held duplicates of a key, the later ones are left as they
                // are.
                var msrc = src.Paper.Invoices.Select(t => t).Where(t => t.InvoiceCode == m.InvoiceCode && t.InvoiceNumber == m.InvoiceNumber).ToList();
                if (msrc.Count > 0)
                {
                    // FindIndex uses the same predicate as the Where above, so num points at the
                    // very object held in msrc[0]. The merge mutates that object, and writing it
                    // back at num stores the same reference again.
                    var num = src.Paper.Invoices.FindIndex(t => t.InvoiceCode == m.InvoiceCode && t.InvoiceNumber == m.InvoiceNumber);
                    src.Paper.Invoices[num] = MergeGeneralInvoice(msrc[0], m);
                }
                else
                {
                    // The incoming object itself is added, not a copy. Later edits to it through
                    // either bundle are visible in both.
                    src.Paper.Invoices.Add(m);
                }
            }
            // Vehicle invoices have no line items, so MergeVehicleInvoice only fills scalar
            // fields.
            foreach (var m in newFPXX.Vehicle.Invoices)
            {
                var msrc = src.Vehicle.Invoices.Select(t => t).Where(t => t.InvoiceCode == m.InvoiceCode && t.InvoiceNumber == m.InvoiceNumber).ToList();
                if (msrc.Count > 0)
                {
                    var num = src.Vehicle.Invoices.FindIndex(t => t.InvoiceCode == m.InvoiceCode && t.InvoiceNumber == m.InvoiceNumber);
                    src.Vehicle.Invoices[num] = MergeVehicleInvoice(msrc[0], m);
                }
                else
                {
                    src.Vehicle.Invoices.Add(m);
                }
            }
            // Used-car invoices are matched and merged exactly like the Vehicle group, through
            // MergeUsedCarInvoice.
            foreach (var m in newFPXX.UsedCar.Invoices)
            {
                var msrc = src.UsedCar.Invoices.Select(t => t).Where(t => t.InvoiceCode == m.InvoiceCode && t.InvoiceNumber == m.InvoiceNumber).ToList();
                if (msrc.Count > 0)
                {
                    var num = src.UsedCar.Invoices.FindIndex(t => t.InvoiceCode == m.InvoiceCode && t.InvoiceNumber == m.InvoiceNumber);
                    src.UsedCar.Invoices[num] = MergeUsedCarInvoice(msrc[0], m);
                }
                else
                {
                    src.UsedCar.Invoices.Add(m);
                }
            }
            // Freight invoices go through MergeFreightInvoice, which also merges both of their
            // line lists.
            foreach (var m in newFPXX.Freight.Invoices)
            {
                var msrc = src.Freight.Invoices.Select(t => t).Where(t => t.InvoiceCode == m.InvoiceCode && t.InvoiceNumber == m.InvoiceNumber).ToList();
                if (msrc.Count > 0)
                {
                    var num = src.Freight.Invoices.FindIndex(t => t.InvoiceCode == m.InvoiceCode && t.InvoiceNumber == m.InvoiceNumber);
                    src.Freight.Invoices[num] = MergeFreightInvoice(msrc[0], m);
                }
                else
                {
                    src.Freight.Invoices.Add(m);
                }
            }
            // The returned reference is src. Callers that ignore the return value still see the
            // merge.
            return src;
        }
        /// <summary>
        /// Fills each empty string field of src from newFPXX through add and returns src. JxxId,
        /// CertifyTime and fpid are not passed to add, so the source values of those fields always
        /// survive. Lines are merged last through addmxs with numbering starting at 1.
        /// </summary>
        public static GeneralInvoice MergeGeneralInvoice(GeneralInvoice src, GeneralInvoice newFPXX)
        {
            // When called from MergeInvoiceBundle, code and number are already equal on both
            // sides, so these two calls leave them unchanged.
            add(ref src.InvoiceCode, newFPXX.InvoiceCode);
            add(ref src.InvoiceNumber, newFPXX.InvoiceNumber);
            add(ref src.IssueDate, newFPXX.IssueDate);
            add(ref src.IssueType, newFPXX.IssueType);
            add(ref src.InvoiceKind, newFPXX.InvoiceKind);
            add(ref src.SpecialKind, newFPXX.SpecialKind);
            add(ref src.TaxIncludedRateFlag, newFPXX.TaxIncludedRateFlag);
            add(ref src.DeductibleAmount, newFPXX.DeductibleAmount);
            // UploadFlag uses the "scbz" rule of add. It is filled when empty and is also
            // overwritten whenever the incoming value is exactly "1". For example, src "0" with
            // new "1" gives "1", while src "1" with new "0" stays "1".
            add(ref src.UploadFlag, newFPXX.UploadFlag, "scbz");
            add(ref src.TaxControlCode, newFPXX.TaxControlCode);
            add(ref src.VerificationCode, newFPXX.VerificationCode);
            add(ref src.QrCode, newFPXX.QrCode);
            add(ref src.PdfUrl, newFPXX.PdfUrl);
            add(ref src.SellerTaxId, newFPXX.SellerTaxId);
            add(ref src.SellerName, newFPXX.SellerName);
            add(ref src.SellerAddressPhone, newFPXX.SellerAddressPhone);
            add(ref src.SellerBankAccount, newFPXX.SellerBankAccount);
            add(ref src.BuyerTaxId, newFPXX.BuyerTaxId);
            add(ref src.BuyerName, newFPXX.BuyerName);
            add(ref src.BuyerAddressPhone, newFPXX.BuyerAddressPhone);
            add(ref src.BuyerBankAccount, newFPXX.BuyerBankAccount);
            add(ref src.CombinedRate, newFPXX.CombinedRate);
            add(ref src.TotalAmount, newFPXX.TotalAmount);
            add(ref src.hjse, newFPXX.hjse);
            add(ref src.GrandTotal, newFPXX.GrandTotal);
            add(ref src.Remark, newFPXX.Remark);
            add(ref src.Issuer, newFPXX.Issuer);
            add(ref src.Payee, newFPXX.Payee);
            add(ref src.Reviewer, newFPXX.Reviewer);
            add(ref src.OriginalInvoiceCode, newFPXX.OriginalInvoiceCode);
            add(ref src.OriginalInvoiceNumber, newFPXX.OriginalInvoiceNumber);
            add(ref src.InfoVersion, newFPXX.InfoVersion);
            add(ref src.VoidDate, newFPXX.VoidDate);
            add(ref src.VoidOperator, newFPXX.VoidOperator);
            add(ref src.AbnormalAmount, newFPXX.AbnormalAmount);
            add(ref src.ListFlag, newFPXX.ListFlag);
            add(ref src.TaxCodeVersion, newFPXX.TaxCodeVersion);
            add(ref src.fppy, newFPXX.fppy);
            add(ref src.IssuerTaxId, newFPXX.IssuerTaxId);
            add(ref src.MachineNumber, newFPXX.MachineNumber);
            add(ref src.DeviceNumber, newFPXX.DeviceNumber);
            add(ref src.IssuerName, newFPXX.IssuerName);
            add(ref src.TaxOfficeCode, newFPXX.TaxOfficeCode);
            add(ref src.TaxOfficeName, newFPXX.TaxOfficeName);
            add(ref src.DeductionFlag, newFPXX.DeductionFlag);
            add(ref src.IssueItemName, newFPXX.IssueItemName);
            add(ref src.GoodsDescription, newFPXX.GoodsDescription);
            add(ref src.TaxPeriod, newFPXX.TaxPeriod);
            add(ref src.ExtractCode, newFPXX.ExtractCode);
            add(ref src.PlatformType, newFPXX.PlatformType);
            add(ref src.PlatformNumber, newFPXX.PlatformNumber);
            add(ref src.SignatureValue, newFPXX.SignatureValue);
            add(ref src.ValidTax, newFPXX.ValidTax);
            add(ref src.InvoiceStatus, newFPXX.InvoiceStatus);
            add(ref src.UpdateStatus, newFPXX.UpdateStatus);
            add(ref src.UpdateTime, newFPXX.UpdateTime);
            add(ref src.CertifyStatus, newFPXX.CertifyStatus);
            add(ref src.CertifyType, newFPXX.CertifyType);
            add(ref src.InfoSource, newFPXX.InfoSource);
            add(ref src.ManageStatus, newFPXX.ManageStatus);
            add(ref src.ServiceTypeCode, newFPXX.ServiceTypeCode);
            add(ref src.ServiceFlag, newFPXX.ServiceFlag);
            add(ref src.AbnormalType, newFPXX.AbnormalType);
            // addmxs may hand back either src.Lines or newFPXX.Lines, so the assignment is
            // required rather than relying on in-place edits.
            src.Lines = addmxs(src.Lines, newFPXX.Lines);
            return src;
        }
        /// <summary>
        /// Same fill-if-empty merge for vehicle invoices, which have no line lists. InvoiceKind and
        /// JxxId are not merged, so the source keeps its own values, including the default "3".
        /// </summary>
        public static VehicleInvoice MergeVehicleInvoice(VehicleInvoice src, VehicleInvoice newFPXX)
        {
            add(ref src.InvoiceCode, newFPXX.InvoiceCode);
            add(ref src.InvoiceNumber, newFPXX.InvoiceNumber);
            add(ref src.IssueType, newFPXX.IssueType);
            // Same "scbz" rule as in MergeGeneralInvoice: a "1" from the new data always wins.
            add(ref src.UploadFlag, newFPXX.UploadFlag, "scbz");
            add(ref src.IssueDate, newFPXX.IssueDate);
            add(ref src.MachineNumber, newFPXX.MachineNumber);
            add(ref src.DeviceNumber, newFPXX.DeviceNumber);
            add(ref src.TaxControlCode, newFPXX.TaxControlCode);
            add(ref src.BuyerName, newFPXX.BuyerName);
            add(ref src.BuyerCode, newFPXX.BuyerCode);
            add(ref src.BuyerTaxId, newFPXX.BuyerTaxId);
            add(ref src.ManufacturerName, newFPXX.ManufacturerName);
            add(ref src.VehicleType, newFPXX.VehicleType);
            add(ref src.ModelNumber, newFPXX.ModelNumber);
            add(ref src.Origin, newFPXX.Origin);
            add(ref src.CertificateNo, newFPXX.CertificateNo);
            add(ref src.CustomsCertNo, newFPXX.CustomsCertNo);
            add(ref src.MobileNumber, newFPXX.MobileNumber);
            add(ref src.EngineNumber, newFPXX.EngineNumber);
            add(ref src.VehicleIdNumber, newFPXX.VehicleIdNumber);
            add(ref src.GrandTotal, newFPXX.GrandTotal);
            add(ref src.ConsumerUnitName, newFPXX.ConsumerUnitName);
            add(ref src.Phone, newFPXX.Phone);
            add(ref src.ConsumerTaxId, newFPXX.ConsumerTaxId);
            add(ref src.Account, newFPXX.Account);
            add(ref src.Address, newFPXX.Address);
            add(ref src.BankName, newFPXX.BankName);
            add(ref src.VatRate, newFPXX.VatRate);
            add(ref src.VatAmount, newFPXX.VatAmount);
            add(ref src.TaxOfficeCode, newFPXX.TaxOfficeCode);
            add(ref src.TaxOfficeName, newFPXX.TaxOfficeName);
            add(ref src.PriceExTax, newFPXX.PriceExTax);
            add(ref src.DocumentNo, newFPXX.DocumentNo);
            add(ref src.Unit, newFPXX.Unit);
            add(ref src.SeatCount, newFPXX.SeatCount);
            add(ref src.TaxCodeVersion, newFPXX.TaxCodeVersion);
            add(ref src.GoodsCode, newFPXX.GoodsCode);
            add(ref src.ShortCode, newFPXX.ShortCode);
            add(ref src.PreferentialFlag, newFPXX.PreferentialFlag);
            add(ref src.ZeroRateFlag, newFPXX.ZeroRateFlag);
            add(ref src.VatPreferentialPolicy, newFPXX.VatPreferentialPolicy);
            add(ref src.Issuer, newFPXX.Issuer);
            add(ref src.Remark, newFPXX.Remark);
            add(ref src.OriginalInvoiceCode, newFPXX.OriginalInvoiceCode);
            add(ref src.OriginalInvoiceNumber, newFPXX.OriginalInvoiceNumber);
            add(ref src.VoidDate, newFPXX.VoidDate);
            add(ref src.VoidOperator, newFPXX.VoidOperator);
            add(ref src.SignatureValue, newFPXX.SignatureValue);
            add(ref src.AbnormalAmount, newFPXX.AbnormalAmount);
            add(ref src.QrCode, newFPXX.QrCode);
            add(ref src.PlatformType, newFPXX.PlatformType);
            add(ref src.PlatformNumber, newFPXX.PlatformNumber);
            add(ref src.TaxPeriod, newFPXX.TaxPeriod);
            add(ref src.ValidTax, newFPXX.ValidTax);
            add(ref src.InvoiceStatus, newFPXX.InvoiceStatus);
            add(ref src.UpdateStatus, newFPXX.UpdateStatus);
            add(ref src.UpdateTime, newFPXX.UpdateTime);
            add(ref src.CertifyStatus, newFPXX.CertifyStatus);
            add(ref src.CertifyType, newFPXX.CertifyType);
            add(ref src.InfoSource, newFPXX.InfoSource);
            add(ref src.ManageStatus, newFPXX.ManageStatus);
            add(ref src.ServiceTypeCode, newFPXX.ServiceTypeCode);
            add(ref src.ServiceFlag, newFPXX.ServiceFlag);
            add(ref src.AbnormalType, newFPXX.AbnormalType);
            return src;
        }
        /// <summary>
        /// Fill-if-empty merge for used-car invoices. As with vehicles, InvoiceKind and JxxId are
        /// not merged, so the default "15" or any existing value is kept.
        /// </summary>
        public static UsedCarInvoice MergeUsedCarInvoice(UsedCarInvoice src, UsedCarInvoice newFPXX)
        {
            add(ref src.InvoiceCode, newFPXX.InvoiceCode);
            add(ref src.InvoiceNumber, newFPXX.InvoiceNumber);
            add(ref src.IssueType, newFPXX.IssueType);
            // UploadFlag again takes an incoming "1" even over a non-empty source value.
            add(ref src.UploadFlag, newFPXX.UploadFlag, "scbz");
            add(ref src.IssueDate, newFPXX.IssueDate);
            add(ref src.MachineNumber, newFPXX.MachineNumber);
            add(ref src.DeviceNumber, newFPXX.DeviceNumber);
            add(ref src.TaxControlCode, newFPXX.TaxControlCode);
            add(ref src.BuyerName, newFPXX.BuyerName);
            add(ref src.BuyerCode, newFPXX.BuyerCode);
            add(ref src.BuyerAddress, newFPXX.BuyerAddress);
            add(ref src.BuyerPhone, newFPXX.BuyerPhone);
            add(ref src.IssueMethod, newFPXX.IssueMethod);
            add(ref src.SellerName, newFPXX.SellerName);
            add(ref src.SellerCode, newFPXX.SellerCode);
            add(ref src.SellerAddress, newFPXX.SellerAddress);
            add(ref src.SellerPhone, newFPXX.SellerPhone);
            add(ref src.PlateNo, newFPXX.PlateNo);
            add(ref src.RegistrationNo, newFPXX.RegistrationNo);
            add(ref src.VehicleType, newFPXX.VehicleType);
            add(ref src.VehicleIdNumber, newFPXX.VehicleIdNumber);
            add(ref src.ModelNumber, newFPXX.ModelNumber);
            add(ref src.PreviousDealerName, newFPXX.PreviousDealerName);
            add(ref src.TradeMarketName, newFPXX.TradeMarketName);
            add(ref src.TradeMarketAddress, newFPXX.TradeMarketAddress);
            add(ref src.TradeMarketTaxId, newFPXX.TradeMarketTaxId);
            add(ref src.TradeMarketBankAccount, newFPXX.TradeMarketBankAccount);
            add(ref src.TradeMarketPhone, newFPXX.TradeMarketPhone);
            add(ref src.UsedCarCompanyName, newFPXX.UsedCarCompanyName);
            add(ref src.UsedCarCompanyTaxId, newFPXX.UsedCarCompanyTaxId);
            add(ref src.UsedCarCompanyAddress, newFPXX.UsedCarCompanyAddress);
            add(ref src.UsedCarCompanyBank, newFPXX.UsedCarCompanyBank);
            add(ref src.UsedCarCompanyPhone, newFPXX.UsedCarCompanyPhone);
            add(ref src.TotalPrice, newFPXX.TotalPrice);
            add(ref src.hjse, newFPXX.hjse);
            add(ref src.Issuer, newFPXX.Issuer);
            add(ref src.Remark, newFPXX.Remark);
            add(ref src.PurchaseDocumentNo, newFPXX.PurchaseDocumentNo);
            add(ref src.IssueFlag, newFPXX.IssueFlag);
            add(ref src.VatFlag, newFPXX.VatFlag);
            add(ref src.RedInvoiceCode, newFPXX.RedInvoiceCode);
            add(ref src.RedInvoiceNumber, newFPXX.RedInvoiceNumber);
            add(ref src.RedAmountExTax, newFPXX.RedAmountExTax);
            add(ref src.RedRate, newFPXX.RedRate);
            add(ref src.RedTax, newFPXX.RedTax);
            add(ref src.CustomsFlag, newFPXX.CustomsFlag);
            add(ref src.VatDocumentNo, newFPXX.VatDocumentNo);
            add(ref src.DocAmountExTax, newFPXX.DocAmountExTax);
            add(ref src.DocRate, newFPXX.DocRate);
            add(ref src.DocTax, newFPXX.DocTax);
            add(ref src.TaxCodeVersion, newFPXX.TaxCodeVersion);
            add(ref src.GoodsCode, newFPXX.GoodsCode);
            add(ref src.ShortCode, newFPXX.ShortCode);
            add(ref src.PreferentialFlag, newFPXX.PreferentialFlag);
            add(ref src.ZeroRateFlag, newFPXX.ZeroRateFlag);
            add(ref src.VatPreferentialPolicy, newFPXX.VatPreferentialPolicy);
            add(ref src.OriginalInvoiceCode, newFPXX.OriginalInvoiceCode);
            add(ref src.OriginalInvoiceNumber, newFPXX.OriginalInvoiceNumber);
            add(ref src.VoidDate, newFPXX.VoidDate);
            add(ref src.VoidOperator, newFPXX.VoidOperator);
            add(ref src.SignatureValue, newFPXX.SignatureValue);
            add(ref src.AbnormalAmount, newFPXX.AbnormalAmount);
            add(ref src.QrCode, newFPXX.QrCode);
            add(ref src.PlatformType, newFPXX.PlatformType);
            add(ref src.PlatformNumber, newFPXX.PlatformNumber);
            add(ref src.TaxPeriod, newFPXX.TaxPeriod);
            add(ref src.ValidTax, newFPXX.ValidTax);
            add(ref src.InvoiceStatus, newFPXX.InvoiceStatus);
            add(ref src.UpdateStatus, newFPXX.UpdateStatus);
            add(ref src.UpdateTime, newFPXX.UpdateTime);
            add(ref src.CertifyStatus, newFPXX.CertifyStatus);
            add(ref src.CertifyType, newFPXX.CertifyType);
            add(ref src.InfoSource, newFPXX.InfoSource);
            add(ref src.ManageStatus, newFPXX.ManageStatus);
            add(ref src.ServiceTypeCode, newFPXX.ServiceTypeCode);
            add(ref src.ServiceFlag, newFPXX.ServiceFlag);
            add(ref src.AbnormalType, newFPXX.AbnormalType);
            return src;
        }
        /// <summary>
        /// Fill-if-empty merge for freight invoices. Unlike the vehicle and used-car merges it
        /// includes InvoiceKind, but that field defaults to "2", so add only changes it when the
        /// source value was cleared to empty.
        /// </summary>
        public static FreightInvoice MergeFreightInvoice(FreightInvoice src, FreightInvoice newFPXX)
        {
            add(ref src.InvoiceCode, newFPXX.InvoiceCode);
            add(ref src.InvoiceNumber, newFPXX.InvoiceNumber);
            add(ref src.IssueDate, newFPXX.IssueDate);
            add(ref src.IssueType, newFPXX.IssueType);
            // Same "scbz" override as in the other merges.
            add(ref src.UploadFlag, newFPXX.UploadFlag, "scbz");
            add(ref src.SellerTaxId, newFPXX.SellerTaxId);
            add(ref src.SellerName, newFPXX.SellerName);
            add(ref src.SellerAddressPhone, newFPXX.SellerAddressPhone);
            add(ref src.BuyerName, newFPXX.BuyerName);
            add(ref src.InvoiceKind, newFPXX.InvoiceKind);
            add(ref src.SpecialKind, newFPXX.SpecialKind);
            add(ref src.TaxIncludedRateFlag, newFPXX.TaxIncludedRateFlag);
            add(ref src.DeductibleAmount, newFPXX.DeductibleAmount);
            add(ref src.TaxControlCode, newFPXX.TaxControlCode);
            add(ref src.VerificationCode, newFPXX.VerificationCode);
            add(ref src.QrCode, newFPXX.QrCode);
            add(ref src.PdfUrl, newFPXX.PdfUrl);
            add(ref src.SellerBankAccount, newFPXX.SellerBankAccount);
            add(ref src.BuyerTaxId, newFPXX.BuyerTaxId);
            add(ref src.BuyerAddressPhone, newFPXX.BuyerAddressPhone);
            add(ref src.BuyerBankAccount, newFPXX.BuyerBankAccount);
            add(ref src.CombinedRate, newFPXX.CombinedRate);
            add(ref src.TotalAmount, newFPXX.TotalAmount);
            add(ref src.hjse, newFPXX.hjse);
            add(ref src.GrandTotal, newFPXX.GrandTotal);
            add(ref src.Remark, newFPXX.Remark);
            add(ref src.Issuer, newFPXX.Issuer);
            add(ref src.Payee, newFPXX.Payee);
            add(ref src.Reviewer, newFPXX.Reviewer);
            add(ref src.OriginalInvoiceCode, newFPXX.OriginalInvoiceCode);
            add(ref src.OriginalInvoiceNumber, newFPXX.OriginalInvoiceNumber);
            add(ref src.InfoVersion, newFPXX.InfoVersion);
            add(ref src.VoidDate, newFPXX.VoidDate);
            add(ref src.VoidOperator, newFPXX.VoidOperator);
            add(ref src.AbnormalAmount, newFPXX.AbnormalAmount);
            add(ref src.ListFlag, newFPXX.ListFlag);
            add(ref src.TaxCodeVersion, newFPXX.TaxCodeVersion);
            add(ref src.fppy, newFPXX.fppy);
            add(ref src.IssuerTaxId, newFPXX.IssuerTaxId);
            add(ref src.MachineNumber, newFPXX.MachineNumber);
            add(ref src.DeviceNumber, newFPXX.DeviceNumber);
            add(ref src.IssuerName, newFPXX.IssuerName);
            add(ref src.TaxOfficeCode, newFPXX.TaxOfficeCode);
            add(ref src.TaxOfficeName, newFPXX.TaxOfficeName);
            add(ref src.DeductionFlag, newFPXX.DeductionFlag);
            add(ref src.IssueItemName, newFPXX.IssueItemName);
            add(ref src.GoodsDescription, newFPXX.GoodsDescription);
            add(ref src.TaxPeriod, newFPXX.TaxPeriod);
            add(ref src.ExtractCode, newFPXX.ExtractCode);
            add(ref src.PlatformType, newFPXX.PlatformType);
            add(ref src.PlatformNumber, newFPXX.PlatformNumber);
            add(ref src.SignatureValue, newFPXX.SignatureValue);
            add(ref src.CarrierName, newFPXX.CarrierName);
            add(ref src.CarrierTaxId, newFPXX.CarrierTaxId);
            add(ref src.ShipperName, newFPXX.ShipperName);
            add(ref src.ShipperTaxId, newFPXX.ShipperTaxId);
            add(ref src.ConsigneeName, newFPXX.ConsigneeName);
            add(ref src.ConsigneeTaxId, newFPXX.ConsigneeTaxId);
            add(ref src.ConsignorName, newFPXX.ConsignorName);
            add(ref src.ConsignorTaxId, newFPXX.ConsignorTaxId);
            add(ref src.TransportGoodsInfo, newFPXX.TransportGoodsInfo);
            add(ref src.StartEndPlace, newFPXX.StartEndPlace);
            add(ref src.ShipmentNumber, newFPXX.ShipmentNumber);
            add(ref src.TrainNumber, newFPXX.TrainNumber);
            add(ref src.VehicleUnit, newFPXX.VehicleUnit);
            add(ref src.ValidTax, newFPXX.ValidTax);
            add(ref src.InvoiceStatus, newFPXX.InvoiceStatus);
            add(ref src.UpdateStatus, newFPXX.UpdateStatus);
            add(ref src.UpdateTime, newFPXX.UpdateTime);
            add(ref src.CertifyStatus, newFPXX.CertifyStatus);
            add(ref src.CertifyType, newFPXX.CertifyType);
            add(ref src.InfoSource, newFPXX.InfoSource);
            add(ref src.ManageStatus, newFPXX.ManageStatus);
            add(ref src.ServiceTypeCode, newFPXX.ServiceTypeCode);
            add(ref src.ServiceFlag, newFPXX.ServiceFlag);
            add(ref src.AbnormalType, newFPXX.AbnormalType);
            // Ordinary lines are renumbered from 1, matching the general-invoice merge.
            src.Lines = addmxs(src.Lines, newFPXX.Lines);
            // ListLines goes through the same merge but is renumbered starting at 2. For three
            // list lines the LineNo values become "2", "3" and "4".
            src.ListLines = addmxs(src.ListLines, newFPXX.ListLines, 2);
            return src;
        }
        /// <summary>
        /// Merges incoming lines mxs into src, renumbers the result and returns it. start is the
        /// LineNo given to the first line, 1 by default. Matching uses exact string equality, so a
        /// line with TaxRate "0.13" does not match one with "0.130". Both lists must be non-null,
        /// because they are iterated or have Count read without checks.
        /// </summary>
        private static List<InvoiceLine> addmxs(List<InvoiceLine> src, List<InvoiceLine> mxs, int start = 1)
        {
            foreach (var m in mxs)
            {
                // Lines are keyed on ItemName, TaxAmount and TaxRate together. Two lines with the
                // same name but different tax amounts are treated as different lines.
                var msrc = src.Select(t => t).Where(t => t.ItemName == m.ItemName && t.TaxAmount == m.TaxAmount && t.TaxRate == m.TaxRate).ToList();
                if (msrc.Count > 1)
                {
                }
                else if (msrc.Count > 0)
                {
                    // FindIndex repeats the key test using msrc[0]'s values, which equal m's, so
                    // num is the position of the single matching line.
                    var num = src.FindIndex(t => t.ItemName == msrc[0].ItemName && t.TaxAmount == msrc[0].TaxAmount && t.TaxRate == msrc[0].TaxRate);
                    // Each field of the matching line is filled only where it is empty. LineNo and
                    // TaxCategoryName are not passed to add, and LineNo is rewritten below anyway.
                    add(ref src[num].TaxCategory, m.TaxCategory);
                    add(ref src[num].ItemName, m.ItemName);
                    add(ref src[num].ItemDescription, m.ItemDescription);
                    add(ref src[num].ItemUnit, m.ItemUnit);
                    add(ref src[num].Specification, m.Specification);
                    add(ref src[num].ItemQuantity, m.ItemQuantity);
                    add(ref src[num].TaxIncludedFlag, m.TaxIncludedFlag);
                    add(ref src[num].UnitPriceExTax, m.UnitPriceExTax);
                    add(ref src[num].AmountExTax, m.AmountExTax);
                    add(ref src[num].UnitPriceIncTax, m.UnitPriceIncTax);
                    add(ref src[num].AmountIncTax, m.AmountIncTax);
                    // ItemName, TaxRate and TaxAmount are part of the match key and already equal,
                    // so these calls do not change them.
                    add(ref src[num].TaxRate, m.TaxRate);
                    add(ref src[num].TaxAmount, m.TaxAmount);
                    add(ref src[num].GoodsCode, m.GoodsCode);
                    add(ref src[num].ShortCode, m.ShortCode);
                    add(ref src[num].PreferentialFlag, m.PreferentialFlag);
                    add(ref src[num].VatPreferentialPolicy, m.VatPreferentialPolicy);
                    add(ref src[num].ZeroRateFlag, m.ZeroRateFlag);
                    add(ref src[num].ExpenseItem, m.ExpenseItem);
                    add(ref src[num].BatchNumber, m.BatchNumber);
                    add(ref src[num].LineType, m.LineType);
                    add(ref src[num].StartDate, m.StartDate);
                    add(ref src[num].EndDate, m.EndDate);
                }
                else
                    src.Add(m);
            }
            // A non-empty incoming list whose length differs from the merged result replaces the
            // merged list entirely. Example: src has 3 lines and mxs has 2 that both match, so the
            // merged list stays at 3, 3 is not 2, and mxs is returned instead. If src had 2 lines
            // and mxs had 3 with one new line, the append makes both 3 and the merged src is kept.
            // An empty mxs never triggers the swap.
            if (mxs.Count != 0 && src.Count != mxs.Count)
            {
                src = mxs;
            }
            // Whichever list survives gets consecutive LineNo strings. With start 1 and three
            // lines they are "1", "2", "3", and any earlier numbering is discarded.
            for (var i = 0; i < src.Count; i++)
            {
                src[i].LineNo = (i + start).ToString();
            }
            return src;
        }
        /// <summary>
        /// Merge rule for a single string field, written through ref into the caller's object. With
        /// the default name, src only takes t when src is null or empty, so data already present is
        /// never overwritten. Only the name "scbz" selects a different rule. If src is empty and t
        /// is null, src becomes null.
        /// </summary>
        private static void add(ref string src, string t, string name = "")
        {
            switch (name)
            {
                case "scbz":
                    // For "scbz" the incoming value also wins whenever it is exactly "1",
                    // regardless of what src holds.
                    if (string.IsNullOrEmpty(src) || t == "1")
                        src = t;
                    break;
                default:
                    // Any other name, including the default "", uses plain fill-if-empty.
                    if (string.IsNullOrEmpty(src))
                        src = t;
                    break;
            }
        }
        /// <summary>
        /// Returns a new bundle holding only the invoices whose JxxId equals jxxbs, in their
        /// original order. The invoice objects and each group's Status are the same references as
        /// in src, so editing them through the result also changes src. GroupCode values come from
        /// the group constructors, not from src.
        /// </summary>
        public static InvoiceBundle FindByJxxbs(InvoiceBundle src, string jxxbs)
        {
            return new InvoiceBundle
            {
                Paper = new PaperGroup
                {
                    Invoices = src.Paper.Invoices.Select(t => t).Where(t => t.JxxId == jxxbs).ToList(),
                    Status = src.Paper.Status
                },
                Vehicle = new VehicleGroup
                {
                    Invoices = src.Vehicle.Invoices.Select(t => t).Where(t => t.JxxId == jxxbs).ToList(),
                    Status = src.Vehicle.Status
                },
                UsedCar = new UsedCarGroup
                {
                    Invoices = src.UsedCar.Invoices.Select(t => t).Where(t => t.JxxId == jxxbs).ToList(),
                    Status = src.UsedCar.Status
                },
                Freight = new FreightGroup
                {
                    Invoices = src.Freight.Invoices.Select(t => t).Where(t => t.JxxId == jxxbs).ToList(),
                    Status = src.Freight.Status
                }
            };
        }
        /// <summary>
        /// Applies param entries to the first invoice whose InvoiceCode equals fpdm and
        /// InvoiceNumber equals fphm, and returns the same bundle. The groups are searched in the
        /// order Paper, Vehicle, UsedCar, Freight, and the search stops at the first group with a
        /// match, so an invoice with the same key in a later group is never touched. Keys other
        /// than those in the switches are ignored.
        /// </summary>
        public static InvoiceBundle FPXXAddValue(string fpdm, string fphm, InvoiceBundle FPXX, Dictionary<string, string> param)
        {
            // If either fpdm or fphm is null or empty, nothing is searched and the bundle comes
            // back unchanged.
            if (!string.IsNullOrEmpty(fpdm) && !string.IsNullOrEmpty(fphm))
            {
                if (FPXX.Paper.Invoices.Count > 0)
                {
                    var msrc = FPXX.Paper.Invoices.Select(t => t).Where(t => t.InvoiceCode == fpdm && t.InvoiceNumber == fphm).ToList();
                    if (msrc.Count > 0)
                    {
                        // Only the first invoice with this key in the group is updated, even if
                        // the group holds duplicates.
                        var num = FPXX.Paper.Invoices.FindIndex(t => t.InvoiceCode == fpdm && t.InvoiceNumber == fphm);
                        // No two keys write the same field, so the dictionary's enumeration order
                        // does not change the result. The one shared side effect is UpdateStatus,
                        // which only "rzzt" sets.
                        foreach (var d in param)
                        {
                            switch (d.Key)
                            {
                                case "ssyf":
                                    FPXX.Paper.Invoices[num].TaxPeriod = d.Value;
                                    break;
                                case "rzzt":
                                    // Any "rzzt" value is stored in CertifyStatus. Only the value
                                    // "1" also forces UpdateStatus to "1", and other values leave
                                    // UpdateStatus as it was.
                                    FPXX.Paper.Invoices[num].CertifyStatus = d.Value;
                                    if (d.Value == "1")
                                        FPXX.Paper.Invoices[num].UpdateStatus = "1";
                                    break;
                                case "rzlx":
                                    FPXX.Paper.Invoices[num].CertifyType = d.Value;
                                    break;
                                case "gxsj":
                                    FPXX.Paper.Invoices[num].UpdateTime = d.Value;
                                    break;
                                // "gfsh", which overwrites BuyerTaxId, is handled only for the
                                // Paper group. For Vehicle, UsedCar and Freight matches it is
                                // ignored.
                                case "gfsh":
                                    FPXX.Paper.Invoices[num].BuyerTaxId = d.Value;
                                    break;
                            }
                        }
                        // Returning here ends the search, so later groups are not examined once a
                        // Paper invoice matched.
                        return FPXX;
                    }
                }
                // Reached only when no Paper invoice matched. It handles the same keys except
                // "gfsh".
                if (FPXX.Vehicle.Invoices.Count > 0)
                {
                    var msrc = FPXX.Vehicle.Invoices.Select(t => t).Where(t => t.InvoiceCode == fpdm && t.InvoiceNumber == fphm).ToList();
                    if (msrc.Count > 0)
                    {
                        var num = FPXX.Vehicle.Invoices.FindIndex(t => t.InvoiceCode == fpdm && t.InvoiceNumber == fphm);
                        foreach (var d in param)
                        {
                            switch (d.Key)
                            {
                                case "ssyf":
                                    FPXX.Vehicle.Invoices[num].TaxPeriod = d.Value;
                                    break;
                                case "rzzt":
                                    FPXX.Vehicle.Invoices[num].CertifyStatus = d.Value;
                                    if (d.Value == "1")
                                        FPXX.Vehicle.Invoices[num].UpdateStatus = "1";
                                    break;
                                case "rzlx":
                                    FPXX.Vehicle.Invoices[num].CertifyType = d.Value;
                                    break;
                                case "gxsj":
                                    FPXX.Vehicle.Invoices[num].UpdateTime = d.Value;
                                    break;
                            }
                        }
                        return FPXX;
                    }
                }
                // Reached only when neither Paper nor Vehicle matched.
                if (FPXX.UsedCar.Invoices.Count > 0)
                {
                    var msrc = FPXX.UsedCar.Invoices.Select(t => t).Where(t => t.InvoiceCode == fpdm && t.InvoiceNumber == fphm).ToList();
                    if (msrc.Count > 0)
                    {
                        var num = FPXX.UsedCar.Invoices.FindIndex(t => t.InvoiceCode == fpdm && t.InvoiceNumber == fphm);
                        foreach (var d in param)
                        {
                            switch (d.Key)
                            {
                                case "ssyf":
                                    FPXX.UsedCar.Invoices[num].TaxPeriod = d.Value;
                                    break;
                                case "rzzt":
                                    FPXX.UsedCar.Invoices[num].CertifyStatus = d.Value;
                                    if (d.Value == "1")
                                        FPXX.UsedCar.Invoices[num].UpdateStatus = "1";
                                    break;
                                case "rzlx":
                                    FPXX.UsedCar.Invoices[num].CertifyType = d.Value;
                                    break;
                                case "gxsj":
                                    FPXX.UsedCar.Invoices[num].UpdateTime = d.Value;
                                    break;
                            }
                        }
                        return FPXX;
                    }
                }
                // Last group searched. A miss here falls through to return the bundle unchanged.
                if (FPXX.Freight.Invoices.Count > 0)
                {
                    var msrc = FPXX.Freight.Invoices.Select(t => t).Where(t => t.InvoiceCode == fpdm && t.InvoiceNumber == fphm).ToList();
                    if (msrc.Count > 0)
                    {
                        var num = FPXX.Freight.Invoices.FindIndex(t => t.InvoiceCode == fpdm && t.InvoiceNumber == fphm);
                        foreach (var d in param)
                        {
                            switch (d.Key)
                            {
                                case "ssyf":
                                    FPXX.Freight.Invoices[num].TaxPeriod = d.Value;
                                    break;
                                case "rzzt":
                                    FPXX.Freight.Invoices[num].CertifyStatus = d.Value;
                                    if (d.Value == "1")
                                        FPXX.Freight.Invoices[num].UpdateStatus = "1";
                                    break;
                                case "rzlx":
                                    FPXX.Freight.Invoices[num].CertifyType = d.Value;
                                    break;
                                case "gxsj":
                                    FPXX.Freight.Invoices[num].UpdateTime = d.Value;
                                    break;
                            }
                        }
                        return FPXX;
                    }
                }
            }
            // No match, or missing fpdm or fphm: the bundle is returned as received.
            return FPXX;
        }
        #region 设置默认类型

        /// <summary>
        /// Trims trailing commas from three fields of jxdq and assigns that one GroupStatus object
        /// as the Status of all four groups. For example, InvoiceStatus "0,1,," becomes "0,1".
        /// Because the instance is shared, later changes to any group's Status show up in every
        /// group and in the caller's jxdq. The three fields must be non-null, or TrimEnd throws.
        /// </summary>
        public static InvoiceBundle setDQ(InvoiceBundle FPXX, GroupStatus jxdq)
        {
            // jxdq is modified in place, not copied, so the caller's object also loses its
            // trailing commas.
            jxdq.InvoiceStatus = jxdq.InvoiceStatus.TrimEnd(',');
            jxdq.UpdateStatus = jxdq.UpdateStatus.TrimEnd(',');
            jxdq.CertifyType = jxdq.CertifyType.TrimEnd(',');
            FPXX.Paper.Status = jxdq;
            FPXX.UsedCar.Status = jxdq;
            FPXX.Vehicle.Status = jxdq;
            FPXX.Freight.Status = jxdq;
            return FPXX;
        }
        #endregion

        /// <summary>
        /// Maps a text description in codename to a short code for the given source name. Checks
        /// run in order and the first hit wins. "YSPGJ" needs the full phrases. "ChinaTax" and
        /// every other name look for single characters or shorter fragments. Unmatched text becomes
        /// "" for "ChinaTax" but is returned unchanged otherwise. codename must be non-null, since
        /// Contains is called on it.
        /// </summary>
        public static string ConvertLslbs(string codename, string name)
        {
            switch (name)
            {
                // These five phrases are exactly the ones Dictlslbs produces, so a code passed
                // through Dictlslbs and back through this branch returns to the same code.
                case "YSPGJ":
                    if (codename.Contains("非零税率"))
                        return "";
                    else if (codename.Contains("出口退税"))
                        return "0";
                    else if (codename.Contains("免税"))
                        return "1";
                    else if (codename.Contains("不征收"))
                        return "2";
                    else if (codename.Contains("普通零税率"))
                        return "3";
                    else return codename;
                // "非" is tested first, so any text containing it yields "" even when it also
                // contains "免" or "出口". Text matching none of the fragments also yields "".
                case "ChinaTax":
                    if (codename.Contains("非"))
                        return "";
                    else if (codename.Contains("出口"))
                        return "0";
                    else if (codename.Contains("免"))
                        return "1";
                    else if (codename.Contains("不"))
                        return "2";
                    else if (codename.Contains("普"))
                        return "3";
                    else return "";
                // Same fragment tests as "ChinaTax", except that unmatched text passes through
                // unchanged instead of becoming "".
                default:
                    if (codename.Contains("非"))
                        return "";
                    else if (codename.Contains("出口"))
                        return "0";
                    else if (codename.Contains("免"))
                        return "1";
                    else if (codename.Contains("不"))
                        return "2";
                    else if (codename.Contains("普"))
                        return "3";
                    else return codename;
            }
        }
        /// <summary>
        /// Combines dj and se into a two-decimal string. Null or empty inputs count as "0". With
        /// func "jehs" it returns dj minus se, otherwise dj plus se. Example: dj "100", se "13"
        /// gives "113.00", or "87.00" with "jehs". Parsing uses double.Parse with the current
        /// culture.
        /// </summary>
        public static string ConvertJshj(string dj, string se, string func = "")
        {
            try
            {
                if (string.IsNullOrEmpty(dj))
                    dj = "0";
                if (string.IsNullOrEmpty(se))
                    se = "0";
                if (func == "jehs")
                    return (double.Parse(dj) - double.Parse(se)).ToString("#0.00");
                else
                    return (double.Parse(dj) + double.Parse(se)).ToString("#0.00");
            }
            catch
            {
                // Any parse failure, such as dj "abc", yields "" instead of throwing, so callers
                // must treat "" as "could not compute".
                return "";
            }
        }
        /// <summary>
        /// Derives a code from the sign of hjje, with iszf selecting between two code sets. An
        /// empty or null hjje counts as zero.
        /// </summary>
        public static string ConvertKplx(bool iszf, string hjje)
        {
            double res = 0;
            // Because an empty amount becomes "0", a missing total gives "2" when iszf is true and
            // "0" when it is false, never "".
            if (string.IsNullOrEmpty(hjje))
                hjje = "0";
            if (double.TryParse(hjje, out res))
            {
                // With iszf true: zero gives "2", positive gives "3" and negative gives "4". For
                // example "-10" gives "4".
                if (iszf)
                {
                    if (res == 0) return "2";
                    if (res > 0) return "3";
                    return "4";
                }
                else
                {
                    // With iszf false, zero and positive both give "0" and only a negative amount
                    // gives "1".
                    if (res >= 0) return "0";
                    return "1";
                }
            }
            // Only text that cannot be parsed as a double, such as "n/a", reaches this "" result.
            return "";
        }
        /// <summary>
        /// Normalises a tax rate to a decimal fraction string. code must be non-null, because Trim
        /// runs before the empty check. Whitespace-only input returns "". Values with "%" are
        /// divided by 100 first. Values without "%" are taken as they stand, so "13" becomes
        /// "13.00" rather than "0.13".
        /// </summary>
        public static string ConvertTaxRate(string code)
        {
            code = code.Trim();
            double num = 0d;
            if (string.IsNullOrEmpty(code))
                return code;
            else
            {
                // Example: "13%" becomes "13", then 0.13 formatted as "0.1300", which is parsed
                // again below and ends as "0.13". If the text left after removing "%" is not
                // numeric, code stays unchanged and the parse below fails.
                if (code.Contains('%'))
                {
                    code = code.Replace("%", "");
                    if (double.TryParse(code, out num))
                    {
                        code = (num * 0.01).ToString("#0.0000");
                    }
                }
                if (double.TryParse(code, out num))
                {
                    // Rates strictly between 0 and 0.01 keep three decimals so they do not round
                    // to "0.00" or "0.01". For example, "0.5%" becomes 0.005 and is returned as
                    // "0.005".
                    if (num < 0.01 && num > 0)
                        return num.ToString("#0.000");
                    else
                        return num.ToString("#0.00");
                }
                else
                {
                    // Non-numeric input, including a "%" value with non-numeric text, becomes
                    // "0.00" rather than "".
                    return "0.00";
                }

            }
        }
        /// <summary>
        /// Maps a source-specific category code to the shared one. Only the source names "YSPGJ"
        /// and "Saas" are recognised, and any other name or unlisted code gives "". The mapping is
        /// many-to-one: under "YSPGJ", "1", "5" and "6" all give "3", and "2" has no entry.
        /// </summary>
        public static string ConvertTaxCategory(string code, string name)
        {
            switch (name)
            {
                case "YSPGJ":
                    switch (code)
                    {
                        case "0":
                            return "0";
                        case "1":
                            return "3";
                        case "3":
                            return "2";
                        case "4":
                            return "1";
                        case "5":
                            return "3";
                        case "6":
                            return "3";
                        default:
                            return "";
                    }
                // Under "Saas", "0", "1" and "2" keep their values, "6" is folded into "1", and
                // anything else gives "".
                case "Saas":
                    switch (code)
                    {
                        case "0":
                            return "0";
                        case "1":
                            return "1";
                        case "2":
                            return "2";
                        case "6":
                            return "1";
                        default:
                            return "";
                    }
            }
            // Reached for source names other than "YSPGJ" and "Saas".
            return "";
        }
        /// <summary>
        /// Normalises a date string to a compact or dashed timestamp, depending on the source name.
        /// Null or empty input gives "". An unknown name gives "" for any input that is not 14
        /// characters long.
        /// </summary>
        public static string ConvertDate(string date, string name)
        {
            if (string.IsNullOrEmpty(date))
            {
                return "";
            }
            else if (date.Length==14)
            {
                // Any 14-character input is returned as it is for every name, without checking
                // that it is a valid timestamp.
                return date;
            }else
            {
                switch (name)
                {
                    case "JX"://全电
                    case "ChinaTax":
                    case "YSPGJ":
                    case "Saas":
                        // TryParse uses the current culture. On failure dt holds
                        // DateTime.MinValue, so unparsable input becomes "00010101000000" rather
                        // than "". Example: "2020-01-02 03:04:05" gives "20200102030405".
                        DateTime.TryParse(date,out DateTime dt);
                        return dt.ToString("yyyyMMddHHmmss");//20181030155044
                    case "FPCY":
                    case "swukey"://20181027
                        // The first eight characters are read as year, month and day and joined
                        // with dashes before parsing, so the time part is always zero: "20200102"
                        // gives "20200102000000". Input shorter than eight characters makes
                        // Substring throw ArgumentOutOfRangeException.
                        DateTime.TryParse(date.Substring(0,4)+"-"+ date.Substring(4, 2)+"-"+ date.Substring(6, 2), out DateTime dt2);
                        return dt2.ToString("yyyyMMddHHmmss");
                    case "JXgxsj":
                        // "JXgxsj" keeps a dashed, readable format instead of the compact one.
                        // Unparsable input again gives the DateTime.MinValue text, "0001-01-01
                        // 00:00:00".
                        DateTime.TryParse(date, out DateTime dt1);
                        return dt1.ToString("yyyy-MM-dd HH:mm:ss");
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Maps a source's kind code, or its kind name in codename, to the shared kind values that
        /// DescribeInvoiceKind describes for "FPXX". Most sources use codename only when code is
        /// empty, and fall back to "" when nothing matches. "JX" ignores codename and tests
        /// keywords on code itself. When keyword tests are used, codename must be non-null.
        /// </summary>
        public static string ConvertInvoiceKind(string code, string codename, string name)
        {
            switch (name)
            {
                case "ChinaTax":
                    if (string.IsNullOrEmpty(code))
                    {
                        // Order matters in this chain. Vehicle, used-car, toll and freight names
                        // are tested before the electronic checks, and the combined "电"+"专" and
                        // "电"+"普" tests come before plain "专" and "普". A name containing both "电"
                        // and "专" therefore gives "8", not "1".
                        if (codename.Contains("机动车"))
                            return "3";
                        else if (codename.Contains("二手车"))
                            return "15";
                        else if (codename.Contains("通行费"))
                            return "14";
                        else if (codename.Contains("货运"))
                            return "2";
                        else if (codename.Contains("通用机打"))
                            return "11";
                        else if (codename.Contains("电") && codename.Contains("专"))
                            return "8";
                        else if (codename.Contains("电") && codename.Contains("普"))
                            return "10";
                        else if (codename.Contains("专"))
                            return "1";
                        else if (codename.Contains("普"))
                            return "4";
                    }
                    else
                    {
                        // Only four codes are recognised here. Any other non-empty code gives ""
                        // without looking at codename.
                        switch (code)
                        {
                            case "13":
                                return "8";
                            case "1130":
                                return "1";
                            case "04":
                                return "4";
                            case "11":
                                return "10";
                        }
                    }
                    return "";
                case "YSPGJ":
                case "Saas":
                    // "YSPGJ" and "Saas" share one table. Keyword fallback uses longer phrases
                    // than the "ChinaTax" branch and ends with "" when none match.
                    if (string.IsNullOrEmpty(code))
                    {
                        if (codename.Contains("专票"))
                            return "1";
                        else if (codename.Contains("普票"))
                            return "4";
                        else if (codename.Contains("卷票"))
                            return "11";
                        else if (codename.Contains("电子票"))
                            return "10";
                        else if (codename.Contains("机动车销售统一发票"))
                            return "3";
                        else return "";
                    }
                    else
                    {
                        switch (code)
                        {
                            case "0":
                                return "1";
                            case "2":
                                return "4";
                            case "41":
                                return "11";
                            case "51":
                                return "10";
                            case "12":
                                return "3";
                            case "52":
                                return "8";
                            default:
                                return "";
                        }
                    }
                // "JX" codes are two-digit strings mapped one-to-one onto the shared values.
                // Leading zeros are dropped, so "08" becomes "8".
                case "JX":
                    switch (code)
                    {
                        case "01":
                            return "1";
                        case "02":
                            return "2";
                        case "03":
                            return "3";
                        case "04":
                            return "4";
                        case "10":
                            return "10";
                        case "11":
                            return "11";
                        case "14":
                            return "14";
                        case "15":
                            return "15";
                        case "08":
                            return "8";
                        default:
                            // An unlisted code is treated as kind text and run through the same
                            // ordered keyword tests as the "ChinaTax" branch. This makes code
                            // non-null a requirement here.
                            if (code.Contains("机动车")) return "3";
                            if (code.Contains("二手车")) return "15";
                            if (code.Contains("通行费")) return "14";
                            if (code.Contains("货运")) return "2";
                            if (code.Contains("通用机打")) return "11";
                            if (code.Contains("电") && code.Contains("专")) return "8";
                            if (code.Contains("电") && code.Contains("普")) return "10";
                            if (code.Contains("专")) return "1";
                            if (code.Contains("普")) return "4";
                            return "";
                    }
                // "FPCY" uses the same two-digit table as "JX" but has no keyword fallback, so any
                // unlisted or empty code gives "".
                case "FPCY":
                    if (string.IsNullOrEmpty(code))
                    {
                        return "";
                    }
                    else
                    {
                        switch (code)
                        {
                            case "01":
                                return "1";
                            case "02":
                                return "2";
                            case "03":
                                return "3";
                            case "04":
                                return "4";
                            case "10":
                                return "10";
                            case "11":
                                return "11";
                            case "14":
                                return "14";
                            case "15":
                                return "15";
                            case "08":
                                return "8";
                            default:
                                return "";
                        }
                    }
                // Like "ChinaTax", but the keyword list tests "卷票" where "ChinaTax" tests "通用机打",
                // and the code table has no "02" entry, so "02" gives "".
                case "swukey":
                    if (string.IsNullOrEmpty(code))
                    {
                        if (codename.Contains("机动车"))
                            return "3";
                        else if (codename.Contains("二手车"))
                            return "15";
                        else if (codename.Contains("通行费"))
                            return "14";
                        else if (codename.Contains("货运"))
                            return "2";
                        else if (codename.Contains("卷票"))
                            return "11";
                        else if (codename.Contains("电") && codename.Contains("专"))
                            return "8";
                        else if (codename.Contains("电") && codename.Contains("普"))
                            return "10";
                        else if (codename.Contains("专"))
                            return "1";
                        else if (codename.Contains("普"))
                            return "4";
                        return "";
                    }
                    else
                    {
                        switch (code)
                        {
                            case "01":
                                return "1";
                            case "08":
                                return "8";
                            case "03":
                                return "3";
                            case "04":
                                return "4";
                            case "10":
                                return "10";
                            case "11":
                                return "11";
                            case "14":
                                return "14";
                            case "15":
                                return "15";
                            default:
                                return "";
                        }
                    }
            }
            // Reached only for source names with no case above.
            return "";
        }

        /// <summary>
        /// Only "Saas" yields a value: "1" gives "0" and "2" gives "1". Every other combination,
        /// including "ChinaTax" and "YSPGJ", gives "".
        /// </summary>
        public static string ConvertInvoiceType(string code, string name)
        {
            switch (name)
            {
                case "ChinaTax":
                case "YSPGJ":
                    return "";
                case "Saas":
                    switch (code)
                    {
                        case "1":
                            return "0";
                        case "2":
                            return "1";
                        default:
                            return "";
                    }
                default:
                    return "";
            }
        }
        /// <summary>
        /// Maps status text to a code by character tests for three source names. The first hit
        /// wins, and any other name or unmatched text gives "". code must be non-null for those
        /// three names.
        /// </summary>
        public static string ConvertInvoiceStatus(string code, string name)
        {
            switch (name)
            {
                case "ChinaTax":
                case "YSPGJ":
                case "Saas":
                    // Because "正" is tested first, text containing both "正" and "废" gives "0". The
                    // "认"+"异" pair is checked before a lone "异", so text containing both gives "5"
                    // while text with only "异" gives "4".
                    if (code.Contains("正"))
                        return "0";
                    else if (code.Contains("废"))
                        return "2";
                    else if (code.Contains("红"))
                        return "3";
                    else if (code.Contains("失"))
                        return "1";
                    else if (code.Contains("认") && code.Contains("异"))
                        return "5";
                    else if (code.Contains("异"))
                        return "4";
                    else
                        break;
            }

            // Shared fallback for unknown source names and for text that matched no character.
            return "";
        }
        /// <summary>
        /// Formats a tax amount to two decimals. Null, empty or non-numeric input gives "0.00", so
        /// the result is always numeric. For example, "12.3" gives "12.30".
        /// </summary>
        public static string ConvertTaxAmount(string se)
        {
            if (string.IsNullOrEmpty(se))
                return "0.00";
            else
            {
                double res = 0;
                if (double.TryParse(se, out res))
                {
                    return res.ToString("#0.00");
                }
                else
                    return "0.00";
            }
        }
        /// <summary>
        /// Same two-decimal formatting as ConvertTaxAmount, but missing or non-numeric input gives
        /// "" instead of "0.00". Callers can therefore tell "no amount" from zero.
        /// </summary>
        public static  string ConvertAmount(string je)
        {
            if (string.IsNullOrEmpty(je))
                return "";
            else
            {
                double res = 0;
                if (double.TryParse(je, out res))
                {
                    return res.ToString("#0.00");
                }
                else
                    return "";
            }
        }
        /// <summary>
        /// Numeric counterpart of ConvertAmount. Null, empty and unparsable input all become 0, so
        /// a bad value cannot be told apart from a real zero.
        /// </summary>
        public static double jeToDouble(string je)
        {
            if (string.IsNullOrEmpty(je))
                return 0;
            else
            {
                double res = 0;
                if (double.TryParse(je, out res))
                {
                    return res;
                }
                else
                    return 0;
            }
        }
        /// <summary>
        /// Copies the first line's TaxRate into CombinedRate. Later lines are not examined, so
        /// mixed rates are not reflected. With no lines, CombinedRate is left unchanged. f is
        /// modified and returned.
        /// </summary>
        public static FreightInvoice ConvertFreightCombinedRate(FreightInvoice f)
        {
            if (f.Lines.Count > 0)
                f.CombinedRate = f.Lines[0].TaxRate;
            return f;
        }
        /// <summary>
        /// Maps an enterprise classification for one source name. "ChinaTax" and "swukey" only use
        /// codename keywords, and only when code is empty: a non-empty code gives "". "YSPGJ" and
        /// "Saas" only use code. Any other name gives "".
        /// </summary>
        public static string  ConvertEnterpriseType(string code, string codename, string name)
        {
            switch (name)
            {
                case "ChinaTax":
                case "swukey":
                    // Tested in order, so a name containing both "转登记" and "小规模" gives "2". A null
                    // codename with an empty code would throw on Contains.
                    if (string.IsNullOrEmpty(code))
                    {
                        if (codename.Contains("一般"))
                            return "0";
                        else if (codename.Contains("转登记"))
                            return "2";
                        else if (codename.Contains("小规模"))
                            return "1";
                        else if (codename.Contains("代开"))
                            return "3";
                    }
                    return "";
                case "YSPGJ":
                    // Only code "2" is recognised for "YSPGJ", mapping to "1". Every other value,
                    // including empty, gives "".
                    if (string.IsNullOrEmpty(code))
                        return "";
                    else
                    {
                        switch (code)
                        {
                            case "2":
                                return "1";
                            default:
                                return "";
                        }
                    }
                // "Saas" codes "0" through "3" pass through unchanged. Anything else gives "".
                case "Saas":
                    if (string.IsNullOrEmpty(code))
                    {
                        return "";
                    }
                    else
                    {
                        switch (code)
                        {
                            case "0":
                                return "0";
                            case "1":
                                return "1";
                            case "2":
                                return "2";
                            case "3":
                                return "3";
                            default:
                                return "";
                        }
                    }
            }
            return "";
        }
        /// <summary>
        /// Reverse of the "YSPGJ" branch of ConvertLslbs: it turns a short code back into the
        /// phrase that branch recognises. Note that the empty string is itself a valid key here. An
        /// unknown code, and also null, gives "".
        /// </summary>
        public static String Dictlslbs(String code)
        {
            switch(code)
            {
                case "":
                    return ("非零税率");
                case "0":
                    return ("出口退税");
                case "1":
                    return ("免税");
                case "2":
                    return ("不征收");
                case "3":
                   return ("普通零税率");
                default:
                    return "";
            }
        }
        /// <summary>
        /// Gives Chinese display text for a shared kind value, but only when name is "FPXX". Any
        /// other name, or an unlisted code, gives "".
        /// </summary>
        public static String DescribeInvoiceKind(String code,String name)
        {
            switch (name)
            {
                case "FPXX":
                    switch (code)
                    {
                        case "1":
                            return "增值税专用发票";
                        case "2":
                            return "增值税货运专用发票";
                        case "3":
                            return "增值税机动车发用发票";
                        case "4":
                            return "增值税普通发票";
                        case "8":
                            return "增值税电子专用发票";
                        case "10":
                            return "增值税电子普通发票";
                        case "11":
                            return "卷票";
                        case "14":
                            return "通行费发票";
                        case "15":
                            return "二手车发票";
                        default:
                            return "";
                    }
                default:
                    return "";
            }
        }
        /// <summary>
        /// Infers the shared kind value from the structure of a code string. The fixed list is
        /// checked first. Then 12-character codes are tested on their first character and last two
        /// characters, or on the eighth character when the first is not "0". 10-character codes are
        /// tested on their eighth character. Other lengths, or patterns that match nothing, give
        /// "". fapdm must be non-null because Length is read.
        /// </summary>
        public static string GetInvoiceKindByCode(String fapdm)
        {
            String[] usefpzldemo = { "144031539110", "131001570151", "133011501118", "111001571071", };
            // These four fixed codes give "10" before any structural test runs.
            if (usefpzldemo.Contains(fapdm))
            {
                return "10";
            }
            // Example: a 12-character code beginning with "0" and ending in "04" or "05" gives
            // "4". Ending in "06" or "07" gives "11".
            if (fapdm.Length == 12)
            {
                if (fapdm.Substring(0, 1) == "0" && fapdm.Substring(10, 2) == "11")
                {
                    return "10";//增值税电子普通发票
                }
                if (fapdm.Substring(0, 1) == "0" && fapdm.Substring(10, 2) == "12")
                {
                    return "2";//增值税货运专用发票
                }
                if (fapdm.Substring(0, 1) == "0" && (fapdm.Substring(10, 2) == "04" || fapdm.Substring(10, 2) == "05"))
                {
                    return "4";//增值税普通发票
                }
                if (fapdm.Substring(0, 1) == "0" && (fapdm.Substring(10, 2) == "06" || fapdm.Substring(10, 2) == "07"))
                {
                    return "11";//卷票
                }
                if (fapdm.Substring(0, 1) == "0" && fapdm.Substring(10, 2) == "17")
                {
                    return "15";//二手车发票
                }
                // Only reached when the first character is not "0". The eighth character, at index
                // 7, being "2" gives "3".
                if (fapdm.Substring(0, 1) != "0" && fapdm.Substring(7, 1) == "2")
                {
                    return "3";//机动车
                }
            }
            // For 10-character codes the eighth character decides. "1" or "5" gives "1", "6" or
            // "3" gives "4", and "7" or "2" gives "2".
            if (fapdm.Length == 10)
            {
                string sp = fapdm.Substring(7, 1);
                if (sp == "1" || sp == "5")
                {
                    return "1";
                }
                if (sp == "6" || sp == "3")
                {
                    return "4";
                }
                if (sp == "7" || sp == "2")
                {
                    return "2";
                }
            }
            return "";
        }
        /// <summary>
        /// Sets CombinedRate from the first line's TaxRate, as ConvertFreightCombinedRate does.
        /// When IssueType is "1" or "4" it also makes positive totals negative through sethp. f is
        /// modified and returned.
        /// </summary>
        public static GeneralInvoice ConvertGeneralCombinedRate(GeneralInvoice f)
        {
            if (f.Lines.Count > 0)
                f.CombinedRate = f.Lines[0].TaxRate;
            // Negation only applies to the three totals. The line amounts keep their signs.
            if (f.IssueType == "1" || f.IssueType == "4")
            {
                f.hjse = sethp(f.hjse);
                f.TotalAmount = sethp(f.TotalAmount);
                f.GrandTotal = sethp(f.GrandTotal);
            }
            return f;
        }
        /// <summary>
        /// Prefixes "-" to an amount string that parses to a positive number. For example "100.00"
        /// becomes "-100.00". Zero, negative, empty or unparsable text is returned unchanged, and
        /// the parse exception is swallowed. Because "-100.00" parses as negative, calling this
        /// twice never yields "--100.00".
        /// </summary>
        private static string sethp(string je)
        {
            try
            {
                if (!string.IsNullOrEmpty(je) && double.Parse(je)>0)
                    je = "-" + je;
            }
            catch
            {
            }
            return je;
        }
        /// <summary>
        /// Fills one missing amount from the other two. name chooses the target: "bhsje" = hsje -
        /// se, "hsje" = bhsje + se, "se" = hsje - bhsje. Example: bhsje "", hsje "113", se "13"
        /// with name "bhsje" gives "100.00". An unrecognised name leaves res at 0 and gives "0.00".
        /// </summary>
        public static string detialje(string name, string bhsje, string hsje, string se)
        {
            double res = 0;
            switch (name)
            {
                case "bhsje":
                    // The target is computed only when it is empty and both other values parse.
                    // Otherwise the target is returned exactly as passed, which may be empty or
                    // non-numeric.
                    if (string.IsNullOrEmpty(bhsje) && double.TryParse(hsje, out double hs1) && double.TryParse(se, out double s1))
                        res = hs1 - s1;
                    else
                        return bhsje;
                    break;
                case "hsje":
                    if (string.IsNullOrEmpty(hsje) && double.TryParse(bhsje, out double bhs2) && double.TryParse(se, out double s2))
                        res = bhs2 + s2;
                    else
                        return hsje;
                    break;
                case "se":
                    if (string.IsNullOrEmpty(se) && double.TryParse(hsje, out double hs3) && double.TryParse(bhsje, out double bhs3))
                        res = hs3 - bhs3;
                    else
                        return se;
                    break;
            }
            // Only computed results reach this line, so only they are rounded to two decimals. A
            // passed-through value keeps its own format.
            return res.ToString("#0.00");
        }
        /// <summary>
        /// Container for the four invoice groups. Each group is created up front, so the merge,
        /// filter and update methods can read Invoices without null checks on a fresh bundle.
        /// </summary>
        public class InvoiceBundle
        {
            public PaperGroup Paper = new PaperGroup();
            public VehicleGroup Vehicle = new VehicleGroup();
            public UsedCarGroup UsedCar = new UsedCarGroup();
            public FreightGroup Freight = new FreightGroup();

        }
        /// <summary>
        /// Group for GeneralInvoice records. GroupCode is fixed per group type, "1" here.
        /// </summary>
        public class PaperGroup
        {
            public string GroupCode = "1";
            public List<GeneralInvoice> Invoices = new List<GeneralInvoice>();
            /// <summary>
            /// Starts as a private GroupStatus, but setDQ replaces it with one instance shared by
            /// all four groups.
            /// </summary>
            public GroupStatus Status = new GroupStatus();
        }
        /// <summary>
        /// General invoice record. Every field starts as "", which add treats as empty, so a
        /// freshly created invoice accepts any value during a merge.
        /// </summary>
        public class GeneralInvoice
        {
            public string InvoiceCode = "";
            public string InvoiceNumber = "";
            /// <summary>
            /// Filter key used by FindByJxxbs. No merge method copies it, so a merged invoice keeps
            /// its original JxxId.
            /// </summary>
            public string JxxId = "";
            public string IssueDate = "";
            public string IssueType = "";
            /// <summary>
            /// Merged with the "scbz" rule of add, so an incoming "1" always replaces the existing
            /// value.
            /// </summary>
            public string UploadFlag = "";
            public string SellerTaxId = "";
            public string SellerName = "";
            public string SellerAddressPhone = "";
            public string BuyerName = "";
            public string InvoiceKind = "";
            public string SpecialKind = "";
            public string TaxIncludedRateFlag = "";
            public string DeductibleAmount = "";
            public string TaxControlCode = "";
            public string VerificationCode = "";
            public string QrCode = "";
            public string PdfUrl = "";
            public string SellerBankAccount = "";
            public string BuyerTaxId = "";
            public string BuyerAddressPhone = "";
            public string BuyerBankAccount = "";
            public string CombinedRate = "";
            public string TotalAmount = "";
            public string hjse = "";
            public string GrandTotal = "";
            public string Remark = "";
            public string Issuer = "";
            public string Payee = "";
            public string Reviewer = "";
            public string OriginalInvoiceCode = "";
            public string OriginalInvoiceNumber = "";
            public string InfoVersion = "";
            public string VoidDate = "";
            public string VoidOperator = "";
            public string AbnormalAmount = "";
            public string ListFlag = "";
            public string TaxCodeVersion = "";
            public string fppy = "";
            public string IssuerTaxId = "";
            public string MachineNumber = "";
            public string DeviceNumber = "";
            public string IssuerName = "";
            public string TaxOfficeCode = "";
            public string TaxOfficeName = "";
            public string DeductionFlag = "";
            public string IssueItemName = "";
            public string GoodsDescription = "";
            /// <summary>
            /// Set directly by the "ssyf" key in FPXXAddValue, bypassing the fill-if-empty rule.
            /// </summary>
            public string TaxPeriod = "";
            public string ExtractCode = "";
            public string PlatformType = "";
            public string PlatformNumber = "";
            public string SignatureValue = "";
            public string ValidTax = "";
            public string InvoiceStatus = "";
            public string UpdateStatus = "";
            public string UpdateTime = "";
            public string CertifyStatus = "";
            public string CertifyType = "";
            public string InfoSource = "";
            public string ManageStatus = "";
            /// <summary>
            /// Present on general invoices only, and never set by the merge or update methods.
            /// </summary>
            public string CertifyTime = "";
            public string ServiceTypeCode = "";
            public string ServiceFlag = "";
            public string AbnormalType = "";
            public string fpid = "";
            /// <summary>
            /// Merged and renumbered from 1 by addmxs. The merge may replace this list with the
            /// incoming one.
            /// </summary>
            public List<InvoiceLine> Lines = new List<InvoiceLine>();
        }
        /// <summary>
        /// Line item shared by general and freight invoices. Lines are matched on ItemName,
        /// TaxAmount and TaxRate.
        /// </summary>
        public class InvoiceLine
        {
            /// <summary>
            /// Always overwritten by addmxs with consecutive numbers, so values set before a merge
            /// do not survive it.
            /// </summary>
            public string LineNo = "";
            public string TaxCategory = "";
            public string ItemName = "";
            public string ItemDescription = "";
            public string ItemUnit = "";
            public string Specification = "";
            public string ItemQuantity = "";
            public string TaxIncludedFlag = "";
            public string UnitPriceExTax = "";
            public string AmountExTax = "";
            public string UnitPriceIncTax = "";
            public string AmountIncTax = "";
            public string TaxRate = "";
            public string TaxAmount = "";
            public string GoodsCode = "";
            /// <summary>
            /// Not merged by addmxs, so it keeps the value of the surviving line.
            /// </summary>
            public string TaxCategoryName = "";
            public string ShortCode = "";
            public string PreferentialFlag = "";
            public string VatPreferentialPolicy = "";
            public string ZeroRateFlag = "";
            public string ExpenseItem = "";
            public string BatchNumber = "";
            public string LineType = "";
            public string StartDate = "";
            public string EndDate = "";
        }
        /// <summary>
        /// Group for VehicleInvoice records, with GroupCode "2".
        /// </summary>
        public class VehicleGroup
        {
            public string GroupCode = "2";
            public List<VehicleInvoice> Invoices = new List<VehicleInvoice>();
            public GroupStatus Status = new GroupStatus();
        }
        /// <summary>
        /// Vehicle invoice record with no line items. As elsewhere, "" marks a field as empty for
        /// the merge.
        /// </summary>
        public class VehicleInvoice
        {
            public string InvoiceCode = "";
            public string InvoiceNumber = "";
            public string JxxId = "";
            public string IssueType = "";
            /// <summary>
            /// Defaults to "3", and MergeVehicleInvoice never touches it, so it stays "3" unless
            /// changed directly.
            /// </summary>
            public string InvoiceKind = "3";
            public string UploadFlag = "";
            public string IssueDate = "";
            public string MachineNumber = "";
            public string DeviceNumber = "";
            public string TaxControlCode = "";
            public string BuyerName = "";
            public string BuyerCode = "";
            public string BuyerTaxId = "";
            public string ManufacturerName = "";
            public string VehicleType = "";
            public string ModelNumber = "";
            public string Origin = "";
            public string CertificateNo = "";
            public string CustomsCertNo = "";
            public string MobileNumber = "";
            public string EngineNumber = "";
            public string VehicleIdNumber = "";
            public string GrandTotal = "";
            public string ConsumerUnitName = "";
            public string Phone = "";
            public string ConsumerTaxId = "";
            public string Account = "";
            public string Address = "";
            public string BankName = "";
            public string VatRate = "";
            public string VatAmount = "";
            public string TaxOfficeCode = "";
            public string TaxOfficeName = "";
            public string PriceExTax = "";
            public string DocumentNo = "";
            public string Unit = "";
            public string SeatCount = "";
            public string TaxCodeVersion = "";
            public string GoodsCode = "";
            public string ShortCode = "";
            public string PreferentialFlag = "";
            public string ZeroRateFlag = "";
            public string VatPreferentialPolicy = "";
            public string Issuer = "";
            public string Remark = "";
            public string OriginalInvoiceCode = "";
            public string OriginalInvoiceNumber = "";
            public string VoidDate = "";
            public string VoidOperator = "";
            public string SignatureValue = "";
            public string AbnormalAmount = "";
            public string QrCode = "";
            public string PlatformType = "";
            public string PlatformNumber = "";
            public string TaxPeriod = "";
            public string ValidTax = "";
            public string InvoiceStatus = "";
            public string UpdateStatus = "";
            public string UpdateTime = "";
            public string CertifyStatus = "";
            public string CertifyType = "";
            public string InfoSource = "";
            public string ManageStatus = "";
            public string ServiceTypeCode = "";
            public string ServiceFlag = "";
            public string AbnormalType = "";

        };
        /// <summary>
        /// Group for UsedCarInvoice records, with GroupCode "3".
        /// </summary>
        public class UsedCarGroup
        {
            public string GroupCode = "3";
            public List<UsedCarInvoice> Invoices = new List<UsedCarInvoice>();
            public GroupStatus Status = new GroupStatus();
        }
        /// <summary>
        /// Used-car invoice record with no line items.
        /// </summary>
        public class UsedCarInvoice
        {
            public string InvoiceCode = "";
            public string InvoiceNumber = "";
            public string JxxId = "";
            public string IssueType = "";
            /// <summary>
            /// Defaults to "15" and is not merged, so the value survives every merge.
            /// </summary>
            public string InvoiceKind = "15";
            public string UploadFlag = "";
            public string IssueDate = "";
            public string MachineNumber = "";
            public string DeviceNumber = "";
            public string TaxControlCode = "";
            public string BuyerName = "";
            public string BuyerCode = "";
            public string BuyerAddress = "";
            public string BuyerPhone = "";
            public string IssueMethod = "";
            public string SellerName = "";
            public string SellerCode = "";
            public string SellerAddress = "";
            public string SellerPhone = "";
            public string PlateNo = "";
            public string RegistrationNo = "";
            public string VehicleType = "";
            public string VehicleIdNumber = "";
            public string ModelNumber = "";
            public string PreviousDealerName = "";
            public string TradeMarketName = "";
            public string TradeMarketAddress = "";
            public string TradeMarketTaxId = "";
            public string TradeMarketBankAccount = "";
            public string TradeMarketPhone = "";
            public string UsedCarCompanyName = "";
            public string UsedCarCompanyTaxId = "";
            public string UsedCarCompanyAddress = "";
            public string UsedCarCompanyBank = "";
            public string UsedCarCompanyPhone = "";
            public string TotalPrice = "";
            public string hjse = "";
            public string Issuer = "";
            public string Remark = "";
            public string PurchaseDocumentNo = "";
            public string IssueFlag = "";
            public string VatFlag = "";
            public string RedInvoiceCode = "";
            public string RedInvoiceNumber = "";
            public string RedAmountExTax = "";
            public string RedRate = "";
            public string RedTax = "";
            public string CustomsFlag = "";
            public string VatDocumentNo = "";
            public string DocAmountExTax = "";
            public string DocRate = "";
            public string DocTax = "";
            public string TaxCodeVersion = "";
            public string GoodsCode = "";
            public string ShortCode = "";
            public string PreferentialFlag = "";
            public string ZeroRateFlag = "";
            public string VatPreferentialPolicy = "";
            public string OriginalInvoiceCode = "";
            public string OriginalInvoiceNumber = "";
            public string VoidDate = "";
            public string VoidOperator = "";
            public string SignatureValue = "";
            public string AbnormalAmount = "";
            public string QrCode = "";
            public string PlatformType = "";
            public string PlatformNumber = "";
            public string TaxPeriod = "";
            public string ValidTax = "";
            public string InvoiceStatus = "";
            public string UpdateStatus = "";
            public string UpdateTime = "";
            public string CertifyStatus = "";
            public string CertifyType = "";
            public string InfoSource = "";
            public string ManageStatus = "";
            public string ServiceTypeCode = "";
            public string ServiceFlag = "";
            public string AbnormalType = "";

        };
        /// <summary>
        /// Group for FreightInvoice records, with GroupCode "4".
        /// </summary>
        public class FreightGroup
        {
            public string GroupCode = "4";
            public List<FreightInvoice> Invoices = new List<FreightInvoice>();
            public GroupStatus Status = new GroupStatus();
        }
        /// <summary>
        /// Freight invoice record. It has two line lists, which addmxs numbers from different
        /// starting values.
        /// </summary>
        public class FreightInvoice
        {
            public string InvoiceCode = "";
            public string InvoiceNumber = "";
            public string JxxId = "";
            public string IssueDate = "";
            public string IssueType = "";
            public string UploadFlag = "";
            public string SellerTaxId = "";
            public string SellerName = "";
            public string SellerAddressPhone = "";
            public string BuyerName = "";
            /// <summary>
            /// Defaults to "2". Because the default is non-empty, the fill-if-empty merge keeps it
            /// unless it was cleared first.
            /// </summary>
            public string InvoiceKind = "2";
            public string SpecialKind = "";
            public string TaxIncludedRateFlag = "";
            public string DeductibleAmount = "";
            public string TaxControlCode = "";
            public string VerificationCode = "";
            public string QrCode = "";
            public string PdfUrl = "";
            public string SellerBankAccount = "";
            public string BuyerTaxId = "";
            public string BuyerAddressPhone = "";
            public string BuyerBankAccount = "";
            public string CombinedRate = "";
            public string TotalAmount = "";
            public string hjse = "";
            public string GrandTotal = "";
            public string Remark = "";
            public string Issuer = "";
            public string Payee = "";
            public string Reviewer = "";
            public string OriginalInvoiceCode = "";
            public string OriginalInvoiceNumber = "";
            public string InfoVersion = "";
            public string VoidDate = "";
            public string VoidOperator = "";
            public string AbnormalAmount = "";
            public string ListFlag = "";
            public string TaxCodeVersion = "";
            public string fppy = "";
            public string IssuerTaxId = "";
            public string MachineNumber = "";
            public string DeviceNumber = "";
            public string IssuerName = "";
            public string TaxOfficeCode = "";
            public string TaxOfficeName = "";
            public string DeductionFlag = "";
            public string IssueItemName = "";
            public string GoodsDescription = "";
            public string TaxPeriod = "";
            public string ExtractCode = "";
            public string PlatformType = "";
            public string PlatformNumber = "";
            public string SignatureValue = "";
            public string CarrierName = "";
            public string CarrierTaxId = "";
            public string ShipperName = "";
            public string ShipperTaxId = "";
            public string ConsigneeName = "";
            public string ConsigneeTaxId = "";
            public string ConsignorName = "";
            public string ConsignorTaxId = "";
            public string TransportGoodsInfo = "";
            public string StartEndPlace = "";
            public string ShipmentNumber = "";
            public string TrainNumber = "";
            public string VehicleUnit = "";
            public string ValidTax = "";
            public string InvoiceStatus = "";
            public string UpdateStatus = "";
            public string UpdateTime = "";
            public string CertifyStatus = "";
            public string CertifyType = "";
            public string InfoSource = "";
            public string ManageStatus = "";
            public string ServiceTypeCode = "";
            public string ServiceFlag = "";
            public string AbnormalType = "";
            public List<InvoiceLine> Lines = new List<InvoiceLine>();
            /// <summary>
            /// Numbered from 2 by MergeFreightInvoice, whereas Lines is numbered from 1.
            /// </summary>
            public List<InvoiceLine> ListLines = new List<InvoiceLine>();
        }
        /// <summary>
        /// Status block attached to each group. setDQ trims trailing commas from three of its
        /// fields and then shares one instance across all four groups.
        /// </summary>
        public class GroupStatus
        {
            /// <summary>
            /// Defaults to "0". setDQ does not trim this field.
            /// </summary>
            public string CurrentFlag = "0";
            public string UpdateStatus = "";
            public string CertifyType = "";
            public string InvoiceStatus = "";
            public string CompanyCode = "";
        }
    }
}
