/*
 * Opens a USB-key crypto device through the inherited Crypt_OpenDevice, trying three provider
 * names in a fixed order on the first call. It then records in ukeyType which provider answered,
 * so later opens on the same instance go straight to that provider. The return value is the device
 * call's own code, where 0 means success.
 */
namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Cert
{
    /// <summary>
    /// UKEY驱动
    /// </summary>
    class CSP_UKEY : cryp_api
    {
        /// <summary>
        /// UKEY类型
        /// </summary>
        private enum UkeyType
        {
            /// <summary>
            /// Starting state; while the type is still Unknown, every OpenDevice call probes all
            /// providers again.
            /// </summary>
            Unknown = 0,//未知
            ExcelSecu = 1,//飞天
            Watchdata = 2,//握奇
            HaiTai = 3,//海泰
        }

        /// <summary>
        /// 记录当前UKEY类型
        /// </summary>
        private UkeyType ukeyType = UkeyType.Unknown;

        /// <summary>
        /// 重写打开设备方法,调用API接口
        /// </summary>
        /// <returns>0是成功，非0是失败 </returns>
        protected override int OpenDevice()
        {
            int devRet;
            switch (this.ukeyType)
            {
                // Probe order is fixed, and the first provider that returns 0 wins and is
                // remembered; the same container name is passed to each one.
                case UkeyType.Unknown:
                    devRet = Crypt_OpenDevice(ref this.devicePtr, "CTAS0002        ", "ExcelSecu CSP For Ctax V5.0", 1, 0);
                    if (devRet == 0)
                    {
                        this.ukeyType = UkeyType.ExcelSecu;
                    }
                    else
                    {
                        devRet = Crypt_OpenDevice(ref this.devicePtr, "CTAS0002        ", "Watchdata CSP v4.0", 1, 0);
                        if (devRet == 0)
                        {
                            this.ukeyType = UkeyType.Watchdata;
                        }
                        else
                        {
                            devRet = Crypt_OpenDevice(ref this.devicePtr, "CTAS0002        ", "HaiTai Cryptographic Service Provider 20203", 1, 0);
                            if (devRet == 0)
                            {
                                this.ukeyType = UkeyType.HaiTai;
                            }
                        }
                    }
                    // If all three fail, ukeyType stays Unknown and the third provider's error
                    // code is returned, so the next call probes from the start again.
                    break;
                // Once a provider is recorded, only that provider is tried; a later failure
                // returns its code but does not reset ukeyType.
                case UkeyType.ExcelSecu:
                    devRet = Crypt_OpenDevice(ref this.devicePtr, "CTAS0002        ", "ExcelSecu CSP For Ctax V5.0", 1, 0);
                    break;
                case UkeyType.Watchdata:
                    devRet = Crypt_OpenDevice(ref this.devicePtr, "CTAS0002        ", "Watchdata CSP v4.0", 1, 0);
                    break;
                case UkeyType.HaiTai:
                    devRet = Crypt_OpenDevice(ref this.devicePtr, "CTAS0002        ", "HaiTai Cryptographic Service Provider 20203", 1, 0);
                    break;
                // Returns -1 for any enum value outside the four declared members.
                default:
                    devRet = -1;
                    break;
            }
            return devRet;
        }
    }
}
