/*
 * Wraps the COM Script Control in JScript mode with the safe subset enabled: the constructor loads
 * code once, Eval evaluates expressions and Run calls named functions with arguments.
 */
using MSScriptControl;

namespace FaPiaoService.PellaTix.CommonBase
{
    class JSHelper
    {
        ScriptControlClass scc = new ScriptControlClass
        {
            UseSafeSubset = true,
            Language = "JScript"
        };

        public JSHelper(string Code)
        {
            scc.AddCode(Code);
        }

        public object ExecuteScript(string Expression)
        {
            return scc.Eval(Expression);
        }

        public object ExecuteScript(string ProcedureName, params object[] Parameters)
        {
            return scc.Run(ProcedureName, ref Parameters);
        }
    }
}
