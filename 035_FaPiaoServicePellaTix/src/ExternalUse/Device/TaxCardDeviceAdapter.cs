using System;

namespace FaPiaoService.PellaTix.ExternalUse.Device
{
    class TaxCardDeviceAdapter:IDeviceInfoService
    {
        public bool QueryDevice(String sbkl, out DeviceService.DeviceInfo sbxx, out bool state, out string msg, out string errMsg)
        {
            errMsg = "";
            state = false;
            msg = "";
            sbxx = new DeviceService.DeviceInfo();
            ExternalInterface.HeBei.Device.TaxCardControl.SkDeviceInfo output;
            int r = ExternalInterface.HeBei.Device.TaxCardControl.Gateway.QueryDeviceInfo(out output);

            if (r > 0)
            {
                if(output.returncode=="0")
                {
                    state = true;
                    sbxx.DeviceNumber = output.SkDeviceNo;
                    sbxx.MachineNumber = output.ExtensionNo;
                    sbxx.TaxpayerId = output.TaxpayerId;
                    sbxx.CompanyName = output.TaxpayerName;
                    sbxx.TaxBureauName = output.TaxAuthorityName;
                    sbxx.TaxBureauCode = output.TaxAuthorityCode;
                    sbxx.VersionNumber = output.VersionNo;
                    sbxx.RegionSetting = output.RegionSetting;
                    foreach (ExternalInterface.HeBei.Device.TaxCardControl.InvoiceTypeInfo fplx in output.InvoiceTypes)
                    {
                        DeviceService.InvoiceType f = new DeviceService.InvoiceType();
                        f.InvoiceTypeCode = DeviceService.DeviceInfo.get_fplxdm(fplx.InvoiceTypeName, ref f.InvoiceTypeName);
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
