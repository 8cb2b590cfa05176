/*
 * Turns the string rows of a paged query reply into invoice objects, and holds the reply and
 * record shapes around them. Each query class receives one row through its constructor and fills
 * inherited fields in its ParseData override. Every override first checks the row length and
 * throws a plain Exception on a mismatch. Some cells pack two or three values joined by '=', and
 * several classes turn display texts into codes. gxqueryKey3<T> keeps the raw rows of a page and
 * builds one T per row on demand, so every T used there needs a public constructor taking a single
 * string[].
 */
using System;
using System.Collections.Generic;

namespace FaPiaoService.PellaTix.ExternalInterface.HuBei.DeductionQuery
{
    /// <summary>
    /// 可抵扣发票勾选查询
    /// </summary>
    public class DeductionConfirmQueryInvoice : DeductionConfirmQueryBase
    {
        string dkse;

        string encryptJym;

        #region 构造函数

        public DeductionConfirmQueryInvoice(string[] aaData) : base(aaData)
        {

        }

        #endregion


        /// <summary>
        /// Expects exactly 20 entries. Entry 0 and entry 7 each start with a status code before an
        /// '=', and the two codes must be equal, so a row whose tax cell carries a different status
        /// is rejected instead of being partly stored.
        /// </summary>
        public override void ParseData(string[] aaData)
        {
            if (aaData.Length != 20)
            {
                throw new Exception("发票抵扣勾选查询返回数组长度不正确");
            }
            // Only the first two pieces are used. "1=Y=Z" gives gxzt_dm "1" and kgxBz "Y", while a
            // cell with no '=' splits into one piece and throws.
            string[] data1 = aaData[0].Split('=');

            if (data1.Length < 2)
            {
                throw new Exception("发票勾选查询返回结果kgxBz长度不正确");
            }
            this.gxzt_dm = data1[0];
            this.kgxBz = data1[1];
            this.fpdm = aaData[1];
            this.fphm = aaData[2];
            this.kprq = aaData[3];
            this.xfmc = aaData[4];
            this.je = aaData[5];
            this.se = aaData[6];
            string[] data2 = aaData[7].Split('=');
            if (data2.Length < 2)
            {
                throw new Exception("发票抵扣勾选查询返回结果YXSE长度不正确");
            }
            // The status part of entry 7 is only compared with gxzt_dm and never stored; only the
            // part after '=' becomes se_yxdk.
            if (this.gxzt_dm != data2[0])
            {
                throw new Exception("勾选状态解析错误，请联系管理员!");
            }
            this.se_yxdk = data2[1];
            this.fpzt_dm = aaData[8];
            this.fplx_dm = aaData[9];
            this.xxly_dm = aaData[10];
            this.hxyt_dm = aaData[11];
            this.gxsj = aaData[12];
            this.glzt_dm = aaData[13];
            this.ycfpbs = aaData[14];
            // Entry 17 is handed to the inherited ParseCxFpmx.
            this.ParseCxFpmx(aaData[17]);
            // The literal four-letter text "null" in entry 18 is stored as a real null, so callers
            // test dkse against null rather than against that string.
            this.dkse = aaData[18] == "null" ? null : aaData[18];
            this.encryptJym = aaData[19];

        }
    }

    /// <summary>
    /// 可退税发票勾选查询
    /// </summary>
    public class ConfirmStatusInvoice : DeductionConfirmQueryBase
    {
        /// <summary>
        /// 原勾选状态代码0-未勾选1-已勾选2-已选未报送3-已报送
        /// </summary>
        public string PriorConfirmStatusCode;
        /// <summary>
        /// 原勾选时间
        /// </summary>
        public string PriorConfirmTime;

        public ConfirmStatusInvoice(string[] aaData) : base(aaData)
        {
            
        }
        /// <summary>
        /// Expects exactly 16 entries. Entry 0 holds three '='-separated parts in order: current
        /// status, prior status and kgxBz, so at least two '=' are needed. Entry 10 repeats the
        /// prior status and must equal the second part. For example, with "1=0=Y" entry 10 must be
        /// "0", or the row throws.
        /// </summary>
        public override void ParseData(string[] aaData)
        {
            if (aaData.Length != 16)
            {
                throw new Exception("数组长度不正确");
            }
            string[] data1 = aaData[0].Split('=');
            
            if (data1.Length < 3)
            {
                throw new Exception("kgxBz长度不正确");
            }
            this.gxzt_dm = data1[0];
            this.PriorConfirmStatusCode = data1[1];
            this.kgxBz = data1[2];
            this.fpdm = aaData[1];
            this.fphm = aaData[2];
            this.kprq = aaData[3];
            this.xfmc = aaData[4];
            this.je = aaData[5];
            this.se_yxdk = aaData[6];
            this.fpzt_dm = aaData[7];
            this.fplx_dm = aaData[8];
            this.xxly_dm = aaData[9];
            if (this.PriorConfirmStatusCode != aaData[10])
            {
                throw new Exception("ygxzt_dm不正确");
            }
            this.PriorConfirmTime = aaData[11];
            this.gxzt_dm = aaData[12];
            this.gxsj = aaData[13];
            this.glzt_dm = aaData[14];
            this.ParseCxFpmx(aaData[15]);
        }
    }

    /// <summary>
    /// 已抵扣查询发票信息-dk-hxyt
    /// </summary>
    public class DeductionDetailInvoice : DeductionConfirmQueryBase
    {
        /// <summary>
        /// Raw display texts of entries 10, 11, 12 and 14, kept beside the codes that ParseData
        /// derives from them.
        /// </summary>
        string hxyt;
        string fpzt;
        string glzt;
        string xxly;
        public DeductionDetailInvoice(string[] aaData) : base(aaData)
        {
            
        }
        /// <summary>
        /// Expects exactly 16 entries and reads entries 1 to 15. Here use, invoice status, link
        /// status and source arrive as display texts and are mapped to codes; the invoice type in
        /// entry 9 is stored as given.
        /// </summary>
        public override void ParseData(string[] aaData)
        {
            if (aaData.Length != 16)
            {
                throw new Exception("dkmxFpxx返回数组长度不正确");
            }

            this.fpdm = aaData[1];
            this.fphm = aaData[2];
            this.kprq = aaData[3];
            this.xfmc = aaData[4];
            this.je = aaData[5];
            this.se = aaData[6];
            this.se_yxdk = aaData[7];
            this.gxsj = aaData[8];
            this.fplx_dm = aaData[9];

            hxyt = aaData[10];
            // Only the exact text 抵扣 gives hxyt_dm "1". Any other text gives "6" and also sets a
            // reason in bdkyy_dm, which is left untouched in the deductible case.
            if (hxyt == "抵扣")
            {
                hxyt_dm = "1";
            }
            else
            {
                hxyt_dm = "6";
                // Texts not listed are copied unchanged into bdkyy_dm, so the field holds either a
                // code from "1" to "5" or the original wording.
                switch (hxyt)
                {
                    case "不抵扣（用于非应税项目）": bdkyy_dm = "1"; break;
                    case "不抵扣（用于免税项目）": bdkyy_dm = "2"; break;
                    case "不抵扣（用于集体福利或者个人消费）": bdkyy_dm = "3"; break;
                    case "不抵扣（遭受非正常损失）": bdkyy_dm = "4"; break;
                    case "不抵扣（其他）": bdkyy_dm = "5"; break;
                    default: bdkyy_dm = hxyt; break;
                }
            }
            fpzt = aaData[11];
            // Known status texts become "0" to "5", "7" or "8"; no text here maps to "6". An
            // unknown text passes through unchanged as fpzt_dm.
            switch (fpzt)
            {
                case "正常": fpzt_dm = "0"; break;
                case "已失控": fpzt_dm = "1"; break;
                case "已作废": fpzt_dm = "2"; break;
                case "已红冲": fpzt_dm = "3"; break;
                case "异常": fpzt_dm = "4"; break;
                case "认证异常": fpzt_dm = "5"; break;
                case "已部分冲红": fpzt_dm = "7"; break;
                case "已全额冲红": fpzt_dm = "8"; break;
                default: fpzt_dm = fpzt; break;
            }
            glzt = aaData[12];
            // The link status text is mapped by InvoiceQueryBase.get_glzt_dm rather than by a
            // local switch.
            glzt_dm = InvoiceQueryBase.get_glzt_dm(glzt);
            this.ycfpbs = aaData[13];

            xxly = aaData[14];
            // Known source texts become "0" to "4"; any other text is kept as xxly_dm unchanged.
            switch (xxly)
            {
                case "扫描认证":xxly_dm = "0"; break;
                case "系统推送":xxly_dm = "1"; break;
                case "历史税控扫描认证":xxly_dm = "2"; break;
                case "异常凭证转入":xxly_dm = "3"; break;
                case "异常凭证转出":xxly_dm = "4"; break;
                default: xxly_dm = xxly; break;
            }
            
            this.ParseCxFpmx(aaData[15]);
        }
    }

    /// <summary>
    /// 发票勾选-勾选统计(历史勾选-发票清单-发票查询)
    /// </summary>
    public class HistoricalDeclarationInvoiceList : DeductionConfirmQueryBase
    {
        string hxyt;
        string fpzt;
        string glzt;
        string xxly;

        public HistoricalDeclarationInvoiceList(string[] aaData) : base(aaData)
        {

        }
        
        /// <summary>
        /// Expects exactly 15 entries. It has the same layout as DeductionDetailInvoice up to entry
        /// 12, but with two differences. First, the type text in entry 9 goes through get_fplx_dm.
        /// Second, there is no ycfpbs cell, so the source is entry 13 and the detail cell is entry
        /// 14 instead of 14 and 15.
        /// </summary>
        public override void ParseData(string[] aaData)
        {
            if (aaData.Length != 15)
            {
                throw new Exception("dkgxtj_lssq_fpqd_cxFpxx返回数组长度不正确");
            }

            this.fpdm = aaData[1];
            this.fphm = aaData[2];
            this.kprq = aaData[3];
            this.xfmc = aaData[4];
            this.je = aaData[5];
            this.se = aaData[6];
            this.se_yxdk = aaData[7];
            this.gxsj = aaData[8];
            // Unlike the other query classes, the type arrives as text here and is converted, not
            // copied.
            this.fplx_dm = InvoiceQueryBase.get_fplx_dm(aaData[9]);
            
            hxyt = aaData[10];
            // Same use mapping as DeductionDetailInvoice: exact 抵扣 gives "1"; anything else gives
            // "6" plus a reason code or the passthrough text in bdkyy_dm.
            if (hxyt == "抵扣")
            {
                hxyt_dm = "1";
            }
            else
            {
                hxyt_dm = "6";
                switch (hxyt)
                {
                    case "不抵扣（用于非应税项目）": bdkyy_dm = "1"; break;
                    case "不抵扣（用于免税项目）": bdkyy_dm = "2"; break;
                    case "不抵扣（用于集体福利或者个人消费）": bdkyy_dm = "3"; break;
                    case "不抵扣（遭受非正常损失）": bdkyy_dm = "4"; break;
                    case "不抵扣（其他）": bdkyy_dm = "5"; break;
                    default: bdkyy_dm = hxyt; break;
                }
            }
            fpzt = aaData[11];
            switch (fpzt)
            {
                case "正常": fpzt_dm = "0"; break;
                case "已失控": fpzt_dm = "1"; break;
                case "已作废": fpzt_dm = "2"; break;
                case "已红冲": fpzt_dm = "3"; break;
                case "异常": fpzt_dm = "4"; break;
                case "认证异常": fpzt_dm = "5"; break;
                case "已部分冲红": fpzt_dm = "7"; break;
                case "已全额冲红": fpzt_dm = "8"; break;
                default: fpzt_dm = fpzt; break;
            }
            glzt = aaData[12];
            glzt_dm = InvoiceQueryBase.get_glzt_dm(glzt);

            xxly = aaData[13];
            switch (xxly)
            {
                case "扫描认证": xxly_dm = "0"; break;
                case "系统推送": xxly_dm = "1"; break;
                case "历史税控扫描认证": xxly_dm = "2"; break;
                case "异常凭证转入": xxly_dm = "3"; break;
                case "异常凭证转出": xxly_dm = "4"; break;
                default: xxly_dm = xxly; break;
            }

            this.ParseCxFpmx(aaData[14]);
        }
    }

    /// <summary>
    /// 发票勾选-税务证号(历史勾选-发票清单-发票查询)
    /// </summary>
    public class TaxBureauInvoiceQuery : InvoiceQueryBase
    {
        /// <summary>
        /// StatusName and TypeName keep the raw texts of entries 6 and 7; ParseData turns them into
        /// fpzt_dm and fplx_dm, so both forms stay available.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fpzt")] public string StatusName;
        [Newtonsoft.Json.JsonProperty("fplx")] public string TypeName;
        public string ExtraInfoMarker = "";
        public string jxxbs;

        public TaxBureauInvoiceQuery(string[] aaData) : base(aaData)
        {
            
        }

        /// <summary>
        /// Expects exactly 9 entries. This row has no leading status cell, so the invoice code is
        /// entry 0 here, while the other query classes read it from entry 1.
        /// </summary>
        public override void ParseData(string[] aaData)
        {
            if (aaData.Length != 9)
            {
                throw new Exception("swszzh_cxFpxx返回数组长度不正确");
            }

            this.fpdm = aaData[0];
            this.fphm = aaData[1];
            this.kprq = aaData[2];
            this.xfmc = aaData[3];
            this.je = aaData[4];
            this.se = aaData[5];

            this.StatusName = aaData[6];
            this.TypeName = aaData[7];


            this.fpzt_dm = InvoiceQueryBase.get_fpzt_dm(StatusName);
            this.fplx_dm = InvoiceQueryBase.get_fplx_dm(TypeName);
        }
    }

    /// <summary>
    /// Every field starts as an empty string, so fields never set read as empty text rather than
    /// null. The code fields sit beside the matching text fields, for example StatusCode next to
    /// StatusText.
    /// </summary>
    public class VatInvoiceRecord
    {
        [Newtonsoft.Json.JsonProperty("fpdm")] public string InvoiceCode = "";
        [Newtonsoft.Json.JsonProperty("fphm")] public string InvoiceNumber = "";
        [Newtonsoft.Json.JsonProperty("fhr")] public string ReviewerName = "";
        [Newtonsoft.Json.JsonProperty("bz")] public string Remark = "";
        [Newtonsoft.Json.JsonProperty("mmq")] public string CipherArea = "";
        [Newtonsoft.Json.JsonProperty("skr")] public string PayeeName = "";
        [Newtonsoft.Json.JsonProperty("fpzt")] public string StatusText = "";
        [Newtonsoft.Json.JsonProperty("glzt")] public string LinkStatusText = "";
        [Newtonsoft.Json.JsonProperty("gfsh")] public string BuyerTaxId = "";
        [Newtonsoft.Json.JsonProperty("gfdzdh")] public string BuyerAddressPhone = "";
        [Newtonsoft.Json.JsonProperty("xfyhzh")] public string SellerBankAccount = "";
        [Newtonsoft.Json.JsonProperty("jym")] public string CheckCode = "";
        [Newtonsoft.Json.JsonProperty("kpr")] public string IssuerName = "";
        [Newtonsoft.Json.JsonProperty("xfsh")] public string SellerTaxId = "";
        [Newtonsoft.Json.JsonProperty("gfmc")] public string BuyerName = "";
        [Newtonsoft.Json.JsonProperty("xfdzdh")] public string SellerAddressPhone = "";
        [Newtonsoft.Json.JsonProperty("gfyhzh")] public string BuyerBankAccount = "";
        [Newtonsoft.Json.JsonProperty("jshj")] public string TotalAmountWithTax = "";
        [Newtonsoft.Json.JsonProperty("xfmc")] public string SellerName = "";
        [Newtonsoft.Json.JsonProperty("se")] public string TaxAmount = "";
        [Newtonsoft.Json.JsonProperty("je")] public string Amount = "";
        [Newtonsoft.Json.JsonProperty("kprq")] public string IssueDate = "";
        [Newtonsoft.Json.JsonProperty("fpzt_dm")] public string StatusCode = "";
        [Newtonsoft.Json.JsonProperty("glzt_dm")] public string LinkStatusCode = "";
        [Newtonsoft.Json.JsonProperty("sbbh")] public string DeviceNumber = "";
        [Newtonsoft.Json.JsonProperty("jqbh")] public string MachineNumber = "";
        /// <summary>
        /// 1：有 0：无
        /// </summary>
        public string ExtraInfoMarker = "";
        public string jxxbs = "";
    }

    /// <summary>
    /// 发票项目信息查询-发票项目清单
    /// </summary>
    public class InvoiceGoodsLine
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        public string InvoiceCode;
        /// <summary>
        /// 发票号码
        /// </summary>
        public string InvoiceNumber;
        /// <summary>
        /// 货物或应税劳务、服务名称
        /// </summary>
        public string GoodsName;
        /// <summary>
        /// 规格型号
        /// </summary>
        public string Specification;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit;
        /// <summary>
        /// 数量
        /// </summary>
        public string Quantity;
        /// <summary>
        /// 单价
        /// </summary>
        public string UnitPrice;
        /// <summary>
        /// 金额
        /// </summary>
        public string Amount;
        /// <summary>
        /// 税率
        /// </summary>
        public string TaxRate;
        /// <summary>
        /// 税额
        /// </summary>
        public string TaxAmount;
        /// <summary>
        /// 明细序号
        /// </summary>
        public string LineNumber;
        /// <summary>
        /// 商品编码
        /// </summary>
        public string GoodsCode;

        /// <summary>
        /// The invoice code and number come from the caller, not from the row; the row is parsed
        /// only for the line's own fields.
        /// </summary>
        public InvoiceGoodsLine(string[] aaData,string fpdm_,string fphm_)
        {
            InvoiceCode = fpdm_;
            InvoiceNumber = fphm_;
            ParseData(aaData);
        }

        /// <summary>
        /// Which fields are filled depends only on the row length. Fields not covered by that
        /// length stay null.
        /// </summary>
        public void ParseData(string[] aaData)
        {
            // A 6-entry row has no specification or unit, and puts unit price before quantity, the
            // reverse of the longer layout. Mapping it by the 8-entry order would swap the two.
            if (aaData.Length == 6)
            {
                 LineNumber= aaData[0];
                 GoodsName = aaData[1];
                 GoodsCode= aaData[2];
                 UnitPrice = aaData[3];
                 Quantity = aaData[4];
                 Amount = aaData[5];
            }
            // With 8 or more entries, the full order is used, and any ninth entry is ignored. A
            // length of 7, or below 6, matches neither branch and leaves every line field null.
            if (aaData.Length >= 8)
            {
                LineNumber = aaData[0];
                GoodsName = aaData[1];
                GoodsCode = aaData[2];
                Specification = aaData[3];
                Unit = aaData[4];
                Quantity = aaData[5];
                UnitPrice = aaData[6];
                Amount = aaData[7];
            }
            // Tax rate and tax amount are read only from 10 entries up. An 8-entry row such as
            // number, name, code, spec, unit, quantity, price and amount therefore leaves both
            // taxes null.
            if (aaData.Length >= 10)
            {
                TaxRate = aaData[8];
                TaxAmount = aaData[9];
            }
        }
    }

    /// <summary>
    /// All fields default to an empty string, as in VatInvoiceRecord, so unset values read as empty
    /// rather than null.
    /// </summary>
    public class VehicleInvoiceRecord
    {
        public string InvoiceCode = "";
        public string InvoiceNumber = "";
        public string PlaceOfOrigin = "";
        public string CarFeeAmount = "";
        public string ChassisNumber = "";
        public string VehicleType = "";
        public string ProductModel = "";
        public string Phone = "";
        public string Address = "";
        public string EngineNumber = "";
        public string StatusText = "";
        public string BuyerTaxNumber = "";
        public string PurchasingUnit = "";
        public string LinkStatusText = "";
        public string CertificateNumber = "";
        public string CustomsCertNumber = "";
        public string BankAccount = "";
        public string IssueDate = "";
        public string TaxpayerId = "";
        public string MobilePhone = "";
        public string TaxRate = "";
        public string TaxOfficeCode = "";
        public string TaxOfficeName = "";
        public string SeatCount = "";
        public string SellerUnitName = "";
        public string AccountNumber = "";
        public string OrgCode = "";
        public string VatAmount = "";
        public string StatusCode = "";
        public string LinkStatusCode = "";
        public string ExtraInfoMarker = "";
               
    }

    /// <summary>
    /// Fields default to an empty string, including escsc and escscsh, which are kept under these
    /// names.
    /// </summary>
    public class SecondHandVehicleInvoiceRecord
    {
        public string InvoiceCode = "";
        public string InvoiceNumber = "";
        public string TransactionPrice = "";
        public string VehicleType = "";
        public string VehicleIdNumber = "";
        public string ProductModel = "";
        public string PlateNumber = "";
        public string RegistrationNumber = "";
        public string escsc = "";
        public string MarketAddress = "";
        public string escscsh = "";
        public string MarketBankAccount = "";
        public string MarketPhone = "";
        public string StatusText = "";
        public string BuyerPhone = "";
        public string BuyerAddress = "";
        public string BuyerName = "";
        public string BuyerTaxId = "";
        public string LinkStatusText = "";
        public string IssuerName = "";
        public string IssueDate = "";
        public string SellerPhone = "";
        public string SellerAddress = "";
        public string SellerName = "";
        public string SellerTaxId = "";
        public string TransferorName = "";
        public string StatusCode = "";
        public string LinkStatusCode = "";
        public string ExtraInfoMarker = "";
    }

    /// <summary>
    /// Holds one page of a query reply: paging counters plus the undecoded rows in aaData. The rows
    /// become typed objects only through fpxxList.
    /// </summary>
    public class gxqueryKey3<T>
    {
        /// <summary>
        /// 发票查询第几页
        /// </summary>
        public int sEcho;
        /// <summary>
        /// 总共多少条
        /// </summary>
        public int iTotalRecords;
        /// <summary>
        /// 页面显示条数
        /// </summary>
        public int iTotalDisplayRecords;
        /// <summary>
        /// 发票信息
        /// </summary>
        public List<string[]> aaData;

        /// <summary>
        /// Each read builds a new list and parses every row again. Callers that use the result more
        /// than once should keep it rather than reading the property repeatedly. A null aaData
        /// throws on the foreach, and an empty one yields an empty list.
        /// </summary>
        public List<T> fpxxList
        {
            get
            {
                List<T> result = new List<T>();
                foreach (var item in this.aaData)
                {
                    // The row is wrapped in a one-element object array. Because a string[] also
                    // converts to object[], passing it directly would be read as one argument per
                    // string. Activator looks for a public constructor taking one string[]. If T
                    // lacks one, it throws; any exception from ParseData in that constructor
                    // surfaces as well, so one bad row stops the whole list.
                    T fpxx = (T)Activator.CreateInstance(typeof(T), new object[] { item });
                    result.Add(fpxx);
                }
                return result;
            }
        }
    }

    public class gxqueryResponse<T> : ResponseBase
    {
        [Newtonsoft.Json.JsonProperty("key3")]
        public gxqueryKey3<T> Page;
        public int StatusFlag;
    }

    /// <summary>
    /// This reply does not derive from ResponseBase, so it declares its own ResultCode and Message
    /// beside the typed page.
    /// </summary>
    public class wdqcxResponse
    {
        public string ResultCode;
        public gxqueryKey3<fpwdqcxFpxx> Page;
        public string Message;
        public int StatusFlag;
    }

    public class dkgxcommitResponse : ResponseBase
    {
        public int StatusFlag;
    }
    public class dkgxcinnitResponse
    { 
        public string SessionId;

        public string Token;

        public string Nonce;

        public int DeliveryMode;
    }

    /// <summary>
    /// Unlike VatInvoiceRecord, these fields have no initializers, so any value not assigned stays
    /// null.
    /// </summary>
    public class InvoiceInfo
    { 
       /// <summary>
       /// 发票代码
       /// </summary>
       public string InvoiceCode;
       /// <summary>
       /// 发票号码
       /// </summary>
       public string InvoiceNumber;
       /// <summary>
       /// 开票日期
       /// </summary>
       public string IssueDate;
       /// <summary>
       /// 发票状态
       /// </summary>
       public string StatusText;
       /// <summary>
       /// 销方税号
       /// </summary>
       public string SellerTaxId;
       /// <summary>
       /// 销方名称
       /// </summary>
       public string SellerName;
       /// <summary>
       /// 购方税号
       /// </summary>
       public string BuyerTaxId;
       /// <summary>
       /// 购方名称
       /// </summary>
       public string BuyerName;
       /// <summary>
       /// 设备编号
       /// </summary>
       public string DeviceNumber;
       /// <summary>
       /// 机器编号
       /// </summary>
       public string MachineNumber;
       /// <summary>
       /// 收款人
       /// </summary>
       public string PayeeName;
       /// <summary>
       /// 校验码
       /// </summary>
       public string CheckCode;
       /// <summary>
       /// 勾选状态
       /// </summary>
       public string LinkStatusText;
    }
}
