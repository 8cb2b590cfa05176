namespace AppUpgradeFrm.Model
{
    //查询版本信息请求Model
    public class verinfoReq
    {
        public string cpId = "";
    }
}
