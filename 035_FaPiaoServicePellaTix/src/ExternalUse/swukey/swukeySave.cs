/*
 * Models the reply to an invoice query. InvoiceQueryResult carries returncode, returnmsg and an
 * fpxx list of InvoiceRecord. Each record holds header strings plus three line lists: fyxm of
 * ChargeItem, qdxm of ListItem and qtxm of OtherItem. With no JsonProperty attributes,
 * Newtonsoft.Json binds each JSON key to the field of the same name. Fields start as "" and lists
 * start empty, so a missing key leaves "" or an empty list, while an explicit null in the reply
 * replaces the starting value with null.
 */
using System.Collections.Generic;

using Newtonsoft.Json;


namespace FaPiaoService.PellaTix.ExternalUse.swukey
{
    /// <summary>
    /// Has no members; the reply types below stand on their own.
    /// </summary>
    partial class swukeySave
    {

    }

    /// <summary>
    /// If the reply has no fpxx key, the list stays empty. An empty fpxx alone therefore cannot
    /// tell a failed query from one that found nothing, and returncode and returnmsg are the only
    /// other fields that can.
    /// </summary>
    class InvoiceQueryResult
    {
        public string returncode = "";
        public string returnmsg = "";
        /// <summary>
        /// With default Newtonsoft.Json settings, items are added to this existing list rather than
        /// replacing it. Filling an instance that already holds records, for example with
        /// JsonConvert.PopulateObject, therefore appends to the earlier entries.
        /// </summary>
        public List<InvoiceRecord> fpxx = new List<InvoiceRecord>();
    }


    /// <summary>
    /// One invoice record. Fields such as fpzt, ptlx, ptxh and scbz hold code strings, so compare
    /// them as text, for example fpzt == "1", rather than through int.Parse, which throws on "" or
    /// any other non-numeric value.
    /// </summary>
    class InvoiceRecord
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm = "";
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm = "";
        /// <summary>
        /// 发票状态: 0未作废，1已作废，2已冲红
        /// </summary>
        public string fpzt = "";
        /// <summary>
        /// 发票类型：A0001 电子增值税专用发票
        /// </summary>
        public string fplx = "";
        /// <summary>
        /// 票据类型: 0发票，1清单，2资产，3封面，4限额标志,5-机动车销售，6-普通机打发票
        /// </summary>
        public string ptlx = "";
        /// <summary>
        /// 票种类型: 0增值税专用，2增值税普通，51机动车增值税专用，175机动车普通发票，161是全电普通
        /// </summary>
        public string ptxh = "";
        /// <summary>
        /// 提取码
        /// </summary>
        public string tqm = "";
        /// <summary>
        /// 打印状态: 1打印完成，0未打印，2部分打印
        /// </summary>
        public string scbz = "";
        /// <summary>
        /// 开票日期 yyyy-MM-dd
        /// </summary>
        public string kprq = "";
        /// <summary>
        /// 开票时间 2022-11-25 15:34:32
        /// </summary>
        public string kpsj = "";
        /// <summary>
        /// Kept as raw text; nothing in this type limits its values.
        /// </summary>
        public string tspz = "";
        /// <summary>
        /// 税控设备编号
        /// </summary>
        public string sksbbh = "";
        /// <summary>
        /// Stored beside sksbbh as an independent string; the two are not checked against each
        /// other here.
        /// </summary>
        public string skm = "";
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string xhdwsbh = "";
        /// <summary>
        /// 销货单位名称
        /// </summary>
        public string xhdwmc = "";
        /// <summary>
        /// 开票机中销方地址电话（可以为空）
        /// </summary>
        public string xhdwdzdh = "";
        /// <summary>
        /// 开票机中销方银行账号（可以为空）
        /// </summary>
        public string xhdwyhzh = "";
        /// <summary>
        /// 购货人纳税人识别号（可以为空）
        /// </summary>
        public string ghdwsbh = "";
        /// <summary>
        /// 购货单位名称（可以为空）
        /// </summary>
        public string ghdwmc = "";
        /// <summary>
        /// 开票机中购方地址电话（可以为空）
        /// </summary>
        public string ghdwdzdh = "";
        /// <summary>
        /// 开票机中购方银行账号（可以为空）
        /// </summary>
        public string ghdwyhzh = "";
        /// <summary>
        /// 编码表版本号
        /// </summary>
        public string bmbbbh = "";
        /// <summary>
        /// 含税税率标志
        /// </summary>
        public string hsslbs = "";
        /// <summary>
        /// 费用项目列表
        /// </summary>
        public List<ChargeItem> fyxm = new List<ChargeItem>();
        /// <summary>
        /// 清单信息
        /// </summary>
        public List<ListItem> qdxm = new List<ListItem>();
        /// <summary>
        /// 其他项目
        /// </summary>
        public List<OtherItem> qtxm = new List<OtherItem>();
        /// <summary>
        /// Like zhsl, the totals hjje, hjse and jshj are separate strings. Nothing in this type
        /// keeps jshj equal to hjje plus hjse: "100.00", "13.00" and "113.00" agree only if the
        /// reader parses the three values and checks them.
        /// </summary>
        public string zhsl = "";
        /// <summary>
        /// 合计金额
        /// </summary>
        public string hjje = "";
        /// <summary>
        /// 合计税额
        /// </summary>
        public string hjse = "";
        /// <summary>
        /// 价税合计
        /// </summary>
        public string jshj = "";
        /// <summary>
        /// 备注
        /// </summary>
        public string bz = "";
        /// <summary>
        /// 收款人
        /// </summary>
        public string skr = "";
        /// <summary>
        /// 复核人
        /// </summary>
        public string fhr = "";
        /// <summary>
        /// 开票人
        /// </summary>
        public string kpr = "";
        /// <summary>
        /// The key spsm exists both here and in ChargeItem and ListItem. Which field receives a
        /// value depends only on which JSON object the key sits in.
        /// </summary>
        public string zyspmc = "";
        public string spsm = "";
        /// <summary>
        /// 清单标记
        /// </summary>
        public string qdbz = "";
        /// <summary>
        /// 所属月份
        /// </summary>
        public string ssyf = "";
        /// <summary>
        /// 开票机号
        /// </summary>
        public string kpjh = "";
        /// <summary>
        /// 通知单编号
        /// </summary>
        public string tzdbh = "";

        /// <summary>
        /// [红字发票对象！]蓝发票代码
        /// </summary>
        public string yfpdm = "";
        /// <summary>
        /// [红字发票对象！]蓝发票号码
        /// </summary>
        public string yfphm = "";

        /// <summary>
        /// zfrq, zfr, qmz and ykfsje are plain strings bound by name; a reply that omits them
        /// leaves "".
        /// </summary>
        public string zfrq = "";
        public string zfr = "";
        public string qmz = "";
        public string ykfsje = "";
    }

    /// <summary>
    /// 发票明细项目列表
    /// </summary>
    class ChargeItem
    {
        /// <summary>
        /// 折扣行，0：正常行，1：折扣行，2：被折扣行
        /// </summary>
        public string fphxz = "";
        /// <summary>
        /// 货品或应税劳务名称
        /// </summary>
        public string spmc = "";
        /// <summary>
        /// 商品编码，填TB0000000000000000000
        /// </summary>
        public string spsm = "";
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ggxh = "";
        /// <summary>
        /// 单位
        /// </summary>
        public string dw = "";
        /// <summary>
        /// 数量
        /// </summary>
        public string spsl = "";
        /// <summary>
        /// 含税时为含税单价，不含税时为不含税单价
        /// </summary>
        public string dj = "";
        /// <summary>
        /// 金额
        /// </summary>
        public string je = "";
        /// <summary>
        /// 税率
        /// </summary>
        public string sl = "";
        /// <summary>
        /// 税额
        /// </summary>
        public string se = "";
        /// <summary>
        /// 含税标记(0-不含税,1-含税)
        /// </summary>
        public string hsbz = "";
        /// <summary>
        /// 前17位有效
        /// </summary>
        public string spbm = "";
        /// <summary>
        /// 固定位数的纯数字
        /// </summary>
        public string zxbm = "";
        /// <summary>
        /// 0，1
        /// </summary>
        public string yhzcbs = "";
        /// <summary>
        /// 0，1，2，3
        /// </summary>
        public string slbs = "";
        /// <summary>
        /// 增值税特殊管理
        /// </summary>
        public string zzstsgl = "";

    }
    /// <summary>
    /// Declares the same sixteen fields as ChargeItem under the same names. The separate types give
    /// qdxm and fyxm distinct element types, so a change to one field set is not carried over to
    /// the other.
    /// </summary>
    class ListItem
    {
        /// <summary>
        /// 折扣行，0：正常行，1：折扣行，2：被折扣行
        /// </summary>
        public string fphxz = "";
        /// <summary>
        /// 货品或应税劳务名称
        /// </summary>
        public string spmc = "";
        /// <summary>
        /// 商品编码，填TB0000000000000000000
        /// </summary>
        public string spsm = "";
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ggxh = "";
        /// <summary>
        /// 单位
        /// </summary>
        public string dw = "";
        /// <summary>
        /// 数量
        /// </summary>
        public string spsl = "";
        /// <summary>
        /// 含税时为含税单价，不含税时为不含税单价
        /// </summary>
        public string dj = "";
        /// <summary>
        /// 金额
        /// </summary>
        public string je = "";
        /// <summary>
        /// 税率
        /// </summary>
        public string sl = "";
        /// <summary>
        /// 税额
        /// </summary>
        public string se = "";
        /// <summary>
        /// 含税标记(0-不含税,1-含税)
        /// </summary>
        public string hsbz = "";
        /// <summary>
        /// 前17位有效
        /// </summary>
        public string spbm = "";
        /// <summary>
        /// 固定位数的纯数字
        /// </summary>
        public string zxbm = "";
        /// <summary>
        /// 0，1
        /// </summary>
        public string yhzcbs = "";
        /// <summary>
        /// 0，1，2，3
        /// </summary>
        public string slbs = "";
        /// <summary>
        /// 增值税特殊管理
        /// </summary>
        public string zzstsgl = "";
    }

    /// <summary>
    /// 其他信息项目
    /// </summary>
    class OtherItem
    {
        /// <summary>
        /// Keeps only sl, je and se, all as strings. A qtxm entry with extra keys still
        /// deserializes, because Newtonsoft.Json ignores unknown members by default.
        /// </summary>
        public string sl = "";
        /// <summary>
        /// 金额
        /// </summary>
        public string je = "";
        /// <summary>
        /// 税额
        /// </summary>
        public string se = "";

    }
}
