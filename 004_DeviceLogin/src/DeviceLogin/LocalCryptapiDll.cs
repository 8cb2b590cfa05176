/*
 * The tax certificate on a device of the RSA providers, through the local certificate API
 * (cryp_api.dll): each call opens the first provider that finds a device, works and closes it.
 * When none does, ClientHello answers SM2Device, and DeviceLogin turns to the SM2 key (Sm2Clt).
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace DeviceLogin
{
    class LocalCryptapiDll : CtlInterface
    {
        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Crypt_OpenDevice(ref IntPtr device, string container, string csp, int flag, int reserved);

        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Crypt_CloseDevice(IntPtr device);

        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Crypt_ReadCert(IntPtr device, byte[] cert, ref int certLen);

        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Crypt_VerifyPin(IntPtr device, string pin);

        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Crypt_ClientHello(IntPtr device, byte[] clientHello, ref int clientHelloLen);

        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Crypt_ClientAuth(IntPtr device, byte[] serverPacket, int serverPacketLen, byte[] clientAuthCode, ref int clientAuthCodeLen);

        [DllImport("cryp_api.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr Crypt_GetErrorMsg(int errCode);

        public const int SM2Device = 36;
        static readonly string[] csps = { "Alritec Cryptographic Service Provider V1.0", "NISEC CSP V1.0", "ExcelSecu CSP For Ctax V5.0", "Watchdata CSP v4.0", "HaiTai Cryptographic Service Provider 20203" };
        static readonly object _lock = new object();
        public static readonly LocalCryptapiDll Instance = new LocalCryptapiDll();

        private LocalCryptapiDll() { }

        static IntPtr Open()
        {
            foreach (string csp in csps)
            {
                IntPtr device = IntPtr.Zero;
                if (Crypt_OpenDevice(ref device, "CTAS0002        ", csp, 1, 0) == 0) return device;
            }
            return IntPtr.Zero;
        }

        public int ClientHello(string certPwd, out string nsrsbh, out string clientHello, out string errMsg)
        {
            nsrsbh = null;
            clientHello = null;
            errMsg = "";
            int err;
            lock (_lock)
            {
                IntPtr device = Open();
                if (device == IntPtr.Zero) return SM2Device;
                try
                {
                    byte[] buf = new byte[8192];
                    int len = buf.Length;
                    err = Crypt_ReadCert(device, buf, ref len);
                    if (err == 0) err = decodecert.GetCertInfo(buf.Take(len).ToArray(), 71, out nsrsbh);
                    if (err == 0) err = Crypt_VerifyPin(device, certPwd);
                    if (err == 0)
                    {
                        len = buf.Length;
                        err = Crypt_ClientHello(device, buf, ref len);
                        if (err == 0) clientHello = BitConverter.ToString(buf, 0, len).Replace("-", "");
                    }
                }
                finally
                {
                    Crypt_CloseDevice(device);
                }
            }
            if (err != 0) errMsg = Marshal.PtrToStringAnsi(Crypt_GetErrorMsg(err));
            return err;
        }

        public int ClientAuth(string certPwd, string serverPacket, out string clientAuthCode, out string errMsg)
        {
            clientAuthCode = null;
            errMsg = "";
            int err = 1;
            lock (_lock)
            {
                IntPtr device = Open();
                if (device != IntPtr.Zero)
                {
                    try
                    {
                        err = Crypt_VerifyPin(device, certPwd);
                        if (err == 0)
                        {
                            byte[] packet = Enumerable.Range(0, serverPacket.Length / 2).Select(i => Convert.ToByte(serverPacket.Substring(i * 2, 2), 16)).ToArray();
                            byte[] buf = new byte[4096];
                            int len = buf.Length;
                            err = Crypt_ClientAuth(device, packet, packet.Length, buf, ref len);
                            if (err == 0) clientAuthCode = BitConverter.ToString(buf, 0, len).Replace("-", "");
                        }
                    }
                    finally
                    {
                        Crypt_CloseDevice(device);
                    }
                }
            }
            if (err != 0) errMsg = Marshal.PtrToStringAnsi(Crypt_GetErrorMsg(err));
            return err;
        }
    }
}
