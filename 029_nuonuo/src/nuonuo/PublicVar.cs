/*
 * Keeps the enterprises' platform sessions: getUsers finds or makes the session for a tax number,
 * login_again logs in anew when a reply says the session is gone.
 */
using System.Collections.Generic;

namespace nuonuo
{
    class PublicVar
    {
        public static List<nuonuoUser> Users = new List<nuonuoUser>();

        public static nuonuoUser getUsers(string qysh, ref string error, string account = "", string pwd = "", string SCSESSIONID = "")
        {
            foreach (nuonuoUser i in Users)
            {
                if (i.qysh == qysh)
                {
                    if (!string.IsNullOrEmpty(account)) i.account = account;
                    if (!string.IsNullOrEmpty(pwd)) i.pwd = pwd;
                    if (!string.IsNullOrEmpty(SCSESSIONID)) i.SCSESSIONID = SCSESSIONID;
                    return i;
                }
            }
            if (!string.IsNullOrEmpty(qysh) && !string.IsNullOrEmpty(SCSESSIONID))
            {
                nuonuoUser i = new nuonuoUser { qysh = qysh, account = account, pwd = pwd, SCSESSIONID = SCSESSIONID };
                setUsers(i);
                return i;
            }
            else if (!string.IsNullOrEmpty(qysh) && !string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(pwd))
            {
                nuonuoUser i = null;
                if (!Business.Login.login(qysh, account, pwd, ref i, ref error)) return null;
                return i;
            }
            error = "未查询到账号密码，登录失败";
            return null;
        }

        public static bool setUsers(nuonuoUser user)
        {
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

        public static bool login_again(int i, string resp, string qysh, ref string SCSESSIONID, ref nuonuoUser user, ref string error)
        {
            if (i < 3 && resp != null && resp.Contains("登录"))
            {
                if (user == null || string.IsNullOrEmpty(user.account) || string.IsNullOrEmpty(user.pwd)) return false;
                if (!Business.Login.login(qysh, user.account, user.pwd, ref user, ref error)) return false;
                SCSESSIONID = user.SCSESSIONID;
                return true;
            }
            return false;
        }
    }
}
