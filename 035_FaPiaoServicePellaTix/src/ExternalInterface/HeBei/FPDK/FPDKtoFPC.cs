/*
 * Converts an unpacked invoice bundle with three lists (general invoices with line items, vehicle
 * invoices and used-car invoices) into the FPCModel InvoiceBundle. change walks each list in input
 * order, copies the source fields, and sets every target field with no source to "". Static
 * helpers normalise the values: dates to yyyyMMddHHmmss, amounts to two decimals, tax rates to
 * decimal fractions, and status text to numeric codes. For general invoices it derives an issue
 * type from the void marker and the amount's sign, fills any missing line amount from the other
 * two, and negates amounts for issue types 1 and 4. No state is shared between calls.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using static FaPiaoService.PellaTix.ExternalInterface.HeBei.FPC.FPCModel;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK
{
    /// <summary>
    /// Stateless mapper; every member is static.
    /// </summary>
    class FPDKtoFPC
    {
        /// <summary>
        /// foreach over each of FP.Invoices, FP.VehicleInvoices and FP.UsedCarInvoices, and over
        /// each item list, so none of them may be null.
        /// </summary>
        public static InvoiceBundle change(UnZipFpxx.InvoiceBundle FP)
        {
            InvoiceBundle fPXX = new InvoiceBundle();
            foreach (UnZipFpxx.SpecialInvoice fp in FP.Invoices)
            {
                GeneralInvoice f = new GeneralInvoice();
                f.InvoiceCode = fp.fpdm;
                f.InvoiceNumber = fp.fphm;
                f.JxxId = fp.jxbs.ToString();
                f.IssueDate = rqToFPXX(fp.kprq);
                // Issue type is chosen from whether the status text contains 废 and from the sign
                // of je; for example, a non-void invoice with je "-50" gives "1".
                f.IssueType = kplxToFPXX(fp.fpzt.Contains("废"), fp.je);
                // Every mapped invoice of all three kinds is marked with upload flag "1".
                f.UploadFlag = "1";
                f.SellerTaxId = fp.xfsh;
                f.SellerName = fp.xfmc;
                f.BuyerName = fp.gfmc;
                f.SellerAddressPhone = fp.xfdzdh;
                f.InvoiceKind = fp.fpzl;
                f.SpecialKind = "";
                f.TaxIncludedRateFlag = "";
                f.DeductibleAmount = "";
                f.TaxControlCode = fp.mmq;
                f.VerificationCode = fp.jym;
                f.QrCode = "";
                f.PdfUrl = "";
                f.SellerBankAccount = fp.xfyhzh;
                f.BuyerTaxId = fp.gfsh;
                f.BuyerAddressPhone = fp.gfdzdh;
                f.BuyerBankAccount = fp.gfyhzh;
                f.CombinedRate = "";
                f.TotalAmount = jeToFPXX(fp.je);
                f.hjse = jeToFPXX(fp.se);
                f.GrandTotal = jeToFPXX(fp.jshj);
                f.Remark = fp.bz;
                f.Issuer = fp.kpr;
                f.Payee = fp.skr;
                f.Reviewer = fp.fhr;
                f.OriginalInvoiceCode = "";
                f.OriginalInvoiceNumber = "";
                f.InfoVersion = "";
                f.VoidDate = "";
                f.VoidOperator = "";
                f.AbnormalAmount = "";
                f.ListFlag = "";
                f.TaxCodeVersion = "";
                f.fppy = "";
                f.IssuerTaxId = "";
                f.MachineNumber = "";
                f.DeviceNumber = fp.jqbh;
                f.IssuerName = "";
                f.TaxOfficeCode = "";
                f.TaxOfficeName = "";
                f.DeductionFlag = "";
                f.IssueItemName = "";
                f.GoodsDescription = "";
                f.TaxPeriod = "";
                f.ExtractCode = "";
                f.PlatformType = "";
                f.PlatformNumber = "";
                f.SignatureValue = "";
                f.ValidTax = "";
                // Status code comes from keyword matching on the same fpzt text; see fpztToFPXX
                // for the order of precedence.
                f.InvoiceStatus = fpztToFPXX(fp.fpzt);
                f.UpdateStatus = "";
                f.UpdateTime = "";
                f.CertifyStatus = "";
                f.CertifyType = "";
                f.InfoSource = "";
                f.ManageStatus = "";
                f.CertifyTime = "";
                f.ServiceTypeCode = "";
                f.ServiceFlag = "";
                f.AbnormalType = "";
                // Line numbers start at 1 and follow the source item order.
                int i = 1;
                foreach (UnZipFpxx.InvoiceItem m in fp.Items)
                {
                    InvoiceLine mx = new InvoiceLine();
                    mx.LineNo = i.ToString();
                    mx.TaxCategory = "0";
                    mx.ItemName = m.hwmc;
                    mx.ItemDescription = "";
                    mx.ItemUnit = m.dw;
                    mx.Specification = m.ggxh;
                    mx.ItemQuantity = m.sl;
                    mx.TaxAmount = seToFPXX(m.se);
                    // The flag is fixed at "0", so each ternary below takes its tax-exclusive
                    // branch. For je "100" and se "13": TaxAmount "13.00", AmountExTax "100.00",
                    // UnitPriceIncTax "" and AmountIncTax "113.00".
                    mx.TaxIncludedFlag = "0";
                    mx.UnitPriceExTax = mx.TaxIncludedFlag == "0" ? m.dj : "";
                    // With the flag at "0" this is just jeToFPXX(je), which is "" when je is empty
                    // or unparseable; ge_shi_hua may later rebuild it from the other two amounts.
                    mx.AmountExTax = mx.TaxIncludedFlag == "0" ? jeToFPXX(m.je) : (double.Parse(jeToFPXX(m.je == "" ? "0" : m.je)) - (double.Parse(mx.TaxAmount == "" ? "0" : mx.TaxAmount))).ToString("#0.00");
                    mx.UnitPriceIncTax = mx.TaxIncludedFlag == "1" ? m.dj : "";
                    // seToFPXX turns an empty or bad je into "0.00", and TaxAmount is never empty,
                    // so double.Parse here cannot fail. For an empty je and se "13" the result is
                    // "13.00".
                    mx.AmountIncTax = mx.TaxIncludedFlag == "1" ? jeToFPXX(m.je) : (double.Parse(seToFPXX(m.je)) + (double.Parse(mx.TaxAmount == "" ? "0" : mx.TaxAmount))).ToString("#0.00");
                    mx.TaxRate = slToFPXX(m.slv);
                    mx.GoodsCode = m.flbm;
                    mx.ShortCode = "";
                    mx.VatPreferentialPolicy = "";
                    mx.ZeroRateFlag = "";
                    mx.PreferentialFlag = "";
                    mx.ExpenseItem = "";
                    mx.BatchNumber = "";
                    mx.LineType = "";
                    mx.StartDate = "";
                    mx.EndDate = "";
                    // Fills gaps among the three line amounts, then negates them and the quantity
                    // when the issue type is "1" or "4".
                    f.Lines.Add(ge_shi_hua(mx, f.IssueType));
                    i++;
                }
                // The invoice is added only after its lines are mapped, because zhslToFPXX reads
                // the first line's rate.
                fPXX.Paper.Invoices.Add(zhslToFPXX(f));
            }
            // Vehicle invoices have no line items; their issue type is keyed on jshj (total with
            // tax), and no amounts are negated.
            foreach (UnZipFpxx.VehicleInvoice jd in FP.VehicleInvoices)
            {
                VehicleInvoice j = new VehicleInvoice();
                j.InvoiceCode = jd.fpdm;
                j.InvoiceNumber = jd.fphm;
                j.JxxId = jd.jxbs.ToString();
                j.IssueType = kplxToFPXX(jd.fpzt.Contains("废"), jd.jshj);
                j.UploadFlag = "1";
                j.IssueDate = rqToFPXX(jd.kprq);
                j.MachineNumber = "";
                j.DeviceNumber = "";
                j.TaxControlCode = "";
                j.BuyerName = jd.gfmc;
                j.BuyerCode = jd.gfdm;
                j.BuyerTaxId = jd.gfsh;
                j.ManufacturerName = "";
                j.VehicleType = jd.cllx;
                j.ModelNumber = jd.cpxh;
                j.Origin = jd.cd;
                j.CertificateNo = jd.hgzh;
                j.CustomsCertNo = jd.jkzmsh;
                j.MobileNumber = jd.sjdh;
                j.EngineNumber = jd.fdjh;
                j.VehicleIdNumber = jd.cjh;
                j.GrandTotal = jeToFPXX(jd.jshj);
                j.ConsumerUnitName = jd.xfmc;
                j.Phone = jd.dh;
                j.ConsumerTaxId = jd.xfsh;
                j.Account = jd.zh;
                j.Address = jd.dz;
                j.BankName = jd.khh;
                j.VatRate = slToFPXX(jd.slv);
                j.VatAmount = jeToFPXX(jd.se);
                j.TaxOfficeCode = jd.zgswjgdm;
                j.TaxOfficeName = jd.zgswjg;
                // bhsdj goes through the amount formatter, so it is rounded to two decimals.
                j.PriceExTax =jeToFPXX( jd.bhsdj);
                j.DocumentNo = jd.wspzh;
                j.Unit = jd.dw;
                j.SeatCount = jd.xcrs;
                j.TaxCodeVersion = "";
                j.GoodsCode = "";
                j.ShortCode = "";
                j.PreferentialFlag = "";
                j.ZeroRateFlag = "";
                j.VatPreferentialPolicy = "";
                j.Issuer = "";
                j.Remark = "";
                j.OriginalInvoiceCode = "";
                j.OriginalInvoiceNumber = "";
                j.VoidDate = "";
                j.VoidOperator = "";
                j.SignatureValue = "";
                j.AbnormalAmount = "";
                j.QrCode = "";
                j.PlatformType = "";
                j.PlatformNumber = "";
                j.TaxPeriod = "";
                j.ValidTax = "";
                j.InvoiceStatus = fpztToFPXX(jd.fpzt);
                j.UpdateStatus = "";
                j.UpdateTime = "";
                j.CertifyStatus = "";
                j.CertifyType = "";
                j.InfoSource = "";
                j.ManageStatus = "";
                j.ServiceTypeCode = "";
                j.ServiceFlag = "";
                j.AbnormalType = "";
                fPXX.Vehicle.Invoices.Add(j);
            }
            // Used-car invoices key their issue type on cjhj and leave hjse empty; no amounts are
            // negated.
            foreach (UnZipFpxx.UsedCarInvoice es in FP.UsedCarInvoices)
            {
                UsedCarInvoice es2 = new UsedCarInvoice();
                es2.InvoiceCode = es.fpdm;
                es2.InvoiceNumber = es.fphm;
                es2.JxxId = es.jxbs.ToString();
                es2.IssueType = kplxToFPXX(es.fpzt.Contains("废"), es.cjhj);
                es2.UploadFlag = "1";
                es2.IssueDate = rqToFPXX(es.kprq);
                es2.MachineNumber = "";
                es2.DeviceNumber = "";
                es2.TaxControlCode = "";
                es2.BuyerName = es.gfmc;
                es2.BuyerCode = es.gfdm;
                es2.BuyerAddress = es.gfdz;
                es2.BuyerPhone = es.gfdh;
                es2.IssueMethod = "";
                es2.SellerName = es.xfmc;
                es2.SellerCode = es.xfdm;
                es2.SellerAddress = es.xfdz;
                es2.SellerPhone = es.xfdh;
                es2.PlateNo = es.cpzh;
                es2.RegistrationNo = es.djh;
                es2.VehicleType = es.cllx;
                es2.VehicleIdNumber = es.cjh;
                es2.ModelNumber = es.cpxh;
                es2.PreviousDealerName = es.cgs;
                es2.TradeMarketName = es.jypmdw;
                es2.TradeMarketAddress = es.jypmdz;
                es2.TradeMarketTaxId = es.jypmsh;
                es2.TradeMarketBankAccount = es.jypmyhzh;
                es2.TradeMarketPhone = es.jypmdh;
                es2.UsedCarCompanyName = es.escscmc;
                es2.UsedCarCompanyTaxId = es.escscsh;
                es2.UsedCarCompanyAddress = es.escscdz;
                es2.UsedCarCompanyBank = es.escscyhzh;
                es2.UsedCarCompanyPhone = es.escscdh;
                es2.TotalPrice = jeToFPXX(es.cjhj);
                es2.hjse = "";
                es2.Issuer = es.kpr;
                es2.Remark = es.bz;
                es2.PurchaseDocumentNo = "";
                es2.IssueFlag = "";
                es2.VatFlag = "";
                es2.RedInvoiceCode = "";
                es2.RedInvoiceNumber = "";
                es2.RedAmountExTax = "";
                es2.RedRate = "";
                es2.RedTax = "";
                es2.CustomsFlag = "";
                es2.VatDocumentNo = "";
                es2.DocAmountExTax = "";
                es2.DocRate = "";
                es2.DocTax = "";
                es2.TaxCodeVersion = "";
                es2.GoodsCode = "";
                es2.ShortCode = "";
                es2.PreferentialFlag = "";
                es2.ZeroRateFlag = "";
                es2.VatPreferentialPolicy = "";
                es2.OriginalInvoiceCode = "";
                es2.OriginalInvoiceNumber = "";
                es2.VoidDate = "";
                es2.VoidOperator = "";
                es2.SignatureValue = "";
                es2.AbnormalAmount = "";
                es2.QrCode = "";
                es2.PlatformType = "";
                es2.PlatformNumber = "";
                es2.TaxPeriod = "";
                es2.ValidTax = "";
                es2.InvoiceStatus = fpztToFPXX(es.fpzt);
                es2.UpdateStatus = "";
                es2.UpdateTime = "";
                es2.CertifyStatus = "";
                es2.CertifyType = "";
                es2.InfoSource = "";
                es2.ManageStatus = "";
                es2.ServiceTypeCode = "";
                es2.ServiceFlag = "";
                es2.AbnormalType = "";
                fPXX.UsedCar.Invoices.Add(es2);
            }
            return fPXX;
        }


        /// <summary>
        /// Parses with DateTime.TryParse under the current culture; null, empty or unparseable
        /// input yields "". Input with only a date gives "000000" as the time part.
        /// </summary>
        static string rqToFPXX(string date)
        {
            if (string.IsNullOrEmpty(date))
                return "";
            DateTime d = DateTime.Now;
            bool success = DateTime.TryParse(date, out d);
            return success ? d.ToString("yyyyMMddHHmmss") : "";
        }
        /// <summary>
        /// Maps void flag and amount sign to a code. Not void: amount ≥ 0 gives "0" and negative
        /// gives "1". Void: zero gives "2", positive "3" and negative "4". Empty is treated as 0,
        /// so an empty void invoice gives "2"; unparseable text gives "".
        /// </summary>
        static string kplxToFPXX(bool iszf, string hjje)
        {
            double m = 0;
            if (string.IsNullOrEmpty(hjje))
                hjje = "0";
            bool success = double.TryParse(hjje, out m);
            if (success)
            {
                if (iszf)
                {
                    if (m == 0) return "2";
                    if (m > 0) return "3";
                    return "4";
                }
                else
                {
                    if (m >= 0) return "0";
                    return "1";
                }
            }
            return "";
        }
        /// <summary>
        /// Formats a parseable number to two decimals, for example "12.5" becomes "12.50" and "-3"
        /// becomes "-3.00"; null, empty or unparseable input gives "".
        /// </summary>
        static string jeToFPXX(string je)
        {
            
            if (string.IsNullOrEmpty(je))
                return "";
            double m = 0;
            bool success = double.TryParse(je, out m);
            if (success)
            {
                return m.ToString("#0.00");
            }
            return "";
        }
        /// <summary>
        /// The first match wins, so text containing both 正 and 废 yields "0". 认 together with 异 is
        /// tested before 异 alone, so it yields "5" rather than "4". No match gives "", and a null
        /// code throws.
        /// </summary>
        static string fpztToFPXX(string code)
        {
            if (code.Contains("正")) return "0";
            if (code.Contains("废")) return "2";
            if (code.Contains("红")) return "3";
            if (code.Contains("失")) return "1";
            if (code.Contains("认") && code.Contains("异")) return "5";
            if (code.Contains("异")) return "4";
            return "";
        }
        /// <summary>
        /// Same formatting as jeToFPXX, but empty or unparseable input yields "0.00" instead of "",
        /// so the result can always be parsed.
        /// </summary>
        static string seToFPXX(string se)
        {
            if (string.IsNullOrEmpty(se))
                return "0.00";
            double m = 0;
            bool success = double.TryParse(se, out m);
            if (success)
            {
                return m.ToString("#0.00");
            }
            return "0.00";
        }
        /// <summary>
        /// A percent form is turned into a fraction, so "13%" gives "0.1300" and then "0.13".
        /// "0.5%" gives 0.005, which lies between 0 and 0.01, so it keeps three decimals as
        /// "0.005". "6" without % becomes "6.00". Null stays null, whitespace becomes "", and text
        /// that still fails to parse gives "0.00".
        /// </summary>
        static string slToFPXX(string code)
        {
            code=code?.Trim();
            double m = 0;
            if (string.IsNullOrEmpty(code)) return code;
            if (code.Contains('%')) 
            {
                code= code.Replace("%", "");
                if (double.TryParse(code, out m))
                {
                    code = (m * 0.01).ToString("#0.0000");
                }
            }
            if (double.TryParse(code, out m))
            {
                if (m < 0.01 && m > 0)
                    return m.ToString("#0.000");
                else
                    return m.ToString("#0.00");
            }
            else
            {
                return "0.00";
            }
        }

        /// <summary>
        /// CombinedRate is copied from the first line only. For issue types "1" and "4" the tax,
        /// amount and grand-total strings are made negative.
        /// </summary>
        static GeneralInvoice zhslToFPXX(GeneralInvoice f)
        {
            if(f.Lines.Count>0)
                f.CombinedRate = f.Lines[0].TaxRate;
            if (f.IssueType == "1" || f.IssueType == "4")
            {
                f.hjse = sethp(f.hjse);
                f.TotalAmount = sethp(f.TotalAmount);
                f.GrandTotal = sethp(f.GrandTotal);
            }
            return f;
        }

        /// <summary>
        /// Prefixes "-" only to a parseable value greater than zero. Values that are already
        /// negative, zero, empty or unparseable come back unchanged, because a parse exception is
        /// swallowed. For example, "100.00" becomes "-100.00".
        /// </summary>
        static string sethp(string je)
        {
            try
            {
                if (!string.IsNullOrEmpty(je) && double.Parse(je)> 0)
                    je = "-" + je;
            }
            catch { }
            return je;
        }
        /// <summary>
        /// Order matters: AmountExTax is filled first, the AmountIncTax step then sees the updated
        /// ex-tax value, and the tax step sees both. Each step fills only an empty field whose two
        /// partners parse.
        /// </summary>
        static InvoiceLine ge_shi_hua(InvoiceLine m,string kplx)
        {
            m.AmountExTax=detialje("bhsje", m.AmountExTax, m.AmountIncTax, m.TaxAmount);
            m.AmountIncTax = detialje("hsje", m.AmountExTax, m.AmountIncTax, m.TaxAmount);
            m.TaxAmount = detialje("se", m.AmountExTax, m.AmountIncTax, m.TaxAmount);
            if (kplx == "1" || kplx == "4")
            {
                m.AmountExTax = sethp(m.AmountExTax);
                m.AmountIncTax = sethp(m.AmountIncTax);
                m.TaxAmount = sethp(m.TaxAmount);
                m.ItemQuantity = sethp(m.ItemQuantity);
            }
            return m;
        }
        /// <summary>
        /// Sets IssueItemName to the first line's ItemName when it is empty and at least one line
        /// exists.
        /// </summary>
        static InvoiceBundle ge_shi_hua(InvoiceBundle fp)
        {
            foreach(GeneralInvoice f in fp.Paper.Invoices)
            {
                if (string.IsNullOrEmpty(f.IssueItemName)&&f.Lines.Count>0)
                    f.IssueItemName = f.Lines[0].ItemName;
            }
            return fp;
        }

        /// <summary>
        /// name selects which amount to derive. The input is returned unchanged when that amount is
        /// non-empty or either partner fails to parse. For example, ("bhsje", "", "113.00",
        /// "13.00") gives "100.00". Any other name falls through and gives "0.00".
        /// </summary>
        static string detialje(string name,string bhsje,string hsje, string se)
        {
            double bhsje1, hsje1, se1;
            double dj = 0;
            switch (name)
            {
                case "bhsje":
                    if (string.IsNullOrEmpty(bhsje) && double.TryParse(hsje, out hsje1) && double.TryParse(se, out se1))
                    {
                        dj = hsje1 - se1;
                    }
                    else
                        return bhsje;
                    break;
                case "hsje":
                    if (string.IsNullOrEmpty(hsje) && double.TryParse(bhsje, out bhsje1) && double.TryParse(se, out se1))
                    {
                        dj = bhsje1 + se1;
                    }
                    else
                        return hsje;
                    break;
                case "se":
                    if (string.IsNullOrEmpty(se) && double.TryParse(hsje, out hsje1) && double.TryParse(bhsje, out bhsje1))
                    {
                        dj = hsje1 - bhsje1;
                    }
                    else
                        return se;
                    break;
            }
            return dj.ToString("#0.00");
        }
        
    }
}
