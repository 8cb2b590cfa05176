/*
 * Holds a status reply: code and message start empty, and data starts as an empty list rather than
 * null.
 */
using System.Collections.Generic;

namespace InterfaceModel.ChinaTax
{
    public class jkzt_main
    {
        public string message = ""; //错误信息
        public System.Collections.Generic.List<jkzt_value_result> data = new System.Collections.Generic.List<jkzt_value_result>();
        public string code = "";//状态码 00为正常
    }
}
