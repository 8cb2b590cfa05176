/*
 * Finds the process listening on a given local port and kills it together with its descendants.
 * closeall runs netstat -aon through findstr in a hidden cmd.exe. It parses the text for a
 * LISTENING row whose local address ends in ":" plus the value passed as pid, then hands that
 * row's PID column to kill. kill parses it and calls KillProcessAndChildren, which walks child
 * processes through WMI depth-first before killing the process itself. Failures are swallowed at
 * each level.
 */
using System;
using System.Management;

namespace FaPiaoService.PellaTix.CommonBase
{
    class ServiceHelp
    {
        //删除端口号对应进程操作
        public static void closeall(string pid)
        {
            try
            {
                // Returns early for any value with characters other than letters, digits, '.' and
                // ':', so quotes, '&' or '|' cannot reach the command line built below.
                if (pid != null && !System.Text.RegularExpressions.Regex.IsMatch(pid, "^[0-9A-Za-z.:]*$")) return;
                string str = cmd("netstat -aon|findstr \"" + pid + "\"");
                LogHelper.Debug("closeall", "puid：" + str);
                string[] lines = str.ToUpper().Split('\n');
                // Rows are only examined from the fifth output line on; output of fewer than five
                // lines is treated as having no match.
                if (lines.Length < 5) return;
                for (int i = 4; i < lines.Length; i++)
                {
                    string[] cols = lines[i].Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    if (cols.Length >= 5 && cols[3] == "LISTENING" && cols[1].EndsWith(":" + pid, StringComparison.OrdinalIgnoreCase))
                    {
                        string outer = cols[4].Trim();
                        kill(outer);
                        // Only the first matching listener is killed.
                        return;
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Text that does not parse as an integer is ignored without error.
        /// </summary>
        private static void kill(string fatherp)
        {
            fatherp = fatherp.Trim();
            int pid;
            if (int.TryParse(fatherp, out pid))
            {
                KillProcessAndChildren(pid);
            }
        }
        private static void kill2(string[] ProcessId)
        {
            foreach (String PId in ProcessId)
            {
                kill(PId);
            }
        }
        /// <summary>
        /// Appending " &amp;exit" makes cmd.exe quit after the command, so stdout reaches its end
        /// and ReadToEnd can return; any exception yields an empty string, which closeall treats as
        /// no match.
        /// </summary>
        private static string cmd(string str)
        {
            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = "C:\\Windows\\System32\\cmd.exe";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                p.StandardInput.WriteLine(str + " &exit");
                p.StandardInput.AutoFlush = true;
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                p.Close();
                return output;
            }
            catch (System.Exception)
            {
                return "";
            }
        }
        private static void KillProcessAndChildren(int pid)
        {
            try
            {
                // Children are found by ParentProcessID and killed recursively first, so the
                // deepest descendants go before their parents and the given process goes last.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + pid))
                using (ManagementObjectCollection moc = searcher.Get())
                {
                    foreach (ManagementObject mo in moc)
                    {
                        using (mo)
                        {
                            KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"]));
                        }
                    }
                }
                try
                {
                    // GetProcessById throws ArgumentException when the process has already gone,
                    // which is ignored; other errors fall to the outer catch.
                    System.Diagnostics.Process proc = System.Diagnostics.Process.GetProcessById(pid);
                    proc.Kill();
                }
                catch (ArgumentException)
                {
                    /* process already exited */
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
