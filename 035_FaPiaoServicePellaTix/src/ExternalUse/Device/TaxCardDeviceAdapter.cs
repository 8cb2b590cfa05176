/*
 * Adapts the device reached through the JSPC singleton to IDeviceInfoService. QueryDeviceInfo
 * reads the device information with SKSBXXCX and copies it into a DeviceInfo, using the same
 * layering of return value, state and msg as the disk adapter. The key methods return false
 * without calling the device.
 */
using System;

namespace FaPiaoService.PellaTix.ExternalUse.Device
{
    class JspDevice:IDeviceInfoService
    {
        public bool QueryDeviceInfo(String sbkl, out DeviceRequestDispatcher.DeviceInfo sbxx, out bool state, out string msg, out string errMsg)
        {
            errMsg = "";
            state = false;
            msg = "";
            sbxx = new DeviceRequestDispatcher.DeviceInfo();
            ExternalInterface.HeBei.Device.JSPC.DeviceInfoResponse output;
            // sbkl is not passed on; SKSBXXCX takes only the out parameter.
            int r = ExternalInterface.HeBei.Device.JSPC.Instance.SKSBXXCX(out output);

            // Unlike OperateDisk, a positive result signals a completed call here; zero or a
            // negative value falls to the false branch.
            if (r > 0)
            {
                if(output.returncode=="0")
                {
                    state = true;
                    sbxx.DeviceNumber = output.DeviceCode;
                    sbxx.ExtensionNumber = output.AttachmentNo;
                    sbxx.TaxpayerId = output.TaxpayerId;
                    sbxx.TaxpayerName = output.TaxpayerName;
                    sbxx.TaxOfficeName = output.TaxBureauName;
                    sbxx.TaxOfficeCode = output.TaxBureauCode;
                    sbxx.VersionNumber = output.VersionNo;
                    sbxx.RegionSetting = output.RegionSetting;
                    foreach (ExternalInterface.HeBei.Device.JSPC.InvoiceType fplx in output.InvoiceTypes)
                    {
                        DeviceRequestDispatcher.InvoiceTypeInfo f = new DeviceRequestDispatcher.InvoiceTypeInfo();
                        // The mapping runs the other way from the disk adapter: get_fplxdm takes
                        // the reported name, returns the code and fills InvoiceTypeName through
                        // ref.
                        f.InvoiceTypeCode = DeviceRequestDispatcher.DeviceInfo.get_fplxdm(fplx.InvoiceTypeName, ref f.InvoiceTypeName);
                        sbxx.InvoiceTypes.Add(f);
                    }
                }
                else
                    msg = output.returnmsg;
                return true;
            }
            else
                return false;
        }
        public bool VerifyDeviceKey(String sbkl, String sbbh, String qysh, out bool state, out string msg, out string errMsg)
        {
            errMsg = "";
            state = false;
            msg = "";
            return false;
        }
        public bool ChangeDeviceKey(String ysbkl,String xsbkl, String sbbh, String qysh, out bool state, out string msg, out string errMsg)
        {
            errMsg = "";
            state = false;
            msg = "";
            return false;
        }
    }
}
