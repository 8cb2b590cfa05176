/*
 * Adapts the tax disk device to IDeviceInfoService: each method fills a request wrapper, passes it
 * to TaxDiskDevice.OperateDisk and turns the reply into the shared out parameters. Results come in
 * three layers. The return value tells whether the call itself completed, state tells whether the
 * device returned code "0", and msg or errMsg carries the text for whichever layer failed. The two
 * key methods send the same inputKLBG request and differ only in which keys go into ykl and xkl.
 */
using System;

namespace FaPiaoService.PellaTix.ExternalUse.Device
{
    class DiskDeviceAdapter: IDeviceInfoService
    {
        /// <summary>
        /// Returns false only when OperateDisk reports a nonzero code. A device-level rejection
        /// still returns true, with state false, msg set and sbxx left as a freshly created
        /// DeviceInfo.
        /// </summary>
        public bool QueryDeviceInfo(String sbkl,out DeviceRequestDispatcher.DeviceInfo sbxx, out bool state, out string msg,out string errMsg)
        {
            errMsg = "";
            state = false;
            msg = "";
            sbxx = new DeviceRequestDispatcher.DeviceInfo();


            ExternalInterface.HeBei.Device.TaxDiskDevice.business<ExternalInterface.HeBei.Device.TaxDiskDevice.bodyInput<ExternalInterface.HeBei.Device.TaxDiskDevice.DiskInfoQueryInput>> input = new ExternalInterface.HeBei.Device.TaxDiskDevice.business<ExternalInterface.HeBei.Device.TaxDiskDevice.bodyInput<ExternalInterface.HeBei.Device.TaxDiskDevice.DiskInfoQueryInput>>();
            // Only skpkl is set on the request.
            input.body.input.skpkl = sbkl;

            ExternalInterface.HeBei.Device.TaxDiskDevice.business<ExternalInterface.HeBei.Device.TaxDiskDevice.bodyOutput<ExternalInterface.HeBei.Device.TaxDiskDevice.DiskInfoQueryOutput>> output = new ExternalInterface.HeBei.Device.TaxDiskDevice.business<ExternalInterface.HeBei.Device.TaxDiskDevice.bodyOutput<ExternalInterface.HeBei.Device.TaxDiskDevice.DiskInfoQueryOutput>>();

            // Zero means the exchange with the device completed; the device's own verdict is in
            // returncode, checked next.
            int r = ExternalInterface.HeBei.Device.TaxDiskDevice.OperateDisk(input, out output);
            if (r == 0)
            {
                if (output.body.output.returncode == "0")
                {
                    state = true;
                    sbxx.DeviceNumber = output.body.output.skpbh;
                    sbxx.TaxpayerId = output.body.output.nsrsbh;
                    sbxx.TaxpayerName = output.body.output.nsrmc;
                    sbxx.TaxOfficeName = output.body.output.swjgmc;
                    sbxx.TaxOfficeCode = output.body.output.swjgdm;
                    sbxx.VersionNumber = output.body.output.bbh;
                    sbxx.RegionSetting = output.body.output.dqsz;
                    // fplxdm packs invoice type codes back to back, three characters each; a
                    // nine-character value yields three entries, read from offsets 0, 3 and 6.
                    for(int i=0; i< output.body.output.fplxdm.Length; i+=3)
                    {
                        DeviceRequestDispatcher.InvoiceTypeInfo fplx = new DeviceRequestDispatcher.InvoiceTypeInfo();
                        // get_fplxmc_sb returns the name for the three-character slice and writes
                        // the code into fplx.InvoiceTypeCode through the ref argument.
                        fplx.InvoiceTypeName = DeviceRequestDispatcher.DeviceInfo.get_fplxmc_sb(output.body.output.fplxdm.Substring(i, 3),ref fplx.InvoiceTypeCode);
                        sbxx.InvoiceTypes.Add(fplx);
                    }
                }
                else
                    msg = output.body.output.returnmsg;
                return true;
            }
            else
            {
                // errMsg is filled only here, when the call itself fails; msg stays empty in this
                // case.
                errMsg = "内部错误";
                return false;
            }
        }
        /// <summary>
        /// Checks a key by sending the same key-change request as ChangeDeviceKey, with sbkl as
        /// both the old key ykl and the new key xkl. A success code therefore means the device
        /// accepted the key while leaving it the same.
        /// </summary>
        public bool VerifyDeviceKey(String sbkl, String sbbh, String qysh, out bool state, out string msg, out string errMsg)
        {
            errMsg = "";
            state = false;
            msg = "";

            ExternalInterface.HeBei.Device.TaxDiskDevice.business < ExternalInterface.HeBei.Device.TaxDiskDevice.bodyInput<ExternalInterface.HeBei.Device.TaxDiskDevice.inputKLBG>> input = new ExternalInterface.HeBei.Device.TaxDiskDevice.business<ExternalInterface.HeBei.Device.TaxDiskDevice.bodyInput<ExternalInterface.HeBei.Device.TaxDiskDevice.inputKLBG>>();
            input.body.input.nsrsbh = qysh;
            input.body.input.sbbh = sbbh;
            input.body.input.xkl = sbkl;
            input.body.input.ykl = sbkl;

            ExternalInterface.HeBei.Device.TaxDiskDevice.business<ExternalInterface.HeBei.Device.TaxDiskDevice.bodyOutput<ExternalInterface.HeBei.Device.TaxDiskDevice.outputKLBG>> output = new ExternalInterface.HeBei.Device.TaxDiskDevice.business<ExternalInterface.HeBei.Device.TaxDiskDevice.bodyOutput<ExternalInterface.HeBei.Device.TaxDiskDevice.outputKLBG>>();

            int r = ExternalInterface.HeBei.Device.TaxDiskDevice.OperateDisk(input, out output);
            if (r == 0)
            {
                if (output.body.output.returncode == "0")
                    state = true;
                else
                    msg = output.body.output.returnmsg;
                return true;
            }
            else
            {
                errMsg = "内部错误";
                return false;
            }
        }
        /// <summary>
        /// ysbkl goes into ykl and xsbkl into xkl, while qysh and sbbh fill nsrsbh and sbbh as in
        /// VerifyDeviceKey.
        /// </summary>
        public bool ChangeDeviceKey(String ysbkl, String xsbkl, String sbbh, String qysh, out bool state, out string msg, out string errMsg)
        {
            errMsg = "";
            state = false;
            msg = "";

            ExternalInterface.HeBei.Device.TaxDiskDevice.business<ExternalInterface.HeBei.Device.TaxDiskDevice.bodyInput<ExternalInterface.HeBei.Device.TaxDiskDevice.inputKLBG>> input = new ExternalInterface.HeBei.Device.TaxDiskDevice.business<ExternalInterface.HeBei.Device.TaxDiskDevice.bodyInput<ExternalInterface.HeBei.Device.TaxDiskDevice.inputKLBG>>();
            input.body.input.nsrsbh = qysh;
            input.body.input.sbbh = sbbh;
            input.body.input.xkl = xsbkl;
            input.body.input.ykl = ysbkl;

            ExternalInterface.HeBei.Device.TaxDiskDevice.business<ExternalInterface.HeBei.Device.TaxDiskDevice.bodyOutput<ExternalInterface.HeBei.Device.TaxDiskDevice.outputKLBG>> output = new ExternalInterface.HeBei.Device.TaxDiskDevice.business<ExternalInterface.HeBei.Device.TaxDiskDevice.bodyOutput<ExternalInterface.HeBei.Device.TaxDiskDevice.outputKLBG>>();

            int r = ExternalInterface.HeBei.Device.TaxDiskDevice.OperateDisk(input, out output);
            if (r == 0)
            {
                if (output.body.output.returncode == "0")
                    state = true;
                else
                    msg = output.body.output.returnmsg;
                // True here means only that the device answered; callers must check state to learn
                // whether the key was changed.
                return true;
            }
            else
            {
                errMsg = "内部错误";
                return false;
            }
        }

    }
}
