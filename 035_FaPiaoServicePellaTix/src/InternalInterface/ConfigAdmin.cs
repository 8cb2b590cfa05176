/*
 * Decides whether the host runs Windows XP, storing the OS name in the shared static system object
 * on first use. server_main skips starting and watching its helper process when this returns true.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Config;
using FaPiaoService.PellaTix.ExternalInterface.HeBei;
using System;
using System.Linq;

namespace FaPiaoService.PellaTix.InternalInterface
{
    class ConfigAdmin
    {
        public static system system = new system();

        public static bool setsystem(string systemVer)
        {
            if (!string.IsNullOrEmpty(systemVer)) system.systemVer = systemVer;
            return true;
        }

        public static bool systemisXP()
        {
            if (string.IsNullOrEmpty(system.systemVer))
            {
                setsystem(SystemConfig.GetOSName());
            }
            if (!string.IsNullOrEmpty(system.systemVer))
            {
                // The match ignores case, so any OS name containing "xp" counts.
                if (system.systemVer.ToUpper().Contains("XP"))return true;
                else return false;
            }
            else return false;
        }
    }

    public class system
    {
        public string systemVer = "";
        public string netver = "";
    }
}
