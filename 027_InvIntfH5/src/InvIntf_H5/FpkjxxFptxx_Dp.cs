/*
 * Holds the header of one invoice-issuing request as a flat set of string properties: request
 * serial number, order number, seller and buyer details, issuer names, invoice kind and
 * original-invoice references, totals, flags and five reserved slots. Each property only reads and
 * writes its own private field, with no conversion or validation, so every code, flag, date and
 * amount passes through as exactly the text the caller set. FpkjxxParam_Dp carries one instance of
 * this class as its header, next to the array of line items.
 */
using System;
using System.Xml.Serialization;

namespace InvIntf_H5
{
    public class FpkjxxFptxx_Dp
    {
        #region 私有变量
        /// <summary>
        /// The class has no constructor and these fields get no initial values, so any field never
        /// assigned reads back as null rather than as an empty string.
        /// </summary>
        private String _fpqqlsh;
        private String _hzfpxxbbh;
        private String _ddh;
        private String _cplx;
        private String _jffs;
        private String _nsrmc;
        private String _nsrsbh;
        private String _swjg_dm;
        private String _fjh;
        private String _dkbz;
        private String _sgbz;
        private String _pydm;
        private String _kpxm;
        private String _bmb_bbh;
        /// <summary>
        /// Seller (xhf) and buyer (ghf) fields are separate sets of fields, and setting one side
        /// never fills in the other.
        /// </summary>
        private String _xhfmc;
        private String _xhf_nsrsbh;
        private String _xhf_dzdh;
        private String _xhf_yhzh;
        private String _ghfqylx;
        private String _ghfmc;
        private String _ghf_nsrsbh;
        private String _ghf_dzdh;
        private String _ghf_yhzh;
        private String _ghf_email;
        private String _ghf_sj;
        private String _hy_dm;
        private String _hy_mc;
        private String _kpy;
        private String _sky;
        private String _fhr;
        private String _kplx;
        private String _kprq;
        private String _fpzl_dm;
        private String _yfp_dm;
        private String _yfp_hm;
        private String _qd_bz;
        private String _chyy;
        private String _tschbz;
        /// <summary>
        /// The three totals are kept as text, so their number format and decimal places are
        /// whatever the caller supplies; nothing here adds hjbhsje and hjse together or compares
        /// them with kphjje.
        /// </summary>
        private String _kphjje;
        private String _hjbhsje;
        private String _hjse;
        private String _bz;
        private String _dybz;
        private String _spbmjc_bz;
        /// <summary>
        /// The five reserved fields have no fixed meaning in this class and are stored like every
        /// other string.
        /// </summary>
        private String _byzd1;
        private String _byzd2;
        private String _byzd3;
        private String _byzd4;
        private String _byzd5;
        #endregion

        #region 属性
        /// <summary>
        /// 发票请求流水号
        /// </summary>
        public String fpqqlsh
        {
            // The value is stored as given, with no uniqueness or length check, so handling a
            // reused serial number is left to whoever consumes the request.
            get { return _fpqqlsh; }
            set { _fpqqlsh = value; }
        }
		
        /// <summary>
        /// 红字发票信息表编号
        /// </summary>
        public String hzfpxxbbh
        {
            get { return _hzfpxxbbh; }
            set { _hzfpxxbbh = value; }
        }
		
        /// <summary>
        /// 订单号：电商平台企业的订单号，开具电子发票时必填
        /// </summary>
        public String ddh
        {
            get { return _ddh; }
            set { _ddh = value; }
        }
		
        /// <summary>
        /// 0：正票
        /// 1：逆向负
        /// 2：红票
        /// 5：失控
        /// </summary>
        public String cplx
        {
            // The setter accepts any string, not only the codes listed above; for example "3" or
            // "" is stored unchanged, and rejecting such a value is up to the consumer.
            get { return _cplx; }
            set { _cplx = value; }
        }
		
        /// <summary>
        /// 0：一般缴费，1：差额征收，2：全电发票换机（全电发票特色业务），只有对应的开票机类型决定能使用这些缴费方式，其他忽略该字段，为空则一般缴费
        /// </summary>
        public String jffs
        {
            // No default is put in here: a null or empty value is kept as it is, and treating it
            // as ordinary payment happens outside this class.
            get { return _jffs; }
            set { _jffs = value; }
        }
		
        /// <summary>
        /// 名称
        /// </summary>
        public String nsrmc
        {
            get { return _nsrmc; }
            set { _nsrmc = value; }
        }
		
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public String nsrsbh
        {
            // This taxpayer number has its own field and is not copied into xhf_nsrsbh or
            // ghf_nsrsbh, so each one must be set on its own.
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
		
        /// <summary>
        /// 税务机关代码
        /// </summary>
        public String swjg_dm
        {
            get { return _swjg_dm; }
            set { _swjg_dm = value; }
        }
		
        /// <summary>
        /// 分机号
        /// </summary>
        public String fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
		
        /// <summary>
        /// 代开标志，0：否 1:是(需要打印代开章)
        /// </summary>
        public String dkbz
        {
            // The flag is held as the text "0" or "1" rather than as a bool, so a value such as
            // "true" would also be stored without complaint.
            get { return _dkbz; }
            set { _dkbz = value; }
        }
		
        /// <summary>
        /// 收购标志，0：否 1:是
        /// </summary>
        public String sgbz
        {
            get { return _sgbz; }
            set { _sgbz = value; }
        }
		
        /// <summary>
        /// 平台代码,在提供协税服务时，由平台提供该值，用于标识票种与渠道的关系，发票开具时，如配置平台代码，则必传输且要正确
        /// </summary>
        public String pydm
        {
            // Whether this value is required depends on the consumer's configuration; the property
            // itself never enforces it.
            get { return _pydm; }
            set { _pydm = value; }
        }
		
        /// <summary>
        /// 开票项目
        /// </summary>
        public String kpxm
        {
            get { return _kpxm; }
            set { _kpxm = value; }
        }
		
        /// <summary>
        /// 编码表版本号
        /// </summary>
        public String bmb_bbh
        {
            get { return _bmb_bbh; }
            set { _bmb_bbh = value; }
        }
		
        /// <summary>
        /// 销货方名称
        /// </summary>
        public String xhfmc
        {
            get { return _xhfmc; }
            set { _xhfmc = value; }
        }
		
        /// <summary>
        /// 销货方-识别号
        /// </summary>
        public String xhf_nsrsbh
        {
            // The seller's identification number is set on its own and may differ from nsrsbh,
            // because the class never syncs the two.
            get { return _xhf_nsrsbh; }
            set { _xhf_nsrsbh = value; }
        }
		
        /// <summary>
        /// 销货方-地址电话
        /// </summary>
        public String xhf_dzdh
        {
            get { return _xhf_dzdh; }
            set { _xhf_dzdh = value; }
        }
		
        /// <summary>
        /// 销货方-银行账号
        /// </summary>
        public String xhf_yhzh
        {
            get { return _xhf_yhzh; }
            set { _xhf_yhzh = value; }
        }
		
        /// <summary>
        /// 购货方企业类型
        /// </summary>
        public String ghfqylx
        {
            get { return _ghfqylx; }
            set { _ghfqylx = value; }
        }
		
        /// <summary>
        /// 名称
        /// </summary>
        public String ghfmc
        {
            get { return _ghfmc; }
            set { _ghfmc = value; }
        }
		
        /// <summary>
        /// 购货方-识别号
        /// </summary>
        public String ghf_nsrsbh
        {
            get { return _ghf_nsrsbh; }
            set { _ghf_nsrsbh = value; }
        }
		
        /// <summary>
        /// 地址电话
        /// </summary>
        public String ghf_dzdh
        {
            get { return _ghf_dzdh; }
            set { _ghf_dzdh = value; }
        }
		
        /// <summary>
        /// 银行账号
        /// </summary>
        public String ghf_yhzh
        {
            get { return _ghf_yhzh; }
            set { _ghf_yhzh = value; }
        }
		
        /// <summary>
        /// 电子邮箱
        /// </summary>
        public String ghf_email
        {
            // No format check is done on the email address or the mobile number below; any string,
            // including null, is kept.
            get { return _ghf_email; }
            set { _ghf_email = value; }
        }
		
        /// <summary>
        /// 手机号
        /// </summary>
        public String ghf_sj
        {
            get { return _ghf_sj; }
            set { _ghf_sj = value; }
        }
		
        /// <summary>
        /// 行业分类代码
        /// </summary>
        public String hy_dm
        {
            get { return _hy_dm; }
            set { _hy_dm = value; }
        }
		
        /// <summary>
        /// 行业分类名称
        /// </summary>
        public String hy_mc
        {
            get { return _hy_mc; }
            set { _hy_mc = value; }
        }
		
        /// <summary>
        /// 开票人
        /// </summary>
        public String kpy
        {
            get { return _kpy; }
            set { _kpy = value; }
        }
		
        /// <summary>
        /// 收款人
        /// </summary>
        public String sky
        {
            get { return _sky; }
            set { _sky = value; }
        }
		
        /// <summary>
        /// 复核人
        /// </summary>
        public String fhr
        {
            get { return _fhr; }
            set { _fhr = value; }
        }
		
        /// <summary>
        /// 开票类型
        /// </summary>
        public String kplx
        {
            // kplx and cplx are independent properties; the class does not derive one from the
            // other.
            get { return _kplx; }
            set { _kplx = value; }
        }
		
        /// <summary>
        /// 开票日期
        /// </summary>
        public String kprq
        {
            // The date is a plain string and is never parsed, so its format, for example
            // "20240101" against "2024-01-01", depends only on the caller.
            get { return _kprq; }
            set { _kprq = value; }
        }
		
        /// <summary>
        /// 发票种类代码
        /// </summary>
        public String fpzl_dm
        {
            get { return _fpzl_dm; }
            set { _fpzl_dm = value; }
        }
		
        /// <summary>
        /// 原发票代码
        /// </summary>
        public String yfp_dm
        {
            // The original invoice code and number are separate properties, and nothing requires
            // both to be set together, even when cplx holds a red-invoice code.
            get { return _yfp_dm; }
            set { _yfp_dm = value; }
        }
		
        /// <summary>
        /// 原发票号码
        /// </summary>
        public String yfp_hm
        {
            get { return _yfp_hm; }
            set { _yfp_hm = value; }
        }
		
        /// <summary>
        /// 清单标识 0:非清单;1:清单 为1时,方法的返回值会返回清单编号
        /// </summary>
        public String qd_bz
        {
            // The flag is stored as text; returning a list number when it is "1" is the consumer's
            // behaviour, not something this property does.
            get { return _qd_bz; }
            set { _qd_bz = value; }
        }
		
        /// <summary>
        /// 冲红原因
        /// </summary>
        public String chyy
        {
            get { return _chyy; }
            set { _chyy = value; }
        }
		
        /// <summary>
        /// 特殊冲红标志 0-否；1-是
        /// </summary>
        public String tschbz
        {
            // Like the other flags, it accepts any string, and only "0" and "1" carry the meaning
            // described above.
            get { return _tschbz; }
            set { _tschbz = value; }
        }
		
        /// <summary>
        /// 开票合计金额
        /// </summary>
        public String kphjje
        {
            // The amount reads back exactly as it was written: "100.00" stays "100.00" and "100"
            // stays "100", with no rounding or normalising.
            get { return _kphjje; }
            set { _kphjje = value; }
        }
		
        /// <summary>
        /// 不含税金额
        /// </summary>
        public String hjbhsje
        {
            get { return _hjbhsje; }
            set { _hjbhsje = value; }
        }
		
        /// <summary>
        /// 总税额
        /// </summary>
        public String hjse
        {
            get { return _hjse; }
            set { _hjse = value; }
        }
		
        /// <summary>
        /// 备注
        /// </summary>
        public String bz
        {
            get { return _bz; }
            set { _bz = value; }
        }
		
        /// <summary>
        /// 打印标志:0（不打印）\\1（打印）
        /// </summary>
        public String dybz
        {
            // The documented values are "0" and "1"; anything else is stored unchanged and left
            // for the consumer to interpret.
            get { return _dybz; }
            set { _dybz = value; }
        }
		
        /// <summary>
        /// 商品编码检测标志
        /// </summary>
        public String spbmjc_bz
        {
            // The check flag is only carried here; no product-code check runs in this class.
            get { return _spbmjc_bz; }
            set { _spbmjc_bz = value; }
        }
		
        /// <summary>
        /// 保留字段1
        /// </summary>
        public String byzd1
        {
            // The reserved values pass through unchanged, and this class never writes to them
            // itself.
            get { return _byzd1; }
            set { _byzd1 = value; }
        }
		
        /// <summary>
        /// 保留字段2
        /// </summary>
        public String byzd2
        {
            get { return _byzd2; }
            set { _byzd2 = value; }
        }
		
        /// <summary>
        /// 保留字段3
        /// </summary>
        public String byzd3
        {
            get { return _byzd3; }
            set { _byzd3 = value; }
        }
		
        /// <summary>
        /// 保留字段4
        /// </summary>
        public String byzd4
        {
            get { return _byzd4; }
            set { _byzd4 = value; }
        }
		
        /// <summary>
        /// 保留字段5
        /// </summary>
        public String byzd5
        {
            get { return _byzd5; }
            set { _byzd5 = value; }
        }
        #endregion
    }

}
