/*
 * Pulls a company's tax-period settings and incoming invoice rows from InvoiceTaxBus and reshapes
 * them into records kept on the shared PublicVar. BaseInfo must run first: it fills G_Skssq,
 * G_Czjzrq, G_Kpqsrq and G_Kpjzrq, and ResumeSsqData later parses the last two as dates. The bus
 * calls return their JSON payload through the errormsg or msg string, and the methods here parse
 * that payload by key. Invoice rows are bracketed, comma-separated strings held in PublicVar
 * lists, and they are split and read by position. Every row-import method appends to
 * PublicVar.FpList and never clears it, so repeated calls add duplicates unless the caller empties
 * it first.
 */
using System;
using System.Collections.Generic;
using InterfaceModel;
using Newtonsoft.Json.Linq;
using SelteNia;

namespace Jxtd
{
    /// <summary>
    /// Carries the current statistics and signing state as raw strings that SqtjQuery copies from
    /// the service's JSON; no value is parsed or checked here.
    /// </summary>
    public class TjQuery
    {

        /// <summary>
        /// 申请查询
        /// </summary>
        public string tjFlag
        {
            get;
            set;
        }
        /// <summary>
        /// 签名查询
        /// </summary>
        public string qmFlag
        {
            get;
            set;
        }
        /// <summary>
        /// 取消查询
        /// </summary>
        public string qxFlag
        {
            get;
            set;
        }
        /// <summary>
        /// 当前申报期
        /// </summary>
        public string CurrentTaxPeriod
        {
            get;
            set;
        }
        /// <summary>
        /// SqtjQuery fills TimeSqtj from key11, TimeTjwc from key5, TimeQrqm from key12,
        /// StatisticsResult from key4 and SignatureResult from key9.
        /// </summary>
        public string TimeSqtj
        {
            get;
            set;
        }
        public string TimeTjwc
        {
            get;
            set;
        }
        public string TimeQrqm
        {
            get;
            set;
        }
        public string StatisticsResult
        {
            get;
            set;
        }
        public string SignatureResult
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Static helpers with no fields of their own; every result is read from or written to the
    /// PublicVar passed in, or comes back through out and ref parameters.
    /// </summary>
    public class VatDeductionDisplay
    {
        /// <summary>
        /// 更新企业基本信息，默认缓存，或需要更新
        /// </summary>
        /// <param name="PublicVar"></param>
        /// <param name="errormsg"></param>
        /// <returns></returns>
        public static bool BaseInfo(ref PublicVar PublicVar, ref string errormsg)
        {
            
            // Looks up the cached period data for taxpayer G_Qysh first; a non-empty ssq on the
            // cache entry counts as a hit and skips the service call entirely.
            InterfaceModel.qytoken tok = InterfaceModel.tokenadmin.getqytoken(PublicVar.G_Qysh, ref errormsg);
            if (!string.IsNullOrEmpty(tok.ssq))
            {
                PublicVar.G_Skssq = tok.ssq;
                PublicVar.G_Czjzrq = tok.G_Czjzrq;
                PublicVar.G_Kpqsrq = tok.G_Kpqsrq;
                PublicVar.G_Kpjzrq = tok.G_Kpjzrq;
                return true;
            }
            else
            {
                // On a cache miss the service is asked; a successful call returns its JSON payload
                // in errormsg instead of an error text, so errormsg is parsed only when rs is
                // true.
                bool rs = InvoiceTaxBus.BaseInfo(PublicVar, ref errormsg);
                if (rs)
                {
                    JObject baseinfo = JObject.Parse(errormsg);
                    string[] ssq, zbrq;
                    // key6 is split on hyphens and key5 on semicolons, with empty pieces dropped;
                    // a key6 of "A-B" gives ssq[0] = "A" and ssq[1] = "B". Each must yield at
                    // least two pieces, or the indexing below throws IndexOutOfRangeException.
                    ssq = ((string)baseinfo["key6"]).Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
                    zbrq = ((string)baseinfo["key5"]).Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    PublicVar.G_Skssq = zbrq[0]; //报税期
                    PublicVar.G_Czjzrq = zbrq[1];//操作截至日期
                    // ResumeSsqData parses both of these with the yyyyMMdd format, so they must be
                    // eight-digit values.
                    PublicVar.G_Kpqsrq = ssq[0];//勾选开始期
                    PublicVar.G_Kpjzrq = ssq[1];//勾选截至日期
                    // Writes the four values back to the cache, so the next call for this taxpayer
                    // takes the hit branch.
                    InterfaceModel.tokenadmin.setssq(PublicVar.G_Qysh, PublicVar.G_Skssq, PublicVar.G_Czjzrq, PublicVar.G_Kpqsrq,PublicVar.G_Kpjzrq);
                }
                    // On failure the four PublicVar fields keep their earlier values and errormsg
                    // carries the service's message.
                    return rs;
            }
        }

        /// <summary>
        /// 申请查询
        /// </summary>
        /// <param name="qry"></param>
        /// <param name="errormsg"></param>
        /// <returns></returns>
        public static bool SqtjQuery(PublicVar PublicVar, out TjQuery qry, ref string errormsg)
        {
            // qry stays null whenever the service call fails, so callers must test the return
            // value before reading it.
            qry = null;
            bool rs = InvoiceTaxBus.QueryCurrentStatistics(PublicVar, ref errormsg);
            if (rs)
            {
                // As in BaseInfo, a successful call leaves the JSON payload in errormsg.
                JObject resout = JObject.Parse(errormsg);

                qry = new TjQuery();
                qry.tjFlag = resout["key3"].ToString();
                qry.qmFlag = resout["key7"].ToString();
                qry.qxFlag = resout["key8"].ToString();
                qry.TimeSqtj = resout["key11"].ToString();
                qry.TimeQrqm = resout["key12"].ToString();
                qry.TimeTjwc = resout["key5"].ToString();
                qry.CurrentTaxPeriod = resout["key10"].ToString();
                qry.StatisticsResult = resout["key4"].ToString();
                qry.SignatureResult = resout["key9"].ToString();
            }
            return rs;
        }


        /// <summary>
        /// 汇总更新勾选信息
        /// </summary>
        /// <param name="PublicVar"></param>
        /// <param name="Count"></param>
        /// <param name="Je"></param>
        /// <param name="Se"></param>
        /// <returns></returns>
        public static bool ResumeSsqData(PublicVar PublicVar, out int Count, out double Je, out double Se)
        {
            // All totals start at zero. If the first query fails, the method returns false with
            // all three still zero. If the second query fails, they hold only the deductible-list
            // totals.
            Count = 0; Je = 0; Se = 0;
            string errormsg = "";
            // Both strings must be eight-digit yyyyMMdd values set by BaseInfo, or ParseExact
            // throws FormatException; passing null as the provider means the current culture is
            // used.
            DateTime qsrq = System.DateTime.ParseExact(PublicVar.G_Kpqsrq, "yyyyMMdd", null);
            DateTime jzrq = System.DateTime.ParseExact(PublicVar.G_Kpjzrq, "yyyyMMdd", null);
            int _Count = 0; double _Je = 0; double _Se = 0;
            // Queries with flag "1" from the range start up to the current clock time, not up to
            // G_Kpjzrq.
            if (!InvoiceTaxBus.QueryUpdatedInvoices(PublicVar, qsrq, System.DateTime.Now, "1", ref errormsg))
                return false;
            // Totals the rows in FpInfoDkList and adds them to the results. _Count, _Je and _Se
            // can be reused for the second list because SavefpDate2 resets them on every call.
            SavefpDate2(PublicVar, out _Count, out _Je, out _Se);
            Count = Count + _Count;
            Je = Je + _Je;
            Se = Se + _Se;
            // The non-deductible rows, read from FpInfoBdkList, are added on top. For example, 2
            // deductible rows worth 150 with tax 19.5, plus 1 non-deductible row worth 40 with tax
            // 5.2, give Count 3, Je 190 and Se 24.7.
            if (!InvoiceTaxBus.QueryUpdatedNonDeductible(PublicVar, qsrq, System.DateTime.Now, "1", ref errormsg))
                return false;
            SavefpDate2(PublicVar, out _Count, out _Je, out _Se, false);
            Count = Count + _Count;
            Je = Je + _Je;
            Se = Se + _Se;
            return true;
        }
        /// <summary>
        /// 汇总更新勾选信息
        /// </summary>
        /// <param name="PublicVar"></param>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        /// <param name="errormsg"></param>
        /// <returns></returns>
        public static bool ResumeSsqData(PublicVar PublicVar, DateTime date1, DateTime date2, ref string errormsg)
        {
            // Three queries run in a fixed order, each followed by an import into FpList: flag "0"
            // between date1 and date2, then flag "1" from date1 to now, then the non-deductible
            // query from date1 to now. Each SavefpDate call runs straight after its own query and
            // before the next one, so reordering them changes which list contents are imported.
            if (!InvoiceTaxBus.QueryUpdatedInvoices(PublicVar, date1, date2, "0", ref errormsg))
                return false;
            SavefpDate(PublicVar);
            if (!InvoiceTaxBus.QueryUpdatedInvoices(PublicVar, date1, System.DateTime.Now, "1", ref errormsg))
                return false;
            SavefpDate(PublicVar);
            if (!InvoiceTaxBus.QueryUpdatedNonDeductible(PublicVar, date1, System.DateTime.Now, "1", ref errormsg))
                return false;
            SavefpDate(PublicVar, false);
            // Returns false at the first failed query; rows imported by earlier steps stay in
            // FpList.
            return true;
        }

        /// <summary>
        /// Counts the rows and sums their pretax and tax amounts without building any records; dk
        /// picks FpInfoDkList when true and FpInfoBdkList when false.
        /// </summary>
        private static void SavefpDate2(PublicVar PublicVar, out int cnt, out double je, out double se, bool dk = true)
        {
            List<string> list = null;
            if (dk)
                list = PublicVar.FpInfoDkList;
            else
                list = PublicVar.FpInfoBdkList;
            
            // All out values are reset here, so a caller may pass the same variables across calls.
            cnt = 0; je = 0; se = 0;
            if (list.Count > 0)
            {
                string[] FpInfo;
                foreach (string itemParam in list)//发票代码、发票代码
                {
                    // Quotes and line breaks are stripped, then the row is split on brackets and
                    // commas with empty pieces dropped. For example,
                    // ["x","c","n","d","s","100.00","13.00",...] yields x, c, n, d, s, 100.00,
                    // 13.00, so index 5 is the pretax amount and index 6 the tax. An empty field
                    // vanishes rather than leaving a gap, which moves every later field down one
                    // index.
                    FpInfo = itemParam.Replace("\r\n", "").Replace("\"", "").Split(new string[] { "[", "]", "," }, StringSplitOptions.RemoveEmptyEntries);
                    // Rows with fewer than 15 pieces are skipped and not counted.
                    if (FpInfo.Length < 15)
                    {
                        continue;
                    }
                    je = je + Convert.ToDouble(FpInfo[5].Trim());
                    se = se + Convert.ToDouble(FpInfo[6].Trim());
                    cnt=cnt+1;
                }
            }
        }


        /// <summary>
        /// 专票勾选结果导入
        /// </summary>
        /// <param name="PublicVar"></param>
        /// <param name="dk"></param>
        private static void SavefpDate(PublicVar PublicVar, bool dk = true)
        {
            List<string> FpInfoMxList = new System.Collections.Generic.List<string>();
            string itemParam;
            string[] FpInfo;
            saveInvoice svInvoice;
            // Builds one saveInvoice per row of at least 15 pieces and appends it to FpList. The
            // deductible branch takes the type from index 9 and the non-deductible branch from
            // index 8; that is the only difference between the two loops.
            if (dk)
            {
                foreach (string _itemParam in PublicVar.FpInfoDkList)
                {
                    itemParam = _itemParam;
                    FpInfo = itemParam.Replace("\r\n", "").Replace("\"", "").Split(new string[] { "[", "]", "," }
                        , StringSplitOptions.RemoveEmptyEntries);
                    if (FpInfo.Length < 15)
                    {
                        continue;
                    }
                    #region
                    svInvoice = new saveInvoice();

                    // bookId, month and the buyer and seller tax-id fields stay empty, and kinds,
                    // authStatus and invoiceStatus are fixed. Only the type, date, code, number,
                    // seller name and the two amounts vary by row.
                    svInvoice.bookId = "";
                    svInvoice.month = "";
                    svInvoice.kinds = "2";
                    svInvoice.type = FpInfo[9].Trim();
                    svInvoice.date = FpInfo[3].Trim();
                    svInvoice.code = FpInfo[1].Trim();
                    svInvoice.number = FpInfo[2].Trim();
                    svInvoice.buyName = "";
                    svInvoice.buyTaxId = "";
                    svInvoice.saleName = FpInfo[4].Trim();
                    svInvoice.saleTaxId = "";
                    svInvoice.noTaxMoney = FpInfo[5].Trim();
                    svInvoice.taxMoney = FpInfo[6].Trim();
                    svInvoice.status = "";
                    svInvoice.authStatus = "2";
                    svInvoice.invoiceStatus = "1";
                    svInvoice.remark = "";
                    svInvoice.checkCode = "";
                    PublicVar.FpList.Add(svInvoice);
                    #endregion
                }
            }
            else
            {
                foreach (string _itemParam in PublicVar.FpInfoBdkList)
                {
                    itemParam = _itemParam;
                    FpInfo = itemParam.Replace("\r\n", "").Replace("\"", "").Split(new string[] { "[", "]", "," }
                        , StringSplitOptions.RemoveEmptyEntries);
                    if (FpInfo.Length < 15)
                    {
                        continue;
                    }
                    #region
                    svInvoice = new saveInvoice();

                    svInvoice.bookId = "";
                    svInvoice.month = "";
                    svInvoice.kinds = "2";
                    // Index 8 here, against index 9 in the deductible branch; keep the two apart
                    // when the row layout changes.
                    svInvoice.type = FpInfo[8].Trim();
                    svInvoice.date = FpInfo[3].Trim();
                    svInvoice.code = FpInfo[1].Trim();
                    svInvoice.number = FpInfo[2].Trim();
                    svInvoice.buyName = "";
                    svInvoice.buyTaxId = "";
                    svInvoice.saleName = FpInfo[4].Trim();
                    svInvoice.saleTaxId = "";
                    svInvoice.noTaxMoney = FpInfo[5].Trim();
                    svInvoice.taxMoney = FpInfo[6].Trim();
                    svInvoice.status = "";
                    svInvoice.authStatus = "2";
                    svInvoice.invoiceStatus = "1";
                    svInvoice.remark = "";
                    svInvoice.checkCode = "";
                    PublicVar.FpList.Add(svInvoice);
                    #endregion
                }
            }
        }
        //历史发票查询导入
        public static bool SaveHisFpData(PublicVar PublicVar, string Skssq)
        {
            // An empty list returns true without touching FpList or FPInfoQueryModels; the method
            // never returns false.
            if (PublicVar.FpInfoYrzList.Count == 0)
                return true;
            List<string> FpInfoMxList = new System.Collections.Generic.List<string>();
            string[] FpInfo;
            saveInvoice svInvoice;
            FPInfoQueryModel mainfo;
            foreach (string itemParam in PublicVar.FpInfoYrzList)
            {
                //代码
                //号码
                //类型
                //开票日期
                //销方名称
                //金额
                //税额
                //有效抵扣税额
                //认证状态
                //勾选状态
                //归属税期
                //认证时间
                //认证类型
                FpInfo = itemParam.Replace("\r\n", "").Replace("\"", "").Split(new string[] { "[", "]", "," }
                    , StringSplitOptions.RemoveEmptyEntries);

                // At least 13 pieces (indexes 0 to 12) are needed; shorter rows are skipped
                // silently.
                if (FpInfo.Length < 13)
                {
                    continue;
                }
                // Each accepted row adds one saveInvoice to FpList and one FPInfoQueryModel to
                // FPInfoQueryModels, so the two lists grow in step.
                svInvoice = new saveInvoice();
                // bookId and UpdateTime both come from index 8; bookId has all inner spaces
                // removed, while UpdateTime is only trimmed.
                svInvoice.bookId = FpInfo[8].Trim().Replace(" ", "");
                // month keeps Skssq exactly as passed, while TaxPeriod below drops its hyphens, so
                // the same period is stored in two forms.
                svInvoice.month = Skssq;
                svInvoice.kinds = "2";
                svInvoice.type = FpInfo[9].Trim();
                svInvoice.date = FpInfo[3].Trim();
                svInvoice.code = FpInfo[1].Trim();
                svInvoice.number = FpInfo[2].Trim();
                svInvoice.buyName = "";
                svInvoice.buyTaxId = "";
                svInvoice.saleName = FpInfo[4].Trim();
                svInvoice.saleTaxId = "";
                svInvoice.noTaxMoney = FpInfo[5].Trim();
                svInvoice.taxMoney = FpInfo[6].Trim();
                svInvoice.status = "";
                svInvoice.authStatus = "2";
                svInvoice.invoiceStatus = "1";
                // remark takes index 10 with spaces removed; the same text decides CertifyType
                // below.
                svInvoice.remark = FpInfo[10].Trim().Replace(" ", "");
                svInvoice.checkCode = "";
                PublicVar.FpList.Add(svInvoice);
                mainfo = new FPInfoQueryModel();
                mainfo.InvoiceCode = FpInfo[1].Trim();
                mainfo.InvoiceNumber = FpInfo[2].Trim();
                mainfo.InvoiceAmount = FpInfo[5].Trim();
                mainfo.InvoiceType = FpInfo[9].Trim();
                mainfo.TaxAmount = FpInfo[6].Trim();
                mainfo.InvoiceStatus = fpzt(FpInfo[11].Trim());
                // Only an exact match of the trimmed index 12 with 正常 gives "0"; any other text,
                // including empty, gives "1".
                mainfo.ManageStatus = FpInfo[12].Trim()=="正常"?"0":"1";
                mainfo.UpdateTime = FpInfo[8].Trim();
                // UpdateStatus is "1" whenever index 8 had text, and empty otherwise.
                mainfo.UpdateStatus = !string.IsNullOrEmpty(mainfo.UpdateTime) ? "1" : "";
                mainfo.IssueDate = FpInfo[3].Trim();
                mainfo.TaxpayerId = "";
                // CertifyType is "2" when index 10 contains the character 不, and "1" otherwise.
                mainfo.CertifyType = FpInfo[10].Trim().Replace(" ", "").Contains("不")?"2":"1";
                mainfo.CertifyStatus = "1";
                mainfo.SellerName = FpInfo[4].Trim();
                mainfo.SellerId = "";
                mainfo.InfoSource = "";
                mainfo.ValidTaxAmount = FpInfo[7].Trim();
                mainfo.TaxPeriod = Skssq.Replace("-", "");
                PublicVar.FPInfoQueryModels.Add(mainfo);
            }
            return true;
        }
        //历史发票查询导入
        public static bool SaveHisTSFpData(PublicVar PublicVar, string Skssq)
        {
            // Same import as SaveHisFpData, but for TS_GxQdcxList rows. Here the status text sits
            // at index 10 and the 正常 check at index 11, one place earlier than in that method.
            if (PublicVar.TS_GxQdcxList.Count == 0)
                return true;
            List<string> FpInfoMxList = new System.Collections.Generic.List<string>();
            string[] FpInfo;
            saveInvoice svInvoice;
            FPInfoQueryModel mainfo;
            foreach (string itemParam in PublicVar.TS_GxQdcxList)
            {
                //代码
                //号码
                //类型
                //开票日期
                //销方名称
                //金额
                //税额
                //有效抵扣税额
                //认证状态
                //勾选状态
                //归属税期
                //认证时间
                //认证类型
                FpInfo = itemParam.Replace("\r\n", "").Replace("\"", "").Split(new string[] { "[", "]", "," }
                    , StringSplitOptions.RemoveEmptyEntries);

                // Rows still need 13 pieces, although no index above 11 is read.
                if (FpInfo.Length < 13)
                {
                    continue;
                }
                svInvoice = new saveInvoice();
                svInvoice.bookId = FpInfo[8].Trim().Replace(" ", "");
                svInvoice.month = Skssq;
                svInvoice.kinds = "2";
                // Both type fields pass the raw index 9 value through ModelFunc.fpzlToFPXX with
                // the "JX" argument, whereas SaveHisFpData stores it unconverted.
                svInvoice.type = ModelFunc.fpzlToFPXX(FpInfo[9].Trim(),"","JX");
                svInvoice.date = FpInfo[3].Trim();
                svInvoice.code = FpInfo[1].Trim();
                svInvoice.number = FpInfo[2].Trim();
                svInvoice.buyName = "";
                svInvoice.buyTaxId = "";
                svInvoice.saleName = FpInfo[4].Trim();
                svInvoice.saleTaxId = "";
                svInvoice.noTaxMoney = FpInfo[5].Trim();
                svInvoice.taxMoney = FpInfo[6].Trim();
                svInvoice.status = "";
                svInvoice.authStatus = "2";
                svInvoice.invoiceStatus = "1";
                // remark and CertifyType are fixed to "3" for every row from this list, and
                // ValidTaxAmount below is left empty.
                svInvoice.remark = "3";
                svInvoice.checkCode = "";
                PublicVar.FpList.Add(svInvoice);
                mainfo = new FPInfoQueryModel();
                mainfo.InvoiceCode = FpInfo[1].Trim();
                mainfo.InvoiceNumber = FpInfo[2].Trim();
                mainfo.InvoiceAmount = FpInfo[5].Trim();
                mainfo.InvoiceType = ModelFunc.fpzlToFPXX(FpInfo[9].Trim(), "", "JX");
                mainfo.TaxAmount = FpInfo[6].Trim();
                mainfo.InvoiceStatus = fpzt(FpInfo[10].Trim());
                mainfo.ManageStatus = FpInfo[11].Trim() == "正常" ? "0" : "1";
                mainfo.UpdateTime = FpInfo[8].Trim();
                mainfo.UpdateStatus = !string.IsNullOrEmpty(mainfo.UpdateTime) ? "1" : "";
                mainfo.IssueDate = FpInfo[3].Trim();
                mainfo.TaxpayerId = "";
                mainfo.CertifyType = "3";
                mainfo.CertifyStatus = "1";
                mainfo.SellerName = FpInfo[4].Trim();
                mainfo.SellerId = "";
                mainfo.InfoSource = "";
                mainfo.ValidTaxAmount = "";
                mainfo.TaxPeriod = Skssq.Replace("-", "");
                PublicVar.FPInfoQueryModels.Add(mainfo);
            }
            return true;
        }

        /// <summary>
        /// Checks the keywords in order and returns the first match, so a text containing both 正常
        /// and 作废 gives "0". Text matching none of them, including an empty string, gives "4", and
        /// "5" is reached only when none of the earlier four keywords appear.
        /// </summary>
        private static string fpzt(string rzzt)
        {
            if (rzzt.Contains("正常"))
                return "0";
            else if (rzzt.Contains("失控"))
                return "1";
            else if (rzzt.Contains("作废"))
                return "2";
            else if (rzzt.Contains("红冲"))
                return "3";
            else if (rzzt.Contains("认证异常"))
                return "5";
            else
                return "4";
        }

        /// <summary>
        /// 采集已抵扣，已认证发票
        /// </summary>
        /// <param name="PublicVar"></param>
        /// <returns></returns>
        public static bool SaveFpInfoDkList(PublicVar PublicVar)
        {
            // An empty list returns true at once. Rows need only 13 pieces here, where SavefpDate
            // needs 15, so the same list can yield more records through this method.
            if (PublicVar.FpInfoDkList.Count == 0)
                return true;
            List<string> FpInfoMxList = new System.Collections.Generic.List<string>();
            string[] FpInfo;
            string regionType;
            saveInvoice svInvoice;
            foreach (string itemParam in PublicVar.FpInfoDkList)
            {
                //代码
                //号码
                //类型
                //开票日期
                //销方名称
                //金额
                //税额
                //有效抵扣税额
                //认证状态
                //勾选状态
                //归属税期
                //认证时间
                //认证类型
                FpInfo = itemParam.Replace("\r\n", "").Replace("\"", "").Split(new string[] { "[", "]", "," }
                    , StringSplitOptions.RemoveEmptyEntries);

                if (FpInfo.Length < 13)
                {
                    continue;
                }
                regionType = "";
                switch (FpInfo[9].Trim())
                {
                    case "01":
                        regionType = "增值税专票";
                        break;
                    case "02":
                        regionType = "货运票";
                        break;
                    case "03":
                        regionType = "机动车发票";
                        break;
                    case "04":
                        regionType = "普票";
                        break;
                    case "10":
                        regionType = "电子票";
                        break;
                    case "11":
                        regionType = "卷票";
                        break;
                    case "14":
                        regionType = "通行费发票";
                        break;
                    default:
                        break;
                }
                // The fields match the deductible branch of SavefpDate: type from index 9, fixed
                // kinds, authStatus and invoiceStatus, and empty bookId and month.
                svInvoice = new saveInvoice();
                svInvoice.bookId = "";
                svInvoice.month = "";
                svInvoice.kinds = "2";
                svInvoice.type = FpInfo[9].Trim();
                svInvoice.date = FpInfo[3].Trim();
                svInvoice.code = FpInfo[1].Trim();
                svInvoice.number = FpInfo[2].Trim();
                svInvoice.buyName = "";
                svInvoice.buyTaxId = "";
                svInvoice.saleName = FpInfo[4].Trim();
                svInvoice.saleTaxId = "";
                svInvoice.noTaxMoney = FpInfo[5].Trim();
                svInvoice.taxMoney = FpInfo[6].Trim();
                svInvoice.status = "";
                svInvoice.authStatus = "2";
                svInvoice.invoiceStatus = "1";
                svInvoice.remark = "";
                svInvoice.checkCode = "";
                PublicVar.FpList.Add(svInvoice);
            }

            return true;
        }

        /// <summary>
        /// 历史抵扣情况查询
        /// </summary>
        /// <param name="PublicVar"></param>
        /// <param name="Skssq"></param>
        /// <returns></returns>
        public static bool HistoryFpql(PublicVar PublicVar, string Skssq, ref string errorMsg)
        {
            // The history query for Skssq runs first, then SaveHisFpData imports its rows into
            // FpList and FPInfoQueryModels. When the query fails, errorMsg holds the service's
            // message and nothing is imported.
            if (InvoiceTaxBus.QueryHistoryInvoiceList(PublicVar, Skssq, ref errorMsg))
            {
                bool rs = SaveHisFpData(PublicVar, Skssq);
                return rs;
            }
            return false;
        }
        /// <summary>
        /// 查询档案信息，确认是否资料报验完成
        /// </summary>
        /// <param name="PublicVar"></param>
        /// <returns></returns>
        public static bool DaQuery(PublicVar PublicVar)
        {
            string msg = "";
            int i=0;
            // Makes one call plus up to three retries 200 ms apart, so a failing service blocks
            // the calling thread for about 600 ms before false is returned.
            bool rs=InvoiceTaxBus.QydaInfo(PublicVar, ref msg);
            while (!rs && i<3)
            {
                System.Threading.Thread.Sleep(200);
                rs = InvoiceTaxBus.QydaInfo(PublicVar, ref msg);
                i++;
            }
            if (rs)
            {
                // On success msg holds the JSON payload; the company counts as ready only when
                // key6 is exactly the string "1".
                JObject daInfo = JObject.Parse(msg);
                return daInfo["key6"].ToString() == "1";
            }           
            return false;
            
        }

        /// <summary>
        /// 查询档案信息，确认是否资料报验完成
        /// </summary>
        /// <param name="PublicVar"></param>
        /// <returns></returns>
        public static bool DaTsgxQuery(PublicVar PublicVar)
        {
            string msg = "";
            int i = 0;
            // Same retry pattern as DaQuery: at most four calls with three 200 ms pauses.
            bool rs = InvoiceTaxBus.QydaInfo(PublicVar, ref msg);
            while (!rs && i < 3)
            {
                System.Threading.Thread.Sleep(200);
                rs = InvoiceTaxBus.QydaInfo(PublicVar, ref msg);
                i++;
            }
            if (rs)
            {
                // Returns true when key2 contains any of the three marker substrings; key6 is not
                // consulted here.
                JObject daInfo = JObject.Parse(msg);
                return 
                    daInfo["key2"].ToString().Contains("=WM=") ||
                    daInfo["key2"].ToString().Contains("=WZF=") ||
                    daInfo["key2"].ToString().Contains("=ZF=");
            }
            return false;

        }




    }

}
