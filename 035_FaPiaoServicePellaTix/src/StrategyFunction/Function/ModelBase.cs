/*
 * Defines ModelBase, the msg, code and data envelope that handler responses derive from. It also
 * provides funError for error replies and the credential blocks that requests nest.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    public class ModelBase
    {
        public string msg = "";
        public string code;
        public string data = "";
        /// <summary>
        /// funError("x") yields code "90000" and msg "x", while with no argument msg takes the
        /// fixed fallback text. A null argument passes the != "" test, so msg becomes null.
        /// </summary>
        public static string funError(string ex="")
        {
            ModelBase res = new ModelBase();
            res.code = "90000";
            if(ex!="")
                res.msg = ex;
            else
                res.msg = "未知错误";
            return JsonConvert.SerializeObject(res);
        }
    }
    public class etax_req
    {
        public string acnt = "";
        public string pwd = "";
        public string tgc = "";
    }
    public class sksb_req
    {
        public string sbbh = "";
        public string fjh = "";
        /// <summary>
        /// sblx defaults to 1, so a request that omits it deserializes as 1, not 0.
        /// </summary>
        public int sblx = 1;
        public string pwd = "";
    }
    public class nuonuo_req
    {
        public string acnt = "";
        public string pwd = "";
        public string token = "";
    }
    public class alritec51_req
    {
        public string acnt = "";
        public string pwd = "";
        public string qycm = "";
    }
}
