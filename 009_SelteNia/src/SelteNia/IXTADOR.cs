using Newtonsoft.Json;
namespace SelteNia
{
    public class updSyncLog
    {
        public string id = "";
        public string status = "";
        public string remark = "";
    };
    public class IXTADOR
    {
        public static string IXTADOR_updSyncLog(updSyncLog updSyncLog)
        {
            //提交云建账同步结果
            if (string.IsNullOrEmpty(PublicVar.G_Token))
            {
                ObbezoSvrInft.getToken(ref updSyncLog.remark);
            }
            if (string.IsNullOrEmpty(updSyncLog.remark))
            {
                updSyncLog.remark = "成功";
            }
            string re = "";
            if (ObbezoSvrInft.CommonPost(ObbezoSvrInft.URL + "user/bookSyncLog/updSyncLog", JsonConvert.SerializeObject(updSyncLog), ref re, PublicVar.G_Token))
            {
                return re;
            }
            return "{\"code\":\"501\",\"msg\":\"内部错误\"}";
        }
    }
}
