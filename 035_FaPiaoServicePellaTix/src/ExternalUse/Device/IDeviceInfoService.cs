/*
 * Contract for changing, verifying and querying device keys; each method returns a bool and
 * reports state, msg and errMsg through out parameters.
 */
namespace FaPiaoService.PellaTix.ExternalUse.Device
{
    internal partial interface IDeviceInfoService
    {
        bool QueryDeviceInfo(string sbkl, out DeviceRequestDispatcher.DeviceInfo sbxx, out bool state, out string msg, out string errMsg);
    }
}
