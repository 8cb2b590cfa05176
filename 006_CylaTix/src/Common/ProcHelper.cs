using System;
using System.Diagnostics;
namespace Common
{
    class ProcHelper
    {
        public static bool RunAsync(string filename, string argument, EventHandler ehandler)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(filename, argument);
                psi.UseShellExecute = false;
                Process p = new Process();
                p.StartInfo = psi;
                p.Exited += ehandler;
                p.EnableRaisingEvents = true;
                p.Start();
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
    }
}
