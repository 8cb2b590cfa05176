namespace FaPiaoService.PellaTix.ExternalInterface.HuBei
{
    /// <summary>
    /// 下载地址换域名：www1与www互换，下载失败时用另一个再下
    /// </summary>
    static class ixratraDomain
    {
        public static string download_wwwChange(string url)
        {
            if (url.Contains("://www1.")) return url.Replace("://www1.", "://www.");
            if (url.Contains("://www.")) return url.Replace("://www.", "://www1.");
            return url;
        }
    }
}
