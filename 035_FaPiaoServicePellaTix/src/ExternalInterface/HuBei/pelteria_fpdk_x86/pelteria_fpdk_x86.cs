/*
 * Wraps the functions of the native x86 library pelteria_fpdk_x86.dll behind one lazily created
 * instance, and gives each native call a uniform C# shape: an ErrorCode result, with the reply
 * text and an error message as out values. Most operations have two public overloads that work as
 * a chain. The JSON-string overload deserializes the request into a typed object and forwards it.
 * The typed overload validates that object with Check, passes its fields to the native function,
 * and turns the returned pointer into text through ParseData. DynamicInvoke picks the JSON-string
 * overload by name through reflection, so any operation can be routed from a function name and a
 * request string. GetIns must be called first, because its constructor is the only place the
 * library is initialised.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.ExternalInterface.HuBei.pelteria_fpdk_x86
{
    /// <summary>
    /// Every public method reads only its own arguments, and all three fields are static, so one
    /// instance serves every caller without per-call state.
    /// </summary>
    class pelteria_fpdk_x86
    {
        /// <summary>
        /// Log key passed to each LogHelper.Debug call in DynamicInvoke.
        /// </summary>
        private static string LogFileName = "pelteria_fpdk_x86";
        /// <summary>
        /// Guards only the creation of ins inside GetIns; the native calls themselves run without
        /// any lock.
        /// </summary>
        private static object _lock = new object();
        /// <summary>
        /// Shared instance; it stays null until the first GetIns call and is never reset
        /// afterwards.
        /// </summary>
        private static pelteria_fpdk_x86 ins = null;
        /// <summary>
        /// Used only where an extern declares a text parameter as IntPtr: the question and answer
        /// of szqrmm and the dir of tsgxtj_fpqd_cxxz and dkgxtj_cxmxxz. The converted pointer is
        /// passed straight into the next native call.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr AnsiToUtf8Charp(string ansi_str);//将C#字符串以Ansi格式传入dll中后 需转换为输出
        /// <summary>
        /// Applied by ParseData to every reply pointer before it is read, so each native reply
        /// takes this conversion step.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr Utf8ToAnsiCharp(IntPtr utf8_str);//同理对输出的Intptr格式转换为Ansi 用Marshal.PtrToStringAnsi()转换为字符串
        /// <summary>
        /// All externs below use stdcall with ANSI string marshalling, and nearly all return an
        /// IntPtr that is handed to ParseData.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr getDq_byCert(string Cert);//根据证书获取税号，可用于判断开机状态或登录
        /// <summary>
        /// Called once, from the private constructor, so every later native call runs after this
        /// initialisation.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern void fpdk_init(string csr_ymbb, string cstr_cookie_url, string cstr_proxy); //设置和初始化页面版本
        /// <summary>
        /// sqm, dqbm and password are all plain strings, so a caller that swaps two of them still
        /// compiles; only the wrapper's argument order keeps them right.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr get_login(string sqm, string dqbm, string password); //用户登录
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr get_index_msg(string dqbm, string Token, string Cert);//获取店铺登录后显示的基础信息，重空白发票、可开额度、已开票种上限
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr get_index_fps( string dqbm, string Token, string Cert);//该接口返回各类空白发票种类及数量，用于查询未领空白发票的种类及数量简要信息
        #region 接受确认管理
        /// <summary>
        /// page is a string while pagNums is an int; the wrapper copies both unchanged from
        /// fpdkgxcx_req.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpdkgxcx(string dqbm, string Token, string Cert, string page, int pagNums, string fpdm, string fphm, string rq_q, string rq_z, string xfsbh, string rzzt, string fplx, string glzt, string fpzt, string sjly, string fply);//查询发票接受确认 
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpdkgxtj(string dqbm, string Token, string Cert, string fpdm, string fphm, string kprq, string zt, string yxse);// 单张接受确认
        #endregion
        #region 批量确认管理
        /// <summary>
        /// Takes the three common fields plus nine filters and no paging arguments.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fppldkgxcx(string dqbm, string Token, string Cert, string kprq_q, string kprq_z, string hxrq_q, string hxrq_z, string xfsbh, string hxzt, string gxrq_q, string gxrq_z, string fply);//批量确认查询
        /// <summary>
        /// dir is declared as an ordinary string here, unlike the IntPtr dir of the later download
        /// externs.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fppldkgxxz(string dqbm, string Token, string Cert, string kprq_q, string kprq_z, string hxrq_q, string hxrq_z, string xfsbh, string hxzt, string gxrq_q, string gxrq_z, string fply, string dir);//批量确认下载
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fppldkgxsc(string dqbm, string Token, string Cert);//批量确认删除
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fppldkgx_qbgx(string dqbm, string Token, string Cert, string kprq_q, string kprq_z, string hxrq_q, string hxrq_z, string xfsbh, string hxzt, string gxrq_q, string gxrq_z, string fply);//全部查询统一结果收集
        #endregion
        #region 不得抵扣管理
        /// <summary>
        /// Differs from fpdkgxcx by having no fpzt parameter; the shared fields keep the same
        /// relative order.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpbdkgxcx(string dqbm, string Token, string Cert, string page, int pagNums, string fpdm, string fphm, string rq_q, string rq_z, string xfsbh, string rzzt, string fplx, string glzt, string sjly, string fply);//查询发票不得抵扣
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpbdkgxtj(string dqbm, string Token, string Cert, string fpdm, string fphm, string kprq, string zt, string se, string bdkyy);//不得抵扣原因
        #endregion
        /// <summary>
        /// 我的勾选日期发票查询
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr wdgxrq_fpcx(string dqbm, string Token, string Cert, string page, int pagNums, string fpdm, string fphm, string kprq_q, string kprq_z, string fply);
        #region 已抵扣申请管理
        /// <summary>
        /// page is passed, but there is no pagNums argument in this signature.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr yqdksq_cx(string dqbm, string Token, string Cert, string page, string fpdm, string fphm,string lrrq_q,string lrrq_z, string xfsbh, string sqzt, string fplx);//已抵扣申请查询
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr yqdksq_sglr(string dqbm, string Token, string Cert, string fpdm, string fphm, string kprq, string je, string se, string xfsh);//已抵扣申请手工录入
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr yqdksq_pldr(string dqbm, string Token, string Cert, string Nsrmc);//已抵扣申请批量录入
        #endregion
        #region 已抵扣勾选管理
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr yqdkgx_cx(string dqbm, string Token, string Cert,string page, string fpdm, string fphm, string rqq, string rqz, string xfsbh, string gxzt, string fplx, string glzt);//已抵扣勾选查询
        #endregion
        #region 不动产前置查询
        /// <summary>
        /// Same thirteen-parameter shape as ckznx_bdkgxcx below; only the native entry point
        /// differs.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr ckznx_dkgxcx(string dqbm, string Token, string Cert, string page, string fpdm,string fphm,string rq_q, string rq_z, string xfsbh, string rzzt, string znxbh, string glzt, string fpzt);//抵扣勾选查询
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr ckznx_bdkgxcx(string dqbm, string Token, string Cert, string page, string fpdm, string fphm, string rq_q, string rq_z, string xfsbh, string rzzt, string znxbh, string glzt, string fpzt);//不抵扣勾选查询
        #endregion
        #region 勾选统计
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_dq_cx(string dqbm, string Token, string Cert);//勾选统计当前车次查询
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dq_sqtj(string dqbm, string Token, string Cert);//获取店铺可推荐抵扣的删除发票信息
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr qydaxx(string dqbm, string Token, string Cert);//获取店铺税款所属期
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr czqrmm(string dqbm, string Token, string Cert);//重置确认密码
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr szqrmm(string dqbm, string Token, string Cert, string ypassword, string xpassword, string qrpassword, string confirpassword, IntPtr question, IntPtr answer);//设置确认密码
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr qrqm_no_ukey(string dqbm, string Token, string Cert, string Password);//确认密码（无ukey登录方式）
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dq_cxtj(string dqbm, string Token, string Cert);//勾选统计当前车次查询-纳税店铺
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_lssq_tjcx(string dqbm, string Token, string Cert,string tjyf);//勾选统计查询
        /// <summary>
        /// tjyf comes right after pagNums here, ahead of fpdm and fphm.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_lssq_fpqd_cx(string dqbm, string Token, string Cert, string page, int pagNums, string tjyf, string fpdm, string fphm, string qrrzrq_q, string qrrzrq_z, string xfsbh, string fply, string qt, string fplb, string fly);//待抵确认信息查询
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpmxcx(string dqbm, string Token, string Cert, string xfsh);//获取发票明细
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_lssq_yc_tjcx(string dqbm, string Token, string Cert,string tjyf);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_lssq_fpqd_yc_cx(string dqbm, string Token, string Cert, string page, int pagNums, string tjyf, string fpdm, string fphm, string kprq_q, string kprq_z, string qt, string fplb, string fly);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dpcx(string dqbm, string Token, string Cert, string fpdm, string fphm, string fply);
        #endregion
        #region 发票信息查询
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr ckznx_fpcx(string dqbm, string Token, string Cert, string page, string znxbh, string fpdm, string fphm);
        #endregion
        #region 发票下载与申请
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpxz_cx(string dqbm, string Token, string Cert, string page, int pageNums, string sqrqq, string sqrqz, string fplx, string sjlx);//发票下载查询
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpxz_sq(string dqbm, string Token, string Cert, string sjlxs, string fplxs, string kprqq, string kprqz, string jymm);//发票下载申请
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpxz_fpcx(string dqbm, string Token, string Cert, string fply, string fpdm, string fphm, string kprq,string sjlx,string fplx);//发票下载发票查询
        #endregion
        #region 已退税发票勾选
        /// <summary>
        /// isdb is an int and is the last of seventeen parameters.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fptsgxcx(string dqbm, string Token, string Cert, string page, int pagNums, string fpdm, string fphm, string rq_q, string rq_z, string xfsbh, string gxzt, string fplx, string glzt, string fpzt, string fply, string xxly, int isdb);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fptsgxtj(string dqbm, string Token, string Cert, string fpdm, string fphm, string kprq, string zt);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr tsqrgxcx(string dqbm, string Token, string Cert, string page, int pagNums, string qrzt, string fply, int isdb);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr tsqrgxqr(string dqbm, string Token, string Cert, int isdb);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr tsgxtj_cx(string dqbm, string Token, string Cert, string tjyf, int isdb);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr tsgxtj_fpqd_cx(string dqbm, string Token, string Cert, string page, int pagNums, string fpdm, string fphm, string qrrzrq_q, string qrrzrq_z, string xfsbh, string tjyf, string fply, int isdb);
        /// <summary>
        /// dir is an IntPtr between tjyf and fply.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr tsgxtj_fpqd_cxxz(string dqbm, string Token, string Cert, string page, int pagNums, string fpdm, string fphm, string qrrzrq_q, string qrrzrq_z, string xfsbh, string tjyf, IntPtr dir, string fply, int isdb);
        #endregion
        /// <summary>
        /// dir is an IntPtr between qt and fly.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_cxmxxz(string dqbm, string Token, string Cert, string fpdm, string fphm, string qrrzrq_q, string qrrzrq_z, string xfsbh, string tjyf, string fply, string qt, IntPtr dir, string fly);
        /// <summary>
        /// Takes no arguments at all.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr get_cert();//获取ukey cert
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr get_index_alert(string dqbm, string Token, string Cert);//获取预警信息
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr checkPassword(string passwrod);//检查密码
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr swszzh_cx(string dqbm, string Token, string Cert, string page, int pagNums, string fpdm, string fphm, string rq_q, string rq_z, string nsrsbhs, string zzhlx, string fplxs, string fpzt, string fply);//税务证件号码查询
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr getDllVersion();//获取dll版本
        /// <summary>
        /// Takes dqbm but none of Token or Cert.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr pelteria_post_dl(string dqbm, string dl_url, string webforms, string filepath);//上传多媒体
        #region 2.0新增接口
        /// <summary>
        /// Same filters as dkgxtj_lssq_fpqd_cx without page, pagNums, fplb and fly.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_lssq_fpqd_cx_all(string dqbm, string Token, string Cert, string tjyf, string fpdm, string fphm, string qrrzrq_q, string qrrzrq_z, string xfsbh, string fply, string qt);
        #endregion
        #region common function

        /// <summary>
        /// Result of every public method. Members from 0 to 10 and the negative ones match numeric
        /// replies that ParseData recognises from the library. Members from 81 upward are produced
        /// in this class: IncorrectArgument when a request's Check fails, DeserializeException when
        /// JSON cannot be read, and NoFindFunction and DynamicInvokeException from DynamicInvoke.
        /// </summary>
        public enum ErrorCode
        {
            /// <summary>
            /// Also the result whenever the library's reply is not a bare integer, which ParseData
            /// treats as the payload.
            /// </summary>
            OK = 0,

            InnerError1 = 1,					//未开启服务，请联系技术支持
            InnerError2 = 2,					//UKey错误
            InnerError3 = 3,					//访问综合服务平台失败，检查网络
            InnerError4 = 4,					//未能成功获取综合服务平台正确信息
            InnerError5 = 5,					//Token获取失败，身份验证失败，身份解析不一致
            InnerError6 = 6,					//登录超时，token失效
            InnerError7 = 7,					//其他错误 具体错误信息见robotMsg
            InnerError8 = 8,					//操作无结果返回
            /// <summary>
            /// No switch case produces 10 directly. This member is reached when ParseData folds
            /// replies 100 to 110 into 10, while a literal reply of 10 goes through the default
            /// branch with the unknown-code message and is still cast to this value.
            /// </summary>
            InnerError10 = 10,				//Ukey密码错误
            InnerError_1 = -1,				//密码格式错误
            InnerError_2 = -2,				//获取外网IP失败 返回IP为空！
            InnerError_5 = -5,				//未插入Ukey设备
            InnerError_13 = -13,			//证书客户端未安装
            InnerError_14 = -14,			//证书客户端已安装但服务未启动或启动异常!
            InnerError_30 = -30,			//授权码不等于UKey税号
            InnerError_31 = -31,			//授权码在数据库中不存在或者使用期限过期
            InnerError_32 = -32,			//本地授权码配置文件错误或者授权码服务关闭

            /// <summary>
            /// Returned by the typed overloads before any native call when req.Check fails, with
            /// Check's message left in errMsg.
            /// </summary>
            IncorrectArgument = 81,
            /// <summary>
            /// Returned from DeserializeObject, both for request JSON and for typed reply parsing
            /// in get_login and fpdkgxcx.
            /// </summary>
            DeserializeException = 91,
            /// <summary>
            /// Set only by DynamicInvoke when no public method has the name with a (string, out
            /// string, out string) signature.
            /// </summary>
            NoFindFunction = 95,
            /// <summary>
            /// Set only by DynamicInvoke when reflection or the called method throws.
            /// </summary>
            DynamicInvokeException = 96,
        };

        /// <summary>
        /// Private, so instances can be created only through GetIns. The cookie URL and proxy
        /// arguments are always empty strings, so this class never sets them.
        /// </summary>
        private pelteria_fpdk_x86(string csr_ymbb)
        {
            fpdk_init(csr_ymbb, "", "");
        }

        /// <summary>
        /// Double-checked creation: the outer test skips the lock once ins exists, and the inner
        /// test stops a second thread that also saw null from running fpdk_init again. Only the
        /// first call's csr_ymbb takes effect; a later call with a different version string still
        /// gets the first instance, and the library is not re-initialised.
        /// </summary>
        public static pelteria_fpdk_x86 GetIns(string csr_ymbb)
        {
            // Fast path: after the first successful creation, callers return here without taking
            // _lock.
            if (ins == null)
            {
                lock (_lock)
                {
                    // Re-tested under the lock, because another thread may have created the
                    // instance while this one was waiting.
                    if (ins == null)
                    {
                        ins = new pelteria_fpdk_x86(csr_ymbb);
                    }
                }
            }
            return ins;
        }

        /// <summary>
        /// Turns a library reply into text plus a code. The pointer is first converted by the
        /// library from UTF-8 to ANSI, then read as an ANSI string, then URL-decoded, so percent
        /// escapes become characters and any plus sign becomes a space. A reply that parses as a
        /// whole integer is an error code; anything else is the payload and returns OK with an
        /// empty errMsg.
        /// </summary>
        private static ErrorCode ParseData(IntPtr dllRetPtr, out string resp, out string errMsg)
        {

            // The decoded text is kept in resp even on error, so a failing call returns the
            // numeric string itself, e.g. "-5", alongside the message.
            resp = HttpUtility.UrlDecode(Marshal.PtrToStringAnsi(Utf8ToAnsiCharp(dllRetPtr)));
            //ErrorCode -分为dll错误和全局错误
            //dll错误
            if (int.TryParse(resp, out int retVal))
            {
                switch (retVal)
                {
                    // Cases 1 to 8 line up with InnerError1 to InnerError8, so the cast at the end
                    // gives the matching named member.
                    case 1:
                        errMsg = "综合服务平台127服务未开启，请检查服务";
                        break;
                    case 2:
                        errMsg = "获取CA信息失败，请检查ukey是否插上";
                        break;
                    case 3:
                        errMsg = "访问综合服务平台失败，请检查网络或者重试";
                        break;
                    case 4:
                        errMsg = "未能成功获取综合服务平台正确信息，请重试";
                        break;
                    case 5:
                        errMsg = "Token获取失败，身份认证失败，身份解析不一致";
                        break;
                    case 6:
                        errMsg = "登录超时，token失效";
                        break;
                    case 7:
                        errMsg = "其它错误具体信息";
                        break;
                    case 8:
                        errMsg = "查询失败";
                        break;
                    // The negative cases map one-to-one onto the negative ErrorCode members; -30
                    // to -32 are listed in descending order but all reach their named members.
                    case -1:
                        errMsg = "密码格式错误";
                        break;
                    case -2:
                        errMsg = "无网络连接";
                        break;
                    case -5:
                        errMsg = "未插入设备";
                        break;
                    case -13:
                        errMsg = "税务证书客户端未安装";
                        break;
                    case -14:
                        errMsg = "税务证书已安装但服务未启动或启动异常!";
                        break;
                    case -32:
                        errMsg = "本地sqm_service.ini文件配置错误或者授权码服务被关闭";
                        break;
                    case -31:
                        errMsg = "授权码在授权服务器数据库中不存在或者使用期限到期";
                        break;
                    case -30:
                        errMsg = "授权码不等于ukey的税号";
                        break;
                    default:
                        // Replies from 100 to 110 are read as a wrong UKey password, with the
                        // reply minus 100 as the number of tries left. For example, 103 gives a
                        // message with 3 tries left and is returned as 10, i.e. InnerError10; 100
                        // reports 0 tries left.
                        if (retVal >= 100 && retVal <= 110)
                        {
                            errMsg = "Ukey密码错误," + "还剩" + (retVal - 100) + "次重试机会";
                            retVal = 10;
                        }
                        else
                        {
                            // Any other integer, such as 9 or 42, keeps its raw value and is still
                            // cast, so the result can be an ErrorCode value with no named member.
                            errMsg = "未知的错误代码" + retVal;
                        }
                        break;
                }
            }
            else
            {
                // Non-numeric text is the real result; retVal is forced to 0 so that the cast
                // below yields OK.
                retVal = 0;
                errMsg = "";
            }

            return (ErrorCode)retVal;
        }
        /// <summary>
        /// Wraps Json.NET so that no exception escapes. Success gives OK and an empty errMsg. Any
        /// failure leaves resp at its default and returns DeserializeException, with errMsg holding
        /// the exception message and, on a new line, the text that failed. A null input also ends
        /// up here, because Json.NET rejects a null string.
        /// </summary>
        private static ErrorCode DeserializeObject<T>(string data, out T resp, out string errMsg)
        {
            try
            {
                resp = JsonConvert.DeserializeObject<T>(data);
                errMsg = "";
                return ErrorCode.OK;
            }
            catch (Exception e)
            {
                resp = default(T);
                // Appending the raw data puts the exact text that failed to parse into errMsg.
                errMsg = e.Message + "\r\n" + data;
                return ErrorCode.DeserializeException;
            }
        }

        /// <summary>
        /// Dispatches by name to the public instance method whose parameters are (string, out
        /// string, out string), that is, the JSON-string overload of each operation. Typed
        /// overloads are not matched because their first parameter type differs, and ParseData and
        /// DeserializeObject are not matched because they are private. The lookup is
        /// case-sensitive, so funName must equal a method name exactly, e.g. "get_login".
        /// </summary>
        public ErrorCode DynamicInvoke(string funName, string reqStr, out string respStr, out string errMsg)
        {
            try
            {
                FaPiaoService.PellaTix.CommonBase.LogHelper.Debug(LogFileName, "funName=>" + funName);
                // Only the request length is written; a null request logs 0, and the request body
                // itself is not logged here.
                FaPiaoService.PellaTix.CommonBase.LogHelper.Debug(LogFileName, "reqStr.Length=>" + (reqStr == null ? 0 : reqStr.Length));
                // System.String& is the by-reference string type, which is how reflection
                // represents an out string parameter.
                MethodInfo m = this.GetType().GetMethod(funName, new Type[] { typeof(string), Type.GetType("System.String&"), Type.GetType("System.String&") });
                // A name that exists only with other signatures, such as a typed overload, also
                // ends up here.
                if (m == null)
                {
                    errMsg = "未找到方法：" + funName;
                    respStr = "";
                    return ErrorCode.NoFindFunction;
                }
                // The two empty strings are placeholders: Invoke writes the method's out values
                // back into slots 1 and 2 of this array, which is why they are read from the array
                // afterwards.
                object[] parameters = new object[] { reqStr, "", "" };
                // The target's own ErrorCode passes through unchanged, so a DeserializeException
                // or IncorrectArgument from the called overload surfaces here as that code.
                ErrorCode error = (ErrorCode)m.Invoke(this, parameters);
                respStr = (string)parameters[1];
                errMsg = (string)parameters[2];
                return error;
            }
            catch (Exception e)
            {
                // An exception thrown inside the target arrives wrapped by reflection in
                // TargetInvocationException, so errMsg holds the wrapper's message rather than the
                // inner one.
                errMsg = e.Message;
                respStr = "";
                return ErrorCode.DynamicInvokeException;
            }
        }

        #endregion
        #region method
        //功能    根据证书获取税号，可用于判断开机状态或登录
        /// <summary>
        /// 功能    根据证书获取税号，可用于判断开机状态或登录
        /// </summary>
        /// <param name="req"></param>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public ErrorCode getDq_byCert(getDq_byCert_req req, out string respStr, out string errMsg)
        {
            // Only Cert is sent. The call binds to the extern, not to a wrapper, because its
            // single argument is a plain string.
            var a = getDq_byCert(req.Cert);
            return ParseData(a, out respStr, out errMsg);
        }
        /// <summary>
        /// 功能    根据证书获取税号，可用于判断开机状态或登录
        ///
        /// </summary>
        /// <param name="reqStr"></param>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public ErrorCode getDq_byCert(string reqStr, out string respStr, out string errMsg)
        {
            // JSON path: if the request cannot be deserialized, the method returns
            // DeserializeException with an empty respStr and never calls the library.
            var code = DeserializeObject(reqStr, out getDq_byCert_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                // Overload resolution picks the typed wrapper here, not the extern, because the
                // argument is a getDq_byCert_req followed by out parameters.
                code = this.getDq_byCert(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode get_login(LoginRequest req, out string respStr, out string errMsg)
        {
            // Check runs before anything reaches the library. On failure respStr is still
            // assigned, because C# requires every out parameter to be set before returning.
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // RegionCode fills the extern's dqbm slot between sqm and password. All three are
            // strings, so a reordered call would compile and send the values to the wrong
            // parameters.
            var a = get_login(req.sqm, req.RegionCode, req.password);
            return ParseData(a, out respStr, out errMsg);
        }

        public ErrorCode get_login(string reqStr, out string respStr, out string errMsg)
        {
            // This is the entry DynamicInvoke reaches for "get_login"; the JSON must deserialize
            // into LoginRequest.
            var code = DeserializeObject(reqStr, out LoginRequest req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.get_login(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }

        /// <summary>
        /// Adds a typed reply on top of the string version. The raw text is parsed into
        /// LoginResponse only after the library call reports OK, so error replies like "-5" never
        /// reach Json.NET. DynamicInvoke cannot reach this overload, since its first parameter is
        /// not a string.
        /// </summary>
        public ErrorCode get_login(LoginRequest req, out LoginResponse resp, out string errMsg)
        {
            // The respStr declared as a string selects the (LoginRequest, out string, out string)
            // overload, not this one.
            var code = get_login(req, out string respStr, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = DeserializeObject(respStr, out resp, out errMsg);
            }
            else
            {
                // resp is null after any failure before parsing, including IncorrectArgument from
                // Check, so callers must test the code before using it.
                resp = null;
            }
            return code;
        }

        public ErrorCode get_index_msg(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // RequestToken is the shared request type for calls that need only RegionCode, Token
            // and Cert.
            var a = get_index_msg(req.RegionCode, req.Token, req.Cert);
            return ParseData(a, out respStr, out errMsg);
        }

        public ErrorCode get_index_msg(string reqStr, out string respStr, out string errMsg)
        {
            // Reached by DynamicInvoke for "get_index_msg"; a bad JSON body stops here with
            // DeserializeException.
            var code = DeserializeObject(reqStr, out RequestToken req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.get_index_msg(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode get_index_fps(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Sends exactly the same three values as get_index_msg; only the native function
            // differs.
            var a = get_index_fps(req.RegionCode, req.Token, req.Cert);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode get_index_fps(string reqStr, out string respStr, out string errMsg)
        {
            // Deserializes into RequestToken, the same type get_index_msg uses.
            var code = DeserializeObject(reqStr, out RequestToken req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.get_index_fps(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        //发票接受确认管理
        public ErrorCode fpdkgxcx(fpdkgxcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // page goes as a string and pagNums as an int, as the extern expects; the remaining
            // filters follow in declaration order from fpdm to fply, sixteen arguments in all.
            var a = fpdkgxcx(req.RegionCode, req.Token, req.Cert, req.page, req.pagNums, req.fpdm, req.fphm, req.rq_q, req.rq_z, req.xfsbh, req.rzzt, req.fplx, req.glzt, req.fpzt, req.sjly, req.fply);
            return ParseData(a, out respStr, out errMsg);
        }

        public ErrorCode fpdkgxcx(string reqStr, out string respStr, out string errMsg)
        {
            // The JSON must match fpdkgxcx_req; the string result is returned undecoded beyond
            // ParseData's URL decoding.
            var code = DeserializeObject(reqStr, out fpdkgxcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fpdkgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode fpdkgxcx(fpdkgxcx_req req, out gxqueryResponse<dkgxqueryFpxx> resp, out string errMsg)
        {
            // Reuses the string overload so that Check and ParseData run once, then parses the
            // text as gxqueryResponse<dkgxqueryFpxx> only when the code is OK.
            var code = fpdkgxcx(req, out string respStr, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = DeserializeObject(respStr, out resp, out errMsg);
            }
            else
            {
                // Any earlier failure leaves resp null while errMsg keeps the message from Check
                // or ParseData.
                resp = null;
            }
            return code;
        }
        public ErrorCode fpdkgxtj(fpdkgxtj_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Sends fpdm, fphm, kprq, zt and yxse after the three common fields; the reply text is
            // returned as decoded by ParseData, with no typed parsing.
            var a = fpdkgxtj(req.RegionCode, req.Token, req.Cert, req.fpdm, req.fphm, req.kprq, req.zt, req.yxse);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode fpdkgxtj(string reqStr, out string respStr, out string errMsg)
        {
            // Reached by DynamicInvoke for "fpdkgxtj"; JSON goes into fpdkgxtj_req.
            var code = DeserializeObject(reqStr, out fpdkgxtj_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fpdkgxtj(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        //批量确认管理
        public ErrorCode fppldkgxcx(fppldkgxcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Takes no page or pagNums; the kprq, hxrq and gxrq pairs and the other filters make
            // up the twelve arguments.
            var a = fppldkgxcx(req.RegionCode, req.Token, req.Cert, req.kprq_q, req.kprq_z, req.hxrq_q, req.hxrq_z, req.xfsbh, req.hxzt, req.gxrq_q, req.gxrq_z, req.fply);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode fppldkgxcx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "fppldkgxcx"; fppldkgx_qbgx also deserializes into this same
            // request type.
            var code = DeserializeObject(reqStr, out fppldkgxcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fppldkgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode fppldkgxxz(fppldkgxxz_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Same fields as fppldkgxcx plus dir. Here dir goes to the library as a plain ANSI
            // string, not through AnsiToUtf8Charp as in tsgxtj_fpqd_cxxz and dkgxtj_cxmxxz.
            var a = fppldkgxxz(req.RegionCode, req.Token, req.Cert, req.kprq_q, req.kprq_z, req.hxrq_q, req.hxrq_z, req.xfsbh, req.hxzt, req.gxrq_q, req.gxrq_z, req.fply, req.dir);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode fppldkgxxz(string reqStr, out string respStr, out string errMsg)
        {
            // fppldkgxxz_req carries the extra dir property beyond fppldkgxcx_req's fields.
            var code = DeserializeObject(reqStr, out fppldkgxxz_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fppldkgxxz(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode fppldkgxsc(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Only the three common fields are sent, so the request needs nothing beyond
            // RegionCode, Token and Cert.
            var a = fppldkgxsc(req.RegionCode, req.Token, req.Cert);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode fppldkgxsc(string reqStr, out string respStr, out string errMsg)
        {
            // Uses RequestToken, so JSON with extra fields still deserializes, since Json.NET
            // ignores unknown members by default.
            var code = DeserializeObject(reqStr, out RequestToken req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fppldkgxsc(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode fppldkgx_qbgx(fppldkgxcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Takes the same fppldkgxcx_req type and passes the same twelve values as fppldkgxcx,
            // so a change to that request type affects both calls.
            var a = fppldkgx_qbgx(req.RegionCode, req.Token, req.Cert, req.kprq_q, req.kprq_z, req.hxrq_q, req.hxrq_z, req.xfsbh, req.hxzt, req.gxrq_q, req.gxrq_z, req.fply);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode fppldkgx_qbgx(string reqStr, out string respStr, out string errMsg)
        {
            // Deserializes into fppldkgxcx_req, so JSON for this call follows that type's member
            // names.
            var code = DeserializeObject(reqStr, out fppldkgxcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fppldkgx_qbgx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        //不得抵扣管理
        public ErrorCode fpbdkgxcx(fpbdkgxcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Fifteen arguments; compared with fpdkgxcx there is no fpzt, and sjly and fply close
            // the list.
            var a = fpbdkgxcx(req.RegionCode, req.Token, req.Cert, req.page, req.pagNums, req.fpdm, req.fphm, req.rq_q, req.rq_z, req.xfsbh, req.rzzt, req.fplx, req.glzt, req.sjly, req.fply);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode fpbdkgxcx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "fpbdkgxcx"; a failed Check in the typed overload comes back
            // as IncorrectArgument.
            var code = DeserializeObject(reqStr, out fpbdkgxcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fpbdkgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode fpbdkgxtj(fpbdkgxtj_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Adds se and bdkyy after zt; the nine strings must stay in the extern's order because
            // the compiler cannot catch a swap.
            var a = fpbdkgxtj(req.RegionCode, req.Token, req.Cert, req.fpdm, req.fphm, req.kprq, req.zt, req.se,req.bdkyy);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode fpbdkgxtj(string reqStr, out string respStr, out string errMsg)
        {
            // JSON is read into fpbdkgxtj_req before the library is touched.
            var code = DeserializeObject(reqStr, out fpbdkgxtj_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fpbdkgxtj(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        //我的勾选日期发票查询
        public ErrorCode wdgxrq_fpcx(wdgxrq_fpcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Ten arguments; kprq_q and kprq_z are passed as a pair between fphm and fply, with
            // pagNums as the only int.
            var a = wdgxrq_fpcx(req.RegionCode, req.Token, req.Cert, req.page, req.pagNums, req.fpdm, req.fphm, req.kprq_q,req.kprq_z, req.fply);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode wdgxrq_fpcx(string reqStr, out string respStr, out string errMsg)
        {
            // Reached by DynamicInvoke for "wdgxrq_fpcx".
            var code = DeserializeObject(reqStr, out wdgxrq_fpcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.wdgxrq_fpcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        #region 已抵扣申请管理
        public ErrorCode yqdksq_cx(yqdksq_cx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Passes page but has no pagNums argument, and the three filters sqzt, fplx and xfsbh
            // come after the lrrq pair.
            var a = yqdksq_cx(req.RegionCode, req.Token, req.Cert,req.page, req.fpdm, req.fphm, req.lrrq_q, req.lrrq_z, req.xfsbh, req.sqzt, req.fplx);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode yqdksq_cx(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into yqdksq_cx_req; a null or malformed body returns DeserializeException.
            var code = DeserializeObject(reqStr, out yqdksq_cx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.yqdksq_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }

        public ErrorCode yqdksq_sglr(yqdksq_sglr_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // je and se are sent as strings exactly as the request holds them; no numeric
            // conversion or formatting happens here.
            var a = yqdksq_sglr(req.RegionCode, req.Token, req.Cert, req.fpdm, req.fphm, req.kprq, req.je, req.se, req.xfsh);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode yqdksq_sglr(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "yqdksq_sglr".
            var code = DeserializeObject(reqStr, out yqdksq_sglr_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.yqdksq_sglr(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode yqdksq_pldr(yqdksq_pldr_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Adds only Nsrmc to the three common fields.
            var a = yqdksq_pldr(req.RegionCode, req.Token, req.Cert, req.Nsrmc);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode yqdksq_pldr(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into yqdksq_pldr_req; on failure respStr is set to an empty string.
            var code = DeserializeObject(reqStr, out yqdksq_pldr_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.yqdksq_pldr(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        #endregion
        #region 已抵扣勾选管理
        public ErrorCode yqdkgx_cx(yqdkgx_cx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // The date pair is named rqq and rqz on this request type, without the underscore used
            // elsewhere.
            var a = yqdkgx_cx(req.RegionCode, req.Token, req.Cert, req.page, req.fpdm, req.fphm, req.rqq, req.rqz, req.xfsbh, req.gxzt, req.fplx, req.glzt);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode yqdkgx_cx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "yqdkgx_cx".
            var code = DeserializeObject(reqStr, out yqdkgx_cx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.yqdkgx_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        #endregion
        #region 不动产前置勾选管理
        public ErrorCode ckznx_dkgxcx(ckznx_dkgxcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Thirteen strings; znxbh sits between rzzt and glzt, and there is no pagNums.
            var a = ckznx_dkgxcx(req.RegionCode, req.Token, req.Cert, req.page, req.fpdm, req.fphm, req.rq_q, req.rq_z, req.xfsbh, req.rzzt, req.znxbh, req.glzt, req.fpzt);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode ckznx_dkgxcx(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into ckznx_dkgxcx_req.
            var code = DeserializeObject(reqStr, out ckznx_dkgxcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.ckznx_dkgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        #endregion
        #region
        public ErrorCode ckznx_bdkgxcx(ckznx_bdkgxcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Same argument shape as ckznx_dkgxcx, but read from its own request type, so the two
            // can change independently.
            var a = ckznx_bdkgxcx(req.RegionCode, req.Token, req.Cert, req.page, req.fpdm, req.fphm, req.rq_q, req.rq_z, req.xfsbh, req.rzzt, req.znxbh, req.glzt, req.fpzt);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode ckznx_bdkgxcx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "ckznx_bdkgxcx".
            var code = DeserializeObject(reqStr, out ckznx_bdkgxcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.ckznx_bdkgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        #endregion
        #region 勾选统计
        public ErrorCode dkgxtj_dq_cx(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // One of several calls in this region that send only RegionCode, Token and Cert.
            var a = dkgxtj_dq_cx(req.RegionCode, req.Token, req.Cert);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode dkgxtj_dq_cx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "dkgxtj_dq_cx", deserializing into RequestToken.
            var code = DeserializeObject(reqStr, out RequestToken req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.dkgxtj_dq_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }

        public ErrorCode dq_sqtj(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Same three-field shape as dkgxtj_dq_cx; the difference lies only in the native
            // function called.
            var a = dq_sqtj(req.RegionCode, req.Token, req.Cert);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode dq_sqtj(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into RequestToken.
            var code = DeserializeObject(reqStr, out RequestToken req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.dq_sqtj(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode qydaxx(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Sends the three common fields only.
            var a = qydaxx(req.RegionCode, req.Token, req.Cert);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode qydaxx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "qydaxx".
            var code = DeserializeObject(reqStr, out RequestToken req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.qydaxx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode czqrmm(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // No password values are sent; the call carries just RegionCode, Token and Cert.
            var a = czqrmm(req.RegionCode, req.Token, req.Cert);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode czqrmm(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "czqrmm".
            var code = DeserializeObject(reqStr, out RequestToken req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.czqrmm(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode szqrmm(szqrmm_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // The four password fields go as ANSI strings. question and answer are first converted
            // by the library's AnsiToUtf8Charp, because the extern declares them as IntPtr;
            // passing the strings directly would not compile.
            var a = szqrmm(req.RegionCode, req.Token, req.Cert, req.ypassword, req.xpassword, req.qrpassword, req.confirpassword, AnsiToUtf8Charp(req.question), AnsiToUtf8Charp(req.answer));
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode szqrmm(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into szqrmm_req, which must carry all four password fields plus question
            // and answer for its Check to decide.
            var code = DeserializeObject(reqStr, out szqrmm_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.szqrmm(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode qrqm_no_ukey(qrqm_no_ukey_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Password is the only value added to the three common fields.
            var a = qrqm_no_ukey(req.RegionCode, req.Token, req.Cert, req.Password);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode qrqm_no_ukey(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "qrqm_no_ukey".
            var code = DeserializeObject(reqStr, out qrqm_no_ukey_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.qrqm_no_ukey(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode dq_cxtj(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Three-field call like dkgxtj_dq_cx, bound to a different native function.
            var a = dq_cxtj(req.RegionCode, req.Token, req.Cert);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode dq_cxtj(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into RequestToken.
            var code = DeserializeObject(reqStr, out RequestToken req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.dq_cxtj(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode dkgxtj_lssq_tjcx(dkgxtj_lssq_tjcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // tjyf is the single extra argument.
            var a = dkgxtj_lssq_tjcx(req.RegionCode, req.Token, req.Cert, req.tjyf);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode dkgxtj_lssq_tjcx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "dkgxtj_lssq_tjcx".
            var code = DeserializeObject(reqStr, out dkgxtj_lssq_tjcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.dkgxtj_lssq_tjcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode dkgxtj_lssq_fpqd_cx(dkgxtj_lssq_fpqd_cx_req req, out string resp, out string errMsg)
        {
            // Fifteen arguments. page and pagNums are followed by tjyf before the fpdm and fphm
            // pair, whereas the other paged queries put fpdm directly after the paging values.
            var a = dkgxtj_lssq_fpqd_cx(req.RegionCode, req.Token, req.Cert, req.page, req.pagNums, req.tjyf, req.fpdm, req.fphm, req.qrrzrq_q, req.qrrzrq_z, req.xfsbh, req.fply, req.qt, req.fplb, req.fly);
            // The out parameter is named resp here but carries the same decoded text as respStr in
            // the other wrappers.
            return ParseData(a, out resp, out errMsg);
        }
        public ErrorCode dkgxtj_lssq_fpqd_cx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "dkgxtj_lssq_fpqd_cx".
            var code = DeserializeObject(reqStr, out dkgxtj_lssq_fpqd_cx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.dkgxtj_lssq_fpqd_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode fpmxcx(fpmxcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // xfsh is the only addition to the common fields.
            var a = fpmxcx(req.RegionCode, req.Token, req.Cert, req.xfsh);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode fpmxcx(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into fpmxcx_req.
            var code = DeserializeObject(reqStr, out fpmxcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fpmxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode dkgxtj_lssq_yc_tjcx(dkgxtj_lssq_yc_tjcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Same argument set as dkgxtj_lssq_tjcx, sent to a different native function.
            var a = dkgxtj_lssq_yc_tjcx(req.RegionCode, req.Token, req.Cert, req.tjyf);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode dkgxtj_lssq_yc_tjcx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "dkgxtj_lssq_yc_tjcx".
            var code = DeserializeObject(reqStr, out dkgxtj_lssq_yc_tjcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.dkgxtj_lssq_yc_tjcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode dkgxtj_lssq_fpqd_yc_cx(dkgxtj_lssq_fpqd_yc_cx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Thirteen arguments, with the kprq_q and kprq_z pair in the date positions.
            var a = dkgxtj_lssq_fpqd_yc_cx(req.RegionCode, req.Token, req.Cert, req.page, req.pagNums, req.tjyf, req.fpdm, req.fphm, req.kprq_q, req.kprq_z, req.qt, req.fplb, req.fply);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode dkgxtj_lssq_fpqd_yc_cx(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into dkgxtj_lssq_fpqd_yc_cx_req.
            var code = DeserializeObject(reqStr, out dkgxtj_lssq_fpqd_yc_cx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.dkgxtj_lssq_fpqd_yc_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode dpcx(dpcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Six arguments: the common three plus fpdm, fphm and fply.
            var a = dpcx(req.RegionCode, req.Token, req.Cert, req.fpdm, req.fphm, req.fply);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode dpcx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "dpcx".
            var code = DeserializeObject(reqStr, out dpcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.dpcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        #endregion
        #region 发票详情查询
        public ErrorCode ckznx_fpcx(ckznx_fpcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // znxbh sits between page and fpdm, following the extern's order.
            var a = ckznx_fpcx(req.RegionCode, req.Token, req.Cert, req.page, req.znxbh, req.fpdm, req.fphm);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode ckznx_fpcx(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into ckznx_fpcx_req.
            var code = DeserializeObject(reqStr, out ckznx_fpcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.ckznx_fpcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        #endregion
        #region 发票下载与申请
        public ErrorCode fpxz_cx(fpxz_cx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // On this request type the page-size property is pageNums, spelled differently from
            // pagNums elsewhere; it is still passed as an int.
            var a = fpxz_cx(req.RegionCode, req.Token, req.Cert, req.page, req.pageNums, req.sqrqq, req.sqrqz, req.fplx, req.sjlx);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode fpxz_cx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "fpxz_cx".
            var code = DeserializeObject(reqStr, out fpxz_cx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fpxz_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode fpxz_sq(fpxz_sq_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // The plural sjlxs and fplxs come before the kprq pair, and jymm is the last argument.
            var a = fpxz_sq(req.RegionCode, req.Token, req.Cert, req.sjlxs, req.fplxs, req.kprqq, req.kprqz, req.jymm);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode fpxz_sq(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into fpxz_sq_req.
            var code = DeserializeObject(reqStr, out fpxz_sq_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fpxz_sq(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode fpxz_fpcx(fpxz_fpcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // fply comes first here, before fpdm and fphm, and sjlx and fplx close the list.
            var a = fpxz_fpcx(req.RegionCode, req.Token, req.Cert, req.fply, req.fpdm, req.fphm, req.kprq, req.sjlx, req.fplx);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode fpxz_fpcx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "fpxz_fpcx".
            var code = DeserializeObject(reqStr, out fpxz_fpcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fpxz_fpcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        #endregion
        #region 已退税发票勾选管理
        public ErrorCode fptsgxcx(fptsgxcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Seventeen arguments; isdb is an int and comes last, after xxly.
            var a = fptsgxcx(
                req.RegionCode,
                req.Token,
                req.Cert,
                req.page,
                req.pagNums,
                req.fpdm,
                req.fphm,
                req.rq_q,
                req.rq_z,
                req.xfsbh,
                req.gxzt,
                req.fplx,
                req.glzt,
                req.fpzt,
                req.fply,
                req.xxly,
                req.isdb
                );
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode fptsgxcx(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into fptsgxcx_req.
            var code = DeserializeObject(reqStr, out fptsgxcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fptsgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }

        public ErrorCode fptsgxtj(fptsgxtj_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Seven strings in total; zt is the last.
            var a = fptsgxtj(
                req.RegionCode,
                req.Token,
                req.Cert,
                req.fpdm,
                req.fphm,
                req.kprq,
                req.zt
                );
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode fptsgxtj(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "fptsgxtj".
            var code = DeserializeObject(reqStr, out fptsgxtj_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.fptsgxtj(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode tsqrgxcx(tsqrgxcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Only qrzt and fply are filters here; page, the int pagNums and the int isdb frame
            // them.
            var a = tsqrgxcx(
                req.RegionCode,
                req.Token,
                req.Cert,
                req.page,
                req.pagNums,
                req.qrzt,
                req.fply,
                req.isdb
                );
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode tsqrgxcx(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into tsqrgxcx_req.
            var code = DeserializeObject(reqStr, out tsqrgxcx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.tsqrgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }

        public ErrorCode tsqrgxqr(tsqrgxqr_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Sends only the common fields and the int isdb.
            var a = tsqrgxqr(req.RegionCode, req.Token, req.Cert, req.isdb);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode tsqrgxqr(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "tsqrgxqr".
            var code = DeserializeObject(reqStr, out tsqrgxqr_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.tsqrgxqr(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }

        public ErrorCode tsgxtj_cx(tsgxtj_cx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // tjyf and isdb follow the common fields.
            var a = tsgxtj_cx(req.RegionCode, req.Token, req.Cert, req.tjyf, req.isdb);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode tsgxtj_cx(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into tsgxtj_cx_req.
            var code = DeserializeObject(reqStr, out tsgxtj_cx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.tsgxtj_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }

        public ErrorCode tsgxtj_fpqd_cx(tsgxtj_fpqd_cx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // tjyf follows xfsbh here, whereas dkgxtj_lssq_fpqd_cx places it right after pagNums.
            var a = tsgxtj_fpqd_cx(
                req.RegionCode,
                req.Token,
                req.Cert,
                req.page,
                req.pagNums,
                req.fpdm,
                req.fphm,
                req.qrrzrq_q,
                req.qrrzrq_z,
                req.xfsbh,
                req.tjyf,
                req.fply,
                req.isdb
                );
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode tsgxtj_fpqd_cx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "tsgxtj_fpqd_cx".
            var code = DeserializeObject(reqStr, out tsgxtj_fpqd_cx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.tsgxtj_fpqd_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode tsgxtj_fpqd_cxxz(tsgxtj_fpqd_cxxz_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Mirrors tsgxtj_fpqd_cx with dir inserted before fply; dir goes through
            // AnsiToUtf8Charp because the extern takes it as IntPtr.
            var a = tsgxtj_fpqd_cxxz(
                req.RegionCode,
                req.Token,
                req.Cert,
                req.page,
                req.pagNums,
                req.fpdm,
                req.fphm,
                req.qrrzrq_q,
                req.qrrzrq_z,
                req.xfsbh,
                req.tjyf,
                AnsiToUtf8Charp(req.dir),
                req.fply,
                req.isdb
                );
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode tsgxtj_fpqd_cxxz(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into tsgxtj_fpqd_cxxz_req, which must carry dir in addition to the query
            // fields.
            var code = DeserializeObject(reqStr, out tsgxtj_fpqd_cxxz_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.tsgxtj_fpqd_cxxz(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        public ErrorCode dkgxtj_cxmxxz(dkgxtj_cxmxxz_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Thirteen arguments; dir is converted with AnsiToUtf8Charp and placed between qt and
            // fly, as the extern requires.
            var a = dkgxtj_cxmxxz(
                req.RegionCode,
                req.Token,
                req.Cert,
                req.fpdm,
                req.fphm,
                req.qrrzrq_q,
                req.qrrzrq_z,
                req.xfsbh,
                req.tjyf,
                req.fply,
                req.qt,
                AnsiToUtf8Charp(req.dir),
                req.fly
                );
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode dkgxtj_cxmxxz(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "dkgxtj_cxmxxz".
            var code = DeserializeObject(reqStr, out dkgxtj_cxmxxz_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.dkgxtj_cxmxxz(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        #endregion

        /// <summary>
        /// function：get_cert 获取ukey的证书
        /// </summary>
        public ErrorCode get_cert(out string respStr, out string errMsg)
        {
            // No request is needed. The reply still goes through ParseData, so a numeric reply
            // such as -5 becomes an error code with its message rather than being returned as
            // data.
            var a = get_cert();
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode get_cert(string reqStr, out string respStr, out string errMsg)
        {
            // reqStr is ignored; this signature lets DynamicInvoke reach get_cert by name.
            return this.get_cert(out respStr, out errMsg);
        }
        /// <summary>
        /// function：预警接口 获取预警数据
        /// </summary>
        public ErrorCode get_index_alert(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Sends only the three common fields.
            var a = get_index_alert(req.RegionCode, req.Token, req.Cert);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode get_index_alert(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "get_index_alert".
            var code = DeserializeObject(reqStr, out RequestToken req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.get_index_alert(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        /// <summary>
        /// 功能:单密码-检查单密码是否匹配
        /// </summary>
        /// <param name="req"></param>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public ErrorCode checkPassword(checkPassword_req req, out string respStr, out string errMsg)
        {
            // Sends passwrod alone, without RegionCode, Token or Cert.
            var a = checkPassword(req.passwrod);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode checkPassword(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into checkPassword_req.
            var code = DeserializeObject(reqStr, out checkPassword_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.checkPassword(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        /// <summary>
        /// 税务证件号码查询
        /// </summary>
        /// <param name="req"></param>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public ErrorCode swszzh_cx(swszzh_cx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // nsrsbhs, zzhlx and fplxs sit in the positions where fpdkgxcx has xfsbh, rzzt and
            // fplx; there is no glzt or sjly.
            var a = swszzh_cx(req.RegionCode, req.Token, req.Cert, req.page, req.pagNums, req.fpdm, req.fphm, req.rq_q, req.rq_z, req.nsrsbhs, req.zzhlx, req.fplxs, req.fpzt, req.fply);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode swszzh_cx(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "swszzh_cx".
            var code = DeserializeObject(reqStr, out swszzh_cx_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.swszzh_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        /// <summary>
        /// 获取dll版本
        /// </summary>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public ErrorCode getDllVersion(out string respStr, out string errMsg)
        {
            // Like get_cert, it takes no input, and its reply passes through the same numeric-code
            // check.
            var a = getDllVersion();
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode getDllVersion(string reqStr, out string respStr, out string errMsg)
        {
            // reqStr is ignored; this signature lets DynamicInvoke reach getDllVersion by name.
            return this.getDllVersion(out respStr, out errMsg);
        }
        /// <summary>
        /// 功能:多媒体上传图片
        /// </summary>
        /// <param name="req"></param>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public ErrorCode pelteria_post_dl(pelteria_post_dl_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Apart from RegionCode, no common field is sent; dl_url, webforms and filepath go as
            // plain ANSI strings.
            var a = pelteria_post_dl(req.RegionCode, req.dl_url, req.webforms, req.filepath);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode pelteria_post_dl(string reqStr, out string respStr, out string errMsg)
        {
            // JSON goes into pelteria_post_dl_req.
            var code = DeserializeObject(reqStr, out pelteria_post_dl_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.pelteria_post_dl(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        #region 统计查询-确认
        public ErrorCode dkgxtj_lssq_fpqd_cx_all(dkgxtj_lssq_fpqd_cx_all_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            // Same filters as dkgxtj_lssq_fpqd_cx without page, pagNums, fplb and fly; qt is the
            // last argument.
            var a = dkgxtj_lssq_fpqd_cx_all(req.RegionCode, req.Token, req.Cert, req.tjyf, req.fpdm, req.fphm, req.qrrzrq_q, req.qrrzrq_z, req.xfsbh, req.fply,req.qt);
            return ParseData(a, out respStr, out errMsg);
        }
        public ErrorCode dkgxtj_lssq_fpqd_cx_all(string reqStr, out string respStr, out string errMsg)
        {
            // DynamicInvoke entry for "dkgxtj_lssq_fpqd_cx_all".
            var code = DeserializeObject(reqStr, out dkgxtj_lssq_fpqd_cx_all_req req, out errMsg);
            if (code == ErrorCode.OK)
            {
                code = this.dkgxtj_lssq_fpqd_cx_all(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return code;
        }
        #endregion
        #endregion
    }
}
