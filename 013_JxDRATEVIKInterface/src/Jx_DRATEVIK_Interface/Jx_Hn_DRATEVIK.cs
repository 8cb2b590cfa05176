/*
 * Exposes invoice login, query, selection and confirmation operations by forwarding to the
 * TALSABEX_* classes, adding retry loops, merged three-way queries and batched submissions. Those
 * classes send their requests through RequestHttpData. It compresses large payloads, encrypts them
 * with certificate files under PublicVar.CAPath, and posts them to a local HTTP endpoint. When a
 * reply signals an expired token or a needed login, it refreshes the token or logs in again and
 * resends. The request layer reads shared static state from QyxxInfo: access token, tax number,
 * stored account and password, and the period Ssq. Helper classes supply MD5 hex hashing,
 * application paths, the retry count and date arithmetic.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Common;
using JxPublicInterface;
using JxPublicInterface.InterfaceModel;
using Jx_DRATEVIK_Interface.Jx_DRATEVIK;
using Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51HttpFile;
using Jx_DRATEVIK_Interface;

namespace Jx_DRATEVIK_Interface
{
    /// <summary>
    /// Facade whose public methods each return true on success and report failure text through an
    /// out error string.
    /// </summary>
    public class Jx51YSClass 
        : JxPublicInterfaceClass
    {
        /// <summary>
        /// Runs three stages in order and stops at the first failure: environment and region check,
        /// then login, then the work-period query. The period outputs are filled only when all
        /// three stages succeed. The dzswjTgc argument is not passed on.
        /// </summary>
        public bool InitLogin(string nsrsbh, string account, string Pwd, out string qymc, 
            out string ssq, out DateTime dqjzrq, out DateTime gxfwq, out DateTime gxfwz, out string error, string dzswjTgc = "")
        {
            // All outputs get defaults first, so a caller sees empty strings and default dates
            // when an early stage fails.
            qymc = "";
            ssq = "";
            dqjzrq = new DateTime();
            gxfwq = new DateTime();
            gxfwz = new DateTime();
            error = "";
            bool blnReturn = InitProgram(nsrsbh, out error);
            if (blnReturn)
            {
                // An empty or null account selects device login using only the password; any other
                // account uses account-and-password login.
                if (string.IsNullOrEmpty(account))
                {
                    blnReturn = DeviceLogin(Pwd, out qymc, out error);
                }
                else
                {
                    blnReturn = NoDeviceLogin(account, Pwd, out qymc, out error, "");
                }

                if (blnReturn)
                {
                    blnReturn = WorkTimeQuery(out ssq, out dqjzrq, out gxfwq, out gxfwz, out error);
                }
            }
            return blnReturn;
        }
        public bool InitProgram(string nsrsbh, out string error)
        {
            // Both environment checks run before the region check, and their results are not
            // inspected here.
            EnvironmentClass.CheckTaxCloud();
            EnvironmentClass.CheckEquipmentDriver();
            return TALSABEX_Login.IsRegionProgram(nsrsbh, out error); 
        }

        /// <summary>
        /// Same sequence as the other overload, but it also passes a caller-owned QyxxInfos by
        /// reference to the region check.
        /// </summary>
        public bool InitProgram(ref QyxxInfos Qyxx, string nsrsbh, out string error)
        {
            EnvironmentClass.CheckTaxCloud();
            EnvironmentClass.CheckEquipmentDriver();
            return TALSABEX_Login.IsRegionProgram(ref Qyxx, nsrsbh, out error);
        }

        public bool DeviceLogin(string Pwd, out string qymc, out string error)
        {  
            return TALSABEX_Login.DeviceLogin(Pwd, out qymc, out error);
        }

        public bool NoDeviceLogin(string account, string Pwd, out string qymc, out string error, string dzswjTgc = "")
        {   
           return TALSABEX_Login.NoDeviceLogin(account, Pwd, out qymc, out error);
        }

        /// <summary>
        /// Runs three queries in a fixed order, always all three, and appends each successful
        /// result list to fpResp. Code gets one character per query in that order, "1" marking
        /// failure. Example: if only the second query fails, code is "010", the method returns
        /// false, and fpResp holds the first and third lists.
        /// </summary>
        public bool DQYRZWRZFP(out List<FPInfoQueryModel> fpResp, out string code, out string error)
        {
            fpResp = new List<FPInfoQueryModel>();
            code = "";
            error = "";
            string wrz = "0", ygx = "0", bdk = "0";
            var bln = false;

            var respWrzWgxFP = new List<FPInfoQueryModel>();
            // Each of the three calls overwrites error, so on return it holds only the last
            // query's text.
            var blnWrzWgx = WrzWgxFP(out respWrzWgxFP, out error);
            if (!blnWrzWgx)
            {
                wrz = "1";
            }
            else
            {
                foreach (var fpInfo in respWrzWgxFP)
                {
                    fpResp.Add(fpInfo);
                }
            }

            var respWrzYgxFP = new List<FPInfoQueryModel>();
            var blnWrzYgx = WrzYgxDkFP(out respWrzYgxFP, out error);
            if (!blnWrzYgx)
            {
                ygx = "1";
            }
            else
            {
                foreach (var fpInfo in respWrzYgxFP)
                {
                    fpResp.Add(fpInfo);
                }
            }

            var respWrzYgxBdFP = new List<FPInfoQueryModel>();
            var blnWrzYgxBd = WrzYgxBdkFP(out respWrzYgxBdFP, out error);
            if (!blnWrzYgxBd)
            {
                bdk = "1";
            }
            else
            {
                foreach (var fpInfo in respWrzYgxBdFP)
                {
                    fpResp.Add(fpInfo);
                }
            }

            // True only when every one of the three queries succeeded.
            if (blnWrzWgx && blnWrzYgx && blnWrzYgxBd)
            {
                bln = true;
            }
            code = wrz + ygx + bdk;
            return bln;
        }

        /// <summary>
        /// 税务未认证发票查询 分页调用
        /// </summary>
        public bool WrzFP(string rzzt, int page, int pageNums, string fpzt, 
            out List<FPInfoQueryModel> fpResp, out int TotalNumber, out string error)
        {
            bool blnReturn = false;
            // Page is 1-based, and the range sent is an inclusive pair of indexes. Example: page 3
            // with pageNums 20 gives start 40 and end 59.
            int pageresp = (page - 1) * pageNums;
            int pageEnd = page * pageNums - 1;
            // Filters are fixed to empty strings and "-1" values here; WrzFPEXT passes the
            // caller's filters through the same call instead.
            blnReturn = TALSABEX_Invoice_Query.SswrzFpQuery(rzzt, pageresp, pageEnd, fpzt, out fpResp, out TotalNumber, out error, "", "", "", "-1", "-1", "", "");
            return blnReturn;
        }

        /// <summary>
        /// 税务未认证发票查询 分页调用
        /// </summary>
        public bool WrzFPEXT(string rzzt, int page, int pageNums, string fpzt,
            out List<FPInfoQueryModel> fpResp, out int TotalNumber, out string error, string fpdm, string fphm, string xfsbh, string fplx, string glzt, string rq_q, string rq_z)
        {
            bool blnReturn = false;
            int pageresp = (page - 1) * pageNums;
            int pageEnd = page * pageNums - 1;
            blnReturn = TALSABEX_Invoice_Query.SswrzFpQuery(rzzt, pageresp, pageEnd, fpzt, out fpResp, out TotalNumber, out error, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z);
            return blnReturn;
        }

        /// <summary>
        /// Retries the "0" query until it succeeds or PublicVar.CycleCount attempts are used. With
        /// the default count of 3 the loop runs at most three times. Even a count of 0 or less
        /// still makes one attempt, because the test comes after the call.
        /// </summary>
        public bool WrzWgxFP(out List<FPInfoQueryModel> fpResp, out string error, string fpzt = "")
        {
            var bln = false;
            var count = PublicVar.CycleCount;
            do
            {
                count--;
                bln = TALSABEX_Invoice_Query.SswrzFpQuery("0", fpzt, out fpResp, out error, "", "", "", "-1", "-1", "", "");
            } while (!bln && count > 0);
            return bln;
        }

        /// <summary>
        /// Same retry loop as WrzWgxFP, with the caller's filter values in place of the fixed ones.
        /// </summary>
        public bool WrzWgxFPEXT(out List<FPInfoQueryModel> fpResp, out string error, string fpzt, string fpdm, string fphm, string xfsbh, string fplx, string glzt, string rq_q, string rq_z)
        {
            var bln = false;
            var count = PublicVar.CycleCount;
            do
            {
                count--;
                bln = TALSABEX_Invoice_Query.SswrzFpQuery("0", fpzt, out fpResp, out error, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z);
            } while (!bln && count > 0);
            return bln;
        }

        /// <summary>
        /// Same retry pattern as WrzWgxFP, but the first query argument is "1".
        /// </summary>
        public bool WrzYgxDkFP(out List<FPInfoQueryModel> fpResp, out string error, string fpzt = "")
        {
            var bln = false;
            var count = PublicVar.CycleCount;
            do
            {
                count--;
                bln = TALSABEX_Invoice_Query.SswrzFpQuery("1", fpzt, out fpResp, out error, "", "", "", "-1", "-1", "", "");
            } while (!bln && count > 0);
            return bln;
        }

        public bool WrzYgxDkFPEXT(out List<FPInfoQueryModel> fpResp, out string error, string fpzt, string fpdm, string fphm, string xfsbh, string fplx, string glzt, string rq_q, string rq_z)
        {
            var bln = false;
            var count = PublicVar.CycleCount;
            do
            {
                count--;
                bln = TALSABEX_Invoice_Query.SswrzFpQuery("1", fpzt, out fpResp, out error, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z);
            } while (!bln && count > 0);
            return bln;
        }

        /// <summary>
        /// Retries BdkfpQuery with "1" under the same CycleCount rule; fpResp and error come from
        /// the last attempt.
        /// </summary>
        public bool WrzYgxBdkFP(out List<FPInfoQueryModel> fpResp, out string error)
        {
            var bln = false;
            var count = PublicVar.CycleCount;
            do
            {
                count--;
                bln = TALSABEX_Invoice_Query.BdkfpQuery("1", out fpResp, out error);
            } while (!bln && count > 0);
            return bln;
        }


        /// <summary>
        /// Queries for the given rzyf with "wq", retried under CycleCount. NumberAction is handed
        /// unchanged to the query on every attempt.
        /// </summary>
        public bool YrzWqFP(string rzyf, out List<FPInfoQueryModel> fpResp, out string error, Action<int, int> NumberAction = null)
        {
            var bln = false;
            var count = PublicVar.CycleCount;
            do
            {
                count--;
                bln = TALSABEX_Invoice_Query.SsyrzFpQuery(rzyf, "wq", out fpResp, out error, NumberAction);
            } while (!bln && count > 0);
            return bln;
        }


        /// <summary>
        /// Uses the stored period QyxxInfo.Ssq with "dq", retried under CycleCount.
        /// </summary>
        public bool YrzDqFP(out List<FPInfoQueryModel> fpResp, out string error)
        {
            var bln = false;
            var count = PublicVar.CycleCount;
            do
            {
                count--;
                bln = TALSABEX_Invoice_Query.SsyrzFpQuery(QyxxInfo.Ssq, "dq", out fpResp, out error, null);
                // A failure whose error contains this specific message text counts as success. The
                // loop stops, and true is returned with whatever fpResp the query produced.
                if (!bln && error.Contains("当月已认证数据只允许签名后查看"))
                {
                    bln = true;
                }
            } while (!bln && count > 0);
            return bln;
        }

        public bool WorkTimeQuery(out string ssq, out DateTime dqjzrq, out DateTime gxfwq, out DateTime gxfwz, out string error)
        {
            return TALSABEX_Invoice_Operation.WorkTimeQuery(out ssq, out dqjzrq, out gxfwq, out gxfwz, out error);
        }
        public bool WorkStateQuery(out WorkStateQuery fpState, out string error)
        {
            return TALSABEX_Invoice_Operation.WorkStateQuery(out fpState, out error);
        }

        /// <summary>
        /// Submits one list in a single call; PLDKGX uses it to send lists in chunks of 20.
        /// </summary>
        public bool DkGX(List<FPGXReqModel> GxFp, out string error)
        {
            return TALSABEX_Invoice_Operation.FPGX(GxFp, out error);
        }

        public bool LSDKDataQuery(string tjyf, out string tjsj, out string tjjg, out string error)
        {
            return TALSABEX_Invoice_Operation.LSDKDataQuery(tjyf, out tjsj, out tjjg, out error);
        }

        public bool FPSQTJ(string tjbz, out string sqtjsj, out string tjjg, out string qmtjjg, out string error)
        {
            return TALSABEX_Invoice_Operation.FPSQTJ(tjbz, out sqtjsj, out tjjg, out qmtjjg, out error);
        }
        public bool QRQM(string qmtjjg, string password, out string qrqmsj, out string error)
        {
            return TALSABEX_Invoice_Operation.QRQM(qmtjjg, password, out qrqmsj, out error);
        }
        public bool BdkGx(List<FPGXReqModel> GxFp, out string error)
        {
            return TALSABEX_Invoice_Operation.BdkGx(GxFp, out error);
        }

        public bool QRQMIsSet(out string qrmmbz, out string error)
        {
            return TALSABEX_Invoice_Operation.QRQMIsSet(out qrmmbz, out error);
        }
        public bool ResetQRQMPwd(out string error)
        {
            return TALSABEX_Invoice_Operation.ResetQRQMPwd(out error);
        }

        public bool SetQRQMPwd(string qrmm, string question, string answer, out string error)
        {
            return TALSABEX_Invoice_Operation.SetQRQMPwd(qrmm, question, answer, out error);
        }
        public bool ModifyQRQMPwd(string oldqrmm, string newqrmm, string question, string answer, out string error)
        {
            return TALSABEX_Invoice_Operation.ModifyQRQMPwd(oldqrmm, newqrmm, question, answer, out error);
        }

        /// <summary>
        /// Same three-way pattern as DQYRZWRZFP over the refund queries TSDQWQRFPQuery,
        /// TSDQYQRFPQuery and TSWQFPQuery, in that order, with no retries. The code characters
        /// follow that order, and error reflects only the last call.
        /// </summary>
        public bool TSFPAllQuery(out List<TSFPInfoQueryModel> fpResp, out string code, out string error)
        {
            fpResp = new List<TSFPInfoQueryModel>();
            code = "";
            error = "";
            string wrz = "0", ygx = "0", bdk = "0";
            var bln = false;

            var respWrzWgxFP = new List<TSFPInfoQueryModel>();
            var blnWrzWgx = TSDQWQRFPQuery(out respWrzWgxFP, out error);
            if (!blnWrzWgx)
            {
                wrz = "1";
            }
            else
            {
                foreach (var fpInfo in respWrzWgxFP)
                {
                    fpResp.Add(fpInfo);
                }
            }

            var respWrzYgxFP = new List<TSFPInfoQueryModel>();
            var blnWrzYgx = TSDQYQRFPQuery(out respWrzYgxFP, out error);
            if (!blnWrzYgx)
            {
                ygx = "1";
            }
            else
            {
                foreach (var fpInfo in respWrzYgxFP)
                {
                    fpResp.Add(fpInfo);
                }
            }

            var respWrzYgxBdFP = new List<TSFPInfoQueryModel>();
            var blnWrzYgxBd = TSWQFPQuery(out respWrzYgxBdFP, out error);
            if (!blnWrzYgxBd)
            {
                bdk = "1";
            }
            else
            {
                foreach (var fpInfo in respWrzYgxBdFP)
                {
                    fpResp.Add(fpInfo);
                }
            }

            if (blnWrzWgx && blnWrzYgx && blnWrzYgxBd)
            {
                bln = true;
            }
            code = wrz + ygx + bdk;
            return bln;
        }

        /// <summary>
        /// 已认证退税待确认发票查询
        /// </summary>
        /// <param name="fpResp">发票信息集</param>
        /// <param name="error">错误信息</param>
        public bool TSDQWQRFPQuery(out List<TSFPInfoQueryModel> fpResp, out string error)
        {
            return TALSABEX_Invoice_Drawback.TSDQWQRFPQuery(out fpResp, out error);
        }

        /// <summary>
        /// 已认证退税当期已确认发票查询
        /// </summary>
        /// <param name="fpResp">发票信息集</param>
        /// <param name="error">错误信息</param>
        public bool TSDQYQRFPQuery(out List<TSFPInfoQueryModel> fpResp, out string error)
        {
            return TALSABEX_Invoice_Drawback.TSDQYQRFPQuery(out fpResp, out error);
        }

        /// <summary>
        /// 退税为确认发票查询
        /// </summary>
        /// <param name="fpResp">发票信息集</param>
        /// <param name="error">错误信息</param>
        public bool TSWQFPQuery(out List<TSFPInfoQueryModel> fpResp, out string error)
        {
            return TALSABEX_Invoice_Drawback.TSWQFPQuery(out fpResp, out error);
        }

        /// <summary>
        /// 退税认证发票勾选、取消勾选
        /// </summary>
        public bool TSFPGX(List<TSFPGXReqModel> GxFp, out string error)
        {
            return TALSABEX_Invoice_Drawback.TSFPGX(GxFp, out error);
        }
        /// <summary>
        /// 退税认证发票确认
        /// </summary>
        /// <param name="rzyf">认证月份 201801</param>
        public bool TSFPQR(string rzyf, out string error)
        {
            return TALSABEX_Invoice_Drawback.TSFPQR(rzyf, out error);
        }

        /// <summary>
        /// Sends GxFp through DkGX in chunks of 20, in list order. It stops at the first failing
        /// chunk, and chunks already sent are not undone. A null list throws on the Count access.
        /// </summary>
        public bool PLDKGX(List<FPGXReqModel> GxFp, out string error)
        {
            error = "";
            // An empty list succeeds without any call.
            if (GxFp.Count == 0)
            {
                return true;
            }
            List<FPGXReqModel> lstGx = new List<FPGXReqModel>();

            for (var i = 0; i < GxFp.Count; i++)
            {
                lstGx.Add(GxFp[i]);

                // Every 20th item closes a chunk. Example: 45 items are sent as 20, 20, then the
                // remaining 5 after the loop.
                if ((i + 1) % 20 == 0)
                {
                    if (!DkGX(lstGx, out error))
                    {
                        return false;
                    }
                    lstGx = new List<FPGXReqModel>();
                }
            }
            // Sends the leftover partial chunk. With an exact multiple such as 40, the list is
            // empty here and no extra call is made.
            if (lstGx.Count > 0)
            {
                if (!DkGX(lstGx, out error))
                {
                    return false;
                }
            }
            return true;

        }


    }
}

namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51HttpFile
{
    /// <summary>
    /// 发送接受报文
    /// </summary>
    class RequestHttpData
    {
        /// <summary>
        /// Certificate file names are joined onto PublicVar.CAPath for both encryption and
        /// decryption.
        /// </summary>
        static string TrustFile = "trust.txt";
        static string PublicFile = "YS01.cer";
        static string PrivateFile = "HBYS0001.pfx";
        static string PrivatePwd = "CERT_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// Posts an encrypted request to the local endpoint and returns the result of
        /// ParseResponse. On success, Msg carries the decrypted reply text; otherwise it carries
        /// error text. Token refreshes, re-logins and server-error retries all share one counter,
        /// capped at three passes, with 50 ms pauses between them. Any exception gives "系统异常" and
        /// false.
        /// </summary>
        public static bool HttpResponseData(string HostAddress, string ReqParams, out StringBuilder Msg,bool agian=true)
        {
            try
            {
                // One counter limits every retry path. The empty-data retry is allowed only while
                // it is still 0.
                var count = 0;
                bool blnReturn;
                while (true)
                {
                    // The request is rebuilt on each pass, so the token read from
                    // QyxxInfo.AccessToken reflects any refresh made in an earlier pass.
                    var Params = PackRequest(ReqParams);
                    if (Params == "")
                    {
                        Msg = new StringBuilder("请求数据加密失败");
                        return false;
                    }
                    var resp = Common.HttpTlsHelper.Post(@"http://127.0.0.1:8100/dratevik/" + HostAddress, Params);
                    // ParseResponse may replace the server's message with the re-login marker when
                    // agian is true and the reply code is one of its three listed codes.
                    blnReturn = ParseResponse(resp, out Msg, agian);
                    // Any of these three message texts triggers a token request for QyxxInfo.Qysh.
                    // On success the new token and expiry are stored, and Msg becomes the re-login
                    // marker so the next block also logs in again.
                    if (Msg.ToString().Contains("身份令牌过期") || Msg.ToString().Contains("请先登录并授权") || Msg.ToString().Contains("报文不正确"))
                    {
                        string _accessToken;
                        string _Expirationtime;
                        string _error;
                        var blnLogin = TALSABEX_Login_Req.GetAccessToken(QyxxInfo.Qysh, out _accessToken, out _Expirationtime, out _error);
                        if (blnLogin)
                        {
                            QyxxInfo.AccessToken = _accessToken;
                            QyxxInfo.Expirationtime = _Expirationtime;
                            // Forces the re-login block below to run even if the caller passed
                            // agian as false.
                            agian = true;
                            Msg = new StringBuilder("重新登录");
                        }
                        else
                        {
                            Msg = new StringBuilder(_error);
                        }
                    }
                    if (Msg.ToString().Contains("重新登录"))
                    {
                        if (agian)
                        {
                            string error;
                            bool blnRelogin;
                            // Repeats the region check and then the matching login type, chosen by
                            // whether an account is stored. This mirrors the choice made in
                            // InitLogin, using the stored credentials.
                            TALSABEX_Login.IsRegionProgram(QyxxInfo.Qysh, out error);
                            if (string.IsNullOrEmpty(QyxxInfo.Account))
                            {
                                string qymc;
                                blnRelogin = new Jx51YSClass().DeviceLogin(QyxxInfo.Pwd, out qymc, out error);
                            }
                            else
                            {
                                string qymc;
                                blnRelogin = new Jx51YSClass().NoDeviceLogin(QyxxInfo.Account, QyxxInfo.Pwd, out qymc, out error);
                            }

                            if (!blnRelogin)
                            {
                                Msg = new StringBuilder(error);
                            }
                            // After the third counted pass, control falls through instead of
                            // resending, and the break below ends the loop with blnReturn still
                            // false.
                            count++;
                            Common.LogHelper.WriteLine("请求：" + @"http://127.0.0.1:8100/dratevik/" + HostAddress);
                            Common.LogHelper.WriteLine("返回：resp" + resp);
                            if (count < 3)
                            {
                                System.Threading.Thread.Sleep(50);
                                continue;
                            }
                        }
                    }
                    #region 数据获取为空
                    // This text is part of the message ParseResponse sets for an empty reply. Only
                    // on a first pass is the environment rechecked; the loop then repeats, because
                    // this branch neither breaks nor continues.
                    if (Msg.ToString().Contains("数据获取为空") && count<1)
                    {
                        count++;
                        EnvironmentClass.CheckTaxCloud();
                    }
                    #endregion
                    else if (blnReturn || (!Msg.ToString().Contains("服务器异常") && !string.IsNullOrEmpty(Msg.ToString())))
                    {
                        {
                            // Stops on success, or on any non-empty message that does not mention
                            // a server exception. Such business errors are returned at once
                            // without a retry.
                            break;
                        }
                    }
                    else 
                    {
                        // A server-exception message or an empty message is retried up to three
                        // counted passes in total, then given up.
                        count++;                        
                        Common.LogHelper.WriteLine("请求：" + @"http://127.0.0.1:8100/dratevik/" + HostAddress);
                        Common.LogHelper.WriteLine("返回：resp" + resp);
                        if (count < 3)
                        {
                            System.Threading.Thread.Sleep(50);
                            continue;
                        }
                        break;
                    }
                }
                return blnReturn;
            }
            catch (Exception ex)
            {
                Msg = new StringBuilder("系统异常");
                Common.LogHelper.WriteLine(ex.ToString());
                return false;
            }
        } 


        /// <summary>
        /// 组装报文
        /// </summary> 
        public static string PackRequest(string Params)
        {
            // Payloads over 10240 UTF-8 bytes are compressed. Example: a 12000-byte request gets
            // zipCode "1" and originalLength "12000", while a 500-byte one gets "0" and an empty
            // originalLength.
            var OriginalLength = Encoding.UTF8.GetByteCount(Params);
            var zipcode = OriginalLength > 10240 ? "1" : "0";
            var Datagram = new StringBuilder();
            var blnEncry = GetDatagram(Params, zipcode, ref Datagram);
            if (blnEncry)
            {
                // encryptCode is always "2", and the token is read from shared state when the
                // request is packed.
                string Datagramtest = Newtonsoft.Json.JsonConvert.SerializeObject(new PublicOuterMessage
                {
                    zipCode = zipcode,
                    originalLength = zipcode == "1" ? OriginalLength.ToString() : "",
                    encryptCode = "2",
                    access_token = QyxxInfo.AccessToken,
                    datagram = Datagram.ToString()
                });
                return Datagramtest;
            }
            // An empty string is the failure signal that HttpResponseData checks before posting.
            return "";
        }

        /// <summary>
        /// 解析报文
        /// </summary>
        public static bool ParseResponse(string ResponseText, out StringBuilder ErrorMsg, bool agian)
        {
            ErrorMsg = new StringBuilder();
            // A null or empty reply becomes a failure message that contains the text
            // HttpResponseData looks for to trigger its one environment-recheck retry.
            if (string.IsNullOrEmpty(ResponseText))
            {
                ErrorMsg = new StringBuilder("网络连接失败，数据获取为空");
                return false;
            }
            // Non-JSON text or a missing field throws here; the exception is handled by the catch
            // in HttpResponseData.
            var respJSON = Newtonsoft.Json.Linq.JObject.Parse(ResponseText);
            var respCode = respJSON["code"].ToString();
            // "000000" is success. A non-null datagram is decrypted and becomes the returned text;
            // without one, the server msg is returned with true.
            if (respCode == "000000")
            {
                if (respJSON["datagram"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    return ParseDatagram(respJSON["datagram"].ToString(), respJSON["zipCode"].ToString(), ref ErrorMsg);//解析加密数据报文    
                }
                else
                {
                    ErrorMsg = new StringBuilder(respJSON["msg"].ToString());
                    return true;
                }
            }
            else
            {
                ErrorMsg = new StringBuilder(respJSON["msg"].ToString());
                // For these three codes the server message is replaced by the re-login marker, but
                // only when agian is true. The method still returns false.
                if (respCode == "403002" || respCode =="403016" || respCode == "403091")
                {
                    if (agian)
                    {
                        ErrorMsg = new StringBuilder("重新登录");
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 加密报文
        /// </summary>
        static bool GetDatagram(string Params, string zipcode, ref StringBuilder Datagram)
        {
            var DataTemp = new StringBuilder();

            // Compression happens before encryption; ParseDatagram undoes the two steps in the
            // reverse order.
            if (zipcode == "1")
            {
                Params = Common.ZipHelper.Zip(Params);
            }

            // Datagram is replaced by the encryption output, and the caller uses it only when this
            // returns true.
            var blnEncry = Common.CaEncrypt.CAEncrytp(PublicVar.CAPath + TrustFile, PublicVar.CAPath + PublicFile, PublicVar.CAPath + PrivateFile, PrivatePwd, Params, out Datagram);
            return blnEncry;
        }
        /// <summary>
        /// 解密数据报文
        /// </summary>
        static bool ParseDatagram(string DataUnhandle, string zipcode, ref StringBuilder ResponseInnerText)
        {
            var DataTemp = new StringBuilder();
            // Decrypts with the same certificate files and password used for requests.
            var blnCA = Common.CaEncrypt.CADecrytp(PublicVar.CAPath + TrustFile, PublicVar.CAPath + PublicFile, PublicVar.CAPath + PrivateFile, PrivatePwd, DataUnhandle, out DataTemp, false, false);
            if (!blnCA)
            {
                ResponseInnerText = new StringBuilder("返回数据解密失败");
                return false;
            }

            // The reply's own zipCode decides decompression, independent of how the request was
            // sent.
            if (zipcode == "1")
            {
                ResponseInnerText = new StringBuilder(Common.ZipHelper.UnZip(DataTemp.ToString()));
            }
            else
            {
                ResponseInnerText = DataTemp;
            }
            return true;
        }
    }

    /// <summary>
    /// Request envelope serialized by Newtonsoft; its lower-case property names are the JSON field
    /// names sent.
    /// </summary>
    public class PublicOuterMessage
    {
        public string zipCode { get; set; }//是否压缩0-未压缩，1-压缩
        public string originalLength { get; set; }//原数据长度，当zipCode为1时传原始数据长度
        public string encryptCode { get; set; }//是否为密文传输（只支持密文传输）传2 
        public string access_token { get; set; }//身份token
         public string datagram { get; set; }//数据报文
    }
    /// <summary>
    /// Reply envelope shape; here originalLength is numeric, while in the request envelope it is a
    /// string.
    /// </summary>
    public class PublicOuterMessageBack
    {
        public string code { get; set; }//请求响应码,000000为正常，非000000均为异常
        public string msg { get; set; }//响应信息
        public string zipCode { get; set; }//是否压缩0-未压缩，1-压缩
        public int originalLength { get; set; }//原数据长度，当zipCode为1时传原始数据长度
        public string encryptCode { get; set; }//是否为密文传输（只支持密文传输）传2 
        public string datagram { get; set; }//数据报文
    }
}

namespace Common
{
    class MD5Helper
    {

        /// <summary>
        /// MD5 Hash for the string
        /// </summary>
        /// <param name="sText">string to hash</param>
        /// <param name="encoding">alphabet for input string</param>
        /// <returns>hashed string (32 lower caps hex numbers)</returns>
        public static string EncryptMD5(string sText, Encoding encoding)
        {
            // Each of MD5's 16 hash bytes becomes two lower-case hex digits, so the result is
            // always 32 characters.
            StringBuilder builder = new StringBuilder(40);
            // The using statement's body is the foreach, so the hash object is disposed after all
            // bytes are appended.
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            foreach (var item in md5
                .ComputeHash(encoding.GetBytes(sText)))
            {
                builder.Append(item.ToString("x2"));
            }
            return builder.ToString();
        }
    }
}

namespace Jx_DRATEVIK_Interface
{
    /// <summary>
    /// Static settings shared across the library: paths under the application's base directory, an
    /// INI file and the retry count.
    /// </summary>
    class PublicVar
    {
        public PublicVar()
        {
        }

        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory + @"JxFile\";

        public static string LogPath = AppPath + @"Log\";

        /// <summary>
        /// RequestHttpData looks for its certificate files in this directory.
        /// </summary>
        public static string CAPath = AppPath + @"YSCA\";

        public static string AppHJJC = AppDomain.CurrentDomain.BaseDirectory + @"JxFile\HJJC\";

        /// <summary>
        /// Created during the type's static initialization, on first use of PublicVar.
        /// </summary>
        public static Common.IniFile Ini = new Common.IniFile(AppPath + "JxConfig.ini");

        /// <summary>
        /// Public and writable; every retry loop in Jx51YSClass reads it at the start of its call.
        /// </summary>
        public static int CycleCount = 3;//自动循环次数
    }
}

namespace Common
{
    class DateTimeHelper
    {
        private static DateTime Jan1st1970_Utc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0);
        /// <summary>
        /// Ticks divided by 10000 give milliseconds counted from year 1 in UTC, not from 1970.
        /// </summary>
        public static Int64 TimeTick()
        {
            DateTime time = System.DateTime.Now;
            time = time.ToUniversalTime();
            return (time.Ticks) / 10000;
        }

        public static DateTime EndTicks(int iTick)
        {
            // The cast to long happens before multiplying, so large iTick values do not overflow
            // int. Example: 1500 adds 1.5 seconds to the current local time.
            return System.DateTime.Now.AddTicks((long)iTick * 10000);
        }

        /// <summary>
        /// 获取当月第一天
        /// </summary>
        public static DateTime FirstDayOfMonth()
        {
            // Steps back Day-1 days. Example: on the 15th, AddDays(-14) gives the 1st at midnight.
            DateTime dt = DateTime.Today;
            return dt.AddDays(1 - DateTime.Now.Day);
        }

        public static DateTime LastDayOfMonth()
        {
            DateTime dt = DateTime.Today;
            dt = dt.AddDays(1 - DateTime.Now.Day);
            // First of this month, plus one month, minus one day. Example: in February this yields
            // the 28th or the 29th as the calendar requires.
            return dt.AddMonths(1).AddDays(-1);
        }


        public static DateTime FirstDayOfYear()
        {
            // Steps back DayOfYear-1 days to the first of January at midnight.
            DateTime dt = DateTime.Today;
            return dt.AddDays(1 - DateTime.Now.DayOfYear);
        }

        public static DateTime LastDayOfYear()
        {
            // Steps back DayOfYear days to 31 December of the previous year, then adds one year.
            // Example: on day 69 this lands on 31 December of the current year.
            DateTime dt = DateTime.Today;
            dt = dt.AddDays(-DateTime.Now.DayOfYear);
            return dt.AddYears(1);
        }


        public static DateTime FirstDayOfWeek()
        {
            return DateTime.Now;
        }

        public static DateTime LastDayOfWeek()
        {
            return DateTime.Now;
        }


        /// <summary>
        /// Milliseconds since the Unix epoch in UTC, truncated toward zero.
        /// </summary>
        public static long currentTimeMillis_Utc()
        {
            return (long)(DateTime.UtcNow - Jan1st1970_Utc).TotalMilliseconds;
        }

        /// <summary>
        /// Subtracts an unspecified-kind 1970 value from local time, so the result differs from the
        /// UTC version by the local UTC offset.
        /// </summary>
        public static long currentTimeMillis()
        {
            return (long)(DateTime.Now - Jan1st1970).TotalMilliseconds;
        }

    }
}
