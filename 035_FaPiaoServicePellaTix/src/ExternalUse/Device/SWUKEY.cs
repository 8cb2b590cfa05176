/*
 * Implements IDeviceInfoService on top of the SWUkeyC singleton. QueryDeviceInfo reads the
 * inserted device and copies its fields into a DeviceInfo. VerifyDeviceKey and ChangeDeviceKey
 * first run that query to confirm that the inserted device number equals sbbh, then call the
 * device's key check or key change. Each method reports in three layers: the return value is false
 * only when a SWUkeyC call returns a code of zero or below, state tells whether the device
 * answered with returncode "0", and msg or errMsg carry the device's message or the internal
 * failure text.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;

namespace FaPiaoService.PellaTix.ExternalUse.Device
{
    class SWUKEY : IDeviceInfoService
    {
        public bool QueryDeviceInfo(string sbkl, out DeviceRequestDispatcher.DeviceInfo sbxx, out bool state, out string msg, out string errMsg)
        {
            sbxx = new DeviceRequestDispatcher.DeviceInfo();
            errMsg = "";
            state = false;
            msg = "";
            int code;
            SWUkeyC.SKSBXX rtV;
            // A null key is sent as an empty string; apart from that, both branches make the same
            // call.
            if (!string.IsNullOrEmpty(sbkl) )
            {
                code = SWUkeyC.Ins.SKSBXXCX(sbkl, out rtV);
            }
            else
                code = SWUkeyC.Ins.SKSBXXCX("", out rtV);
            // A positive code only means the call went through; the device's own verdict is read
            // from returncode below.
            if (code>0)
            {
                if (rtV.returncode == "0")
                {
                    state = true;
                    sbxx.DeviceNumber = rtV.sbbh;
                    sbxx.TaxpayerId = rtV.nsrsbh;
                    sbxx.TaxpayerName = rtV.nsrmc;
                    sbxx.TaxOfficeName = rtV.swjgmc;
                    sbxx.TaxOfficeCode = rtV.swjgdm;
                    sbxx.VersionNumber = rtV.bbh;
                    sbxx.RegionSetting = rtV.dqsz;
                    // get_fplxmc_sb turns each raw invoice type code into a name and writes the
                    // matching code back into fplx through ref.
                    foreach (var fplxdm in rtV.fplxdm)
                    {
                        DeviceRequestDispatcher.InvoiceTypeInfo fplx = new DeviceRequestDispatcher.InvoiceTypeInfo();
                        fplx.InvoiceTypeName = DeviceRequestDispatcher.DeviceInfo.get_fplxmc_sb(fplxdm, ref fplx.InvoiceTypeCode);
                        sbxx.InvoiceTypes.Add(fplx);
                    }
                }
                else
                    msg = rtV.returnmsg;
                // Returns true even when the device refused, so callers must also check state.
                return true;
            }
            else
            {
                errMsg = "内部错误";
                return false;
            }
        }
        public bool VerifyDeviceKey(string sbkl, string sbbh, string qysh, out bool state, out string msg, out string errMsg)
        {
            errMsg = "";
            DeviceRequestDispatcher.DeviceInfo sbxx;
            state = false;
            msg = "";
            // The device-number check runs only when the query returned state true; if the query
            // returned state false, the method still goes on to SBKLJY.
            if (!QueryDeviceInfo(sbkl, out sbxx, out state, out msg, out errMsg))
                return false;
            else if (state && sbxx.DeviceNumber != sbbh)
            {
                errMsg = "请求的设备编号与插入的不一致";
                return false;
            }
            int code;
            DeviceBase.ResponseModel rtV;
            // state is reset so that it reflects only the SBKLJY result, not the earlier query.
            state = false;
            code=SWUkeyC.Ins.SBKLJY(sbkl, out rtV);
            if (code > 0)
            {
                if (rtV.returncode == "0")
                    state = true;
                else
                    msg = rtV.returnmsg;
                return true;
            }
            else
            {
                errMsg = "内部错误";
                return false;
            }
        }
        public bool ChangeDeviceKey(string ysbkl, string xsbkl, string sbbh, string qysh, out bool state, out string msg, out string errMsg)
        {
            errMsg = "";
            DeviceRequestDispatcher.DeviceInfo sbxx;
            state = false;
            msg = "";
            // Same guard as in VerifyDeviceKey, run with the old key ysbkl before SBKLBG is called
            // with both keys.
            if (!QueryDeviceInfo(ysbkl, out sbxx, out state, out msg, out errMsg))
                return false;
            else if (state && sbxx.DeviceNumber != sbbh)
            {
                errMsg = "请求的设备编号与插入的不一致";
                return false;
            }
            int code;
            DeviceBase.ResponseModel rtV;
            state = false;
            code = SWUkeyC.Ins.SBKLBG(ysbkl, xsbkl, out rtV);
            if (code>0)
            {
                if (rtV.returncode == "0")
                    state = true;
                else
                    msg = rtV.returnmsg;
                return true;
            }
            errMsg = "内部错误";
            return false;
        }
    }
}
