/*
 * Defines the shared reply shape of code, msg and string data, and builds a JSON error reply with
 * code 90000 and either the given message or a default one.
 */
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    public class ModelBase
    {
        /// <summary>
        /// code has no default, so it serializes as null unless set.
        /// </summary>
        public  string code;
        public string msg = "";
        public string data = "";

        

        /// <summary>
        /// An empty ex falls back to the fixed unknown-error text, and data stays an empty string.
        /// </summary>
        public static string funError(string ex="")
        {
            ModelBase modelBase = new ModelBase();
            modelBase.code = "90000";

            if (ex != "")
                modelBase.msg = ex;
            else
                modelBase.msg = "未知错误";
            return JsonConvert.SerializeObject(modelBase);
        }
    }
}
