namespace FaPiaoService.PellaTix.ExternalInterface.HuBei
{
    /// <summary>
    /// 发票代开登录结果：code为"0"时成功，token为登录令牌
    /// </summary>
    public class FpdkLoginResp
    {
        public string code;
        public string msg;
        public string token;
    }
}
