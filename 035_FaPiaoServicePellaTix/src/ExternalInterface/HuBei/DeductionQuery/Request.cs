/*
 * Defines the input forms callers fill in for each portal operation, as public string or int
 * fields with defaults. Validation runs through a virtual Check chain: RequestFather checks the
 * region code, RequestBase adds the taxpayer ID, RequestToken adds the login token, and
 * LoginRequest adds the authorization code and certificate password instead. Each override calls
 * its base first and stops at the first failure, so errMsg describes only one missing field. Most
 * forms inherit from RequestToken without overriding Check, so their own fields are never
 * validated by it.
 */
using Newtonsoft.Json;
using System;

namespace FaPiaoService.PellaTix.ExternalInterface.HuBei.DeductionQuery
{
    #region 面向调用方的请求实体类

    /// <summary>
    /// 请求父类,包含公共字段，所有请求类的父类。
    /// </summary>
    public class RequestFather
    {
        /// <summary>
        /// 地区编码
        /// </summary>
        public string dqbm = "";
        /// <summary>
        /// 检查请求表单数据，只判断当前层及以上父类字段，不检查后继实现。
        /// </summary>
        /// <param name="errMsg">如果检查失败，描述检查失败原因</param>
        /// <returns>如果检查成功，为true；反之为false</returns>
        public virtual bool Check(out string errMsg)
        {
            // errMsg is reset first so that a passing check hands back an empty message rather
            // than null; as an out parameter it must be assigned on every path anyway.
            errMsg = "";
            bool flag = true;
            // IsNullOrWhiteSpace rejects null, empty and whitespace-only codes alike, so a value
            // such as "  " fails just like an unset one.
            if (string.IsNullOrWhiteSpace(this.dqbm))
            {
                errMsg = "地区编码不能为空！";
                flag = false;
            }
            return flag;
        }
    }

    /// <summary>
    /// 请求基类，包含地区编码和企业税号字段。
    /// </summary>
    public class RequestBase : RequestFather
    {
        /// <summary>
        /// 企业税号
        /// </summary>
        public string Cert = "";
        /// <summary>
        /// The region-code check runs before the taxpayer ID check, so a form missing both reports
        /// only the region-code message.
        /// </summary>
        public override Boolean Check(out string errMsg)
        {
            var flag = base.Check(out errMsg);
            // Returning at once keeps the base's errMsg rather than overwriting it with the
            // taxpayer ID message.
            if (flag==false)
            {
                return flag;
            }
            if (string.IsNullOrWhiteSpace(this.Cert))
            {
                errMsg = "企业税号不能为空！";
                flag = false;
            }
            return flag;
        }
    }

    /// <summary>
    /// 请求令牌类，包含地区编码、企业税号和token字段。
    /// </summary>
    public class RequestToken : RequestBase
    {
        /// <summary>
        /// 登录凭证
        /// </summary>
        public string Token = "";
        /// <summary>
        /// Checks run in the order region code, taxpayer ID, token, so a token message appears only
        /// when the first two fields are present.
        /// </summary>
        public override Boolean Check(out string errMsg)
        {
            var flag = base.Check(out errMsg);
            if (flag == false)
            {
                return flag;
            }
            if (string.IsNullOrWhiteSpace(this.Token))
            {
                errMsg = "身份令牌不能为空！";
                flag = false;
            }
            return flag;
        }
    }

    /// <summary>
    /// 统一接口请求类，返回结果也是json
    /// </summary>
    public class FpdkApi_req : RequestToken
    {
        /// <summary>
        /// url, method, body and jm describe the unified call; the Check inherited from
        /// RequestToken ignores them, so blank values pass validation.
        /// </summary>
        public string url = "";
        public string method = "";
        public string body = "";
        public string jm = "";
    }

    #region 扫描型扣减增值税款
    /// <summary>
    /// (扫描型)发票抵扣勾选信息查询请求表单
    /// </summary>
    public class fpbdkgxcx_req : RequestToken
    {
        /// <summary>
        /// page is a string while the page size pagNums is an int; an untouched form carries page
        /// "0" and 100 rows.
        /// </summary>
        public string page = "0";
        public int pagNums = 100;
        public string fpdm = "";
        public string fphm = "";
        /// <summary>
        /// The start date defaults to a fixed value and rq_z to empty, so a caller who sets nothing
        /// still sends a start date.
        /// </summary>
        public string rq_q = "2017-01-01";
        public string rq_z = "";
        public string xfsbh = "";
        public string rzzt = "";
        /// <summary>
        /// Code filters from here down default to "-1", which is what the form carries whenever the
        /// caller leaves them alone.
        /// </summary>
        public string fplx = "-1";
        public string glzt = "-1";
        public string sjly = "-1";
        public string fply = "-1";
        public string ycfpbs = "-1";
    }
    #endregion

    #region 全电型抵扣勾选存储
    /// <summary>
    /// (全电型)抵扣勾选统计设置请求表单
    /// </summary>
    public class fpdkgxcx_req : fpbdkgxcx_req
    {
        /// <summary>
        /// Inherits every field and default of the scan-type query form and only adds fpzt, which
        /// defaults to "-1" like the other code filters.
        /// </summary>
        public string fpzt = "-1";
    }
    #endregion

    #region 无需勾选认证
    /// <summary>
    /// 无需勾选认证请求表单
    /// </summary>
    public class wdgxrq_fpcx_req : RequestToken
    {
        public string page = "0";//检索的页码
        public int pagNums = 100;
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string kprq_q = "";//开票日期起始日期
        /// <summary>
        /// DateTime.Now is read when the form object is created, not when it is checked or used, so
        /// a form built late one day and used after midnight still carries the earlier day in
        /// yyyy-MM-dd form.
        /// </summary>
        public string kprq_z = DateTime.Now.ToString("yyyy-MM-dd");//开票日期截至日期
        public string fply = "-1";
    }
    #endregion

    #region 抵扣勾选申请扣减
    /// <summary>
    /// 抵扣勾选申请扣减统计 请求表单
    /// </summary>
    public class dkgxtj_lssq_fpqd_cx_req : RequestToken
    {
        public string page = "0";//检索的页码
        public int pagNums = 100;
        public string tjyf = "";//统计月份
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string qrrzrq_q = "";//入账日期起始日期
        public string qrrzrq_z = "";//入账日期截至日期
        public string xfsbh = "";//销方识别号
        /// <summary>
        /// Defaults here differ from the scan forms: fply starts at "0", qt at "dq" and fplb at
        /// "01", while fly keeps "-1".
        /// </summary>
        public string fply = "0";//发票来源
        public string qt = "dq";
        public string fplb = "01";//发票类别
        public string fly = "-1";//发票来源
    }
    #endregion

    #region 抵扣勾选申请扣减设置
    /// <summary>
    /// 抵扣勾选申请扣减统计 请求实体
    /// </summary>
    public class fpdkgxtj_req : RequestToken
    {
        public string fpdm = "";//发票代码

        public string fphm = "";//发票号码
        public string kprq = "";//开票日期
        public string zt = "";//状态、操作类型（1：抵扣勾选申请扣减；0：撤销抵扣勾选申请扣减）
        public string yxse = "";
    }
    #endregion

    #region 全部发票勾选信息查询
    /// <summary>
    /// 抵扣勾选状态 请求表单
    /// </summary>
    public class fppldkgxcx_req : RequestToken
    {
        /// <summary>
        /// The same nine filter fields, all empty by default, recur in the download and select-all
        /// forms below; the download form only adds dir.
        /// </summary>
        public string kprq_q = "";//开票日期
        public string kprq_z = "";//开票日期
        public string hxrq_q = "";//核销日期
        public string hxrq_z = "";//核销日期
        public string xfsbh = "";//销方公司
        public string hxzt = "";//核销状态
        public string gxrq_q = "";//勾选起始日期
        public string gxrq_z = "";
        public string fply = "";
    }
    #endregion

    #region 全部发票勾选信息下载
    /// <summary>
    /// 发票下载请求表单
    /// </summary>
    public class fppldkgxxz_req : RequestToken
    {
        public string kprq_q = "";//开票日期
        public string kprq_z = "";//开票日期
        public string hxrq_q = "";//核销日期
        public string hxrq_z = "";//核销日期
        public string xfsbh = "";//销方公司
        public string hxzt = "";//核销状态
        public string gxrq_q = "";//勾选起始日期
        public string gxrq_z = "";
        public string fply = "";
        /// <summary>
        /// dir is not covered by Check, so an empty save directory passes validation.
        /// </summary>
        public string dir = "";//文件保存目录
    }
    #endregion

    #region 发票全部数据勾选
    /// <summary>
    /// 全部发票勾选 请求表单
    /// </summary>
    public class fppldkgx_qbgx_req : RequestToken
    {
        public string kprq_q = "";//开票日期
        public string kprq_z = "";//开票日期
        public string hxrq_q = "";//核销日期
        public string hxrq_z = "";//核销日期
        public string xfsbh = "";//销方公司
        public string hxzt = "";//核销状态
        public string gxrq_q = "";//勾选起始日期
        public string gxrq_z = "";
        public string fply = "";
    }
    #endregion

    #region 无需勾选认证统计设置
    /// <summary>
    /// 发票批量配置无需统计请求表单
    /// </summary>
    public class fpbdkgxtj_req : RequestToken
    {
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string kprq = "";//开票日期
        public string zt = "";//状态（1：无需认证；0：撤销无需认证）
        public string se = "";
        public string bdkyy = "";
    }
    #endregion

    #region 异常抵扣申请
    /// <summary>
    /// 异常抵扣申请查询请求表单
    /// </summary>
    public class yqdksq_cx_req : RequestToken
    {
        /// <summary>
        /// Unlike the paged forms above, page defaults to empty here and there is no page-size
        /// field.
        /// </summary>
        public string page = "";//页码
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string lrrq_q = "";//录入日期起始
        public string lrrq_z = "";//录入日期终止
        public string xfsbh = "";//销方识别号
        public string sqzt = "";//申请状态
        public string fplx = "";//发票类型
    }
    #endregion

    #region /所管任务-抵扣勾选-异常抵扣申请/税管员二次审核
    /// <summary>
    /// Carries one invoice's identifying and amount fields as strings; none of them is checked,
    /// only the inherited region code, taxpayer ID and token.
    /// </summary>
    public class yqdksq_sglr_req : RequestToken
    {
        public string fpdm = "";
        public string fphm = "";
        public string kprq = "";
        public string je = "";
        public string se = "";
        public string xfsh = "";
    }
    #endregion

    #region 异常勾选情况
    /// <summary>
    /// 异常勾选发票信息 请求表单
    /// </summary>
    public class yqdkgx_cx_req : RequestToken
    {
        public string page = "";//页码
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string rqq = "";//日期起始
        public string rqz = "";//日期终止
        public string xfsbh = "";//销方识别号
        public string gxzt = "";//勾选状态
        public string fplx = "";//发票类型
        public string glzt = "";//管理状态
    }
    #endregion

    #region /所管任务-抵扣勾选-待认证发票勾选
    /// <summary>
    /// Has the same filter set as ckznx_bdkgxcx_req below plus ycfpbs, the only field here with a
    /// non-empty default.
    /// </summary>
    public class ckznx_dkgxcx_req : RequestToken
    {
        public string page = "";//页码
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string rq_q = "";//日期起始
        public string rq_z = "";//日期截至
        public string xfsbh = "";//销方识别号
        public string rzzt = "";//认证状态
        public string znxbh = "";//提醒编号
        public string glzt = "";//管理状态
        public string fpzt = "";//发票状态
        public string ycfpbs = "-1";//有查验结果
    }
    #endregion

    #region /所管任务-审核无异常发票勾选-所管异常
    /// <summary>
    /// 存在异常税收风险发票 查询请求表单
    /// </summary>
    public class ckznx_bdkgxcx_req : RequestToken
    {
        public string page = "";//页码
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string rq_q = "";//日期起始
        public string rq_z = "";//日期截至
        public string xfsbh = "";//销方识别号
        public string rzzt = "";//认证状态
        public string znxbh = "";//提醒编号
        public string glzt = "";//管理状态
        public string fpzt = "";//发票状态
    }
    #endregion

    #region 个人发票数据查询中使用
    /// <summary>
    /// 确认密码请求实体
    /// </summary>
    public class szqrmm_req : RequestToken
    {
        /// <summary>
        /// The password fields are stored as given; Check neither compares them with each other nor
        /// requires any of them.
        /// </summary>
        public string ypassword = "";//原始密码
        public string xpassword = "";//新密码
        public string qrpassword = "";//确认密码
        public string confirpassword = "";//重复
        public string question = "";//密码提示问题
        public string answer = "";//密码提示答案
    }
    #endregion

    #region 已提交确认发票信息查询
    /// <summary>
    /// 已提交确认统计发票信息查询请求表单
    /// </summary>
    public class dkgxtj_lssq_fpqd_yc_cx_req : RequestToken
    {
        public string page = "";//检索的页码
        public int pagNums = 100;
        public string tjyf = "";//统计月份
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string kprq_q = "";//开票日期起始日期
        public string kprq_z = "";//开票日期截至日期
        public string qt = "";
        public string fplb = "";
        public string fply = "";//发票来源
    }
    #endregion

    #region http代理请求
    /// <summary>
    /// 电子申报http请求
    /// </summary>
    public class pelteria_post_dl_req : RequestFather
    {
        /// <summary>
        /// This form derives from RequestFather, so Check requires only dqbm; dl_url, webforms and
        /// filepath have no initializer and stay null unless set.
        /// </summary>
        public string dl_url;
        public string webforms;
        public string filepath;
    }
    #endregion

    #region 查询待办
    /// <summary>
    /// 查询待办请求实体
    /// </summary>
    public class dpcx_req : RequestToken
    {
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string fply = "";//发票来源 /所管任务
    }
    #endregion

    #region 待认证发票查询
    /// <summary>
    /// 待认证发票提醒-详情 请求表单
    /// </summary>
    public class ckznx_fpcx_req : RequestToken
    {
        public string page = "";//页码
        public string znxbh = "";//提醒编号
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
    }
    #endregion

    #region 发票需求申请
    /// <summary>
    /// 发票需求申请查询 请求表单
    /// </summary>
    public class fpxz_cx_req : RequestToken
    {
        public string page = "";//页码
        /// <summary>
        /// The page size here is named pageNums, unlike pagNums in the other paged forms, so code
        /// that sets it by name must use this spelling.
        /// </summary>
        public int pageNums = 100;
        public string sqrqq = "";//申请日期起始
        public string sqrqz = "";//申请日期截至
        public string fplx = "";//发票类型
        public string sjlx = "";//数据类型
    }
    #endregion

    #region 发票需求申请
    /// <summary>
    /// 发票需求申请 请求表单
    /// </summary>
    public class fpxz_sq_req : RequestToken
    {
        public string sjlxs = "";//20数据类型
        public string fplxs = "";//01,021,15,03,04,10,11,14,41,42 13取消
        public string kprqq = "";//开票日期起始
        public string kprqz = "";//开票日期截至
        public string jymm = "";//交易密码
    }
    #endregion

    #region 发票需求申请查询发票
    /// <summary>
    /// 发票查询 请求表单
    /// </summary>
    public class fpxz_fpcx_req : RequestToken
    {
        public string fply = "";//发票来源
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string kprq = "";//开票日期
        public string sjlx = "";//数据类型
        public string fplx = "";//发票类型
    }
    #endregion

    #region 统计更新发票查询
    /// <summary>
    /// 统计更新发票查询 请求表单
    /// </summary>
    public class fptsgxcx_req : RequestToken
    {
        public string page = "";//检索的页码
        public int pagNums = 100;
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string rq_q = "";//开票日期起始日期
        public string rq_z = "";//开票日期截至日期
        public string xfsbh = "";//销方识别号
        /// <summary>
        /// Every status and source filter defaults to "-1", while isdb is an int defaulting to 0;
        /// Fxzt is capitalised, unlike the other fields.
        /// </summary>
        public string gxzt = "-1";//勾选状态
        public string fplx = "-1";//发票类型
        public string glzt = "-1";//管理状态
        public string fpzt = "-1";//发票状态
        public string fply = "-1";//发票来源
        public string xxly = "-1";
        public int isdb = 0;
        public string Fxzt = "-1";
    }
    #endregion

    #region 发票统计更新设置
    /// <summary>
    /// 发票统计更新设置 请求表单
    /// </summary>
    public class fptsgxtj_req : RequestToken
    {
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string kprq = "";//开票日期
        public string zt = "";//状态、操作类型（1：统计更新；0：撤销统计更新）
    }
    #endregion

    #region 统计勾选范围确认

    #region 申请查询
    /// <summary>
    /// 统计勾选确认发票查询 请求表单
    /// </summary>
    public class tsqrgxcx_req : RequestToken
    {
        public string page = "";//检索的页码
        public int pagNums = 100;
        public string qrzt = "";
        public string fply = "-1";
        public int isdb = 0;//是否退回
    }
    #endregion

    #region 统计勾选范围确认
    /// <summary>
    /// 统计勾选范围确认
    /// </summary>
    public class tsqrgxqr_req : RequestToken
    {
        /// <summary>
        /// Holds only isdb on top of the token fields; its Check is the inherited three-field
        /// chain.
        /// </summary>
        public int isdb = 0;
    }
    #endregion

    
    /// <summary>
    /// 统计勾选发票信息查询请求表单
    /// </summary>
    public class tsgxtj_fpqd_cx_req : RequestToken
    {
        /// <summary>
        /// The download form below has the same fields and defaults, plus dir.
        /// </summary>
        public string page = "";//检索的页码
        public int pagNums = 100;
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string qrrzrq_q = "";//入账日期起始日期
        public string qrrzrq_z = "";//入账日期截至日期
        public string xfsbh = "";//销方识别号
        public string tjyf = "";//统计月份
        public string fply = "-1";//发票来源
        public int isdb = 0;
    }



    /// <summary>
    /// 统计更新(反向) 申请下载表单
    /// </summary>
    public class tsgxtj_fpqd_cxxz_req : RequestToken
    {
        public string page = "";//检索的页码
        public int pagNums = 100;
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string qrrzrq_q = "";//入账日期起始日期
        public string qrrzrq_z = "";//入账日期截至日期
        public string xfsbh = "";//销方识别号
        public string tjyf = "";//统计月份
        public string dir = "";//保存文件路径
        public string fply = "-1";//发票来源
        public int isdb = 0;
    }

    /// <summary>
    /// 抵扣勾选申请扣减统计 发送表单
    /// </summary>
    public class dkgxtj_cxmxxz_req : RequestToken
    {
        /// <summary>
        /// Unlike dkgxtj_lssq_fpqd_cx_req, every field here, including fply, qt and fly, starts
        /// empty.
        /// </summary>
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string qrrzrq_q = "";//入账日期起始
        public string qrrzrq_z = "";//入账日期截至
        public string xfsbh = "";//销方识别号
        public string tjyf = "";//统计月份
        public string fply = "";//发票来源
        public string qt = "";
        public string dir = "";//保存路径
        public string fly = "";//发票来源
    }
    #endregion

    #region 税务事项通知书-抵扣勾选-税务事项通知书/所管任务-抵扣勾选-税务事项通知书
    /// <summary>
    /// 税务事项通知书-抵扣勾选  请求表单
    /// </summary>
    public class swszzh_cx_req : RequestToken
    {
        public string page = "";//检索的页码
        public int pagNums = 100;
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string rq_q = "";//开票日期起始
        public string rq_z = "";//开票日期截至
        public string nsrsbhs = "";//纳税人识别号
        public string zzhlx = "";//通知书类型
        public string fplxs = "";//发票类型
        public string fpzt = "";//发票状态
        public string fply = "";//发票来源
    }

    //税务事项通知书-抵扣勾选导出excel
    public class swszzh_dc_req : RequestToken
    {
        /// <summary>
        /// Mirrors swszzh_cx_req without paging and adds file_path and download; download is the
        /// only field with a non-empty default, "0".
        /// </summary>
        public string file_path = "";
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string rq_q = "";//开票日期起始
        public string rq_z = "";//开票日期截至
        public string nsrsbhs = "";//纳税人识别号
        public string zzhlx = "";//通知书类型
        public string fplxs = "";//发票类型
        public string fpzt = "";//发票状态
        public string fply = "";//发票来源
        public string download = "0";
    }

    #endregion

    #region 异常抵扣申请批量下载
    /// <summary>
    /// 异常抵扣申请批量下载 请求表单
    /// </summary>
    public class yqdksq_pldr_req : RequestToken
    {
        /// <summary>
        /// 查询时有用
        /// </summary>
        public string Nsrmc = "";
    }
    #endregion

    #region 无UKey校对模式确认授权码及跨省抵扣勾选申请扣减统计(旧接口,已废弃)
    public class qrqm_no_ukey_req : RequestToken
    {
        /// <summary>
        /// Password defaults to empty and is not part of Check.
        /// </summary>
        public string Password = "";

    }
    #endregion

    //发票明细下载
    public class fpmxcx_req : RequestToken
    {
        //销方识别号
        public string xfsh = "";
    }

    #region 抵扣勾选-申请统计-失败，疑似废弃接口,可通过提交结果查询接口替换
    /// <summary>
    /// 已提交确认统计发票查询 请求表单
    /// </summary>
    public class dkgxtj_lssq_yc_tjcx_req : RequestToken
    {
        public string tjyf = "";//统计月份
    }
    #endregion

    #region 统计更新 申请统计查询
    /// <summary>
    /// 统计勾选确认年月数据查询 请求表单
    /// </summary>
    public class tsgxtj_cx_req : RequestToken
    {
        public string tjyf = "";//统计月份
        public int isdb = 0;//是否废弃
    }
    #endregion

    #region 抵扣勾选申请扣减统计 申请年月查询
    public class dkgxtj_lssq_tjcx_req : RequestToken
    {
        public string tjyf = "";//统计月份
    }
    #endregion

    #region 统计需申请后提交的数据
    /// <summary>
    /// 统计需申请后提交的发票信息查询 请求表单
    /// </summary>
    public class dkgxtj_lssq_fpqd_cx_all_req : RequestToken
    {
        public string tjyf = "";//统计月份
        public string fpdm = "";//发票代码
        public string fphm = "";//发票号码
        public string qrrzrq_q = "";//入账日期起始日期
        public string qrrzrq_z = "";//入账日期截至日期
        public string xfsbh = "";//销方识别号
        public string fply = "";//发票来源
        public string qt = "";
    }
    #endregion

    #region 口令检查及地区查询
    /// <summary>
    /// 口令检查请求实体
    /// </summary>
    public class checkPassword_req
    {
        /// <summary>
        /// checkPassword_req and getDq_byCert_req do not derive from RequestFather, so they have no
        /// Check method and their single field stays null unless set.
        /// </summary>
        public string passwrod;
    }

    /// <summary>
    /// 按企业税号查询地区请求实体
    /// </summary>
    public class getDq_byCert_req
    {
        public string Cert;
    }
    #endregion

    #region 登录请求
    /// <summary>
    /// 登录请求类，包含授权码和设备证书口令字段。
    /// </summary>
    public class LoginRequest : RequestFather
    {
        public string sqm = "";//授权码
        public string password = "";//设备证书口令
        /// <summary>
        /// The region code is checked first, then the authorization code, then the password;
        /// because of the else-if a blank password is reported only when sqm is present, so at most
        /// one message comes back.
        /// </summary>
        public override Boolean Check(out string errMsg)
        {
            var flag = base.Check(out errMsg);
            if (flag == false)
            {
                return flag;
            }
            if (string.IsNullOrWhiteSpace(this.sqm))
            {
                errMsg = "授权码不能为空！";
                flag = false;
            }
            else if (string.IsNullOrWhiteSpace(this.password))
            {
                errMsg = "设备证书口令不能为空！";
                flag = false;
            }
            return flag;
        }
    }
    #endregion

    #endregion
}
