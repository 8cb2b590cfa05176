using System;
using System.Runtime.InteropServices;

namespace Jx_HB_Interface.Jx_HB.JxHBHttpFile
{
    public class PelteriaFpdkX86
    {
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "AnsiToUtf8Charp")]
        public static extern IntPtr AnsiToUtf8Charp(string ansi_str);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "Utf8ToAnsiCharp")]
        public static extern IntPtr Utf8ToAnsiCharp(IntPtr ansi_str);
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="csr_ymbb">测试横开</param>
        /// <param name="url">请求链接</param>
        /// <param name="proxy">代理服务器</param>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fpdk_init")]
        public static extern void fpdk_init(string csr_ymbb, string url, string proxy);
        /// <summary>
        /// 获取地区信息
        /// </summary>
        /// <param name="Cert">证书</param>
        /// <returns>返回地区ID字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "getDq_byCert")]
        public static extern IntPtr getDq_byCert(string Cert);
        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="sqm">授权码(16位数字+26位大小写字母)</param>
        /// <param name="dqbm">地区编码(地区易购一般后缀为5位)</param>
        /// <param name="password">密码(六位数字)</param>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "get_login")]
        public static extern IntPtr get_login(string sqm, string dqbm, string password);
        /// <summary>
        /// 抵扣勾选-发票信息查询
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="page">需要查询的页</param>
        /// <param name="pagNums">每页查询多少条</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="rq_q">日期起(发票日期)</param>
        /// <param name="rq_z">日期止</param>
        /// <param name="xfsbh">销方识别号</param>
        /// <param name="rzzt">认证状态:0已勾选未报送直接返回结果不调用总局 1已报送（勾选成功）2报送失败（勾选失败）5报送中3取消勾选</param>
        /// <param name="fplx">发票类型</param>
        /// <param name="glzt">关联状态:0未关联1已关联</param>
        /// <param name="fpzt">发票状态 01 代表正常 03 代表失控，04对应作废 05 代表红冲</param>
        /// <param name="sjly">数据来源: 1库中数据 2总局新增数据 不传则全部查询</param>
        /// <param name="fply">发票来源: '6'          ''#增值税发票管理系统;</param>
        /// <returns></returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fpdkgxcx")]
        public static extern IntPtr fpdkgxcx(IntPtr dqbm, IntPtr Token, IntPtr Cert, IntPtr page, int pagNums, IntPtr fpdm, IntPtr fphm, IntPtr rq_q, IntPtr rq_z, IntPtr xfsbh, IntPtr rzzt, IntPtr fplx, IntPtr glzt, IntPtr fpzt, IntPtr sjly, IntPtr fply);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fpdkgxcx")]
        public static extern IntPtr fpdkgxcx(string dqbm, string Token, string Cert, string page, int pagNums, string fpdm, string fphm, string rq_q, string rq_z, string xfsbh, string rzzt, string fplx, string glzt, string fpzt, string sjly, string fply);
        /// <summary>
        /// 抵扣勾选-抵扣勾选提交
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="kprq">开票日期</param>
        /// <param name="zt">勾选状态 0-勾选  1-取消勾选</param>
        /// <param name="yxse">有效</param>
        /// <param name="return">返回值字符串</param>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fpdkgxtj")]
        public static extern IntPtr fpdkgxtj(string dqbm, string Token, string Cert, string fpdm, string fphm, string kprq, string zt, string yxse);
        /// <summary>
        /// 不抵扣勾选-发票信息查询
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="page">需要查询的页</param>
        /// <param name="pagNums">每页查询多少条</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="rq_q">日期起(发票日期)</param>
        /// <param name="rq_z">日期止</param>
        /// <param name="xfsbh">销方识别号</param>
        /// <param name="rzzt">认证状态：0已勾选未报送直接返回结果(未调用总局) 1已报送（勾选成功）2报送失败（勾选失败）5报送中3取消勾选</param>
        /// <param name="fplx">发票类型</param>
        /// <param name="glzt">关联状态' 0未关联 1已关联</param>
        /// <param name="sjly">数据来源 1库中数据 2总局新增数据 不传则全部查询</param>
        /// <param name="fply">发票来源 6'      ''#增值税发票管理系统</param>
        /// <returns></returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fpbdkgxcx")]
        public static extern IntPtr fpbdkgxcx(IntPtr dqbm, IntPtr Token, IntPtr Cert, IntPtr page, int pagNums, IntPtr fpdm, IntPtr fphm, IntPtr rq_q, IntPtr rq_z, IntPtr xfsbh, IntPtr rzzt, IntPtr fplx, IntPtr glzt, IntPtr sjly, IntPtr fply);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fpbdkgxcx")]
        public static extern IntPtr fpbdkgxcx(string dqbm, string Token, string Cert, string page, int pagNums, string fpdm, string fphm, string rq_q, string rq_z, string xfsbh, string rzzt, string fplx, string glzt, string sjly, string fply);
        /// <summary>
        /// 不抵扣勾选-不抵扣勾选提交
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="kprq">开票日期</param>
        /// <param name="zt">勾选状态 0-勾选  1-取消勾选</param>
        /// <param name="se">有效</param>
        /// <param name="return">返回值字符串</param>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fpbdkgxtj")]
        public static extern IntPtr fpbdkgxtj(string dqbm, string Token, string Cert, string fpdm, string fphm, string kprq, string zt, string se);
        /// <summary>
        /// 抵扣勾选-抵扣勾选统计查询
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="return">返回值字符串</param>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "dkgxtj_dq_cx")]
        public static extern IntPtr dkgxtj_dq_cx(IntPtr dqbm, IntPtr Token, IntPtr Cert);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "dkgxtj_dq_cx")]
        public static extern IntPtr dkgxtj_dq_cx(string dqbm, string Token, string Cert);
        /// <summary>
        /// 抵扣勾选-抵扣勾选统计提交
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="return">返回值字符串</param>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "dq_sqtj")]
        public static extern IntPtr dq_sqtj(string dqbm, string Token, string Cert);
        /// <summary>
        /// 抵扣勾选-抵扣勾选统计查询
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="return">返回值字符串</param>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "dq_cxtj")]
        public static extern IntPtr dq_cxtj(string dqbm, string Token, string Cert);
        /// <summary>
        /// 抵扣勾选-二次签名
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="Password">证书密钥</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "qrqm")]
        public static extern IntPtr qrqm(string dqbm, string Token, string Cert, string Password);
        /// <summary>
        /// 抵扣勾选-二次签名(易签侠)
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="strIP">易签侠服务地址</param>
        /// <param name="nPort">易签侠服务端口</param>
        /// <param name="strSlot">易签侠指定LAN显示服务器记录</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "yq_qrqm")]
        public static extern IntPtr yq_qrqm(string dqbm, string strIP, int nPort, string strSlot, string Token, string Cert);
        /// <summary>
        /// 抵扣勾选-二次签名(易签宝)
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="Password">证书密钥</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "qrqm_no_ukey")]
        public static extern IntPtr qrqm_no_ukey(string dqbm, string Token, string Cert, string Password);
        /// <summary>
        /// 发票下载-发票下载查询
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="sqrqq">查询日期起</param>
        /// <param name="sqrqz">查询日期止</param>
        /// <param name="fplx">发票类型</param>
        /// <param name="sjlx">数据类型 Q-全部  1-抵扣勾选 2-退税勾选 3-选择用途确认</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fpxz_cx")]
        public static extern IntPtr fpxz_cx(string dqbm, string Token, string Cert, string sqrqq, string sqrqz, string fplx, string sjlx);
        /// <summary>
        /// 发票下载-发票下载申请
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="sjlxs">获取发票类型,使用'|'分割[5|6|3|4|7]</param>
        /// <param name="fplxs">获取数据类型,使用'|'分割[Q|1|2|3]</param>
        /// <param name="kprqq">查询日期起</param>
        /// <param name="kprqz">查询日期止</param>
        /// <param name="jymm">解压密码</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fpxz_sq")]
        public static extern IntPtr fpxz_sq(string dqbm, string Token, string Cert, string sjlxs, string fplxs, string kprqq, string kprqz, string jymm);
        /// <summary>
        /// 发票下载
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="sqrqq">查询日期起( "20200101" yyyyMMdd格式 )</param>
        /// <param name="sqrqz">查询日期止( "20200101" yyyyMMdd格式 )</param>
        /// <param name="fplx">发票类型;7其他发票; 6增值税电子普票; 6增值税电子专票; 4增值税卷票 5增值税纸质专票',</param>
        /// <param name="sjlx">数据类型Q-全部; 1-抵扣勾选; 2-退税勾选; 3-选择用途确认;</param>
        /// <param name="dir">解压路径</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fpxz")]
        public static extern IntPtr fpxz(string dqbm, string Token, string Cert, string sqrqq, string sqrqz, string fplx, string sjlx, string dir);
        /// <summary>
        /// 抵扣勾选-抵扣首页消息
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "get_index_msg")]
        public static extern IntPtr get_index_msg(IntPtr dqbm, IntPtr Token, IntPtr Cert);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "get_index_msg")]
        public static extern IntPtr get_index_msg(string dqbm, string Token, string Cert);
        /// <summary>
        /// 获取证书信息
        /// </summary>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "get_cert")]
        public static extern IntPtr get_cert();
        /// <summary>
        /// 抵扣勾选-待抵扣发票 批量勾选后，先调用此接口查询是否勾选成功 ，并保存 20210209 作废 CXGXFPR#TJCG1
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fppldkgxsc")]
        public static extern IntPtr fppldkgxsc(string dqbm, string Token, string Cert);
        /// <summary>
        /// 抵扣勾选-勾选历史【统计查询】每月还需统计各汇总数据抵扣进度查询（按地区）
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="tjyf">统计月份</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "dkgxtj_lssq_tjcx")]
        public static extern IntPtr dkgxtj_lssq_tjcx(string dqbm, string Token, string Cert, string tjyf);
        /// <summary>
        /// 抵扣勾选-勾选历史 每月还需统计查询各汇总数据发票明细查询接口（按地区）
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="page">需要查询的页</param>
        /// <param name="pagNums">每页查询多少条</param>
        /// <param name="tjyf">统计月份</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="qrrzrq_q">日期起(确认认证日期)</param>
        /// <param name="qrrzrq_z">日期止</param>
        /// <param name="xfsbh">销方识别号</param>
        /// <param name="fply">发票来源, 6=增值税发票管理系统 4=全电</param>
        /// <param name="qt"> ’01&‘全电发票类型 一共八种 陈数；01、增值税专用发票（电子） 02、增值税普通发票（电子） 03、数电发票（增值税专用发票） 04、数电发票（普通发票） 05、数电发票（铁路电子客票） 06、数电发票（航空运输电子客票行程单） 07、数电发票（财政电子票据） 08、数电发票（二手车销售统一发票）</param>
        /// <param name="fplb"> ’1&发票列别0增值税专票1增值税普票2增值税电子专票3增值税电子普票4增值税卷式发票</param>
        /// <param name="fly">来源系统：chuangzhishui=增值税发票管理系统 chuangzhiquandian=全电发票受票系统</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "dkgxtj_lssq_fpqd_cx")]
        public static extern IntPtr dkgxtj_lssq_fpqd_cx(string dqbm, string Token, string Cert, string page, int pagNums, string tjyf, string fpdm, string fphm, string qrrzrq_q, string qrrzrq_z, string xfsbh, string fply, string qt, string fplb, string fly);
        /// <summary>
        /// 抵扣勾选-异常历史 统计查询
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="tjyf">统计月份</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "dkgxtj_lssq_yc_tjcx")]
        public static extern IntPtr dkgxtj_lssq_yc_tjcx(string dqbm, string Token, string Cert, string tjyf);
        /// <summary>
        /// 抵扣勾选-异常历史 发票明细查询接口（按地区）
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="page">需要查询的页</param>
        /// <param name="pagNums">每页查询多少条</param>
        /// <param name="tjyf">统计月份</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="kprq_q">日期起(开票日期)</param>
        /// <param name="kprq_z">日期止</param>
        /// <param name="qt">全电发票类型</param>
        /// <param name="fplb">发票类别</param>
        /// <param name="fply">来源系统：chuangzhishui=增值税发票管理系统 chuangzhiquandian=全电发票受票系统</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "dkgxtj_lssq_fpqd_yc_cx")]
        public static extern IntPtr dkgxtj_lssq_fpqd_yc_cx(string dqbm, string Token, string Cert, string page, int pagNums, string tjyf, string fpdm, string fphm, string kprq_q, string kprq_z, string qt, string fplb, string fply);
        /// <summary>
        /// 抵扣勾选--异常历史 统一查询  "8" 参数在第四个，增加多参数传递，此接口不再传交易密码
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="tjyf">统计月份</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="qrrzrq_q">日期起(确认认证日期)</param>
        /// <param name="qrrzrq_z">日期止</param>
        /// <param name="xfsbh">销方识别号</param>
        /// <param name="fply">来源系统：chuangzhishui=增值税发票管理系统 chuangzhiquandian=全电发票受票系统</param>
        /// <param name="qt">01&‘全电发票类型 一共八种 陈数；01、增值税专用发票（电子） 02、增值税普通发票（电子） 03、数电发票（增值税专用发票） 04、数电发票（普通发票） 05、数电发票（铁路电子客票） 06、数电发票（航空运输电子客票行程单） 07、数电发票（财政电子票据） 08、数电发票（二手车销售统一发票）</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "dkgxtj_lssq_fpqd_cx_all")]
        public static extern IntPtr dkgxtj_lssq_fpqd_cx_all(string dqbm, string Token, string Cert, string tjyf, string fpdm, string fphm, string qrrzrq_q, string qrrzrq_z, string xfsbh, string fply, string qt);
        /// <summary>
        /// 获取当前抵扣相关页面提示消息数接口
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "get_index_alert")]
        public static extern IntPtr get_index_alert(string dqbm, string Token, string Cert);
        /// <summary>
        /// 检测密码
        /// </summary>
        /// <param name="passwrod"></param>
        /// <returns></returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "checkPassword")]
        public static extern IntPtr checkPassword(string passwrod);
        /// <summary>
        /// 抵扣勾选-勾选历史 企业登记信息查询 查询企业\手机号\邮箱登记信息
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "qydaxx")]
        public static extern IntPtr qydaxx(string dqbm, string Token, string Cert);
        /// <summary>
        /// 抵扣勾选-勾选历史 查询数据是否锁定
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "czqrmm")]
        public static extern IntPtr czqrmm(string dqbm, string Token, string Cert);
        /// <summary>
        /// 抵扣勾选-勾选历史 修改确认密码
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="ypassword">原交易密码</param>
        /// <param name="xpassword">新交易密码</param>
        /// <param name="qrpassword">确认交易密码</param>
        /// <param name="confirpassword">确认交易密码</param>
        /// <param name="question">密保类型 1密保问题 2常用手机 3常用邮箱(填写哪种方式必须使用该方式进行保存)</param>
        /// <param name="answer">答案 密码类型改为对应密保答案</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "szqrmm")]
        public static extern IntPtr szqrmm(string dqbm, string Token, string Cert, string ypassword, string xpassword, string qrpassword, string confirpassword, IntPtr question, IntPtr answer);
        /// <summary>
        /// 抵扣勾选-退税勾选 发票信息查询
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="page">需要查询的页</param>
        /// <param name="pagNums">每页查询多少条</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="rq_q">日期起(发票日期)</param>
        /// <param name="rq_z">日期止</param>
        /// <param name="xfsbh">销方识别号</param>
        /// <param name="gxzt">认证状态：0已勾选 1未勾选</param>
        /// <param name="fplx">发票类型</param>
        /// <param name="glzt">关联状态：0未关联1已关联</param>
        /// <param name="fpzt">发票状态01代表正常 03代表失控，04对应作废 05代表红冲</param>
        /// <param name="fply">发票来源, 6=增值税发票管理系统 4=全电</param>
        /// <param name="xxly">消息来源,外部调用传8,页面调用传null</param>
        /// <param name="isdb">是否调总局 1查总局 0不查总局(默认）</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fptsgxcx")]
        public static extern IntPtr fptsgxcx(string dqbm, string Token, string Cert, string page, int pagNums, string fpdm, string fphm, string rq_q, string rq_z, string xfsbh, string gxzt, string fplx, string glzt, string fpzt, string fply, string xxly, int isdb);
        /// <summary>
        /// 抵扣勾选-退税勾选 退税勾选统计提交
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="kprq">开票日期</param>
        /// <param name="zt">勾选状态0-勾选 1-取消勾选</param>
        /// <param name="isdb">是否调总局 1查总局 0不查总局(默认）</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fptsgxtj")]
        public static extern IntPtr fptsgxtj(string dqbm, string Token, string Cert, string fpdm, string fphm, string kprq, string zt, int isdb);
        /// <summary>
        /// 抵扣勾选-退税勾选 发票勾选确认信息查询
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="page">需要查询的页</param>
        /// <param name="pagNums">每页查询多少条</param>
        /// <param name="qrzt">确认状态0确认中1已确认2取消确认</param>
        /// <param name="fply">发票来源, 6=增值税发票管理系统 4=全电</param>
        /// <param name="isdb">是否调总局 1查总局 0不查总局(默认）</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "tsqrgxcx")]
        public static extern IntPtr tsqrgxcx(string dqbm, string Token, string Cert, string page, int pagNums, string qrzt, string fply, int isdb);
        /// <summary>
        /// 抵扣勾选-退税勾选 发票勾选确认信息提交
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="isdb">是否调总局 1查总局 0不查总局(默认）</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "tsqrgxqr")]
        public static extern IntPtr tsqrgxqr(string dqbm, string Token, string Cert, int isdb);
        /// <summary>
        /// 抵扣勾选-退税勾选 退税统计查询
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="tjyf">统计月份</param>
        /// <param name="isdb">是否调总局 1查总局 0不查总局(默认）</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "tsgxtj_cx")]
        public static extern IntPtr tsgxtj_cx(string dqbm, string Token, string Cert, string tjyf, int isdb);
        /// <summary>
        /// 抵扣勾选-退税勾选 退税统计查询总数
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="page">需要查询的页</param>
        /// <param name="pagNums">每页查询多少条</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="qrrzrq_q">日期起(确认认证日期)</param>
        /// <param name="qrrzrq_z">日期止</param>
        /// <param name="xfsbh">销方识别号</param>
        /// <param name="tjyf">统计月份</param>
        /// <param name="fply">发票来源, 6=增值税发票管理系统 4=全电</param>
        /// <param name="isdb">是否调总局 1查总局 0不查总局(默认）</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "tsgxtj_fpqd_cx")]
        public static extern IntPtr tsgxtj_fpqd_cx(string dqbm, string Token, string Cert, string page, int pagNums, string fpdm, string fphm, string qrrzrq_q, string qrrzrq_z, string xfsbh, string tjyf, string fply, int isdb);
        /// <summary>
        /// 抵扣勾选-退税勾选 退税统计查询详情下载(json转excel) get请求
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="qrrzrq_q">日期起(确认认证日期)</param>
        /// <param name="qrrzrq_z">日期止</param>
        /// <param name="xfsbh">销方识别号</param>
        /// <param name="tjyf">统计月份</param>
        /// <param name="dir">文件</param>
        /// <param name="fply">发票来源, 6=增值税发票管理系统 4=全电</param>
        /// <param name="isdb">是否调总局 1查总局 0不查总局(默认）</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "tsgxtj_fpqd_cxxz")]
        public static extern IntPtr tsgxtj_fpqd_cxxz(string dqbm, string Token, string Cert, string fpdm, string fphm, string qrrzrq_q, string qrrzrq_z, string xfsbh, string tjyf, IntPtr dir, string fply, int isdb);
        /// <summary>
        /// 抵扣勾选-勾选历史 统计查询明细
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="qrrzrq_q">日期起(确认认证日期)</param>
        /// <param name="qrrzrq_z">日期止</param>
        /// <param name="xfsbh">销方识别号</param>
        /// <param name="tjyf">统计月份</param>
        /// <param name="fply">来源系统：chuangzhishui=增值税发票管理系统 chuangzhiquandian=全电发票受票系统</param>
        /// <param name="qt">01&‘全电发票类型 一共八种 陈数；01、增值税专用发票（电子） 02、增值税普通发票（电子） 03、数电发票（增值税专用发票） 04、数电发票（普通发票） 05、数电发票（铁路电子客票） 06、数电发票（航空运输电子客票行程单） 07、数电发票（财政电子票据） 08、数电发票（二手车销售统一发票）</param>
        /// <param name="dir">文件</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "dkgxtj_cxmxxz")]
        public static extern IntPtr dkgxtj_cxmxxz(string dqbm, string Token, string Cert, string fpdm, string fphm, string qrrzrq_q, string qrrzrq_z, string xfsbh, string tjyf, string fply, string qt, IntPtr dir);
        /// <summary>
        /// 抵扣勾选-勾选历史 税务证明办理证明查询统计
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="page">需要查询的页</param>
        /// <param name="pagNums">每页查询多少条</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="rq_q">日期起(发票日期)</param>
        /// <param name="rq_z">日期止</param>
        /// <param name="nsrsbhs">纳税人识别号</param>
        /// <param name="zzhlx">证明办理证明查询统计：0已开1处理中句柄2失败</param>
        /// <param name="fplxs">发票类型</param>
        /// <param name="fpzt">发票状态01代表正常 03代表失控，04对应作废 05代表红冲</param>
        /// <param name="fply">发票来源 6增值税发票管理系统 4全电发票受票系统</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "swszzh_cx")]
        public static extern IntPtr swszzh_cx(string dqbm, string Token, string Cert, string page, int pagNums, string fpdm, string fphm, string rq_q, string rq_z, string nsrsbhs, string zzhlx, string fplxs, string fpzt, string fply);
        /// <summary>
        /// 抵扣勾选-发票下载诚保申报
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="Token">抵扣验证唯一标示</param>
        /// <param name="Cert">证书</param>
        /// <param name="fply">发票来源 6增值税发票管理系统 4全电发票受票系统</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="kprq">开票日期</param>
        /// <param name="sjlx">数据类型Q全部;1抵扣勾选...</param>
        /// <param name="fplx">发票类型;Q全部;6全电发票</param>
        /// <returns>返回值字符串</returns>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "fpxz_fpcx")]
        public static extern IntPtr fpxz_fpcx(string dqbm, string Token, string Cert, string fply, string fpdm, string fphm, string kprq, string sjlx, string fplx);
    }
}
