namespace IxmeLio.Model
{
    //网络状态、上报结果
    public class getNetStatusRes
    {
        public string code = "";
        public bool data = false;
        public string message = "";
        public string msg = "";
    }

    //升级用户上报
    public class upUserMsg
    {
        public string userid = "";
        public string upversion = "";
        public string comsystem = "";
        public string netversion = "";
    }
}
