namespace NuoNuo_Http_Interface.NuoNuo_Http
{
    class Nuo_Login
    {
        /// <summary>
        ///     登录
        /// </summary>
        /// <param name="nsrsbh">开票方税号</param>
        /// <param name="account">登录账号</param>
        /// <param name="pwd">登录密码</param>
        /// <param name="error">返回失败信息</param>
        /// <returns></returns>
        public static bool Login(string nsrsbh, string account, string pwd, out string error)
        {
            nuonuo.nuonuoUser user = new nuonuo.nuonuoUser();

            error = "";

            return nuonuo.Business.Login.login(nsrsbh, account, pwd, ref user, ref error);
        }
    }
}
