/*
 * Runs a list of PowerShell script fragments in a new runspace, optionally with named variables
 * placed in session state, and returns the text of every output object as one newline-separated
 * string.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation.Runspaces;
using System.Text;

namespace FaPiaoService.PellaTix.CommonBase {
    class PowerShellHelper {
        /// <param name="scripts">只需要传递脚本，如不带参数Get-Date，参数如$strName = "value"</param>
        /// <param name="pars">参数，key为取值脚本里的变量，value为赋值，如$strName = "value"，pars["strName"]="value"</param>
        /// <returns></returns>
        public static string RunScript(List<string> scripts, Dictionary<string, object> pars = null) {
            using (Runspace runspace = RunspaceFactory.CreateRunspace()) {
            runspace.Open();
            using (Pipeline pipeline = runspace.CreatePipeline()) {
            foreach (var script in scripts) {
                pipeline.Commands.AddScript(script);
            }
            if (pars != null) {
                foreach (var par in pars) {
                    // Variables are set before Invoke, so the scripts can read them as PowerShell
                    // variables; for example pars["strName"]="value" makes $strName available.
                    runspace.SessionStateProxy.SetVariable(par.Key, par.Value);
                }
            }
            Collection<global::System.Management.Automation.PSObject> results = pipeline.Invoke();
            runspace.Close();
            StringBuilder stringBuilder = new StringBuilder();
            // Each PSObject adds its ToString text plus a line break, so a script with no output
            // returns an empty string.
            foreach (global::System.Management.Automation.PSObject obj in results) {
                stringBuilder.AppendLine(obj.ToString());
            }
            return stringBuilder.ToString();
            }
            }
        }
    }
}
