/*
 * Launches an external upgrade executable from the service's Tools folder, and afterwards checks
 * whether an upgrade process is still running. upgrade builds one command line from four parts and
 * runs the tool synchronously: two fixed tokens, the caller's joined arguments, and a Base64 form
 * of the JSON-serialized innerjs options. UpdateToolUsing waits for the process to exit, ends it
 * if no upgrade took place, and reports whether it is still running.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

using QuaneTia.Tool;
using Upgrade;
using Newtonsoft.Json;

namespace WinService
{
    class updateTool
    {
        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        public static extern IntPtr ShellExecute(
    IntPtr hwnd,
    string lpOperation,
    string lpFile,
    string lpParameters,
    string lpDirectory,
    ShowCommands nShowCmd);

        public enum ShowCommands
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11

        }
        /// <summary>
        /// Does nothing when the executable is missing under serviceFilePath. The parts are joined
        /// with spaces. Base64 turns the JSON, with its quotes and spaces, into a single space-free
        /// token.
        /// </summary>
        public static void upgrade(string cpmc, string qysh, string qym, string argBase64, string serviceFilePath, innerjs innerjs)
        {
             bool runUpdate;
             if (Process.GetProcessesByName("AppUpgradeFrm").ToList().Count == 0)
             {
                 runUpdate = UpgradeFunc.IsUpgradeTool();
             }
            string upgradeexe = serviceFilePath + "\\Tools\\UpgradeTool\\AppUpgradeFrm.exe";
            if (File.Exists(upgradeexe))
            {
                string jsondata = Newtonsoft.Json.JsonConvert.SerializeObject(innerjs);
                jsondata = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(jsondata));
                // For example, cpmc "a", qysh "b", qym "c" and argBase64 "d" produce the quoted token "a,b,c;d".
                string argument = "\"" + cpmc + "," + qysh + "," + qym + ";" + argBase64 + "\"";

                ProcHelper.RunSync(upgradeexe, param1 + " " + param2+ " " + argument + " "  + jsondata);
            }    
        }
        /// <summary>
        /// Checks once a second, for up to about 20 seconds, whether the upgrade process has
        /// exited. It returns true only when that process is still running at the end. When the
        /// process is gone, it re-runs the tool check, logs a failed result and returns false.
        /// </summary>
        public static bool UpdateToolUsing(bool hadUpgrade)
        {
            for (int i = 0; i < 20; i++)
            {
                if (!ProcHelper.AppExists2("IxmeLio"))
                {
                    break;
                }
                System.Threading.Thread.Sleep(1000);
            }
            if (!hadUpgrade)
            {

                // If no upgrade was done, a process that survives the wait is killed here.
                if (ProcHelper.AppExists2("IxmeLio")) ProcHelper.Kill("IxmeLio");
            }
            System.Threading.Thread.Sleep(100);
            if (!ProcHelper.AppExists2("IxmeLio"))
            {
                bool result = UpgradeFunc.IsUpgradeTool();
                if (!result)
                {
                    LogHelper.WriteLine("判断升级工具是否正确的检查结果:" + result);
                }
                return false;
            }

            return true;
            
        }
        static string param1 = "749228EF34D9222D";
        static string param2 = "0A24DED0F9DE94B2";

        
    }

    /// <summary>
    /// The upgrade options are AppUpgradeFrm's innerjs (one copy, in 005), under the name used here.
    /// </summary>
    public class innerjs : AppUpgradeFrm.innerjs
    {
    }
}

namespace Upgrade
{
    class UpgradeFunc
    {
        /// <summary>
        /// The upgrade tool is in place: Tools\UpgradeTool\AppUpgradeFrm.exe under the service folder.
        /// </summary>
        public static bool IsUpgradeTool()
        {
            return File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Tools\\UpgradeTool\\AppUpgradeFrm.exe");
        }
    }
}
