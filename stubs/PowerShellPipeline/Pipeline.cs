/*
 * Stand-in for Runspace.CreatePipeline and Pipeline of Windows PowerShell's
 * System.Management.Automation: the served PowerShellStandard.Library has neither. The commands a
 * caller adds to the pipeline run through the package's PowerShell class on the caller's runspace.
 */
using System.Collections.ObjectModel;

namespace System.Management.Automation.Runspaces
{
    public class Pipeline
    {
        private readonly Runspace runspace;
        private readonly PSCommand command = new PSCommand();

        public Pipeline(Runspace runspace)
        {
            this.runspace = runspace;
        }

        public CommandCollection Commands
        {
            get { return command.Commands; }
        }

        public Collection<PSObject> Invoke()
        {
            using (PowerShell ps = PowerShell.Create())
            {
                ps.Runspace = runspace;
                ps.Commands = command;
                return ps.Invoke();
            }
        }
    }

    public static class RunspacePipelineExtension
    {
        public static Pipeline CreatePipeline(this Runspace runspace)
        {
            return new Pipeline(runspace);
        }
    }
}
