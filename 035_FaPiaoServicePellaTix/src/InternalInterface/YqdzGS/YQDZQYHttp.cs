/*
 * Sends the migration results and screenshots to the service's own platform through upLoadInfo:
 * a path starting with / goes to the host given, or to [dqbm] urlbase_cookie when none is given.
 */
using System.Collections.Generic;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS
{
    static class YQDZQYHttp
    {
        private static string Host(string host)
        {
            return string.IsNullOrEmpty(host) ? upLoadInfo.urlbase_cookie : host;
        }

        /// <summary>
        /// Posts the form items; outMsg is the reply text, or the error when the post fails.
        /// </summary>
        public static bool UploadZip(string path, List<FormItemModel> items, out string outMsg, string host)
        {
            string url = path.StartsWith("/") ? Host(host).TrimEnd('/') + path : path;
            if (upLoadInfo.PostForm(url, items, out string rData, out string msg, true))
            {
                outMsg = rData;
                return true;
            }
            outMsg = msg;
            return false;
        }

        /// <summary>
        /// Posts json with the platform token; jsonRet is the reply text, or the error.
        /// </summary>
        public static bool SB_HttpPost(out string jsonRet, string path, string json, string host)
        {
            if (upLoadInfo.httpToken(out string errMsg, path, "POST", json, out jsonRet, true, Host(host)))
                return true;
            jsonRet = errMsg;
            return false;
        }
    }
}
