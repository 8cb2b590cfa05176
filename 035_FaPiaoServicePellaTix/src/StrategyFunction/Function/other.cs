/*
 * getprogress parses its input as a getprogress_res but replies by serializing a new
 * getprogress_req. The reply is therefore {"id":null} whatever the input holds.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    public class other
    {
        public class getprogress_req
        {
            public string id;
        }
        public class getprogress_res : ModelBase
        {
            public getprogress_data data = new getprogress_data();
        }
        public class getprogress_data
        {
            /// <summary>
            /// percent defaults to the string "0.00". errorcode holds ModelBase entries, each with
            /// its own msg, code and data.
            /// </summary>
            public string percent = "0.00";
            public string remark = "";
            public string date = "";
            public List<ModelBase> errorcode = new List<ModelBase>();
        }

        public string getprogress(string data)
        {
            getprogress_req req = new getprogress_req();
            getprogress_res res = JsonConvert.DeserializeObject<getprogress_res>(data);
            return JsonConvert.SerializeObject(req);
        }
    }
}
