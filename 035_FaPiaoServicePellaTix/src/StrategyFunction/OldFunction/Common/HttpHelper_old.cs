/*
 * Keeps the logger handed in by its creator and offers the POST that CommonPost calls. HttpPost
 * writes the URL and body to that log and returns an empty string, both on the normal path and in
 * the catch.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Web;

namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction.Common
{
    internal class HttpHelper_old
    {
        private LogHelper_old LogHelper;
        public HttpHelper_old(LogHelper_old LogHelper_old)
        {
            LogHelper = LogHelper_old;
        }
        public string HttpPost(string Url, string postDataStr, string token,string qysh="", int Timeout =900000)
        {
            try
            {
                LogHelper.WriteLine("发送："+ Url+"\r\n"+ postDataStr);
                return String.Empty;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("err："+ex);
                return string.Empty;
            }
        }
    }

}
