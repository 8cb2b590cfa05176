/*
 * Searches drive roots that report the CD-ROM type for a specific DLL file, returning true and
 * that root in CiPan for the first match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
namespace WinService
{
    class JSBDevice
    {
        //AlritecJsbDll.dll
        public static bool CheckDevice(ref string CiPan)
        {
            CiPan = "";
            List<string> listPan = new List<string>();
            // Codes 65 to 90 are the letters A to Z, giving roots such as "E:\"; CiPan stays empty
            // when nothing matches.
            for (int i = 65; i <= 90; i++)
            {
                string sPan = (char)i + ":\\";
                if (HardWare.IsDriveTypeDisk(sPan, HardWare.DriveType.CDRom)) listPan.Add(sPan);
            }
            foreach (string sPan in listPan)
            {
                try
                {
                    if (File.Exists(sPan + "AlritecJsbDll.dll"))
                    {
                        CiPan = sPan;
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    continue;
                }
            }
            return false;
        }
    }
}
