/*
 * Handles an item search: spmhcx parses a JSON array of spmhcx_req entries and returns an
 * spmhcx_res whose data list is empty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    class kp
    {
        class spmhcx_req
        {
            public string qysh;
            public string xmmc;
        }
        class spmhcx_res : ModelBase
        {
            public List<spmhcx_data> data = new List<spmhcx_data>();

        }

        class spmhcx_data
        {
            public string xmmc;
            public string ggxh;
            public string xmdw;
        }



        public string spmhcx(string data)
        {
            spmhcx_res res = new spmhcx_res();
            // The input must be a JSON array; a single top-level object makes DeserializeObject
            // throw instead of yielding a one-entry list.
            List<spmhcx_req> req = JsonConvert.DeserializeObject<List<spmhcx_req>>(data);
            return JsonConvert.SerializeObject(res);
        }
    }
}
