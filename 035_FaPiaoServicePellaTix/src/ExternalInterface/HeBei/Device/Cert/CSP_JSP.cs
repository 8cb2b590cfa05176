/*
 * Opens a JSP device through the Alritec CSP provider and supplies Driver_JSP on first access, so
 * the CSP_Device constructor checks and installs that driver.
 */
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Driver;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Cert
{
    internal class CSP_JSP: cryp_api
    {
        protected override Driver.Driver_Device Driver
        {
            get
            {
                // The first access happens inside the base constructor, which is why the driver is
                // created here rather than in a field initialiser.
                if (driver == null)
                {
                    driver = new Driver_JSP();
                }
                return base.Driver;
            }
        }

        protected override int OpenDevice()
        {
            return Crypt_OpenDevice(ref devicePtr, "CTAS0002        ", "Alritec Cryptographic Service Provider V1.0", 1, 0);
        }
    }
}
