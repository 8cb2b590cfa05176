namespace FaPiaoService.PellaTix.ExternalInterface.HuBei.pelteria_fpdk_x86
{
    /// <summary>
    /// 登录请求类
    /// </summary>
    public class LoginRequest : RequestFather
    {
        /// <summary>
        /// 授权码
        /// </summary>
        public string sqm = "";

        /// <summary>
        /// 设备证书口令
        /// </summary>
        public string password = "";

        /// <summary>
        /// 检查请求参数有效性
        /// </summary>
        /// <param name="errMsg">返回错误描述</param>
        /// <returns>请求是否正常</returns>
        public override bool Check(out string errMsg)
        {
            bool res = base.Check(out errMsg);
            if (!res)
            {
                return res;
            }
            if (string.IsNullOrWhiteSpace(sqm))
            {
                errMsg = "授权码不能为空！";
                res = false;
            }
            else if (string.IsNullOrWhiteSpace(password))
            {
                errMsg = "设备证书口令不能为空！";
                res = false;
            }
            return res;
        }
    }

    /// <summary>
    /// 登录响应类
    /// </summary>
    public class LoginResponse
    {
        /// <summary>
        /// 用户身份令牌
        /// </summary>
        public string token;
        /// <summary>
        /// 设备证书证书编号
        /// </summary>
        public string cert;
        /// <summary>
        /// 企业名称
        /// </summary>
        public string qymc;
    }
}
