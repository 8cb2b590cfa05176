/*
 * Parses a JSON array of goods-query requests, each with qysh and xmmc, and answers with a
 * serialized spmhcx_res whose data list holds goods rows with name, spec and unit fields.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Web;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    class Invoicing
    {
        /// <summary>
        /// Malformed input makes DeserializeObject throw before any reply is built.
        /// </summary>
        public string QueryGoods(string data)
        {
            spmhcx_res spmhcx_Res = new spmhcx_res();
            List<GoodsQueryRequest> spmhcx_Reqs = JsonConvert.DeserializeObject<List<GoodsQueryRequest>>(data);

            return JsonConvert.SerializeObject(spmhcx_Res);
        }


        #region 查询


        class GoodsQueryRequest
        {
            public string qysh;
            public string xmmc;
        }
        /// <summary>
        /// Reply shape: ModelBase's code and msg plus a list of goods rows, created empty so that
        /// it is never null.
        /// </summary>
        class  spmhcx_res: ModelBase
        {
            public List<spmhcx_data> data = new List<spmhcx_data>();
        }

        class spmhcx_data
        {
            public string xmmc;
            public string ggxh;
            public string xmdw;
        }
        #endregion
    }
}
