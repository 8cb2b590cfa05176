/*
 * Account login to the e-tax bureau (no device): the taxpayer number, account and password are
 * posted to the bureau's login address and the reply carries the DZSWJ_TGC login ticket, which
 * the queries of this part send with each request. With save, the login is kept for the company.
 */
using System;
using ChinaTax.Common;
using InterfaceModel;
using Newtonsoft.Json;

namespace ChinaTax.Business
{
    class Login
    {
        public static bool NoDeviceLogin(string qysh, string account, string pwd, out ChinaTaxUser user, out string error, bool save)
        {
            user = null;
            string tgc;
            if (!DoLogin(qysh, account, pwd, out tgc, out error)) return false;
            user = new ChinaTaxUser { qysh = qysh, account = account, pwd = pwd, DZSWJ_TGC = tgc };
            if (save) PublicVar.setUsers(user);
            return true;
        }

        public static bool NoDeviceLogin(string qysh, string account, string pwd, out qytoken qyxx, out string error, bool save)
        {
            ChinaTaxUser user;
            qyxx = null;
            if (!NoDeviceLogin(qysh, account, pwd, out user, out error, save)) return false;
            qyxx = new qytoken { qysh = qysh, idcard = account, pwd = pwd, DZSWJ_TGC = user.DZSWJ_TGC };
            return true;
        }

        static bool DoLogin(string qysh, string account, string pwd, out string tgc, out string error)
        {
            tgc = "";
            error = "";
            string back = HttpTlsHelper.HttpPost_Tgc(EtaxPost.Host + "login", JsonConvert.SerializeObject(new { nsrsbh = qysh, account = account, password = pwd }), "");
            if (string.IsNullOrEmpty(back))
            {
                error = "网络繁忙，请稍后再试";
                return false;
            }
            try
            {
                return tokenadmin.readlogin(back, out tgc, out error);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString() + ",\r\nback:" + back);
                error = "登录失败";
            }
            return false;
        }
    }
}
