/*
 * Declares operations that verify or change a device key, each returning a bool with out state and
 * messages.
 */
namespace FaPiaoService.PellaTix.ExternalUse.Device
{
    partial interface IDeviceInfoService
    {
        bool VerifyDeviceKey(string sbkl, string sbbh, string qysh, out bool state, out string msg, out string errMsg);
        bool ChangeDeviceKey(string ysbkl, string xsbkl, string sbbh, string qysh, out bool state, out string msg, out string errMsg);
    }
}
