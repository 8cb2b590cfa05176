/*
 * Wraps a C++ class exported by Sm2Clt.dll. The private constructor passes a 208-byte managed
 * buffer to the library constructor and keeps the returned pointer, which every later ThisCall
 * import receives as its first argument. The overrides supply CSP_Device's hooks in the numbered
 * order of the comments: open the key, build the client hello, answer the server packet with an
 * auth code, read the certificate, then verify or change the PIN, with error text on request.
 * Dispose closes the key and destroys the native object, while the finalizer only destroys it.
 */
using System;
using System.Linq;
using System.Web;
using System.Runtime.InteropServices;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Cert;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Driver;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device
{
    /// <summary>
    /// 商密服务程序接口
    /// Sm2Clt
    /// </summary>
    internal class Sm2Clt : CSP_Device, IDisposable
    {
        // 1. 加载动态库
        // 2. 声明函数
        // 3. 映射函数
        // 4. 调用函数

        #region P/Invoke

        [DllImport("Sm2Clt.dll", EntryPoint = "?fnSm2Clt@@YAHXZ", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int fnSm2Clt();

        /// <summary>
        /// The constructor import receives the buffer as the object's storage, and the destructor
        /// import takes back the pointer it returned.
        /// </summary>
        [DllImport("Sm2Clt.dll", EntryPoint = "??0CSm2Clt@@QAE@XZ", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
        private static extern IntPtr CSm2Clt(byte[] thisPtr);

        [DllImport("Sm2Clt.dll", EntryPoint = "??1CSm2Clt@@QAE@XZ", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
        private static extern int CSm2CltDestroy(IntPtr thisPtr);

        [DllImport("Sm2Clt.dll", EntryPoint = "?OpenUsbkey@CSm2Clt@@QAEHPAD00@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
        private static extern int OpenUsbkey(IntPtr thisPtr, int a2_0, [MarshalAs(UnmanagedType.LPStr)] string strContainer, int a4_0);

        [DllImport("Sm2Clt.dll", EntryPoint = "?CloseUsbkey@CSm2Clt@@QAEHXZ", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
        private static extern int CloseUsbkey(IntPtr thisPtr);

        [DllImport("Sm2Clt.dll", EntryPoint = "?SignData@CSm2Clt@@QAEHPAEK0AAKKK@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
        private static extern int SignData(IntPtr thisPtr, byte[] a2, int a2_len, byte[] Blocka_0x2000u, ref int Size_0x2000u, uint a6_0, int a7_0x17u);

        [DllImport("Sm2Clt.dll", EntryPoint = "?VerifySign@CSm2Clt@@QAEHPAEK0K0KK@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
        private static extern int VerifySign(IntPtr thisPtr, byte[] a2, int a2_len, byte[] a4, int a4_len, int a6_0, int a7_0, int a8_0);

        /// <summary>
        /// For the buffer imports, the ref int goes in as the buffer's capacity and comes back
        /// holding the length actually written; the wrappers below trim their results to that
        /// length.
        /// </summary>
        [DllImport("Sm2Clt.dll", EntryPoint = "?ClientHello@CSm2Clt@@QAEHPAEAAKK@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
        private static extern int ClientHello(IntPtr thisPtr, byte[] clientHello, ref int clientHelloLen, int a4_0);

        [DllImport("Sm2Clt.dll", EntryPoint = "?ClientAuth@CSm2Clt@@QAEHPAEK0AAK@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
        private static extern int ClientAuth(IntPtr thisPtr, byte[] serverPacket, int serverPacketLen, byte[] clientAuthCode, ref int clientAuthCodeLen);

        [DllImport("Sm2Clt.dll", EntryPoint = "?ReadCert@CSm2Clt@@QAEHPAEAAKK@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
        private static extern int ReadCert(IntPtr thisPtr, byte[] cert, ref int certLen, int flag_2);

        [DllImport("Sm2Clt.dll", EntryPoint = "?GetCertInfo@CSm2Clt@@QAEHPAEKKPADAAK@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
        private static extern int GetCertInfo(IntPtr thisPtr, byte[] cert, int certLen, int type, byte[] info, ref int infoLen);

        [DllImport("Sm2Clt.dll", EntryPoint = "?VerifyPin@CSm2Clt@@QAEHPAD@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
        private static extern int VerifyPin(IntPtr thisPtr, [MarshalAs(UnmanagedType.LPStr)]string zskl);

        [DllImport("Sm2Clt.dll", EntryPoint = "?ChangePin@CSm2Clt@@QAEHPAD0@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
        private static extern int ChangePin(IntPtr thisPtr, [MarshalAs(UnmanagedType.LPStr)]string yzskl, [MarshalAs(UnmanagedType.LPStr)]string xzskl);

        /// <summary>
        /// Returns a pointer to an ANSI string, which GetErrorMsg copies into a managed string.
        /// </summary>
        [DllImport("Sm2Clt.dll", EntryPoint = "?Err2Str@CSm2Clt@@QAEPADH@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
        private static extern IntPtr Err2Str(IntPtr thisPtr, int errCode);

        #endregion

        private static readonly object _lock = new object();
        /// <summary>
        /// The buffer is a field so it lives as long as the instance that holds the native pointer.
        /// </summary>
        private byte[] data = new byte[208];
        private GCHandle dataHandle;
        private IntPtr ptr = IntPtr.Zero;

        private static Sm2Clt instance = null;

        /// <summary>
        /// Double-checked locking as in the other device classes: only the first caller that finds
        /// the field null creates the instance.
        /// </summary>
        public static Sm2Clt Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                            instance = new Sm2Clt();
                    }
                }

                return instance;
            }
        }

        private Sm2Clt()
        {
            dataHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
            ptr = CSm2Clt(data);
        }

        ~Sm2Clt()
        {
            // The zero test and reset make the destroy run at most once, whether Dispose or the
            // finalizer runs first.
            if (ptr != IntPtr.Zero)
            {
                CSm2CltDestroy(ptr);
                ptr = IntPtr.Zero;
                if (dataHandle.IsAllocated)
                    dataHandle.Free();
            }
        }

        /// <summary>
        /// 销毁释放资源
        /// </summary>
        public void Dispose()
        {
            // The key is closed first because CloseUsbkey still needs the live object pointer.
            CloseDevice();

            if (ptr != IntPtr.Zero)
            {
                CSm2CltDestroy(ptr);
                ptr = IntPtr.Zero;
                if (dataHandle.IsAllocated)
                    dataHandle.Free();
            }
        }

        protected override Driver_Device Driver
        {
            get
            {
                // Lazily stores a Driver_SWUKey in the inherited field the first time, then defers
                // to the base getter.
                if (driver == null)
                {
                    driver = new Driver_SWUKey();
                }

                return base.Driver;
            }
        }

        // 1. 打开Key
        protected override int OpenDevice()
        {
            // Opens a fixed container name; the other two arguments are always zero.
            return OpenUsbkey(ptr, 0, "//SM2/SM2CONTAINER0002", 0);
        }

        // 1. 关闭Key
        protected override int CloseDevice()
        {
            return CloseUsbkey(ptr);
        }

        // 2. 生成客户端 Hello 报文
        protected override int ClientHello(out byte[] clientHello)
        {
            // Capacity is 4096 bytes. For example, if the library reports 300 bytes, the result is
            // the first 300; any nonzero return sets the output to null, so callers must check ret
            // before using the array.
            clientHello = new byte[4096];
            int clientHelloLen = clientHello.Length;
            int ret = ClientHello(ptr, clientHello, ref clientHelloLen, 0);
            if (ret == 0)
            {
                clientHello = clientHello.Take(clientHelloLen).ToArray();
            }
            else
            {
                clientHello = null;
            }
            return ret;
        }

        // 3. 生成客户端认证码
        protected override int ClientAuth(byte[] serverPacket, out byte[] clientAuthCode)
        {
            clientAuthCode = new byte[4096];
            int clientAuthCodeLen = clientAuthCode.Length;
            // serverPacket must not be null, because its Length is read before the native call.
            int ret = ClientAuth(ptr, serverPacket, serverPacket.Length, clientAuthCode, ref clientAuthCodeLen);
            if (ret == 0)
            {
                clientAuthCode = clientAuthCode.Take(clientAuthCodeLen).ToArray();
            }
            else
            {
                clientAuthCode = null;
            }
            return ret;
        }

        // 4. 读取证书
        protected override int ReadCert(out byte[] cert)
        {
            // The certificate buffer is larger, 8192 bytes, and the last argument is always 2; the
            // result is trimmed or nulled the same way as for ClientHello.
            cert = new byte[8192];
            int certLen = cert.Length;
            int ret = ReadCert(ptr, cert, ref certLen, 2);
            if (ret == 0)
            {
                cert = cert.Take(certLen).ToArray();
            }
            else
            {
                cert = null;
            }
            return ret;
        }

        // 6. 证书口令有效性认证
        protected override int VerifyPin(string zskl)
        {
            return VerifyPin(ptr, zskl);
        }

        // 7. 更改口令
        protected override int ChangePin(string yzskl, string xzskl)
        {
            return ChangePin(ptr, yzskl, xzskl);
        }

        // 8. 返回错误信息
        protected override string GetErrorMsg(int errCode)
        {
            // The library's message is copied into a managed string, and jing_hua is then applied
            // to that copy.
            return Marshal.PtrToStringAnsi(Err2Str(ptr, errCode)).jing_hua();
        }
    }
}
