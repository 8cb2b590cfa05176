/*
 * Wraps a status code, a message and a payload string in a JxData object and serializes it to
 * JSON, returning the text through txtmsg. The second SaveMsg builds the payload from four values
 * and serializes it first, so the data field holds JSON text nested inside the outer JSON as an
 * escaped string; it also logs the result.
 */
using Common;
using SelteNia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FPCY_Interface;
using Jxtd;



namespace SolteMex
{
    class Output
    {
        #region 返回处理结果

        public static void SaveMsg(PublicVar PublicVar, string code, string msg, string resout,ref string txtmsg)
        {
            JxData jxData = new JxData();

            jxData.code = code;
            jxData.message = msg;
            jxData.data = resout;

            txtmsg = Newtonsoft.Json.JsonConvert.SerializeObject(jxData);

        }

        /// <summary>
        /// Code and message are fixed, so this overload only ever reports success; failures go
        /// through the first overload.
        /// </summary>
        public static void SaveMsg(PublicVar PublicVar, string ssq, string ywjd, string fpzs, string fpje, ref string txtmsg)
        {
            string code = "200";
            string message = "成功";

            var data = new JxData_Inner(ssq, ywjd, fpzs, fpje);

            string data_json = Newtonsoft.Json.JsonConvert.SerializeObject(data);

            JxData jxData = new JxData();

            jxData.code = code;
            jxData.message = message;
            jxData.data = data_json;

            string jsonstr = Newtonsoft.Json.JsonConvert.SerializeObject(jxData);
            
            LogHelper.WriteLine(jsonstr);
            txtmsg = jsonstr;
        }
        #endregion
    }
}
