using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Diagnostics;
using System.Net.Sockets;



namespace QuaneTia.Tool
{
    /// <summary>
    /// 调用CMD执行命令
    /// </summary>
    public class PowerShell
    {
        /// <summary>
        /// 在CMD中执行命令
        /// </summary>
        /// <param name="argm"></param>
        public static void CallExeTest(string argm)
        {
            Process call = new Process();
            call.StartInfo.FileName = "cmd.exe";
            call.StartInfo.UseShellExecute = false;
            call.StartInfo.RedirectStandardInput = true;
            call.StartInfo.RedirectStandardOutput = true;
            call.StartInfo.RedirectStandardError = true;
            call.StartInfo.CreateNoWindow = true;
            call.Start();
            call.StandardInput.WriteLine(argm);
            call.StandardInput.Close();
            string output = call.StandardOutput.ReadToEnd();
            call.Close();
        }
    }
}
