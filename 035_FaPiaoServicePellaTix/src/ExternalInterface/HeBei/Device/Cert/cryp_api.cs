/*
 * CSP_Device over the tax certificate API (cryp_api.dll): a subclass only opens its provider
 * through Crypt_OpenDevice into devicePtr; the other primitives are the same for every provider.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Cert
{
    internal abstract class cryp_api : CSP_Device
    {
        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        protected static extern int Crypt_OpenDevice(ref IntPtr device, string container, string csp, int flag, int reserved);

        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Crypt_CloseDevice(IntPtr device);

        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Crypt_ReadCert(IntPtr device, byte[] cert, ref int certLen);

        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Crypt_VerifyPin(IntPtr device, string pin);

        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Crypt_ChangePin(IntPtr device, string oldPin, string newPin);

        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Crypt_ClientHello(IntPtr device, byte[] clientHello, ref int clientHelloLen);

        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Crypt_ClientAuth(IntPtr device, byte[] serverPacket, int serverPacketLen, byte[] clientAuthCode, ref int clientAuthCodeLen);

        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr Crypt_GetErrorMsg(int errCode);

        protected IntPtr devicePtr = IntPtr.Zero;

        protected override int CloseDevice()
        {
            int err = Crypt_CloseDevice(devicePtr);
            devicePtr = IntPtr.Zero;
            return err;
        }

        protected override string GetErrorMsg(int errCode)
        {
            return Marshal.PtrToStringAnsi(Crypt_GetErrorMsg(errCode));
        }

        protected override int VerifyPin(string zskl)
        {
            return Crypt_VerifyPin(devicePtr, zskl);
        }

        protected override int ChangePin(string yzskl, string xzskl)
        {
            return Crypt_ChangePin(devicePtr, yzskl, xzskl);
        }

        protected override int ReadCert(out byte[] certData)
        {
            certData = new byte[8192];
            int len = certData.Length;
            int err = Crypt_ReadCert(devicePtr, certData, ref len);
            certData = err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED ? certData.Take(len).ToArray() : null;
            return err;
        }

        protected override int ClientHello(out byte[] clientHello)
        {
            clientHello = new byte[4096];
            int len = clientHello.Length;
            int err = Crypt_ClientHello(devicePtr, clientHello, ref len);
            clientHello = err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED ? clientHello.Take(len).ToArray() : null;
            return err;
        }

        protected override int ClientAuth(byte[] serverPacket, out byte[] clientAuthCode)
        {
            clientAuthCode = new byte[4096];
            int len = clientAuthCode.Length;
            int err = Crypt_ClientAuth(devicePtr, serverPacket, serverPacket.Length, clientAuthCode, ref len);
            clientAuthCode = err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED ? clientAuthCode.Take(len).ToArray() : null;
            return err;
        }
    }

    /// <summary>
    /// 证书接口返回码
    /// </summary>
    internal static class CRYPT_ERR_System
    {
        public const int CRYPT_ERR_SUCCEED = 0;
    }

    /// <summary>
    /// 税务证书服务：已停止时启动，使设备可被打开；每个进程只查一次
    /// </summary>
    internal static class CHINATAX_CRYPT
    {
        static bool checkd = false;

        public static void CheckAndUnlockChinatax()
        {
            if (checkd)
                return;
            checkd = true;
            try
            {
                using (System.ServiceProcess.ServiceController sc = new System.ServiceProcess.ServiceController("CHINATAX_CRYPT"))
                {
                    if (sc.Status == System.ServiceProcess.ServiceControllerStatus.Stopped)
                        sc.Start();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
