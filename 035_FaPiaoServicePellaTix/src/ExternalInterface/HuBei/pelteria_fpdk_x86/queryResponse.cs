/*
 * Turns rows of invoice query tables, each delivered as a string array, into typed invoice
 * records. gxqueryKey3<T> holds the rows and builds one T per row through T's string[]
 * constructor. That constructor calls the virtual ParseData, so only the most-derived override
 * parses the row, and each override checks its own exact column count. Several overrides
 * cross-check status codes that appear in more than one column and throw on a mismatch, and
 * bdkgxqueryFpxx also fills gaps from the arguments embedded in a detail-link cell. Chinese status
 * and type labels become codes, and unknown labels pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.ExternalInterface.HuBei.pelteria_fpdk_x86
{
    // 基础查询返回结果
    public class fpxxBase {
    }
    // 发票查询返回结果
    public class fpcxFpxx
    {
        public string fpdm;
        public string fphm;
        public string kprq;
        public string xfmc;
        public string je;
        public string se;
        /// <summary>
        /// Raw status label from the row; fpztDm holds the code mapped from it.
        /// </summary>
        string fpzt;
        /// <summary>
        /// 0正常
        /// 1失控
        /// 2作废
        /// 3红冲
        /// 4异常
        /// 5认证有异常
        /// 7部分冲红
        /// 8全额冲红
        /// </summary>
        public string fpztDm;

        /// <summary>
        /// Yields "1" only for the special status value "hzdqr", which fpzt_dm then blanks, so the
        /// two properties never both carry that value.
        /// </summary>
        protected string hzsd_zt
        {
            get
            {
                return fpztDm == "hzdqr" ? "1" : "";
            }
        }
        protected string fpzt_dm
        {
            get
            {
                return fpztDm == "hzdqr" ? "" : fpztDm;
            }
        }
        /// <summary>
        /// Raw type label from the row; fplx_dm holds the code mapped from it.
        /// </summary>
        string fplx;
        /// <summary>
        /// fplx_dm 发票类型代码【01：增值税专用发票】【03：机动车销售统一发票】【04：增值税普通发票】【08：增值税专用发票（电子）】
        ///【10:增值税普通发票（电子）】【11：增值税普通发票（卷式）】【14：道路通行费电子普通发票】【15：二手车销售统一发票】【31:电子发票（增值税专用发票）】【32: 电子发票（普通发票）】83  铁路电子客票
        /// </summary>
        public string fplx_dm;

        /// <summary>
        /// 版面号码 0 一版发票 1 全电发票
        /// </summary>
        public string fpbb_dm;

        /// <summary>
        /// ParseData is virtual, so a subclass override runs here before the subclass constructor
        /// body, and the base nine-column parsing does not run for subclasses.
        /// </summary>
        public fpcxFpxx(string[] aaData)
        {
            ParseData(aaData);
        }

        public virtual void ParseData(string[] aaData)
        {
            // Columns: 0 fpdm, 1 fphm, 2 kprq, 3 xfmc, 4 je, 5 se, 6 status label, 7 type label.
            // Column 8 is counted but not read.
            if (aaData.Length != 9)
            {
                throw new Exception("发票查询返回数组长度不正确");
            }
            fpdm = aaData[0];
            fphm = aaData[1];
            // fpbb_dm becomes "1" when the code column holds the literal label 全电发票 instead of a
            // code, and "0" otherwise.
            fpbb_dm = fpdm == "全电发票" ? "1" : "0";
            kprq = aaData[2];
            xfmc = aaData[3];
            je = aaData[4];
            se = aaData[5];
            fpzt = aaData[6];
            fplx = aaData[7];
            // Example: "作废" gives "2"; an unlisted label such as "X" is stored unchanged as fpztDm
            // "X".
            switch (fpzt)
            {
                case "正常": fpztDm = "0"; break;
                case "失控": fpztDm = "1"; break;
                case "作废": fpztDm = "2"; break;
                case "红冲": fpztDm = "3"; break;
                case "异常": fpztDm = "4"; break;
                case "部分冲红": fpztDm = "7"; break;
                case "全额冲红": fpztDm = "8"; break;
                default: fpztDm = fpzt; break;
            }
            // Labels map to the codes listed on fplx_dm; unknown labels are kept as they are.
            switch (this.fplx)
            {
                case "增值税专用发票": fplx_dm = "01"; break;
                case "机动车销售统一发票": fplx_dm = "03"; break;
                case "增值税普通发票": fplx_dm = "04"; break;
                case "增值税专用发票（电子）": fplx_dm = "08"; break;
                case "增值税普通发票（电子）": fplx_dm = "10"; break;
                case "增值税普通发票（卷式）": fplx_dm = "11"; break;
                case "道路通行费电子普通发票": fplx_dm = "14"; break;
                case "二手车销售统一发票": fplx_dm = "15"; break;
                case "电子发票（增值税专用发票）": fplx_dm = "31"; break;
                case "电子发票（普通发票）": fplx_dm = "32"; break;
                case "电子发票（铁路电子客票）": fplx_dm = "83"; break;
                default: fplx_dm = fplx; break;
            }
        }
    }

    // 未到期发票查询返回结果
    public class fpwdqcxFpxx : fpcxFpxx
    {
        public string GlztValue;
        public string xfsbh;
        public fpwdqcxFpxx(string[] aaData)
            : base(aaData)
        {
        }
        /// <summary>
        /// Needs 12 columns. Here the type and status columns already hold codes, so no label
        /// mapping is done.
        /// </summary>
        public override void ParseData(string[] aaData)
        {
            if (aaData.Length != 12)
            {
                throw new Exception("未到期发票查询返回数组长度不正确");
            }
            fpdm = aaData[1];
            fphm = aaData[2];
            fpbb_dm = fpdm == "全电发票" ? "1" : "0";
            kprq = aaData[3];
            xfmc = aaData[4];
            je = aaData[5];
            se = aaData[6];
            fplx_dm = aaData[7];
            fpztDm = aaData[8];
            GlztValue = aaData[9];
            xfsbh = aaData[10];
        }
    }

    public class bdkgxqueryFpxx : fpwdqcxFpxx
    {
        /// <summary>
        /// 勾选状态代码 0未勾选，1已勾选
        /// </summary>
        public string gxzt_dm;
        /// <summary>
        /// Second part of column 0 ("gxzt=kgxBz"), stored as it stands.
        /// </summary>
        public string kgxBz;
        /// <summary>
        /// 不抵扣原因代码 - 无原因，1不抵扣（用于非应税项目），2不抵扣（用于免税项目），3不抵扣（用于集体福利或者个人消费），4不抵扣（遭受非正常损失），5不抵扣（其他）
        /// </summary>
        public string bdkyy_dm;
        /// <summary>
        /// 勾选方式代码 0扫描认证、1系统推送、2历史税控扫描认证、3异常凭证转入、4异常凭证转出
        /// </summary>
        public string xxly_dm;
        public string gxsj;
        /// <summary>
        /// Holds the tax amount column for this row kind; each override fills it from its own
        /// column.
        /// </summary>
        public string se_yxdk;
        public string hxyt_dm;
        /// <summary>
        /// Taken from the font colour attribute inside the detail-link cell.
        /// </summary>
        public string color;
        public bdkgxqueryFpxx(string[] aaData)
            : base(aaData)
        {
        }

        /// <summary>
        /// The cell holds a link whose onclick calls cxFpmx with quoted arguments. The text between
        /// the call opening and the closing href/font markers is split on "','" into the arguments.
        /// Only fields still blank are filled, and for xfsbh and xfmc also those holding "-".
        /// </summary>
        protected void ParseCxFpmx(string cxFpmx)
        {
            string[] fpxxArr = Regex.Split(cxFpmx.Substring("<a onclick=cxFpmx('", "'); href='javascript:void(0);'><font color="),"','");
            // The split must yield exactly 8 parts; otherwise only the colour is extracted. Part 6
            // is not read.
            if (fpxxArr.Length == 8)
            {
                if (string.IsNullOrWhiteSpace(fpdm))
                    fpdm = fpxxArr[0];
                if (string.IsNullOrWhiteSpace(fphm))
                    fphm = fpxxArr[1];
                if (string.IsNullOrWhiteSpace(kprq))
                    kprq = fpxxArr[2];
                if (string.IsNullOrWhiteSpace(fplx_dm))
                    fplx_dm = fpxxArr[3];
                if (string.IsNullOrWhiteSpace(xfsbh) || xfsbh == "-")
                    xfsbh = fpxxArr[4];
                if (string.IsNullOrWhiteSpace(xfmc) || xfmc == "-")
                    xfmc = fpxxArr[5];
                // Unlike the other fields, fpbb_dm is always overwritten by part 7 when the link
                // parses.
                this.fpbb_dm = fpxxArr[7];
            }
            this.color = cxFpmx.Substring("'); href='javascript:void(0);'><font color=", ">查看明细信息</a>");
        }

        /// <summary>
        /// Needs 15 columns. Columns 0, 11 and 12 must agree on the selection status, or parsing
        /// throws.
        /// </summary>
        public override void ParseData(string[] aaData)
        {
            if (aaData.Length != 15)
            {
                throw new Exception("发票不抵扣勾选查询返回数组长度不正确");
            }
            // Column 0 looks like "1=abc": gxzt_dm "1", kgxBz "abc". Extra '=' parts are ignored,
            // and fewer than two parts throws.
            string kgx = aaData[0];
            string[] dk;
            dk = kgx.Split(new char[] { '=' });
            if (dk.Length < 2)
            {
                throw new Exception("发票不抵扣勾选查询返回结果kgxBz长度不正确");
            }
            this.gxzt_dm = dk[0];
            this.kgxBz = dk[1];
            this.fpdm = aaData[1];
            this.fphm = aaData[2];
            this.kprq = aaData[3];
            this.xfmc = aaData[4];
            this.je = aaData[5];
            this.se_yxdk = aaData[6]; //BDKSE
            this.bdkyy_dm = aaData[7];
            this.fpztDm = aaData[8];
            this.fplx_dm = aaData[9];
            this.xxly_dm = aaData[10];
            if (this.gxzt_dm != aaData[11])
            {
                throw new Exception("勾选状态解析错误11，请联系管理员!");
            }
            // Column 12 looks like "1=<time>"; its first part must equal gxzt_dm, and the second
            // part becomes gxsj.
            dk = aaData[12].Split(new char[] { '=' });
            if (dk.Length < 2)
            {
                throw new Exception("勾选时间解析错误，请联系管理员!");
            }
            if (this.gxzt_dm != dk[0])
            {
                throw new Exception("勾选状态解析错误12，请联系管理员!");
            }
            this.gxsj = dk[1];
            this.GlztValue = aaData[13];
            this.ParseCxFpmx(aaData[14]);
        }
    }

    public class dkgxqueryFpxx : bdkgxqueryFpxx
    {
       

        /// <summary>
        /// Column 15 value, with the literal text "null" turned into a real null.
        /// </summary>
        string dkse = null;
         public dkgxqueryFpxx(string[] aaData)
            : base(aaData)
        {
        }
         /// <summary>
         /// Needs 17 columns, laid out differently from the parent's 15. Column 7 is "gxzt=amount"
         /// and must repeat the status from column 0.
         /// </summary>
         public override void ParseData(string[] aaData)
        {
            if (aaData.Length != 17)
            {
                throw new Exception("发票勾选查询返回数组长度不正确");
            }
            string kgx = aaData[0];
            string[] dk;
            dk = kgx.Split(new char[] { '=' });
            if (dk.Length < 2)
            {
                throw new Exception("发票勾选查询返回结果kgxBz长度不正确");
            }
            this.gxzt_dm = dk[0];
            this.kgxBz = dk[1];
            this.fpdm = aaData[1];
            this.fphm = aaData[2];
            this.kprq = aaData[3];
            this.xfmc = aaData[4];
            this.je = aaData[5];
            this.se = aaData[6];
            
            dk = aaData[7].Split(new char[] { '=' });

            if (dk.Length < 2)
            {
                throw new Exception("发票抵扣勾选查询返回结果YXSE长度不正确");
            }
            if (this.gxzt_dm != dk[0])
            {
                throw new Exception("勾选状态解析错误7，请联系管理员!");
            }
            this.se_yxdk = dk[1];

            this.fpztDm = aaData[8];
            this.fplx_dm = aaData[9];
            this.xxly_dm = aaData[10];
            this.hxyt_dm = aaData[11];
            this.gxsj = aaData[12];
            this.GlztValue = aaData[13];
            this.ParseCxFpmx(aaData[14]);
            // Column 16 goes to encryptJym, which nothing shown here reads.
            this.dkse = aaData[15] == "null" ? null : aaData[15];
            this.encryptJym = aaData[16];
        }
        private string encryptJym;
 }

    public class tsgxqueryFpxx : bdkgxqueryFpxx
    {
        /// <summary>
        /// 原勾选状态代码 0未勾选，1已勾选
        /// </summary>
        public string ygxzt_dm;
        public string ygxsj;
        public tsgxqueryFpxx(string[] aaData)
            : base(aaData)
        {
        }
        /// <summary>
        /// Needs 16 columns. Column 0 holds "gxzt=ygxzt=kgxBz", and column 10 must repeat the ygxzt
        /// part.
        /// </summary>
        public override void ParseData(string[] aaData)
        {
            if (aaData.Length != 16)
            {
                throw new Exception("数组长度不正确");
            }
            string[] kgx_array = aaData[0].Split(new char[] { '=' });
            if (kgx_array.Length < 3)
            {
                throw new Exception("kgxBz长度不正确");
            }
            this.gxzt_dm = kgx_array[0];
            this.ygxzt_dm = kgx_array[1];
            this.kgxBz = kgx_array[2];
            this.fpdm = aaData[1];
            this.fphm = aaData[2];
            this.kprq = aaData[3];
            this.xfmc = aaData[4];
            this.je = aaData[5];
            this.se_yxdk = aaData[6];
            this.fpztDm = aaData[7];
            this.fplx_dm = aaData[8];
            this.xxly_dm = aaData[9];
            if (ygxzt_dm != aaData[10])
            {
                throw new Exception("ygxzt_dm不正确");
            }
            this.ygxsj = aaData[11];
            // gxzt_dm from column 0 is replaced by column 12 without a comparison, so column 12
            // decides the final status.
            this.gxzt_dm = aaData[12];
            this.gxsj = aaData[13];
            this.GlztValue = aaData[14];
            ParseCxFpmx(aaData[15]);
        }
    }

    public class dkmxFpxx : bdkgxqueryFpxx
    {
        public dkmxFpxx(string[] aaData)
            : base(aaData)
        {
        }
         /// <summary>
         /// Raw labels from columns 10 to 13, kept so the switches below can map them to codes.
         /// </summary>
         string hxyt;
        string fpzt;
        string glzt;
        string xxly;
        /// <summary>
        /// Needs 15 columns. Unlike the parent, column 0 is not read, and statuses arrive as labels
        /// that are mapped here.
        /// </summary>
        public override void ParseData(string[] aaData)
        {
            if (aaData.Length != 15)
            {
                throw new Exception("发票勾选查询返回数组长度不正确");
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
            this.hxyt = aaData[10];
            // "抵扣" gives hxyt_dm "1". Any other label gives "6" and then looks up a bdkyy_dm
            // reason. For example, "不抵扣（其他）" gives "5", and an unknown label leaves bdkyy_dm
            // unset.
            switch (hxyt)
            {
                case "抵扣":
                    this.hxyt_dm = "1";
                    break;
                default:
                    this.hxyt_dm = "6";
                    switch (hxyt)
                    {
                        case "不抵扣（用于非应税项目）":
                            this.bdkyy_dm = "1"; break;
                        case "不抵扣（用于免税项目）":
                            this.bdkyy_dm = "2"; break;
                        case "不抵扣（用于集体福利或者个人消费）":
                            this.bdkyy_dm = "3"; break;
                        case "不抵扣（遭受非正常损失）":
                            this.bdkyy_dm = "4"; break;
                        case "不抵扣（其他）":
                            this.bdkyy_dm = "5"; break;
                        default:
                            break;
                    }
                    break;
            }
            this.fpzt = aaData[11];
            // These labels carry the 已 prefix, unlike the labels in fpcxFpxx.ParseData, and add
            // "认证异常" mapped to "5".
            switch (this.fpzt)
            {
                case "正常": fpztDm = "0"; break;
                case "已失控": fpztDm = "1"; break;
                case "已作废": fpztDm = "2"; break;
                case "已红冲": fpztDm = "3"; break;
                case "异常": fpztDm = "4"; break;
                case "认证异常": fpztDm = "5"; break;
                case "已部分冲红": fpztDm = "7"; break;
                case "已全额冲红": fpztDm = "8"; break;
                default: fpztDm = fpzt; break;
            }
            this.glzt = aaData[12];
            // Maps 非正常 to "1" and 正常 to "0"; other labels are kept as they are.
            switch (glzt)
            {
                case "非正常": GlztValue = "1"; break;
                case "正常": GlztValue = "0"; break;
                case "疑点发票": GlztValue = "2"; break;
                default: GlztValue = glzt; break;
            }
            this.xxly = aaData[13];
            // Mapped to the 0 to 4 codes listed on xxly_dm.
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
    /// Paging envelope: the sEcho and record-count fields sit next to aaData, whose rows become T
    /// instances.
    /// </summary>
    public class gxqueryKey3<T>
    {
        public int sEcho;
        public int iTotalRecords;
        public int iTotalDisplayRecords;
        public List<string[]> aaData;
        /// <summary>
        /// Builds a new list on every read. T must have a public constructor taking a single
        /// string[]. A row with the wrong shape makes that constructor throw, wrapped by Activator
        /// in a TargetInvocationException, and the whole list is lost.
        /// </summary>
        public List<T> fpxxList
        {
            get
            {
                List<T> result = new List<T>();
                foreach (string[] fpxx in aaData)
                {
                    var cx_fpmc = (T)Activator.CreateInstance(typeof(T), new object[] { fpxx });
                    result.Add(cx_fpmc);
                }
                return result;
            }
        }
    }
    /// <summary>
    /// key3 holds the paging object, so this key mapping differs from qrgycxResponse, where key3 is
    /// a string.
    /// </summary>
    public class gxqueryResponse<T> : ResponseBase
    {
        [JsonProperty("key3")]
        public gxqueryKey3<T> Page; // 查询结果数据
        [JsonProperty("key4")]
        public int RecordCount;
    }

    /// <summary>
    /// Does not derive from ResponseBase; here key2 is the page and key3 the message, so isSuccess
    /// and errMsg are not available.
    /// </summary>
    public class wdqcxResponse
    {
        [JsonProperty("key1")]
        public string StatusCode;
        [JsonProperty("key2")]
        public gxqueryKey3<fpwdqcxFpxx> Page;
        [JsonProperty("key3")]
        public string Message;
        [JsonProperty("key4")]
        public int RecordCount;
    }

    public class dkgxcommitResponse : ResponseBase
    {
        [JsonProperty("key4")]
        public int RecordCount;
    }

    /// <summary>
    /// Uses key0 to key2 for code, status and message.
    /// </summary>
    public class dkgxcinnitResponse
    {
        [JsonProperty("key0")]
        public string Code;
        [JsonProperty("key1")]
        public string Status;
        [JsonProperty("key2")]
        public string Message;
        /// <summary>
        /// Has no JsonProperty, so Newtonsoft.Json binds it by its own name "fpfs".
        /// </summary>
        public int fpfs;//内含发票总数量,根据此数量来推断发票集集合中的集合数目
    }

    /// <summary>
    /// Plain holder of invoice header fields, populated by whatever builds it.
    /// </summary>
    public class jspFpxx
    {
        public string fpdm; // 发票代码
        public string fphm;// 发票号码
        public string kprq;// 开票日期
        public string fpzt;// 发票状态
        public string xfsh;// 销方识别号，
        public string xfmc;// 销方名称
        public string gfsh;// 购方识别，
        public string gfmc;// 购方名称
        public string sbbh;// 税控设备编码
        public string jqbh;// 机器编码
        public string skr;// 收款人
        public string jym;// 校验码
        public string glzt;// 管理状态（异常状态）

    }
}
