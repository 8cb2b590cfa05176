/*
 * Login of this part to the platform through the native fpdk library: init (once a process, as
 * the SolteMex program does) with the service version and address from JxConfig.ini, certificate
 * (device) login with get_login, and the account mode that works on the token kept for the
 * company. LogionCommon logs in again the way the last login was made, when a call answers
 * "token expired" (ReturnFlag.LoginTimeOut).
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using Jx_HB_Interface.Jx_HB.JxHBHttpFile;
using JxPublicInterface.InterfaceModel;
using Newtonsoft.Json.Linq;

namespace Jx_HB_Interface.Jx_HB
{
    public class HB_Login
    {
        static int LoginWays = 0;
        static string CertPwd = "";
        static string IDCard = "";
        static string PassWord = "";

        public static bool InitProgram(string nsrsbh, out string error)
        {
            error = "";
            QyxxInfo.Qysh = nsrsbh;
            try
            {
                lock (InterfaceModel.tokenadmin.initlock)
                {
                    if (!InterfaceModel.tokenadmin.fpdk_is_init)
                    {
                        PelteriaFpdkX86.fpdk_init(PublicVar.SvrVersion, PublicVar.HbServiceUrl, "");
                        InterfaceModel.tokenadmin.fpdk_is_init = true;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine("fpdk_init:" + ex.Message);
                error = "综合服务平台组件加载失败";
                return false;
            }
        }

        /// <summary>
        /// 证书（有盘）登录
        /// </summary>
        public static bool DeviceLoginNew(string Pwd, out string qymc, out string error)
        {
            LoginWays = 0;
            CertPwd = Pwd;
            string token;
            bool b = DeviceLogin(QyxxInfo.Qysh, QyxxInfo.Dqbm, Pwd, out token, out qymc, out error);
            if (b)
            {
                QyxxInfo.Token = token;
                QyxxInfo.Qymc = qymc;
                QyxxInfo.Pwd = Pwd;
            }
            return b;
        }

        /// <summary>
        /// 账号（无盘）登录：使用企业已有的令牌
        /// </summary>
        public static bool NoDeviceLogin(string Qysh, string account, string Pwd, ref string dzswjTgc, ref string Token, ref string dlfs, out string qymc, out string error)
        {
            qymc = "";
            error = "";
            LoginWays = 1;
            IDCard = account;
            PassWord = Pwd;
            InterfaceModel.qytoken qy = InterfaceModel.tokenadmin.getqyxx(Qysh);
            if (qy != null)
            {
                if (string.IsNullOrEmpty(dzswjTgc)) dzswjTgc = qy.DZSWJ_TGC;
                if (!string.IsNullOrEmpty(qy.token)) Token = qy.token;
            }
            if (string.IsNullOrEmpty(Token))
            {
                error = "未获取到登录令牌，登录失败";
                return false;
            }
            dlfs = "HuBei";
            return true;
        }

        public static bool LogionCommon(out string error)
        {
            string qymc;
            if (LoginWays == 0)
                return DeviceLoginNew(CertPwd, out qymc, out error);
            string tgc = QyxxInfo.DZSWJ_TGC;
            return NoDeviceLogin(QyxxInfo.Qysh, IDCard, PassWord, ref tgc, ref QyxxInfo.Token, ref QyxxInfo.dlfs, out qymc, out error);
        }

        public static bool LogionCommon(ref QyxxInfos Qyxx, out string error)
        {
            string qymc;
            if (string.IsNullOrEmpty(Qyxx.Account))
            {
                string token;
                if (!DeviceLogin(Qyxx.Qysh, Qyxx.Dqbm, Qyxx.Pwd, out token, out qymc, out error)) return false;
                Qyxx.Token = token;
                Qyxx.Qymc = qymc;
                return true;
            }
            return NoDeviceLogin(Qyxx.Qysh, Qyxx.Account, Qyxx.Pwd, ref Qyxx.DZSWJ_TGC, ref Qyxx.Token, ref Qyxx.dlfs, out qymc, out error);
        }

        static bool DeviceLogin(string qysh, string dqbm, string pwd, out string token, out string qymc, out string error)
        {
            token = "";
            qymc = "";
            IntPtr p = PelteriaFpdkX86.get_login(qysh, dqbm, pwd);
            string data = HttpUtility.UrlDecode(Marshal.PtrToStringAnsi(p), Encoding.UTF8);
            if (!LoginResult(data, out token, out qymc, out error)) return false;
            // the company's token, which the account mode and the token checks read
            return InterfaceModel.tokenadmin.add(qysh, ref error, token);
        }

        /// <summary>
        /// 解析登录返回：数字为错误码，"10"开头为密码错误及剩余次数，否则为含token的JSON
        /// </summary>
        public static bool LoginResult(string data, out string token, out string qymc, out string error)
        {
            token = "";
            qymc = "";
            error = "";
            if (string.IsNullOrEmpty(data))
            {
                error = "登录失败";
                return false;
            }
            if (data.Length > 2 && data.StartsWith("10") && !data.StartsWith("{"))
            {
                error = string.Format("密码错误,还剩{0}次重试机会", data.Substring(2));
                return false;
            }
            switch (data)
            {
                case "-1": error = "密码格式错误"; return false;
                case "-2": error = "无网络连接"; return false;
                case "-5": error = "未插入设备"; return false;
                case "-13": error = "税务证书客户端未安装"; return false;
                case "-14": error = "税务证书已安装但服务未启动或启动异常"; return false;
                case "-30": error = "授权码不等于ukey的税号"; return false;
                case "-31": error = "授权码在授权服务器数据库中不存在或者使用期限到期"; return false;
                case "-32": error = "授权码服务无法访问"; return false;
                case "1": error = "综合服务平台127服务未开启，请检查服务"; return false;
                case "2": error = "获取CA信息失败，请检查设备是否插入"; return false;
                case "3": error = "访问综合服务平台失败，请检查网络或者重试"; return false;
                case "4": error = "未能成功获取综合服务平台正确信息，请重试"; return false;
                case "5": error = "Token获取失败，身份认证失败，身份解析不一致"; return false;
            }
            try
            {
                JObject o = JObject.Parse(data);
                token = (o["token"] ?? "").ToString();
                qymc = (o["qymc"] ?? "").ToString();
            }
            catch (Exception)
            {
                error = data;
                return false;
            }
            if (string.IsNullOrEmpty(token))
            {
                error = "登录失败";
                return false;
            }
            return true;
        }
    }
}
