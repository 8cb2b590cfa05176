/*
 * Exposes the portal operations as one class: login, tax-period lookup, invoice queries and
 * submissions, each a thin delegation to the static helpers HB_Login, HB_Invoice_Query and
 * HB_Invoice_Operation. The instance methods work on the shared QyxxInfo record, which InitLogin
 * fills with the tax period and selection window after login, while each static overload takes a
 * QyxxInfos by ref and works on that record instead. Calls must run in the order InitProgram, then
 * a certificate or account login, then queries, and InitLogin runs the first two in that order.
 * DQYRZWRZFP and TSFPAllQuery merge three queries into one list with a three-character status
 * code, and PLDKGX turns a selection list into a spreadsheet before uploading it.
 */
using InterfaceModel;
using JxPublicInterface;
using Jx_HB_Interface.Jx_HB;
using JxPublicInterface.InterfaceModel;
using Saas_H5_Interface.Comm;
using System;
using System.Collections.Generic;
using System.IO;

namespace Jx_HB_Interface
{
    /// <summary>
    /// Declares no fields of its own; the state its instance methods read and write is QyxxInfo,
    /// and everything else lives in the helper classes.
    /// </summary>
    public class JxHBClass : JxPublicInterfaceClass
    {
        /// <summary>
        /// 初始化并登陆
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="account">登陆账户，为空的时候用证书登录，不为空的时候用账户密码登录</param>
        /// <param name="Pwd">登陆密码，如果用账户密码登录时，用登陆密码。如果用证书登录的时候，用证书密码。</param>
        /// <param name="qymc">企业名称</param>
        /// <param name="ssq">税款所属期</param>
        /// <param name="dqjzrq">当期截至日期</param>
        /// <param name="gxfwq">勾选范围起</param>
        /// <param name="gxfwz">勾选范围止</param>
        /// <param name="error">错误返回</param>
        /// <param name="dzswjTgc">电子税务局托管车方式</param>
        /// <returns></returns>
        public bool InitLogin(string nsrsbh, string account, string Pwd, out string qymc, out string ssq,
            out DateTime dqjzrq, out DateTime gxfwq, out DateTime gxfwz, out string error, string dzswjTgc = "")
        {
            // Every out value is set first, so the method can return false at any step with empty
            // strings and default dates rather than leaving outputs unset.
            qymc = "";
            ssq = "";
            dqjzrq = new DateTime();
            gxfwq = new DateTime();
            gxfwz = new DateTime();
            error = "";
            // InitProgram must succeed before any login; if it fails, error holds its message and
            // neither login is tried.
            bool flag = InitProgram(nsrsbh, out error);
            if (flag)
            {
                //只有不为空的时候，采取账户密码登录
                if (string.IsNullOrEmpty(account))
                {
                    // An empty or null account selects the certificate login, where Pwd is the
                    // certificate password rather than an account password.
                    flag = DeviceLogin(Pwd, out qymc, out error);
                }
                else
                {
                    // With an account, Pwd is the account password and dzswjTgc is passed on to
                    // HB_Login unchanged.
                    flag = NoDeviceLogin(account, Pwd, out qymc, out error, dzswjTgc);
                }
                if (flag)
                {
                    string xbs = "";
                    // The token for nsrsbh is read only after a successful login; a non-empty ssq
                    // in it means the period and dates are already known and no portal query is
                    // needed.
                    qytoken token = tokenadmin.getqytoken(nsrsbh, ref xbs, null, null, null, null, null);
                    if (!string.IsNullOrEmpty(token.ssq))
                    {
                        ssq = token.ssq;
                        // The three dates must be eight-digit year-month-day strings;
                        // DateTime.ParseExact throws FormatException on any other form, and that
                        // exception leaves this method rather than being turned into error.
                        dqjzrq = DateTime.ParseExact(token.G_Czjzrq, "yyyyMMdd", null);
                        gxfwq = DateTime.ParseExact(token.G_Kpqsrq, "yyyyMMdd", null);
                        gxfwz = DateTime.ParseExact(token.G_Kpjzrq, "yyyyMMdd", null);
                        // Copying into QyxxInfo lets later calls such as YrzDqFP, which reads
                        // QyxxInfo.Ssq, use the period without another query.
                        QyxxInfo.dqjzrq = dqjzrq;
                        QyxxInfo.GxFpStart = gxfwq;
                        QyxxInfo.GxFpEnd = gxfwz;
                        QyxxInfo.Ssq = ssq;
                    }
                    else
                    {
                        // Without a token period, a period already cached in QyxxInfo is reused;
                        // only an empty cache costs a WorkTimeQuery call, whose result then also
                        // becomes the return value.
                        if (string.IsNullOrEmpty(QyxxInfo.Ssq))
                            flag = WorkTimeQuery(out ssq, out dqjzrq, out gxfwq, out gxfwz, out error);
                        else
                        {
                            ssq = QyxxInfo.Ssq;
                            dqjzrq = QyxxInfo.dqjzrq;
                            gxfwq = QyxxInfo.GxFpStart;
                            gxfwz = QyxxInfo.GxFpEnd;
                        }
                    }
                }
            }
            return flag;
        }
        /// <summary>
        /// The instance and static forms both forward the taxpayer number to HB_Login.InitProgram
        /// and behave the same.
        /// </summary>
        public bool InitProgram(string nsrsbh, out string error)
        {
            return HB_Login.InitProgram(nsrsbh, out error);
        }

        public static bool Init_Program(string nsrsbh, out string error)
        {
            return HB_Login.InitProgram(nsrsbh, out error);
        }

        /// <summary>
        /// 证书登录(新)
        /// </summary>
        /// <param name="Pwd">证书密码</param>
        /// <param name="qymc">企业名称</param>
        /// <param name="error">错误信息返回</param>
        /// <returns></returns>
        public bool DeviceLogin(string Pwd, out string qymc, out string error)
        {
            return HB_Login.DeviceLoginNew(Pwd, out qymc, out error);
        }
        /// <summary>
        /// 非证书登录
        /// </summary>
        /// <param name="account">登陆账号</param>
        /// <param name="Pwd">登陆密码</param>
        /// <param name="dzswjTgc">电子税务局托管车模式</param>
        /// <param name="error">错误返回</param>
        /// <returns></returns>
        public bool NoDeviceLogin(string account, string Pwd, out string qymc, out string error, string dzswjTgc = "")
        {
            // Takes the taxpayer number, token and login mode from QyxxInfo and passes Token and
            // dlfs by ref, so HB_Login can store the new session in the shared record; dzswjTgc is
            // a local copy, so a value HB_Login writes back to it is not seen by this method's
            // caller.
            return HB_Login.NoDeviceLogin(QyxxInfo.Qysh, account, Pwd, ref dzswjTgc,
                ref QyxxInfo.Token, ref QyxxInfo.dlfs, out qymc, out error);
        }

        /// <summary>
        /// Static form for callers holding their own enterprise record: the caller's Token, dlfs
        /// and dzswjTgc variables receive whatever HB_Login writes to them.
        /// </summary>
        public static bool NoDeviceLogin(string Qysh, string account, string Pwd, ref string dzswjTgc, ref string Token, ref string dlfs, out string qymc, out string error)
        {
            return HB_Login.NoDeviceLogin(Qysh, account, Pwd, ref dzswjTgc,
                ref Token, ref dlfs, out qymc, out error);
        }


        #region 发票
        /// <summary>
        /// 读卡找未确发票(select)
        /// </summary>
        /// <param name="fpResp">发票信息</param>
        /// <param name="code">返回码 000 代表发票相应类别全部获取成功(增值税专票，增值税普票，消费类通行费)</param>
        /// <returns></returns>
        public bool DQYRZWRZFP(out List<FPInfoQueryModel> fpResp, out string code, out string error)
        {
            fpResp = new List<FPInfoQueryModel>();
            code = "";
            error = "";
            // Each status character starts as "0" and becomes "1" when its query fails, in the
            // order WrzWgxFP, WrzYgxDkFP, WrzYgxBdkFP.
            string fpcode1 = "0";
            string fpcode2 = "0";
            string fpcode3 = "0";
            bool flag = false;

            List<FPInfoQueryModel> fpModel01 = new List<FPInfoQueryModel>();
            // A failed query adds nothing to fpResp, but the later queries still run, so the
            // merged list can be partial.
            bool flag1 = WrzWgxFP(out fpModel01, out error);
            if (!flag1)
            {
                fpcode1 = "1";
            }
            else
            {
                // Items are appended in query order with no de-duplication, so an invoice returned
                // by two queries appears twice.
                foreach (FPInfoQueryModel item in fpModel01)
                {
                    fpResp.Add(item);
                }
            }

            List<FPInfoQueryModel> fpModel02 = new List<FPInfoQueryModel>();
            string error2;
            bool flag2 = WrzYgxDkFP(out fpModel02, out error2);
            if (!flag2)
            {
                fpcode2 = "1";
                if (flag1) error = error2;
            }
            else
            {
                foreach (FPInfoQueryModel item in fpModel02)
                {
                    fpResp.Add(item);
                }
            }

            List<FPInfoQueryModel> fpModel03 = new List<FPInfoQueryModel>();
            string error3;
            bool flag3 = WrzYgxBdkFP(out fpModel03, out error3);
            if (!flag3)
            {
                fpcode3 = "1";
                if (flag1 && flag2) error = error3;
            }
            else
            {
                foreach (FPInfoQueryModel item in fpModel03)
                {
                    fpResp.Add(item);
                }
            }
            // The method reports success only when all three queries succeeded.
            if (flag1 && flag2 != false && flag3)
            {
                flag = true;
            }
            // Example: if only WrzYgxDkFP fails, code is "010", the result is false, and fpResp
            // still holds the other two lists; "000" means all three succeeded.
            code = fpcode1 + fpcode2 + fpcode3;
            return flag;
        }
        /// <summary>
        /// 读卡找未确发票(select)(分页模式)(以下八个参数非必填)
        /// </summary>
        /// <param name="rzzt">认证状态(不能为空,1查询到已认证发票，0查询到未认证的发票)</param>
        /// <param name="page">要查询的页数(不能为空)</param>
        /// <param name="pageNums">每页的发票数(不能为空)</param>
        /// <param name="fpzt">发票状态类型(可为空,0:正常,1:失控,2:作废,3:红冲,4:异常)</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <param name="xfsbh">销方识别号</param>
        /// <param name="fplx">发票类别(可为空,s:增值税发票 p:增值税普通发票 t:机动车发票)</param>
        /// <param name="glzt">签发类型(可为空,正数表示为:0、正数；负数表示为：2、负数；0表示全部)</param>
        /// <param name="rq_q">开票日期起:为空时默认前一年(2019-01-01)</param>
        /// <param name="rq_z">开票日期止,为空时默认当年最后一天(2019-12-31)</param>
        /// <returns></returns>
        public bool WrzFP(string rzzt, int page, int pageNums, string fpzt, out List<FPInfoQueryModel> fpModel, out int TotalNumber, out string error)
        {
            // rzzt, page and pageNums go straight to the paged FpWGxQuery overload, which also
            // reports TotalNumber; the EXT form adds code, number, seller, type, positive/negative
            // and date-range filters as strings.
            return HB_Invoice_Query.FpWGxQuery(rzzt, page, pageNums, fpzt, out fpModel, out TotalNumber, out error);
        }
        public bool WrzFPEXT(string rzzt, int page, int pageNums, string fpzt, out List<FPInfoQueryModel> fpModel, out int TotalNumber, out string error
            , string fpdm, string fphm, string xfsbh, string fplx, string glzt, string rq_q, string rq_z)
        {
            return HB_Invoice_Query.FpWGxQuery(rzzt, page, pageNums, fpzt, out fpModel, out TotalNumber, out error, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z);
        }
        /// <summary>
        /// 读卡找未勾选发票(select)
        /// </summary>
        /// <param name="fpResp"></param>
        /// <returns></returns>
        public bool WrzWgxFP(out List<FPInfoQueryModel> fpResp, out string error, string fpzt = "")
        {
            // WrzWgxFP and WrzYgxDkFP differ only in the first argument, "0" versus "1", handed to
            // FpWGxQuery; their EXT variants pass the same value plus the filter strings.
            return HB_Invoice_Query.FpWGxQuery("0", fpzt, out fpResp, out error);
        }

        public static bool WrzWgxFP(ref QyxxInfos Qyxx, out List<FPInfoQueryModel> fpResp, out string error, string fpzt = "")
        {
            // The static overloads run the same query against the caller's QyxxInfos passed by ref
            // instead of the shared QyxxInfo, so the helper may update that record.
            return HB_Invoice_Query.FpWGxQuery(ref Qyxx, "0", fpzt, out fpResp, out error);
        }

        /// <summary>
        /// 读卡找未勾选发票(select)(扩展带过滤条件的接口)
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <param name="fpzt"></param>
        /// <param name="fpdm"></param>
        /// <param name="fphm"></param>
        /// <param name="fplx"></param>
        /// <param name="glzt"></param>
        /// <param name="rq_q"></param>
        /// <param name="rq_z"></param>
        /// <returns></returns>
        public bool WrzWgxFPEXT(out List<FPInfoQueryModel> fpResp, out string error, string fpzt
            , string fpdm, string fphm, string xfsbh, string fplx, string glzt, string rq_q, string rq_z)
        {
            return HB_Invoice_Query.FpWGxQuery("0", fpzt, out fpResp, out error
                , fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z);
        }

        /// <summary>
        /// 读卡找未勾选发票(已采集明细单的发票)(select)
        /// </summary>
        /// <param name="fpResp"></param>
        /// <returns></returns>
        public bool WrzYgxDkFP(out List<FPInfoQueryModel> fpResp, out string error, string fpzt = "")
        {
            return HB_Invoice_Query.FpWGxQuery("1", fpzt, out fpResp, out error);
        }

        public static bool WrzYgxDkFP(ref QyxxInfos Qyxx, out List<FPInfoQueryModel> fpResp, out string error, string fpzt = "")
        {
            return HB_Invoice_Query.FpWGxQuery(ref Qyxx, "1", fpzt, out fpResp, out error);
        }

        /// <summary>
        /// 读卡找未勾选发票(已采集明细单的发票)(select)(扩展带过滤条件的接口)
        /// </summary>
        /// <param name="error"></param>
        /// <param name="fpResp"></param>
        /// <param name="rq_q"></param>
        /// <param name="rq_z"></param>
        /// <param name="glzt"></param>
        /// <param name="xfsbh"></param>
        /// <param name="fplx"></param>
        /// <param name="fphm"></param>
        /// <param name="fpdm"></param>
        /// <param name="fpzt"></param>
        public bool WrzYgxDkFPEXT(out List<FPInfoQueryModel> fpResp, out string error, string fpzt
            , string fpdm, string fphm, string xfsbh, string fplx, string glzt, string rq_q, string rq_z)
        {
            return HB_Invoice_Query.FpWGxQuery("1", fpzt, out fpResp, out error
                , fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z);
        }

        /// <summary>
        /// 查询税控设备持有发票明细单
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool WrzYgxBdkFP(out List<FPInfoQueryModel> fpResp, out string error)
        {
            // Unlike the two lists above, this one comes from QueryDeductionInvoices with "1"; the
            // static form calls QueryDeductionInvoicesForTaxpayer with the caller's record.
            return HB_Invoice_Query.QueryDeductionInvoices("1", out fpResp, out error);
        }

        public static bool WrzYgxBdkFP(ref QyxxInfos Qyxx, out List<FPInfoQueryModel> fpResp, out string error)
        {
            return HB_Invoice_Query.QueryDeductionInvoicesForTaxpayer(ref Qyxx, "1", out fpResp, out error);
        }

        /// <summary>
        /// 以认证未勾选发票(不在读卡区域之内的发票)(select)
        /// </summary>
        /// <param name="rzyf"></param>
        /// <returns></returns>
        public bool YrzWqFP(string rzyf, out List<FPInfoQueryModel> fpResp, out string error, Action<int, int> NumberAction = null)
        {
            // rzyf is passed unchanged with the mode "wq", and NumberAction, when given, is
            // forwarded to the helper as is.
            return HB_Invoice_Query.SsyrzFpQuery(rzyf, "wq", out fpResp, out error, NumberAction);
        }
        /// <summary>
        /// 以认证未勾选发票(只查询税所属期之内的发票)(select)
        /// </summary>
        /// <returns></returns>
        public bool YrzDqFP(out List<FPInfoQueryModel> fpResp, out string error)
        {
            // The period comes from QyxxInfo.Ssq, so InitLogin must have set it first; an empty
            // Ssq is passed on as it is.
            return HB_Invoice_Query.SsyrzFpQuery(QyxxInfo.Ssq, "dq", out fpResp, out error, null);
        }
        /// <summary>
        /// 获取工作时间(select)
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool WorkTimeQuery(out string ssq, out DateTime dqjzrq, out DateTime gxfwq, out DateTime gxfwz, out string error)
        {
            // Returns the period and the three dates from HB_Invoice_Operation; unlike InitLogin,
            // it does not copy them into QyxxInfo.
            return HB_Invoice_Operation.WorkTimeQuery(out ssq, out dqjzrq, out gxfwq, out gxfwz, out error);
        }

        public static bool WorkTimeQuery(ref QyxxInfos Qyxx, out string ssq, out DateTime dqjzrq, out DateTime gxfwq, out DateTime gxfwz, out string error)
        {
            return HB_Invoice_Operation.WorkTimeQuery(ref Qyxx, out ssq, out dqjzrq, out gxfwq, out gxfwz, out error);
        }

        /// <summary>
        /// 获取工作状态(select)
        /// </summary>
        /// <returns></returns>
        public bool WorkStateQuery(out WorkStateQuery fpState, out string error)
        {
            return HB_Invoice_Operation.WorkStateQuery(out fpState, out error);
        }
        public static bool WorkStateQuery(ref QyxxInfos Qyxx, out WorkStateQuery fpState, out string error)
        {
            return HB_Invoice_Operation.WorkStateQuery(ref Qyxx, out fpState, out error);
        }
        /// <summary>
        /// 导出勾选(支持一个或多个)(update)
        /// </summary>
        /// <param name="GxFp">勾选的发票</param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool DkGX(List<FPGXReqModel> GxFp, out string error)
        {
            // DkGX sends the list in one call through DkFpGx, whereas PLDKGX sends the same
            // FPGXReqModel list as an uploaded spreadsheet and BdkGx goes through BdkFpGx.
            return HB_Invoice_Operation.DkFpGx(GxFp, out error);
        }

        public bool LSDKDataQuery(string tjyf, out string tjsj, out string tjjg, out string error)
        {
            return HB_Invoice_Operation.LSDKDataQuery(tjyf, out tjsj, out tjjg, out error);
        }


        /// <summary>
        /// LSDKDataQuery and FPSQTJ hand back the helper's result strings unchanged through their
        /// out parameters.
        /// </summary>
        public bool FPSQTJ(string tjbz, out string sqtjsj, out string tjjg, out string qmtjjg, out string error)
        {
            return HB_Invoice_Operation.FPSQTJ(tjbz, out sqtjsj, out tjjg, out qmtjjg, out error);
        }

        /// <summary>
        /// 确认签名
        /// </summary>
        /// <param name="qmtjjg"></param>
        /// <param name="password"></param>
        /// <param name="qrqmsj"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool QRQM(string qmtjjg, string password, out string qrqmsj, out string error)
        {
            return HB_Invoice_Operation.QRQM(password, out qrqmsj, out error);
        }

        /// <summary>
        /// 扫描类的勾选
        /// </summary>
        /// <param name="GxFp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool BdkGx(List<FPGXReqModel> GxFp, out string error)
        {
            return HB_Invoice_Operation.BdkFpGx(GxFp, out error);
        }
        /// <summary>
        ///  查询是否设置确认签名口令（v1.10.13.1版本及以上适用）
        /// </summary>
        /// <param name="qrmmbz"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool QRQMIsSet(out string qrmmbz, out string error)
        {
            return HB_Invoice_Operation.QRQMIsSet(out qrmmbz, out error);
        }
        /// <summary>
        ///  重置确认签名口令(v1.10.13.1版本及以上适用)
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool ResetQRQMPwd(out string error)
        {
            return HB_Invoice_Operation.ResetQRQMPwd(out error);
        }
        /// <summary>
        /// 设置确认签名口令(v1.10.13.1版本及以上适用)
        /// </summary>
        /// <param name="qrmm"></param>
        /// <param name="question"></param>
        /// <param name="answer"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool SetQRQMPwd(string qrmm, string question, string answer, out string error)
        {
            // Setting and changing the confirmation password both take a security question and
            // answer along with the password.
            return HB_Invoice_Operation.SetQRQMPwd(qrmm, question, answer, out error);
        }

        /// <summary>
        /// 修改确认签名密码
        /// </summary>
        /// <param name="oldqrmm"></param>
        /// <param name="newqrmm"></param>
        /// <param name="question"></param>
        /// <param name="answer"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool ModifyQRQMPwd(string oldqrmm, string newqrmm, string question, string answer, out string error)
        {
            return HB_Invoice_Operation.ModifyQRQMPwd(oldqrmm, newqrmm, question, answer, out error);
        }

        #endregion

        #region 统一发票(还没对接)
        /// <summary>
        /// 读取卡内统一发票(包含未认证，票面勾选，明细勾选)
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool TSFPAllQuery(out List<TSFPInfoQueryModel> fpResp, out string code, out string error)
        {
            fpResp = new List<TSFPInfoQueryModel>();
            code = "";
            error = "";
            // Same merge as DQYRZWRZFP: the status characters follow TSDQWQRFPQuery,
            // TSDQYQRFPQuery, TSWQFPQuery in that order, and "1" marks a failed query.
            string fpcode1 = "0";
            string fpcode2 = "0";
            string fpcode3 = "0";
            bool flag = false;

            List<TSFPInfoQueryModel> fpModel01 = new List<TSFPInfoQueryModel>();
            bool flag1 = TSDQWQRFPQuery(out fpModel01, out error);
            if (!flag1)
            {
                fpcode1 = "1";
            }
            else
            {
                foreach (TSFPInfoQueryModel item in fpModel01)
                {
                    fpResp.Add(item);
                }
            }

            List<TSFPInfoQueryModel> fpModel02 = new List<TSFPInfoQueryModel>();
            bool flag2 = TSDQYQRFPQuery(out fpModel02, out error);
            if (!flag2)
            {
                fpcode2 = "1";
            }
            else
            {
                foreach (TSFPInfoQueryModel item in fpModel02)
                {
                    fpResp.Add(item);
                }
            }

            List<TSFPInfoQueryModel> fpModel03 = new List<TSFPInfoQueryModel>();
            bool flag3 = TSWQFPQuery(out fpModel03, out error);
            if (!flag3)
            {
                fpcode3 = "1";
            }
            else
            {
                foreach (TSFPInfoQueryModel item in fpModel03)
                {
                    fpResp.Add(item);
                }
            }
            // Success needs all three queries to succeed; code then reads "000".
            if (flag1 && flag2 != false && flag3)
            {
                flag = true;
            }
            code = fpcode1 + fpcode2 + fpcode3;
            return flag;
        }

        /// <summary>
        /// 读取未确认统一发票
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool TSDQWQRFPQuery(out List<TSFPInfoQueryModel> fpResp, out string error)
        {
            fpResp = new List<TSFPInfoQueryModel>();
            error = "";
            return false;
        }

        /// <summary>
        /// 读取已确认统一发票
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool TSDQYQRFPQuery(out List<TSFPInfoQueryModel> fpResp, out string error)
        {
            fpResp = new List<TSFPInfoQueryModel>();
            error = "";
            return false;
        }

        /// <summary>
        /// 查询未勾选的统一发票
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool TSWQFPQuery(out List<TSFPInfoQueryModel> fpResp, out string error)
        {
            fpResp = new List<TSFPInfoQueryModel>();
            error = "";
            return false;
        }

        /// <summary>
        /// 统一发票勾选(包含票面勾选和明细勾选)
        /// </summary>
        /// <param name="GxFp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool TSFPGX(List<TSFPGXReqModel> GxFp, out string error)
        {
            error = "";
            return false;
        }

        /// <summary>
        /// 统一发票认证 (卡内统一发票认证)
        /// </summary>
        /// <param name="rzyf"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool TSFPQR(string rzyf, out string error)
        {
            error = "";
            return false;
        }



        #endregion

        /// <summary>
        /// 批量勾选
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        public bool PLDKGX(List<FPGXReqModel> ms, out string error)
        {
            error = "";
            // The path is built by plain concatenation, so PublicVar.AppPath must end with a
            // directory separator; the folder is created on first use.
            string plgxPath = PublicVar.AppPath + "PLGX";
            if (!Directory.Exists(plgxPath)) Directory.CreateDirectory(plgxPath);
            // One file per taxpayer number, for example a Qysh of ABC gives PLGX\pldkgxABC.xls;
            // any earlier file is deleted first, so a failed export cannot leave an older batch in
            // place to be uploaded.
            string plgxFilepath = plgxPath + $"\\pldkgx{QyxxInfo.Qysh}.xls";
            if (File.Exists(plgxFilepath)) File.Delete(plgxFilepath);
            // An empty list returns true without writing or uploading anything, though the old
            // file has already been removed.
            if (ms.Count > 0)
            {
                NPOIOpt.ExportToExcel_Pldkgx(ms, plgxFilepath);
                // error goes by ref into the upload, so it starts empty and holds whatever
                // Fpdkgx_pl writes to it.
                return HB_Invoice_Operation.Fpdkgx_pl(plgxFilepath, ref error);
            }
            return true;
        }

        /// <summary>
        /// 税务证借信查询(select)
        /// </summary>
        /// <param name="Qyxx">企业信息</param>
        /// <param name="jxxbs">借信信标识(jx0001:发票代开日志，jx0002.道路运输证，jx0003.成品油，jx0004.二次鉴权申请表，jx0005.发票汇总表)</param>
        /// <param name="jxmx">借信明细，发票代开日志和道路运输证不需要传</param>
        /// <param name="fpModel">借信信息返回</param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool swszzh_cx(ref QyxxInfos Qyxx, string jxxbs, DateTime rq_q, DateTime rq_z, string jxmx, out FPXX fpModel, out string error)
        {
            // jxxbs picks the record kind and rq_q and rq_z bound the query dates; all are
            // forwarded with the caller's QyxxInfos.
            return HB_Invoice_Query.QueryTaxBureauInvoices(ref Qyxx, jxxbs, rq_q, rq_z, jxmx, out fpModel, out error);
        }
    }
}
