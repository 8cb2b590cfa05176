/*
 * Stand-in for the interop types of the tax certificate ActiveX control Cryp_Ctl.ocx (CryptCtl), with
 * the members GetDeviceMsg calls. It is no control: GetDeviceMsg creates it from its CLSID, which
 * only a Windows host with the control registered can do; here that creation fails and the caller
 * takes its own error path (the device's certificate calls go through cryp_api, stubs/Devices).
 */
using System.Runtime.InteropServices;

namespace Cryp_Ctl
{
    [ComImport, Guid("0A1F33F6-7B85-4B8E-9F6A-6C0F3E2B7C11"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface CryptCtl
    {
        void OpenDevice(string container, string csp, int flag, string reserved);
        void CloseDevice();
        void GetCertInfo(string cert, int type);
        void VerifyPin(string pin);
        void ChangePin(string oldPin, string newPin);
        int ErrCode { get; }
        string ErrMsg { get; }
        string strResult { get; }
    }
}
