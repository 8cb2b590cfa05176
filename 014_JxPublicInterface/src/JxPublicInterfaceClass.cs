using System;
using System.Collections.Generic;
using JxPublicInterface.InterfaceModel;

namespace JxPublicInterface
{
    /// <summary>
    /// 江西公共接口类的接口
    /// </summary>
    public interface JxPublicInterfaceClass
    {
        #region 登录&注销
        /// <summary>
        /// 登录后返回的抵扣状态
        /// </summary>
        /// <returns></returns>
        bool InitLogin(string nsrsbh, string account, string Pwd, out string qymc, out string ssq, out DateTime dqjzrq, out DateTime gxfwq, out DateTime gxfwz, out string error, string dzswjTgc);
        /// <summary>
        /// 初始化程序， 将纳税人识别号保存进数据库 及初始化绝对路径
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool InitProgram(string nsrsbh, out string error);

        /// <summary>
        /// 设备登录
        /// </summary>
        /// <param name="Pwd"></param>
        /// <param name="qymc"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool DeviceLogin(string Pwd, out string qymc, out string error);
       

        /// <summary>
        /// 设备登陆EXT（非设备登录）
        /// </summary>
        /// <param name="account"></param>
        /// <param name="Pwd"></param>
        /// <param name="error"></param>
        /// <param name="dzswjTgc"></param>
        /// <returns></returns>
        bool NoDeviceLogin(string account, string Pwd, out string qymc, out string error, string dzswjTgc);

        /// <summary>
        /// 工作时限查询
        /// </summary>
        /// <param name="ssq">所属期</param>
        /// <param name="dqjzrq">当期截止日期</param>
        /// <param name="gxfwq">勾选确认期限起始日期</param>
        /// <param name="gxfwz">勾选确认期限终止日期</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        bool WorkTimeQuery(out string ssq, out DateTime dqjzrq, out DateTime gxfwq, out DateTime gxfwz, out string error);

        #endregion

        #region 增票部分
        #region 增票查询

        /// <summary>
        /// 电子底账未认证未抵扣发票查询
        /// </summary>
        /// <param name="fpResp">响应发票list</param>
        /// <param name="code">响应码</param>
        /// <param name="error">响应信息</param>
        /// <returns></returns>
        bool DQYRZWRZFP(out List<FPInfoQueryModel> fpResp, out string code, out string error);

        /// <summary>
        /// 未认证发票
        /// </summary>
        /// <param name="rzzt"></param>
        /// <param name="page"></param>
        /// <param name="pageNums"></param>
        /// <param name="fpzt"></param>
        /// <param name="fpResp"></param>
        /// <param name="TotalNumber"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool WrzFP(string rzzt, int page, int pageNums, string fpzt, out List<FPInfoQueryModel> fpResp, out int TotalNumber, out string error);

        /// <summary>
        /// 未认证发票导出
        /// </summary>
        /// <param name="rzzt">认证状态</param>
        /// <param name="page">页数</param>
        /// <param name="pageNums">每页数量</param>
        /// <param name="fpzt">发票状态</param>
        /// <param name="fpResp">发票列表</param>
        /// <param name="TotalNumber">发票数量</param>
        /// <param name="error">错误信息</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="xfsbh">销方识别号</param>
        /// <param name="fplx">发票类型</param>
        /// <param name="glzt">过滤状态：01-重点关注，02-失信企业；03-非正常状态企业；04-非正常户作废发票；05-非正常户失控发票</param>
        /// <param name="rq_q">开票起始时间</param>
        /// <param name="rq_z">开票结束时间</param>
        /// <returns></returns>
        bool WrzFPEXT(string rzzt, int page, int pageNums, string fpzt, out List<FPInfoQueryModel> fpResp, out int TotalNumber, out string error, string fpdm, string fphm, string xfsbh, string fplx, string glzt, string rq_q, string rq_z);

        /// <summary>
        /// 未认证未勾选发票
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <param name="fpzt"></param>
        /// <returns></returns>
        bool WrzWgxFP(out List<FPInfoQueryModel> fpResp, out string error, string fpzt = "");


        /// <summary>
        /// 未认证未勾选发票EXT
        /// </summary>
        /// <param name="fpResp">发票列表</param>
        /// <param name="error">错误信息</param>
        /// <param name="fpzt">发票状态</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="xfsbh">销方识别号</param>
        /// <param name="fplx">发票类型</param>
        /// <param name="glzt">过滤状态：01-重点关注，02-失信企业；03-非正常状态企业；04-非正常户作废发票；05-非正常户失控发票</param>
        /// <param name="rq_q">开票起始时间</param>
        /// <param name="rq_z">开票结束时间</param>
        /// <returns></returns>
        bool WrzWgxFPEXT(out List<FPInfoQueryModel> fpResp, out string error,  string fpzt, string fpdm, string fphm, string xfsbh, string fplx, string glzt, string rq_q, string rq_z);

        /// <summary>
        /// 未认证已勾选待抵扣发票
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool WrzYgxDkFP(out List<FPInfoQueryModel> fpResp, out string error, string fpzt = "");
        /// <summary>
        /// 未认证已勾选待抵扣发票EXT
        /// </summary>
        /// <param name="fpResp">发票集合</param>
        /// <param name="error">错误消息</param>
        /// <param name="fpzt">发票状态</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="xfsbh">销方识别号</param>
        /// <param name="fplx">发票类型</param>
        /// <param name="glzt">过滤状态：01-重点关注，02-失信企业；03-非正常状态企业；04-非正常户作废发票；05-非正常户失控发票</param>
        /// <param name="rq_q">开始日期</param>
        /// <param name="rq_z">结束日期</param>
        /// <returns></returns>
        bool WrzYgxDkFPEXT(out List<FPInfoQueryModel> fpResp, out string error, string fpzt, string fpdm, string fphm, string xfsbh, string fplx, string glzt, string rq_q, string rq_z);
        
        bool WrzYgxBdkFP(out List<FPInfoQueryModel> fpResp, out string error);

        /// <summary>
        /// 全部申报已认证未确认勾选增值税发票
        /// </summary>
        /// <param name="rzyf"></param>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <param name="NumberAction"></param>
        /// <returns></returns>
        bool YrzWqFP(string rzyf, out List<FPInfoQueryModel> fpResp, out string error, Action<int, int> NumberAction = null);

        /// <summary>
        /// 已认证未确认勾选待抵扣发票 也就是查询已认证的发票
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool YrzDqFP(out List<FPInfoQueryModel> fpResp, out string error);

        /// <summary>
        /// 工作状态查询
        /// </summary>
        /// <param name="fpState"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool WorkStateQuery(out WorkStateQuery fpState, out string error);

        #endregion
        #region 抵扣

        /// <summary>
        /// 抵扣勾选
        /// </summary>
        /// <param name="GxFp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
		bool DkGX(List<FPGXReqModel> GxFp, out string error);

        /// <summary>
        /// 历史抵扣诊断数据查询
        /// </summary>
        /// <param name="tjyf"></param>
        /// <param name="tjsj"></param>
        /// <param name="tjjg"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool LSDKDataQuery(string tjyf, out string tjsj, out string tjjg, out string error);

        /// <summary>
        /// 扫描提示后进行发票勾选统计
        /// </summary>
        /// <param name="tjbz"></param>
        /// <param name="sqtjsj"></param>
        /// <param name="tjjg"></param>
        /// <param name="qmtjjg"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool FPSQTJ(string tjbz, out string sqtjsj, out string tjjg, out string qmtjjg, out string error);

        #endregion

        #region 相关确认
        /// <summary>
        /// 扫描提示后：抵扣选择确认
        /// </summary>
        /// <param name="GxFp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool BdkGx(List<FPGXReqModel> GxFp, out string error);

        /// <summary>
        /// 前台查询后签名
        /// </summary>
        /// <param name="qmtjjg"></param>
        /// <param name="password"></param>
        /// <param name="qrqmsj"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool QRQM(string qmtjjg, string password, out string qrqmsj, out string error);

        /// <summary>
        /// 确认签名已经设置 true 为已经设置,false为未设置，最后返回结果：
        /// 签名密码设置标志：0为未设置、1为已设置
        /// </summary>
        /// <param name="qrmmbz"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool QRQMIsSet(out string qrmmbz, out string error);

        /// <summary>
        /// 重置签名密码
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        bool ResetQRQMPwd(out string error);

        /// <summary>
        /// 密码设置
        /// </summary>
        /// <param name="qrmm"></param>
        /// <param name="question">问题</param>
        /// <param name="answer">答案</param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool SetQRQMPwd(string qrmm, string question, string answer, out string error);

        /// <summary>
        /// 签名密码修改
        /// </summary>
        /// <param name="oldqrmm"></param>
        /// <param name="newqrmm"></param>
        /// <param name="question">问题</param>
        /// <param name="answer">答案</param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool ModifyQRQMPwd(string oldqrmm, string newqrmm, string question, string answer, out string error);




        #endregion
        #endregion
        #region 特殊发票
        /// <summary>
        /// 获取全部
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="code"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool TSFPAllQuery(out List<TSFPInfoQueryModel> fpResp, out string code, out string error);

        /// <summary>
        /// 待确认已到查询
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool TSDQWQRFPQuery(out List<TSFPInfoQueryModel> fpResp, out string error);

        /// <summary>
        /// 待勾选已确认特殊发票查询
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool TSDQYQRFPQuery(out List<TSFPInfoQueryModel> fpResp, out string error);

        /// <summary>
        /// 未确发票查询
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool TSWQFPQuery(out List<TSFPInfoQueryModel> fpResp, out string error);

        /// <summary>
        /// 抵扣特殊发票
        /// </summary>
        /// <param name="GxFp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool TSFPGX(List<TSFPGXReqModel> GxFp, out string error);

        /// <summary>
        /// 特殊发票确认
        /// </summary>
        /// <param name="rzyf"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool TSFPQR(string rzyf, out string error);
        #endregion
        #region 批量抵扣单张

        /// <summary>
        /// 批量抵扣单张勾选
        /// </summary>
        /// <param name="ms"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool PLDKGX(List<FPGXReqModel> ms, out string error);
        #endregion
    }
}
