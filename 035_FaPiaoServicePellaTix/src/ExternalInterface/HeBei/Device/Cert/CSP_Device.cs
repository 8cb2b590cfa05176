/*
 * Wraps a tax security device in one open, operate, close pattern. Each public operation takes a
 * process-wide lock, opens the device through the subclass's OpenDevice, runs one or more
 * primitive calls and closes it in a finally block. Subclasses supply only the primitives, which
 * return integer codes compared against CRYPT_ERR_System.CRYPT_ERR_SUCCEED; on any other code the
 * wrapper turns it into text with GetErrorMsg. CreateInstance picks the subclass from a
 * DeviceType, and the constructor checks the driver before any device call. CertInfo holds fields
 * read from the device certificate and derives the device number, region code and device type from
 * them.
 */
using System;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Driver;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Cert
{
    /// <summary>
    /// The abstract primitives are protected and are only called here between a successful
    /// OpenDevice and the matching CloseDevice.
    /// </summary>
    internal abstract class CSP_Device
    {
        #region "Device CSP API" 

        protected abstract int OpenDevice();

        /// <summary>
        /// Stays null in the base class; subclasses fill it on first access in their Driver
        /// override.
        /// </summary>
        protected Driver.Driver_Device driver = null;

        protected virtual Driver.Driver_Device Driver { get { return driver; } }

        /// <summary>
        /// Driver is virtual, so this base constructor already runs the subclass override that
        /// creates the concrete driver; a null Driver skips the install step.
        /// </summary>
        protected CSP_Device()
        {
            if (Driver != null) Driver.CheckAndSetupDriver();
            CHINATAX_CRYPT.CheckAndUnlockChinatax();
        }

        protected abstract int CloseDevice();

        protected abstract string GetErrorMsg(int errCode);

        protected abstract int VerifyPin(string zskl);

        protected abstract int ChangePin(string yzskl, string xzskl);

        protected abstract int ReadCert(out byte[] certData);

        protected abstract int ClientHello(out byte[] clientHello);

        protected abstract int ClientAuth(byte[] serverPacket, out byte[] clientAuthCode);

        /// <summary>
        /// JSP, SKP and UKEY get a new object, so their constructor reruns the driver check on
        /// every call. SWUKEY takes Sm2Clt.Instance instead. Any other value, including UNKNOW,
        /// throws.
        /// </summary>
        public static CSP_Device CreateInstance(DeviceType deviceType)
        {
            CSP_Device cspDevice;
            switch (deviceType)
            {
                case DeviceType.JSP:
                    cspDevice = new CSP_JSP();
                    break;
                case DeviceType.SKP:
                    cspDevice = new CSP_SKP();
                    break;
                case DeviceType.SWUKEY:
                    cspDevice = Sm2Clt.Instance;
                    break;
                case DeviceType.UKEY:
                    cspDevice = new CSP_UKEY();
                    break;
                default:
                    throw new Exception("错误的设备类型" + deviceType.ToString());
            }
            return cspDevice;
        }

        /// <summary>
        /// Hex-string form of the primitive; the output string is null whenever the code is not
        /// success.
        /// </summary>
        protected int ClientHello(out string clientHello)
        {
            byte[] bclientHello;
            int err = ClientHello(out bclientHello);
            if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
            {
                clientHello = System.ConvertEx.BytesToHex(bclientHello);
            }
            else
            {
                clientHello = null;
            }

            return err;
        }

        /// <summary>
        /// Converts the hex server packet to bytes before the primitive and converts the reply back
        /// to hex; on failure the output string is null.
        /// </summary>
        protected int ClientAuth(string serverPacket, out string clientAuthCode)
        {
            byte[] bclientAuthCode;
            int err = ClientAuth(System.ConvertEx.HexToBytes(serverPacket), out bclientAuthCode);
            if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
            {
                clientAuthCode = System.ConvertEx.BytesToHex(bclientAuthCode);
            }
            else
            {
                clientAuthCode = null;
            }

            return err;
        }

        public int GetCertInfo(byte[] certData, int type, out string certInfo)
        {
            return decodecert.GetCertInfo(certData, type, out certInfo);
        }

        /// <summary>
        /// certInfo is always a new, non-null object on return, even when a read fails.
        /// </summary>
        public int GetCertInfo(byte[] certData, out CertInfo certInfo)
        {
            certInfo = new CertInfo();
            int err = decodecert.GetCertInfo(certData, 25, out certInfo.swjgmc);
            if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED) err = decodecert.GetCertInfo(certData, 27, out certInfo.qymc);
            if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED) err = decodecert.GetCertInfo(certData, 70, out certInfo.zsSbbh);
            if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED) err = decodecert.GetCertInfo(certData, 71, out certInfo.qysh);
            if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED) err = decodecert.GetCertInfo(certData, 83, out certInfo.swjgdm);

            return err;
        }

        /// <summary>
        /// Lock-free helper that assumes the device is already open; certInfo is null only when
        /// reading the raw certificate fails.
        /// </summary>
        int ReadCertInfo(out CertInfo certInfo)
        {
            byte[] bCertData;
            int err = ReadCert(out bCertData);
            if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
            {
                err = GetCertInfo(bCertData, out certInfo);
            }
            else
            {
                certInfo = null;
            }
            return err;
        }

        /// <summary>
        /// errMsg stays empty on success. If OpenDevice fails, the device is not closed and
        /// ReadCert is never tried.
        /// </summary>
        public int ReadCert(out byte[] certData, out string errMsg)
        {
            certData = null;
            errMsg = "";
            int err = -1;
            // _lock is static, so this serialises device sessions across all instances and device
            // types in the process.
            lock (_lock)
            {
                err = OpenDevice();
                if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                {
                    try
                    {
                        err = ReadCert(out certData);
                    }
                    finally
                    {
                        // Runs even if ReadCert throws, so this method never leaves the device
                        // open.
                        CloseDevice();
                    }
                }
            }
            if (err != CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
            {
                errMsg = GetErrorMsg(err);
            }
            return err;
        }

        /// <summary>
        /// Same session pattern as ReadCert, but decodes the certificate into a CertInfo inside the
        /// open session.
        /// </summary>
        public int ReadCertInfo(out CertInfo certInfo, out string errMsg)
        {
            certInfo = null;
            errMsg = "";
            int err = -1;
            lock (_lock)
            {
                err = OpenDevice();
                if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                {
                    try
                    {
                        err = ReadCertInfo(out certInfo);
                    }
                    finally
                    {
                        CloseDevice();
                    }
                }
            }
            if (err != CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
            {
                errMsg = GetErrorMsg(err);
            }
            return err;
        }

        /// <summary>
        /// When both arguments are blank, no certificate is read. qysh is compared trimmed and
        /// case-insensitively; sbbh is trimmed but case-sensitive, and is matched against the
        /// 12-character tail that CertInfo.sbbh returns.
        /// </summary>
        bool ReadCertAndCheck(string qysh, string sbbh, out string errMsg)
        {
            errMsg = "";
            if (!String.IsNullOrWhiteSpace(qysh) || !String.IsNullOrWhiteSpace(sbbh))
            {
                CertInfo certInfo;
                int err = ReadCertInfo(out certInfo);
                if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                {
                    if (!String.IsNullOrWhiteSpace(qysh) && qysh.Trim().ToUpper() != certInfo.qysh.Trim().ToUpper())
                    {
                        errMsg = String.Format("请求的企业税号{0}跟插入设备的企业税号{1}不一致!", qysh, certInfo.qysh);
                        return false;
                    }

                    if (!String.IsNullOrWhiteSpace(sbbh) && sbbh.Trim() != certInfo.sbbh.Trim())
                    {
                        errMsg = String.Format("请求的设备编号{0}跟插入设备的设备编号{1}不一致!", sbbh, certInfo.sbbh);
                        return false;
                    }
                }
                else
                {
                    errMsg = GetErrorMsg(err);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// qysh and sbbh default to empty, which skips the identity check so only zskl is verified.
        /// </summary>
        public int VerifyPin(out string errMsg, string zskl, string qysh = "", string sbbh = "")
        {
            errMsg = "";
            int err = -1;
            lock (_lock)
            {
                err = OpenDevice();
                if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                {
                    try
                    {
                        if (!ReadCertAndCheck(qysh, sbbh, out errMsg))
                        {
                            // Returning here still runs the finally close. It also bypasses the
                            // GetErrorMsg step, so errMsg keeps the mismatch text.
                            return -1;
                        }
                        err = VerifyPin(zskl);
                    }
                    finally
                    {
                        CloseDevice();
                    }
                }
            }
            if (err != CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
            {
                errMsg = GetErrorMsg(err);
            }
            return err;
        }

        /// <summary>
        /// Same flow as VerifyPin: the identity check runs in the open session before
        /// ChangePin(yzskl, xzskl).
        /// </summary>
        public int ChangePin(out string errMsg,string yzskl, string xzskl, string qysh = "", string sbbh = "")
        {
            errMsg = "";
            int err = -1;
            lock (_lock)
            {
                err = OpenDevice();
                if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                {
                    try
                    {
                        if(!ReadCertAndCheck(qysh, sbbh, out errMsg))
                        {
                            return -1;
                        }
                        err = ChangePin(yzskl, xzskl);
                    }
                    finally
                    {
                        CloseDevice();
                    }
                }
            }
            if (err != CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
            {
                errMsg = GetErrorMsg(err);
            }
            return err;
        }

        /// <summary>
        /// The PIN must verify before ClientHello runs, and both happen in the same open session.
        /// </summary>
        int ClientHello(string certPwd, out string clientHello, out string errMsg)
        {
            clientHello = null;
            errMsg = "";
            int err = -1;
            lock (_lock)
            {
                err = OpenDevice();
                if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                {
                    try
                    {
                        err = VerifyPin(certPwd);
                        if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                        {
                            err = ClientHello(out clientHello);
                        }
                    }
                    finally
                    {
                        CloseDevice();
                    }
                }
            }
            if (err != CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
            {
                errMsg = GetErrorMsg(err);
            }
            return err;
        }

        /// <summary>
        /// Reads nsrsbh from certificate item 71, the same item GetCertInfo stores as qysh, before
        /// verifying the PIN. Any failing step stops the chain, and nsrsbh may already be set when
        /// a later step fails.
        /// </summary>
        internal int ClientHello(string certPwd, out string nsrsbh, out string clientHello, out string errMsg)
        {
            nsrsbh = null;
            clientHello = null;
            errMsg = "";
            int err = -1;
            lock (_lock)
            {
                err = OpenDevice();
                if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                {
                    try
                    {
                        byte[] certData;
                        err = ReadCert(out certData);
                        if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                        {
                            err = GetCertInfo(certData, 71, out nsrsbh);
                            if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                            {
                                err = VerifyPin(certPwd);
                                if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                                {
                                    err = ClientHello(out clientHello);
                                }
                            }
                        }
                    }
                    finally
                    {
                        CloseDevice();
                    }
                }
            }
            if (err != CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
            {
                errMsg = GetErrorMsg(err);
            }
            return err;
        }

        /// <summary>
        /// Verifies the PIN and answers serverPacket in one open session.
        /// </summary>
        internal int ClientAuth(string certPwd, string serverPacket, out string clientAuthCode, out string errMsg)
        {
            clientAuthCode = null;
            errMsg = "";
            int err = -1;
            lock (_lock)
            {
                err = OpenDevice();
                if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                {
                    try
                    {
                        err = VerifyPin(certPwd);
                        if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                        {
                            err = ClientAuth(serverPacket, out clientAuthCode);
                        }
                    }
                    finally
                    {
                        CloseDevice();
                    }
                }
            }
            if (err != CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
            {
                errMsg = GetErrorMsg(err);
            }
            return err;
        }

        /// <summary>
        /// A callback that returns false aborts the exchange and leaves its own errMsg in place.
        /// </summary>
        public delegate bool CallBackCertInfo(CertInfo certInfo,out string errMsg);
        public delegate bool CallBackClientHello(string clientHello,out string serverPacket, out string errMsg);
        /// <summary>
        /// Runs the whole handshake in one locked session: an optional certificate read and
        /// callback veto, PIN verification, ClientHello, a callback that turns the hello into a
        /// server packet, then ClientAuth on that packet.
        /// </summary>
        public int ClinetHelloAuth(out string errMsg,out string clientAuthCode, string certPwd, CallBackClientHello clientHelloCallBack,CallBackCertInfo certInfoCallback=null)
        {
            // Checked before taking the lock, so a missing callback throws without touching the
            // device.
            if (clientHelloCallBack == null)
            {
                throw new Exception("回调函数不能为空！");
            }
            clientAuthCode = "";
            errMsg = "";
            int err = -1;
            lock (_lock)
            {
                err = OpenDevice();
                if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                {
                    try
                    {
                        if (certInfoCallback!=null)
                        {
                            CertInfo certInfo;
                            err = ReadCertInfo(out certInfo);
                            if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                            {
                                if (!certInfoCallback(certInfo, out errMsg))
                                {
                                    return -1;
                                }
                            }
                        }

                        // When no certInfoCallback is given, err still holds OpenDevice's success,
                        // so the flow continues.
                        if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                        {
                            err = VerifyPin(certPwd);
                            if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                            {
                                string clientHello;
                                err = ClientHello(out clientHello);                                
                                if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                                {
                                    string serverPacket;                          
                                    // Runs while the lock is held and the device is open, so
                                    // whatever this callback does blocks every other device
                                    // operation until it returns.
                                    if (!clientHelloCallBack(clientHello,out  serverPacket, out errMsg))
                                    {
                                        // -2 separates a refused hello exchange from the -1
                                        // certificate veto. Both returns skip GetErrorMsg, so
                                        // errMsg holds the callback's text.
                                        return -2;
                                    }          
                          
                                    err = ClientAuth(serverPacket, out clientAuthCode);
                                }
                            }
                        }
                    }
                    finally
                    {
                        CloseDevice();
                    }
                }
            }
            if (err != CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
            {
                errMsg = GetErrorMsg(err);
            }
            return err;
        }

        #endregion "Device CSP API" 

        /// <summary>
        /// Shared by every instance and subclass, so only one device session runs at a time in the
        /// process.
        /// </summary>
        static readonly object _lock = new Object();
    }

    /// <summary>
    /// Filled from certificate items by GetCertInfo; the read-only properties derive their values
    /// from zsSbbh and swjgdm.
    /// </summary>
    public class CertInfo
    {
        public string swjgmc;//税务机关名称 
        public string qymc;//企业名称 
        public string zsSbbh;
        public string qysh;//企业税号 
        public string swjgdm;//税务机关代码 

        public string sbbh//设备编号
        {
            get
            {
                // Takes the last 12 characters: a 15-character zsSbbh gives Substring(3, 12).
                // Shorter or blank values give an empty string.
                if (!String.IsNullOrWhiteSpace(zsSbbh) && zsSbbh.Length >= 12)
                {
                    return zsSbbh.Substring(zsSbbh.Length - 12, 12);
                }
                return "";
            }
        }

        public string dqbm//地区编码
        {
            get
            {
                // Skips the first character and takes the next six: A123456789 gives 123456.
                // Values under 7 characters give an empty string.
                if (!String.IsNullOrWhiteSpace(swjgdm) && swjgdm.Length >= 7)
                {
                    return swjgdm.Substring(1, 6);
                }
                return "";
            }
        }

        public DeviceType deviceType
        {
            get
            {
                // Only the first two characters of zsSbbh decide: 44 gives JSP, 33 SKP, 03 SWUKEY
                // and any other prefix UKEY. Blank or one-character values give UNKNOW, which
                // CreateInstance rejects.
                if (!String.IsNullOrWhiteSpace(zsSbbh) && zsSbbh.Length >= 2)
                {
                    string provider = zsSbbh.Substring(0, 2);

                    switch (provider)
                    {
                        case "44":
                            {
                                return DeviceType.JSP;
                            }
                        case "33":
                            {
                                return DeviceType.SKP;
                            }
                        case "03":
                            {
                                return DeviceType.SWUKEY;
                            }
                    }
                    return DeviceType.UKEY;
                }

                return DeviceType.UNKNOW;
            }
        }
    }
}
