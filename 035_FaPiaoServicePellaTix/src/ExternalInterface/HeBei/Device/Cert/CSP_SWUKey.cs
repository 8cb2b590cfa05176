/*
 * Opens a SWUKey device with its own container and CSP names, and with a different fourth argument
 * than JSP and SKP. Supplies Driver_SWUKey on first access for the base constructor to check.
 */
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Driver;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Cert
{
    internal class CSP_SWUKey: cryp_api
    {
        protected override Driver.Driver_Device Driver
        {
            get
            {
                if (driver == null)
                {
                    driver = new Driver_SWUKey();
                }
                return base.Driver;
            }
        }

        protected override int OpenDevice()
        {
            return Crypt_OpenDevice(ref devicePtr, "SM2CONTAINER0002", "SWUKey CSP V1.0", 2050, 0);
        }
    }
}
