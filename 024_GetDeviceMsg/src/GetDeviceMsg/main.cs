/*
 * Defines the request and response classes that the device functions fill, plus EquipInfo, which
 * works out which kinds of device are plugged in. Requests derive from in_base and carry a data
 * member; responses derive from state_base, whose out_base defaults to code "200". EquipInfo reads
 * device lines from devcon.exe output or from PORTS.USB.AllUsbDevices and matches them against
 * fixed ID strings in a fixed priority. It reports type codes 0, 2, 3 and 4, with 1 meaning none
 * in the single-result overload.
 */
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using GetDeviceMsg.Windows;

namespace GetDeviceMsg
{
    class Model
    {
        public Model()
        {
        }      
    }

    #region 入参 1._in_base

    public class in_base
    {
        public string func = "";
        public string license = "";
    }

    #endregion

    #region 出参 0.返回通用状态/2-8三个类的出参
    public class out_base
    {
        /// <summary>
        /// Defaults to "200"; SwukeyFun sets "400" when a password operation is refused or fails.
        /// </summary>
        public string code = "200";
        public string detail = "";
    }
    public class state_base
    {
        /// <summary>
        /// Created with the object, so callers can set state.code without a null check.
        /// </summary>
        public out_base state = new out_base();
    }
    #endregion
   
    #region 出参 1.获取设备类型
    public class finddevice : state_base
    {
        /// <summary>
        /// Holds type codes as strings, added by the list overloads of EquipExist.
        /// </summary>
        public List<string> sblxs = new List<string>();
    }
    #endregion

    #region 出参 2.1卡号查询

    public class cardquery_data
    {
        public string sblx = "";
        public string sbkl = "";
    }
    public class cardquerydata : in_base
    {
        public cardquery_data data = new cardquery_data();
    }
    public class outcardquery : state_base
    {
        public cardquery data = new cardquery();
    }
    public class cardquery
    {
        public string qysh = "";
        public string qymc = "";
        public string sbbh = "";
        public string dqbm = "";
        public string swjgdm = "";
        public string swjg = "";
        public string sblx = "";
        public string fjh = "";
    }

    #endregion

    #region 出参 2.2设备账号查询

    public class devicequery_data
    {
        public string sblx = "";
        public string sbkl = "";
    }
    public class devicequerydata : in_base
    {
        public devicequery_data data = new devicequery_data();
    }
    public class outdevicequery : state_base
    {
        public devicequery data = new devicequery();
    }
    /// <summary>
    /// Inherits the cardquery fields and declares fjh again, which hides cardquery.fjh. Code that
    /// holds the object as a cardquery reads and writes the other field.
    /// </summary>
    public class devicequery : cardquery
    {
        public string dqsz = "";
        public string fjh = "";
        public string qylx = "";
        /// <summary>
        /// Holds one entry per invoice type, appended by SwukeyFun.getSwUKeyInfo only when a device
        /// password is given.
        /// </summary>
        public List<device_fplx> fplx = new List<device_fplx>();
        public string cbzt = "";
        public string qkzt = "";
    }

    public class device_fplx
    {
        public string fplxmc = "";
        public string dzkpxe = "";
        public string lxxe = "";
        public string zxbsrq = "";
        public string bsqsrq = "";
        public string kpjzrq = "";
        public string lxkpsc = "";
        /// <summary>
        /// Stays null until HDSLCX assigns it.
        /// </summary>
        public string[] sl;
        public string cbzt = "";
        public string qkzt = "";

    }    

    #endregion

    #region 出参 3.1证书口令校验

    public class cardcheck_data
    {
        public string sblx = "";
        public string zskl = "";
        public string qysh = "";
        public string fjh = "";
        public string sbbh = "";
    }

    public class cardcheckdata : in_base
    {
        public cardcheck_data data = new cardcheck_data();
    }

    public class outcardcheck : state_base
    {
        public out_base data = new out_base();
    }

    #endregion

    #region 出参 3.2证书口令修改

    public class cardmodify_data: cardcheck_data
    {
        public string zsklnew = "";
    }
    public class cardmodifydata : in_base
    {
        public cardmodify_data data = new cardmodify_data();
    }
    
    #endregion

    #region 出参 4.1设备口令校验

    public class sbkl_data
    {
        public string sblx = "";
        public string sbklold = "";
        public string qysh = "";
        public string fjh = "";
        public string sbbh = "";
    }

    public class sbkldata : in_base
    {
        public sbkl_data data = new sbkl_data();
    }

    #endregion

    #region 出参 4.2设备口令修改

    public class sbklmodify_data : sbkl_data
    {
        public string sbklnew = "";
    }
    public class sbklmodifydata : in_base
    {
        public sbklmodify_data data = new sbklmodify_data();
    }

    #endregion

    public class EquipInfo
    {
        #region 硬件设备校验

        //ALRITEC JSP收控设备VID_1432&PID_07DC
        private const string F_HardSkp = @"USB\VID_1432&PID_07DC";
        //ALRITEC JSP Chip khazar2 ukey VID_1EA8&PID_C00D

        #region Ukey VID_1EA8
        private const string F_HardUkey = @"USB\VID_1EA8&PID_C00D";
        /// <summary>
        /// Each ID is matched as a substring of a device line, so any suffix after it still
        /// matches.
        /// </summary>
        private const string F_HardUkey2 = @"USB\VID_1EA8&PID_D007";

        #endregion

        #region Ukey VID_14D6
        
        private const string F_HardUkey_HengBao = @"USB\VID_14D6&PID_3002";
        #endregion

        #region Ukey VID_5448
        private const string F_HardUkey_HaiTai = @"USB\VID_5448&PID_0004";
        #endregion

        #region Swukey

        /// <summary>
        /// Either ID leads to the same branch, where the USB storage listing decides between types
        /// 0 and 4.
        /// </summary>
        private const string F_HardSWUKey = @"USB\VID_101D&PID_0003";
        private const string F_HardSWUKey1 = @"USB\VID_101D&PID_0005";
        #endregion
        #endregion

        /// <summary>
        /// Reports one type by priority, so the first matching check wins even when other devices
        /// are present. A key matching the first ID pair together with a type-3 key gives 0 or 4,
        /// never 3. Returns false, with sblx set to 1, only when no check matches.
        /// </summary>
        public static bool EquipExist(ref int sblx)
        {
            bool res = false;
            // devcon prints one line per matching USB device; the output is split into lines for
            // substring matching.
            string info = ProcHelper.RunCmd("devcon.exe find usb *VID_*");

            string[] dev = info.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (IdentifySblx(dev, F_HardSWUKey) || IdentifySblx(dev, F_HardSWUKey1))
            {
                res = true;
                info = ProcHelper.RunCmd("devcon.exe status USBSTOR\\*");
                dev = info.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                // A storage line containing the JSP name gives type 0; otherwise the same hardware
                // gives type 4.
                if (IdentifySblx(dev, "ALRITEC JSP")) sblx = 0; else sblx = 4;
            }
            else if (IdentifySblx(dev, F_HardSkp))
            {
                res = true;
                sblx = 2;
            }
            else if (IdentifySblx(dev, F_HardUkey) || IdentifySblx(dev, F_HardUkey2) || IdentifySblx(dev, F_HardUkey_HengBao) || IdentifySblx(dev, F_HardUkey_HaiTai))
            {
                res = true;
                sblx = 3;
            }
            else
            {
                // With no known hardware ID, the USB storage listing is checked by vendor and
                // product strings instead.
                info = ProcHelper.RunCmd("devcon.exe status USBSTOR\\*");
                dev = info.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (IdentifySblx(dev, "VEN_ALRITEC&PROD_JSP_SHUIKONG"))
                {
                    res = true;
                    sblx = 0;
                }
                else if (IdentifySblx(dev, "VEN_CHINATAX&PROD_SWUKEY"))
                {
                    res = true;
                    sblx = 4;
                }
                else
                {
                    res = false;
                    sblx = 1;
                }
            }
            return res;
        }

        /// <summary>
        /// Returns true if any line contains dev as a substring; an empty array gives false.
        /// </summary>
        private static bool IdentifySblx(string[] infos, string dev)
        {
            bool res = false;
            foreach (string info in infos)
            {
                if (info.Contains(dev))
                {
                    res = true;
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Appends codes to the caller's list rather than replacing it, so entries passed in affect
        /// both the skip check and the fallback. Returns true even when nothing is found, and false
        /// only after logging an exception.
        /// </summary>
        public static bool EquipExist(ref List<string> sblxs)
        {
            try
            {
                PORTS.PnPEntityInfo[] allUsbDevices = PORTS.USB.AllUsbDevices;
                foreach (var usb in allUsbDevices)
                {
                    if (usb.PNPDeviceID.Contains(F_HardSWUKey) || usb.PNPDeviceID.Contains(F_HardSWUKey1))
                    {
                        // Once 0 or 4 is present, later matching devices skip the second devcon
                        // run. A single run can add both codes.
                        if (sblxs.Contains("0") || sblxs.Contains("4"))
                            continue;
                        string info = ProcHelper.RunCmd("devcon.exe status USBSTOR\\*");
                        string[] storageDevs = info.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var storageDev in storageDevs)
                        {
                            if (storageDev.Contains("ALRITEC JSP") && !sblxs.Contains("0"))
                                sblxs.Add("0");

                            if (storageDev.Contains("ChinaTax SWUKey") && !sblxs.Contains("4"))
                                sblxs.Add("4");
                        }

                    }
                    else if (usb.PNPDeviceID.Contains(F_HardSkp))
                    {
                        // Added for every matching device without a duplicate check, so two such
                        // devices give "2" twice; "3" below behaves the same.
                        sblxs.Add("2");
                    }
                    else if (usb.PNPDeviceID.Contains(F_HardUkey) || usb.PNPDeviceID.Contains(F_HardUkey2) || usb.PNPDeviceID.Contains(F_HardUkey_HengBao) || usb.PNPDeviceID.Contains(F_HardUkey_HaiTai))
                    {
                        sblxs.Add("3");
                    }
                    else
                    {

                        continue;
                    }

                }
                // The storage fallback runs only when the list is still empty after the hardware
                // pass, which includes any codes the caller supplied.
                if (sblxs.Count == 0)
                {
                    string info = ProcHelper.RunCmd("devcon.exe status USBSTOR\\*");
                    string[] storageDevs = info.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var storageDev in storageDevs)
                    {
                        // Each storage line adds at most one code, and 0 takes precedence over 4
                        // on the same line.
                        if (storageDev.Contains("VEN_ALRITEC&PROD_JSP_SHUIKONG") && !sblxs.Contains("0"))
                        {
                            sblxs.Add("0");
                        }
                        else if (storageDev.Contains("VEN_CHINATAX&PROD_SWUKEY") && !sblxs.Contains("4"))
                        {
                            sblxs.Add("4");
                        }
                        else
                        {

                            continue;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Keeps the same rules as the list overload above, but device lines come from devcon find
        /// output instead of the PnP entity list.
        /// </summary>
        public static bool EquipExist_exe(ref List<string> sblxs)
        {
            try
            {
                string info = ProcHelper.RunCmd("devcon.exe find usb *VID_*");
                string[] dev=info.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var d in dev)
                {
                    if (d.Contains(F_HardSWUKey) || d.Contains(F_HardSWUKey1))
                    {
                        if (sblxs.Contains("0") || sblxs.Contains("4"))
                            continue;
                        info = ProcHelper.RunCmd("devcon.exe status USBSTOR\\*");
                        string[] storageDevs = info.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var storageDev in storageDevs)
                        {
                            if (storageDev.Contains("ALRITEC JSP") && !sblxs.Contains("0"))
                                sblxs.Add("0");

                            if (storageDev.Contains("ChinaTax SWUKey") && !sblxs.Contains("4"))
                                sblxs.Add("4");
                        }
                    }
                    else if (d.Contains(F_HardSkp))
                    {
                        sblxs.Add("2");
                    }
                    else if (d.Contains(F_HardUkey) || d.Contains(F_HardUkey2) || d.Contains(F_HardUkey_HengBao) || d.Contains(F_HardUkey_HaiTai))
                    {
                        sblxs.Add("3");
                    }
                    else
                    {

                        continue;
                    }

                }
                // As above, the storage fallback runs only when no code has been gathered,
                // including codes passed in by the caller.
                if (sblxs.Count == 0)
                {
                    info = ProcHelper.RunCmd("devcon.exe status USBSTOR\\*");
                    string[] storageDevs = info.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var storageDev in storageDevs)
                    {
                        if (storageDev.Contains("VEN_ALRITEC&PROD_JSP_SHUIKONG") && !sblxs.Contains("0"))
                        {
                            sblxs.Add("0");
                        }
                        else if (storageDev.Contains("VEN_CHINATAX&PROD_SWUKEY") && !sblxs.Contains("4"))
                        {
                            sblxs.Add("4");
                        }
                        else
                        {

                            continue;
                        }

                    }
                }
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
