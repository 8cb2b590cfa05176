using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using System.Security;
using FaPiaoService.PellaTix.CommonBase;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device
{
    /// <summary>
    /// 税控盘c 使用类
    /// </summary>
    public class TaxDiskDevice
    {
        /// <summary>
        /// XML操作函数
        /// </summary>
        /// <param name="xml">xml序列化后字符串</param>
        /// <param name="outXml">返回的xml字符串</param>
        /// <returns></returns>
        [DllImport("skpc.dll", CharSet = CharSet.Ansi, EntryPoint = "OperateDisk")]
        private static extern int OperateDisk(string xml, StringBuilder outXml);
        static readonly object _lock = new object();
        /// <summary>
        /// 操作方法
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="outXml"></param>
        /// <returns></returns>
        public static int OperateDisk(string xml, out string outXml)
        {
            StringBuilder outStr = new StringBuilder(1048576);//初始化字符串
            int r;
            lock (_lock)
            {
                r = OperateDisk(xml, outStr);
            }
            outXml = outStr.ToString();
            return r;
        }
        /// <summary>
        /// Xml操作方法（实例化模型作为入参）
        /// </summary>
        /// <typeparam name="T1">入参模型泛型</typeparam>
        /// <typeparam name="T2">出参模型泛型</typeparam>
        /// <param name="inModel">泛型inModel</param>
        /// <param name="outModel">泛型outModel</param>
        /// <returns></returns>
        public static int OperateDisk<T1, T2>(business<bodyInput<T1>> inModel, out business<bodyOutput<T2>> outModel)
        {
            string outXml;
            //序列化入参
            int r = OperateDisk(XmlHelper.Serialize<business<bodyInput<T1>>>(inModel, "GBK"), out outXml);
            //反序列化出参
            outModel = XmlHelper.Deserialize<business<bodyOutput<T2>>>(outXml);
            return r;
        }

        /// <summary>
        /// 定义插件xml的模型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        [XmlRoot("business")]
        public class business<T>
        {
            [XmlAttribute("comment")]
            public string comment { get; set; }
            [XmlAttribute("id")]
            public string id { get; set; }
            [XmlElement("body")]
            public T body { get; set; }
        }
        public class MessageBody
        {
            [XmlAttribute("yylxdm")]
            public string yylxdm { get; set; }
        }
        /// <summary>
        /// 入参
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public class bodyInput<T> : MessageBody
        {
            /// <summary>
            /// 入参模型泛型
            /// </summary>
            [XmlElement("input")]
            public T input { get; set; }
        }
        /// <summary>
        /// 出参
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public class bodyOutput<T> : MessageBody
        {
            /// <summary>
            /// 出参模型实例
            /// </summary>
            [XmlElement("output")]
            public T output { get; set; }
        }
        /// <summary>
        /// 税控盘信息查询入参模型
        /// </summary>
        public class DiskInfoQueryInput
        {
            /// <summary>
            /// 税控盘开票机密匙
            /// </summary>
            [XmlElement("skpkl")]
            public string skpkl { get; set; }
        }
        /// <summary>
        /// 函数出参公共模型，定义返回码和消息
        /// </summary>
        public class output
        {
            /// <summary>
            /// 消息返回码
            /// </summary>
            [XmlElement("returncode")]
            public string returncode { get; set; }
            /// <summary>
            /// 消息返回正文
            /// </summary>
            [XmlElement("returnmsg")]
            public string returnmsg { get; set; }
        }
        /// <summary>
        /// 税控盘信息查询出参模型
        /// </summary>
        public class DiskInfoQueryOutput : output
        {
            /// <summary>
            /// 税控盘编号
            /// </summary>
            [XmlElement("skpbh")]
            public string skpbh { get; set; }
            /// <summary>
            /// 纳税人识别号
            /// </summary>
            [XmlElement("nsrsbh")]
            public string nsrsbh { get; set; }
            /// <summary>
            /// 纳税人名称（税控盘上的纳税人信息）
            /// </summary>
            [XmlElement("nsrmc")]
            public string nsrmc { get; set; }
            /// <summary>
            /// 主管税务机关代码（税控盘上主管税务机关信息）
            /// </summary>
            [XmlElement("swjgdm")]
            public string swjgdm { get; set; }
            /// <summary>
            /// 主管税务机关名称（税控盘上主管税务机关信息）
            /// </summary>
            [XmlElement("swjgmc")]
            public string swjgmc { get; set; }
            /// <summary>
            /// 发票类型代码
            /// </summary>
            [XmlElement("fplxdm")]
            public string fplxdm { get; set; }
            /// <summary>
            /// 当前税种
            /// </summary>
            [XmlElement("dqsz")]
            public string dqsz { get; set; }
            /// <summary>
            /// 企业税种（税控盘上包含的税种）
            /// </summary>
            [XmlElement("qysj")]
            public string qysj { get; set; }
            /// <summary>
            /// 版本号
            /// </summary>
            [XmlElement("bbh")]
            public string bbh { get; set; }
            /// <summary>
            /// 开票机号
            /// </summary>
            [XmlElement("kpjh")]
            public string kpjh { get; set; }
            /// <summary>
            /// 企业类型
            /// </summary>
            [XmlElement("qylx")]
            public string qylx { get; set; }
            /// <summary>
            /// 补录信息
            /// </summary>
            [XmlElement("blxx")]
            public string blxx { get; set; }
            /// <summary>
            /// 其他控制信息
            /// </summary>
            [XmlElement("qtkzxx")]
            public string qtkzxx { get; set; }
        }
        /// <summary>
        /// 税种授权查询入参模型
        /// </summary>
        public class inputSZSMCX
        {
            /// <summary>
            /// 纳税人识别号
            /// </summary>
            [XmlElement("nsrsbh")]
            public string nsrsbh;
            /// <summary>
            /// 开票机号
            /// </summary>
            [XmlElement("skpbh")]
            public string skpbh;
            /// <summary>
            /// 开票机税控盘口令
            /// </summary>
            [XmlElement("skpkl")]
            public string skpkl;
            /// <summary>
            /// 发票类型
            /// </summary>
            [XmlElement("fplxdm")]
            public string fplxdm;
        }
        /// <summary>
        /// 税种授权XML模型
        /// </summary>
        public class szsmxx
        {
            /// <summary>
            /// 税种数
            /// </summary>
            [XmlAttribute("count")]
            public string count;
            /// <summary>
            /// 税种授权数
            /// </summary>
            [XmlElement("group")]
            public List<group> group;
        }
        /// <summary>
        /// 税种授权group节点模型
        /// </summary>
        public class group
        {
            /// <summary>
            /// 顺序号
            /// </summary>
            [XmlAttribute("xh")]
            public string xh;
            /// <summary>
            /// 税种税率唯一标识
            /// </summary>
            [XmlElement("szsmsyh")]
            public string szsmsyh;
            /// <summary>
            /// 商品服务分类编码
            /// </summary>
            [XmlElement("szsmdm")]
            public string szsmdm;
            /// <summary>
            /// 税种税率
            /// </summary>
            [XmlElement("sl")]
            public string sl;
            /// <summary>
            /// 含税标志1不含税2含税
            /// </summary>
            [XmlElement("hsbz")]
            public string hsbz;
            /// <summary>
            /// 商品服务简称
            /// </summary>
            [XmlElement("szmc")]
            public string szmc;
            /// <summary>
            /// 商品服务全称（名称）
            /// </summary>
            [XmlElement("smmc")]
            public string smmc;
        }
        /// <summary>
        /// 税种授权函数出参模型
        /// </summary>
        public class outputSZSMCX : output
        {
            /// <summary>
            /// 发票类型代码
            /// </summary>
            [XmlElement("fplxdm")]
            public string fplxdm;
            /// <summary>
            /// 税种授权信息
            /// </summary>
            [XmlElement("szsmxx")]
            public szsmxx szsmxx;
        }
        /// <summary>
        /// 监控时间查询入参模型
        /// </summary>
        public class inputJKSJCX : inputSZSMCX
        {
        }
        /// <summary>
        /// 监控时间查询出参XML模型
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
            /// 报税最早日期
            /// </summary>
            [XmlElement("bszzrq")]
            public string bszzrq;
            /// <summary>
            /// 单份开票限额
            /// </summary>
            [XmlElement("dzkpxe")]
            public string dzkpxe;
            /// <summary>
            /// 增税累计限额
            /// </summary>
            [XmlElement("zsljxe")]
            public string zsljxe;
            /// <summary>
            /// 发售累计限额
            /// </summary>
            [XmlElement("fsljxe")]
            public string fsljxe;
            /// <summary>
            /// 分类分票标志（0分类分票1不分类分票）
            /// </summary>
            [XmlElement("fsfpbz")]
            public string fsfpbz;
            /// <summary>
            ///发售蜂票天数
            /// </summary>
            [XmlElement("fsfpts")]
            public string fsfpts;
            /// <summary>
            /// 最迟报税日期
            /// </summary>
            [XmlElement("zxbsrq")]
            public string zxbsrq;
            /// <summary>
            /// 剩余容量（额度）
            /// </summary>
            [XmlElement("syrl")]
            public string syrl;
            /// <summary>
            /// 上次解锁日期
            /// </summary>
            [XmlElement("scjzrq")]
            public string scjzrq;
            /// <summary>
            /// 现代个人发票标志（0不启用1启用）
            /// </summary>
            [XmlElement("xdgnbs")]
            public string xdgnbs;
            /// <summary>
            /// 离线开票上传时长
            /// </summary>
            [XmlElement("lxkpsc")]
            public string lxkpsc;
            /// <summary>
            /// 离线开票张数
            /// </summary>
            [XmlElement("lxkpzs")]
            public string lxkpzs;
            /// <summary>
            /// 离线增税累计
            /// </summary>
            [XmlElement("lxzslj")]
            public string lxzslj;
            /// <summary>
            /// 离线发售累计
            /// </summary>
            [XmlElement("lxfslj")]
            public string lxfslj;
            /// <summary>
            /// 离线控制信息
            /// </summary>
            [XmlElement("lxkzxx")]
            public string lxkzxx;
            /// <summary>
            /// 不区分蓝字空票张数
            /// </summary>
            [XmlElement("bqyxkpzs")]
            public string bqyxkpzs;
        }
        /// <summary>
        /// 购票信息查询入参模型
        /// </summary>
        public class inputGPXXCX : inputSZSMCX
        {
        }
        /// <summary>
        /// 分票段查询XML模型
        /// </summary>
        public class fpdxx
        {
            /// <summary>
            /// 发票段数
            /// </summary>
            [XmlAttribute("count")]
            public string count;
            [XmlElement("group")]
            public List<group_GPXXCX> group;
        }
        /// <summary>
        /// 购票信息查询group节点XML模型
        /// </summary>
        public class group_GPXXCX
        {
            /// <summary>
            /// 顺序号
            /// </summary>
            [XmlAttribute("xh")]
            public string xh;
            /// <summary>
            /// 发票代码数
            /// </summary>
            [XmlElement("fpdm")]
            public string fpdm;
            /// <summary>
            /// 起始号码
            /// </summary>
            [XmlElement("qshm")]
            public string qshm;
            /// <summary>
            /// 终止号码
            /// </summary>
            [XmlElement("zzhm")]
            public string zzhm;
            /// <summary>
            /// 0：新票1：已使用过2：部分使用
            /// </summary>
            [XmlElement("fpfs")]
            public string fpfs;
            /// <summary>
            /// 使用份数
            /// </summary>
            [XmlElement("syfs")]
            public string syfs;
            /// <summary>
            /// 离柜日期
            /// </summary>
            [XmlElement("lgrq")]
            public string lgrq;
            /// <summary>
            /// 离柜人员
            /// </summary>
            [XmlElement("lgry")]
            public string lgry;
        }
        /// <summary>
        /// 购票信息查询出参模型
        /// </summary>
        public class outputGPXXCX : output
        {
            /// <summary>
            /// 发票类型代码
            /// </summary>
            [XmlElement("fplxdm")]
            public string fplxdm;
            /// <summary>
            /// 发票联次代码
            /// </summary>
            [XmlElement("fplgbw")]
            public string fplgbw;
            /// <summary>
            /// 起始发票代码
            /// </summary>
            [XmlElement("dqfpdm")]
            public string dqfpdm;
            /// <summary>
            ///起始发票号
            /// </summary>
            [XmlElement("dqfphm")]
            public string dqfphm;
            /// <summary>
            /// 增票剩余份数
            /// </summary>
            [XmlElement("zsyfs")]
            public string zsyfs;
            /// <summary>
            /// 分票段信息
            /// </summary>
            [XmlElement("fpdxx")]
            public fpdxx fpdxx;
        }
        /// <summary>
        /// 统计信息查询入参模型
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
        /// 统计信息查询XML模型
        /// </summary>
        public class tjxx
        {
            /// <summary>
            /// 统计时段数
            /// </summary>
            [XmlAttribute("count")]
            public string count;
            [XmlElement("group")]
            public List<group_TJXXCX> group;
        }
        /// <summary>
        /// 统计信息查询group节点XML模型
        /// </summary>
        public class group_TJXXCX
        {
            /// <summary>
            /// 顺序号
            /// </summary>
            [XmlAttribute("xh")]
            public string xh;
            /// <summary>
            /// 起始日期
            /// </summary>
            [XmlElement("qsrq")]
            public string qsrq;
            /// <summary>
            /// 截至日期
            /// </summary>
            [XmlElement("jzrq")]
            public string jzrq;
            /// <summary>
            /// 期初库存份数
            /// </summary>
            [XmlElement("qckcfs")]
            public string qckcfs;
            /// <summary>
            /// 领购份数
            /// </summary>
            [XmlElement("lgfpfs")]
            public string lgfpfs;
            /// <summary>
            /// 退回份数
            /// </summary>
            [XmlElement("thfpfs")]
            public string thfpfs;
            /// <summary>
            /// 增票份数
            /// </summary>
            [XmlElement("zsfpfs")]
            public string zsfpfs;
            /// <summary>
            /// 作废份数
            /// </summary>
            [XmlElement("zffpfs")]
            public string zffpfs;
            /// <summary>
            /// 废税份数
            /// </summary>
            [XmlElement("fsfpfs")]
            public string fsfpfs;
            /// <summary>
            /// 丢失份数
            /// </summary>
            [XmlElement("fffpfs")]
            public string fffpfs;
            /// <summary>
            /// 口岸份数
            /// </summary>
            [XmlElement("kffpfs")]
            public string kffpfs;
            /// <summary>
            /// 期末库存份数
            /// </summary>
            [XmlElement("qmkcfs")]
            public string qmkcfs;
            /// <summary>
            /// 增票开具累计金额
            /// </summary>
            [XmlElement("zsfpljje")]
            public string zsfpljje;
            /// <summary>
            /// 增票开具累计税额
            /// </summary>
            [XmlElement("zsfpljse")]
            public string zsfpljse;
            /// <summary>
            /// 作废累计金额
            /// </summary>
            [XmlElement("zffpljje")]
            public string zffpljje;
            /// <summary>
            /// 作废累计税额
            /// </summary>
            [XmlElement("zffpljse")]
            public string zffpljse;
            /// <summary>
            /// 废税累计金额
            /// </summary>
            [XmlElement("fsfpljje")]
            public string fsfpljje;
            /// <summary>
            /// 废税累计税额
            /// </summary>
            [XmlElement("fsfpljse")]
            public string fsfpljse;
            /// <summary>
            /// 丢失累计金额
            /// </summary>
            [XmlElement("fffpljje")]
            public string fffpljje;
            /// <summary>
            /// 丢失累计税额
            /// </summary>
            [XmlElement("fffpljse")]
            public string fffpljse;
        }
        /// <summary>
        /// 统计信息查询XML模型
        /// </summary>
        public class outputTJXXCX : output
        {
            /// <summary>
            /// 发票类型代码
            /// </summary>
            [XmlElement("fplxdm")]
            public string fplxdm;
            /// <summary>
            /// 统计信息查询
            /// </summary>
            [XmlElement("tjxx")]
            public tjxx tjxx;
        }
        /// <summary>
        /// 发票查询入参模型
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
        /// 发票信息XML模型
        /// </summary>
        public class fpxx
        {
            /// <summary>
            /// 发票信息段数
            /// </summary>
            [XmlAttribute("count")]
            public string count;
            /// <summary>
            /// 发票信息group
            /// </summary>
            [XmlElement("group")]
            public List<group_FPCX> group;
        }
        /// <summary>
        /// 发票查询group节点XML模型
        /// </summary>
        public class group_FPCX
        {
            /// <summary>
            /// 顺序号
            /// </summary>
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
            /// 发票状态（1正常 2作废）
            /// </summary>
            [XmlElement("fpzt")]
            public string fpzt;
            /// <summary>
            /// 作废标志
            /// </summary>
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
            /// 开票机编号
            /// </summary>
            [XmlElement("skpbh")]
            public string skpbh;
            /// <summary>
            /// 税控码
            /// </summary>
            [XmlElement("skm")]
            public string skm;
            /// <summary>
            /// 校验码
            /// </summary>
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
            /// 销货单位电话
            /// </summary>
            [XmlElement("xhdwdzdh")]
            public string xhdwdzdh;
            /// <summary>
            /// 销货单位银行账号
            /// </summary>
            [XmlElement("xhdwyhzh")]
            public string xhdwyhzh;
            /// <summary>
            /// 购货单位识别号
            /// </summary>
            [XmlElement("ghdwsbh")]
            public string ghdwsbh;
            /// <summary>
            /// 购货单位名称
            /// </summary>
            [XmlElement("ghdwmc")]
            public string ghdwmc;
            /// <summary>
            /// 购货单位电话
            /// </summary>
            [XmlElement("ghdwdzdh")]
            public string ghdwdzdh;
            /// <summary>
            /// 购货单位银行账号
            /// </summary>
            [XmlElement("ghdwyhzh")]
            public string ghdwyhzh;
            /// <summary>
            /// 编码表版本
            /// </summary>
            [XmlElement("bmbbbh")]
            public string bmbbbh;
            /// <summary>
            /// 含税税率标识(0：未选择，1：不含税，2：含税))
            /// </summary>
            [XmlElement("hsslbs")]
            public string hsslbs;
            /// <summary>
            /// 发票行项目
            /// </summary>
            [XmlElement("fyxm")]
            public fyxm fyxm;
            [XmlElement("qdxm")]
            public qdxm qdxm;
            /// <summary>
            /// 其他行项目
            /// </summary>
            [XmlElement("qtxm")]
            public qtxm qtxm;
            /// <summary>
            /// 折后数量count==1时有数据，其余清空
            /// </summary>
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
            /// 价税合计金额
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
            ///<summary>
            /// 开票人
            /// </summary>
            [XmlElement("kpr")]
            public string kpr;
            /// <summary>
            /// 主要货物名称
            /// </summary>
            [XmlElement("zyspmc")]
            public string zyspmc;
            /// <summary>
            /// 售票
            /// </summary>
            [XmlElement("spsm")]
            public string spsm;
            /// <summary>
            /// 清单标志（0不需打印清单，1需打印清单）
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
            /// <summary>
            /// 清卡次数
            /// </summary>
            [XmlElement("qmcs")]
            public string qmcs;
            /// <summary>
            /// 清卡
            /// </summary>
            [XmlElement("qmz")]
            public string qmz;
            /// <summary>
            /// 原蜂发售金额
            /// </summary>
            [XmlElement("ykfsje")]
            public string ykfsje;
        }
        /// <summary>
        /// 发票信息_发票行项目信息XML模型
        /// </summary>
        public class fyxm
        {
            /// <summary>
            /// 费用行数
            /// </summary>
            [XmlAttribute("count")]
            public string count;
            /// <summary>
            /// 发票款行项目XML模型
            /// </summary>
            [XmlElement("group")]
            public List<group_fyxm> group;
        }
        /// <summary>
        /// 发票信息_发票行项目group节点XML模型
        /// </summary>
        public class group_fyxm
        {
            /// <summary>
            /// 顺序号
            /// </summary>
            [XmlAttribute("xh")]
            public string xh;
            /// <summary>
            /// 发票行性质
            /// </summary>
            [XmlElement("fphxz")]
            public string fphxz;
            /// <summary>
            /// 商品名称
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
            /// 商品单价
            /// </summary>
            [XmlElement("dj")]
            public string dj;
            /// <summary>
            /// 商品金额
            /// </summary>
            [XmlElement("je")]
            public string je;
            /// <summary>
            /// 税率
            /// </summary>
            [XmlElement("sl")]
            public string sl;
            /// <summary>
            /// 商品税额
            /// </summary>
            [XmlElement("se")]
            public string se;
            /// <summary>
            /// 含税标志（0不含税，1含税）
            /// </summary>
            [XmlElement("hsbz")]
            public string hsbz;
            /// <summary>
            /// 商品编码
            /// </summary>
            [XmlElement("spbm")]
            public string spbm;
            /// <summary>
            /// 0标志位或空未使用，其他使用；
            /// </summary>
            [XmlElement("yhzcbs")]
            public string yhzcbs;
        }
        /// <summary>
        /// 发票信息_清单信息XML模型
        /// </summary>
        public class qdxm
        {
            /// <summary>
            /// 清单行数
            /// </summary>
            [XmlAttribute("count")]
            public string count;
        }
        public class qtxm
        {
            /// <summary>
            /// 其他行项目数量
            /// </summary>
            [XmlAttribute("count")]
            public string count;
            /// <summary>
            /// 其他行项目节点
            /// </summary>
            [XmlElement("group")]
            public List<group_qtxm> group;
        }
        /// <summary>
        /// qtxm_group节点XML模型
        /// </summary>
        public class group_qtxm
        {
            /// <summary>
            /// 顺序号
            /// </summary>
            [XmlAttribute("xh")]
            public string xh;
            /// <summary>
            /// 数量
            /// </summary>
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
        /// 发票查询出参XML模型
        /// </summary>
        public class outputFPCX : output
        {
            /// <summary>
            /// 发票信息XML模型
            /// </summary>
            [XmlElement("fpxx")]
            public fpxx fpxx;
        }
        /// <summary>
        /// 口令变更入参模型
        /// </summary>
        public class inputKLBG
        {
            /// <summary>
            /// 纳税人识别号
            /// </summary>
            [XmlElement("nsrsbh")]
            public string nsrsbh;
            /// <summary>
            /// 设备编号
            /// </summary>
            [XmlElement("sbbh")]
            public string sbbh;
            /// <summary>
            /// 原密码
            /// </summary>
            [XmlElement("ykl")]
            public string ykl;
            /// <summary>
            /// 新密码
            /// </summary>
            [XmlElement("xkl")]
            public string xkl;
        }
        /// <summary>
        /// 口令变更出参模型
        /// </summary>
        public class outputKLBG : output
        {
        }
    }

    /// <summary>
    /// 证书解析类
    /// </summary>
    class decodecert
    {
        [DllImport("decodecert.dll", CharSet = CharSet.Ansi, EntryPoint = "GetCertInfo", CallingConvention = CallingConvention.StdCall)]
        private static extern int GetCertInfo(int certLen, byte[] cert, int type, ref int a0, ref int infoLen, StringBuilder info);
        /// <summary>
        /// 取证书信息
        /// </summary>
        /// <param name="certData">证书文件数据</param>
        /// <param name="type">获取类型</param>
        /// <param name="certInfo">获取到的证书信息</param>
        /// <returns></returns>
        public static int GetCertInfo(byte[] certData, int type, out string certInfo) {
            int infoLen = 4096;
            StringBuilder info = new StringBuilder(infoLen);
            int a0 = 0;
            int r = GetCertInfo(certData.Length, certData, type, ref a0, ref infoLen, info);
            if (r == 0) {
                certInfo = info.ToString();
            } else {
                certInfo = null;
            }
            return r;
        }
    }
}
