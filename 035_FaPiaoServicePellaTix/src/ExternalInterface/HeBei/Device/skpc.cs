/*
 * Wraps the native OperateDisk entry point of skpc.dll and defines the XML shapes passed through
 * it. A request is built as business<bodyInput<T1>> around one of the input classes. It is turned
 * into a string by XmlHelper.Serialize with the name GBK and passed to the native call under a
 * process-wide lock. The returned text is read back by XmlHelper.Deserialize as
 * business<bodyOutput<T2>> around the matching output class. Each numbered region pairs one input
 * class with one output class, and every reply class derives from output. All values, including
 * counts, dates and amounts, are strings, so any parsing is left to the caller.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Web;
using System.Xml.Serialization;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device
{
    /// <summary>
    /// Every member is static or a nested type, so instances of skpc would hold no state; the
    /// nested classes only describe XML shapes for the serializer.
    /// </summary>
    public class skpc
    {
        #region Common
        /// <summary>
        /// Shared by every call through this class in the process, so only one call into skpc.dll
        /// runs at a time; each call owns its own StringBuilder, so only the native call itself is
        /// serialized.
        /// </summary>
        static readonly object _lock = new object();
        /// <summary>
        /// Private native entry point with ANSI string marshalling; it shares its name with the
        /// public wrapper below, and overload resolution picks it only when a StringBuilder is
        /// passed as the second argument.
        /// </summary>
        [DllImport("skpc.dll", EntryPoint = "OperateDisk", CharSet = CharSet.Ansi)]
        private static extern int OperateDisk(string xml, System.Text.StringBuilder outXml);
        /// <summary>
        /// 调用税控盘接口
        /// </summary>
        /// <param name="xml">发送的Xml字符串</param>
        /// <returns>返回的Xml字符串</returns>
        public static int OperateDisk(string xml, out string outXml)
        {
            // The native side writes its reply into this buffer, so the capacity set here, 1024 *
            // 1024 = 1,048,576 characters, is the room made available to it; the builder is
            // created per call, so concurrent callers never share one.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024 * 1024);
            int ret;
            lock (_lock)
            {
                // Resolves to the private extern because sb is a StringBuilder; the lock is
                // released right after, before the text is copied out.
                ret = OperateDisk(xml, sb);
            }
            // outXml is set whatever ret is, so a nonzero return still hands back whatever text
            // the native side left in the buffer.
            outXml = sb.ToString();
            return ret;
        }

        /// <summary>
        /// Typed form of the call: T1 is the input class placed inside bodyInput and T2 the reply
        /// class expected inside bodyOutput, for example inputSZSMCX with outputSZSMCX.
        /// </summary>
        public static int OperateDisk<T1, T2>(business<bodyInput<T1>> inModel, out business<bodyOutput<T2>> outModel)
        {
            string outXmlString;
            string inXmlString = XmlHelper.Serialize(inModel, "GBK");
            // Goes through the string overload above, so it shares the same lock and buffer size.
            int ret = OperateDisk(inXmlString, out outXmlString);
            // The reply is deserialized whatever ret is, so a caller needs both ret and the
            // returncode inside outModel to judge the outcome.
            outModel = XmlHelper.Deserialize<business<bodyOutput<T2>>>(outXmlString);
            return ret;
        }

        /// <summary>
        /// XmlRootAttribute fixes the root element name to business for every T, instead of a name
        /// derived from the generic type. A request therefore reads as a business element with
        /// comment and id attributes, holding a body element with a yylxdm attribute, which in turn
        /// holds input or output.
        /// </summary>
        [XmlRootAttribute("business")]
        public class business<T>
        {
            [XmlAttributeAttribute("comment")]
            public string comment { get; set; }
            [XmlAttributeAttribute("id")]
            public string id { get; set; }
            [XmlElement("body")]
            public T body { get; set; }
        }
        /// <summary>
        /// Common base of bodyInput and bodyOutput, so both forms carry yylxdm as an attribute of
        /// the body element.
        /// </summary>
        public class body
        {
            [XmlAttributeAttribute("yylxdm")]
            public string yylxdm { get; set; }
        }
        /// <summary>
        /// Places the request model in an input element under body; T decides which child elements
        /// are written.
        /// </summary>
        public class bodyInput<T> : body
        {
            [XmlElement("input")]
            public T input { get; set; }
        }
        /// <summary>
        /// Reads the reply model from an output element under body; if T does not match the reply,
        /// elements it does not map are skipped and its fields stay null.
        /// </summary>
        public class bodyOutput<T> : body
        {
            [XmlElement("output")]
            public T output { get; set; }
        }
        #endregion

        #region 1.税控盘信息查询

        /// <summary>
        /// Request for region 1 holds only skpkl; when it is null the serializer leaves the element
        /// out of the request.
        /// </summary>
        public class inputSKPXXCX
        {
            [XmlElement("skpkl")]
            public string skpkl { get; set; }
        }
        /// <summary>
        /// Base of every reply class in this file, so returncode and returnmsg are read for every
        /// operation whatever else the reply holds.
        /// </summary>
        public class output
        {
            [XmlElement("returncode")]
            public string returncode { get; set; }
            [XmlElement("returnmsg")]
            public string returnmsg { get; set; }
        }

        /// <summary>
        /// Region 1 reply; its members are properties, while later regions use public fields, and
        /// the serializer maps both alike.
        /// </summary>
        public class outputSKPXXCX : output
        {
            [XmlElement("skpbh")]
            public string skpbh { get; set; }
            [XmlElement("nsrsbh")]
            public string nsrsbh { get; set; }
            [XmlElement("nsrmc")]
            public string nsrmc { get; set; }
            [XmlElement("swjgdm")]
            public string swjgdm { get; set; }
            [XmlElement("swjgmc")]
            public string swjgmc { get; set; }
            [XmlElement("fplxdm")]
            public string fplxdm { get; set; }
            [XmlElement("dqsz")]
            public string dqsz { get; set; }
            [XmlElement("qysj")]
            public string qysj { get; set; }
            [XmlElement("bbh")]
            public string bbh { get; set; }
            [XmlElement("kpjh")]
            public string kpjh { get; set; }
            [XmlElement("qylx")]
            public string qylx { get; set; }
            [XmlElement("blxx")]
            public string blxx { get; set; }
            [XmlElement("qtkzxx")]
            public string qtkzxx { get; set; }
        }
        #endregion

        #region 2.税种税目查询

        /// <summary>
        /// Request shape shared by regions 2 to 6: inputJKSJCX, inputGPXXCX, inputTJXXCX and
        /// inputFPCX all derive from it, so each sends nsrsbh, skpbh, skpkl and fplxdm, written
        /// before any elements a derived class adds.
        /// </summary>
        public class inputSZSMCX
        {
            /// <summary>
            /// 税号
            /// </summary>
            [XmlElement("nsrsbh")]
            public string nsrsbh;
            /// <summary>
            /// 税控盘编号
            /// </summary>
            [XmlElement("skpbh")]
            public string skpbh;
            /// <summary>
            /// 税控盘口令
            /// </summary>
            [XmlElement("skpkl")]
            public string skpkl;
            /// <summary>
            ///  发票类型代码
            /// </summary>
            [XmlElement("fplxdm")]
            public string fplxdm;
        }

        /// <summary>
        /// count is read as an attribute exactly as sent and is never checked against the list.
        /// Because the list field carries XmlElement, each group element sits directly inside
        /// szsmxx with no extra wrapper element.
        /// </summary>
        public class szsmxx
        {
            /// <summary>
            /// 税种税目信息条数
            /// </summary>
            [XmlAttribute("count")]
            public string count;

            /// <summary>
            /// 税种税目信息数据
            /// </summary>
            [XmlElement("group")]
            public List<group> group;
        }

        /// <summary>
        /// One entry per group element; xh comes from an attribute on that element, and every other
        /// value is a child element kept as a string.
        /// </summary>
        public class group
        {
            [XmlAttribute("xh")]
            public string xh;

            /// <summary>
            /// 税种税目索引号
            /// </summary>
            [XmlElement("szsmsyh")]
            public string szsmsyh;

            /// <summary>
            /// 税种税目代码
            /// </summary>
            [XmlElement("szsmdm")]
            public string szsmdm;

            /// <summary>
            /// 税率
            /// </summary>
            [XmlElement("sl")]
            public string sl;

            /// <summary>
            /// 含税标志
            /// </summary>
            [XmlElement("hsbz")]
            public string hsbz;

            /// <summary>
            /// 税种名称
            /// </summary>
            [XmlElement("szmc")]
            public string szmc;

            /// <summary>
            /// 税目名称
            /// </summary>
            [XmlElement("smmc")]
            public string smmc;
        }

        /// <summary>
        /// Region 2 reply: fplxdm and the nested szsmxx list, on top of the inherited returncode
        /// and returnmsg.
        /// </summary>
        public class outputSZSMCX: output
        {
            /// <summary>
            /// 发票类型代码
            /// </summary>
            [XmlElement("fplxdm")]
            public string fplxdm;

            /// <summary>
            /// 税种税目信息
            /// </summary>
            [XmlElement("szsmxx")]
            public szsmxx szsmxx;
        }
        #endregion

        #region 3.监控数据查询

        /// <summary>
        /// Adds nothing, so a region 3 request carries the same four elements as a region 2
        /// request; only what the caller sets on business and body tells them apart.
        /// </summary>
        public class inputJKSJCX: inputSZSMCX
        {
        }

        /// <summary>
        /// Region 3 reply; every limit, date and count below is a string, so comparing amounts or
        /// dates needs parsing first, and any element missing from the reply leaves its field null.
        /// </summary>
        public class outputJKSJCX : output
        {
            /// <summary>
            /// 发票类型代码
            /// </summary>
            [XmlElement("fplxdm")]
            public string fplxdm;

            /// <summary>
            /// 开票截止时间
            /// </summary>
            [XmlElement("kpjzsj")]
            public string kpjzsj;

            /// <summary>
            /// 报税起始日期
            /// </summary>
            [XmlElement("bsqsrq")]
            public string bsqsrq;

            /// <summary>
            /// 报税终止日期
            /// </summary>
            [XmlElement("bszzrq")]
            public string bszzrq;

            /// <summary>
            /// 单张开票限额
            /// </summary>
            [XmlElement("dzkpxe")]
            public string dzkpxe;

            /// <summary>
            /// 正数累计限额
            /// </summary>
            [XmlElement("zsljxe")]
            public string zsljxe;

            /// <summary>
            /// 负数累计限额
            /// </summary>
            [XmlElement("fsljxe")]
            public string fsljxe;

            [XmlElement("fsfpbz")]
            public string fsfpbz;

            [XmlElement("fsfpts")]
            public string fsfpts;

            /// <summary>
            /// 最新报税日期
            /// </summary>
            [XmlElement("zxbsrq")]
            public string zxbsrq;

            /// <summary>
            /// 剩余容量
            /// </summary>
            [XmlElement("syrl")]
            public string syrl;

            [XmlElement("scjzrq")]
            public string scjzrq;

            [XmlElement("xdgnbs")]
            public string xdgnbs;

            [XmlElement("lxkpsc")]
            public string lxkpsc;

            [XmlElement("lxkpzs")]
            public string lxkpzs;

            [XmlElement("lxzslj")]
            public string lxzslj;

            [XmlElement("lxfslj")]
            public string lxfslj;

            [XmlElement("lxkzxx")]
            public string lxkzxx;

            [XmlElement("bqyxkpzs")]
            public string bqyxkpzs;
        }

        #endregion

        #region 4.购票信息查询

        /// <summary>
        /// Adds nothing to inputSZSMCX, so a region 4 request sends the same four elements.
        /// </summary>
        public class inputGPXXCX: inputSZSMCX
        {
        }

        /// <summary>
        /// Holds the purchased ranges; each group_GPXXCX maps one group element directly under
        /// fpdxx, and count is taken as sent.
        /// </summary>
        public class fpdxx
        {
            /// <summary>
            /// 发票段信息条数
            /// </summary>
            [XmlAttribute("count")]
            public string count;

            /// <summary>
            /// 发票段信息数据
            /// </summary>
            [XmlElement("group")]
            public List<group_GPXXCX> group;
        }

        /// <summary>
        /// qshm and zzhm bound one range and are kept as strings, so any leading zeros in the
        /// numbers survive exactly as the device sent them.
        /// </summary>
        public class group_GPXXCX
        {
            [XmlAttribute("xh")]
            public string xh;

            /// <summary>
            /// 发票代码
            /// </summary>
            [XmlElement("fpdm")]
            public string fpdm;

            /// <summary>
            /// 发票起始号码
            /// </summary>
            [XmlElement("qshm")]
            public string qshm;

            /// <summary>
            /// 发票终止号码
            /// </summary>
            [XmlElement("zzhm")]
            public string zzhm;

            [XmlElement("fpfs")]
            public string fpfs;

            [XmlElement("syfs")]
            public string syfs;

            /// <summary>
            /// 发票段领购日期
            /// </summary>
            [XmlElement("lgrq")]
            public string lgrq;

            /// <summary>
            /// 发票段领购人
            /// </summary>
            [XmlElement("lgry")]
            public string lgry;
        }

        /// <summary>
        /// dqfpdm and dqfphm are read alongside the range list in fpdxx; nothing in this class
        /// relates them to those ranges.
        /// </summary>
        public class outputGPXXCX : output
        {
            /// <summary>
            /// 发票类型代码
            /// </summary>
            [XmlElement("fplxdm")]
            public string fplxdm;

            [XmlElement("fplgbw")]
            public string fplgbw;

            /// <summary>
            /// 当前发票代码
            /// </summary>
            [XmlElement("dqfpdm")]
            public string dqfpdm;

            /// <summary>
            /// 当前发票号码
            /// </summary>
            [XmlElement("dqfphm")]
            public string dqfphm;

            [XmlElement("zsyfs")]
            public string zsyfs;

            /// <summary>
            /// 发票段信息
            /// </summary>
            [XmlElement("fpdxx")]
            public fpdxx fpdxx;
        }

        #endregion

        #region 5.统计信息查询

        /// <summary>
        /// Adds qsrq and zzrq, written after the four inherited elements; their format is whatever
        /// the caller supplies, since nothing here checks it.
        /// </summary>
        public class inputTJXXCX : inputSZSMCX
        {
            /// <summary>
            /// 起始日期
            /// </summary>
            [XmlElement("qsrq")]
            public string qsrq;

            /// <summary>
            /// 终止日期
            /// </summary>
            [XmlElement("zzrq")]
            public string zzrq;
        }

        /// <summary>
        /// Container for statistics rows, one group_TJXXCX per group element; count is read as
        /// sent.
        /// </summary>
        public class tjxx
        {
            /// <summary>
            /// 统计信息条数
            /// </summary>
            [XmlAttribute("count")]
            public string count;

            /// <summary>
            /// 统计信息数据
            /// </summary>
            [XmlElement("group")]
            public List<group_TJXXCX> group;
        }

        /// <summary>
        /// One statistics row; every count and amount is a string, so summing across rows needs
        /// each value parsed first.
        /// </summary>
        public class group_TJXXCX
        {
            [XmlAttribute("xh")]
            public string xh;

            /// <summary>
            /// 起始日期
            /// </summary>
            [XmlElement("qsrq")]
            public string qsrq;

            /// <summary>
            /// 截止日期
            /// </summary>
            [XmlElement("jzrq")]
            public string jzrq;

            /// <summary>
            /// 期初库存份数
            /// </summary>
            [XmlElement("qckcfs")]
            public string qckcfs;

            /// <summary>
            /// 领购发票份数
            /// </summary>
            [XmlElement("lgfpfs")]
            public string lgfpfs;

            /// <summary>
            /// 退回发票份数
            /// </summary>
            [XmlElement("thfpfs")]
            public string thfpfs;

            /// <summary>
            /// 正数发票份数
            /// </summary>
            [XmlElement("zsfpfs")]
            public string zsfpfs;

            /// <summary>
            /// 作废发票份数
            /// </summary>
            [XmlElement("zffpfs")]
            public string zffpfs;

            /// <summary>
            /// 负数发票份数
            /// </summary>
            [XmlElement("fsfpfs")]
            public string fsfpfs;

            /// <summary>
            /// 负废发票份数
            /// </summary>
            [XmlElement("fffpfs")]
            public string fffpfs;

            /// <summary>
            /// 空废发票份数
            /// </summary>
            [XmlElement("kffpfs")]
            public string kffpfs;

            /// <summary>
            /// 期末库存份数
            /// </summary>
            [XmlElement("qmkcfs")]
            public string qmkcfs;

            /// <summary>
            /// 正数发票累计金额
            /// </summary>
            [XmlElement("zsfpljje")]
            public string zsfpljje;

            /// <summary>
            /// 正数发票累计税额
            /// </summary>
            [XmlElement("zsfpljse")]
            public string zsfpljse;

            /// <summary>
            /// 作废发票累计金额
            /// </summary>
            [XmlElement("zffpljje")]
            public string zffpljje;

            /// <summary>
            /// 作废发票累计税额
            /// </summary>
            [XmlElement("zffpljse")]
            public string zffpljse;

            /// <summary>
            /// 负数发票累计金额
            /// </summary>
            [XmlElement("fsfpljje")]
            public string fsfpljje;

            /// <summary>
            /// 负数发票累计税额
            /// </summary>
            [XmlElement("fsfpljse")]
            public string fsfpljse;

            /// <summary>
            /// 负废发票累计金额
            /// </summary>
            [XmlElement("fffpljje")]
            public string fffpljje;

            /// <summary>
            /// 负废发票累计税额
            /// </summary>
            [XmlElement("fffpljse")]
            public string fffpljse;
        }

        /// <summary>
        /// Region 5 reply: fplxdm plus the tjxx container of statistics rows.
        /// </summary>
        public class outputTJXXCX : output
        {
            /// <summary>
            /// 发票类型代码
            /// </summary>
            [XmlElement("fplxdm")]
            public string fplxdm;

            /// <summary>
            /// 统计信息
            /// </summary>
            [XmlElement("tjxx")]
            public tjxx tjxx;
        }

        #endregion

        #region 6.发票查询

        /// <summary>
        /// Adds cxfs, cxtj and cxlx after the inherited elements; the values are passed through
        /// exactly as given.
        /// </summary>
        public class inputFPCX : inputSZSMCX
        {
            /// <summary>
            /// 查询方式
            /// </summary>
            [XmlElement("cxfs")]
            public string cxfs;

            /// <summary>
            /// 查询条件
            /// </summary>
            [XmlElement("cxtj")]
            public string cxtj;

            /// <summary>
            /// 查询类型
            /// </summary>
            [XmlElement("cxlx")]
            public string cxlx;
        }
        /// <summary>
        /// Container for returned invoices, one group_FPCX per group element, with count taken as
        /// sent.
        /// </summary>
        public class fpxx
        {
            /// <summary>
            /// 发票信息条数
            /// </summary>
            [XmlAttribute("count")]
            public string count;

            /// <summary>
            /// 发票信息数据
            /// </summary>
            [XmlElement("group")]
            public List<group_FPCX> group;
        }
        /// <summary>
        /// One invoice; fyxm, qdxm and qtxm are nested elements with their own count attributes,
        /// and every scalar value, including amounts and dates, stays a string.
        /// </summary>
        public class group_FPCX
        {
            [XmlAttribute("xh")]
            public string xh;

            /// <summary>
            /// 发票代码
            /// </summary>
            [XmlElement("fpdm")]
            public string fpdm;

            /// <summary>
            /// 发票号码
            /// </summary>
            [XmlElement("fphm")]
            public string fphm;

            /// <summary>
            /// 发票状态
            /// </summary>
            [XmlElement("fpzt")]
            public string fpzt;

            [XmlElement("scbz")]
            public string scbz;

            /// <summary>
            /// 开票日期
            /// </summary>
            [XmlElement("kprq")]
            public string kprq;

            /// <summary>
            /// 开票时间
            /// </summary>
            [XmlElement("kpsj")]
            public string kpsj;

            /// <summary>
            /// 税控盘编号
            /// </summary>
            [XmlElement("skpbh")]
            public string skpbh;

            [XmlElement("skm")]
            public string skm;

            [XmlElement("jym")]
            public string jym;

            /// <summary>
            /// 销货单位识别号
            /// </summary>
            [XmlElement("xhdwsbh")]
            public string xhdwsbh;

            /// <summary>
            /// 销货单位名称
            /// </summary>
            [XmlElement("xhdwmc")]
            public string xhdwmc;

            /// <summary>
            /// 销货单位地址和电话
            /// </summary>
            [XmlElement("xhdwdzdh")]
            public string xhdwdzdh;

            /// <summary>
            /// 销货单位银行账号
            /// </summary>
            [XmlElement("xhdwyhzh")]
            public string xhdwyhzh;

            /// <summary>
            /// 购货单位税号
            /// </summary>
            [XmlElement("ghdwsbh")]
            public string ghdwsbh;

            /// <summary>
            /// 购货单位名称
            /// </summary>
            [XmlElement("ghdwmc")]
            public string ghdwmc;

            /// <summary>
            /// 购货单位地址和电话
            /// </summary>
            [XmlElement("ghdwdzdh")]
            public string ghdwdzdh;

            /// <summary>
            /// 购货单位银行账号
            /// </summary>
            [XmlElement("ghdwyhzh")]
            public string ghdwyhzh;

            [XmlElement("bmbbbh")]
            public string bmbbbh;

            [XmlElement("hsslbs")]
            public string hsslbs;

            /// <summary>
            /// 费用项目
            /// </summary>
            [XmlElement("fyxm")]
            public fyxm fyxm;

            /// <summary>
            /// 清单项目
            /// </summary>
            [XmlElement("qdxm")]
            public qdxm qdxm;

            /// <summary>
            /// 其他项目 
            /// </summary>
            [XmlElement("qtxm")]
            public qtxm qtxm;

            [XmlElement("zhsl")]
            public string zhsl;

            /// <summary>
            /// 合计金额
            /// </summary>
            [XmlElement("hjje")]
            public string hjje;

            /// <summary>
            /// 合计税额
            /// </summary>
            [XmlElement("hjse")]
            public string hjse;

            /// <summary>
            /// 价税合计
            /// </summary>
            [XmlElement("jshj")]
            public string jshj;

            /// <summary>
            /// 收款人
            /// </summary>
            [XmlElement("skr")]
            public string skr;

            /// <summary>
            /// 复核人
            /// </summary>
            [XmlElement("fhr")]
            public string fhr;

            /// <summary>
            /// 开票人
            /// </summary>
            [XmlElement("kpr")]
            public string kpr;

            /// <summary>
            /// 主要商品名称
            /// </summary>
            [XmlElement("zyspmc")]
            public string zyspmc;

            /// <summary>
            /// 商品税目
            /// </summary>
            [XmlElement("spsm")]
            public string spsm;

            /// <summary>
            /// 清单标志
            /// </summary>
            [XmlElement("qdbz")]
            public string qdbz;

            /// <summary>
            /// 所属月份
            /// </summary>
            [XmlElement("ssyf")]
            public string ssyf;

            /// <summary>
            /// 开票机号
            /// </summary>
            [XmlElement("kpjh")]
            public string kpjh;

            /// <summary>
            /// 作废日期
            /// </summary>
            [XmlElement("zfrq")]
            public string zfrq;

            /// <summary>
            /// 作废人
            /// </summary>
            [XmlElement("zfr")]
            public string zfr;

            [XmlElement("qmcs")]
            public string qmcs;

            [XmlElement("qmz")]
            public string qmz;

            [XmlElement("ykfsje")]
            public string ykfsje;

        }
        /// <summary>
        /// Line items of one invoice; count is read as sent and each group element maps to a
        /// group_fyxm.
        /// </summary>
        public class fyxm
        {
            [XmlAttribute("count")]
            public string count;
            [XmlElement("group")]
            public List<group_fyxm> group;
        }
        /// <summary>
        /// Amounts, quantities and rates here are strings, so signs and decimal places are kept
        /// exactly as sent, and fphxz is accepted without any check on its value.
        /// </summary>
        public class group_fyxm
        {
            /// <summary>
            /// 序号
            /// </summary>
            [XmlAttribute("xh")]
            public string xh;

            /// <summary>
            /// 发票行性质1:正常2:折扣3:被折扣
            /// </summary>
            [XmlElement("fphxz")]
            public string fphxz;

            /// <summary>
            /// 项目名称
            /// </summary>
            [XmlElement("spmc")]
            public string spmc;

            /// <summary>
            /// 规格型号
            /// </summary>
            [XmlElement("ggxh")]
            public string ggxh;

            /// <summary>
            /// 单位
            /// </summary>
            [XmlElement("dw")]
            public string dw;

            /// <summary>
            /// 商品数量
            /// </summary>
            [XmlElement("spsl")]
            public string spsl;

            /// <summary>
            /// 单价
            /// </summary>
            [XmlElement("dj")]
            public string dj;

            /// <summary>
            /// 折扣行金额：为负数
            /// 被折扣行金额：为正数
            /// </summary>
            [XmlElement("je")]
            public string je;

            /// <summary>
            /// 增值税税率或者征收率
            /// </summary>
            [XmlElement("sl")]
            public string sl;

            /// <summary>
            /// 折扣行税额：为负数
            /// 被折扣行税额：为正数
            /// </summary>
            [XmlElement("se")]
            public string se;

            /// <summary>
            /// 含税标志
            /// </summary>
            [XmlElement("hsbz")]
            public string hsbz;

            /// <summary>
            /// 商品编码
            /// </summary>
            [XmlElement("spbm")]
            public string spbm;

            /// <summary>
            /// 优惠政策标识
            /// </summary>
            [XmlElement("yhzcbs")]
            public string yhzcbs;
        }

        /// <summary>
        /// Only the count attribute is mapped, so any child elements of a qdxm element are skipped
        /// when a reply is read.
        /// </summary>
        public class qdxm
        {
            [XmlAttribute("count")]
            public string count;

        }

        /// <summary>
        /// Other items of one invoice; count is read as sent and each group element maps to a
        /// group_qtxm.
        /// </summary>
        public class qtxm
        {
            [XmlAttribute("count")]
            public string count;
            [XmlElement("group")]
            public List<group_qtxm> group;
        }
        /// <summary>
        /// One other item with xh as an attribute and sl, je and se as string elements.
        /// </summary>
        public class group_qtxm
        {
            /// <summary>
            ///  序号
            /// </summary>
            [XmlAttribute("xh")]
            public string xh;

            [XmlElement("sl")]
            public string sl;

            /// <summary>
            /// 金额
            /// </summary>
            [XmlElement("je")]
            public string je;

            /// <summary>
            /// 税额
            /// </summary>
            [XmlElement("se")]
            public string se;
        }

        /// <summary>
        /// Unlike the other replies it has no fplxdm element of its own; the invoices come back
        /// only through fpxx.
        /// </summary>
        public class outputFPCX : output
        {
            /// <summary>
            /// 发票信息
            /// </summary>
            [XmlElement("fpxx")]
            public fpxx fpxx;
        }
        #endregion

        #region 
        /// <summary>
        /// Stands alone rather than deriving from inputSZSMCX, so it sends sbbh rather than skpbh,
        /// along with nsrsbh, ykl and xkl as given.
        /// </summary>
        public class inputKLBG
        {
            [XmlElement("nsrsbh")]
            public string nsrsbh;

            [XmlElement("sbbh")]
            public string sbbh;

            [XmlElement("ykl")]
            public string ykl;

            [XmlElement("xkl")]
            public string xkl;
        }
        /// <summary>
        /// Adds nothing to output, so the only reply data read is returncode and returnmsg.
        /// </summary>
        public class outputKLBG:output
        {
        }
        #endregion
    }
}
