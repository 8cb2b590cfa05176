/*
 * Stand-in for the COM Script Control (MSScriptControl.ScriptControlClass), which exists on
 * Windows only: the members JSHelper calls, running JScript through the Jint interpreter.
 * Language and UseSafeSubset are kept; Jint offers no host objects to scripts in any case.
 */
using Jint;

namespace MSScriptControl
{
    public class ScriptControlClass
    {
        private readonly Engine engine = new Engine();

        public string Language { get; set; }
        public bool UseSafeSubset { get; set; }

        public void AddCode(string Code)
        {
            engine.Execute(Code);
        }

        public object Eval(string Expression)
        {
            return engine.Evaluate(Expression).ToObject();
        }

        public object Run(string ProcedureName, ref object[] Parameters)
        {
            return engine.Invoke(ProcedureName, Parameters ?? new object[0]).ToObject();
        }
    }
}
