/*
 * Wraps the Win32 GetDriveType call to classify a drive root such as "C:\" by the codes in
 * DriveType, treating a null or empty path as no drive.
 */
using System.IO;
using System.Runtime.InteropServices;


namespace WinService
{
    class HardWare
    {
        /// <summary>
        /// Values match the codes GetDriveType returns; code 0, meaning the type could not be
        /// determined, has no member.
        /// </summary>
        public enum DriveType
        {
            NotExist = 1,
            FloppyOrUsb = 2,
            FixedDisk = 3,
            NetDisk = 4,
            CDRom = 5,
            RAMDisk = 6,
        }
        [DllImport("kernel32.dll", EntryPoint = "GetDriveType", CharSet = CharSet.Auto)]
        private static extern int GetDriveType(string driveinfo);

        public static int GetDriveTypeEx(string driveinfo)
        {
            if (driveinfo == null || driveinfo == "")
            {
                // 1 matches DriveType.NotExist, the code GetDriveType itself gives for a path with
                // no root directory.
                return 1;
            }
            else
            {
                return GetDriveType(driveinfo);
            }
        }
        /// <summary>
        /// 驱动器是否为指定类型
        /// </summary>
        /// <param name="driveInfo"></param>
        /// <returns></returns>
        public static bool IsDriveTypeDisk(string driveInfo, DriveType drv)
        {
            if (driveInfo == null || driveInfo == "")
            {
                return false;
            }
            else
            {
                return GetDriveType(driveInfo) == ((int)drv);
            }
        }

        public static bool IsUSBDisk(string driveInfo)
        {
            if (driveInfo == null || driveInfo == "")
            {
                return false;
            }
            else
            {
                // Code 2 means removable media, which covers USB sticks and floppy drives alike,
                // the same value as DriveType.FloppyOrUsb.
                if (GetDriveType(driveInfo) == 2)
                {

                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
