/*
 * Holds process-wide settings and an in-memory cache of each taxpayer's login details, keyed by
 * tax number, plus the logic that logs in again when a reply shows the session has ended. Paths
 * and values from the JxConfig.ini file are read once when the class is first used. getUsers
 * serves cached entries, falls back to the stored token record, and logs in only when no
 * credential is known; setUsers is how entries enter the cache. The request loop in FPInfo repeats
 * its request whenever a login_again overload returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ChinaTax
{
    class PublicVar
    {
        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory;

        public static string LogPath = AppPath + @"Log\";

        /// <summary>
        /// Settings file under JxFile in the application folder; setUsers also reads a per-taxpayer
        /// section from it.
        /// </summary>
        public static Common.IniFile iniFile = new Common.IniFile(AppPath + @"JxFile\JxConfig.ini");

        public static string SvrVersion = iniFile.ReadString("JxHBToken", "SvrVersion", "");
        public static string HbServiceUrl = iniFile.ReadString("JxHBToken", "HbServiceUrl", "");

        /// <summary>
        /// Cache of taxpayers, one entry per tax number as kept by setUsers; entries are shared
        /// objects, so changes made by getUsers are seen by every holder.
        /// </summary>
        public static List<InterfaceModel.ChinaTaxUser> Users = new List<InterfaceModel.ChinaTaxUser>();

        /**
        * 函数名称  :  getUsers
        * 功能描述  :  获取企业tgc信息
        * 参数说明  :  @qysh-企业税号
        * 参数说明  :  @account-身份证号
        * 参数说明  :  @pwd-电子税务局登录密码
        * 返回值    :  @
        * 异常描述  :  @
        * 创建时间  :  2022/10/31
        */
        public static InterfaceModel.ChinaTaxUser getUsers(string qysh, out string error, string account = "", string pwd = "", string dzswjTgc= "")
        {
            error = "";
            // A cache hit updates the stored entry in place with any non-empty account, password
            // or credential passed in, so later lookups see them too.
            foreach (InterfaceModel.ChinaTaxUser user in Users)
            {
                InterfaceModel.ChinaTaxUser i = user;
                if (i.qysh == qysh)
                {
                    if (!string.IsNullOrEmpty(account)) i.account = account;
                    if (!string.IsNullOrEmpty(pwd)) i.pwd = pwd;
                    if (!string.IsNullOrEmpty(dzswjTgc)) i.DZSWJ_TGC = dzswjTgc;
                    return i;
                }
            }

            // On a miss, the stored token record fills in whatever was not passed; explicit
            // arguments win, and the record's idcard serves as the account.
            InterfaceModel.qytoken qyxx = InterfaceModel.tokenadmin.getqyxx(qysh);
            if (qyxx != null)
            {
                if (string.IsNullOrEmpty(account)) account = qyxx.idcard;
                if (string.IsNullOrEmpty(pwd)) pwd = qyxx.pwd;
                if (string.IsNullOrEmpty(dzswjTgc)) dzswjTgc = qyxx.DZSWJ_TGC;
            }
            // A known credential is enough to cache an entry without logging in; the credential is
            // not checked here, so a stale one is only caught when a request fails.
            if (!string.IsNullOrEmpty(qysh) && !string.IsNullOrEmpty(dzswjTgc))
            {
                InterfaceModel.ChinaTaxUser i = new InterfaceModel.ChinaTaxUser();
                i.qysh = qysh;
                i.account = account;
                i.pwd = pwd;
                i.DZSWJ_TGC = dzswjTgc;
                setUsers(i);
                return i;
            }
            else if (!string.IsNullOrEmpty(qysh) && !string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(pwd))
            {
                
                InterfaceModel.ChinaTaxUser i = new InterfaceModel.ChinaTaxUser();
                // With no credential but an account and password, a fresh login supplies the user;
                // on failure null is returned with the login's error.
                if (!Business.Login.NoDeviceLogin(qysh, account, pwd, out i, out error, true))
                {
                    return null;
                }
                return i;
            }
            else
            {
                // Neither a credential nor an account and password is known, so nothing can be
                // returned.
                error = "未查询到账号密码，登录失败";
                return null;
            }
        }

        /**
        * 函数名称  :  getUsers_qytoken
        * 功能描述  :  获取企业tgc信息
        * 参数说明  :  @qysh-企业税号
        * 参数说明  :  @account-身份证号
        * 参数说明  :  @pwd-电子税务局登录密码
        * 返回值    :  @
        * 异常描述  :  @
        * 创建时间  :  2022/10/31
        */
        public static InterfaceModel.qytoken getUsers_qytoken(string qysh, out string error, string account = "", string pwd = "", string dzswjTgc = "")
        {
            error = "";

            // The stored record is returned as is whenever it exists; the account and password
            // arguments are used only to log in when it does not.
            InterfaceModel.qytoken qyxx = InterfaceModel.tokenadmin.getqyxx(qysh);
            if (qyxx != null)
            {
                return qyxx;
            }
            else if (!string.IsNullOrEmpty(qysh) && !string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(pwd))
            {

                if (!Business.Login.NoDeviceLogin(qysh, account, pwd, out qyxx, out error, true))
                {
                    return null;
                }
                return qyxx;
            }
            else
            {
                error = "未查询到账号密码，登录失败";
                return null;
            }
        }

        /**
        * 函数名称  :  setUsers
        * 功能描述  :  设置企业请求头参数
        * 参数说明  :  @
        * 参数说明  :  @
        * 返回值    :  @
        * 异常描述  :  @
        * 创建时间  :  2023/2/16
        */
        public static bool setUsers(InterfaceModel.ChinaTaxUser user)
        {
            // The SQSJ value from the taxpayer's own section of the settings file is attached on
            // every store.
            user.Sqsj = iniFile.ReadString(user.qysh, "SQSJ", "");
            // An existing entry with the same tax number is replaced rather than duplicated; the
            // method always returns true.
            for (int i = 0; i < Users.Count; i++)
            {
                if (Users[i].qysh == user.qysh)
                {
                    Users[i] = user;
                    return true;
                }
            }
            Users.Add(user);
            return true;
        }

        /**
        * 函数名称  :  login_again
        * 功能描述  :  判断返回值是否需要重新登录
        * 参数说明  :  @i-返回值循环判断
        * 参数说明  :  @sUrlQuery- 请求返回值
        * 参数说明  :  @user-企业电子税务局信息
        * 返回值    :  @
        * 异常描述  :  @
        * 创建时间  :  2023/3/28
        */
        public static bool login_again(int i, string sUrlQuery, string qysh, ref string dzswjTgc, ref InterfaceModel.qytoken qytoken, ref string error)
        {
            // Re-login is tried only for attempts 1 and 2, and only when the reply is the tax
            // bureau's HTML page or reports a login timeout; && binds tighter than ||, so the page
            // check needs both strings, while either timeout marker alone is enough.
            if (i < 3 && (sUrlQuery.Contains("电子税务局") && sUrlQuery.Contains("html>") || sUrlQuery.Contains("登录超时") || sUrlQuery.Contains("ajaxSessionTimeOut")))
            {
                // Without a stored id card and password there is no way to log in again, and this
                // error text is what fpxxAll looks for to stop at once.
                if (qytoken != null && !string.IsNullOrEmpty(qytoken.idcard) && !string.IsNullOrEmpty(qytoken.pwd))
                {
                    // The login replaces the caller's record through the ref argument, so the
                    // caller sees the new record as well as the credential returned in dzswjTgc.
                    if (Business.Login.NoDeviceLogin(qysh, qytoken.idcard, qytoken.pwd, out qytoken, out error, true))
                    {
                        if (qytoken == null)
                        {
                            return false;
                        }
                        dzswjTgc = qytoken.DZSWJ_TGC;
                    }
                    else
                        return false;
                }
                else
                {
                    error = "TGC无效，登录失败";
                    return false;
                }
                return true;
            }
            // Any other reply, or a third attempt, returns false and leaves error unchanged, so
            // the caller reports the server's own message.
            return false;
        }

        /**
        * 函数名称  :  login_again
        * 功能描述  :  判断返回值是否需要重新登录
        * 参数说明  :  @i-返回值循环判断
        * 参数说明  :  @sUrlQuery- 请求返回值
        * 参数说明  :  @user-企业电子税务局信息
        * 返回值    :  @
        * 异常描述  :  @
        * 创建时间  :  2023/3/28
        */
        public static bool login_again(int i, string sUrlQuery, string qysh, ref string dzswjTgc, ref InterfaceModel.ChinaTaxUser user, ref string error)
        {
            // Same test as the overload above, but for the cached user rather than the token
            // record; FPInfo.fplbxx uses this one.
            if (i < 3 && (sUrlQuery.Contains("电子税务局") && sUrlQuery.Contains("html>") || sUrlQuery.Contains("登录超时") || sUrlQuery.Contains("ajaxSessionTimeOut")))
            {
                if (user != null && !string.IsNullOrEmpty(user.account) && !string.IsNullOrEmpty(user.pwd))
                {
                    // On success the caller's user and dzswjTgc are both replaced, so the retry in
                    // the calling loop uses the new credential.
                    if (Business.Login.NoDeviceLogin(qysh, user.account, user.pwd, out user, out error, true))
                    {
                        if (user == null)
                        {
                            return false;
                        }
                        else
                        {
                            dzswjTgc = user.DZSWJ_TGC;
                            return true;
                        }
                    }
                    else
                        return false;
                }
                else
                {
                    // This is the message fpxxAll matches on to abandon the remaining date spans.
                    error = "TGC无效，登录失败";
                    return false;
                }
            }
            return false;
        }
    }
}
