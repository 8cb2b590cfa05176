namespace FaPiaoService.PellaTix.ExternalUse.Device
{
    interface IDeviceInfoService
    {
        bool QueryDevice(string sbkl, out DeviceService.DeviceInfo sbxx, out bool state, out string msg, out string errMsg);
        bool VerifyDeviceKey(string sbkl, string sbbh, string qysh, out bool state, out string msg, out string errMsg);
        bool ChangeDeviceKey(string ysbkl, string xsbkl, string sbbh, string qysh, out bool state, out string msg, out string errMsg);
    }
}
