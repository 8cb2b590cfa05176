using System.Collections.Generic;

namespace InterfaceModel.FPCModel
{
    #region FPCSBackBean
    /// <summary>
    /// FPCHzjx类
    /// </summary>
    public class SummaryJxRow
    {
        /// <summary>
        /// 发票认证汇总企业税号
        /// </summary>
        public string qysh = "";
        /// <summary>
        /// 蓝票校验后更新1，红票更新2
        /// </summary>
        public string gxzt = "";
        /// <summary>
        /// 1表示实际免抵 2表示免抵免退 3表示应征不征
        /// </summary>
        public string rzlx = "";
        /// <summary>
        /// 已经认证1 未认证0
        /// </summary>
        public string rzzt = "";
        /// <summary>
        /// 发票份数 统一0               
        /// </summary>
        public string fs = "";
        /// <summary>
        /// 金额
        /// </summary>
        public string je = "";
        /// <summary>
        /// 税额
        /// </summary>
        public string se = "";
        /// <summary>
        /// 有效税额 统一0
        /// </summary>
        public string yxse = "";
        /// <summary>
        /// 价税合计
        /// </summary>
        public string jshj = "";
        /// <summary>
        /// 格式yyyy-MM
        /// </summary>
        public string ssyf = "";
    }

    public class SummaryXxRow
    {
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string qysh = "";
        /// <summary>
        /// 发票种类发票种类（1-增值税专用发票；2-货运运输业增值税专用发票；3-机动车销售统一发票）
        /// </summary>
        public string fpzl = "";
        public string zcfs = "";
        /// <summary>
        /// 网上发票、网厅发票,移动端发票,APP发票,手机发票
        /// </summary>
        public string zffs = "";
        /// <summary>
        /// 金额
        /// </summary>
        public string je = "";
        /// <summary>
        /// 税额
        /// </summary>
        public string se = "";
        /// <summary>
        /// 价税合计
        /// </summary>
        public string jshj = "";
        /// <summary>
        /// 数据所属年月，格式：yyyy-MM
        /// </summary>
        public string ssyf = "";
    }

    /// <summary>
    /// 企业信息
    /// </summary>
    public class FPCQyxx
    {
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string qysh = "";
        /// <summary>
        /// 认证类型，分为：1：税务端认证流程；2：银行端发票认证及抵扣流程，默认：1
        /// </summary>
        public string qylx = "";
        /// <summary>
        /// 所属月份 格式：yyyy-MM
        /// </summary>
        public string ssyf = "";
        /// <summary>
        /// 1:在认证流程中，-1：认证流程外
        /// </summary>
        public string jxzt = "";

    }

    #endregion
    #region FPC的Res
    /// <summary>
    /// 接口返回结果
    /// </summary>
    public class ApiResult
    {
        /// <summary>
        /// 成功为200，失败为400，400以上的都是失败，结果异常是5000
        /// </summary>
        public string code = "";
        public string message = "";

    }
    /// <summary>
    /// FPC的addFpxxdata类
    /// </summary>
    public class addFpxxdata
    {


        /// <summary>
        /// 平台上传发票成功条数
        /// </summary>
        public string cgzs = "";
        /// <summary>
        /// 平台上传发票失败条数
        /// </summary>
        public string sbzs = "";
        /// <summary>
        /// 平台上传发票成功发票代码号码
        /// </summary>
        public List<addFpxxfpxx> cgfpxx = new List<addFpxxfpxx>();
        /// <summary>
        /// 平台上传发票失败发票代码及失败原因
        /// </summary>
        public List<addFpxxfpxx> sbfpxx = new List<addFpxxfpxx>();
    }
    /// <summary>
    /// 发票代码
    /// </summary>
    public class addFpxxfpxx
    {
        public string fpdm = "";
        public string fphm = "";
        public string sbyy = "";

    }
    /// <summary>
    /// FPC的addFpxxRes类
    /// </summary>
    public class addFpxxRes:ApiResult
    {
        public addFpxxdata data = new addFpxxdata();
    }


    #endregion
    #region SBXX的Res

    /// <summary>
    /// FPC的addSbxxdata类
    /// </summary>
    public class addSbxxdata
    {
        /// <summary>
        /// 平台上传设备信息成功条数
        /// </summary>
        public string cgs = "";
        /// <summary>
        /// 平台上传设备信息失败条数
        /// </summary>
        public string sbs = "";
        /// <summary>
        /// 平台上传设备信息成功企业税号及分机号
        /// </summary>
        public List<addSbxxskxx> cgskxx = new List<addSbxxskxx>();
        /// <summary>
        /// 平台上传设备信息失败企业税号及分机号
        /// </summary>
        public List<addSbxxskxx> sbskxx = new List<addSbxxskxx>();
    }


    /// <summary>
    /// 设备信息
    /// </summary>
    public class addSbxxskxx
    {
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh = "";
        /// <summary>
        /// 分机号
        /// </summary>
        public string fjh = "";
        public string sbyy = "";

    }

    /// <summary>
    /// SBXX的addSbxxRes类
    /// </summary>
    public class addSbxxRes: ApiResult
    {
        public addSbxxdata data = new addSbxxdata();
    }
    #endregion

    #region getFpMx的Res
    public class InvoiceItem
    {
        public string mxzt="";
        public string fpdm="";
        public string fphm="";
    }
    public class fpMXRes : ApiResult
    {
        public List<InvoiceItem> data = new List<InvoiceItem>();
    }
    #endregion


    #region XxfpByPage的Res
    public class XxfpByPage
    {
        public string qysh = "";
        public string kprqq = "";
        public string kprqz = "";
        public string fpzl = "";
        public string kplx = "";
        public string gfmc = "";
        public string fpdm = "";
        public string fphm = "";
        public string zhsl = "";
        public int current = 1;
        public int size = 0;
    }

    public class XxfpByPageRes : ApiResult
    {
        public XxfpByPagedata data = new XxfpByPagedata();
    }

    public class XxfpByPagedata
    {
        public string total = "";
        public string size = "";
        public string current = "";
        public string searchCount = "";
        public string pages = "";
    }
    #endregion


    #region 网络状态
    public class getNetStatusRes : ApiResult
    {
        public bool data = false;
    }
    #endregion

    #region 开票信息上传
    /// <summary>
    /// 上传的开票信息（SaasFuncs 由 FPKJXX / FPKJXXBack 转换）
    /// </summary>
    public class FPCkpxx
    {
        public string bmb_bbh = "";
        public string bz = "";
        public string chyy = "";
        public string cplx = "";
        public string cxkpbz = "";
        public string ddh = "";
        public string ddzt_code = "";
        public string ddzt_msg = "";
        public string dkbz = "";
        public string dybz = "";
        public string fhr = "";
        public string fjh = "";
        public string fp_dm = "";
        public string fp_hm = "";
        public string fply = "";
        public string fpqqlsh = "";
        public string fpzl_dm = "";
        public string ghf_dzdh = "";
        public string ghf_email = "";
        public string ghf_nsrsbh = "";
        public string ghf_sj = "";
        public string ghf_yhzh = "";
        public string ghfmc = "";
        public string ghfqylx = "";
        public string gxsj = "";
        public string hjbhsje = "";
        public string hjse = "";
        public string hy_dm = "";
        public string hy_mc = "";
        public string id = "";
        public string is_web_cache = "";
        public string jffs = "";
        public string jym = "";
        public string kphjje = "";
        public string kplx = "";
        public string kprq = "";
        public string kpxm = "";
        public string kpy = "";
        public string nsrmc = "";
        public string nsrsbh = "";
        public string pdf_file = "";
        public string pdf_url = "";
        public string pydm = "";
        public string qd_bz = "";
        public string resultMsg = "";
        public string sgbz = "";
        public string sky = "";
        public string spbmjc_bz = "";
        public string swjg_dm = "";
        public string tschbz = "";
        public string url_lx = "";
        public string xhf_dzdh = "";
        public string xhf_nsrsbh = "";
        public string xhf_yhzh = "";
        public string xhfmc = "";
        public string yfp_dm = "";
        public string yfp_hm = "";
        public List<FPCkpxx_mx> fpkjmx = new List<FPCkpxx_mx>();
    }

    public class FPCkpxx_mx
    {
        public string FPQQLSH = "";
        public string FPHXZ = "";
        public string fpmxxh = "";
        public string xmmc = "";
        public string xmdw = "";
        public string GGXH = "";
        public string XMSL = "";
        public string HSBZ = "";
        public string XMDJ = "";
        public string spBM = "";
        public string ZXBM = "";
        public string yhzcbs = "";
        public string LSLBS = "";
        public string ZZSTSGL = "";
        public string XMJE = "";
        public string SL = "";
        public string SE = "";
        public string KCE = "";
    }
    #endregion

    public class bdEntMessage
    {
        /// <summary>
        /// 地址电话
        /// </summary>
        public string dzdh;
        /// <summary>
        /// 企业名称
        /// </summary>
        public string qymc;
        /// <summary>
        /// 企业税号
        /// </summary>
        public string qysh;
        /// <summary>
        /// 银行账号
        /// </summary>
        public string yhzh;
    }
}
