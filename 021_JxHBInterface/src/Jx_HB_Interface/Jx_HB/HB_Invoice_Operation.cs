/*
 * Wraps calls to the native PelteriaFpdkX86 functions and turns each reply into out values and a
 * bool result. Every call takes one path: the native function returns a pointer, Utf8ToAnsiCharp
 * converts it, Marshal.PtrToStringAnsi reads it and HttpUtility.UrlDecode decodes it.
 * GetCommonErrCode then decides success, and only after that are the JSON fields key1 to key13
 * read. Most methods take the region code, token and tax number from the shared
 * JxPublicInterface.InterfaceModel.QyxxInfo, while the ref overloads use a QyxxInfos supplied by
 * the caller. On a login-timeout code they re-register with InterfaceModel.tokenadmin, log in
 * again through HB_Login and repeat the call a bounded number of times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Jx_HB_Interface.Jx_HB.JxHBHttpFile;
using System.Web;
using System.Net.NetworkInformation;
using Newtonsoft.Json.Linq;

namespace Jx_HB_Interface.Jx_HB
{
    /// <summary>
    /// All members are static and the class keeps no fields of its own, so every non-ref method
    /// acts on whichever company the shared QyxxInfo holds when it is called.
    /// </summary>
    class HB_Invoice_Operation
    {
        /// <summary>
        /// 查询工作时间
        /// </summary>
        /// <param name="ssq"></param>
        /// <param name="dqjzrq"></param>
        /// <param name="gxfwq"></param>
        /// <param name="gxfwz"></param>
        /// <returns></returns>
        public static bool WorkTimeQuery(out string ssq, out DateTime dqjzrq, out DateTime gxfwq, out DateTime gxfwz, out string error)
        {
            // attempts counts failed native calls, so get_index_msg runs at most three times.
            // Failures at attempts 1 and 2 loop again, and the third failure returns false.
            int attempts = 0;
            while (true)
            {
                bool success = false;
                // The out values are reset at the top of each pass, so a method that fails returns
                // these empty defaults rather than anything from an earlier pass.
                ssq = "";
                dqjzrq = new DateTime();
                gxfwq = new DateTime();
                gxfwz = new DateTime();
                error = "";
                // Dqbm, Token and Qysh are read from QyxxInfo again on every pass, so a retry
                // picks up any change made to QyxxInfo between passes.
                IntPtr p_index_msg = PelteriaFpdkX86.get_index_msg(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh);
                IntPtr out_index_msg = PelteriaFpdkX86.Utf8ToAnsiCharp(p_index_msg);
                string s3 = Marshal.PtrToStringAnsi(out_index_msg);
                // The reply is URL-decoded with Encoding.Default, the system ANSI code page, which
                // is the same code page the conversion just before produced.
                string sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
                int code = 0;
                // GetCommonErrCode returns true only for a JSON reply whose key1 is "200". A bare
                // numeric reply fills code and a fixed message, and any other JSON fills the
                // message from key2.
                if (!GetCommonErrCode(sResult, out code, out error))
                {
                    // On a login timeout the company is first re-registered with tokenadmin,
                    // passing its DZSWJ_TGC, and then logged in again. A failed login ends the
                    // method at once and returns the login's error.
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        InterfaceModel.tokenadmin.add(JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, ref error, "",null,null, JxPublicInterface.InterfaceModel.QyxxInfo.DZSWJ_TGC,null);
                        if (!HB_Login.LogionCommon(out error))
                            return false;
                        attempts++;
                        if (attempts >= 3) return false;
                        continue;
                    }
                    // Other failures are retried as well and share the same attempts counter as
                    // timeouts, so any mix of the two still stops after three calls.
                    attempts++;
                    if (attempts >= 3) return false;
                    continue;
                }
                JObject obj = JObject.Parse(sResult);
                // key6 holds two yyyyMMdd values joined by '-'. key5 holds two parts joined by
                // ';': the first is kept as ssq and the second is a yyyyMMdd date. For example,
                // key5 "P;D" gives ssq "P" and dqjzrq parsed from D. RemoveEmptyEntries drops
                // empty pieces, so a doubled separator still yields the two parts.
                string[] managerRQ = obj["key6"].ToString().Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
                string[] queryRQ = obj["key5"].ToString().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

                ssq = queryRQ[0];
                // ParseExact with "yyyyMMdd" needs exactly eight digits in that order. Any other
                // text throws FormatException, which this method does not catch.
                dqjzrq = DateTime.ParseExact(queryRQ[1], "yyyyMMdd", null);
                gxfwq = DateTime.ParseExact(managerRQ[0], "yyyyMMdd", null);
                gxfwz = DateTime.ParseExact(managerRQ[1], "yyyyMMdd", null);
                // The parsed values are stored on the shared QyxxInfo as well as being returned
                // through the out parameters.
                JxPublicInterface.InterfaceModel.QyxxInfo.dqjzrq = dqjzrq;
                JxPublicInterface.InterfaceModel.QyxxInfo.GxFpStart = gxfwq;
                JxPublicInterface.InterfaceModel.QyxxInfo.GxFpEnd = gxfwz;
                JxPublicInterface.InterfaceModel.QyxxInfo.Ssq = ssq;
                // tokenadmin receives the raw split strings rather than the parsed dates, keyed by
                // the company tax number.
                InterfaceModel.tokenadmin.setssq(JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, JxPublicInterface.InterfaceModel.QyxxInfo.Ssq, queryRQ[1], managerRQ[0], managerRQ[1]);
                success = true;
                return success;
            }
        }
        /// <summary>
        /// Runs the same query as the overload above, but against the caller's QyxxInfos. Qyxx is
        /// passed by ref, so a token replaced during a retry and the dates written at the end reach
        /// the caller's variable.
        /// </summary>
        public static bool WorkTimeQuery(ref JxPublicInterface.InterfaceModel.QyxxInfos Qyxx,out string ssq, out DateTime dqjzrq, out DateTime gxfwq, out DateTime gxfwz, out string error)
        {
            int attempts = 0;
            while (true)
            {
                bool success = false;
                ssq = "";
                dqjzrq = new DateTime();
                gxfwq = new DateTime();
                gxfwz = new DateTime();
                error = "";
                IntPtr p_index_msg = IntPtr.Zero;
                p_index_msg = PelteriaFpdkX86.get_index_msg(Qyxx.Dqbm, Qyxx.Token, Qyxx.Qysh);
                IntPtr out_index_msg = PelteriaFpdkX86.Utf8ToAnsiCharp(p_index_msg);
                string s3 = Marshal.PtrToStringAnsi(out_index_msg);
                string sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
                int code = 0;
                if (!GetCommonErrCode(sResult, out code, out error))
                {
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        // Before logging in again, the token that tokenadmin holds for this tax
                        // number is checked. If it is non-empty and differs from Qyxx.Token, it is
                        // adopted and the call is retried without a new login. For example,
                        // Qyxx.Token "a" with a stored "b" makes Qyxx.Token "b" and retries. A
                        // stored "a" or an empty one leads to re-registration and
                        // HB_Login.LogionCommon(ref Qyxx).
                        InterfaceModel.qytoken qytoken= InterfaceModel.tokenadmin.getqyxx(Qyxx.Qysh);
                        if (!string.IsNullOrEmpty(qytoken.token) && qytoken.token != Qyxx.Token)
                        {
                            Qyxx.Token = qytoken.token;
                        }
                        else
                        {
                            InterfaceModel.tokenadmin.add(Qyxx.Qysh, ref error, "", null, null, Qyxx.DZSWJ_TGC, null);
                            if (!HB_Login.LogionCommon(ref Qyxx, out error))
                                return false;
                        }
                        // Both branches count as an attempt, so adopting a stored token still uses
                        // up one of the three calls.
                        attempts++;
                        if (attempts >= 3) return false;
                        continue;
                    }
                    attempts++;
                    if (attempts >= 3) return false;
                    continue;
                }
                JObject obj = JObject.Parse(sResult);
                string[] managerRQ = obj["key6"].ToString().Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
                string[] queryRQ = obj["key5"].ToString().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

                ssq = queryRQ[0];
                dqjzrq = DateTime.ParseExact(queryRQ[1], "yyyyMMdd", null);
                gxfwq = DateTime.ParseExact(managerRQ[0], "yyyyMMdd", null);
                gxfwz = DateTime.ParseExact(managerRQ[1], "yyyyMMdd", null);
                // Parsed values go to the caller's Qyxx instead of the shared QyxxInfo; tokenadmin
                // still receives the raw strings.
                Qyxx.dqjzrq = dqjzrq;
                Qyxx.GxFpStart = gxfwq;
                Qyxx.GxFpEnd = gxfwz;
                Qyxx.Ssq = ssq;
                InterfaceModel.tokenadmin.setssq(Qyxx.Qysh, Qyxx.Ssq, queryRQ[1], managerRQ[0], managerRQ[1]);
                success = true;
                return success;
            }
        }
        /// <summary>
        /// 查询工作状态
        /// </summary>
        /// <param name="fpState"></param>
        /// <returns></returns>
        public static bool WorkStateQuery(out JxPublicInterface.InterfaceModel.WorkStateQuery fpState, out string error)
        {
            // attempts limits dkgxtj_dq_cx to at most three calls.
            int attempts = 0;
            while (true)
            {
                bool success = false;
                fpState = new JxPublicInterface.InterfaceModel.WorkStateQuery();
                error = "";
                IntPtr p_sbjg_cx = PelteriaFpdkX86.dkgxtj_dq_cx(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh);
                IntPtr out_sbjg_cx = PelteriaFpdkX86.Utf8ToAnsiCharp(p_sbjg_cx);
                string s3 = Marshal.PtrToStringAnsi(out_sbjg_cx);
                string sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
                int code = 0;
                if (!GetCommonErrCode(sResult, out code, out error))
                {
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        InterfaceModel.tokenadmin.add(JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, ref error, "", null, null, JxPublicInterface.InterfaceModel.QyxxInfo.DZSWJ_TGC, null);
                        if (!HB_Login.LogionCommon(out error))
                            return false;
                        attempts++;
                        if (attempts >= 3) return false;
                        continue;
                    }
                    attempts++;
                    // Non-timeout failures are retried only when the message contains "重试". The
                    // messages GetCommonErrCode gives for codes "3" and "4" and for key1
                    // "w4000000" contain it, while code "-2" does not, so that reply returns false
                    // after the first call.
                    if (error.Contains("重试") && attempts < 3) continue;
                    return false;
                }
                // Every key from key3 to key13 must be present. A missing key makes the JObject
                // indexer return null, and the ToString call then throws.
                JObject obj = JObject.Parse(sResult);
                string tjjg = obj["key3"].ToString();
                string qrqmtjjg = obj["key4"].ToString();
                string tjwcsj = obj["key5"].ToString();
                string tjzt = obj["key6"].ToString();
                string qmzt = obj["key7"].ToString();
                string qxzt = obj["key8"].ToString();
                string dqssq = obj["key9"].ToString();
                string sqsj = obj["key10"].ToString();
                string qrqmsj = obj["key11"].ToString();
                string key12 = obj["key12"].ToString();
                string key13 = obj["key13"].ToString();
                // tjFlag is decided by four independent checks in order, so a later match
                // overwrites an earlier one: tjzt "01" gives "00", tjjg "21" gives "01", tjjg "20"
                // gives "04", and an empty tjzt forces "99". For example, tjzt "01" with tjjg "20"
                // ends as "04", while tjzt "" with tjjg "20" ends as "99". If no check matches,
                // tjFlag keeps the value of the newly constructed WorkStateQuery.
                if (tjzt == "01")
                    fpState.tjFlag = "00";
                if (tjjg == "21")
                    fpState.tjFlag = "01";
                if (tjjg == "20")
                    fpState.tjFlag = "04";
                if (tjzt == "")
                    fpState.tjFlag = "99";
                // qmFlag and qxFlag are set only when tjFlag ended as "04". Otherwise they keep
                // the values of the freshly constructed WorkStateQuery.
                if (fpState.tjFlag == "04")
                {
                    if (tjzt == "02")
                        fpState.qmFlag = "00";
                    // A non-empty qmzt overrides the "00" that tjzt "02" produced and sets qmFlag
                    // to "01".
                    if (!string.IsNullOrEmpty(qmzt))
                        fpState.qmFlag = "01";
                    if (qxzt == "01")
                        fpState.qxFlag = "01";
                    else
                        fpState.qxFlag = "99";
                    // The current month, written as a yyyyMM integer, is compared with dqssq
                    // converted to an integer. Because the year digits lead, any later month gives
                    // a larger number, and then tjFlag becomes "06" and qmFlag "02". dqssq must be
                    // numeric here, or Convert.ToInt32 throws.
                    if (Convert.ToInt32(DateTime.Now.ToString("yyyyMM")) > Convert.ToInt32(dqssq))
                    {
                        fpState.tjFlag = "06";
                        fpState.qmFlag = "02";
                    }
                }
                // These raw strings are copied for every successful reply, whatever the flags
                // became.
                fpState.dqssq = dqssq;
                fpState.sqtjsj = sqsj;
                fpState.tjwcsj = tjwcsj;
                fpState.qrqmsj = qrqmsj;
                fpState.tjjg = tjjg;
                fpState.qrqmtjjg = qrqmtjjg;
                success = true;
                return success;
            }
        }
        /// <summary>
        /// Applies the same mapping as the overload above, but uses the caller's QyxxInfos. On a
        /// timeout it first tries the token stored in tokenadmin before logging in again, and
        /// because Qyxx is passed by ref, a changed token reaches the caller.
        /// </summary>
        public static bool WorkStateQuery(ref JxPublicInterface.InterfaceModel.QyxxInfos Qyxx,out JxPublicInterface.InterfaceModel.WorkStateQuery fpState, out string error)
        {
            int attempts = 0;
            while (true)
            {
                bool success = false;
                fpState = new JxPublicInterface.InterfaceModel.WorkStateQuery();
                error = "";
                IntPtr p_sbjg_cx = IntPtr.Zero;
                p_sbjg_cx = PelteriaFpdkX86.dkgxtj_dq_cx(Qyxx.Dqbm, Qyxx.Token, Qyxx.Qysh);
                IntPtr out_sbjg_cx = PelteriaFpdkX86.Utf8ToAnsiCharp(p_sbjg_cx);
                string s3 = Marshal.PtrToStringAnsi(out_sbjg_cx);
                string sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
                int code = 0;
                if (!GetCommonErrCode(sResult, out code, out error))
                {
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        InterfaceModel.qytoken qytoken = InterfaceModel.tokenadmin.getqyxx(Qyxx.Qysh);
                        if (!string.IsNullOrEmpty(qytoken.token) && qytoken.token != Qyxx.Token)
                        {
                            Qyxx.Token = qytoken.token;
                        }
                        else
                        {
                            InterfaceModel.tokenadmin.add(Qyxx.Qysh, ref error, "", null, null, Qyxx.DZSWJ_TGC, null);
                            if (!HB_Login.LogionCommon(ref Qyxx, out error))
                                return false;
                        }
                        attempts++;
                        if (attempts >= 3) return false;
                        continue;
                    }
                    attempts++;
                    if (error.Contains("重试") && attempts < 3) continue;
                    return false;
                }
                // From here on, parsing and flag mapping match the overload that uses the shared
                // QyxxInfo.
                JObject obj = JObject.Parse(sResult);
                string tjjg = obj["key3"].ToString();
                string qrqmtjjg = obj["key4"].ToString();
                string tjwcsj = obj["key5"].ToString();
                string tjzt = obj["key6"].ToString();
                string qmzt = obj["key7"].ToString();
                string qxzt = obj["key8"].ToString();
                string dqssq = obj["key9"].ToString();
                string sqsj = obj["key10"].ToString();
                string qrqmsj = obj["key11"].ToString();
                string key12 = obj["key12"].ToString();
                string key13 = obj["key13"].ToString();
                if (tjzt == "01")
                    fpState.tjFlag = "00";
                if (tjjg == "21")
                    fpState.tjFlag = "01";
                if (tjjg == "20")
                    fpState.tjFlag = "04";
                if (tjzt == "")
                    fpState.tjFlag = "99";
                if (fpState.tjFlag == "04")
                {
                    if (tjzt == "02")
                        fpState.qmFlag = "00";
                    if (!string.IsNullOrEmpty(qmzt))
                        fpState.qmFlag = "01";
                    if (qxzt == "01")
                        fpState.qxFlag = "01";
                    else
                        fpState.qxFlag = "99";
                    if (Convert.ToInt32(DateTime.Now.ToString("yyyyMM")) > Convert.ToInt32(dqssq))
                    {
                        fpState.tjFlag = "06";
                        fpState.qmFlag = "02";
                    }
                }
                fpState.dqssq = dqssq;
                fpState.sqtjsj = sqsj;
                fpState.tjwcsj = tjwcsj;
                fpState.qrqmsj = qrqmsj;
                fpState.tjjg = tjjg;
                fpState.qrqmtjjg = qrqmtjjg;
                success = true;
                return success;
            }
        }
        /// <summary>
        /// 单次单份抵扣数据上传接口
        /// </summary>
        /// <param name="GxFp"></param>
        /// <returns></returns>
        public static bool DkFpGx(List<JxPublicInterface.InterfaceModel.FPGXReqModel> GxFp, out string error)
        {
            int attempts = 0;
            while (true)
            {
                string fpdm = "";
                string fphm = "";
                string kprq = "";
                string gxzt = "";
                string yxse = "";

                // The five parallel arrays hold one slot per invoice, so position i in every
                // joined string refers to the same invoice.
                string[] fpdms = new string[GxFp.Count];
                string[] fphms = new string[GxFp.Count];
                string[] kprqs = new string[GxFp.Count];
                string[] gxzts = new string[GxFp.Count];
                string[] yxses = new string[GxFp.Count];
                for (int i = 0; i < GxFp.Count; i++)
                {
                    fpdms[i] = GxFp[i].fpdm;
                    fphms[i] = GxFp[i].fphm;
                    kprqs[i] = GxFp[i].kprq;
                    gxzts[i] = GxFp[i].gxzt;
                    yxses[i] = GxFp[i].yxse;
                }
                // Values are joined with '='; two invoices with codes A and B make fpdm "A=B". An
                // empty list yields five empty strings. The strings are rebuilt on every retry
                // pass.
                fpdm = string.Join("=", fpdms);
                fphm = string.Join("=", fphms);
                kprq = string.Join("=", kprqs);
                gxzt = string.Join("=", gxzts);
                yxse = string.Join("=", yxses);



                // fpdkgxtj sends all the invoices in one call. Only success or failure is reported
                // back, and nothing from the reply body is returned.
                IntPtr p_ss = PelteriaFpdkX86.fpdkgxtj(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, fpdm, fphm, kprq, gxzt, yxse);
                IntPtr out_ss = PelteriaFpdkX86.Utf8ToAnsiCharp(p_ss);
                string s3 = Marshal.PtrToStringAnsi(out_ss);
                string sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
                int code = 0;
                if (!GetCommonErrCode(sResult, out code, out error))
                {
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        // Here the re-registration passes an empty string where the time and state
                        // queries pass DZSWJ_TGC.
                        InterfaceModel.tokenadmin.add(JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, ref error, "", null, null, "", null);
                        if (!HB_Login.LogionCommon(out error))
                            return false;
                        attempts++;
                        if (attempts >= 3) return false;
                        continue;
                    }
                    attempts++;
                    if (error.Contains("重试") && attempts < 3) continue;
                    return false;
                }
                // break leaves the loop only after GetCommonErrCode has accepted the reply.
                break;
            }
            return true;
        }
        /// <summary>
        /// 单次不抵扣数据上传接口
        /// </summary>
        /// <param name="GxFp"></param>
        /// <returns></returns>
        public static bool BdkFpGx(List<JxPublicInterface.InterfaceModel.FPGXReqModel> GxFp, out string error)
        {
            int attempts = 0;
            while (true)
            {
                string fpdm = "";
                string fphm = "";
                string kprq = "";
                string gxzt = "";
                string yxse = "";
                string sep = "";
                // sep starts empty and becomes "=" after the first invoice. This gives the same
                // "A=B" layout that DkFpGx builds with string.Join, and an empty list gives empty
                // strings.
                foreach (JxPublicInterface.InterfaceModel.FPGXReqModel FP in GxFp)
                {
                    fpdm += sep + FP.fpdm;
                    fphm += sep + FP.fphm;
                    kprq += sep + FP.kprq;
                    gxzt += sep + FP.gxzt;
                    yxse += sep + FP.yxse;
                    sep = "=";
                }
                // fpbdkgxtj takes the same five joined fields, in the same order, as fpdkgxtj.
                IntPtr p_ss = PelteriaFpdkX86.fpbdkgxtj(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, fpdm, fphm, kprq, gxzt, yxse);
                IntPtr out_ss = PelteriaFpdkX86.Utf8ToAnsiCharp(p_ss);
                string s3 = Marshal.PtrToStringAnsi(out_ss);
                string sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
                int code = 0;
                if (!GetCommonErrCode(sResult, out code, out error))
                {
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        InterfaceModel.tokenadmin.add(JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, ref error, "", null, null, "", null);
                        if (!HB_Login.LogionCommon(out error))
                            return false;
                        attempts++;
                        if (attempts >= 3) return false;
                        continue;
                    }
                    attempts++;
                    if (error.Contains("重试") && attempts < 3) continue;
                    return false;
                }
                break;
            }
            return true;
        }
        /// <summary>
        /// Only the exact string "1" for tjbz selects dq_sqtj and the follow-up state read. Any
        /// other value, including null, selects dq_cxtj and, on success, returns all three out
        /// strings empty.
        /// </summary>
        public static bool FPSQTJ(string tjbz, out string sqtjsj, out string tjjg,out string qmtjjg, out string error)
        {
            int attempts = 0;
            while (true)
            {
                bool success = false;
                sqtjsj = "";
                tjjg = "";
                qmtjjg = "";
                error = "";

                // p_tj is assigned in both branches, so the conversion below always has a pointer
                // to read.
                IntPtr p_tj;
                if (tjbz == "1")
                {
                    //发送统计请求
                    p_tj = PelteriaFpdkX86.dq_sqtj(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh);
                }
                else
                {
                    //查询统计请求
                    p_tj = PelteriaFpdkX86.dq_cxtj(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh);
                }
                IntPtr out_tj = PelteriaFpdkX86.Utf8ToAnsiCharp(p_tj);
                string s_tj = Marshal.PtrToStringAnsi(out_tj);
                string sResultTj = HttpUtility.UrlDecode(s_tj, Encoding.Default);
                int code = 0;
                if (!GetCommonErrCode(sResultTj, out code, out error))
                {
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        InterfaceModel.tokenadmin.add(JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, ref error, "", null, null, "", null);
                        if (!HB_Login.LogionCommon(out error))
                            return false;
                        attempts++;
                        if (attempts >= 3) return false;
                        continue;
                    }
                    attempts++;
                    // Besides messages containing "重试", a message containing "选择的勾选月份不正确" is also
                    // retried, within the same three-call limit.
                    if ((error.Contains("重试") || error.Contains("选择的勾选月份不正确")) && attempts < 3) continue;
                    return false;
                }
                // success is set before the follow-up state query, so the method returns true even
                // when WorkStateQuery fails. In that case tjjg and qmtjjg stay empty and error
                // holds the state query's message.
                success = true;
                if (tjbz == "1")
                {
                    JObject obj = JObject.Parse(sResultTj);
                    // key3 of the submit reply is returned as sqtjsj.
                    sqtjsj = obj["key3"].ToString();
                    JxPublicInterface.InterfaceModel.WorkStateQuery fpState;
                    // WorkStateQuery uses the shared QyxxInfo, so it reads the state of the same
                    // company this call used.
                    bool blnStateQuery = WorkStateQuery(out fpState, out error);    //工作状态查询
                    if (blnStateQuery)
                    {
                        tjjg = fpState.tjjg;
                        qmtjjg = fpState.qrqmtjjg;
                    }
                }
                return success;
            }

        }
        /// <summary>
        /// 数据确认签名
        /// </summary>
        /// <returns></returns>
        public static bool QRQM(string password, out string qrqmsj, out string error)
        {
            // sResult is declared outside the loop because the accepted reply is parsed after the
            // loop ends.
            int attempts = 0;
            string sResult;
            while (true)
            {
                qrqmsj = "";
                error = "";

                // The password is passed straight to qrqm_no_ukey with no local check of its
                // format.
                IntPtr p_chat = PelteriaFpdkX86.qrqm_no_ukey(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, password);
                IntPtr out_chat = PelteriaFpdkX86.Utf8ToAnsiCharp(p_chat);
                string s3 = Marshal.PtrToStringAnsi(out_chat);
                sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
                int code = 0;
                if (!GetCommonErrCode(sResult, out code, out error))
                {
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        InterfaceModel.tokenadmin.add(JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, ref error, "", null, null, "", null);
                        if (!HB_Login.LogionCommon(out error))
                            return false;
                        attempts++;
                        if (attempts >= 3) return false;
                        continue;
                    }
                    // Other failures are retried whatever the message text is, up to three calls
                    // in total.
                    attempts++;
                    if (attempts >= 3) return false;
                    continue;
                }
                break;
            }
            // key4 and key3 decide the outcome. key4 "0" sets the password message; otherwise key3
            // "0" sets the signing message. A true result needs key4 "1" and key3 not "0". For
            // example, key4 "1" with key3 "0" returns false with the signing message, and key4 "2"
            // returns false with error left empty.
            JObject obj = JObject.Parse(sResult);
            if (obj["key4"].ToString() == "0")
                error = "签名密码错误";
            else if (obj["key3"].ToString() == "0")
                error = "签名失败";
            return obj["key4"].ToString() == "1" && obj["key3"].ToString() != "0";
        }
        /// <summary>
        /// 是否设置确认签名密码
        /// </summary>
        /// <param name="qrmmbz"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool QRQMIsSet(out string qrmmbz, out string error)
        {
            int attempts = 0;
            while (true)
            {
                bool success = false;
                qrmmbz = "";
                IntPtr p_qrqmbz = PelteriaFpdkX86.qydaxx(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh);
                IntPtr out_sse = PelteriaFpdkX86.Utf8ToAnsiCharp(p_qrqmbz);
                string s3 = Marshal.PtrToStringAnsi(out_sse);
                string sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
                int code = 0;
                // Here attempts counts only timeouts, and the result of LogionCommon is ignored.
                // The call is repeated until the third timeout, while any other failure, or the
                // third timeout, returns false at once.
                if (!GetCommonErrCode(sResult, out code, out error))
                {
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        attempts++;
                        if (attempts < 3)
                        {
                            InterfaceModel.tokenadmin.add(JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, ref error, "", null, null, "", null);
                            HB_Login.LogionCommon(out error);
                            continue;
                        }
                    }
                    return false;
                }

                // GetCommonErrCode has already required key1 to be "200", so the inner check
                // passes, qrmmbz takes key6 and the method returns true.
                JObject obj = JObject.Parse(sResult);
                if (obj["key1"] != null)
                {
                    if (obj["key1"].ToString() == "200")
                    {
                        qrmmbz = obj["key6"].ToString();
                        success = true;
                    }
                    else
                        success = false;
                }
                return success;
            }
        }
        /// <summary>
        /// 重置确认签名密码
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool ResetQRQMPwd(out string error)
        {
            // czqrmm is called without a loop. On a timeout the method re-registers, logs in and
            // calls once more, returning that second result as it is; any other failure returns
            // false.
            IntPtr p_qrqm = PelteriaFpdkX86.czqrmm(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh);
            IntPtr out_qrqm = PelteriaFpdkX86.Utf8ToAnsiCharp(p_qrqm);
            string s3 = Marshal.PtrToStringAnsi(out_qrqm);
            string sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
            int code = 0;
            if (!GetCommonErrCode(sResult, out code, out error))
            {
                if (code == (int)ReturnFlag.LoginTimeOut)
                {
                    InterfaceModel.tokenadmin.add(JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, ref error, "", null, null, "", null);
                    if (!HB_Login.LogionCommon(out error))
                        return false;
                    //重试
                    p_qrqm = PelteriaFpdkX86.czqrmm(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh);
                    out_qrqm = PelteriaFpdkX86.Utf8ToAnsiCharp(p_qrqm);
                    s3 = Marshal.PtrToStringAnsi(out_qrqm);
                    sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
                    // A second timeout is not retried and returns false with the timeout message.
                    return GetCommonErrCode(sResult, out code, out error);
                }
                else
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 设置签名密码
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool SetQRQMPwd(string qrmm, string question, string answer, out string error)
        {
            int attempts = 0;
            while (true)
            {
                // question and answer are converted to UTF-8 pointers on each pass and passed as
                // pointers, while the other szqrmm arguments are passed as strings.
                IntPtr p_wenti = PelteriaFpdkX86.AnsiToUtf8Charp(question);
                IntPtr p_daan = PelteriaFpdkX86.AnsiToUtf8Charp(answer);
                // For a first-time setting the two leading password slots are empty and qrmm fills
                // both later ones. ModifyQRQMPwd makes the same call with old, new, empty, new.
                IntPtr p_qrqm = PelteriaFpdkX86.szqrmm(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, "", "", qrmm, qrmm, p_wenti, p_daan);
                IntPtr out_qrqm = PelteriaFpdkX86.Utf8ToAnsiCharp(p_qrqm);
                string s3 = Marshal.PtrToStringAnsi(out_qrqm);
                string sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
                int code = 0;
                if (!GetCommonErrCode(sResult, out code, out error))
                {
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        InterfaceModel.tokenadmin.add(JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, ref error, "", null, null, "", null);
                        // The login result is ignored, and the loop retries whether or not the
                        // login succeeded, up to three calls to szqrmm. Any non-timeout failure
                        // returns false at once.
                        HB_Login.LogionCommon(out error);
                        //重试
                        attempts++;
                        if (attempts >= 3) return false;
                        continue;
                    }
                    else
                        return false;
                }
                break;
            }
            return true;
        }
        /// <summary>
        /// 修改确认签名密码
        /// </summary>
        /// <param name="oldqrmm">旧密码</param>
        /// <param name="newqrmm">新密码</param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool ModifyQRQMPwd(string oldqrmm, string newqrmm,string question,string answer, out string error)
        {
            // The UTF-8 pointers made here are reused unchanged for the single retry below.
            IntPtr p_wenti = PelteriaFpdkX86.AnsiToUtf8Charp(question);
            IntPtr p_daan = PelteriaFpdkX86.AnsiToUtf8Charp(answer);
            // oldqrmm goes first, newqrmm second and fourth, and the third slot is empty, which is
            // the reverse of the layout SetQRQMPwd uses.
            IntPtr p_qrqm = PelteriaFpdkX86.szqrmm(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, oldqrmm, newqrmm, "", newqrmm, p_wenti, p_daan);
            IntPtr out_qrqm = PelteriaFpdkX86.Utf8ToAnsiCharp(p_qrqm);
            string s3 = Marshal.PtrToStringAnsi(out_qrqm);
            string sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
            int code = 0;
            if (!GetCommonErrCode(sResult, out code, out error))
            {
                if (code == (int)ReturnFlag.LoginTimeOut)
                {
                    // The login here is repeated without a tokenadmin.add step, and only one retry
                    // is made; its GetCommonErrCode result is returned directly.
                    if (!HB_Login.LogionCommon(out error))
                        return false;
                    //重试
                    p_qrqm = PelteriaFpdkX86.szqrmm(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, oldqrmm, newqrmm, "", newqrmm, p_wenti, p_daan);
                    out_qrqm = PelteriaFpdkX86.Utf8ToAnsiCharp(p_qrqm);
                    s3 = Marshal.PtrToStringAnsi(out_qrqm);
                    sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
                    return GetCommonErrCode(sResult, out code, out error);
                }
                else
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 历史抵扣统计数据查询接口
        /// </summary>
        /// <returns></returns>
        public static bool LSDKDataQuery(string tjyf,out string tjsj,out string tjjg, out string error)
        {
            int attempts = 0;
            while (true)
            {
                bool success = false;
                tjsj = "";
                error = "";
                tjjg = "";
                // tjyf is passed to dkgxtj_lssq_tjcx unchanged, with no local check of its format.
                IntPtr p_ss = PelteriaFpdkX86.dkgxtj_lssq_tjcx(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm, JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, tjyf);
                IntPtr out_ss = PelteriaFpdkX86.Utf8ToAnsiCharp(p_ss);
                string s3 = Marshal.PtrToStringAnsi(out_ss);
                string sResult = HttpUtility.UrlDecode(s3, Encoding.Default);
                int code = 0;
                if (!GetCommonErrCode(sResult, out code, out error))
                {
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        InterfaceModel.tokenadmin.add(JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, ref error, "", null, null, "", null);
                        if (!HB_Login.LogionCommon(out error))
                            return false;
                        attempts++;
                        if (attempts >= 3) return false;
                        continue;
                    }
                    attempts++;
                    if (error.Contains("重试") && attempts < 3) continue;
                    return false;
                }
                // key5 is returned as tjsj and key4 as tjjg, both as raw strings.
                JObject obj = JObject.Parse(sResult);
                tjsj = obj["key5"].ToString();
                tjjg = obj["key4"].ToString();
                success = true;
                return success;
            }
        }
        /// <summary>
        /// Uploads a file in bulk: the decoded fppldkgxsc reply forms the first argument of
        /// HttpTlsHelper.UploadFile, which also receives filename, the tax number, the token and
        /// PublicVar.SvrVersion. Any exception, whether from the native conversion, the upload or
        /// JSON parsing, is caught and its message returned in ErrorMsg.
        /// </summary>
        public static bool Fpdkgx_pl(string filename, ref string ErrorMsg)
        {
            try
            {
                int attempts = 0;
                while (true)
                {
                    IntPtr p_ss = PelteriaFpdkX86.fppldkgxsc(JxPublicInterface.InterfaceModel.QyxxInfo.Dqbm,JxPublicInterface.InterfaceModel.QyxxInfo.Token, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh);
                    IntPtr out_ss = PelteriaFpdkX86.Utf8ToAnsiCharp(p_ss);
                    string s3 = Marshal.PtrToStringAnsi(out_ss);
                    string sResult = HttpUtility.UrlDecode(s3, Encoding.Default);

                    // The decoded reply is concatenated with "&ymbb=", PublicVar.SvrVersion and
                    // "&flag=Y" to form the first argument of UploadFile.
                    string path = Common.HttpTlsHelper.UploadFile(sResult + "&ymbb=" + PublicVar.SvrVersion + "&flag=Y", filename, JxPublicInterface.InterfaceModel.QyxxInfo.Qysh, JxPublicInterface.InterfaceModel.QyxxInfo.Token, PublicVar.SvrVersion);

                    // An empty result from UploadFile returns false without touching ErrorMsg, so
                    // the caller's own value, or the last login message, is what remains.
                    if (path != "")
                    {
                        JObject obj = JObject.Parse(path);
                        // "200" and "000" both return true. "000" reports that nothing was
                        // selected or withdrawn, so a caller that needs to tell the two apart has
                        // to read ErrorMsg. "001" and "21" return false with fixed messages.
                        switch (obj["key1"].ToString())
                        {
                            case "200":
                                ErrorMsg = "成功";
                                return true;

                            case "000":
                                ErrorMsg = "本次没有勾选/撤销任何发票，请确认文件内容是否正确!";
                                return true;

                            case "001":
                                ErrorMsg = "系统异常，请稍后再试";
                                return false;

                            case "21":
                                ErrorMsg = "上传Excel文件首行不符合模板格式，请检查上传文件是否有空行或者空列，且确保至少保留‘是否勾选’、‘发票代码’、‘发票号码’、‘开票日期’、‘税额’、‘有效税额’字段,然后重新尝试!";
                                return false;
                        }
                        // Any other key1 triggers one re-login and a second upload. A second
                        // unlisted key1 returns false with key2 as the message, so at most two
                        // uploads happen.
                        if (attempts >= 1)
                        {
                            ErrorMsg = obj["key2"].ToString();
                            return false;
                        }
                        attempts++;
                        //登录
                        HB_Login.LogionCommon(out ErrorMsg);
                        continue;
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                ErrorMsg = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Classifies a decoded reply. The exact strings "-1", "-2" and "1" to "7" are native
        /// status codes mapped to fixed messages, and anything else is parsed as a JSON object.
        /// </summary>
        private static bool GetCommonErrCode(string content, out int code, out string errormsg)
        {
            code = 0;
            errormsg = "";
            bool issuc = false;

            switch (content)
            {
                case "-1":
                    errormsg = "密码格式错误";
                    break;
                case "-2":
                    errormsg = "无网络连接";
                    break;
                case "1":
                    errormsg = "综合服务平台127服务未开启，请检查服务";
                    break;
                case "2":
                    errormsg = "获取CA信息失败，请检查设备是否插入";
                    break;
                case "3":
                    errormsg = "访问综合服务平台失败，请检查网络或者重试";
                    break;
                case "4":
                    errormsg = "未能成功获取综合服务平台正确信息，请重试";
                    break;
                case "5":
                    errormsg = "Token获取失败，身份认证失败，身份解析不一致";
                    break;
                case "6":
                    errormsg = "登录超时，token失效";
                    break;
                case "7":
                    errormsg = "其它错误具体信息";
                    break;
                // A JSON reply succeeds only when key1 is "200". "w4000000" gets a fixed retry
                // message, and any other value copies key2. Content that is neither a listed code
                // nor a JSON object makes JObject.Parse throw to the caller.
                default:
                    JObject obj = JObject.Parse(content);
                    if (obj["key1"].ToString() == "200")
                    {
                        issuc = true;
                    }
                    else
                    {
                        if (obj["key1"].ToString() == "w4000000") errormsg = "当前没有可用的处理服务，请稍后重试！";
                        else errormsg = obj["key2"].ToString();
                    }
                    break;
            }
            // A reply made only of digits, with an optional leading minus, sets code through
            // Convert.ToInt16; "6" gives code 6, for example. JSON replies never match and keep
            // code 0. Other numeric strings already threw in Parse, so only -1, -2 and 1 to 7
            // arrive here as numbers.
            if (System.Text.RegularExpressions.Regex.IsMatch(content, @"^(\-)?\d+$"))
                code = Convert.ToInt16(content);


            return issuc;
        }
    }
}
