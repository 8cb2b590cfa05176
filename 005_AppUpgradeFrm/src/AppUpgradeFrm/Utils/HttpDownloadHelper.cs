using System;
using System.Net;

namespace AppUpgradeFrm.Utils
{
    public class HttpDownloadHelper
    {
        /// <summary>
        /// 下载到 path，成功返回 0
        /// </summary>
        public int DownloadFile(string url, string path)
        {
            try
            {
                using (WebClient client = new WebClient())
                    client.DownloadFile(url, path);
                return 0;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("DownloadFile " + url + "：" + ex.Message);
                return -1;
            }
        }
    }
}
