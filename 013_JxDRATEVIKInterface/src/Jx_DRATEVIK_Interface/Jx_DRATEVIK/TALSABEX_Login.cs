/*
 * Sign-in of this part: the access token of the taxpayer (kept in JxConfig.ini by
 * TALSABEX_Login_Req.GetAccessToken) and the device / account login through the local service.
 */
using System;
using System.Text;
using Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51HttpFile;
using JxPublicInterface.InterfaceModel;
using Newtonsoft.Json.Linq;

namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK
{
    class TALSABEX_Login
    {
        /// <summary>
        /// 设置当前企业并取得访问令牌
        /// </summary>
        public static bool IsRegionProgram(string nsrsbh, out string error)
        {
            error = "";
            if (QyxxInfo.Qysh != nsrsbh)
            {
                QyxxInfo.Qysh = nsrsbh;
                QyxxInfo.AccessToken = "";
                QyxxInfo.Expirationtime = "";
            }
            if (!string.IsNullOrEmpty(QyxxInfo.AccessToken) && !Expired(QyxxInfo.Expirationtime)) return true;
            string token, time;
            if (!TALSABEX_Login_Req.GetAccessToken(nsrsbh, out token, out time, out error)) return false;
            QyxxInfo.AccessToken = token;
            QyxxInfo.Expirationtime = time;
            return true;
        }

        public static bool IsRegionProgram(ref QyxxInfos Qyxx, string nsrsbh, out string error)
        {
            error = "";
            Qyxx.Qysh = nsrsbh;
            if (!string.IsNullOrEmpty(Qyxx.AccessToken) && !Expired(Qyxx.Expirationtime)) return true;
            string token, time;
            if (!TALSABEX_Login_Req.GetAccessToken(nsrsbh, out token, out time, out error)) return false;
            Qyxx.AccessToken = token;
            Qyxx.Expirationtime = time;
            return true;
        }

        public static bool DeviceLogin(string Pwd, out string qymc, out string error)
        {
            StringBuilder msg;
            bool b = TALSABEX_Login_Req.DeviceLogin(Pwd, out msg);
            return LoginResult(b, msg, "", Pwd, out qymc, out error);
        }

        public static bool NoDeviceLogin(string account, string Pwd, out string qymc, out string error)
        {
            StringBuilder msg;
            bool b = TALSABEX_Login_Req.NoDeviceLogin(account, Pwd, out msg);
            return LoginResult(b, msg, account, Pwd, out qymc, out error);
        }

        static bool LoginResult(bool b, StringBuilder msg, string account, string Pwd, out string qymc, out string error)
        {
            qymc = "";
            error = "";
            if (!b)
            {
                error = msg.ToString();
                return false;
            }
            QyxxInfo.Account = account;
            QyxxInfo.Pwd = Pwd;
            try
            {
                JObject obj = JObject.Parse(msg.ToString());
                qymc = (obj["qymc"] ?? obj["nsrmc"] ?? "").ToString();
                QyxxInfo.Qymc = qymc;
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// 令牌失效时间（毫秒时间戳或日期）是否已过
        /// </summary>
        static bool Expired(string expirationtime)
        {
            long ms;
            DateTime dt;
            if (long.TryParse(expirationtime, out ms)) return Common.DateTimeHelper.currentTimeMillis() >= ms;
            if (DateTime.TryParse(expirationtime, out dt)) return DateTime.Now >= dt;
            return true;
        }
    }
}
