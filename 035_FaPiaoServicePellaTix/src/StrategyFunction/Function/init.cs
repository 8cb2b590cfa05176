/*
 * Reports upgrade progress as a two-level tree. A fixed main-service entry at 1.0000 and a
 * declaration-component entry read from server_main.progress are averaged into the top-level
 * figure. The tree goes out as JSON through out_data, and the return code says whether everything
 * is finished.
 */
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    internal class init
    {
        class update_model
        {
            public string progress = "";//更新进度
            public string name = "";//名称
            public string code = "";//编码
            //是否还有子模块
            public List<update_model> mx = new List<update_model>();
        }
        /// <summary>
        /// 获取程序执行状态
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string main(string data, out string out_data, out string msg)
        {

            msg = "";
            update_model ret = new update_model();
            //首先判断主服务更新状态
            update_model qyxxcxResp = new update_model();
            qyxxcxResp.progress = "1.0000";
            qyxxcxResp.name = "主服务";
            qyxxcxResp.code = "1";
            ret.mx.Add(qyxxcxResp);


            update_model swjgxxcxResp = new update_model();

            // Formatted with four decimals; for example, 0.5 becomes "0.5000".
            swjgxxcxResp.progress = server_main.progress.ToString("#0.0000");
            swjgxxcxResp.name = "申报组件";
            swjgxxcxResp.code = "2";
            ret.mx.Add(swjgxxcxResp);

            // A plain average over the children: (1.0000 + 0.5000) / 2 gives "0.7500".
            ret.progress = ((double.Parse(qyxxcxResp.progress) + double.Parse(swjgxxcxResp.progress)) / ret.mx.Count).ToString("#0.0000");
            ret.name = "升级";
            ret.code = "0";
            out_data = JsonConvert.SerializeObject(ret);

            // Only an average of exactly 1.0000 returns "10000"; 0.7500 returns "10001". msg is
            // always returned empty.
            return double.Parse(ret.progress) == 1 ? "10000" : "10001";
        }

    }
}
