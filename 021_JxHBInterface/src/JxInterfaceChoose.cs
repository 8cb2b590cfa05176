/*
 * Routes each invoice operation (logins, work-period and status queries, invoice lists, checking,
 * statistics and signing passwords) to one of two implementations of JxPublicInterfaceClass,
 * Jx_HB_Interface.JxHBClass and Jx_DRATEVIK_Interface.Jx51YSClass, and usually retries on the
 * other when the first reports false or throws. Login methods fill the shared
 * InterfaceModel.QyxxInfo record and save it with Accounts.setUsers. The query methods load it
 * back by tax number with Accounts.getUsers, let its login mode dlfs pick which backend goes first
 * ("BeiJing" puts Jx51YSClass first), and save the account again after success. All access to that
 * shared record is meant to pass through the static lockState.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JxPublicInterface
{
    /// <summary>
    /// Static facade with no instance state besides lockState, the one lock object the methods take
    /// before touching QyxxInfo or Accounts. Two method shapes appear. Most query methods hold
    /// lockState for the whole call and work on the shared QyxxInfo (WrzFP, DkGX, QRQM and the bak
    /// methods). WorkTimeQuery, WrzWgxFP, WrzYgxDkFP, WrzYgxBdkFP, WorkStateQuery and swszzh_cx
    /// lock only around loading and saving the account, and run the static JxHBClass calls unlocked
    /// on a local QyxxInfos copy.
    /// </summary>
    public class JxInterfaceChoose
    {
        /// <summary>  
        /// 程序状态锁，在操作程序状态时加锁    调用请使用                 lock( lockState){  addToLog(str); }
        /// </summary>  
        public static readonly object lockState = new object();


        /*******************************接口统一调用区域**************************************************************/
        #region  接口选择区   
        /// <summary>
        /// 根据当前是否有互信服务器的状态选择互信或非互信
        /// </summary>
        public static bool Environment()
        {
            // Returns the constant false whatever the environment is, so any caller branching on
            // it always takes the false branch.
            return false;
        }
        /// <summary>
        /// Stores credentials and session values supplied by the caller as the current account; no
        /// remote login is made. It then makes sure the tax period is known. dlfs is fixed to
        /// "HuBei", so later query methods try JxHBClass first for this account. Returns true at
        /// once when tokenadmin already holds an ssq for qysh. Otherwise it runs
        /// JxHBClass.Init_Program and, if that succeeds, WorkTimeQuery, whose result and error
        /// become this method's.
        /// </summary>
        public static bool setUsers(string qysh, string account, string Pwd, out string error, string dzswjTgc, string Token, string dqbm)
        {
            error = "";
            // Registers dqbm against qysh in tokenadmin before the account is stored; this step
            // runs outside lockState.
            global::InterfaceModel.tokenadmin.setdqbm(qysh, dqbm);
            string dlfs = "HuBei";
            string qymc = "";
            string ssq = "";
            DateTime dqjzrq;
            DateTime gxfwq;
            DateTime gxfwz;
            lock (lockState)
            {
                // Clear, fill and save run as one block under lockState, so another method that
                // takes the lock sees either the previous account or the complete new one, never a
                // half-written record.
                InterfaceModel.Accounts.QyxxInfoClear();//清空所有租户
                InterfaceModel.QyxxInfo.Qysh = qysh;
                InterfaceModel.QyxxInfo.Account = account;
                InterfaceModel.QyxxInfo.Pwd = Pwd;
                InterfaceModel.QyxxInfo.Dqbm = dqbm;
                InterfaceModel.QyxxInfo.DZSWJ_TGC = dzswjTgc;
                InterfaceModel.QyxxInfo.Token = Token;
                InterfaceModel.QyxxInfo.dlfs = dlfs;
                InterfaceModel.Accounts.setUsers();//设置综合账户信息
            }
            // A null or empty ssq for qysh triggers initialisation. Example: the first call for a
            // new tax number finds no ssq and runs Init_Program and then WorkTimeQuery. A later
            // call with the same qysh, once an ssq is cached, skips both and returns true with
            // error "".
            if (string.IsNullOrEmpty(global::InterfaceModel.tokenadmin.getssq(qysh)))
            {
                if (Jx_HB_Interface.JxHBClass.Init_Program(qysh, out error))
                    return WorkTimeQuery(qysh, out ssq, out dqjzrq, out gxfwq, out gxfwz, out error);
                // Init_Program returned false, so WorkTimeQuery is not attempted and the caller
                // gets Init_Program's error text.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Logs in without a device through JxHBClass.NoDeviceLogin only, with no Jx51YSClass
        /// fallback. That call returns the company name and may update dzswjTgc, Token and dlfs
        /// through ref. On success the account is stored as in setUsers, then Init_Program and
        /// WorkTimeQuery run in that order, and the result is WorkTimeQuery's. On failure the error
        /// text is normalised. An exception is logged and reported with a fixed message.
        /// </summary>
        public static bool NoDeviceLogin(string qysh, string account, string Pwd, out string error, string dzswjTgc = "", string dqbm = "1300")
        {
            try
            {
                global::InterfaceModel.tokenadmin.setdqbm(qysh, dqbm);
                // dlfs and Token start empty and are filled through ref by the backend login.
                // Whatever it leaves is stored, so later query methods pick their first backend
                // from the login mode the backend reported.
                string dlfs = "";
                string qymc = "";
                string ssq = "";
                string Token = "";
                DateTime dqjzrq;
                DateTime gxfwq;
                DateTime gxfwz;
                // dzswjTgc is passed by ref, so the value saved into QyxxInfo below is whatever
                // the login left in it, which may differ from the caller's.
                if (Jx_HB_Interface.JxHBClass.NoDeviceLogin(qysh, account, Pwd, ref dzswjTgc, ref Token, ref dlfs, out qymc, out error))
                {
                    lock (lockState)
                    {
                        InterfaceModel.Accounts.QyxxInfoClear();//清空所有租户
                        InterfaceModel.QyxxInfo.Qysh = qysh;
                        InterfaceModel.QyxxInfo.Account = account;
                        InterfaceModel.QyxxInfo.Pwd = Pwd;
                        InterfaceModel.QyxxInfo.Dqbm = dqbm;
                        InterfaceModel.QyxxInfo.DZSWJ_TGC = dzswjTgc;
                        InterfaceModel.QyxxInfo.Token = Token;
                        InterfaceModel.QyxxInfo.dlfs = dlfs;
                        InterfaceModel.Accounts.setUsers();//设置综合账户信息
                    }
                    // Init_Program and WorkTimeQuery run after the lock is released. WorkTimeQuery
                    // loads the account by qysh through getUsers, so it must come after the store
                    // above.
                    if (Jx_HB_Interface.JxHBClass.Init_Program(qysh, out error))
                        return WorkTimeQuery(qysh, out ssq, out dqjzrq, out gxfwq, out gxfwz, out error);
                    return false;
                }
                // Error normalisation. A message that already contains one of the listed
                // credential phrases is kept as it is: user name and password do not match, not
                // bound to the current enterprise, bad password format, account does not exist,
                // wrong password, or both 密码 and 错误. Any other message that mentions account,
                // password or user name together with 不 or 错 is replaced. Example: "账号状态不可用"
                // contains none of the phrases but has 账号 and 不, so it becomes the prefixed
                // mismatch text.
                if (!error.Contains("用户名与密码不匹配") && !error.Contains("未绑定当前企业") && !error.Contains("密码格式错误") && !error.Contains("账号不存在") && !error.Contains("密码错误") && !(error.Contains("密码") && error.Contains("错误")))
                {
                    if ((error.Contains("账号") || error.Contains("密码") || error.Contains("用户名")) && (error.Contains("不") || error.Contains("错")))
                    {
                        error = "[80480541]用户名与密码不匹配!";
                    }
                }
                // Strips the numeric prefix added above. A backend message that is exactly the
                // prefixed string is stripped the same way, so the caller only ever sees
                // "用户名与密码不匹配!".
                if (error == "[80480541]用户名与密码不匹配!")
                    error = "用户名与密码不匹配!";
                return false;
            }
            catch (System.Exception ex)
            {
                // Any exception from tokenadmin, the backend or account storage ends here. The
                // details go to the log and the caller gets false with a fixed failure text.
                Common.LogHelper.WriteLine(ex.ToString());
                error = "进项无盘登陆失败";
                return false;
            }
        }
        /// <summary>
        /// 强    登陆接口,账户信息直接默认内存，如果认证失败，扫描的盘可以覆盖账户信息，因为盘是最重要的
        /// </summary>
        public static bool InitLogin(string nsrsbh, string account, string Pwd, out string qymc, out string ssq, out DateTime dqjzrq, out DateTime gxfwq, out DateTime gxfwz, out string error, string dzswjTgc = "", string dqbm = "1300")
        {
            // Logs in with account and password while holding lockState throughout.
            // JxHBClass.InitLogin is tried first and Jx51YSClass.InitLogin second. Only Qysh,
            // Account, Pwd and Dqbm are written before the call. dzswjTgc goes to the backends but
            // not into QyxxInfo, and dlfs is not set here. Outputs are preset to "" and
            // DateTime.MinValue, so they hold values even when a backend call throws.
            global::InterfaceModel.tokenadmin.setdqbm(nsrsbh, dqbm);
            JxPublicInterfaceClass interface_;
            bool result;
            lock (lockState)
            {
                InterfaceModel.Accounts.QyxxInfoClear();//清空所有租户
                InterfaceModel.QyxxInfo.Qysh = nsrsbh;
                InterfaceModel.QyxxInfo.Account = account;
                InterfaceModel.QyxxInfo.Pwd = Pwd;
                InterfaceModel.QyxxInfo.Dqbm = dqbm;
                // interface_ has the shared JxPublicInterfaceClass type, so the same variable can
                // be pointed at Jx51YSClass for the fallback below.
                interface_ = new Jx_HB_Interface.JxHBClass();
                result = false;
                qymc = "";
                ssq = "";
                dqjzrq = DateTime.MinValue;
                gxfwq = DateTime.MinValue;
                gxfwz = DateTime.MinValue;
                error = "";

                string error2 = "";

                // Exceptions are swallowed. result stays false and error keeps its value (""
                // unless the backend assigned it before throwing), so control continues into the
                // fallback branch.
                try
                {
                    result = interface_.InitLogin(nsrsbh, account, Pwd, out qymc, out ssq, out dqjzrq, out gxfwq, out gxfwz, out error, dzswjTgc);
                }
                catch
                {

                }
                if (result)
                {
                    // A successful login fills the company name, the tax period and the check
                    // range gxfwq to gxfwz into QyxxInfo. dqjzrq is only returned to the caller.
                    InterfaceModel.QyxxInfo.Qymc = qymc;
                    InterfaceModel.QyxxInfo.Ssq = ssq;
                    InterfaceModel.QyxxInfo.GxFpStart = gxfwq;
                    InterfaceModel.QyxxInfo.GxFpEnd = gxfwz;
                }
                else
                {

                    // The fallback is skipped when JxHBClass's error already names a credential
                    // problem, using the same phrase list as the device-free login. A wrong
                    // password reported by the first backend is therefore returned as is, without
                    // a second login.
                    if (!error.Contains("用户名与密码不匹配") && !error.Contains("未绑定当前企业") && !error.Contains("密码格式错误") && !error.Contains("账号不存在") && !error.Contains("密码错误") && !(error.Contains("密码") && error.Contains("错误")))
                    {
                        {
                            // A password containing "****" also skips the fallback, leaving result
                            // false and JxHBClass's error in place.
                            if (Pwd.Contains("****"))
                            { }
                            else
                            {
                                //获取底层平台信息
                                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                                try
                                {
                                    // The second backend writes to error2, so error keeps
                                    // JxHBClass's message unless the credential test below
                                    // replaces it.
                                    result = interface_.InitLogin(nsrsbh, account, Pwd, out qymc, out ssq, out dqjzrq, out gxfwq, out gxfwz, out error2, dzswjTgc);
                                }
                                catch
                                {

                                }
                                if (result)
                                {
                                    InterfaceModel.QyxxInfo.Qymc = qymc;
                                    InterfaceModel.QyxxInfo.Ssq = ssq;
                                    InterfaceModel.QyxxInfo.GxFpStart = gxfwq;
                                    InterfaceModel.QyxxInfo.GxFpEnd = gxfwz;
                                }
                                else
                                {
                                    // Only a credential-looking failure from Jx51YSClass changes
                                    // what the caller sees. Any other error2 is dropped and the
                                    // first backend's error is returned. Example: Jx51YSClass says
                                    // "密码不正确", which contains 密码 and 不, so error becomes the
                                    // prefixed mismatch text, which is then stripped.
                                    if ((error2.Contains("账号") || error2.Contains("密码") || error2.Contains("用户名")) && (error2.Contains("不") || error2.Contains("错")))
                                    {
                                        error = "[80480541]用户名与密码不匹配!";
                                    }
                                }

                            }
                        }
                    }
                }
                // Same prefix strip as in the device-free login. It runs whichever backend
                // produced the message.
                if (error == "[80480541]用户名与密码不匹配!")
                    error = "用户名与密码不匹配!";
                // The combined account is saved only after a successful login, still inside the
                // lock. A failed login leaves the new credentials in QyxxInfo with no setUsers
                // call.
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息
                }

                return result;
            }
        }
        /// <summary>
        /// 智能适配未初始化的登陆接口
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool InitProgram(string nsrsbh, out string error)
        {
            // Initialises for nsrsbh with JxHBClass, then with Jx51YSClass if the first returns
            // false. The second call's error replaces the first. Qysh is written to QyxxInfo
            // without taking lockState. An exception from either backend is not caught here.
            InterfaceModel.QyxxInfo.Qysh = nsrsbh;
            JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();
            bool result = interface_.InitProgram(nsrsbh, out error);
            if (!result)
            {
                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                result = interface_.InitProgram(nsrsbh, out error);
            }
            return result;
        }
        /// <summary>
        /// 智能适配设备登陆接口,这里要个认证文件夹
        /// </summary>
        /// <param name="Pwd"></param>
        /// <param name="qymc"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool DeviceLogin(string Pwd, out string qymc, out string error)
        {
            // Device login that needs only the password. Pwd is stored, then JxHBClass.DeviceLogin
            // and, on false, Jx51YSClass.DeviceLogin run while lockState is held. The company name
            // is stored from whichever call succeeds. Neither the clear step nor setUsers runs, so
            // the change stays in QyxxInfo only. Exceptions reach the caller.
            lock (lockState)
            {
                InterfaceModel.QyxxInfo.Pwd = Pwd;

                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                var result = interface_.DeviceLogin(Pwd, out qymc, out error);
                if (result)
                {
                    InterfaceModel.QyxxInfo.Qymc = qymc;
                }
                else
                {//底层平台采集
                    // The fallback runs on any false return, whatever the error text. When both
                    // fail, the caller sees Jx51YSClass's qymc and error.
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    result = interface_.DeviceLogin(Pwd, out qymc, out error);
                    if (result)
                    {
                        InterfaceModel.QyxxInfo.Qymc = qymc;
                    }
                }
                return result;
            }
        }


        /// <summary>
        /// 智能适配非设备登陆接口,这里发票助手只管发票认证不管认证软件操作，认证软件操作交给webservlet很很方便
        /// </summary>
        /// <param name="account"></param>
        /// <param name="Pwd"></param>
        /// <param name="qymc"></param>
        /// <param name="error"></param>
        /// <param name="dzswjTgc"></param>
        /// <returns></returns>
        public static bool NoDeviceLogin(string account, string Pwd, out string qymc, out string error, string dzswjTgc)
        {
            // Same two-step fallback as DeviceLogin, taking account, password and dzswjTgc, but
            // without lockState around the QyxxInfo writes. When both backends fail, Jx51YSClass's
            // error is returned. Exceptions are not caught.
            InterfaceModel.QyxxInfo.Account = account;
            InterfaceModel.QyxxInfo.Pwd = Pwd;
            JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();
            var result = interface_.NoDeviceLogin(account, Pwd, out qymc, out error, dzswjTgc);
            if (result)
            {
                InterfaceModel.QyxxInfo.Qymc = qymc;
            }
            else
            {//底层平台采集
                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                result = interface_.NoDeviceLogin(account, Pwd, out qymc, out error, dzswjTgc);
                if (result)
                {
                    InterfaceModel.QyxxInfo.Qymc = qymc;
                }
            }
            return result;
        }
        /// <summary>
        /// 智能适配工作时间查询
        /// </summary>
        public static bool WorkTimeQuery(string qysh, out string ssq, out DateTime dqjzrq, out DateTime gxfwq, out DateTime gxfwz, out string error)
        {
            // Queries the tax period ssq, the deadline dqjzrq and the check range gxfwq to gxfwz
            // for qysh, and on success stores ssq and the range in the account. The account is
            // first copied into the local qyxxInfos under lockState, and that copy's dlfs sets the
            // order. "BeiJing" tries Jx51YSClass first. Any other value tries the static
            // JxHBClass.WorkTimeQuery on the copy first. A failure goes to the other backend
            // unless error contains "无权".
            bool result = false;
            ssq = "";
            string error2;
            // info_bool decides whose message reaches the caller. When true (JxHBClass first), the
            // first attempt's error2 is copied and the retry's is ignored. When false ("BeiJing"),
            // the first is ignored and only the retry's is copied. Example: a "BeiJing" account
            // where Jx51YSClass fails with message A and JxHBClass fails with message B returns B.
            // A "HuBei" account failing the same way returns the first message.
            bool info_bool = true;
            InterfaceModel.QyxxInfos qyxxInfos = new InterfaceModel.QyxxInfos();
            // default(DateTime) is DateTime.MinValue, so an early return after a failed lookup
            // hands back "" and MinValue for every output.
            gxfwq = dqjzrq = gxfwz = default(System.DateTime);
            error = "";
            error2 = "";
            info_bool = true;
            lock (lockState)
            {
                // The ref overload fills the local qyxxInfos copy, and the lock is released right
                // after. A false return ends the method with getUsers' error and no backend call.
                if (!InterfaceModel.Accounts.getUsers(qysh, ref qyxxInfos, out error)) { return false; }
            }

            JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();
            // Only the exact string "BeiJing" selects Jx51YSClass first. Any other dlfs, including
            // null or empty, starts with JxHBClass.
            if (qyxxInfos.dlfs == "BeiJing")
            {
                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                info_bool = false; //二次确认时不把错误信息返回给界面
            }
            // A throw from either branch is swallowed, leaving result false and error unchanged,
            // and the fallback then runs as for an ordinary failure.
            try
            {
                if (qyxxInfos.dlfs == "BeiJing")
                {
                    lock (lockState)
                    {
                        // The instance call takes no account argument. The account is therefore
                        // loaded into the shared QyxxInfo with the plain getUsers overload, and
                        // the call runs inside the same lock so no other locked method can swap
                        // the account in between.
                        if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                        result = interface_.WorkTimeQuery(out ssq, out dqjzrq, out gxfwq, out gxfwz, out error2);
                        // Copies dlfs back from the shared record after the call, so the retry
                        // choice follows any login mode the backend left there. Example: if
                        // Jx51YSClass fails and leaves "HuBei", the retry picks Jx51YSClass again
                        // and runs it through the locked branch rather than JxHBClass.
                        qyxxInfos.dlfs = InterfaceModel.QyxxInfo.dlfs;
                    }
                }
                else
                    result = Jx_HB_Interface.JxHBClass.WorkTimeQuery(ref qyxxInfos, out ssq, out dqjzrq, out gxfwq, out gxfwz, out error2);
                if (info_bool)
                    error = error2;
            }
            catch { }
            if (!result)
            {//如果查询失败，且不是权限问题，就到另外的程序试一下
                // The "无权" test reads error, not error2. For a "BeiJing" account, error still
                // holds what getUsers wrote, so only a JxHBClass-first account can have the retry
                // stopped by the first backend's message.
                if (!error.Contains("无权"))
                {
                    if (qyxxInfos.dlfs == "BeiJing")
                    {
                        interface_ = new Jx_HB_Interface.JxHBClass();
                    }
                    else
                    {
                        interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    }
                    try
                    {
                        if (qyxxInfos.dlfs == "BeiJing")
                            result = Jx_HB_Interface.JxHBClass.WorkTimeQuery(ref qyxxInfos, out ssq, out dqjzrq, out gxfwq, out gxfwz, out error2);
                        else
                        {
                            lock (lockState)
                            {
                                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                                result = interface_.WorkTimeQuery(out ssq, out dqjzrq, out gxfwq, out gxfwz, out error2);
                                qyxxInfos.dlfs = InterfaceModel.QyxxInfo.dlfs;
                            }
                        }
                        if (!info_bool)
                            error = error2;
                    }
                    catch { }
                }

            }
            if (result)
            {
                lock (lockState)
                {
                    // Runs only on success. ssq and the check range go into the shared QyxxInfo
                    // and the account is saved with the parameterless setUsers, all under
                    // lockState. dqjzrq is only returned to the caller.
                    InterfaceModel.QyxxInfo.Ssq = ssq;
                    InterfaceModel.QyxxInfo.GxFpStart = gxfwq;
                    InterfaceModel.QyxxInfo.GxFpEnd = gxfwz;
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
            }
            return result;
        }
        /// <summary>
        /// Holds lockState for the whole query and works only on the shared QyxxInfo. getUsers
        /// loads the account into it, its dlfs picks the first backend, and both attempts go
        /// through the instance WorkTimeQuery. Error choice, the "无权" rule and the save on success
        /// match WorkTimeQuery.
        /// </summary>
        public static bool WorkTimeQuerybak(string qysh, out string ssq, out DateTime dqjzrq, out DateTime gxfwq, out DateTime gxfwz, out string error)
        {
            lock (lockState)
            {
                bool result = false;
                ssq = "";
                gxfwq = dqjzrq = gxfwz = default(System.DateTime);
                error = "";
                string error2 = "";

                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.WorkTimeQuery(out ssq, out dqjzrq, out gxfwq, out gxfwz, out error2);
                    if (info_bool)
                        error = error2;
                }
                catch
                {

                }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {

                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.WorkTimeQuery(out ssq, out dqjzrq, out gxfwq, out gxfwz, out error2);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }
                if (result)
                {
                    InterfaceModel.QyxxInfo.Ssq = ssq;
                    InterfaceModel.QyxxInfo.GxFpStart = gxfwq;
                    InterfaceModel.QyxxInfo.GxFpEnd = gxfwz;
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }


        /// <summary>
        /// 当前已认证的未入账发票查询接口
        /// </summary>
        public static bool DQYRZWRZFP(out List<InterfaceModel.FPInfoQueryModel> fpResp, out string code, out string error)
        {
            // Takes no account lookup, lock or qysh. JxHBClass is asked first and Jx51YSClass on
            // any false return, whatever the error says. The second call's fpResp, code and error
            // replace the first's, and exceptions propagate.
            JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();
            bool result = interface_.DQYRZWRZFP(out fpResp, out code, out error);
            if (!result)
            {//如果查询失败，且不是权限问题，就到另外的程序试一下

                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                result = interface_.DQYRZWRZFP(out fpResp, out code, out error);

            }
            return result;
        }
        /// <summary>
        /// 2018年新规,取消底层平台通过电子税务局的httpclient请求底层获取发票,词方法主要是为互信 进程外请求底层请求发票，需要
        /// 发票助手适配新的认证方式,底层切换需要调用InitLogin绑定企业
        /// 这个方法弃用，使用互信发票抓取方法
        /// <summary>
        /// 获取已认证未入账发票
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="rzzt"></param>
        /// <param name="page"></param>
        /// <param name="pageNums"></param>
        /// <param name="fpzt"></param>
        /// <param name="fpResp"></param>
        /// <param name="TotalNumber"></param>
        /// <param name="error"></param>
        public static bool WrzFP(string qysh, string rzzt, int page, int pageNums, string fpzt, out List<InterfaceModel.FPInfoQueryModel> fpResp, out int TotalNumber, out string error)
        {
            // Paged invoice query filtered by rzzt and fpzt, run entirely inside lockState on the
            // shared QyxxInfo. page, pageNums and the TotalNumber count are passed through to the
            // backend as they are. Backend order, the info_bool error choice and the "无权" rule are
            // those of WorkTimeQuerybak. On success only setUsers runs; nothing from the list is
            // stored.
            lock (lockState)
            {
                bool result = false;
                fpResp = new List<InterfaceModel.FPInfoQueryModel>();
                TotalNumber = 0;
                error = "";
                string error2 = "";

                bool info_bool = true;
                // A failed account lookup returns at once with getUsers' error, an empty fpResp
                // and TotalNumber 0.
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.WrzFP(rzzt, page, pageNums, fpzt, out fpResp, out TotalNumber, out error2);
                    if (info_bool)
                        error = error2;
                }
                catch
                {

                }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    // Unless error mentions "无权", the retry uses whichever backend was not tried
                    // first. Because of info_bool, the text tested is getUsers' for a "BeiJing"
                    // account and JxHBClass's otherwise.
                    if (!error.Contains("无权"))
                    {

                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.WrzFP(rzzt, page, pageNums, fpzt, out fpResp, out TotalNumber, out error2);
                            if (!info_bool)
                                error = error2;
                        }
                        catch
                        {

                        }
                    }

                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }
        /// <summary>
        /// 2018年新规,取消底层平台通过电子税务局的httpclient请求底层获取发票,词方法主要是为互信 进程外请求底层请求发票，需要
        /// 发票助手适配新的认证方式,底层切换需要调用InitLogin绑定企业
        /// 这个方法弃用，使用互信发票抓取方法
        /// <summary>
        /// 获取已认证未入账发票
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="rzzt"></param>
        /// <param name="page"></param>
        /// <param name="pageNums"></param>
        /// <param name="fpzt"></param>
        /// <param name="fpResp"></param>
        /// <param name="TotalNumber"></param>
        /// <param name="error"></param>
        public static bool WrzFPEXT(string qysh, string rzzt, int page, int pageNums, string fpzt, out List<InterfaceModel.FPInfoQueryModel> fpResp, out int TotalNumber, out string error
                                , string fpdm, string fphm, string xfsbh, string fplx, string glzt, string rq_q, string rq_z)
        {
            // Same flow as WrzFP, with the extra filters fpdm, fphm, xfsbh, fplx, glzt and the
            // date strings rq_q and rq_z forwarded unchanged to WrzFPEXT on each backend. No
            // filter is validated or parsed here.
            lock (lockState)
            {
                bool result = false;
                fpResp = new List<InterfaceModel.FPInfoQueryModel>();
                TotalNumber = 0;
                error = "";
                string error2 = "";

                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.WrzFPEXT(rzzt, page, pageNums, fpzt, out fpResp, out TotalNumber, out error2, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z);
                    if (info_bool)
                        error = error2;
                }
                catch
                {

                }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {

                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.WrzFPEXT(rzzt, page, pageNums, fpzt, out fpResp, out TotalNumber, out error2, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z);
                            if (!info_bool)
                                error = error2;
                        }
                        catch
                        {

                        }
                    }

                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }
        /// <summary>
        /// 获取未认证未勾选发票
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        public static bool WrzWgxFP(string qysh, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error, string fpzt = "")
        {

            // Lists invoices for qysh with the WorkTimeQuery pattern. The account is copied into
            // qyxxInfos under a short lock. A non-"BeiJing" account calls the static
            // JxHBClass.WrzWgxFP on that copy without the lock. A "BeiJing" account reloads the
            // shared QyxxInfo and calls Jx51YSClass under the lock. fpzt is forwarded to both
            // backends and no filtering happens here.
            bool result = false;
            fpResp = new List<InterfaceModel.FPInfoQueryModel>();
            error = "";
            string error2 = "";
            bool info_bool = true;
            InterfaceModel.QyxxInfos qyxxInfos = new InterfaceModel.QyxxInfos();
            lock (lockState)
            {
                if (!InterfaceModel.Accounts.getUsers(qysh, ref qyxxInfos, out error)) { return false; }
            }
            JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

            if (qyxxInfos.dlfs == "BeiJing")
            {
                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                info_bool = false; //二次确认时不把错误信息返回给界面
            }
            try
            {
                if (qyxxInfos.dlfs == "BeiJing")
                {
                    lock (lockState)
                    {
                        if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                        result = interface_.WrzWgxFP(out fpResp, out error2, fpzt);
                        // As in WorkTimeQuery, dlfs is read back from the shared record, so the
                        // retry branch and the choice of save below follow what the backend left
                        // there.
                        qyxxInfos.dlfs = InterfaceModel.QyxxInfo.dlfs;
                    }
                }
                else
                    result = Jx_HB_Interface.JxHBClass.WrzWgxFP(ref qyxxInfos, out fpResp, out error2, fpzt);
                if (info_bool)
                    error = error2;
            }
            catch { }
            if (!result)
            {//如果查询失败，且不是权限问题，就到另外的程序试一下
                // The retry uses the opposite route. A "BeiJing" copy now goes to the static
                // JxHBClass path, and any other value goes to Jx51YSClass under the lock with the
                // account reloaded.
                if (!error.Contains("无权"))
                {

                    if (qyxxInfos.dlfs == "BeiJing")
                    {
                        interface_ = new Jx_HB_Interface.JxHBClass();
                    }
                    else
                    {
                        interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    }
                    try
                    {
                        if (qyxxInfos.dlfs == "BeiJing")
                            result = Jx_HB_Interface.JxHBClass.WrzWgxFP(ref qyxxInfos, out fpResp, out error2, fpzt);
                        else
                        {
                            lock (lockState)
                            {
                                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                                result = interface_.WrzWgxFP(out fpResp, out error2, fpzt);
                                qyxxInfos.dlfs = InterfaceModel.QyxxInfo.dlfs;
                            }
                        }
                        if (!info_bool)
                            error = error2;
                    }
                    catch { }
                }

            }
            if (result)
            {
                lock (lockState)
                {
                    // The save path depends on the final dlfs. "BeiJing" saves with the
                    // parameterless setUsers. Any other value saves the qyxxInfos copy, which the
                    // static JxHBClass call may have changed through ref.
                    if (qyxxInfos.dlfs == "BeiJing")
                    {
                        InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                    }
                    else
                        InterfaceModel.Accounts.setUsers(qyxxInfos); //设置综合账户信息  
                }
            }
            return result;
        }
        /// <summary>
        /// Whole-call lock variant of WrzWgxFP on the shared QyxxInfo, as in WorkTimeQuerybak. Both
        /// backends are reached through the instance WrzWgxFP, and a success is always saved with
        /// the parameterless setUsers.
        /// </summary>
        public static bool WrzWgxFPbak(string qysh, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error, string fpzt = "")
        {
            lock (lockState)
            {

                bool result = false;
                fpResp = new List<InterfaceModel.FPInfoQueryModel>();
                error = "";
                string error2 = "";
                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.WrzWgxFP(out fpResp, out error2, fpzt);
                    if (info_bool)
                        error = error2;
                }
                catch { }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {

                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.WrzWgxFP(out fpResp, out error2, fpzt);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }

        }

        /// <summary>
        /// 获取未认证未勾选发票
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        public static bool WrzWgxFPEXT(string qysh, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error, string fpzt, string fpdm, string fphm, string xfsbh, string fplx, string glzt, string rq_q, string rq_z)
        {
            // Whole-call lock flow of WrzWgxFPbak, with fpzt, fpdm, fphm, xfsbh, fplx, glzt, rq_q
            // and rq_z forwarded to WrzWgxFPEXT. Empty strings are passed through as given.
            lock (lockState)
            {

                bool result = false;
                fpResp = new List<InterfaceModel.FPInfoQueryModel>();
                error = "";
                string error2 = "";

                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.WrzWgxFPEXT(out fpResp, out error2, fpzt, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z);
                    if (info_bool)
                        error = error2;
                }
                catch { }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {

                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.WrzWgxFPEXT(out fpResp, out error2, fpzt, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }

        }

        /// <summary>
        /// 获取未认证勾选发票
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        public static bool WrzYgxDkFP(string qysh, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error, string fpzt = "")
        {
            // Same split-lock pattern as WrzWgxFP, calling WrzYgxDkFP on the backends with fpzt
            // forwarded. A successful result saves the shared account when dlfs ends as "BeiJing"
            // and the qyxxInfos copy otherwise.
            bool result = false;
            fpResp = new List<InterfaceModel.FPInfoQueryModel>();
            error = "";
            string error2 = "";
            bool info_bool = true;
            InterfaceModel.QyxxInfos qyxxInfos = new InterfaceModel.QyxxInfos();
            lock (lockState)
            {
                if (!InterfaceModel.Accounts.getUsers(qysh, ref qyxxInfos, out error)) { return false; }
            }
            JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

            if (qyxxInfos.dlfs == "BeiJing")
            {
                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                info_bool = false; //二次确认时不把错误信息返回给界面
            }
            try
            {
                if (qyxxInfos.dlfs == "BeiJing")
                {
                    lock (lockState)
                    {
                        if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                        result = interface_.WrzYgxDkFP(out fpResp, out error2, fpzt);
                        qyxxInfos.dlfs = InterfaceModel.QyxxInfo.dlfs;
                    }
                }
                else
                    result = Jx_HB_Interface.JxHBClass.WrzYgxDkFP(ref qyxxInfos, out fpResp, out error2, fpzt);
                if (info_bool)
                    error = error2;
            }
            catch { }
            if (!result)
            {//如果查询失败，且不是权限问题，就到另外的程序试一下
                // A "无权" message blocks the retry only when error carries it. Whether it does
                // depends on info_bool, exactly as in WorkTimeQuery.
                if (!error.Contains("无权"))
                {

                    if (qyxxInfos.dlfs == "BeiJing")
                    {
                        interface_ = new Jx_HB_Interface.JxHBClass();
                    }
                    else
                    {
                        interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    }
                    try
                    {
                        if (qyxxInfos.dlfs == "BeiJing")
                            result = Jx_HB_Interface.JxHBClass.WrzYgxDkFP(ref qyxxInfos, out fpResp, out error2, fpzt);
                        else
                        {
                            lock (lockState)
                            {
                                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                                result = interface_.WrzYgxDkFP(out fpResp, out error2, fpzt);
                                qyxxInfos.dlfs = InterfaceModel.QyxxInfo.dlfs;
                            }
                        }
                        if (!info_bool)
                            error = error2;
                    }
                    catch { }
                }

            }
            if (result)
            {
                lock (lockState)
                {
                    if (qyxxInfos.dlfs == "BeiJing")
                    {
                        InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                    }
                    else
                        InterfaceModel.Accounts.setUsers(qyxxInfos);//设置综合账户信息  
                }
            }
            return result;
        }
        /// <summary>
        /// Whole-call lock variant of WrzYgxDkFP working on the shared QyxxInfo through the
        /// instance WrzYgxDkFP on both backends, saved with the parameterless setUsers on success.
        /// </summary>
        public static bool WrzYgxDkFPbak(string qysh, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error, string fpzt = "")
        {
            lock (lockState)
            {
                bool result = false;
                fpResp = new List<InterfaceModel.FPInfoQueryModel>();
                error = "";
                string error2 = "";
                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.WrzYgxDkFP(out fpResp, out error2, fpzt);
                    if (info_bool)
                        error = error2;
                }
                catch { }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {

                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.WrzYgxDkFP(out fpResp, out error2, fpzt);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }

        /// <summary>
        /// 获取未认证勾选发票
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        public static bool WrzYgxDkFPEXT(string qysh, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error, string fpzt, string fpdm, string fphm, string xfsbh, string fplx, string glzt, string rq_q, string rq_z)
        {
            // Whole-call lock flow with the extra filters forwarded to WrzYgxDkFPEXT on each
            // backend. On success only setUsers runs.
            lock (lockState)
            {

                bool result = false;
                fpResp = new List<InterfaceModel.FPInfoQueryModel>();
                error = "";
                string error2 = "";

                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.WrzYgxDkFPEXT(out fpResp, out error2, fpzt, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z);
                    if (info_bool)
                        error = error2;
                }
                catch { }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {

                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.WrzYgxDkFPEXT(out fpResp, out error2, fpzt, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }

        /// <summary>
        /// 获取已认证勾选发票
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        public static bool WrzYgxBdkFP(string qysh, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error, string fpzt = "")
        {
            // Split-lock pattern again, but the backends take no fpzt. Instead, the returned list
            // is filtered here after both attempts, and the save follows the final dlfs as in
            // WrzWgxFP.
            bool result = false;
            fpResp = new List<InterfaceModel.FPInfoQueryModel>();
            error = "";
            string error2 = "";
            bool info_bool = true;
            InterfaceModel.QyxxInfos qyxxInfos = new InterfaceModel.QyxxInfos();
            lock (lockState)
            {
                if (!InterfaceModel.Accounts.getUsers(qysh, ref qyxxInfos, out error)) { return false; }
            }
            JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

            if (qyxxInfos.dlfs == "BeiJing")
            {
                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                info_bool = false; //二次确认时不把错误信息返回给界面
            }
            try
            {
                if (qyxxInfos.dlfs == "BeiJing")
                {
                    lock (lockState)
                    {
                        if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                        result = interface_.WrzYgxBdkFP(out fpResp, out error2);
                        qyxxInfos.dlfs = InterfaceModel.QyxxInfo.dlfs;
                    }
                }
                else
                    result = Jx_HB_Interface.JxHBClass.WrzYgxBdkFP(ref qyxxInfos, out fpResp, out error2);
                if (info_bool)
                    error = error2;
            }
            catch { }
            if (!result)
            {//如果查询失败，且不是权限问题，就到另外的程序试一下
                if (!error.Contains("无权"))
                {

                    if (qyxxInfos.dlfs == "BeiJing")
                    {
                        interface_ = new Jx_HB_Interface.JxHBClass();
                    }
                    else
                    {
                        interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    }
                    try
                    {
                        if (qyxxInfos.dlfs == "BeiJing")
                            result = Jx_HB_Interface.JxHBClass.WrzYgxBdkFP(ref qyxxInfos, out fpResp, out error2);
                        else
                        {
                            lock (lockState)
                            {
                                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                                result = interface_.WrzYgxBdkFP(out fpResp, out error2);
                                qyxxInfos.dlfs = InterfaceModel.QyxxInfo.dlfs;
                            }
                        }
                        if (!info_bool)
                            error = error2;
                    }
                    catch { }
                }

            }
            //因为行业发票查验，明文发票不能勾选
            if (!string.IsNullOrEmpty(fpzt) && fpzt != "-1")
            {
                // Keeps only invoices whose fpzt equals the requested value, while an empty fpzt
                // or "-1" keeps all. The filter runs even when result is false and does not change
                // result. Example: fpzt "X" over rows with fpzt "X", "Y", "X" leaves two rows.
                fpResp = fpResp.Select(t => t).Where(t => t.fpzt == fpzt).ToList();
            }
            if (result)
            {
                lock (lockState)
                {
                    if (qyxxInfos.dlfs == "BeiJing")
                    {
                        InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                    }
                    else
                        InterfaceModel.Accounts.setUsers(qyxxInfos);//设置综合账户信息  
                }
            }
            return result;
        }
        /// <summary>
        /// Whole-call lock variant of WrzYgxBdkFP. The same fpzt filter is applied inside the lock
        /// before the save.
        /// </summary>
        public static bool WrzYgxBdkFPbak(string qysh, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error, string fpzt = "")
        {
            lock (lockState)
            {

                bool result = false;
                fpResp = new List<InterfaceModel.FPInfoQueryModel>();
                error = "";
                string error2 = "";

                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.WrzYgxBdkFP(out fpResp, out error2);
                    if (info_bool)
                        error = error2;
                }
                catch { }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {

                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.WrzYgxBdkFP(out fpResp, out error2);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }
                //因为行业发票查验，明文发票不能勾选
                if (!string.IsNullOrEmpty(fpzt) && fpzt != "-1")
                {
                    fpResp = fpResp.Select(t => t).Where(t => t.fpzt == fpzt).ToList();
                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }
        /// <summary>
        /// Query for month rzyf under the whole-call lock, with the usual backend order, info_bool
        /// error choice and "无权" rule. rzyf is forwarded unchanged. A call with exactly four
        /// arguments binds to this overload, because C# prefers the candidate that needs no default
        /// value for NumberAction.
        /// </summary>
        public static bool YrzWqFP(string qysh, string rzyf, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error)
        {
            lock (lockState)
            {
                bool result = false;
                fpResp = new List<InterfaceModel.FPInfoQueryModel>();
                error = "";
                string error2 = "";

                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.YrzWqFP(rzyf, out fpResp, out error2);
                    if (info_bool)
                        error = error2;
                }
                catch { }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {

                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.YrzWqFP(rzyf, out fpResp, out error2);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }
        /// <summary>
        /// Chosen only when NumberAction is passed explicitly, even as null. JxHBClass always goes
        /// first and Jx51YSClass runs on false, regardless of dlfs or "无权". The second call's list
        /// and error replace the first's. Exceptions propagate, no setUsers runs, and NumberAction
        /// is handed to both backends unchanged.
        /// </summary>
        public static bool YrzWqFP(string qysh, string rzyf, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error, Action<int, int> NumberAction = null)
        {
            lock (lockState)
            {
                fpResp = new List<InterfaceModel.FPInfoQueryModel>();
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                var result = interface_.YrzWqFP(rzyf, out fpResp, out error, NumberAction);
                if (!result)
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    result = interface_.YrzWqFP(rzyf, out fpResp, out error, NumberAction);
                }
                return result;
            }
        }
        /// <summary>
        /// Query with no filter arguments, using the whole-call lock pattern of WrzFP. fpResp is an
        /// empty list when the lookup fails.
        /// </summary>
        public static bool YrzDqFP(string qysh, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error)
        {
            lock (lockState)
            {

                bool result = false;
                fpResp = new List<InterfaceModel.FPInfoQueryModel>();
                error = "";
                string error2 = "";
                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.YrzDqFP(out fpResp, out error2);
                    if (info_bool)
                        error = error2;
                }
                catch { }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {

                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.YrzDqFP(out fpResp, out error2);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }
        /// <summary>
        /// 智能适配工作状态查询
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="fpState"></param>
        /// <param name="error"></param>
        public static bool WorkStateQuery(string qysh, out InterfaceModel.WorkStateQuery fpState, out string error)
        {
            // Split-lock pattern of WorkTimeQuery returning a WorkStateQuery object. fpState
            // starts as a new instance, so a failed lookup returns that object rather than null.
            // The save after success follows the final dlfs as in WrzWgxFP.
            bool result = false;
            fpState = new InterfaceModel.WorkStateQuery();
            error = "";
            string error2 = "";
            bool info_bool = true;
            InterfaceModel.QyxxInfos qyxxInfos = new InterfaceModel.QyxxInfos();
            lock (lockState)
            {
                if (!InterfaceModel.Accounts.getUsers(qysh, ref qyxxInfos, out error)) { return false; }
            }
            JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

            if (qyxxInfos.dlfs == "BeiJing")
            {
                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                info_bool = false; //二次确认时不把错误信息返回给界面
            }
            try
            {
                if (qyxxInfos.dlfs == "BeiJing")
                {
                    lock (lockState)
                    {
                        if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                        result = interface_.WorkStateQuery(out fpState, out error2);
                        qyxxInfos.dlfs = InterfaceModel.QyxxInfo.dlfs;
                    }
                }
                else
                    result = Jx_HB_Interface.JxHBClass.WorkStateQuery(ref qyxxInfos, out fpState, out error2);
                if (info_bool)
                    error = error2;
            }
            catch { }
            if (!result)
            {//如果查询失败，且不是权限问题，就到另外的程序试一下
                if (!error.Contains("无权"))
                {
                    if (qyxxInfos.dlfs == "BeiJing")
                        interface_ = new Jx_HB_Interface.JxHBClass();
                    else
                        interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    try
                    {
                        if (qyxxInfos.dlfs == "BeiJing")
                            result = Jx_HB_Interface.JxHBClass.WorkStateQuery(ref qyxxInfos, out fpState, out error2);
                        else
                        {
                            lock (lockState)
                            {
                                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                                result = interface_.WorkStateQuery(out fpState, out error2);
                                qyxxInfos.dlfs = InterfaceModel.QyxxInfo.dlfs;
                            }
                        }
                        if (!info_bool)
                            error = error2;
                    }
                    catch { }
                }
            }
            if (result)
            {
                lock (lockState)
                {
                    if (qyxxInfos.dlfs == "BeiJing")
                        InterfaceModel.Accounts.setUsers();//设置综合账户信息               
                    else
                        InterfaceModel.Accounts.setUsers(qyxxInfos);//设置综合账户信息  
                }
            }
            return result;
        }
        /// <summary>
        /// Whole-call lock variant of WorkStateQuery on the shared QyxxInfo, with both backends
        /// reached through the instance WorkStateQuery.
        /// </summary>
        public static bool WorkStateQuerybak(string qysh, out InterfaceModel.WorkStateQuery fpState, out string error)
        {
            lock (lockState)
            {
                bool result = false;
                fpState = new InterfaceModel.WorkStateQuery();
                error = "";
                string error2 = "";
                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.WorkStateQuery(out fpState, out error2);
                    if (info_bool)
                        error = error2;
                }
                catch { }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {

                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.WorkStateQuery(out fpState, out error2);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }
        /// <summary>
        /// 智能适配添加勾选接口
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="GxFp"></param>
        /// <param name="error"></param>
        public static bool DkGX(string qysh, List<InterfaceModel.FPGXReqModel> GxFp, out string error)
        {
            // Submits the GxFp check requests under the whole-call lock, with the usual backend
            // order and info_bool choice. If the first backend returns false or throws and error
            // has no "无权", the same GxFp list goes to the second backend.
            lock (lockState)
            {
                bool result = false;
                error = "";
                string error2 = "";

                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.DkGX(GxFp, out error2);
                    if (info_bool)
                        error = error2;
                }
                catch
                {

                }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {

                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.DkGX(GxFp, out error2);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }
        /// <summary>
        /// 智能适配取消勾选接口
        /// </summary>
        /// <param name="GxFp"></param>
        /// <param name="error"></param>
        public static bool BdkGx(List<InterfaceModel.FPGXReqModel> GxFp, out string error)
        {
            // Sends GxFp to JxHBClass and, on false, to Jx51YSClass, with no account lookup, no
            // lock and no "无权" check. When both fail the caller sees the second error, and
            // exceptions propagate.
            JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();
            var result = interface_.BdkGx(GxFp, out error);
            if (!result)
            {//底层平台采集
                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                result = interface_.BdkGx(GxFp, out error);
            }
            return result;
        }
        /// <summary>
        /// 智能适配勾选统计数据查询
        /// </summary>
        /// <param name="tjyf"></param>
        /// <param name="tjsj"></param>
        /// <param name="tjjg"></param>
        /// <param name="error"></param>
        public static bool LSDKDataQuery(string tjyf, out string tjsj, out string tjjg, out string error)
        {

            // Queries figures for tjyf from JxHBClass, then from Jx51YSClass on false, with no
            // lock or account lookup. tjsj, tjjg and error come from whichever call ran last.
            JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();
            var result = interface_.LSDKDataQuery(tjyf, out tjsj, out tjjg, out error);
            if (!result)
            {//底层平台采集
                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                result = interface_.LSDKDataQuery(tjyf, out tjsj, out tjjg, out error);
            }
            return result;
        }
        /// <summary>
        /// 智能适配发票勾选统计申请
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="tjbz"></param>
        /// <param name="sqtjsj"></param>
        /// <param name="tjjg"></param>
        /// <param name="qmtjjg">需要的签名结果信息</param>
        /// <param name="error"></param>
        public static bool FPSQTJ(string qysh, string tjbz, out string sqtjsj, out string tjjg, out string qmtjjg, out string error)
        {
            // Requests statistics with flag tjbz under the whole-call lock and the usual fallback.
            // sqtjsj, tjjg and qmtjjg are preset to "" so they hold values when the lookup fails
            // or a backend throws.
            lock (lockState)
            {
                bool result = false;
                sqtjsj = "";
                tjjg = "";
                qmtjjg = "";
                error = "";
                string error2 = "";
                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.FPSQTJ(tjbz, out sqtjsj, out tjjg, out qmtjjg, out error2);
                    if (info_bool)
                        error = error2;
                }
                catch { }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {
                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.FPSQTJ(tjbz, out sqtjsj, out tjjg, out qmtjjg, out error2);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }
        /// <summary>
        /// 智能适配统计签名确认报送
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="qmtjjg"></param>
        /// <param name="password"></param>
        /// <param name="qrqmsj"></param>
        /// <param name="error"></param>
        public static bool QRQM(string qysh, string qmtjjg, string password, out string qrqmsj, out string error)
        {
            // Submits the signature confirmation for qmtjjg with password under the whole-call
            // lock. Backend order and the info_bool error choice are as in the other locked
            // methods, but the retry rule below differs.
            lock (lockState)
            {
                bool result = false;
                qrqmsj = "";
                error = "";
                string error2 = "";
                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.QRQM(qmtjjg, password, out qrqmsj, out error2);
                    if (info_bool)
                        error = error2;
                }
                catch { }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    // The retry test reads error2, the first backend's own message, so it behaves
                    // the same whatever info_bool is. The second backend is skipped for three
                    // messages: submission conditions not met, illegal parameter, and wrong
                    // signing password. Any other failure, including "无权", is retried. Example: a
                    // "HuBei" account whose first call fails with "签名密码错误" returns false with that
                    // message and no retry.
                    if (!error2.Contains("不符合提交确认申报条件") && !error2.Contains("参数不合法！") && !error2.Contains("签名密码错误"))
                    {
                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.QRQM(qmtjjg, password, out qrqmsj, out error2);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }
        /// <summary>
        /// 智能适配是否设置签名密码接口
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="qrmmbz"></param>
        /// <param name="error"></param>
        public static bool QRQMIsSet(string qysh, out string qrmmbz, out string error)
        {
            // Asks whether a signing password is set. qrmmbz carries the backend's answer as a
            // string, and the whole-call lock, fallback and save pattern applies.
            lock (lockState)
            {
                bool result = false;
                qrmmbz = "";
                error = "";
                string error2 = "";
                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.QRQMIsSet(out qrmmbz, out error2);
                    if (info_bool)
                        error = error2;
                }
                catch { }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {
                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = result = interface_.QRQMIsSet(out qrmmbz, out error2);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }

                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }
        /// <summary>
        /// 智能适配重置签名密码
        /// </summary>
        public static bool ResetQRQMPwd(out string error)
        {
            // Resets the signing password via JxHBClass, then via Jx51YSClass on false. There is
            // no lock or account lookup, and the second error replaces the first.
            JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();
            var result = interface_.ResetQRQMPwd(out error);
            if (!result)
            {//底层平台采集
                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                result = interface_.ResetQRQMPwd(out error);
            }
            return result;
        }

        /// <summary>
        /// 智能适配设置签名密码
        /// </summary>
        /// <param name="qrmm"></param>
        /// <param name="question"></param>
        /// <param name="answer"></param>
        /// <param name="error"></param>
        public static bool SetQRQMPwd(string qrmm, string question, string answer, out string error)
        {
            // Sets the signing password with its security question and answer through the same
            // two-step fallback. Both backends get identical arguments.
            JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();
            var result = interface_.SetQRQMPwd(qrmm, question, answer, out error);
            if (!result)
            {//底层平台采集
                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                result = interface_.SetQRQMPwd(qrmm, question, answer, out error);
            }
            return result;
        }

        /// <summary>
        /// 智能适配修改签名密码
        /// </summary>
        /// <param name="oldqrmm"></param>
        /// <param name="newqrmm"></param>
        /// <param name="question"></param>
        /// <param name="answer"></param>
        /// <param name="error"></param>
        public static bool ModifyQRQMPwd(string oldqrmm, string newqrmm, string question, string answer, out string error)
        {
            // Changes the signing password through the same two-step fallback. The old and new
            // passwords, question and answer go unchanged to each backend.
            JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();
            var result = interface_.ModifyQRQMPwd(oldqrmm, newqrmm, question, answer, out error);
            if (!result)
            {//底层平台采集
                interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                result = interface_.ModifyQRQMPwd(oldqrmm, newqrmm, question, answer, out error);
            }
            return result;
        }
        #endregion

        #region   备用接口
        /// <summary>
        /// 票小秘2.0
        /// </summary>
        public static bool fpxxAll(string qysh, string account, string pwd, string dzswjTgc, DateTime kprqq, DateTime kprqz, out string error, out global::InterfaceModel.FPXX ChinaTax_FPXX, string fplb = "")
        {
            // Fetches invoice data for qysh between kprqq and kprqz directly from
            // ChinaTax.ChinaTaxClass.fpxxAll, using the given account, pwd and dzswjTgc. It
            // bypasses both backends, QyxxInfo and lockState. On a false return the empty FPXX
            // created at the start is returned with ChinaTaxClass's error.
            error = "";
            ChinaTax_FPXX = new global::InterfaceModel.FPXX();
            try
            {
                List<global::InterfaceModel.ChinaTax.fpxxcx> olddata = new List<global::InterfaceModel.ChinaTax.fpxxcx>();
                if (ChinaTax.ChinaTaxClass.fpxxAll(qysh, account, pwd, dzswjTgc, kprqq, kprqz, out error, out olddata, "01", fplb, "FPC"))
                {
                    // The fpxxcx list is serialised to JSON, turned by ModelFunc.changeToFPXX into
                    // FPXX JSON tagged "ChinaTax", and deserialised. Any serialisation or
                    // conversion exception is caught below and only its message returned.
                    ChinaTax_FPXX = Newtonsoft.Json.JsonConvert.DeserializeObject<global::InterfaceModel.FPXX>(global::InterfaceModel.ModelFunc.changeToFPXX(Newtonsoft.Json.JsonConvert.SerializeObject(olddata), "ChinaTax", "1"));
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Same as fpxxAll, but uses the ChinaTaxClass.fpxxAll overload whose output is one fplbxx
        /// object. The call passes nothing after fplb and tags the conversion "ChinaTaxless".
        /// </summary>
        public static bool fpxxAllless(string qysh, string account, string pwd, string dzswjTgc, DateTime kprqq, DateTime kprqz, out string error, out global::InterfaceModel.FPXX ChinaTax_FPXX, string fplb = "")
        {
            error = "";
            ChinaTax_FPXX = new global::InterfaceModel.FPXX();
            try
            {
                global::InterfaceModel.fplbxx olddata = new global::InterfaceModel.fplbxx();
                if (ChinaTax.ChinaTaxClass.fpxxAll(qysh, account, pwd, dzswjTgc, kprqq, kprqz, out error, out olddata, "01", fplb))
                {
                    ChinaTax_FPXX = Newtonsoft.Json.JsonConvert.DeserializeObject<global::InterfaceModel.FPXX>(global::InterfaceModel.ModelFunc.changeToFPXX(Newtonsoft.Json.JsonConvert.SerializeObject(olddata), "ChinaTaxless", "1"));
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 批量勾选发票确认
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="ms"></param>
        /// <param name="error"></param>
        public static bool PLDKGX(string qysh, List<InterfaceModel.FPGXReqModel> ms, out string error)
        {
            // Batch check confirmation using the whole-call lock pattern of DkGX. error is first
            // assigned by getUsers, so when info_bool is false and the retry is skipped or throws,
            // that text is what the caller receives.
            lock (lockState)
            {
                bool result = false;
                string error2 = "";
                bool info_bool = true;
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
                JxPublicInterfaceClass interface_ = new Jx_HB_Interface.JxHBClass();

                if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                {
                    interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                    info_bool = false; //二次确认时不把错误信息返回给界面
                }
                try
                {
                    result = interface_.PLDKGX(ms, out error2);
                    if (info_bool)
                        error = error2;
                }
                catch { }
                if (!result)
                {//如果查询失败，且不是权限问题，就到另外的程序试一下
                    if (!error.Contains("无权"))
                    {

                        if (InterfaceModel.QyxxInfo.dlfs == "BeiJing")
                        {
                            interface_ = new Jx_HB_Interface.JxHBClass();
                        }
                        else
                        {
                            interface_ = new Jx_DRATEVIK_Interface.Jx51YSClass();
                        }
                        try
                        {
                            result = interface_.PLDKGX(ms, out error2);
                            if (!info_bool)
                                error = error2;
                        }
                        catch { }
                    }

                }
                if (result)
                {
                    InterfaceModel.Accounts.setUsers();//设置综合账户信息  
                }
                return result;
            }
        }
        /// <summary>
        /// Calls only JxHBClass.swszzh_cx, with no second backend. The static call runs unlocked on
        /// the qyxxInfos copy. On success, setUsers(qyxxInfos) saves whatever the call left in that
        /// copy under the lock. An exception leaves result false and error as last assigned.
        /// </summary>
        public static bool swszzh_cx(string qysh, string jxxbs, DateTime rq_q, DateTime rq_z, string jxmx, out global::InterfaceModel.FPXX ZF_fpxxs, out string error)
        {
            ZF_fpxxs = new global::InterfaceModel.FPXX();
            bool result = false;
            InterfaceModel.QyxxInfos qyxxInfos = new InterfaceModel.QyxxInfos();
            lock (lockState)
            {
                if (!InterfaceModel.Accounts.getUsers(qysh, ref qyxxInfos, out error)) { return false; }
                // This second lookup also fills the shared QyxxInfo. A failure of either lookup
                // returns false with that lookup's error and an empty FPXX.
                if (!InterfaceModel.Accounts.getUsers(qysh, out error)) { return false; }
            }
            {
                try
                {
                    result = Jx_HB_Interface.JxHBClass.swszzh_cx(ref qyxxInfos, jxxbs, rq_q, rq_z, jxmx, out ZF_fpxxs, out error);
                }
                catch { }
                if (result)
                {
                    lock (lockState)
                    {
                        InterfaceModel.Accounts.setUsers(qyxxInfos);//设置综合账户信息  
                    }
                }
                return result;
            }
        }
        #endregion
    }
}
