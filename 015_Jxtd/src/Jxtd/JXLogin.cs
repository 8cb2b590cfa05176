/*
 * Login of this program to the platform: with the certificate (device) through the fpdk library,
 * or with the account, both as the HB login of Jx_HB_Interface does it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using Jx_HB_Interface.Jx_HB;
using Jx_HB_Interface.Jx_HB.JxHBHttpFile;

namespace Jxtd
{
    class JXLogin
    {
        public static bool device_login(string qysh, string dqbm, string zskl, ref string errormsg, ref string Token)
        {
            IntPtr p = PelteriaFpdkX86.get_login(qysh, dqbm, zskl);
            string data = HttpUtility.UrlDecode(Marshal.PtrToStringAnsi(p), Encoding.UTF8);
            string token, qymc;
            if (!HB_Login.LoginResult(data, out token, out qymc, out errormsg)) return false;
            Token = token;
            InterfaceModel.tokenadmin.add(qysh, ref errormsg, Token);
            errormsg = "登录成功";
            return true;
        }
    }

    class LoginNoDevice
    {
        public static bool DoLogin(string sh, string sfzh, string pwd, ref string token, ref string errormsg, string dqbm, string dzswjTgc)
        {
            string dlfs = "", qymc;
            return HB_Login.NoDeviceLogin(sh, sfzh, pwd, ref dzswjTgc, ref token, ref dlfs, out qymc, out errormsg);
        }
    }
}
