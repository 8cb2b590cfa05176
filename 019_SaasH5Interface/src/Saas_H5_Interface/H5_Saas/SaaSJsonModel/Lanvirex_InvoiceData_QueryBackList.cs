/*
 * Models one invoice record with its serial numbers, seller and buyer details, staff, type, code
 * and number, linked original invoice, totals, remarks, link, status, check values, spare fields
 * and a nested array of line items. Each scalar member is a string behind a get/set property over
 * a private field, with no parsing or validation. As a result, dates, amounts and counts are kept
 * as text, and a member that is never set stays null. Several member names match the keys that
 * InvoiceData_Query writes into its request, including nsrsbh, fjh and fpzl_dm.
 */
namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
   /// <summary>
   /// One instance holds one invoice; its line items sit in fpkj_xmxxs as
   /// Lanvirex_InvoiceData_QueryBackItem objects.
   /// </summary>
   public class Lanvirex_InvoiceData_QueryBackList
    {
       /// <summary>
       /// 发票请求唯一流水号(不含特殊字符)
       /// </summary>
       private string _fpqqlsh;
       /// <summary>
       /// Uses the same key name that OrderStatus_Query and IssuingOrder_Retry put in their request
       /// bodies, so the string read here can be passed to those methods as their fpqqlsh argument.
       /// The setter accepts any text, so keeping it free of special characters, as the summary
       /// asks, is up to whoever fills it.
       /// </summary>
       public string fpqqlsh
       {
           get { return _fpqqlsh; }
           set { _fpqqlsh = value; }
       }

       /// <summary>
       /// 第三方流水号(不含特殊字符)
       /// </summary>
       private string _ddh;
       public string ddh
       {
           get { return _ddh; }
           set { _ddh = value; }
       }

       /// <summary>
       /// 订单时间
       /// </summary>
       private string _ddsj;
       /// <summary>
       /// Stored as text in whatever format it was given; no date parsing or range check happens
       /// here.
       /// </summary>
       public string ddsj
       {
           get { return _ddsj; }
           set { _ddsj = value; }
       }

       /// <summary>
       /// 纳税人名称
       /// </summary>
       private string _nsrmc;
       public string nsrmc
       {
           get { return _nsrmc; }
           set { _nsrmc = value; }
       }

       /// <summary>
       /// 纳税人识别号
       /// </summary>
       private string _nsrsbh;
       /// <summary>
       /// Shares its key name with the nsrsbh argument of the status, retry and data query methods,
       /// which put that argument into their JSON unchanged.
       /// </summary>
       public string nsrsbh
       {
           get { return _nsrsbh; }
           set { _nsrsbh = value; }
       }

       /// <summary>
       /// 税务机关代码
       /// </summary>
       private string _swjg_dm;
       public string swjg_dm
       {
           get { return _swjg_dm; }
           set { _swjg_dm = value; }
       }

       /// <summary>
       /// 分机号
       /// </summary>
       private string _fjh;
       /// <summary>
       /// Shares its key name with the fjh argument of the status, retry and data query methods.
       /// </summary>
       public string fjh
       {
           get { return _fjh; }
           set { _fjh = value; }
       }

       /// <summary>
       /// 代开标志
       /// </summary>
       private string _dkbz;
       public string dkbz
       {
           get { return _dkbz; }
           set { _dkbz = value; }
       }

       /// <summary>
       /// 收购标志
       /// </summary>
       private string _sgbz;
       public string sgbz
       {
           get { return _sgbz; }
           set { _sgbz = value; }
       }

       /// <summary>
       /// 票样代码
       /// </summary>
       private string _pydm;
       public string pydm
       {
           get { return _pydm; }
           set { _pydm = value; }
       }

       /// <summary>
       /// 开票项目
       /// </summary>
       private string _kpxm;
       public string kpxm
       {
           get { return _kpxm; }
           set { _kpxm = value; }
       }

       /// <summary>
       /// 编码表版本号
       /// </summary>
       private string _bmb_bbh;
       public string bmb_bbh
       {
           get { return _bmb_bbh; }
           set { _bmb_bbh = value; }
       }

       /// <summary>
       /// 销货方名称
       /// </summary>
       private string _xhfmc;
       public string xhfmc
       {
           get { return _xhfmc; }
           set { _xhfmc = value; }
       }

       /// <summary>
       /// 销货方纳税人识别码
       /// </summary>
       private string _xhf_nsrsbh;
       /// <summary>
       /// Kept apart from nsrsbh; nothing in this class copies one into the other or checks that
       /// they match.
       /// </summary>
       public string xhf_nsrsbh
       {
           get { return _xhf_nsrsbh; }
           set { _xhf_nsrsbh = value; }
       }

       /// <summary>
       /// 销货方地址电话
       /// </summary>
       private string _xhf_dzdh;
       public string xhf_dzdh
       {
           get { return _xhf_dzdh; }
           set { _xhf_dzdh = value; }
       }

       /// <summary>
       /// 销货方银行账户
       /// </summary>
       private string _xhf_yhzh;
       public string xhf_yhzh
       {
           get { return _xhf_yhzh; }
           set { _xhf_yhzh = value; }
       }

       /// <summary>
       /// 购货方企业类型
       /// </summary>
       private string _ghf_qylx;
       public string ghf_qylx
       {
           get { return _ghf_qylx; }
           set { _ghf_qylx = value; }
       }

       /// <summary>
       /// 购货方名称
       /// </summary>
       private string _ghfmc;
       public string ghfmc
       {
           get { return _ghfmc; }
           set { _ghfmc = value; }
       }

       /// <summary>
       /// 购货方纳税人识别号
       /// </summary>
       private string _ghf_nsrsbh;
       public string ghf_nsrsbh
       {
           get { return _ghf_nsrsbh; }
           set { _ghf_nsrsbh = value; }
       }

       /// <summary>
       /// 购货方地址电话
       /// </summary>
       private string _ghf_dzdh;
       public string ghf_dzdh
       {
           get { return _ghf_dzdh; }
           set { _ghf_dzdh = value; }
       }

       /// <summary>
       /// 购货方银行账户
       /// </summary>
       private string _ghf_yhzh;
       public string ghf_yhzh
       {
           get { return _ghf_yhzh; }
           set { _ghf_yhzh = value; }
       }

       /// <summary>
       /// 购货方邮箱
       /// </summary>
       private string _ghf_email;
       /// <summary>
       /// The email and phone values are stored as plain text with no format check.
       /// </summary>
       public string ghf_email
       {
           get { return _ghf_email; }
           set { _ghf_email = value; }
       }

       /// <summary>
       /// 购货方手机
       /// </summary>
       private string _ghf_sj;
       public string ghf_sj
       {
           get { return _ghf_sj; }
           set { _ghf_sj = value; }
       }

       /// <summary>
       /// 行业代码
       /// </summary>
       private string _hy_dm;
       public string hy_dm
       {
           get { return _hy_dm; }
           set { _hy_dm = value; }
       }

       /// <summary>
       /// 行业名称
       /// </summary>
       private string _hy_mc;
       public string hy_mc
       {
           get { return _hy_mc; }
           set { _hy_mc = value; }
       }

       /// <summary>
       /// 开票员
       /// </summary>
       private string _kpy;
       public string kpy
       {
           get { return _kpy; }
           set { _kpy = value; }
       }

       /// <summary>
       /// 收款员
       /// </summary>
       private string _sky;
       public string sky
       {
           get { return _sky; }
           set { _sky = value; }
       }

       /// <summary>
       /// 复核人
       /// </summary>
       private string _fhr;
       public string fhr
       {
           get { return _fhr; }
           set { _fhr = value; }
       }

       /// <summary>
       /// 开票日期
       /// </summary>
       private string _kprq;
       /// <summary>
       /// Plain text, so comparing it with the strings passed as kprqq or kprqz to
       /// InvoiceData_Query means converting both sides to one date format first.
       /// </summary>
       public string kprq
       {
           get { return _kprq; }
           set { _kprq = value; }
       }

       /// <summary>
       /// 开票类型
       /// </summary>
       private string _kplx;
       public string kplx
       {
           get { return _kplx; }
           set { _kplx = value; }
       }

       /// <summary>
       /// 发票种类
       /// </summary>
       private string _fpzl_dm;
       /// <summary>
       /// Shares its key name with the fpzl_dm argument of InvoiceData_Query, so a value read here
       /// can be passed there as is.
       /// </summary>
       public string fpzl_dm
       {
           get { return _fpzl_dm; }
           set { _fpzl_dm = value; }
       }

       /// <summary>
       /// 发票代码
       /// </summary>
       private string _fp_dm;
       /// <summary>
       /// The code and number are separate strings, and nothing here joins or validates them, so a
       /// lookup that needs both must read both.
       /// </summary>
       public string fp_dm
       {
           get { return _fp_dm; }
           set { _fp_dm = value; }
       }

       /// <summary>
       /// 发票号码
       /// </summary>
       private string _fp_hm;
       public string fp_hm
       {
           get { return _fp_hm; }
           set { _fp_hm = value; }
       }

       /// <summary>
       /// 原发票代码
       /// </summary>
       private string _yfp_dm;
       /// <summary>
       /// The original invoice code and number are optional text; this class does not require them
       /// to be set together with fp_dm and fp_hm.
       /// </summary>
       public string yfp_dm
       {
           get { return _yfp_dm; }
           set { _yfp_dm = value; }
       }

       /// <summary>
       /// 原发票号码
       /// </summary>
       private string _yfp_hm;
       public string yfp_hm
       {
           get { return _yfp_hm; }
           set { _yfp_hm = value; }
       }

       /// <summary>
       /// 清单标志
       /// </summary>
       private string _qd_bz;
       public string qd_bz
       {
           get { return _qd_bz; }
           set { _qd_bz = value; }
       }

       /// <summary>
       /// 超长标志
       /// </summary>
       private string _chbz;
       public string chbz
       {
           get { return _chbz; }
           set { _chbz = value; }
       }

       /// <summary>
       /// 超长原因
       /// </summary>
       private string _chyy;
       public string chyy
       {
           get { return _chyy; }
           set { _chyy = value; }
       }

       /// <summary>
       /// 特殊冲红标志
       /// </summary>
       private string _tschbz;
       public string tschbz
       {
           get { return _tschbz; }
           set { _tschbz = value; }
       }

       /// <summary>
       /// 价税合计金额
       /// </summary>
       private string _kphjje;
       /// <summary>
       /// The three totals are independent strings. Nothing here checks that kphjje equals hjbhsje
       /// plus hjse, so a caller needing that must parse and compare them itself, for example
       /// "106.00" against "100.00" plus "6.00".
       /// </summary>
       public string kphjje
       {
           get { return _kphjje; }
           set { _kphjje = value; }
       }

       /// <summary>
       /// 合计不含税金额（不含税销项合计数额）
       /// </summary>
       private string _hjbhsje;
       public string hjbhsje
       {
           get { return _hjbhsje; }
           set { _hjbhsje = value; }
       }

       /// <summary>
       /// 合计税额（销项税额合计数额）
       /// </summary>
       private string _hjse;
       public string hjse
       {
           get { return _hjse; }
           set { _hjse = value; }
       }

       /// <summary>
       /// 原车号车架号
       /// </summary>
       private string _ychje;
       public string ychje
       {
           get { return _ychje; }
           set { _ychje = value; }
       }

       /// <summary>
       /// 备注
       /// </summary>
       private string _bz;
       public string bz
       {
           get { return _bz; }
           set { _bz = value; }
       }

       /// <summary>
       /// 开票点pdf下载链接
       /// </summary>
       private string _pdf_url;
       /// <summary>
       /// Only the link text is kept; nothing is fetched or checked by this property.
       /// </summary>
       public string pdf_url
       {
           get { return _pdf_url; }
           set { _pdf_url = value; }
       }

       /// <summary>
       /// 打印标志
       /// </summary>
       private string _dybz;
       public string dybz
       {
           get { return _dybz; }
           set { _dybz = value; }
       }

       /// <summary>
       /// 作废时间
       /// </summary>
       private string _zfsj;
       public string zfsj
       {
           get { return _zfsj; }
           set { _zfsj = value; }
       }

       /// <summary>
       /// 对应Discode/发票代码
       /// </summary>
       private string _dqfpdm;
       public string dqfpdm
       {
           get { return _dqfpdm; }
           set { _dqfpdm = value; }
       }

       /// <summary>
       /// 对应的DISCODE/发票号码
       /// </summary>
       private string _dqfphm;
       public string dqfphm
       {
           get { return _dqfphm; }
           set { _dqfphm = value; }
       }

       /// <summary>
       /// 发票开具状态
       /// </summary>
       private string _fpkj_zt;
       /// <summary>
       /// The status code and its text description are set separately; this class does not derive
       /// one from the other.
       /// </summary>
       public string fpkj_zt
       {
           get { return _fpkj_zt; }
           set { _fpkj_zt = value; }
       }

       /// <summary>
       /// 发票状态中文描述
       /// </summary>
       private string _fpzt_ms;
       public string fpzt_ms
       {
           get { return _fpzt_ms; }
           set { _fpzt_ms = value; }
       }

       /// <summary>
       /// 二维码
       /// </summary>
       private string _ewm;
       public string ewm
       {
           get { return _ewm; }
           set { _ewm = value; }
       }

       /// <summary>
       /// 明细数量
       /// </summary>
       private string _mxsl;
       /// <summary>
       /// Kept as text and not tied to fpkj_xmxxs, so setting one never updates the other, and an
       /// mxsl of "3" can sit beside an array of two items.
       /// </summary>
       public string mxsl
       {
            get { return _mxsl; }
            set { _mxsl = value; }
       }

       /// <summary>
       /// 校验码
       /// </summary>
       private string _jym;
       public string jym
       {
           get { return _jym; }
           set { _jym = value; }
       }

       /// <summary>
       /// 机器编号
       /// </summary>
       private string _jqbh;
       public string jqbh
       {
           get { return _jqbh; }
           set { _jqbh = value; }
       }

       /// <summary>
       /// 备用字段1
       /// </summary>
       private string _byzd1;
       /// <summary>
       /// The five spare fields carry no meaning inside this class and are stored and returned
       /// unchanged.
       /// </summary>
       public string byzd1
       {
           get { return _byzd1; }
           set { _byzd1 = value; }
       }

       /// <summary>
       /// 备用字段2
       /// </summary>
       private string _byzd2;
       public string byzd2
       {
           get { return _byzd2; }
           set { _byzd2 = value; }
       }

       /// <summary>
       /// 备用字段3
       /// </summary>
       private string _byzd3;
       public string byzd3
       {
           get { return _byzd3; }
           set { _byzd3 = value; }
       }

       /// <summary>
       /// 备用字段4
       /// </summary>
       private string _byzd4;
       public string byzd4
       {
           get { return _byzd4; }
           set { _byzd4 = value; }
       }

       /// <summary>
       /// 备用字段5
       /// </summary>
       private string _byzd5;
       public string byzd5
       {
           get { return _byzd5; }
           set { _byzd5 = value; }
       }

       /// <summary>
       /// 项目
       /// </summary>
       private Saas_H5_Interface.H5_Saas.SaaSJsonModel.Lanvirex_InvoiceData_QueryBackItem[] _fpkj_xmxxs;
       /// <summary>
       /// Null until assigned. The setter keeps the array reference it receives, so later changes
       /// to that array's elements are seen through this property. An empty array means a record
       /// with no items, which differs from a null, unset one.
       /// </summary>
       public Saas_H5_Interface.H5_Saas.SaaSJsonModel.Lanvirex_InvoiceData_QueryBackItem[] fpkj_xmxxs
       {
           get { return _fpkj_xmxxs; }
           set { _fpkj_xmxxs = value; }
       }
    }
}
