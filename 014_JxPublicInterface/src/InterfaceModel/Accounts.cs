/*
 * Keeps an in-memory cache of per-taxpayer login records keyed by Qysh, and moves data between
 * that cache and the static QyxxInfo fields that hold the current login. A caller fills QyxxInfo
 * and calls setUsers(), which updates the matching record or appends a copy. getUsers makes a
 * cached record current by copying it back into QyxxInfo, while getUsersRead only hands the cached
 * object out. Lookups are linear scans using ordinal, case-sensitive string equality, and the
 * first record with a matching Qysh wins.
 */
using System.Collections.Generic;
using JxPublicInterface.Tool;
namespace JxPublicInterface.InterfaceModel
{
    /// <summary>
    /// 公共登录类
    /// </summary>
    public static class Accounts
    {
        /// <summary>
        /// 全局变量
        /// </summary>
        public static List<QyxxInfos> QyxxInfos = new List<QyxxInfos>();
        /// <summary>
        /// 获取登录信息-不影响当前登录-只读用途
        /// </summary>
        public static QyxxInfos getUsersRead(string qysh, out string error)
        {
            error = "";
            for (int i = 0; i < QyxxInfos.Count; i++)
            {
                if (QyxxInfos[i].Qysh == qysh)
                {
                    // Returns the cached object itself, not a copy, because QyxxInfos is a class:
                    // setting its fields changes the cache for later lookups, while QyxxInfo is
                    // not touched and the current login stays as it was.
                    return QyxxInfos[i];
                }
            }
            // On a miss, callers get null plus the log-in-first message, so they must check for
            // null before using the result.
            error = "请先登录";
            return null;
        }
        /// <summary>
        /// 获取登录信息 
        /// </summary>
        /// <param name="qysh">纳税人识别号</param>
        /// <param name="error">返回信息</param>
        /// <returns></returns>
        public static bool getUsers(string qysh, out string error)
        {
            error = "";
            for (int i = 0; i < QyxxInfos.Count; i++)
            {
                if (QyxxInfos[i].Qysh == qysh)
                {
                    // Copies every field of the match into the static QyxxInfo, replacing the
                    // current login. The lower-case token fields are copied raw, so the lazy INI
                    // reads of AccessToken, Expirationtime and UrlToken are not triggered here.
                    // Six copy blocks in this class list the same fifteen fields, so a field added
                    // to QyxxInfos must be added to each of them.
                    QyxxInfo.Qysh = QyxxInfos[i].Qysh;
                    QyxxInfo.Qymc = QyxxInfos[i].Qymc;
                    QyxxInfo.Pwd = QyxxInfos[i].Pwd;
                    QyxxInfo.Account = QyxxInfos[i].Account;
                    QyxxInfo.GxFpStart = QyxxInfos[i].GxFpStart;
                    QyxxInfo.GxFpEnd = QyxxInfos[i].GxFpEnd;
                    QyxxInfo.dqjzrq = QyxxInfos[i].dqjzrq;
                    QyxxInfo.Ssq = QyxxInfos[i].Ssq;
                    QyxxInfo.dlfs = QyxxInfos[i].dlfs;
                    QyxxInfo.Dqbm = QyxxInfos[i].Dqbm;
                    QyxxInfo.Token = QyxxInfos[i].Token;
                    QyxxInfo.accessToken = QyxxInfos[i].accessToken;
                    QyxxInfo.expirationtime = QyxxInfos[i].expirationtime;
                    QyxxInfo.urlToken = QyxxInfos[i].urlToken;
                    QyxxInfo.DZSWJ_TGC = QyxxInfos[i].DZSWJ_TGC;
                    return true;
                }
            }
            // On a miss QyxxInfo is left unchanged, so whatever login was current stays current.
            error = "请先登录";
            return false;
        }
        /// <summary>
        /// 获取登录信息重载 返回登录信息Model
        /// </summary>
        /// <param name="qysh">纳税人识别号</param>
        /// <param name="error">返回信息</param>
        /// <returns></returns>
        public static bool getUsers(string qysh, ref QyxxInfos Qyxx, out string error)
        {
            error = "";
            for (int i = 0; i < QyxxInfos.Count; i++)
            {
                if (QyxxInfos[i].Qysh == qysh)
                {
                    QyxxInfo.Qysh = QyxxInfos[i].Qysh;
                    QyxxInfo.Qymc = QyxxInfos[i].Qymc;
                    QyxxInfo.Pwd = QyxxInfos[i].Pwd;
                    QyxxInfo.Account = QyxxInfos[i].Account;
                    QyxxInfo.GxFpStart = QyxxInfos[i].GxFpStart;
                    QyxxInfo.GxFpEnd = QyxxInfos[i].GxFpEnd;
                    QyxxInfo.dqjzrq = QyxxInfos[i].dqjzrq;
                    QyxxInfo.Ssq = QyxxInfos[i].Ssq;
                    QyxxInfo.dlfs = QyxxInfos[i].dlfs;
                    QyxxInfo.Dqbm = QyxxInfos[i].Dqbm;
                    QyxxInfo.Token = QyxxInfos[i].Token;
                    QyxxInfo.accessToken = QyxxInfos[i].accessToken;
                    QyxxInfo.expirationtime = QyxxInfos[i].expirationtime;
                    QyxxInfo.urlToken = QyxxInfos[i].urlToken;
                    QyxxInfo.DZSWJ_TGC = QyxxInfos[i].DZSWJ_TGC;
                    // Besides the copy into QyxxInfo, Qyxx receives a reference to the cached
                    // instance, so edits through it change the cache.
                    Qyxx = QyxxInfos[i];
                    return true;
                }
            }
            // On a miss Qyxx keeps whatever value the caller passed in.
            error = "请先登录";
            return false;
        }

        /// <summary>
        /// 缓存登录信息
        /// </summary>
        /// <returns></returns>
        public static bool setUsers()
        {
            // Upsert keyed on QyxxInfo.Qysh. An existing record is overwritten field by field in
            // place, so references handed out earlier by getUsersRead or getUsers see the new
            // values. Otherwise a new record is appended. Both paths return true.
            for (int i = 0; i < QyxxInfos.Count; i++)
            {
                if (QyxxInfos[i].Qysh == QyxxInfo.Qysh)
                {
                    QyxxInfos[i].Qysh = QyxxInfo.Qysh;
                    QyxxInfos[i].Qymc = QyxxInfo.Qymc;
                    QyxxInfos[i].Pwd = QyxxInfo.Pwd;
                    QyxxInfos[i].Account = QyxxInfo.Account;
                    QyxxInfos[i].GxFpStart = QyxxInfo.GxFpStart;
                    QyxxInfos[i].GxFpEnd = QyxxInfo.GxFpEnd;
                    QyxxInfos[i].dqjzrq = QyxxInfo.dqjzrq;
                    QyxxInfos[i].Ssq = QyxxInfo.Ssq;
                    QyxxInfos[i].dlfs = QyxxInfo.dlfs;
                    QyxxInfos[i].Dqbm = QyxxInfo.Dqbm;
                    QyxxInfos[i].Token = QyxxInfo.Token;
                    QyxxInfos[i].accessToken = QyxxInfo.accessToken;
                    QyxxInfos[i].expirationtime = QyxxInfo.expirationtime;
                    QyxxInfos[i].urlToken = QyxxInfo.urlToken;
                    QyxxInfos[i].DZSWJ_TGC = QyxxInfo.DZSWJ_TGC;
                    return true;
                }
            }
            QyxxInfos tmpXx = new QyxxInfos();
            tmpXx.Qysh = QyxxInfo.Qysh;
            tmpXx.Qymc = QyxxInfo.Qymc;
            tmpXx.Pwd = QyxxInfo.Pwd;
            tmpXx.Account = QyxxInfo.Account;
            tmpXx.GxFpStart = QyxxInfo.GxFpStart;
            tmpXx.GxFpEnd = QyxxInfo.GxFpEnd;
            tmpXx.dqjzrq = QyxxInfo.dqjzrq;
            tmpXx.Ssq = QyxxInfo.Ssq;
            tmpXx.dlfs = QyxxInfo.dlfs;
            tmpXx.Dqbm = QyxxInfo.Dqbm;
            tmpXx.Token = QyxxInfo.Token;
            tmpXx.accessToken = QyxxInfo.accessToken;
            tmpXx.expirationtime = QyxxInfo.expirationtime;
            tmpXx.urlToken = QyxxInfo.urlToken;
            tmpXx.DZSWJ_TGC = QyxxInfo.DZSWJ_TGC;
            QyxxInfos.Add(tmpXx);
            return true;
        }
        /// <summary>
        /// 缓存登录信息重载 传入登录model
        /// </summary>
        /// <param name="Qyxx">登录信息</param>
        /// <returns></returns>
        public static bool setUsers(QyxxInfos Qyxx)
        {
            // Same upsert, keyed on Qyxx.Qysh. A null Qyxx throws NullReferenceException, either
            // in this comparison or, when the list is empty, while copying Qysh below.
            for (int i = 0; i < QyxxInfos.Count; i++)
            {
                if (QyxxInfos[i].Qysh == Qyxx.Qysh)
                {
                    QyxxInfos[i].Qysh = Qyxx.Qysh;
                    QyxxInfos[i].Qymc = Qyxx.Qymc;
                    QyxxInfos[i].Pwd = Qyxx.Pwd;
                    QyxxInfos[i].Account = Qyxx.Account;
                    QyxxInfos[i].GxFpStart = Qyxx.GxFpStart;
                    QyxxInfos[i].GxFpEnd = Qyxx.GxFpEnd;
                    QyxxInfos[i].dqjzrq = Qyxx.dqjzrq;
                    QyxxInfos[i].Ssq = Qyxx.Ssq;
                    QyxxInfos[i].dlfs = Qyxx.dlfs;
                    QyxxInfos[i].Dqbm = Qyxx.Dqbm;
                    QyxxInfos[i].Token = Qyxx.Token;
                    QyxxInfos[i].accessToken = Qyxx.accessToken;
                    QyxxInfos[i].expirationtime = Qyxx.expirationtime;
                    QyxxInfos[i].urlToken = Qyxx.urlToken;
                    QyxxInfos[i].DZSWJ_TGC = Qyxx.DZSWJ_TGC;
                    return true;
                }
            }
            // The caller's object is copied rather than stored, so later edits to Qyxx do not
            // reach the cache unless setUsers is called again.
            QyxxInfos tmpXx = new QyxxInfos();
            tmpXx.Qysh = Qyxx.Qysh;
            tmpXx.Qymc = Qyxx.Qymc;
            tmpXx.Pwd = Qyxx.Pwd;
            tmpXx.Account = Qyxx.Account;
            tmpXx.GxFpStart = Qyxx.GxFpStart;
            tmpXx.GxFpEnd = Qyxx.GxFpEnd;
            tmpXx.dqjzrq = Qyxx.dqjzrq;
            tmpXx.Ssq = Qyxx.Ssq;
            tmpXx.dlfs = Qyxx.dlfs;
            tmpXx.Dqbm = Qyxx.Dqbm;
            tmpXx.Token = Qyxx.Token;
            tmpXx.accessToken = Qyxx.accessToken;
            tmpXx.expirationtime = Qyxx.expirationtime;
            tmpXx.urlToken = Qyxx.urlToken;
            tmpXx.DZSWJ_TGC = Qyxx.DZSWJ_TGC;
            QyxxInfos.Add(tmpXx);
            return true;
        }

        /// <summary>
        /// 初始化登录变量
        /// </summary>
        /// <returns></returns>
        public static bool QyxxInfoClear()
        {
            // Only string fields are reset. GxFpStart, GxFpEnd and dqjzrq keep the previous
            // login's dates, and dlfs and Dqbm become empty instead of their "HuBei" and "1300"
            // initial values. Because the raw token fields are emptied, the next read of
            // AccessToken or Expirationtime goes back to the INI file; with Qysh now empty, the
            // keys become plain "Token" and "TimeStamp".
            QyxxInfo.Qysh = "";
            QyxxInfo.Qymc = "";
            QyxxInfo.Pwd = "";
            QyxxInfo.Account = "";
            QyxxInfo.Ssq = "";
            QyxxInfo.dlfs = "";
            QyxxInfo.Dqbm = "";
            QyxxInfo.Token = "";
            QyxxInfo.accessToken = "";
            QyxxInfo.expirationtime = "";
            QyxxInfo.urlToken = "";
            QyxxInfo.DZSWJ_TGC = "";
            return true;
        }
    }
}
