/*
 * getprogress answers the progress of the job whose id it is given, as this process keeps it
 * (InterfaceModel.Progress): the percent of steps done, the last remark and error codes.
 */
using System;
using System.Linq;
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
            getprogress_req req = JsonConvert.DeserializeObject<getprogress_req>(data);
            getprogress_res res = new getprogress_res();
            List<InterfaceModel.Progress> progresses = InterfaceModel.Progress.find(req.id);
            if (progresses.Count == 0)
            {
                res.code = "400";
                res.msg = "未找到进度";
                return JsonConvert.SerializeObject(res);
            }
            res.code = "200";
            int now = progresses.Sum(t => t.now), sum = progresses.Sum(t => t.sum);
            res.data.percent = (sum == 0 ? 0 : 100.0 * Math.Min(now, sum) / sum).ToString("0.00");
            res.data.remark = progresses.Last().remark;
            res.data.date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            foreach (InterfaceModel.Progress p in progresses.Where(t => !string.IsNullOrEmpty(t.error)))
                res.data.errorcode.Add(new ModelBase { code = p.errorcode?.code ?? "900", msg = p.error });
            return JsonConvert.SerializeObject(res);
        }
    }
}
