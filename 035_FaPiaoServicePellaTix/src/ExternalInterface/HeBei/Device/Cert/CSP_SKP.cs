/*
 * Opens an SKP device through the NISEC CSP provider and supplies Driver_SKP on first access,
 * which the base constructor checks and installs before any device call.
 */
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Driver;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Cert
{
    internal class CSP_SKP: cryp_api
    {
        protected override Driver.Driver_Device Driver
        {
            get
            {
                if (driver == null)
                {
                    driver = new Driver_SKP();
                }
                return base.Driver;
            }
        }

        protected override int OpenDevice()
        {
            return Crypt_OpenDevice(ref devicePtr, "CTAS0002        ", "NISEC CSP V1.0", 1, 0);
        }

    }
}
