/*
 * Contract for changing, verifying and querying device keys; each method returns a bool and
 * reports state, msg and errMsg through out parameters.
 */
namespace FaPiaoService.PellaTix.ExternalUse.Device
{
    internal interface IDeviceInfoService
    {
        bool ChangeDeviceKey(string ysbkl, string xsbkl, string sbbh, string qysh, out bool state, out string msg, out string errMsg);
        bool VerifyDeviceKey(string sbkl, string sbbh, string qysh, out bool state, out string msg, out string errMsg);
        bool QueryDeviceInfo(string sbkl, out DeviceRequestDispatcher.DeviceInfo sbxx, out bool state, out string msg, out string errMsg);
    }
}
